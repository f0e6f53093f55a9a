// Stand-in for the engine's PFD ActiveX control (AxHysysPfdCtrlLib.AxHysysPfdCtrl): a plain Windows Forms control that keeps its zoom; drawing is the engine's.
using System.Windows.Forms;

namespace AxHysysPfdCtrlLib
{
    /// <summary>Arguments of the control's OnObjectCommand event: the command name and the object path.</summary>
    public partial class _DHysysPfdCtrlEvents_OnObjectCommandEvent
    {
        public string command;
        public string path;
    }

    public delegate void _DHysysPfdCtrlEvents_OnObjectCommandEventHandler(object sender, _DHysysPfdCtrlEvents_OnObjectCommandEvent e);

    /// <summary>
    /// The flowsheet (PFD) control hosted in a WindowsFormsHost. It keeps its zoom; scrolling, overlays,
    /// drops and the object commands are the engine's, so without an engine nothing is accepted for dropping.
    /// </summary>
    public partial class AxHysysPfdCtrl : Control
    {
        private double _zoom = 1.0;

        /// <summary>Raised for the commands the engine sends about the diagram's objects.</summary>
        public event _DHysysPfdCtrlEvents_OnObjectCommandEventHandler OnObjectCommand;

        /// <summary>The window the engine draws into: the control's own window once it is created, else 0.</summary>
        public int GetClientWindow()
        {
            return IsHandleCreated ? Handle.ToInt32() : 0;
        }

        /// <summary>The current zoom factor (1 = 100 %).</summary>
        public double CurrentZoom()
        {
            return _zoom;
        }

        /// <summary>
        /// Zooms by a relative step: the caller passes (old / new - 1) / 2 for a change of zoom from old to
        /// new, so the new zoom is the current one divided by (1 + 2 * step).
        /// </summary>
        public void Zoom(double step)
        {
            double divisor = 1.0 + 2.0 * step;
            if (divisor > 0) _zoom = _zoom / divisor;
        }

        /// <summary>Fitting the diagram to the window needs its drawing: the engine's work. The zoom stays.</summary>
        public void ZoomToFit()
        {
        }

        /// <summary>Scrolling the diagram is engine work: nothing to do here.</summary>
        public void DoKeyScroll(int key) { }

        public void SetOverlayWindow(int hwnd) { }

        /// <summary>Whether an object type may be dropped at a point: 0 no drop, 1 drop, 2 refused. The stand-in accepts none.</summary>
        public int DropTest(string objectType, double x, double y)
        {
            return 0;
        }

        /// <summary>Dropping onto the diagram is engine work: nothing is dropped here.</summary>
        public void DoDrop(string objectType, double x, double y) { }

        /// <summary>Whether a variable of a viewable may be dropped: 0 no drop, 1 drop. The stand-in accepts none.</summary>
        public int DropTest2(long viewableHandle, string variableDescription)
        {
            return 0;
        }

        /// <summary>Dropping onto the diagram is engine work: nothing is dropped here.</summary>
        public void DoDrop2(long viewableHandle, string variableDescription) { }
    }
}
