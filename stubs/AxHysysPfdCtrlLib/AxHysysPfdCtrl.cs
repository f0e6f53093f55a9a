// Stand-in for the engine's PFD ActiveX control (AxHysysPfdCtrlLib.AxHysysPfdCtrl): a plain Windows Forms control that keeps its zoom and drops the palette's object types onto the flowsheet the engine draws in it; drawing is the engine's.
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization.Properties;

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
    /// The flowsheet (PFD) control hosted in a WindowsFormsHost. It keeps its zoom; an object type the flowsheet's
    /// palette offers is dropped onto the flowsheet the engine draws in the control's window. Scrolling, overlays and
    /// the object commands are the engine's.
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

        /// <summary>Whether an object type may be dropped at a point: 1 (drop) for a type the palette offers on the flowsheet drawn here, else 0 (no drop).</summary>
        public int DropTest(string objectType, double x, double y)
        {
            string flowsheet = HysysEngineStore.Shared.FlowsheetShownIn(GetClientWindow());
            return flowsheet != null && PaletteOffers(HysysEngineStore.Shared.GetText(flowsheet + ":FlowsheetType"), objectType) ? 1 : 0;
        }

        /// <summary>Adds an object of the type to the flowsheet drawn here; the engine names it.</summary>
        public void DoDrop(string objectType, double x, double y)
        {
            string flowsheet = HysysEngineStore.Shared.FlowsheetShownIn(GetClientWindow());
            if (flowsheet != null) HysysEngineStore.Shared.AddObject(flowsheet, objectType);
        }

        // The palette of a flowsheet type (a plain flowsheet has the new one, whose items name their flowsheet types;
        // the refinery types share one) offers the object types its items stick.
        private static bool PaletteOffers(string flowsheetType, string objectType)
        {
            string configuration = Array.IndexOf(new[] { "FCC", "Hydrocracker", "Resid Hydroprocessor", "Reformer" }, flowsheetType) >= 0 ? "Refinery" : flowsheetType;
            string xml = Resources.ResourceManager.GetString(flowsheetType == "Flowsheet" ? "Palette_xml" : configuration + "_xml");
            return !string.IsNullOrEmpty(xml) && XElement.Parse(xml).Descendants().Any(item => (string)item.Attribute("StuckObject") == objectType
                && ((string)item.Attribute("FlowsheetFilters") ?? flowsheetType).Split(',').Contains(flowsheetType));
        }

        /// <summary>Whether a variable of a viewable may be dropped: 0 no drop, 1 drop. The stand-in accepts none.</summary>
        public int DropTest2(long viewableHandle, string variableDescription)
        {
            return 0;
        }

        /// <summary>Dropping onto the diagram is engine work: nothing is dropped here.</summary>
        public void DoDrop2(long viewableHandle, string variableDescription) { }
    }
}
