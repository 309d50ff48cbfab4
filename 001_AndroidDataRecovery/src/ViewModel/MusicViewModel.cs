/*
 * Holds audio records from a scan as selectable items in two collections that share the same item
 * objects: a full source list and a display list rebuilt from it by the mode and name filters.
 * ReceiverData wraps each incoming record, subscribes to its selection event and inserts it into
 * both lists on the UI thread, putting deleted records first. Selection is copied into each
 * record's Info.IsCheck flag and reported to the shared ScanTypeSelect view model through
 * ViewModelLocator. GetValidFileName turns a name into one usable as a Windows file name, and
 * InitScanMusic clears both lists before a new scan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DeviceService;

using Peldabex.Util.Helper;

namespace Android_Data_Recovery.ViewModel
{
    public class MusicViewModel : ViewModelBase
    {
        #region 字段

        /// <summary>
        /// 音频数据源list
        /// </summary>
        private ObservableCollection<MusicSelectedItem> musicInfoList = new ObservableCollection<MusicSelectedItem>();
        /// <summary>
        /// 原音频数据存储
        /// </summary>
        private ObservableCollection<MusicSelectedItem> sourceMusicInfoList = new ObservableCollection<MusicSelectedItem>();

        /// <summary>
        /// 选中的文件大小
        /// </summary>
        private long selectedFileSize;

        #endregion

        #region Properties

        /// <summary>
        /// 音频数据源list
        /// </summary>
        public ObservableCollection<MusicSelectedItem> MusicInfoList
        { get { return musicInfoList; } }

        /// <summary>
        /// 原音频数据源list
        /// </summary>
        public ObservableCollection<MusicSelectedItem> SourceMusicInfoList
        { get { return sourceMusicInfoList; } }

        /// <summary>
        /// 选中文件大小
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
        /// MusicViewModel构造函数
        /// </summary>
        public MusicViewModel()
        {            
        }

        /// <summary>
        /// 初始化音频搜索
        /// </summary>
        public void InitScanMusic()
        {
            // Call before a new scan; counts, filters and select-all then see only items added by
            // ReceiverData afterwards.
            SourceMusicInfoList.Clear();
            MusicInfoList.Clear();
        }

        /// <summary>
        /// 根据选择不同状态显示内容
        /// </summary>
        /// <param name="mode">模式</param>
        public void FilterDeletedData(DataShowMode mode)
        {
            // Each call starts again from the full source, so choosing a mode drops any earlier
            // name filter instead of combining with it.
            MusicInfoList.Clear();
            switch (mode)
            {
                case DataShowMode.SHOW_ALL:
                    // Source order is kept, so deleted records, which ReceiverData puts at the
                    // front, remain first.
                    List<MusicSelectedItem> list = SourceMusicInfoList.ToList();
                    if (list != null)
                    {
                        list.ForEach(p =>
                        {                   
                            MusicInfoList.Add(p);                       
                        });
                    }                  
                    break;
                case DataShowMode.SHOW_ONLY_DELETED:
                    // Example: a source of [deleted A, B, deleted C] shows A and C here, and only
                    // B under SHOW_ONLY_EXSITED.
                    List<MusicSelectedItem> deletedList = SourceMusicInfoList.ToList().FindAll(q => q.Info.IsDeleted);
                    if (deletedList != null)
                    {
                        deletedList.ForEach(p =>
                        {                   
                            MusicInfoList.Add(p); 
                        });
                    }
                    break;
                case DataShowMode.SHOW_ONLY_EXSITED:
                    List<MusicSelectedItem> existedList = SourceMusicInfoList.ToList().FindAll(q => !q.Info.IsDeleted);
                    if (existedList != null)
                    {
                        existedList.ForEach(p =>
                        {
                            MusicInfoList.Add(p);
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
            MusicInfoList.Clear();
            // Only MusicName is searched, with ordinal, case-sensitive matching: "Song" does not
            // match "song". An empty text matches every item, and a null text throws as soon as
            // any item is tested.
            List<MusicSelectedItem> list = SourceMusicInfoList.ToList().FindAll(q => q.Info.MusicName.Contains(text));
            if (list != null)
            {
                list.ForEach(p =>
                {                   
                    MusicInfoList.Add(p);
                });
            }
        }

        /// <summary>
        /// 获得文件名
        /// </summary>
        /// <param name="InvaildName">子字符串</param>
        /// <returns>原字符串替换后的字符串</returns>
        public string GetValidFileName(String InvaildName)
        {
            // Replaces each of \ / : * ? " < > | and every control character with '_', so "a/b:c?"
            // becomes "a_b_c_". The argument must not be null.
            string tmp = InvaildName.Replace('\\', '_');
            tmp = tmp.Replace('/', '_');
            tmp = tmp.Replace(':', '_');
            tmp = tmp.Replace('*', '_');
            tmp = tmp.Replace('"', '_');
            tmp = tmp.Replace('<', '_');
            tmp = tmp.Replace('>', '_');
            tmp = tmp.Replace('|', '_');
            tmp = tmp.Replace('?', '_');
            // Each character maps to exactly one output character, so the result always has the
            // same length as the input.
            tmp = new string(tmp.Select(c => char.IsControl(c) ? '_' : c).ToArray());
            return tmp;
        }

        /// <summary>
        /// 根据当前选择项个数
        /// </summary>
        /// <returns></returns>
        public int SelectedItemCount()
        {
            if (SourceMusicInfoList != null && SourceMusicInfoList.Count != 0)
            {
                // Besides counting, this pass copies IsSelected into Info.IsCheck: false for
                // unselected items here and true for selected ones below.
                List<MusicSelectedItem> cancelList =SourceMusicInfoList.ToList().FindAll(item => !item.IsSelected);
                if(cancelList != null)
                {
                    cancelList.ForEach(item =>
                    {
                        item.Info.IsCheck = false;
                    });
                }

                List<MusicSelectedItem> list = SourceMusicInfoList.ToList().FindAll(item => item.IsSelected);               
                if(list != null)
                {
                    list.ForEach(item =>
                    {
                        item.Info.IsCheck = true;
                    });

                }            
                // Example: four items with one selected returns 1 and leaves three IsCheck flags
                // false.
                return list.Count;
            }
            else
            {
                // With no items the flags are left alone and 0 is returned.
                return 0;
            }
        }

        /// <summary>
        /// 根据当前选择项个数
        /// </summary>
        /// <returns></returns>
        public long SelectedCount()
        {
            if (SourceMusicInfoList != null && SourceMusicInfoList.Count != 0)
            {
                // Same count as SelectedItemCount, but without touching Info.IsCheck.
                List<MusicSelectedItem> list = SourceMusicInfoList.ToList().FindAll(item => item.IsSelected);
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
            if (SourceMusicInfoList != null && SourceMusicInfoList.Count != 0)
            {
                List<MusicSelectedItem> list = SourceMusicInfoList.ToList();
                list.ForEach(item =>
                {
                    // Each assignment raises the item's selection event, even when the item was
                    // already selected, and every raise posts a recheck of the header select-all
                    // state.
                    item.IsSelected = true;
                    item.Info.IsCheck = true;
                });

                // The audio category flag becomes true only when at least one item exists; with an
                // empty list it is set false.
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = true;
            }
            else
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = false;
            }
        }

        /// <summary>
        /// 设置所有对象状态为未选中
        /// </summary>
        public void UnSelectAll()
        {
            if (SourceMusicInfoList != null && SourceMusicInfoList.Count != 0)
            {
                List<MusicSelectedItem> list = SourceMusicInfoList.ToList();
                list.ForEach(item =>
                {
                    item.IsSelected = false;
                    item.Info.IsCheck = false;
                });
            }
            // The category flag is cleared even when there are no items.
            ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = false;
        }

        /// <summary>
        /// （ComponentManage）数据处理函数
        /// </summary>
        /// <param name="info">要处理的信息</param>
        public void ReceiverData(MusicInfoWrapper info)
        {
            MusicSelectedItem item = new MusicSelectedItem();
            // The handler is attached before IsSelected is set, and MusicSelectedItem raises its
            // event on every assignment, so this initial false already posts a select-all recheck.
            item.itemSelectChangedEvent += Item_itemSelectChangedEvent;
            item.Info = info;
            item.IsSelected = false;
            // ObservableCollections bound in WPF must be changed on the UI thread, so the insert
            // is posted there while the item is built on the calling thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {

                //如果已删除数据则插在最前面
                if ((item.Info.IsDeleted))
                {
                    // A deleted record goes to index 0 in both lists, so the newest deleted record
                    // is shown first.
                    SourceMusicInfoList.Insert(0, item);
                    MusicInfoList.Insert(0, item);
                }
                else
                {
                    //如果当前list为空
                    if (SourceMusicInfoList.Count == 0)
                    {
                        // The first existing record goes at index 0 because Count - 1 would be -1
                        // on an empty source.
                        SourceMusicInfoList.Insert(0, item);
                        MusicInfoList.Insert(0, item);
                    }
                    else
                    {
                        // Later existing records go before the current last item. Example: a
                        // source of [P, Q] plus an existing R gives [P, R, Q].
                        SourceMusicInfoList.Insert(SourceMusicInfoList.Count - 1, item);
                        // The display list may be shorter than the source after filtering, or
                        // empty, so the index is clamped at 0. The new item is shown even when the
                        // current filter would hide it.
                        MusicInfoList.Insert(Math.Max(MusicInfoList.Count - 1, 0), item);
                    }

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
                // IsAllItemSelected gives a nullable answer: true checks the header box, false
                // clears it, and any other value (null) puts it in the mixed state.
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
