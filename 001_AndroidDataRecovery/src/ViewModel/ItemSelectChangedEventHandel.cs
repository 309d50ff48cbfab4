using System;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Raised by a list item whenever its IsSelected is assigned.
    /// </summary>
    public delegate void ItemSelectChangedEventHandel(object sender, EventArgs arg);
}
