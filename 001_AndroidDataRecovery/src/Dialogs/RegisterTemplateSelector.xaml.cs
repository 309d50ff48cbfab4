/*
 * Maps a RegistionMode value to one of four templates, found by name in the window called
 * dlg_register, so the dialog body changes as registration moves between modes.
 */
using Android_Data_Recovery.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.Dialogs
{
    public class RegistionTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is RegistionMode)
            {
                RegistionMode state;
                // Converts the boxed enum to its name and back; this gives the same value, because
                // the type check above has already passed.
                Enum.TryParse(item.ToString(), out state);
                MetroWindow window = VisualTreeHelperEx.GetParentObject<MetroWindow>(container, "dlg_register");
                switch (state)
                {
                    case RegistionMode.Normal:
                        // TryFindResource returns null for a missing key instead of throwing.
                        return (DataTemplate)window.TryFindResource("NormalTemplate");
                    case RegistionMode.Registering:
                        return (DataTemplate)window.TryFindResource("RegisteringTemplate");
                    case RegistionMode.Successful:
                        return (DataTemplate)window.TryFindResource("SuccessfulTemplate");
                    case RegistionMode.Error:
                        return (DataTemplate)window.TryFindResource("ErrorTemplate");
                    default:
                        break;
                }
            }
            // Items that are not RegistionMode, and values with no case, fall through to the base
            // selector, which returns null.
            return base.SelectTemplate(item, container);
        }
    }
}
