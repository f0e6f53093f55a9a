// Stand-in for the engine's add-on helpers (RensaVexUnmanagedWrapper: energy, flare and exchanger design activation, summary-grid selection, undo): licence checks refuse; the rest is engine work.
using System;
using System.Collections.Generic;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>Energy analysis: installation and licence checks. The stand-in has neither, so both answer false.</summary>
    public partial class EnergyAnalysisHelp
    {
        public bool IsInstalled() { return false; }
        public bool IsEnabled() { return false; }
    }

    /// <summary>Flare analysis licence check: refused.</summary>
    public partial class FlareAnalysisHelp
    {
        public bool IsEnabled() { return false; }
    }

    /// <summary>
    /// Exchanger design activation: the native application object of an exchanger, where an exchanger
    /// is drawn on the flowsheet (XML) and the bounds of the active pane (XML). All three are the engine
    /// window's; without one there is none (IntPtr.Zero, null).
    /// </summary>
    public partial class EDRActivationHelper
    {
        public IntPtr GetAppPtr(long viewableHandle) { return IntPtr.Zero; }
        public string GetExchangerLocation(long viewableHandle, string flowsheetName) { return null; }
        public string GetActivePaneBounds() { return null; }
    }

    /// <summary>
    /// Selection of unit operations in the engine's process summary grid of a document, and their
    /// automatic evaluation: the grid and the evaluation are the engine's, so nothing is done here.
    /// </summary>
    public partial class SummaryGridHelper
    {
        public static void MapSelection(long documentHandle, string[] unitOpIds) { }

        public static void UnmapSelection(long documentHandle, string[] unitOpIds) { }

        public static void AutoEvaluateSelection(long documentHandle, string[] unitOpIds) { }
    }

    /// <summary>
    /// The engine's undo list per viewable: Undo takes back the last undoable step, and CanUndo says
    /// whether one is left. The engine records the steps; the stand-in engine records none.
    /// </summary>
    public partial class UndoList
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<long, int> _steps = new Dictionary<long, int>();

        public static bool CanUndo(long viewableHandle)
        {
            lock (_lock) { int n; return _steps.TryGetValue(viewableHandle, out n) && n > 0; }
        }

        public static void Undo(long viewableHandle)
        {
            lock (_lock) { int n; if (_steps.TryGetValue(viewableHandle, out n) && n > 0) _steps[viewableHandle] = n - 1; }
        }
    }
}
