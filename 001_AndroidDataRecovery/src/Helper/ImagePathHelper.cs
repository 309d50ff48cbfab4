namespace Android_Data_Recovery.Helper
{
    /// <summary>
    /// 图片路径
    /// </summary>
    public class ImagePathHelper
    {
        /// <summary>
        /// 文件夹路径
        /// </summary>
        public static string FolderIconPath = "/Android Data Recovery;component/Themes/FolderBrowser/folder.png";

        /// <summary>
        /// 计算机图标
        /// </summary>
        public static string ComputerIconPath = "/Android Data Recovery;component/Themes/FolderBrowser/computer.png";

        /// <summary>
        /// 磁盘图标
        /// </summary>
        public static string DiskIconPath = "/Android Data Recovery;component/Themes/FolderBrowser/disk.png";

        /// <summary>
        /// 桌面图标
        /// </summary>
        public static string DesktopIconPath = "/Android Data Recovery;component/Themes/FolderBrowser/desktop.png";

        /// <summary>
        /// 等待图标
        /// </summary>
        public static string WaitingImagePath = "";
    }
}
