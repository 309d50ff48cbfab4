using System;
using DeviceService;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// Selectable wrapper around one recovered document. Same selection rules as
    /// MusicSelectedItem.
    /// </summary>
    public class DocumentSelectedItem : ViewModelBase
    {
        private bool isSelected;
        private DocumentInfoWrapper info;

        public event ItemSelectChangedEventHandel itemSelectChangedEvent;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }

                // Raised on every set, even when the value does not change.
                if (itemSelectChangedEvent != null)
                {
                    itemSelectChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        public DocumentInfoWrapper Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
