// Stand-in for the maker's UI library: the window base class of MainWindow and the dialogs.
// A plain Window; it adds no members.
using System.Windows;

namespace Peldabex.UI.Controls
{
    public class MetroWindow : Window
    {
    }
}
