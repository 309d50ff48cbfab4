using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DeviceService;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// SourceContactsInfoList holds every received contact. ContactsInfoList is the shown subset,
    /// rebuilt by the filters. Both lists hold the same item objects, so selection survives
    /// filtering.
    /// </summary>
    public class ContactsViewModel : ViewModelBase
    {
        private ObservableCollection<ContactsSelectedItem> contactsInfoList = new ObservableCollection<ContactsSelectedItem>();
        private ObservableCollection<ContactsSelectedItem> sourceContactsInfoList = new ObservableCollection<ContactsSelectedItem>();
        private long selectedFileSize;

        public ObservableCollection<ContactsSelectedItem> ContactsInfoList
        {
            get { return contactsInfoList; }
        }

        public ObservableCollection<ContactsSelectedItem> SourceContactsInfoList
        {
            get { return sourceContactsInfoList; }
        }

        public long SelectedFileSize
        {
            get { return selectedFileSize; }
            set
            {
                selectedFileSize = value;
                this.RaisePropertyChanged("SelectedFileSize");
            }
        }

        public ContactsViewModel()
        {
        }

        public void InitScanContacts()
        {
            SourceContactsInfoList.Clear();
            ContactsInfoList.Clear();
        }

        /// <summary>
        /// Clears the shown list and refills it from the source list. A mode not listed here leaves
        /// it empty.
        /// </summary>
        public void FilterDeletedData(DataShowMode mode)
        {
            ContactsInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    List<ContactsSelectedItem> list = SourceContactsInfoList.ToList();
                    list.ForEach(p =>
                    {
                        ContactsInfoList.Add(p);
                    });
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    List<ContactsSelectedItem> deletedList = SourceContactsInfoList.ToList().FindAll(q => q.Info.IsDeleted);
                    deletedList.ForEach(p =>
                    {
                        ContactsInfoList.Add(p);
                    });
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    List<ContactsSelectedItem> existedList = SourceContactsInfoList.ToList().FindAll(q => !q.Info.IsDeleted);
                    existedList.ForEach(p =>
                    {
                        ContactsInfoList.Add(p);
                    });
                    break;
            }
        }

        /// <summary>
        /// Case-sensitive substring test on the name or the main number; a contact without one of
        /// them is matched on the other. It starts from the full source list, so it does not keep
        /// a deleted or existing filter. The text must not be null.
        /// </summary>
        public void FilterItemContainText(string text)
        {
            ContactsInfoList.Clear();
            List<ContactsSelectedItem> list = SourceContactsInfoList.ToList().FindAll(q => (q.Name != null && q.Name.Contains(text)) || (q.MainNumber != null && q.MainNumber.Contains(text)));
            list.ForEach(p =>
            {
                ContactsInfoList.Add(p);
            });
        }

        /// <summary>
        /// Besides counting, this copies IsSelected into Info.IsCheck for every item of the source
        /// list. SelectedCount gives the same number without that side effect.
        /// </summary>
        public int SelectedItemCount()
        {
            if (SourceContactsInfoList != null && SourceContactsInfoList.Count != 0)
            {
                List<ContactsSelectedItem> cancelList = SourceContactsInfoList.ToList().FindAll(item => !item.IsSelected);
                cancelList.ForEach(item =>
                {
                    item.Info.IsCheck = false;
                });

                List<ContactsSelectedItem> list = SourceContactsInfoList.ToList().FindAll(item => item.IsSelected);
                list.ForEach(item =>
                {
                    item.Info.IsCheck = true;
                });
                return list.Count;
            }
            else
            {
                return 0;
            }
        }

        public long SelectedCount()
        {
            if (SourceContactsInfoList != null && SourceContactsInfoList.Count != 0)
            {
                return SourceContactsInfoList.ToList().FindAll(item => item.IsSelected).Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Works on the source list, so items hidden by a filter are selected too. With an empty
        /// list, ContactItemCheck is set to false, not true.
        /// </summary>
        public void SelectAll()
        {
            if (SourceContactsInfoList != null && SourceContactsInfoList.Count != 0)
            {
                List<ContactsSelectedItem> list = SourceContactsInfoList.ToList();
                list.ForEach(item =>
                {
                    item.IsSelected = true;
                    item.Info.IsCheck = true;
                });
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = false;
            }
        }

        /// <summary>
        /// ContactItemCheck is cleared even when the list is empty.
        /// </summary>
        public void UnSelectAll()
        {
            if (SourceContactsInfoList != null && SourceContactsInfoList.Count != 0)
            {
                List<ContactsSelectedItem> list = SourceContactsInfoList.ToList();
                list.ForEach(item =>
                {
                    item.IsSelected = false;
                    item.Info.IsCheck = false;
                });
            }
            ViewModelLocator.GetInstance().ScanTypeSelect.ContactItemCheck = false;
        }

        /// <summary>
        /// The item is built on the calling thread and filled from the wrapper's name, main number,
        /// phone numbers and e-mails. Only the collection inserts are posted to the UI thread,
        /// where the bound collections are changed.
        /// </summary>
        public void ReceiverData(ContactsInfoWrapper info)
        {
            ContactsSelectedItem item = new ContactsSelectedItem();
            item.itemSelectChangedEvent += Item_itemSelectChangedEvent;
            item.Info = info;
            item.Name = info.Name;
            item.MainNumber = info.MainNumber;
            item.PhoneNumberList = info.PhoneNumberList;
            item.EmailList = info.EmailList;
            item.IsSelected = false;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The first item and deleted items go to the front. Other items go just before the
                // current last one, so the first existing item received stays at the end. Each
                // list uses its own count.
                if (SourceContactsInfoList.Count == 0 || item.Info.IsDeleted)
                {
                    SourceContactsInfoList.Insert(0, item);
                    ContactsInfoList.Insert(0, item);
                }
                else
                {
                    SourceContactsInfoList.Insert(SourceContactsInfoList.Count - 1, item);
                    ContactsInfoList.Insert(Math.Max(ContactsInfoList.Count - 1, 0), item);
                }
            });
        }

        /// <summary>
        /// Maps the three-state result of IsAllItemSelected onto ItemCheckAll: true, false, or null
        /// for a mixed selection.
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
