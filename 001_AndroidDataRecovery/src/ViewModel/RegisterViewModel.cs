/*
 * Drives the registration dialog, where the user enters an e-mail and a code. Both fields are
 * validated through IDataErrorInfo. RegistrationCommand switches Mode to Registering and calls
 * RegisterHelper.Register on a background task. The callback moves Mode to Successful or Error.
 * The Mode setter is the single place that maps each state to the visibility and enable flags, and
 * RetryCommand returns the dialog to Normal.
 */
using System;
using Android_Data_Recovery.Helper;
using Android_Data_Recovery.Managers;
using Android_Data_Recovery.Properties;
using Peldabex.UI.Command;
using Peldabex.Util;
using Peldabex.Util.Helper;
using System.ComponentModel;
using System.Windows;
using WebLogWrapper;
using System.Threading.Tasks;

namespace Android_Data_Recovery.ViewModel
{
    public class RegisterViewModel : ViewModelBase,IDataErrorInfo
    {
        #region Properties
		/// <summary>
		/// Starts as an empty string because the setter calls Equals on the current value, which
		/// must not be null.
		/// </summary>
		private string registerEmail=string.Empty;

        private bool isRegistering;

        private bool registerBtnEnable;

        private string registerCode=string.Empty;

        private bool showRetry;

        /// <summary>
        /// The Mode setter returns early for an unchanged value, and mode starts as Normal. So
        /// these field defaults, not the Normal case of the switch, decide what shows until the
        /// first mode change.
        /// </summary>
        private bool showBuyNow=true;

        private bool showRegister = true;

        private bool showOK;

        private string notifyText;

        private RegistionMode mode = RegistionMode.Normal;

        public string RegisterEmail
        {
            get { return registerEmail; }
            set
            {
                // Skips notification when the text is unchanged. Assigning null stores null, and
                // the next assignment then calls Equals on null.
                if(registerEmail.Equals(value))
                    return;

                registerEmail = value;
                RaisePropertyChanged("RegisterEmail");

            }
        }

        public string RegisterCode
        {
            get { return registerCode; }
            set
            {
                if(registerCode.Equals(value))
                    return;

                registerCode = value;
                RaisePropertyChanged("RegisterCode");

            }
        }

        public bool IsRegistering
        {
            get { return isRegistering; }
            set
            {
                isRegistering = value;
                RaisePropertyChanged("IsRegistering");
            }
        }

        public bool RegisterBtnEnable
        {
            get { return registerBtnEnable; }
            set
            {
                registerBtnEnable = value;
                RaisePropertyChanged("RegisterBtnEnable");
            }
        }

        public bool ShowRetry
        {
            get { return showRetry; }
            set
            {
                showRetry = value;
                RaisePropertyChanged("ShowRetry");
            }
        }

        public bool ShowBuyNow
        {
            get { return showBuyNow; }
            set
            {
                showBuyNow = value;
                RaisePropertyChanged("ShowBuyNow");
            }
        }

        public bool ShowRegister
        {
            get { return showRegister; }
            set
            {
                showRegister = value;
                RaisePropertyChanged("ShowRegister");
            }
        }

        public bool ShowOK
        {
            get { return showOK; }
            set
            {
                showOK = value;
                RaisePropertyChanged("ShowOK");
            }
        }

        public string NotifyText
        {
            get { return notifyText; }
            set
            {
                notifyText = value;
                RaisePropertyChanged("NotifyText");
            }
        }

        public RegistionMode Mode
        {
            get { return mode; }
            set
            {
                if (mode == value)
                    return;
                mode = value;
                // Each state sets all five flags together. Example: Error shows Buy Now and Retry,
                // hides Register and keeps the button enabled. Mode is announced only after the
                // flags are set.
                switch (mode)
                {
                    case RegistionMode.Normal:
                        ShowOK = false;
                        ShowBuyNow = true;
                        ShowRegister = true;
                        ShowRetry = false;
                        RegisterBtnEnable = true;
                        break;
                    case RegistionMode.Registering:
                        ShowOK = false;
                        ShowBuyNow = false;
                        ShowRegister = false;
                        ShowRetry = false;
                        RegisterBtnEnable = false;
                        break;
                    case RegistionMode.Successful:
                        ShowOK = true;
                        ShowBuyNow = false;
                        ShowRegister = false;
                        ShowRetry = false;
                        RegisterBtnEnable = true;
                        break;
                    case RegistionMode.Error:
                        ShowOK = false;
                        ShowBuyNow = true;
                        ShowRegister = false;
                        ShowRetry = true;
                        RegisterBtnEnable = true;
                        break;
                }
                RaisePropertyChanged("Mode");
            }
        }
        #endregion

        #region Constructors
        public RegisterViewModel()
		{
            
		}
        #endregion

        #region Commands

        public RelayCommand RegistrationCommand
        {
            get
            {
                return new RelayCommand(p =>
                    {
                        // The busy state is set before the background task starts, so the dialog
                        // switches to Registering at once.
                        IsRegistering = true;
                        Mode = RegistionMode.Registering;

                        Task.Factory.StartNew(() =>
                        {
                            
                            RegisterHelper.GetInstance().Register(RegisterEmail, RegisterCode, callback => 
                            {
                                // Every state other than Success is shown as Error. IsRegistering
                                // is cleared only after Mode has been updated.
                                if (callback == RegistrationState.Success)
                                {
                                    Mode = RegistionMode.Successful;
                                }
                                else
                                    Mode = RegistionMode.Error;
                                IsRegistering = false;
                            }, false);
                        });
                    });
            }
        }

        /// <summary>
        /// Returns to Normal, which shows Register and Buy Now again and hides Retry.
        /// </summary>
        public RelayCommand RetryCommand
        {
            get
            {
                return new RelayCommand(p =>
                    {
                        Mode = RegistionMode.Normal;
                    });
            }
        }
        #endregion

        #region IDataErrorInfo

        public string Error
        {
            // No object-level error is reported; validation is per property through the indexer.
            get { return string.Empty; }
        }

        /// <summary>
        /// Only RegisterEmail and RegisterCode are checked, using the Verify helpers. Null means
        /// valid. RegistrationCommand does not consult these results itself.
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                if (propertyName == "RegisterEmail" && !Peldabex.Util.Verify.IsEmail(RegisterEmail))
                {
                    return "Please enter valid e-mail!";
                }
                else if (propertyName == "RegisterCode" && !Peldabex.Util.Verify.IsRegistrationCode(RegisterCode))
                {
                    return "Please enter valid code!";
                }
                else
                    return null;
            }
        }
        #endregion
    }
}
