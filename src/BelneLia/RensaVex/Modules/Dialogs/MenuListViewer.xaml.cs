using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// A display widget to be used in menus to show a list of options.
    /// Each menu item has an icon and a label, along with an associate
    /// object.
    /// </summary>
    public partial class MenuListViewer : UserControl, IDisposable
    {
        /// <summary>
        /// The default action to call when clicked.
        /// </summary>
        public Action<MenuListItem> DefaultAction { get; set; }

        /// <summary>
        /// Initializes the widget.
        /// </summary>
        public MenuListViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets the list of options to show in the widget.
        /// </summary>
        /// <param name="itemList">The list of options.</param>
        public void SetItemList(ICollection<MenuListItem> itemList)
        {
            // Each item is also the Tag of its template Button, which the click handler reads
            // back.
            recentList.ItemsSource = itemList;
        }

        /// <summary>
        /// Handles when an item is clicked on.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListItem_Click(object sender, RoutedEventArgs e)
        {
            var tb = sender as Button;

            var item = tb.Tag as MenuListItem;

            // Selects the clicked item before running the action, so the list shows it even if the
            // action changes focus.
            recentList.SelectedItem = item;

            // Nothing runs when no action is set or when the Tag is not a MenuListItem.
            if (DefaultAction != null && item != null)
                DefaultAction(item);
        }

        public void Dispose()
        {
        }
    }

}
