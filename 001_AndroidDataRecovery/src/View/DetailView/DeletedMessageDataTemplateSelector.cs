/*
 * Chooses between normal and deleted cell templates for message rows: a MessagesSelectedItem with
 * Info.IsDeleted true maps to CellDeletedTemplate, and any other maps to CellNormalTemplate. Each
 * is found through resource lookup on the messageView control.
 */
using Android_Data_Recovery.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    public class DeletedMessageDataTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return base.SelectTemplate(item, container);

            if (item is MessagesSelectedItem)
            {
                MessagesSelectedItem itemSource = (MessagesSelectedItem)item;
                bool isDeleted = itemSource.Info.IsDeleted;
                var parent = VisualTreeHelperEx.GetParentObject<UserControl>(container, "messageView");
                if (!isDeleted)
                {
                    return parent.TryFindResource("CellNormalTemplate") as DataTemplate;
                }
                else
                {
                    return parent.TryFindResource("CellDeletedTemplate") as DataTemplate;
                }
            }
           

            // Null items and any type other than MessagesSelectedItem end here, leaving the choice
            // to the base selector, which supplies no template.
            return base.SelectTemplate(item, container);
        }
    }
}
