/*
 * A plain holder for a window's size, position and state, with no behaviour of its own.
 */
using System.Windows;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    public class WindowInfo
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public WindowState WindowState { get; set; }
    }
}
