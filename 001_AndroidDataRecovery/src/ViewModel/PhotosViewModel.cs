/*
 * Collects the photos a scan reports, shows them in a filterable list and loads their thumbnails
 * in the background. ReceiverData wraps each incoming PhotoInfoWrapper and adds it to both lists
 * on the UI dispatcher; its first call starts LoadImageThumb. LoadImageThumb polls imageQueue and
 * builds each thumbnail on the UI thread, using a bundled default image when needed.
 * LoadPhotoDataCommand queues items on demand and opens a short window in which newly arriving
 * photos are also queued. SourcePhotoInfoList holds every item, the filter methods rebuild
 * PhotoInfoList from it, and each selection change updates the scan-type selector's tri-state
 * checks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Android_Data_Recovery.Helper;
using DeviceService;
using Peldabex.UI.Command;
using Peldabex.Util.Helper;
using Android_Data_Recovery.Properties;
using System.Collections;
using System.Linq;


namespace Android_Data_Recovery.ViewModel
{
    public class PhotosViewModel : ViewModelBase
    {
        /// <summary>
        /// 线程开关
        /// </summary>
        private bool isStartThread = false;

        /// <summary>
        /// LoadPhotoDataCommand sets isNeedFresh and resets refreshCount to 0. While isNeedFresh is
        /// set, ReceiverData queues a new arrival whenever the queue is empty. After five such
        /// queueings it clears the flag.
        /// </summary>
        private bool isNeedFresh = false;
        private int refreshCount = 0;

        private Stack imageInitStack = new Stack();

        /// <summary>
        /// 列表数据队列
        /// </summary>
        Queue imageQueue = new Queue();

        #region 绑定属性
        /// <summary>
        /// Filtered view bound to the UI. The filter methods clear it and refill it from
        /// SourcePhotoInfoList, so both lists hold the same item instances.
        /// </summary>
        private ObservableCollection<PhotosSelectedItem> photoInfoList = new ObservableCollection<PhotosSelectedItem>();
        public ObservableCollection<PhotosSelectedItem> PhotoInfoList
        {
            get
            {
                return photoInfoList;
            }
        }

        /// <summary>
        /// Every item received since the last InitScanPhotos, unaffected by filtering; selection,
        /// counting and the filters all read from this list.
        /// </summary>
        private ObservableCollection<PhotosSelectedItem> sourcePhotoInfoList = new ObservableCollection<PhotosSelectedItem>();
        public ObservableCollection<PhotosSelectedItem> SourcePhotoInfoList
        {
            get { return sourcePhotoInfoList; }
        }

        /// <summary>
        /// Raises a change notification only when the value actually differs.
        /// </summary>
        private long selectedSize = 0;
        public long SelectedSize
        {
            get { return selectedSize; }
            set
            {
                if (selectedSize != value)
                {
                    selectedSize = value;
                    RaisePropertyChanged("SelectedSize");

                }
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Works on the full source list, so items hidden by the current filter are deselected too.
        /// </summary>
        public void UnSelectAll()
        {
            List<PhotosSelectedItem> list = SourcePhotoInfoList.ToList().FindAll(q => q.IsSelected == true);
            if (list != null)
                list.ForEach(b => b.IsSelected = false);
        }

        public void SelectAll()
        {
            List<PhotosSelectedItem> list = SourcePhotoInfoList.ToList().FindAll(q => q.IsSelected == false);
            if (list != null)
                list.ForEach(b => b.IsSelected = true);
        }
        #endregion



        #region Binding Properties
        private string fileName;
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        private double progress;
        public double Progress
        {
            get
            {
                return progress;
            }
            set
            {
                progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        private bool isCalculating;
        public bool IsCalculating
        {
            get
            {
                return isCalculating;
            }
            set
            {
                isCalculating = value;
                RaisePropertyChanged("IsCalculating");
                // radioButtonEnable is derived from isCalculating and has no setter of its own, so
                // its notification has to be raised here.
                RaisePropertyChanged("radioButtonEnable");
            }
        }

        public bool radioButtonEnable
        {
            get
            {
                return !isCalculating;
            }
        }

        private int totalNumber;
        public int TotalNumber
        {
            get
            {
                return totalNumber;
            }
            set
            {
                totalNumber = value;
                RaisePropertyChanged("TotalNumber");
                // TotalNumberItemString is derived from totalNumber and needs its own
                // notification.
                RaisePropertyChanged("TotalNumberItemString");
            }
        }

        public string TotalNumberItemString
        {
            get
            {
                // 0 gives "item", 1 gives "item", 2 gives "items".
                if (totalNumber > 1)
                    return "items";
                else
                    return "item";
            }
        }
        #endregion



        #region Constructor & Helper methods
        public PhotosViewModel()
        {

        }

        /// <summary>
        /// Empties both lists but leaves imageQueue and the running thumbnail loop alone.
        /// </summary>
        public void InitScanPhotos()
        {
            PhotoInfoList.Clear();
            SourcePhotoInfoList.Clear();
        }

        /// <summary>
        /// Rebuilds the view from the source list in source order, keeping items by Info.IsDeleted.
        /// A mode outside these three cases leaves the view empty.
        /// </summary>
        public void FilterDeletedData(DataShowMode mode)
        {
            PhotoInfoList.Clear();

            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    List<PhotosSelectedItem> showAlllist = SourcePhotoInfoList.ToList();
                    if (showAlllist != null)
                    {
                        showAlllist.ForEach(p =>
                        {
                            PhotoInfoList.Add(p);
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    List<PhotosSelectedItem> deletedlist = SourcePhotoInfoList.ToList().FindAll(q => q.Info.IsDeleted == true);
                    if (deletedlist != null)
                    {
                        deletedlist.ForEach(p =>
                        {
                            PhotoInfoList.Add(p);
                        });
                    }
                    break;

                case DataShowMode.SHOW_ONLY_EXSITED:
                    List<PhotosSelectedItem> existedlist = SourcePhotoInfoList.ToList().FindAll(q => q.Info.IsDeleted == false);
                    if (existedlist != null)
                    {
                        existedlist.ForEach(p =>
                        {
                            PhotoInfoList.Add(p);
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// string.Contains is an ordinal, case-sensitive match, so "IMG" does not match "img_01".
        /// An empty text keeps every item, and a null text throws ArgumentNullException.
        /// </summary>
        public void FilterItemContainText(string text)
        {
            PhotoInfoList.Clear();

            List<PhotosSelectedItem> list = SourcePhotoInfoList.ToList().FindAll(q => q.Info.PhotoName.Contains(text));
            if (list != null)
            {
                list.ForEach(p =>
                {
                    PhotoInfoList.Add(p);
                });
            }

        }



        /// <summary>
        /// Reports true if the file exists but cannot be opened exclusively for read and write; any
        /// exception counts as in use. A missing file counts as not in use. The probe stream is
        /// closed in finally.
        /// </summary>
        private bool FileIsUsed(string fileFullName)
        {
            bool result = false;

            if (!System.IO.File.Exists(fileFullName))
            {
                result = false;
            }
            else
            {
                System.IO.FileStream fileStream = null;
                try
                {
                    fileStream = System.IO.File.Open(fileFullName, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
                    result = false;
                }
                catch (IOException)
                {
                    result = true;
                }
                catch (Exception)
                {
                    result = true;
                }
                finally
                {
                    if (fileStream != null)
                    {
                        fileStream.Close();
                    }
                }
            }

            return result;
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each get returns a new command. The parameter must be a PhotosSelectedItem or the cast
        /// throws. It is enqueued under SyncRoot because the background loop dequeues under the
        /// same lock. It also reopens the refresh window.
        /// </summary>
        public RelayCommand LoadPhotoDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    lock (imageQueue.SyncRoot)
                    {
                        imageQueue.Enqueue((PhotosSelectedItem)p);
                    }
                    isNeedFresh = true;
                    refreshCount = 0;
                });
            }
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// A null info is ignored. The item is built and its selection handler attached on the
        /// calling thread. The collection updates are posted to the UI dispatcher because both
        /// ObservableCollections are bound to the view.
        /// </summary>
        public void ReceiverData(PhotoInfoWrapper info)
        {
            if (info != null)
            {
                PhotosSelectedItem item = new PhotosSelectedItem();
                item.Info = info;
                item.ItemSelectChangedEvent += Item_ItemSelectChangedEvent;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {

                    SourcePhotoInfoList.Add(item);
                    PhotoInfoList.Add(item);
                    // This only runs while the refresh window is open and the queue is drained.
                    // Example: after the command resets refreshCount to 0, the next five arrivals
                    // found with an empty queue raise it to 1 through 5. At 5 the window closes
                    // and later arrivals wait for another command.
                    if (imageQueue.Count == 0 && isNeedFresh)
                    {
                        lock (imageQueue.SyncRoot)
                        {
                            imageQueue.Enqueue(item);
                        }
                        refreshCount++;
                        if (refreshCount == 5)
                        {
                            isNeedFresh = false;
                        }
                    }
                    
                });

                // isStartThread is only ever set to true, so a single polling loop is started on
                // the first received photo.
                if (!isStartThread)
                {
                    isStartThread = true;
                    LoadImageThumb();
                }
            }
        }
        /// <summary>
        /// Runs an endless loop on a thread-pool task that sleeps 10 ms whenever the queue is
        /// empty. Calling it again starts a second loop on the same queue.
        /// </summary>
        public void LoadImageThumb()
        {
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    if (imageQueue != null && imageQueue.Count > 0)
                    {
                        lock (imageQueue.SyncRoot)
                        {
                            // Items that already have a ThumbnailSource are skipped, so queueing
                            // one twice does nothing further.
                            PhotosSelectedItem imageitem = imageQueue.Dequeue() as PhotosSelectedItem;
                            if (imageitem.ThumbnailSource == null)
                            {
                                // The BitmapImage is built and assigned on the UI thread, where
                                // the bound ThumbnailSource is read.
                                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    try
                                    {
                                        BitmapImage bitmapImage = new BitmapImage();
                                        bitmapImage.BeginInit();
                                        // A null or empty ThumbPath, or a path that no longer
                                        // exists, falls back to the bundled default photo.
                                        if (imageitem.Info.ThumbPath == null || imageitem.Info.ThumbPath == "")
                                        {
                                            bitmapImage.UriSource = new Uri("/Android Data Recovery;component/Themes/DetailDisplayView/PhotosView/default_photo.png", UriKind.RelativeOrAbsolute);
                                        }
                                        else
                                        {
                                            if (File.Exists(imageitem.Info.ThumbPath))
                                            {
                                                bitmapImage.UriSource = new Uri(imageitem.Info.ThumbPath);
                                            }
                                            else {
                                                bitmapImage.UriSource = new Uri("/Android Data Recovery;component/Themes/DetailDisplayView/PhotosView/default_photo.png", UriKind.RelativeOrAbsolute);
                                            }
                                        }
                                        
                                        bitmapImage.EndInit();
                                        imageitem.ThumbnailSource = bitmapImage;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception while building the thumbnail still leaves
                                        // the item with the default image and is logged.
                                        BitmapImage bitmapImage = new BitmapImage();
                                        bitmapImage.BeginInit();
                                        bitmapImage.UriSource = new Uri("/Android Data Recovery;component/Themes/DetailDisplayView/PhotosView/default_photo.png", UriKind.RelativeOrAbsolute);
                                        bitmapImage.EndInit();
                                        imageitem.ThumbnailSource = bitmapImage;
                                        LogHelper.WriteLog(ex.Message, ex);
                                    }
                                });

                            }
                        }
                    }
                    else
                    {
                        Thread.Sleep(10);
                    }
                }
            });
        }
        #endregion

        #region Wrap methods
        /// <summary>
        /// 筛选已选中项
        /// </summary>
        /// <returns>选中项数</returns>
        public int SelectedItemCount()
        {
            // Counts selected items and also syncs Info.IsCheck to IsSelected on every item, so
            // IsCheck is only current after this call. An empty list returns 0 without touching
            // any item.
            if (SourcePhotoInfoList != null && SourcePhotoInfoList.Count != 0)
            {
                List<PhotosSelectedItem> cancelList = SourcePhotoInfoList.ToList()
                    .FindAll(item => !item.IsSelected);

                if (cancelList != null)
                {
                    cancelList.ForEach(item =>
                    {
                        item.Info.IsCheck = false;
                    });
                }

                List<PhotosSelectedItem> selectedList = SourcePhotoInfoList.ToList()
                    .FindAll(item => item.IsSelected == true);

                if (selectedList != null)
                {
                    selectedList.ForEach(item =>
                    {
                        item.Info.IsCheck = true;
                    });
                }
                return selectedList.Count;
            }


            return 0;
        }

        /// <summary>
        /// Counts selected items without updating Info.IsCheck.
        /// </summary>
        public long SelectedCount()
        {
            if (SourcePhotoInfoList != null && SourcePhotoInfoList.Count != 0)
            {
                List<PhotosSelectedItem> selectedList = SourcePhotoInfoList.ToList()
                    .FindAll(item => item.IsSelected == true);
                if (selectedList != null)
                {
                    return selectedList.Count;
                }
                else
                {
                    return 0;
                }
            }

            return 0;
        }






        public void RaiseNotifyData(Action<object> callback)
        {
        }
		#endregion

        /// <summary>
        /// Sets GalItemCheck to true if every item is selected, false if none is, and null if
        /// mixed. Example: with 3 items and 2 selected it becomes null. An empty list gives true,
        /// because All is true on no elements. ItemCheckAll is then recomputed on the UI thread
        /// from IsAllItemSelected in the same three-way way.
        /// </summary>
        void Item_ItemSelectChangedEvent(object sender, EventArgs arg)
        {
            if (SourcePhotoInfoList.All(p => p.IsSelected == true))
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.GalItemCheck = true;
            }
            else if (SourcePhotoInfoList.All(p => p.IsSelected == false))
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.GalItemCheck = false;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.GalItemCheck = null;
            }

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (ViewModelLocator.GetInstance().ScanTypeSelect.IsAllItemSelected() == true)
                {
                    ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
                }
                else if (ViewModelLocator.GetInstance().ScanTypeSelect.IsAllItemSelected() == false)
                {
                    ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
                }
                else
                {
                    ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
                }
            });
        }
    }
}
