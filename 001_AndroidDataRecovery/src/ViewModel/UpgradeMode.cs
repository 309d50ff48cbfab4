namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Stages of the update dialog: checking, nothing new, new version found, downloading, ready
    /// to install.
    /// </summary>
    public enum UpgradeMode
    {
        Checking,
        None,
        New,
        Download,
        Upgrade
    }
}
