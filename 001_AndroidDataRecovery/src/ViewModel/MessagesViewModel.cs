/*
 * Holds message records from a scan as selectable items in two collections that share the same
 * item objects: a full source list and a display list that the filter methods rebuild from it.
 * ReceiverData wraps each incoming record, subscribes to its selection event and inserts it into
 * both lists on the UI thread, with deleted records placed first. Selection is copied into each
 * record's Info.IsCheck flag and reported to the shared ScanTypeSelect view model reached through
 * ViewModelLocator. InitScanMessage empties both lists before a new scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DeviceService;
using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    public class MessagesViewModel : ViewModelBase
    {
        #region 字段
        /// <summary>
        /// 短信数据源list
        /// </summary>
        private ObservableCollection<MessagesSelectedItem> messagesInfoList = new ObservableCollection<MessagesSelectedItem>();
        /// <summary>
        /// 原短信数据存储
        /// </summary>
        private ObservableCollection<MessagesSelectedItem> sourceMessagesInfoList = new ObservableCollection<MessagesSelectedItem>();
        /// <summary>
        /// 选中的文件大小
        /// </summary>
        private long selectedFileSize;
        #endregion

        #region Properties

        /// <summary>
        /// 短信数据源list
        /// </summary>
        public ObservableCollection<MessagesSelectedItem> MessagesInfoList
        { get { return messagesInfoList; } }

        /// <summary>
        /// Full set of received items; filtering only clears and refills MessagesInfoList, so
        /// records hidden by a filter stay here and come back on the next filter call.
        /// </summary>
        public ObservableCollection<MessagesSelectedItem> SourceMessagesInfoList
        { get { return sourceMessagesInfoList; } }

        /// <summary>
        /// 选中的文件大小
        /// </summary>
        public long SelectedFileSize
        {
            get { return selectedFileSize; }
            set
            {
                selectedFileSize = value;
                // The change notice is raised on every assignment, even when the value is the
                // same.
                this.RaisePropertyChanged("SelectedFileSize");
            }
        }

        #endregion

        /// <summary>
        /// MessagesViewModel构造函数
        /// </summary>
        public MessagesViewModel()
        {
        }


        /// <summary>
        /// 初始化短信搜索
        /// </summary>
        public void InitScanMessage()
        {
            // Run before a new scan so that counts, filters and select-all see only the items that
            // ReceiverData adds afterwards.
            MessagesInfoList.Clear();
            SourceMessagesInfoList.Clear();
        }

        /// <summary>
        /// 根据选择不同状态显示内容
        /// </summary>
        /// <param name="mode">模式</param>
        public void FilterDeletedData(DataShowMode mode)
        {
            // Each call starts again from the full source list, so a mode filter replaces an
            // earlier text filter instead of narrowing it.
            MessagesInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    // Source order is kept, so deleted records, which ReceiverData puts at the
                    // front, stay first in the view.
                    List<MessagesSelectedItem> listMsg = SourceMessagesInfoList.ToList();
                    if(listMsg != null)
                    {
                        listMsg.ForEach(p =>
                        {                    
                            MessagesInfoList.Add(p);
                        });
                    }         
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    // Example: a source of [deleted A, B, C] shows only A here, and the
                    // SHOW_ONLY_EXSITED branch below shows B and C.
                    List<MessagesSelectedItem> listDelMsg = SourceMessagesInfoList.ToList().FindAll(q => q.Info.IsDeleted);
                    if(listDelMsg != null)
                    {
                        listDelMsg.ForEach(p =>
                        {                
                            MessagesInfoList.Add(p);
                        });
                    }   
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    List<MessagesSelectedItem> listExsitMsg = SourceMessagesInfoList.ToList().FindAll(q => !q.Info.IsDeleted);
                    if (listExsitMsg != null)
                    {
                        listExsitMsg.ForEach(p =>
                        {
                            MessagesInfoList.Add(p);
                        });
                    }   
                    break;
            }

        }

        /// <summary>
        /// 根据搜索文本显示内容
        /// </summary>
        /// <param name="text">搜索文本</param>
        public void FilterItemContainText(string text)
        {
            MessagesInfoList.Clear();
            // string.Contains is ordinal and case-sensitive, so "Hi" does not match "hi"; an empty
            // text matches every item, and a null text throws once any item is tested.
            List<MessagesSelectedItem> list = SourceMessagesInfoList.ToList().FindAll(q => q.Info.PhoneNumber.Contains(text) || q.Info.ChatContent.Contains(text));
            if (list != null)
            {
                list.ForEach(p =>
                {
                    MessagesInfoList.Add(p);
                });
            }
        }

        /// <summary>
        /// 根据当前选择项个数
        /// </summary>
        /// <returns></returns>
        public int SelectedItemCount()
        {
            if (SourceMessagesInfoList != null && SourceMessagesInfoList.Count != 0)
            {
                // Besides counting, this pass copies IsSelected into Info.IsCheck: unselected
                // items get false here and selected items get true below, so the flags match the
                // selection after the call.
                List<MessagesSelectedItem> cancelList = SourceMessagesInfoList.ToList().FindAll(item => !item.IsSelected);
                if(cancelList != null)
                {
                    cancelList.ForEach(item =>
                    {
                        item.Info.IsCheck = false;
                    });
                }

                List<MessagesSelectedItem> list = SourceMessagesInfoList.ToList().FindAll(item => item.IsSelected);              
                if(list != null)
                {
                    list.ForEach(item =>
                    {
                        item.Info.IsCheck = true;
                    }); 
                }
                
                // Example: five items with two selected returns 2 and leaves three IsCheck flags
                // false.
                return list.Count;
            }
            else
            {
                // With no items nothing is touched and 0 is returned.
                return 0;
            }
        }

        /// <summary>
        /// 根据当前选择项个数
        /// </summary>
        /// <returns></returns>
        public long SelectedCount()
        {
            if (SourceMessagesInfoList != null && SourceMessagesInfoList.Count != 0)
            {
                // Counts like SelectedItemCount but leaves Info.IsCheck unchanged.
                List<MessagesSelectedItem> list = SourceMessagesInfoList.ToList().FindAll(item => item.IsSelected);
                if (list != null)
                {
                    return list.Count;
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
        /// 设置所有对象状态为选中
        /// </summary>
        public void SelectAll()
        {
            if (SourceMessagesInfoList != null && SourceMessagesInfoList.Count != 0)
            {
                List<MessagesSelectedItem> list = SourceMessagesInfoList.ToList();
                list.ForEach(item =>
                {
                    // Setting IsSelected can raise the item's selection event, and each raise
                    // posts a recheck of the header select-all state.
                    item.IsSelected = true;
                    item.Info.IsCheck = true;
                });

                // The message category flag is set true only when at least one item exists, so
                // select-all on an empty result leaves it unchecked.
                ViewModelLocator.GetInstance().ScanTypeSelect.MsgItemCheck = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.MsgItemCheck = false;
            }
        }

        /// <summary>
        /// 设置所有对象状态为未选中
        /// </summary>
        public void UnSelectAll()
        {
            if (SourceMessagesInfoList != null && SourceMessagesInfoList.Count != 0)
            {
                List<MessagesSelectedItem> list = SourceMessagesInfoList.ToList();
                list.ForEach(item =>
                {
                    item.IsSelected = false;
                    item.Info.IsCheck = false;
                });
            }
            // Unlike SelectAll, the category flag is cleared whether or not any items exist.
            ViewModelLocator.GetInstance().ScanTypeSelect.MsgItemCheck = false;
        }

        /// <summary>
        /// （ComponentManage）数据处理函数
        /// </summary>
        /// <param name="info">要处理的信息</param>
        public void ReceiverData(MessagesInfoWrapper info)
        {
            MessagesSelectedItem item = new MessagesSelectedItem();
            // The handler is attached before IsSelected is assigned, so the initial false
            // assignment can already trigger a select-all recheck.
            item.itemSelectChangedEvent += Item_itemSelectChangedEvent;
            item.Info = info;
            item.IsSelected = false;

            // Both collections are changed on the UI thread, where a WPF-bound
            // ObservableCollection has to be modified; the item itself is built on the calling
            // thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                //如果当前list为空，或者此项为已删除数据，则插在最前面
                if ((SourceMessagesInfoList.Count == 0 || item.Info.IsDeleted))
                {
                    SourceMessagesInfoList.Insert(0, item);
                    MessagesInfoList.Insert(0, item);
                }
                else//否则在最后一个item前面插入
                {
                    // Existing records go in before the current last item, not after it. Example:
                    // a source of [X, Y, Z] plus an existing W gives [X, Y, W, Z].
                    SourceMessagesInfoList.Insert(SourceMessagesInfoList.Count - 1, item) ;
                    // After filtering, the display list can be shorter than the source, or empty,
                    // so the index is clamped at 0 to keep Insert from getting -1. The new item is
                    // shown whatever filter is active.
                    MessagesInfoList.Insert(Math.Max(MessagesInfoList.Count - 1, 0), item);
                }
            });

        }

        public void RaiseNotifyData(Action<object> callback)
        {

        }

        private void Item_itemSelectChangedEvent(object sender, EventArgs arg)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // IsAllItemSelected returns a nullable result: true checks the header box, false
                // clears it, and any other value (null) sets the mixed state.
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
