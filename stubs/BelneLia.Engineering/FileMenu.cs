// Stand-in for the engineering file menu (BelneLia.Engineering.Controls.FileMenu): keeps the items it is given.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BelneLia.Engineering.Controls.FileMenu
{
    /// <summary>How a file menu item is laid out.</summary>
    public enum FileMenuItemType
    {
        Menu,
        MenuOnlyHeader,
        MenuWithHeaderSideItems,
        MenuWithSelectSideItems,
        Category,
        TabControl,
        SideItems,
        SideMenu,
        SideMenuMin,
        SideMenuWithButton,
        CurrentSideMenu,
        HeaderSideMenu
    }

    /// <summary>One item of the file menu: title, texts, image, command, and its child items.</summary>
    public partial class FileMenuItemData : Control
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(FileMenuItemData), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(FileMenuItemData), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof(ImageSource), typeof(FileMenuItemData), new FrameworkPropertyMetadata(null));

        private readonly ObservableCollection<FileMenuItemData> _children = new ObservableCollection<FileMenuItemData>();

        public FileMenuItemType Type { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string TooltipTitle { get; set; }
        public string Tooltip { get; set; }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public ObservableCollection<FileMenuItemData> Children
        {
            get { return _children; }
        }
    }

    /// <summary>The file menu page that shows a list of items.</summary>
    public partial class FileMenuControl : Control
    {
        private readonly ObservableCollection<FileMenuItemData> _items = new ObservableCollection<FileMenuItemData>();

        public ObservableCollection<FileMenuItemData> Items
        {
            get { return _items; }
        }

        public void SetData(IEnumerable<FileMenuItemData> items)
        {
            _items.Clear();
            if (items != null)
            {
                foreach (FileMenuItemData item in items)
                {
                    _items.Add(item);
                }
            }
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
