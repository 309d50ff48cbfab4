/*
 * Holds the scanned video list for a results view. Each received record goes into a full source
 * collection and a displayed collection, and the filter methods rebuild the displayed one from the
 * source by deleted state or by name text. Thumbnails load lazily: a command or incoming records
 * put items in a queue, and one background loop, started by the first received record, takes them
 * out and builds bitmap images on the UI thread. Item selection changes come back through an event
 * handler that updates this list's tri-state SelectAll and the check flags of the scan-type view
 * model.
 */
using Android_Data_Recovery.Helper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Peldabex.UI.Command;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    public class VideosViewModel : ViewModelBase
    {
        /// <summary>
        /// Displayed subset: the filters clear and refill it, while SourceVideoInfoList keeps every
        /// received item.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<VideosSelectedItem> videoInfoList = new System.Collections.ObjectModel.ObservableCollection<VideosSelectedItem>();

        public System.Collections.ObjectModel.ObservableCollection<VideosSelectedItem> VideoInfoList
        {
            get { return videoInfoList; }
        }
        
        private System.Collections.ObjectModel.ObservableCollection<VideosSelectedItem> sourceVideoInfoList = new System.Collections.ObjectModel.ObservableCollection<VideosSelectedItem>();

        public System.Collections.ObjectModel.ObservableCollection<VideosSelectedItem> SourceVideoInfoList
        {
            get { return sourceVideoInfoList; }
        }

        /// <summary>
        /// Tri-state: true when all items are selected, false when none are, and null for a mix;
        /// Item_ItemSelectChangedEvent sets it.
        /// </summary>
        private bool? selectAll = false;
        public bool? SelectAll
        {
            get { return selectAll; }
            set
            {
                if (selectAll != value)
                {
                    selectAll = value;
                    RaisePropertyChanged("SelectAll");
                }
            }
        }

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

        public void UnSelectAll()
        {
            // Works on a snapshot of the source list, so items hidden by the current filter are
            // cleared too; each assignment raises that item's change event.
            List<VideosSelectedItem> result = this.SourceVideoInfoList.ToList().FindAll(q => q.IsSelected == true);
            if (result != null) result.ForEach(b => b.IsSelected = false);
        }


        private string fileName;
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        private double progress = 0.0;
        public double Progress
        {
            get { return progress; }
            set
            {
                progress = value;
                RaisePropertyChanged("Progress");
            }
        }

        private bool isCalculating = false;
        public bool IsCalculating
        {
            get { return isCalculating; }
            set
            {
                isCalculating = value;
                RaisePropertyChanged("IsCalculating");
                RaisePropertyChanged("radioButtonEnable");
            }
        }

        /// <summary>
        /// Inverse of IsCalculating; IsCalculating's setter raises this property's notification
        /// because the property has no setter of its own.
        /// </summary>
        public bool radioButtonEnable { get { return !isCalculating; } }



        private int totalNumber;
        public int TotalNumber
        {
            get { return totalNumber; }
            set
            {
                totalNumber = value;
                RaisePropertyChanged("TotalNumber");
                RaisePropertyChanged("TotalNumberItemString");
            }
        }
        public string TotalNumberItemString
        {
            get
            {


                // Plural only for counts above one, so both 0 and 1 give the singular form.
                if (totalNumber > 1) return "items";
                return "item";

            }
        }

        public VideosViewModel()
        {

        }

        /// <summary>
        /// Drops all previous items from both collections, for example before a new scan.
        /// </summary>
        public void InitScanVideos()
        {
            this.SourceVideoInfoList.Clear();
            this.VideoInfoList.Clear();
        }

        /// <summary>
        /// The displayed list is cleared before the switch, so a mode that matches no case leaves
        /// it empty.
        /// </summary>
        public void FilterDeletedData(DataShowMode mode)
        {
            this.VideoInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    {
                        List<VideosSelectedItem> result = this.SourceVideoInfoList.ToList();
                        if (result != null)
                        {
                            result.ForEach(p =>
                            {
                                this.VideoInfoList.Add(p);
                            });
                        }
                    }


                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    {
                        List<VideosSelectedItem> result = this.SourceVideoInfoList.ToList().FindAll(q => q.Info.IsDeleted == true);
                        if (result != null)
                        {
                            result.ForEach(p =>
                            {
                                this.VideoInfoList.Add(p);
                            });
                        }
                    }
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    {
                        List<VideosSelectedItem> result = this.SourceVideoInfoList.ToList().FindAll(q => q.Info.IsDeleted == false);
                        if (result != null)
                        {
                            result.ForEach(p =>
                            {
                                this.VideoInfoList.Add(p);
                            });
                        }
                    }
                    break;
            }

        }

        public void FilterItemContainText(string text)
        {
            this.VideoInfoList.Clear();
            // String.Contains is an ordinal, case-sensitive substring test, so "Clip" does not
            // match "clip.mp4", and an empty text matches every item.
            List<VideosSelectedItem> result = this.SourceVideoInfoList.ToList().FindAll(q => q.Info.VideoName.Contains(text));
            if (result != null)
            {
                result.ForEach(p =>
                {
                    this.VideoInfoList.Add(p);
                });
            }
        }

        /// <summary>
        /// Loader state shared by the UI thread and the background loop: isStartThread lets
        /// ReceiverData start the loop once, isNeedFresh and refreshCount allow up to five newly
        /// received items to be queued after a load request, and imageQueue holds the items waiting
        /// for a thumbnail.
        /// </summary>
        private bool isStartThread = false;
        private bool isNeedFresh = false;
        private int refreshCount = 0;
        Stack imageInitStack = new Stack();
        Queue imageQueue = new Queue();

        /// <summary>
        /// Takes the item as its parameter, queues it for a thumbnail and turns queuing back on for
        /// the next five arriving records.
        /// </summary>
        public RelayCommand LoadVideoDataCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    lock (imageQueue.SyncRoot)
                    {
                        imageQueue.Enqueue((VideosSelectedItem)p);
                    }
                    isNeedFresh = true;
                    refreshCount = 0;
                });
            }
        }

        /// <summary>
        /// Runs once per scan result: it creates the wrapper, subscribes to its selection event,
        /// then adds it to both lists on the UI thread.
        /// </summary>
        public void ReceiverData(DeviceService.VideoInfoWrapper info)
        {
            VideosSelectedItem item = new VideosSelectedItem();
            item.Info = info;
            item.ItemSelectChangedEvent += Item_ItemSelectChangedEvent;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.SourceVideoInfoList.Add(item);
                this.VideoInfoList.Add(item);
                // A new item is queued only while the queue is empty and a load request is
                // pending, and the fifth such item turns isNeedFresh off; e.g. after one request,
                // arrivals 1 to 5 that each find the queue empty are queued and later ones are
                // not.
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

            // The loop started here never exits; when the queue is empty it sleeps 10 ms before
            // checking again.
            if (!isStartThread)
            {
                isStartThread = true;
                Task.Factory.StartNew(() =>
                {
                    while (true)
                    {
                        if (imageQueue != null && imageQueue.Count > 0)
                        {
                            lock (imageQueue.SyncRoot)
                            {
                                VideosSelectedItem imageitem = imageQueue.Dequeue() as VideosSelectedItem;
                                // Items that already have a thumbnail are skipped, so queuing the
                                // same item twice costs only an extra dequeue.
                                if (imageitem.ThumbnailSource == null)
                                {
                                    // The BitmapImage is created inside the UI dispatch, so it
                                    // belongs to the UI thread that binds it.
                                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        try
                                        {
                                            System.Windows.Media.Imaging.BitmapImage bi = new System.Windows.Media.Imaging.BitmapImage();
                                            bi.BeginInit();
                                            // A missing or empty ThumbPath falls back to the
                                            // packaged video placeholder. Otherwise ThumbPath must
                                            // be an absolute URI or file path, because the
                                            // one-argument Uri constructor throws on relative
                                            // strings; that exception is logged and the item keeps
                                            // no thumbnail.
                                            if (imageitem.Info.ThumbPath == null || imageitem.Info.ThumbPath == "")
                                            {
                                                bi.UriSource = new Uri(@"/Android Data Recovery;component/Themes/DetailDisplayView/PhotosView/pic_video.png", UriKind.RelativeOrAbsolute);
                                            }
                                            else
                                            {
                                                bi.UriSource = new Uri(imageitem.Info.ThumbPath);
                                            }
                                            bi.EndInit();
                                            imageitem.ThumbnailSource = bi;
                                        }
                                        catch (Exception ex)
                                        {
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
        }

        /// <summary>
        /// Besides counting, it copies each item's selection into its record's IsCheck flag; an
        /// empty list returns 0 without changing any record.
        /// </summary>
        public int SelectedItemCount()
        {
            if (this.SourceVideoInfoList != null && this.SourceVideoInfoList.Count != 0)
            {
                List<VideosSelectedItem> cancelList = this.SourceVideoInfoList.ToList().FindAll(item => item.IsSelected == false);
                if (cancelList != null) cancelList.ForEach(item => { item.Info.IsCheck = false; });
                List<VideosSelectedItem> selectedList = this.SourceVideoInfoList.ToList().FindAll(item => item.IsSelected == true);
                if (selectedList != null) selectedList.ForEach(item => { item.Info.IsCheck = true; });
                return selectedList.Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Counts selected items only, without changing IsCheck.
        /// </summary>
        public long SelectedCount()
        {
            if (this.SourceVideoInfoList != null && this.SourceVideoInfoList.Count != 0)
            {
                List<VideosSelectedItem> selectedList = this.SourceVideoInfoList.ToList().FindAll(item => item.IsSelected == true);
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

        public void RaiseNotifyData(Action<object> callback)
        {
        }



        /// <summary>
        /// Recomputes SelectAll after any item's selection changes: all selected gives true, none
        /// gives false, a mix gives null, and the same value goes to the scan-type view model's
        /// VideoItemCheck. For an empty list the first branch wins, because All over no items is
        /// true.
        /// </summary>
        private void Item_ItemSelectChangedEvent(object sender, EventArgs arg)
        {
            if (SourceVideoInfoList.All(p => p.IsSelected))
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.VideoItemCheck = true;
                SelectAll = true;
            }
            else if (SourceVideoInfoList.All(p => p.IsSelected == false))
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.VideoItemCheck = false;
                SelectAll = false;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.VideoItemCheck = null;
                SelectAll = null;
            }

            // The overall check state is then recomputed on the UI thread: the true, false or null
            // result of the scan-type view model's IsAllItemSelected is copied into ItemCheckAll.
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
