namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// The result category a filter view works on.
    /// </summary>
    public enum ViewType
    {
        CONTACTS,
        CALLHISTORY,
        MESSAGE,
        WHATSAPP,
        PHOTOS,
        WHATSAPPATC,
        MUSIC,
        VIDEO,
        DOCUMENT
    }
}
