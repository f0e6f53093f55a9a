// Stand-in for Infragistics' ToggleButtonTool: a ribbon toggle button: a WPF ToggleButton with Id and Caption.

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon toggle button: a WPF ToggleButton with Id and Caption.</summary>
    public partial class ToggleButtonTool : System.Windows.Controls.Primitives.ToggleButton, IRibbonTool
    {
        public string Id { get => RibbonToolHelper.GetId(this); set => RibbonToolHelper.SetId(this, value); }
        public string Caption { get => RibbonToolHelper.GetCaption(this); set => RibbonToolHelper.SetCaption(this, value); }
    }
}
