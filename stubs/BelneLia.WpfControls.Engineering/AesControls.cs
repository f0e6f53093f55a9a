// Stand-in for the engineering WPF controls (BelneLia.WpfControls.Engineering): the combo editor and list picker the dialogs name in XAML; a reorderable picker moves its selected item up and down in the bound collection.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.WpfControls.Engineering
{
    /// <summary>The engineering combo editor.</summary>
    public partial class AesXamComboEdit : ComboBox
    {
    }

    /// <summary>A list of items to pick from, optionally reorderable.</summary>
    public partial class AesListPicker : ListBox
    {
        public static readonly DependencyProperty CanReorderProperty = DependencyProperty.Register(
            "CanReorder", typeof(bool), typeof(AesListPicker), new FrameworkPropertyMetadata(false, OnCanReorderChanged));

        /// <summary>While true, the picker's context menu moves the selected item up or down.</summary>
        private static void OnCanReorderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AesListPicker picker = (AesListPicker)d;
            if (!(bool)e.NewValue)
            {
                picker.ContextMenu = null;
                return;
            }
            MenuItem up = new MenuItem { Header = "Move Up" };
            up.Click += (sender, args) => picker.MoveSelected(-1);
            MenuItem down = new MenuItem { Header = "Move Down" };
            down.Click += (sender, args) => picker.MoveSelected(1);
            picker.ContextMenu = new ContextMenu();
            picker.ContextMenu.Items.Add(up);
            picker.ContextMenu.Items.Add(down);
        }

        /// <summary>Moves the selected item by the step in the bound collection, so the new order reaches its owner, and keeps it selected.</summary>
        private void MoveSelected(int step)
        {
            IList items = ItemsSource as IList;
            int from = SelectedIndex;
            int to = from + step;
            if (items == null || from < 0 || to < 0 || to >= items.Count)
                return;
            object item = items[from];
            items.RemoveAt(from);
            items.Insert(to, item);
            SelectedIndex = to;
        }
    }
}
