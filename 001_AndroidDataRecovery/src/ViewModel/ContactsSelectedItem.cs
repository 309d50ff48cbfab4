/*
 * Defines the selectable row wrapper for a scanned contact, pairing a selection flag with the
 * contact wrapper, its phone numbers and emails, name and main number.
 */
namespace Android_Data_Recovery.ViewModel
{
    using System;
    using System.Collections.Generic;
    using DeviceService;
    using Peldabex.Util.Helper;

    public class ContactsSelectedItem : ViewModelBase
    {
        private bool isSelected;
        public event ItemSelectChangedEventHandel itemSelectChangedEvent;
        /// <summary>
        /// The property notification fires only on an actual change, while itemSelectChangedEvent
        /// fires on every assignment, including repeats of the current value.
        /// </summary>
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

                    if (itemSelectChangedEvent != null)
                    {
                        this.itemSelectChangedEvent(this, EventArgs.Empty);
                    }
            }
        }
        /// <summary>
        /// Starts as an empty list so readers can enumerate it without a null check, though the
        /// setter accepts any value, null included; EmailList follows the same pattern.
        /// </summary>
        private System.Collections.Generic.List<string> phoneNumberList = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> PhoneNumberList
        {
            get { return phoneNumberList; }
            set { phoneNumberList = value; }
        }
        private System.Collections.Generic.List<string> emailList = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> EmailList
        {
            get { return emailList; }
            set { emailList = value; }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        private string mainNumber;
        public string MainNumber
        {
            get { return mainNumber; }
            set { mainNumber = value; }
        }
        private ContactsInfoWrapper info;
        public ContactsInfoWrapper Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
