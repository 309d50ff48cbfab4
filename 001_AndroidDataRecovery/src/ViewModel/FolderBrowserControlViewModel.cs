/*
 * Builds the root list for the folder browser tree once, in the constructor. The desktop folder
 * comes first, when its path resolves and exists, followed by the root of each ready drive. Each
 * root is a lazy node that reads its sub-folders only when expanded, so no disk is scanned here.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Android_Data_Recovery.Helper;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// DataContext of FolderBrowserDialog: the tree's top nodes, the desktop followed by every
    /// ready drive.
    /// </summary>
    public class FolderBrowserControlViewModel : ViewModelBase
    {
        private ObservableCollection<FolderBrowserControlModel> items = new ObservableCollection<FolderBrowserControlModel>();

        public FolderBrowserControlViewModel()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            if (!string.IsNullOrEmpty(desktop) && Directory.Exists(desktop))
            {
                items.Add(new FolderBrowserControlModel(Path.GetFileName(desktop), desktop, ImagePathHelper.DesktopIconPath));
            }
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                // Skips drives that report not ready, such as an empty card reader, so the tree
                // lists only roots that can be browsed.
                if (drive.IsReady)
                {
                    items.Add(new FolderBrowserControlModel(drive.Name, drive.RootDirectory.FullName, ImagePathHelper.DiskIconPath));
                }
            }
        }

        public ObservableCollection<FolderBrowserControlModel> Items
        {
            get { return items; }
        }
    }
}
