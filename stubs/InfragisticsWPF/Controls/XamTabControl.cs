// Stand-in for Infragistics' XamTabControl: a WPF TabControl.
using System.Windows.Controls;

namespace Infragistics.Windows.Controls
{
    /// <summary>A tab control (the ribbon shows its tabs in one; screens use it for their pages).</summary>
    public partial class XamTabControl : TabControl
    {
    }

    /// <summary>How a drop-down grows when resized.</summary>
    public enum PopupResizeMode
    {
        GrowRightDown,
        GrowLeftDown
    }
}
