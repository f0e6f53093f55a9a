// Stand-in for Infragistics' LabelTool: a ribbon label: a WPF Label.
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon label: a WPF Label.</summary>
    public partial class LabelTool : Label, IRibbonTool
    {
    }
}
