/*
 * A modal message box: the static Show and OnceShow methods build a new dialog, fill its type,
 * text and button captions, and place it over the owner or the screen. They then block in
 * ShowDialog until a button command or some other path closes the window. Each of the four
 * commands writes messageBoxResult and then closes, so the caller gets back the result that was
 * set, or None when the window closes without a button. MessageBoxTemplateSelector maps a
 * MessageDialogType to a template of the same name in the dialog window's resources. The static
 * field keeps the most recent dialog so that OnceShow can close it before opening the next.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Peldabex.UI.Controls;
using Peldabex.UI.Command;

namespace Android_Data_Recovery.Dialogs
{
    /// <summary>
    /// Interaction logic for MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the latest dialog made by any of the static methods; each call replaces it, and
        /// OnceShow closes the held one first.
        /// </summary>
        private static MessageDialog s_MessageBox = null;
        /// <summary>
        /// Starts at None and stays there unless a button command runs, so closing from the title
        /// bar makes the static methods return None.
        /// </summary>
        private MessageDialogResult messageBoxResult = MessageDialogResult.None;
        private MessageDialogType messageBoxType = MessageDialogType.None;
        private string text = String.Empty;
        private string okContent;
        private string cancelContent;
        private string yesContent;
        private string noContent;

        public MessageDialog()
        {
            this.InitializeComponent();
            // The window is its own binding source, so the text, type and caption properties below
            // are read straight from this instance.
            this.DataContext = this;
        }

        /// <summary>
        /// Show and OnceShow fill the text, type and labels after the constructor has set
        /// DataContext, so each setter tells the bindings to read again.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot turn the call into a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region Properties
        /// <summary>
        /// Callers can only read this; the command actions below are the only code that sets it.
        /// </summary>
        public MessageDialogResult MessageBoxResult
        {
            get
            {
                return messageBoxResult;
            }
        }

        public MessageDialogType MessageBoxType
        {
            get
            {
                return messageBoxType;
            }
            set
            {
                messageBoxType = value;
                RaisePropertyChanged("MessageBoxType");
            }
        }

        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
                RaisePropertyChanged("Text");
            }
        }

        public string OKContent
        {
            get
            {
                return okContent;
            }
            set
            {
                okContent = value;
                RaisePropertyChanged("OKContent");
            }
        }

        public string CancelContent
        {
            get
            {
                return cancelContent;
            }
            set
            {
                cancelContent = value;
                RaisePropertyChanged("CancelContent");
            }
        }

        public string YesContent
        {
            get
            {
                return yesContent;
            }
            set
            {
                yesContent = value;
                RaisePropertyChanged("YesContent");
            }
        }

        public string NoContent
        {
            get
            {
                return noContent;
            }
            set
            {
                noContent = value;
                RaisePropertyChanged("NoContent");
            }
        }
        #endregion
        
        /// <summary>
        /// Each call makes a new dialog and sets all properties before ShowDialog, which blocks
        /// until the window closes; the method then returns whatever result a command recorded. For
        /// example, with firstContent "Keep" and no secondContent, OK and Yes read "Keep", while
        /// Cancel and No take their captions from the language strings.
        /// </summary>
        public static MessageDialogResult Show(System.Windows.Window owner, MessageDialogType dialogType, string text,string firstContent = null, string secondContent = null)
        {
            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            s_MessageBox.Text = text;

            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }
            // The first caption goes to both OK and Yes, and the second to both Cancel and No. A
            // caller therefore passes one pair of captions whatever buttons the dialog type uses.
            if (firstContent != null)
            {
                s_MessageBox.OKContent = firstContent;
                s_MessageBox.YesContent = firstContent;
            }
            else
            {
                s_MessageBox.OKContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_ok");
                s_MessageBox.YesContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_yes");
            }

            if (secondContent != null)
            {
                s_MessageBox.CancelContent = secondContent;
                s_MessageBox.NoContent = secondContent; 
            }
            else
            {
                s_MessageBox.CancelContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_cancel");
                s_MessageBox.NoContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_no");
            }

            // The Owner check comes after Owner is set, so a null owner falls back to centering on
            // the screen, because CenterOwner needs an owner window.
            if(s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            s_MessageBox.ShowDialog();
            return s_MessageBox.MessageBoxResult;
        }

        /// <summary>
        /// Works like Show, except that the dialog still held in the static field is closed first,
        /// so a new message replaces the previous one instead of stacking over it.
        /// </summary>
        public static MessageDialogResult OnceShow(System.Windows.Window owner, MessageDialogType dialogType, string text, string firstContent = null, string secondContent = null)
        {
            if(s_MessageBox!=null)
            {
                s_MessageBox.Close();
            }

            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            s_MessageBox.Text = text;

            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }
            if (firstContent != null)
            {
                s_MessageBox.OKContent = firstContent;
                s_MessageBox.YesContent = firstContent;
            }
            else
            {
                s_MessageBox.OKContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_ok");
                s_MessageBox.YesContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_yes");
            }

            if (secondContent != null)
            {
                s_MessageBox.CancelContent = secondContent;
                s_MessageBox.NoContent = secondContent;
            }
            else
            {
                s_MessageBox.CancelContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_cancel");
                s_MessageBox.NoContent = Helper.LanguageHelper.GetInstance().GetString("dialog_message_btn_no");
            }

            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            s_MessageBox.ShowDialog();
            return s_MessageBox.MessageBoxResult;
        }

        /// <summary>
        /// Hands the new dialog out through the dialog parameter before ShowDialog blocks, so other
        /// code holding that reference can update or close it while it is shown. This overload sets
        /// no button captions, so they keep their null field values unless they are set through
        /// that reference.
        /// </summary>
        public static MessageDialogResult Show(System.Windows.Window owner, MessageDialogType dialogType, string text,out MessageDialog dialog)
        {
            s_MessageBox = new MessageDialog();
            s_MessageBox.MessageBoxType = dialogType;
            s_MessageBox.Text = text;
            if (owner != null)
            {
                s_MessageBox.Owner = owner;
            }

            if (s_MessageBox.Owner != null)
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            }
            else
            {
                s_MessageBox.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            }
            dialog = s_MessageBox;
            s_MessageBox.ShowDialog();
            return s_MessageBox.MessageBoxResult;
        }

        #region Commands

        /// <summary>
        /// Each read builds a new command; running it records OK and closes the window, which ends
        /// the ShowDialog call in the static methods so that they return OK.
        /// </summary>
        public RelayCommand OKCommand
        {
            get
            {
                return new RelayCommand(
                    p =>
                    {
                        messageBoxResult = MessageDialogResult.OK;
                        this.Close();
                    },
                    null);
            }
        }

        /// <summary>
        /// Follows the same pattern as OK but records Cancel; Yes and No below do the same with
        /// their own results.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(
                    p =>
                    {
                        messageBoxResult = MessageDialogResult.Cancel;
                        this.Close();
                    },
                    null);
            }
        }

        public RelayCommand YesCommand
        {
            get
            {
                return new RelayCommand(
                    p =>
                    {
                        messageBoxResult = MessageDialogResult.Yes;
                        this.Close();

                    },
                    null);
            }
        }

        public RelayCommand NoCommand
        {
            get
            {
                return new RelayCommand(
                    p =>
                    {
                        messageBoxResult = MessageDialogResult.No;
                        this.Close();
                    },
                    null);
            }
            #endregion
        }

        private void message_dialog_loaded(object sender, RoutedEventArgs e)
        {
            // Caps the size once the window has loaded, at 600 by 240 device-independent units, so
            // long text cannot stretch the box beyond that.
            this.MaxWidth = 600;
            this.MaxHeight = 240;
        }
    }

    /// <summary>
    /// Chooses the body layout from a MessageDialogType item, looking up the template by name in
    /// the enclosing window called message_dialog.
    /// </summary>
    public class MessageBoxTemplateSelector:DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (container != null && item != null)
            {
                MetroWindow window = VisualTreeHelperEx.GetParentObject<MetroWindow>(container, "message_dialog");
                // The item is cast straight to MessageDialogType, and FindResource throws when a
                // key is missing, unlike TryFindResource.
                switch ((MessageDialogType)item)
                {
                    case MessageDialogType.QuestionWithOKTemplate:
                        return (DataTemplate)window.FindResource("QuestionWithOKTemplate");
                    case MessageDialogType.QuestionWithOKCancelTemplate:
                        return (DataTemplate)window.FindResource("QuestionWithOKCancelTemplate");
                    case MessageDialogType.InformationWithOKTemplate:
                        return (DataTemplate)window.FindResource("InformationWithOKTemplate");
                    case MessageDialogType.QuestionWithYesNoTemplate:
                        return (DataTemplate)window.FindResource("QuestionWithYesNoTemplate");
                }
            }
            // Reached for null arguments and for types with no case above, such as None; the base
            // selector returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
