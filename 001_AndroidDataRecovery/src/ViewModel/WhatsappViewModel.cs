/*
 * Holds scanned WhatsApp messages for a view using the same master-list and displayed-list
 * pattern. ReceiverData wraps each MessagesInfoWrapper and inserts it on the UI thread, with
 * deleted messages placed at the front. The filter methods rebuild the displayed list from the
 * master list. The selection methods set IsSelected and Info.IsCheck in bulk and update
 * WaItemCheck on the shared ScanTypeSelect model. Item selection events recompute ItemCheckAll
 * there.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DeviceService;
using Peldabex.UI.Command;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    public class WhatsappViewModel:ViewModelBase
    {
        #region Fields
        private ObservableCollection<WhatsappSelectedItem> whatsappInfoList = new ObservableCollection<WhatsappSelectedItem>() ;
        /// <summary>
        /// Master list of every received message, and the only source the filters rebuild from.
        /// </summary>
        private ObservableCollection<WhatsappSelectedItem> sourceWhatsappInfoList = new ObservableCollection<WhatsappSelectedItem>();
        private long selectedFileSize = 0;
        #endregion

        #region Mutator Methods

        public ObservableCollection<WhatsappSelectedItem> WhatsappInfoList
        {
            get 
            {
                return whatsappInfoList;
            }
        }


        public ObservableCollection<WhatsappSelectedItem> SourceWhatsappInfoList
        {
            get
            {
                return sourceWhatsappInfoList;
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value does not change.
        /// </summary>
        public long SelectedFileSize
        {
            get
            {
                return selectedFileSize;
            }
            set
            {
                selectedFileSize = value;
                RaisePropertyChanged("SelectedFileSize");
            }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Recovery Uc Instance
        /// </summary>
        public WhatsappViewModel()
        {
        }
        #endregion
    
        /// <summary>
        /// Reset the Uc
        /// </summary>
        public void InitScanWhatsapp()
        {
            WhatsappInfoList.Clear();
            // Clears both lists, so filters run afterwards start from nothing.
            SourceWhatsappInfoList.Clear();
        }

        /// <summary>
        /// Switch Show state
        /// </summary>
        /// <param name="mode"></param>
        public void FilterDeletedData(DataShowMode mode)
        {
            // Clears and refills the displayed list from the master list. Modes do not stack, and
            // an unhandled mode leaves the list empty.
            WhatsappInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    var resShowAll = SourceWhatsappInfoList.ToList();
                    if (resShowAll!=null)
                    {
                        resShowAll.ForEach(p =>
                        {
                            WhatsappInfoList.Add(p);
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    var resShowOnlyDel = SourceWhatsappInfoList.ToList().FindAll(q=>q.Info.IsDeleted);
                    if (resShowOnlyDel != null)
                    {
                        resShowOnlyDel.ForEach(p =>
                        {
                            WhatsappInfoList.Add(p);
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    var resShowOnlyExist = SourceWhatsappInfoList.ToList().FindAll(q => !q.Info.IsDeleted);
                    if (resShowOnlyExist != null)
                    {
                        resShowOnlyExist.ForEach(p =>
                        {
                            WhatsappInfoList.Add(p);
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
            WhatsappInfoList.Clear();
            // A message matches if either field contains the text. The comparison is
            // case-sensitive, and a null field or null text throws.
            var res = SourceWhatsappInfoList.ToList().FindAll(q=>q.Info.PhoneNumber.Contains(text) || q.Info.ChatContent.Contains(text));
            if (res != null)
            {
                res.ForEach(p=>
                {
                    WhatsappInfoList.Add(p);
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
            // Copies each master item's IsSelected into Info.IsCheck before counting. The count is
            // taken over the master list, not only the displayed items.
            if (SourceWhatsappInfoList != null && SourceWhatsappInfoList.Count != 0)
            {
                var cancelList = SourceWhatsappInfoList.ToList().FindAll(item => item.IsSelected == false);
                if (cancelList != null)
                {
                    cancelList.ForEach(item =>
                        {
                            item.Info.IsCheck = false;
                        });
                }

                var res = SourceWhatsappInfoList.ToList().FindAll(item => item.IsSelected == true); ;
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
            // Returns the same count as SelectedItemCount without touching Info.IsCheck.
            if (SourceWhatsappInfoList != null && SourceWhatsappInfoList.Count != 0)
            {
                var selectedList = SourceWhatsappInfoList.ToList().FindAll(item => item.IsSelected == true);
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
        /// <summary>
        /// Select all the data items
        /// </summary>
        public void SelectAll()
        {
            // On an empty master list nothing is selected and WaItemCheck becomes false instead of
            // true.
            if (SourceWhatsappInfoList != null && SourceWhatsappInfoList.Count != 0)
            {
                var res = SourceWhatsappInfoList.ToList();
                res.ForEach(item =>
                {
                    item.IsSelected = true;
                    item.Info.IsCheck = true;
                });
                
                // Set once after every item has been updated, not once for each item.
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = true;

            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = false;
            }
        }

        /// <summary>
        /// Unchecke the select items
        /// </summary>
        public void UnSelectAll()
        {
            if (SourceWhatsappInfoList != null && SourceWhatsappInfoList.Count != 0)
            {
                var res = SourceWhatsappInfoList.ToList();
                res.ForEach(item =>
                {
                    item.IsSelected = false;
                    item.Info.IsCheck = false;
                });
            }
            // Cleared whether or not there were items to unselect.
            ViewModelLocator.GetInstance().ScanTypeSelect.WaItemCheck = false;
        }

        #endregion

        /// <summary>
        /// info must not be null, because info.Name is read before any UI work.
        /// </summary>
        public void ReceiverData(MessagesInfoWrapper info)
        {
            WhatsappSelectedItem item = new WhatsappSelectedItem();
            item.itemSelectChangedEvent += new ItemSelectChangedEventHandel(Item_itemSelectChangedEvent);
            item.Info = info;
            item.Name = info.Name;
            item.IsSelected = false;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The first item and every deleted item go to the front. Any other item is
                // inserted just before the current last item. Example: receiving existing A, B, C
                // in that order gives [B, C, A], so the first item stays last.
                if (SourceWhatsappInfoList.Count == 0||item.Info.IsDeleted)
                {
                    SourceWhatsappInfoList.Insert(0, item);
                    WhatsappInfoList.Insert(0, item);
                }
                else
                {
                    SourceWhatsappInfoList.Insert(SourceWhatsappInfoList.Count - 1, item);
                    // Math.Max keeps the index at 0 when the displayed list is empty but the
                    // master list is not, such as after a filter has removed everything.
                    WhatsappInfoList.Insert(Math.Max(WhatsappInfoList.Count - 1, 0), item);
                }
            });
        }

        public void RaiseNotifyData(Action<object> callback)
        {
            
        }

        /// <summary>
        /// Updates only ItemCheckAll, on the UI thread. Unlike SelectAll, it leaves WaItemCheck
        /// unchanged.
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
