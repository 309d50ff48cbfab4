using System;
using System.Collections.ObjectModel;
using System.IO;
using Android_Data_Recovery.Helper;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// One folder node of the folder browser tree. Sub-folders are read the first time the node is
    /// expanded; until then a single empty placeholder child keeps the expander visible.
    /// </summary>
    public class FolderBrowserControlModel : ViewModelBase
    {
        private bool isExpanded;
        private bool isLoaded;
        private ObservableCollection<FolderBrowserControlModel> children = new ObservableCollection<FolderBrowserControlModel>();

        /// <summary>
        /// Placeholder node: no name, no path, nothing to load.
        /// </summary>
        private FolderBrowserControlModel()
        {
            isLoaded = true;
        }

        public FolderBrowserControlModel(string name, string fullName, string iconPath)
        {
            Name = name;
            FullName = fullName;
            IconPath = iconPath;
            children.Add(new FolderBrowserControlModel());
        }

        /// <summary>
        /// Text shown in the tree.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Full path of the folder; FolderBrowserDialog returns it as the selected path.
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// Pack URI of the node's icon (ImagePathHelper).
        /// </summary>
        public string IconPath { get; private set; }

        public ObservableCollection<FolderBrowserControlModel> Children
        {
            get { return children; }
        }

        /// <summary>
        /// Bound two-way to the tree item. The first expansion replaces the placeholder with the
        /// folder's visible sub-folders; a folder that cannot be read shows none.
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value)
                    return;
                isExpanded = value;
                if (isExpanded && !isLoaded)
                {
                    isLoaded = true;
                    LoadChildren();
                }
                RaisePropertyChanged("IsExpanded");
            }
        }

        private void LoadChildren()
        {
            children.Clear();
            try
            {
                foreach (FileSystemInfo item in ExplorerHelper.GetDirectoryChildrenItems(FullName, true, false, false))
                {
                    children.Add(new FolderBrowserControlModel(item.Name, item.FullName, ImagePathHelper.FolderIconPath));
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("read folder " + FullName + " failed.", ex);
            }
        }
    }
}
