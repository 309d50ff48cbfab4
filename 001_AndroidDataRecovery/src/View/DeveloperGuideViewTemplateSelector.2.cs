using System.Windows;
using System.Windows.Controls;

namespace Android_Data_Recovery.View
{
    /// <summary>
    /// Defers entirely to the base selector, so it picks no template of its own.
    /// </summary>
    public class DeveloperGuideViewTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return base.SelectTemplate(item, container);
        }
    }
}
