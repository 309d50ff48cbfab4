using System.Collections.Generic;
using Android_Data_Recovery.Helper;
using Peldabex.UI.Command;

namespace Android_Data_Recovery.ViewModel
{
    /// <summary>
    /// DataContext of the main window's languages menu: the languages LanguageHelper loaded, and
    /// the command that switches to one of them.
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        public MainWindowViewModel()
        {
        }

        /// <summary>
        /// A new list on every read, so raising "Languages" makes a bound menu rebuild its items
        /// and show the new IsCurrentLanguage marks.
        /// </summary>
        public List<LanguageInfo> Languages
        {
            get { return new List<LanguageInfo>(LanguageHelper.GetInstance().LanguageInfos); }
        }

        /// <summary>
        /// The parameter is the chosen LanguageInfo (an item of Languages); anything else is
        /// ignored.
        /// </summary>
        public RelayCommand ChangeLanguageCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    LanguageInfo language = p as LanguageInfo;
                    if (language == null || language.LanguageCulture == null)
                    {
                        return;
                    }
                    LanguageHelper.GetInstance().ChangeLanguage(language.LanguageCulture.LCID);
                    RaisePropertyChanged("Languages");
                });
            }
        }
    }
}
