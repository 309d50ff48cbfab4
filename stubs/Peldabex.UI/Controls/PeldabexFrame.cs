// Stand-in for the maker's UI library: the frame that hosts the program's pages.
// A Frame without navigation bar or history: pages change only through LinkCommands.NavigateLink,
// so the mouse "back" button cannot step the program back to an earlier page.
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Peldabex.UI.Controls
{
    public class PeldabexFrame : Frame
    {
        public PeldabexFrame()
        {
            NavigationUIVisibility = NavigationUIVisibility.Hidden;
            JournalOwnership = JournalOwnership.OwnsJournal;
            Navigated += (sender, e) =>
            {
                while (CanGoBack)
                {
                    RemoveBackEntry();
                }
            };
        }
    }
}
