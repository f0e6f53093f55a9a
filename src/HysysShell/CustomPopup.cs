using System.Windows.Controls.Primitives;

namespace HysysShell
{
    /// <summary>
    /// The popup the status bar's responsiveness button opens. The window sets its placement,
    /// content and open state.
    /// </summary>
    public class CustomPopup : Popup
    {
    }
}
