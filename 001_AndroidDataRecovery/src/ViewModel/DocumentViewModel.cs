/*
 * Collects recovered documents from a scan and serves them to a filtered list view with per-item
 * selection. ReceiverData wraps each incoming DocumentInfoWrapper in a DocumentSelectedItem and
 * adds it to both lists on the UI thread. The filter methods rebuild the display list from the
 * source list. The selection methods work on the source list and copy each item's state into
 * Info.IsCheck and into the category check box of ScanTypeSelect. InitScanDocument clears both
 * lists and is meant to run before a new scan, because ReceiverData only ever adds items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DeviceService;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Same two-list scheme as for music: the source list keeps every received document, and the
    /// display list shows a filtered view of the same item objects.
    /// </summary>
    public class DocumentViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Bound display list. It holds the same item objects as the source list, so a selection
        /// made in the view changes the source item.
        /// </summary>
        private ObservableCollection<DocumentSelectedItem> documentInfoList = new ObservableCollection<DocumentSelectedItem>();

        /// <summary>
        /// Every item received since the last InitScanDocument. Counting and select-all work on
        /// this list, whatever filter is shown.
        /// </summary>
        private ObservableCollection<DocumentSelectedItem> sourceDocumentInfoList = new ObservableCollection<DocumentSelectedItem>();

        private long selectedFileSize;

        #endregion

        #region Properties

        public ObservableCollection<DocumentSelectedItem> DocumentInfoList
        { get { return documentInfoList; } }

        public ObservableCollection<DocumentSelectedItem> SourceDocumentInfoList
        { get { return sourceDocumentInfoList; } }

        public long SelectedFileSize
        {
            get { return selectedFileSize; }
            set
            {
                selectedFileSize = value;
                this.RaisePropertyChanged("SelectedFileSize");
            }
        }

        #endregion

        public DocumentViewModel()
        {
        }

        public void InitScanDocument()
        {
            SourceDocumentInfoList.Clear();
            DocumentInfoList.Clear();
        }

        /// <summary>
        /// Each call starts from the full source list, so filters do not stack. For example,
        /// choosing SHOW_ONLY_DELETED after a text filter shows every deleted item, not only the
        /// matching ones. Source order is kept.
        /// </summary>
        public void FilterDeletedData(DataShowMode mode)
        {
            DocumentInfoList.Clear();
            // A mode outside these three cases leaves the display list empty.
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    List<DocumentSelectedItem> list = SourceDocumentInfoList.ToList();
                    list.ForEach(p =>
                    {
                        DocumentInfoList.Add(p);
                    });
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    List<DocumentSelectedItem> deletedList = SourceDocumentInfoList.ToList().FindAll(q => q.Info.IsDeleted);
                    deletedList.ForEach(p =>
                    {
                        DocumentInfoList.Add(p);
                    });
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    List<DocumentSelectedItem> existedList = SourceDocumentInfoList.ToList().FindAll(q => !q.Info.IsDeleted);
                    existedList.ForEach(p =>
                    {
                        DocumentInfoList.Add(p);
                    });
                    break;
            }
        }

        public void FilterItemContainText(string text)
        {
            DocumentInfoList.Clear();
            // string.Contains is a case-sensitive ordinal match, so "Rep" finds "Report.doc" but
            // not "report.doc". Items with a null Name never match, and empty text matches every
            // named item.
            List<DocumentSelectedItem> list = SourceDocumentInfoList.ToList().FindAll(q => q.Info.Name != null && q.Info.Name.Contains(text));
            list.ForEach(p =>
            {
                DocumentInfoList.Add(p);
            });
        }

        /// <summary>
        /// Besides counting, this writes each item's selection into Info.IsCheck: true for selected
        /// items and false for the rest. Call it before anything reads IsCheck. An empty list
        /// returns 0 and changes nothing.
        /// </summary>
        public int SelectedItemCount()
        {
            if (SourceDocumentInfoList != null && SourceDocumentInfoList.Count != 0)
            {
                List<DocumentSelectedItem> cancelList = SourceDocumentInfoList.ToList().FindAll(item => !item.IsSelected);
                cancelList.ForEach(item =>
                {
                    item.Info.IsCheck = false;
                });

                List<DocumentSelectedItem> list = SourceDocumentInfoList.ToList().FindAll(item => item.IsSelected);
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

        /// <summary>
        /// Counts only; unlike SelectedItemCount, it leaves Info.IsCheck as it is.
        /// </summary>
        public long SelectedCount()
        {
            if (SourceDocumentInfoList != null && SourceDocumentInfoList.Count != 0)
            {
                return SourceDocumentInfoList.ToList().FindAll(item => item.IsSelected).Count;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Works on the source list, so items hidden by a filter are selected too. The category
        /// check box is turned on only when there is something to select; an empty list turns it
        /// off.
        /// </summary>
        public void SelectAll()
        {
            if (SourceDocumentInfoList != null && SourceDocumentInfoList.Count != 0)
            {
                List<DocumentSelectedItem> list = SourceDocumentInfoList.ToList();
                list.ForEach(item =>
                {
                    // Each assignment raises itemSelectChangedEvent, so every item posts its own
                    // recomputation of ItemCheckAll to the UI thread.
                    item.IsSelected = true;
                    item.Info.IsCheck = true;
                });
                ViewModelLocator.GetInstance().ScanTypeSelect.DocItemCheck = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.DocItemCheck = false;
            }
        }

        /// <summary>
        /// DocItemCheck is turned off even when the list is empty.
        /// </summary>
        public void UnSelectAll()
        {
            if (SourceDocumentInfoList != null && SourceDocumentInfoList.Count != 0)
            {
                List<DocumentSelectedItem> list = SourceDocumentInfoList.ToList();
                list.ForEach(item =>
                {
                    item.IsSelected = false;
                    item.Info.IsCheck = false;
                });
            }
            ViewModelLocator.GetInstance().ScanTypeSelect.DocItemCheck = false;
        }

        public void ReceiverData(DocumentInfoWrapper info)
        {
            DocumentSelectedItem item = new DocumentSelectedItem();
            // The handler is attached before IsSelected is set, so the assignment below already
            // posts an ItemCheckAll update for the new item.
            item.itemSelectChangedEvent += Item_itemSelectChangedEvent;
            item.Info = info;
            item.IsSelected = false;
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Deleted items and the first item go to the front. Other items go just before the
                // current last one, so the first existing item received stays at the end. Each
                // list uses its own count.
                if (SourceDocumentInfoList.Count == 0 || item.Info.IsDeleted)
                {
                    SourceDocumentInfoList.Insert(0, item);
                    DocumentInfoList.Insert(0, item);
                }
                else
                {
                    // Count is at least 1 here, because an empty list took the first branch. For
                    // example, a source list [D, E1] that receives the existing item E2 becomes
                    // [D, E2, E1].
                    SourceDocumentInfoList.Insert(SourceDocumentInfoList.Count - 1, item);
                    // The display list can be empty or shorter under a filter, so Math.Max keeps
                    // the index at 0 or above. The new item is shown whatever filter is active.
                    DocumentInfoList.Insert(Math.Max(DocumentInfoList.Count - 1, 0), item);
                }
            });
        }

        /// <summary>
        /// Ignores its arguments and asks ScanTypeSelect for the state across all items. A result
        /// of true or false is copied into ItemCheckAll, and any other result sets it to null,
        /// which gives the select-all box a mixed state.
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
