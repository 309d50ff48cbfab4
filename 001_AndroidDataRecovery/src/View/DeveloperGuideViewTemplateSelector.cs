using Android_Data_Recovery.Helper;
using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// This selector controls which view to load for the DeveloperGuideView for the passed in model
    /// </summary>
    public class DeveloperGuideViewTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Provides the template that will be used for the given object
        /// based on its type.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Defers to the base DataTemplateSelector, so the template is whatever the base class
            // returns for this item.
            return base.SelectTemplate(item, container);
        }
    }
}
