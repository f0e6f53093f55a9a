// Stand-in for Infragistics' RibbonGroup and ButtonGroup: item controls that hold the tools of a ribbon tab.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A captioned group of tools on a ribbon tab; its Items are the tools.</summary>
    public partial class RibbonGroup : ItemsControl
    {
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(RibbonGroup));

        /// <summary>The largest size a tool in a group may take (attached to the tool).</summary>
        public static readonly DependencyProperty MaximumSizeProperty = DependencyProperty.RegisterAttached(
            "MaximumSize", typeof(RibbonToolSizingMode), typeof(RibbonGroup),
            new FrameworkPropertyMetadata(RibbonToolSizingMode.ImageAndTextLarge));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public static void SetMaximumSize(DependencyObject tool, RibbonToolSizingMode value) { tool.SetValue(MaximumSizeProperty, value); }
    }

    /// <summary>A row of tools drawn as one strip inside a ribbon group; its Items are the tools.</summary>
    public partial class ButtonGroup : ItemsControl
    {
        public ButtonGroup()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }

    /// <summary>A separator between tools of a menu.</summary>
    public partial class SeparatorTool : Separator
    {
    }
}
