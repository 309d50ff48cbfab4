/*
 * Holds scanned call history entries for the UI. Each received record is wrapped in a
 * CallHistorySelectedItem and added on the UI thread to a master list and to a displayed list that
 * share the same instances. Filters rebuild only the displayed list from the master list.
 * Selection counts and select-all work on the master list and copy each item's IsSelected into
 * Info.IsCheck. Item selection changes and select-all calls push check states into the shared
 * ScanTypeSelect view model.
 */
namespace Android_Data_Recovery.ViewModel
{
    using System;
    using System.Linq;
    using DeviceService;
    using Peldabex.Util.Helper;
    using System.Collections.ObjectModel;

    public class CallHistorySelectedItem:ViewModelBase
    {
        private bool isSelected;
        public event ItemSelectChangedEventHandel itemSelectChangedEvent;
        /// <summary>
        /// The property notification fires only on a real change, but itemSelectChangedEvent fires
        /// on every assignment, including the same value, so listeners recompute even when nothing
        /// changed.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                    if (isSelected != value)
                    {
                        isSelected = value;
                        this.RaisePropertyChanged("IsSelected");
                    }

                if (itemSelectChangedEvent != null)
                {
                    this.itemSelectChangedEvent(this, EventArgs.Empty);
                }
            }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private CallHistoryInfoWrapper info;
        public CallHistoryInfoWrapper Info
        {
            get { return info; }
            set { info = value; }
        }
    }

    public class CallHistoryViewModel: ViewModelBase
    {
        /// <summary>
        /// Master list of every received entry; CallHistoryInfoList is the displayed subset rebuilt
        /// from it by the filter methods.
        /// </summary>
        private ObservableCollection<CallHistorySelectedItem> sourceCallHistoryInfoList = new ObservableCollection<CallHistorySelectedItem> ();
        public ObservableCollection<CallHistorySelectedItem> CallHistoryInfoList
        {
            get { return callHistoryInfoList; }
        }
        public ObservableCollection<CallHistorySelectedItem> SourceCallHistoryInfoList
        {
            get { return sourceCallHistoryInfoList; }
        }
        private long selectedFileSize;
        public long SelectedFileSize
        {
            get { return selectedFileSize; }
            set
            {
                selectedFileSize = value;
                this.RaisePropertyChanged("SelectedFileSize");
            }
        }
        
        private ObservableCollection<CallHistorySelectedItem> callHistoryInfoList = new ObservableCollection<CallHistorySelectedItem>();

        public CallHistoryViewModel()
        {
            
        }

        /// <summary>
        /// Run before a new scan so that neither list keeps entries from the previous one.
        /// </summary>
        public void InitScanCallHistory()
        {
            SourceCallHistoryInfoList.Clear();
            CallHistoryInfoList.Clear();
        }

        /// <summary>
        /// Only the displayed list is rebuilt and the master list is untouched. A mode outside the
        /// three cases leaves the displayed list empty.
        /// </summary>
        public void FilterDeletedData(DataShowMode mode)
        {
            callHistoryInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    var infoList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>();
                    if (infoList != null)
                    {
                        infoList.ForEach(p =>
                        {                          
                            callHistoryInfoList.Add(p);                            
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    var deletedList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>().FindAll(q => q.Info.IsDeleted);
                    if (deletedList != null)
                    {
                        deletedList.ForEach(p =>
                        {
                            callHistoryInfoList.Add(p);
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    var existedList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>().FindAll(q => !q.Info.IsDeleted);
                    if (existedList != null)
                    {
                        existedList.ForEach(p =>
                        {
                            callHistoryInfoList.Add(p);
                        });
                    }
                    break;
            }            
        }

        public void FilterItemContainText(string text)
        {

            callHistoryInfoList.Clear();

            // String.Contains is case-sensitive, so matching on name, number or duration is
            // exact-case. An empty text matches every entry, and a null text throws.
            var infoList = SourceCallHistoryInfoList.ToList<CallHistorySelectedItem>().FindAll(q => q.Info.PhoneName.Contains(text) || q.Info.PhoneNumber.Contains(text) || q.Info.Duration.Contains(text));
            if (infoList != null)
            {
                infoList.ForEach(p =>
                {
                    callHistoryInfoList.Add(p);
                });
            }
        }

        /// <summary>
        /// Before counting, this copies IsSelected into Info.IsCheck on every master item, so it
        /// has a side effect. With 4 items and 1 selected, three get IsCheck false, one gets true,
        /// and 1 is returned.
        /// </summary>
        public long SelectedItemCount()
        {
            if (SourceCallHistoryInfoList!=null && SourceCallHistoryInfoList.Count!=0)
            {
                var infoList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>().FindAll(item => item.IsSelected == false);
                if (infoList!=null)
                {
                    infoList.ForEach(item =>
                    {
                        item.Info.IsCheck = false;
                    });
                }
                var selectedList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>().FindAll(item => item.IsSelected == true);
                if (selectedList != null)
                {
                    selectedList.ForEach(item =>
                    {
                        item.Info.IsCheck = true;
                    });
                }

                return selectedList.Count;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Counts selected master items without touching Info.IsCheck.
        /// </summary>
        public long SelectedCount()
        {
            if (SourceCallHistoryInfoList != null && SourceCallHistoryInfoList.Count != 0)
            {
                var infoList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>().FindAll(item => item.IsSelected == true);
                if (infoList != null)
                {
                    return infoList.Count;                   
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

        /// <summary>
        /// An empty master list still sets ChItemCheck, to false, since nothing can be selected.
        /// </summary>
        public void SelectAll()
        {
            if (SourceCallHistoryInfoList != null && SourceCallHistoryInfoList.Count != 0)
            {
                var infoList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>();
                infoList.ForEach(item =>
                {
                    item.IsSelected = true;
                    item.Info.IsCheck = true;
                });
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck=false;
            }
        }

        /// <summary>
        /// ChItemCheck is cleared whether or not the list has items.
        /// </summary>
        public void UnselectAll()//全不选
        {
            if (SourceCallHistoryInfoList != null && SourceCallHistoryInfoList.Count != 0)
            {
                var infoList = sourceCallHistoryInfoList.ToList<CallHistorySelectedItem>();
                infoList.ForEach(item =>
                {
                    item.IsSelected = false;
                    item.Info.IsCheck = false;
                });
            }
            ViewModelLocator.GetInstance().ScanTypeSelect.ChItemCheck = false;
        }

        public void ReceiverData(CallHistoryInfoWrapper info)
        {
            CallHistorySelectedItem item = new CallHistorySelectedItem();
            // Subscribing before setting IsSelected means that assignment already raises the
            // event, so the overall check state is refreshed for each new item.
            item.itemSelectChangedEvent += new ItemSelectChangedEventHandel(Item_itemSelectChangedEvent);
            item.Info = info;
            item.IsSelected = false;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // A first item or a deleted item goes to the front. Any other item goes just
                // before the current last one: with 3 master items, a new existing item lands at
                // index 2, ahead of the former last.
                if (sourceCallHistoryInfoList.Count == 0 || item.Info.IsDeleted)
                {
                    sourceCallHistoryInfoList.Insert(0, item);
                    callHistoryInfoList.Insert(0, item);
                }
                else
                {
                    sourceCallHistoryInfoList.Insert(sourceCallHistoryInfoList.Count - 1, item);
                    // After filtering, the displayed list may be shorter or empty, so its index is
                    // clamped at 0.
                    callHistoryInfoList.Insert(Math.Max(callHistoryInfoList.Count - 1, 0), item);
                }               
            });
        }

        /// <summary>
        /// Maps IsAllItemSelected onto ItemCheckAll: true and false are copied, and any other
        /// result sets null. The update is queued through the UI dispatcher.
        /// </summary>
        private void Item_itemSelectChangedEvent(object sender, EventArgs arg)
        {       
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
