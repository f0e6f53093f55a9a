// Stand-in for Infragistics' CheckBoxTool: a ribbon check box: a WPF CheckBox.
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon check box: a WPF CheckBox.</summary>
    public partial class CheckBoxTool : CheckBox, IRibbonTool
    {
    }
}
