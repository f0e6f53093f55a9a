// Stand-in for Infragistics' ToggleButtonTool: a ribbon toggle button: a WPF ToggleButton with Id and Caption.
using System.Windows;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon toggle button: a WPF ToggleButton with Id and Caption.</summary>
    public partial class ToggleButtonTool : System.Windows.Controls.Primitives.ToggleButton, IRibbonTool
    {
        public static readonly DependencyProperty IdProperty = RibbonToolHelper.IdProperty.AddOwner(typeof(ToggleButtonTool));
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(ToggleButtonTool));

        public string Id { get => RibbonToolHelper.GetId(this); set => RibbonToolHelper.SetId(this, value); }
        public string Caption { get => RibbonToolHelper.GetCaption(this); set => RibbonToolHelper.SetCaption(this, value); }
    }
}
