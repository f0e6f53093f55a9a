// Stand-in for the engineering file menu (BelneLia.Engineering.Controls.FileMenu): keeps the items it is given and draws them plainly by type (entries run their command on click).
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

    /// <summary>
    /// One item of the file menu: title, texts, image, command, and its child items. It is drawn by its Type: a
    /// category or side items as the list of its children, a menu with side items as its title over that list, a tab
    /// control as a tab per child (the child's title as header), any other as an entry (image, title, description)
    /// that runs Command with CommandParameter on click, with its children below it.
    /// </summary>
    public partial class FileMenuItemData : Control
    {
        internal const string Presentation = "xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='Control'";
        private const string ChildList = "<ItemsControl ItemsSource='{Binding Children, RelativeSource={RelativeSource TemplatedParent}}'/>";
        private const string TitleText = "<TextBlock FontWeight='Bold' Text='{Binding Title, RelativeSource={RelativeSource TemplatedParent}}'/>";

        private static readonly ControlTemplate ListTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate " + Presentation + ">" + ChildList + "</ControlTemplate>");

        private static readonly ControlTemplate TitledListTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate " + Presentation + "><StackPanel Margin='4'>" + TitleText + ChildList + "</StackPanel></ControlTemplate>");

        private static readonly ControlTemplate TabsTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate " + Presentation + "><TabControl ItemsSource='{Binding Children, RelativeSource={RelativeSource TemplatedParent}}'>" +
            "<TabControl.ItemContainerStyle><Style TargetType='TabItem'><Setter Property='Header' Value='{Binding Content.Title, RelativeSource={RelativeSource Self}}'/></Style></TabControl.ItemContainerStyle>" +
            "</TabControl></ControlTemplate>");

        private static readonly ControlTemplate EntryTemplate = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
            "<ControlTemplate " + Presentation + "><StackPanel>" +
            "<Button HorizontalContentAlignment='Left' Padding='4' Command='{Binding Command, RelativeSource={RelativeSource TemplatedParent}}' CommandParameter='{Binding CommandParameter, RelativeSource={RelativeSource TemplatedParent}}'>" +
            "<DockPanel><Image DockPanel.Dock='Left' MaxWidth='32' MaxHeight='32' Margin='0,0,6,0' Source='{Binding Image, RelativeSource={RelativeSource TemplatedParent}}'/>" +
            "<StackPanel>" + TitleText + "<TextBlock TextWrapping='Wrap' Text='{Binding Description, RelativeSource={RelativeSource TemplatedParent}}'/></StackPanel></DockPanel>" +
            "</Button><ItemsControl Margin='16,0,0,0' ItemsSource='{Binding Children, RelativeSource={RelativeSource TemplatedParent}}'/></StackPanel></ControlTemplate>");

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(FileMenuItemData), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(FileMenuItemData), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            "Image", typeof(ImageSource), typeof(FileMenuItemData), new FrameworkPropertyMetadata(null));

        private readonly ObservableCollection<FileMenuItemData> _children = new ObservableCollection<FileMenuItemData>();
        private FileMenuItemType _type;

        public FileMenuItemData()
        {
            Template = EntryTemplate;
        }

        public FileMenuItemType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                Template = value == FileMenuItemType.Category || value == FileMenuItemType.SideItems ? ListTemplate
                    : value == FileMenuItemType.MenuWithHeaderSideItems || value == FileMenuItemType.MenuWithSelectSideItems ? TitledListTemplate
                    : value == FileMenuItemType.TabControl ? TabsTemplate
                    : EntryTemplate;
            }
        }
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

    /// <summary>The file menu page that shows a list of items, side by side.</summary>
    public partial class FileMenuControl : Control
    {
        private readonly ObservableCollection<FileMenuItemData> _items = new ObservableCollection<FileMenuItemData>();

        public FileMenuControl()
        {
            Template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
                "<ControlTemplate " + FileMenuItemData.Presentation + "><ScrollViewer VerticalScrollBarVisibility='Auto'>" +
                "<ItemsControl ItemsSource='{Binding Items, RelativeSource={RelativeSource TemplatedParent}}'>" +
                "<ItemsControl.ItemsPanel><ItemsPanelTemplate><StackPanel Orientation='Horizontal'/></ItemsPanelTemplate></ItemsControl.ItemsPanel>" +
                "</ItemsControl></ScrollViewer></ControlTemplate>");
        }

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
