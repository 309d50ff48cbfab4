/*
 * Base for the view models: it raises PropertyChanged for a named property and supplies a Dispose
 * that does nothing unless a subclass overrides it.
 */
using System;
using System.ComponentModel;
using Android_Data_Recovery.Managers;
using Peldabex.UI.Command;
using log4net;

namespace Android_Data_Recovery.ViewModel
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IDisposable
    {

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Dispose()
        {

        }

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
