using WebLogWrapper;

namespace Android_Data_Recovery.Managers
{
    /// <summary>
    /// The older usage log: one WebLogInfo record per user operation, sent at once through
    /// CWebLogWrapper.
    /// </summary>
    public static class WebLogManger
    {
        /// <summary>
        /// The record carries the operation code with the IDs and version from config.xml; while
        /// the config has not been read they are zeros and empty.
        /// </summary>
        public static void WriteWebLog(UserOperation operation)
        {
            WebLogInfo info = new WebLogInfo();
            info.OP_ID = (int)operation;
            info.Version = string.Empty;
            info.Reg_Email = string.Empty;
            info.Param = string.Empty;
            ConfigInfo config = ConfigManager.GetInstance().AppConfig;
            if (config != null)
            {
                info.Product_ID = config.ProductID;
                info.Site_ID = config.SiteID;
                info.Activity_ID = config.ActivityID;
                info.Version_ID = config.VersionID;
                info.Version = config.Version;
            }
            CWebLogWrapper.GetInstance().WriteWebLog(info);
        }
    }
}
