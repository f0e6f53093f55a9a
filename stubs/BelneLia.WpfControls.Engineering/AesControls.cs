// Stand-in for the engineering WPF controls (BelneLia.WpfControls.Engineering): the combo editor and list picker the dialogs name in XAML; the picker adds items of its list to pick from to the bound collection and removes them, and a reorderable one moves its selected item up and down in it.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.WpfControls.Engineering
{
    /// <summary>The engineering combo editor.</summary>
    public partial class AesXamComboEdit : ComboBox
    {
    }

    /// <summary>A list of the items picked from a list to pick from, optionally reorderable.</summary>
    public partial class AesListPicker : ListBox
    {
        public static readonly DependencyProperty CanReorderProperty = DependencyProperty.Register(
            "CanReorder", typeof(bool), typeof(AesListPicker), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty PickFromSourceProperty = DependencyProperty.Register(
            "PickFromSource", typeof(IEnumerable), typeof(AesListPicker), new FrameworkPropertyMetadata(null));

        /// <summary>The context menu is filled each time it opens.</summary>
        public AesListPicker()
        {
            ContextMenu = new ContextMenu();
            ContextMenuOpening += (sender, args) => FillContextMenu();
        }

        /// <summary>The items to pick from; the picker lists those picked (ItemsSource).</summary>
        public IEnumerable PickFromSource
        {
            get { return (IEnumerable)GetValue(PickFromSourceProperty); }
            set { SetValue(PickFromSourceProperty, value); }
        }

        /// <summary>The context menu adds each item to pick from that the bound collection lacks, removes the selected item and, while CanReorder, moves it up or down.</summary>
        private void FillContextMenu()
        {
            IList items = ItemsSource as IList;
            ContextMenu.Items.Clear();
            if (items == null)
                return;
            foreach (object item in PickFromSource ?? new object[0])
            {
                if (!items.Contains(item))
                    AddMenuItem("Add " + item, () => { items.Add(item); SelectedItem = item; });
            }
            if (SelectedIndex >= 0)
                AddMenuItem("Remove", () => items.RemoveAt(SelectedIndex));
            if ((bool)GetValue(CanReorderProperty))
            {
                AddMenuItem("Move Up", () => MoveSelected(-1));
                AddMenuItem("Move Down", () => MoveSelected(1));
            }
        }

        private void AddMenuItem(string header, System.Action click)
        {
            MenuItem menuItem = new MenuItem { Header = header };
            menuItem.Click += (sender, args) => click();
            ContextMenu.Items.Add(menuItem);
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
