/*
 * Wraps one scanned audio record with a selection flag for binding and tells a subscriber each
 * time the flag is assigned.
 */
using System;
using Peldabex.Util.Helper;
using DeviceService;

namespace Android_Data_Recovery.ViewModel
{
    public class MusicSelectedItem : ViewModelBase
    {
        private bool isSelected;
        private MusicInfoWrapper info;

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

                // This event is raised on every assignment, even when the value is unchanged,
                // while the change notice above fires only on a real change.
                if (itemSelectChangedEvent != null)
                {
                    itemSelectChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        public MusicInfoWrapper Info
        {
            get { return info; }
            set { info = value; }

        }
    }
}
