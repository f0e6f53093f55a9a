// Stand-in for Infragistics' RibbonToolHelper: the Id, Caption and image properties shared by every ribbon tool; a tool shows its Caption (after its small image) as its content.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// The properties every ribbon tool carries. A tool class exposes those the shell sets on it under its own
    /// name (ButtonTool.SmallImageProperty, ...), all backed by the same dependency properties, so the ribbon can read a
    /// tool's Id whatever its class.
    /// </summary>
    public static partial class RibbonToolHelper
    {
        public static readonly DependencyProperty IdProperty = DependencyProperty.RegisterAttached(
            "Id", typeof(string), typeof(RibbonToolHelper), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.RegisterAttached(
            "Caption", typeof(string), typeof(RibbonToolHelper), new FrameworkPropertyMetadata(null, ShowCaption));

        public static readonly DependencyProperty SmallImageProperty = DependencyProperty.RegisterAttached(
            "SmallImage", typeof(ImageSource), typeof(RibbonToolHelper), new FrameworkPropertyMetadata(null, ShowCaption));

        public static readonly DependencyProperty LargeImageProperty = DependencyProperty.RegisterAttached(
            "LargeImage", typeof(ImageSource), typeof(RibbonToolHelper), new FrameworkPropertyMetadata(null));

        public static string GetId(DependencyObject tool) { return (string)tool.GetValue(IdProperty); }
        public static void SetId(DependencyObject tool, string value) { tool.SetValue(IdProperty, value); }

        public static string GetCaption(DependencyObject tool) { return (string)tool.GetValue(CaptionProperty); }
        public static void SetCaption(DependencyObject tool, string value) { tool.SetValue(CaptionProperty, value); }

        public static ImageSource GetSmallImage(DependencyObject tool) { return (ImageSource)tool.GetValue(SmallImageProperty); }
        public static void SetSmallImage(DependencyObject tool, ImageSource value) { tool.SetValue(SmallImageProperty, value); }

        public static ImageSource GetLargeImage(DependencyObject tool) { return (ImageSource)tool.GetValue(LargeImageProperty); }
        public static void SetLargeImage(DependencyObject tool, ImageSource value) { tool.SetValue(LargeImageProperty, value); }

        /// <summary>Shows a tool's Caption, after its small image where one is set, as its content (a menu's header).</summary>
        private static void ShowCaption(DependencyObject tool, DependencyPropertyChangedEventArgs e)
        {
            StackPanel content = new StackPanel { Orientation = Orientation.Horizontal };
            if (GetSmallImage(tool) != null)
            {
                content.Children.Add(new Image { Source = GetSmallImage(tool), Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
            }
            content.Children.Add(new TextBlock { Text = GetCaption(tool), VerticalAlignment = VerticalAlignment.Center });
            if (tool is HeaderedItemsControl)
            {
                tool.SetCurrentValue(HeaderedItemsControl.HeaderProperty, content);
            }
            else if (tool is ContentControl)
            {
                tool.SetCurrentValue(ContentControl.ContentProperty, content);
            }
        }
    }

    /// <summary>Marks a ribbon tool (a control the ribbon can hold, find by Id and put on the QAT).</summary>
    public partial interface IRibbonTool
    {
    }

    /// <summary>How large a tool is drawn in a ribbon group.</summary>
    public enum RibbonToolSizingMode
    {
        ImageAndTextLarge
    }
}
