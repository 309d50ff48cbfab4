/*
 * Keeps three views of the music selection in step: the grid's selected rows, the IsSelected flag
 * on each MusicSelectedItem in the shared Music view-model, and the three-state header box
 * CB_SelectedAll together with the AudioItemCheck and ItemCheckAll values of the shared
 * ScanTypeSelect view-model. Changes arrive from the scan-type page through
 * musicCheckedChangedEvent, from the header box, from a row's check box and from a mouse release
 * on the grid. After most changes the header state is recomputed by comparing the view-model's
 * selected count with the grid's item count.
 */
using System.Windows;
using System.Windows.Controls;
using Android_Data_Recovery.ViewModel;
using Peldabex.UI.Controls;

namespace Android_Data_Recovery.View.DetailView
{
    /// <summary>
    /// MusicView.xaml 的交互逻辑
    /// </summary>
    public partial class MusicView : UserControl
    {
        public MusicView()
        {
            InitializeComponent();
            // The data context and the event source both come from the ViewModelLocator instance,
            // so this view reads and writes state that other views share.
            this.DataContext = ViewModelLocator.GetInstance().Music;
            // Removing the handler before adding it keeps this instance subscribed at most once.
            ViewModelLocator.GetInstance().ScanTypeSelect.musicCheckedChangedEvent -= ScanTypeSelect_musicCheckedChangedEvent;
            ViewModelLocator.GetInstance().ScanTypeSelect.musicCheckedChangedEvent += ScanTypeSelect_musicCheckedChangedEvent;
        }


        /// <summary>
        /// Runs when the scan-type page checks or unchecks music as a whole. It selects or clears
        /// the grid and the view-model together, then mirrors the result into the header box
        /// without recounting.
        /// </summary>
        private void ScanTypeSelect_musicCheckedChangedEvent(object sender, ScanTypeSelectViewModel.ItemCheckedStateArg arg)
        {
            // The header box is found by name inside the grid's visual tree on every use. It can
            // be null when that part has not been built, so each use is guarded.
            var checkBox = VisualTreeHelperEx.GetChildObject<CheckBox>(this.DG_Music, "CB_SelectedAll");
            if (arg.IsChecked)
            {
                DG_Music.SelectAll();
                ViewModelLocator.GetInstance().Music.SelectAll();
                if (checkBox!=null)
                {
                    checkBox.IsChecked = true;
                }
            }
            else
            {
                DG_Music.UnselectAll();
                ViewModelLocator.GetInstance().Music.UnSelectAll();
                if (checkBox != null)
                {
                    checkBox.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Sets the header box from the selected count when the view loads, so a selection made
        /// elsewhere shows on return; for example, 3 selected out of 10 gives the indeterminate
        /// (null) state.
        /// </summary>
        private void MusicView_Loaded(object sender, RoutedEventArgs e)
        {
            var checkBox = VisualTreeHelperEx.GetChildObject<CheckBox>(this.DG_Music, "CB_SelectedAll");
            if (checkBox == null)
            {
                return;
            }
            if (ViewModelLocator.GetInstance().Music.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().Music.SelectedItemCount() < DG_Music.Items.Count)
            {
                checkBox.IsChecked = null;
            }
            else if (ViewModelLocator.GetInstance().Music.SelectedItemCount() == DG_Music.Items.Count)
            {
                checkBox.IsChecked = true;
            }
            else
            {
                checkBox.IsChecked = false;
            }
           
        }

        private void DG_Music_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void DG_Music_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void cb_SelectedAll_Checked(object sender, RoutedEventArgs e)
        {
            
        }

        /// <summary>
        /// When the user checks the header box, audio is marked as chosen on the scan-type
        /// view-model, and then every item is selected in both the view-model and the grid.
        /// </summary>
        private void CB_SelectedAll_Check(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox!=null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = true;
                ViewModelLocator.GetInstance().Music.SelectAll();
                this.DG_Music.SelectAll();
            }
        }

        private void CB_SelectedAll_UnChecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = false;
                ViewModelLocator.GetInstance().Music.UnSelectAll();
                this.DG_Music.UnselectAll();
            }
        }

        private void DG_Music_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// A click on a row's check box flips both the item's flag and the row's selection, so the
        /// two stay equal. The header state is then recomputed from the new count.
        /// </summary>
        private void Item_Check_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            var row = VisualTreeHelperEx.GetParentObject<DataGridRow>(checkBox);
            (row.DataContext as Android_Data_Recovery.ViewModel.MusicSelectedItem).IsSelected = !(row.DataContext as Android_Data_Recovery.ViewModel.MusicSelectedItem).IsSelected;

            row.IsSelected = !row.IsSelected;
            var selectAll = VisualTreeHelperEx.GetChildObject<CheckBox>(this.DG_Music, "CB_SelectedAll");
            if (selectAll == null)
            {
                return;
            }
            // A count strictly between none and all gives the indeterminate state, which is also
            // pushed to AudioItemCheck and ItemCheckAll; for example, 4 of 10 gives null, 10 of 10
            // gives true and 0 of 10 gives false.
            if (ViewModelLocator.GetInstance().Music.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().Music.SelectedItemCount() < DG_Music.Items.Count)
            {
                selectAll.IsChecked = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (ViewModelLocator.GetInstance().Music.SelectedItemCount() == DG_Music.Items.Count)
            {
                selectAll.IsChecked = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                selectAll.IsChecked = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }
        }

        /// <summary>
        /// After a mouse selection in the grid, every flag is first cleared and then set again for
        /// the grid's SelectedItems. This makes the flags match the rows exactly, including rows
        /// the click deselected.
        /// </summary>
        private void DG_Music_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            foreach (var item in DG_Music.Items)
            {
                (item as MusicSelectedItem).IsSelected = false;
            }
            foreach (var item in DG_Music.SelectedItems)
            {
                (item as MusicSelectedItem).IsSelected = true;
            }


            var selectAll = VisualTreeHelperEx.GetChildObject<CheckBox>(this.DG_Music, "CB_SelectedAll");
            if (selectAll == null)
            {
                return;
            }
            if (ViewModelLocator.GetInstance().Music.SelectedItemCount() > 0 && ViewModelLocator.GetInstance().Music.SelectedItemCount() < DG_Music.Items.Count)
            {
                selectAll.IsChecked = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = null;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = null;
            }
            else if (DG_Music.Items.Count > 0 && ViewModelLocator.GetInstance().Music.SelectedItemCount() == DG_Music.Items.Count)
            {
                selectAll.IsChecked = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = true;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = true;
            }
            else
            {
                selectAll.IsChecked = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.AudioItemCheck = false;
                ViewModelLocator.GetInstance().ScanTypeSelect.ItemCheckAll = false;
            }
        }
    }
}
