// Stand-in for Infragistics' ApplicationMenu2010 (the ribbon's File menu) and its items: an items control that opens and closes and remembers its selected tab item.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// The ribbon's File menu. Its Items are ApplicationMenu2010Items (and tools). Setting IsOpen raises
    /// Opened or Closed; SelectedTabItem is the item whose page is shown.
    /// </summary>
    public partial class ApplicationMenu2010 : ItemsControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(ApplicationMenu2010),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsOpenChanged));

        public static readonly DependencyProperty SelectedTabItemProperty = DependencyProperty.Register(
            "SelectedTabItem", typeof(object), typeof(ApplicationMenu2010), new FrameworkPropertyMetadata(null));

        public static readonly RoutedEvent OpenedEvent = EventManager.RegisterRoutedEvent(
            "Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ApplicationMenu2010));

        public static readonly RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent(
            "Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ApplicationMenu2010));

        /// <summary>Whether the menu is open.</summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        /// <summary>The item whose page the open menu shows; null for none.</summary>
        public object SelectedTabItem
        {
            get { return GetValue(SelectedTabItemProperty); }
            set { SetValue(SelectedTabItemProperty, value); }
        }

        /// <summary>Raised when the menu opens.</summary>
        public event RoutedEventHandler Opened
        {
            add { AddHandler(OpenedEvent, value); }
            remove { RemoveHandler(OpenedEvent, value); }
        }

        /// <summary>Raised when the menu closes.</summary>
        public event RoutedEventHandler Closed
        {
            add { AddHandler(ClosedEvent, value); }
            remove { RemoveHandler(ClosedEvent, value); }
        }

        private static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ApplicationMenu2010 menu = (ApplicationMenu2010)d;
            menu.RaiseEvent(new RoutedEventArgs((bool)e.NewValue ? OpenedEvent : ClosedEvent, menu));
        }
    }

    /// <summary>An entry of the File menu: a header with a page of content.</summary>
    public partial class ApplicationMenu2010Item : HeaderedContentControl
    {
    }
}
