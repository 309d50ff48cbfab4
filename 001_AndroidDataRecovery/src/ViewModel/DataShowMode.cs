namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Which items a result list shows: all, only deleted, or only existing ones.
    /// </summary>
    public enum DataShowMode
    {
        SHOW_ALL,
        SHOW_ONLY_DELETED,
        SHOW_ONLY_EXSITED
    }
}
