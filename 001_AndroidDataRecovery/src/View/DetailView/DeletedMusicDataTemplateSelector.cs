/*
 * Chooses the row template for a music item by its deleted flag: deleted items get
 * CellDeletedTemplate and the rest get CellNormalTemplate, and any other kind of item falls back
 * to the base choice.
 */
using System.Windows;
using System.Windows.Controls;
using DeviceService;
using Android_Data_Recovery.ViewModel;
using Peldabex.UI.Controls;
using Android_Data_Recovery.View.DetailView;

namespace Android_Data_Recovery.View.DetailView
{
    public class DeletedMusicDataTemplateSelector:DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is MusicSelectedItem)
            {
                MusicSelectedItem musicItem = item as MusicSelectedItem;
                var IsDelete = musicItem.Info.IsDeleted;
                // Both templates are looked up as resources of the ancestor MusicView named
                // musicView, so the grid must sit inside that view.
                MusicView musicView = VisualTreeHelperEx.GetParentObject<MusicView>(container,"musicView");
                if (!IsDelete)//not deleted
                    return (DataTemplate)musicView.TryFindResource("CellNormalTemplate");
                else
                    return (DataTemplate)musicView.TryFindResource("CellDeletedTemplate");
            }
            return base.SelectTemplate(item, container);
        }
    }
}
