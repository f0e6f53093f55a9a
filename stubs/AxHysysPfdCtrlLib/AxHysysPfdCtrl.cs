// Stand-in for the engine's PFD ActiveX control (AxHysysPfdCtrlLib.AxHysysPfdCtrl): a plain Windows Forms control that keeps what it is given; drawing is the engine's.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AxHysysPfdCtrlLib
{
    /// <summary>Arguments of the control's OnObjectCommand event: the command name and the object path.</summary>
    public partial class _DHysysPfdCtrlEvents_OnObjectCommandEvent
    {
        public string command;
        public string path;

        public _DHysysPfdCtrlEvents_OnObjectCommandEvent(string command, string path)
        {
            this.command = command;
            this.path = path;
        }
    }

    public delegate void _DHysysPfdCtrlEvents_OnObjectCommandEventHandler(object sender, _DHysysPfdCtrlEvents_OnObjectCommandEvent e);

    /// <summary>
    /// The flowsheet (PFD) control hosted in a WindowsFormsHost. It keeps its zoom, the overlay window
    /// it is given, the key scrolls and the drops made on it; the engine raises its object commands
    /// through <see cref="FireObjectCommand"/>. Without an engine nothing is accepted for dropping.
    /// </summary>
    public partial class AxHysysPfdCtrl : Control
    {
        private double _zoom = 1.0;
        private int _overlayWindow;
        private readonly List<string> _drops = new List<string>();
        private readonly List<int> _keyScrolls = new List<int>();

        /// <summary>Raised for the commands the engine sends about the diagram's objects.</summary>
        public event _DHysysPfdCtrlEvents_OnObjectCommandEventHandler OnObjectCommand;

        /// <summary>Raises OnObjectCommand with a command and an object path.</summary>
        public void FireObjectCommand(string command, string path)
        {
            var handler = OnObjectCommand;
            if (handler != null) handler(this, new _DHysysPfdCtrlEvents_OnObjectCommandEvent(command, path));
        }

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

        /// <summary>Scrolls the diagram by a key code; the codes are kept in order.</summary>
        public void DoKeyScroll(int key)
        {
            _keyScrolls.Add(key);
        }

        public IList<int> KeyScrolls { get { return _keyScrolls.AsReadOnly(); } }

        public void SetOverlayWindow(int hwnd)
        {
            _overlayWindow = hwnd;
        }

        public int OverlayWindow { get { return _overlayWindow; } }

        /// <summary>Whether an object type may be dropped at a point: 0 no drop, 1 drop, 2 refused. The stand-in accepts none.</summary>
        public int DropTest(string objectType, double x, double y)
        {
            return 0;
        }

        /// <summary>Drops an object type at a point; the drop is kept.</summary>
        public void DoDrop(string objectType, double x, double y)
        {
            _drops.Add(objectType);
        }

        /// <summary>Whether a variable of a viewable may be dropped: 0 no drop, 1 drop. The stand-in accepts none.</summary>
        public int DropTest2(long viewableHandle, string variableDescription)
        {
            return 0;
        }

        /// <summary>Drops a variable of a viewable; the drop is kept.</summary>
        public void DoDrop2(long viewableHandle, string variableDescription)
        {
            _drops.Add(viewableHandle + ":" + variableDescription);
        }

        /// <summary>The drops made on the control, in order.</summary>
        public IList<string> Drops { get { return _drops.AsReadOnly(); } }
    }
}
