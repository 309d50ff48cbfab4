/*
 * Picks the row template for document items: a DocumentSelectedItem whose Info.IsDeleted is set
 * gets CellDeletedTemplate, and any other gets CellNormalTemplate. Both are looked up from the
 * enclosing documentView control. Null items and other item types go to the base selector.
 */
using Android_Data_Recovery.ViewModel;
using DeviceService;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    public class DeletedDocumentDataTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return base.SelectTemplate(item, container);

            if (item is DocumentSelectedItem)
            {
                DocumentSelectedItem itemSource = (DocumentSelectedItem)item;
                bool isDeleted = itemSource.Info.IsDeleted;
                // Resources are resolved from this control rather than from the container, so both
                // templates must be reachable from its resources or its ancestors'.
                var parent = VisualTreeHelperEx.GetParentObject<UserControl>(container, "documentView");
                if (!isDeleted)
                {
                    return parent.TryFindResource("CellNormalTemplate") as DataTemplate;
                }
                else
                {
                    return parent.TryFindResource("CellDeletedTemplate") as DataTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
