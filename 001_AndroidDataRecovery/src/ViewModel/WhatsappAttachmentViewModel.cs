/*
 * Holds scanned WhatsApp attachment items for a view in two lists: a master list and the currently
 * displayed list. ReceiverData wraps each incoming PhotoInfoWrapper and adds it on the UI thread.
 * The first time it gets an item, it also starts a background loop that dequeues items and builds
 * their thumbnails on the UI thread. The filter methods rebuild the displayed list from the master
 * list. LoadPhotoDataCommand queues an item for a thumbnail and opens a short window in which
 * newly received items are queued too. Selection changes push tri-state check values into the
 * shared ScanTypeSelect model.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Android_Data_Recovery.Helper;
using DeviceService;
using Peldabex.UI.Command;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    public class WhatsappAttachmentViewModel : ViewModelBase
    {
        private Stack imageInitStack = new Stack();
        /// <summary>
        /// Holds items waiting for a thumbnail. Enqueue and Dequeue are done under SyncRoot because
        /// the UI thread and the worker task both touch the queue.
        /// </summary>
        private Queue imageQueue = new Queue();

        #region Fields

        private ObservableCollection<PhotosSelectedItem> whatsappAtcInfoList = new ObservableCollection<PhotosSelectedItem>();
        /// <summary>
        /// Master list of every received item. The displayed list is always rebuilt from it, so
        /// filtering never loses items.
        /// </summary>
        private ObservableCollection<PhotosSelectedItem> sourceWhatsappAtcInfoList = new ObservableCollection<PhotosSelectedItem>();

        /// <summary>
        /// While true, each item received when the queue is empty is also queued for a thumbnail.
        /// Example: after the command runs, the next five such items are queued, and refreshCount
        /// reaching 5 turns this off.
        /// </summary>
        private bool isNeedFresh = false;
        private int refreshCount = 0;
        /// <summary>
        /// Set when the worker loop is started, so later ReceiverData calls do not start another.
        /// </summary>
        private bool isStartThread = false;

        #endregion

        #region Mutator Methods

        public ObservableCollection<PhotosSelectedItem> SourceWhatsappAtcInfoList
        {
            get { return sourceWhatsappAtcInfoList; }
        }

        public ObservableCollection<PhotosSelectedItem> WhatsappAtcInfoList
        {
            get { return whatsappAtcInfoList; }
        }
        
        #endregion

        #region Constructors and Destructors

        public WhatsappAttachmentViewModel()
        {
        }
        #endregion

        /// <summary>
        /// Reset the Uc
        /// </summary>
        public void InitScanWhatsappAtc()
        {
            // Clears only the two lists. Queued items and the running worker loop are left as they
            // are.
            WhatsappAtcInfoList.Clear();
            SourceWhatsappAtcInfoList.Clear();
        }

        /// <summary>
        /// Switch Show state
        /// </summary>
        /// <param name="mode"></param>
        public void FilterDeletedData(DataShowMode mode)
        {
            // Each filter starts from an empty displayed list and refills it from the master list.
            // Modes therefore replace each other instead of stacking. A mode not handled below
            // leaves the list empty.
            WhatsappAtcInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    var resShowAll = SourceWhatsappAtcInfoList.ToList();
                    if (resShowAll != null)
                    {
                        resShowAll.ForEach(p =>
                        {
                            WhatsappAtcInfoList.Add(p);
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    // The deleted state comes from Info.IsDeleted, not from the item wrapper.
                    var resShowOnlyDel = SourceWhatsappAtcInfoList.ToList().FindAll(q => q.Info.IsDeleted);
                    if (resShowOnlyDel != null)
                    {
                        resShowOnlyDel.ForEach(p =>
                        {
                            WhatsappAtcInfoList.Add(p);
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    var resShowOnlyExist = SourceWhatsappAtcInfoList.ToList().FindAll(q => !q.Info.IsDeleted);
                    if (resShowOnlyExist != null)
                    {
                        resShowOnlyExist.ForEach(p =>
                        {
                            WhatsappAtcInfoList.Add(p);
                        });
                    }
                    break;
            }
        }

        /// <summary>
        /// Filter the file according to the string
        /// </summary>
        /// <param name="text"></param>
        public void FilterItemContainText(string text)
        {
            WhatsappAtcInfoList.Clear();
            // string.Contains is case-sensitive, and an empty text matches every item. A null
            // text, or an item with a null PhotoName, throws. This filter ignores the current
            // deletion mode.
            var res = SourceWhatsappAtcInfoList.ToList().FindAll(q => q.Info.PhotoName.Contains(text));
            if (res != null)
            {
                res.ForEach(p =>
                {
                    WhatsappAtcInfoList.Add(p);
                });
            }
        }
        
        #region Select items

        /// <summary>
        /// Get the number of this Uc selected
        /// </summary>
        /// <returns></returns>
        public int SelectedItemCount()
        {
            // Syncs Info.IsCheck with IsSelected for every master item, not just displayed ones,
            // then returns how many are selected. Example: three items with two selected gives
            // IsCheck false on one, true on two, and a result of 2.
            if (SourceWhatsappAtcInfoList != null && SourceWhatsappAtcInfoList.Count != 0)
            {
                var cancelList = SourceWhatsappAtcInfoList.ToList().FindAll(item => item.IsSelected == false);
                if (cancelList != null)
                {
                    cancelList.ForEach(item =>
                    {
                        item.Info.IsCheck = false;
                    });
                }

                var res = SourceWhatsappAtcInfoList.ToList().FindAll(item => item.IsSelected == true); ;
                if (res != null)
                {
                    res.ForEach(item =>
                    {
                        item.Info.IsCheck = true;
                    });
                }

                return res.Count;
            }
            else
            {
                return 0;
            }
        }

        public long SelectedCount()
        {
            // Counts selected master items like SelectedItemCount but leaves Info.IsCheck
            // unchanged. An empty list gives 0.
            if (SourceWhatsappAtcInfoList != null && SourceWhatsappAtcInfoList.Count != 0)
            {
                var selectedList = SourceWhatsappAtcInfoList.ToList().FindAll(item => item.IsSelected == true);
                if (selectedList != null)
                {
                    return selectedList.Count;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        #endregion

        

        #region Command

        public RelayCommand LoadPhotoDataCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand. The parameter must be a
                // PhotosSelectedItem, or the cast throws.
                return new RelayCommand(p =>
                {
                    lock (imageQueue.SyncRoot)
                    {
                        imageQueue.Enqueue((PhotosSelectedItem)p);
                    }
                    // Opens the refresh window and restarts its count at zero, so items arriving
                    // next can get thumbnails too.
                    isNeedFresh = true;
                    refreshCount = 0;

                }, null);
            }
        }

        #endregion

        public void ReceiverData(PhotoInfoWrapper info)
        {
            // A null info is ignored. No item is created and the worker is not started.
            if (info!=null)
            {
                PhotosSelectedItem item = new PhotosSelectedItem();
                item.Info = info;
                
                // Lets a selection change on this item recompute the tri-state check values.
                item.ItemSelectChangedEvent += new ItemSelectChangedEventHandel(Item_ItemSelectChangedEvent);

                //原始数据
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The item is appended to both lists, including the displayed list when a
                    // filter is active.
                    SourceWhatsappAtcInfoList.Add(item);
                    WhatsappAtcInfoList.Add(item);
                    // Queues at most one item for each time the queue is found empty during the
                    // refresh window.
                    if (imageQueue.Count == 0 && isNeedFresh == true)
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


                // The worker starts on the first non-null item and is never started again for this
                // instance.
                if (!isStartThread)
                {
                    isStartThread = true;
                    Task.Factory.StartNew(() =>
                    {
                        // The loop never exits. It polls every 10 ms while the queue is empty.
                        while (true)
                        {
                            if (imageQueue != null && imageQueue.Count > 0)
                            {
                                // The count is checked outside the lock, and the dequeue happens
                                // inside it.
                                lock (imageQueue.SyncRoot)
                                {
                                    var imageitem = imageQueue.Dequeue() as PhotosSelectedItem;
                                    // Items that already have a thumbnail are dropped without
                                    // rebuilding it.
                                    if (imageitem.ThumbnailSource == null)
                                    {
                                        // The BitmapImage is created through the dispatcher so it
                                        // belongs to the UI thread that displays it.
                                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                        {
                                            try
                                            {
                                                // The extension test is case-insensitive. Paths
                                                // ending in .mov or .mp4 get a fixed video
                                                // placeholder instead of a decoded image.
                                                if (!imageitem.Info.ThumbPath.ToLower().EndsWith(".mov") && !imageitem.Info.ThumbPath.ToLower().EndsWith(".mp4"))
                                                {
                                                    BitmapImage uploadTempImage = new BitmapImage();
                                                    uploadTempImage.BeginInit();
                                                    // new Uri needs an absolute path or URI. A relative
                                                    // string throws here, and the catch below handles
                                                    // it.
                                                    uploadTempImage.UriSource = new Uri(imageitem.Info.ThumbPath);
                                                    uploadTempImage.EndInit();

                                                    imageitem.ThumbnailSource = uploadTempImage;
                                                }
                                                else
                                                {
                                                    BitmapImage uploadTempImage = new BitmapImage();
                                                    uploadTempImage.BeginInit();
                                                    uploadTempImage.UriSource = new Uri("/Android Data Recovery;component/Themes/DetailDisplayView/PhotosView/pic_video.png", UriKind.Relative);
                                                    uploadTempImage.EndInit();

                                                    imageitem.ThumbnailSource = uploadTempImage;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // On any failure the error is logged and the item
                                                // keeps a null thumbnail. It is not queued again
                                                // here.
                                                LogHelper.WriteLog(ex.Message, ex);
                                            }
                                        });

                                    }


                                }
                            }
                            else
                            {
                                System.Threading.Thread.Sleep(10);
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Sets WaAthItemCheck to true when every master item is selected, false when none is, and
        /// null for a mix. Example: with 2 of 3 selected, the result is null. All returns true on
        /// an empty list, so an empty master list gives true.
        /// </summary>
        private void Item_ItemSelectChangedEvent(object sender, EventArgs arg)
        {
            if (SourceWhatsappAtcInfoList.All(p => p.IsSelected == true))
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaAthItemCheck = true;
            }
            else if (SourceWhatsappAtcInfoList.All(p => p.IsSelected == false))
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaAthItemCheck = false;

            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaAthItemCheck = null;
            }

            // Mirrors the overall result of IsAllItemSelected into ItemCheckAll on the UI thread:
            // true, false, or null otherwise.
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
