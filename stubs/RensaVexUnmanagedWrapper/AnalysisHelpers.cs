// Stand-in for the engine's add-on helpers (RensaVexUnmanagedWrapper: energy, flare and exchanger design activation, summary-grid selection, undo): licence checks refuse; requests are kept.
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
    /// Selection of unit operations in the engine's process summary grid of a document. The mapped
    /// selection and the ids sent for automatic evaluation are kept per document handle.
    /// </summary>
    public partial class SummaryGridHelper
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<long, HashSet<string>> _mapped = new Dictionary<long, HashSet<string>>();
        private static readonly Dictionary<long, List<string>> _evaluated = new Dictionary<long, List<string>>();

        public static void MapSelection(long documentHandle, string[] unitOpIds)
        {
            lock (_lock)
            {
                HashSet<string> set;
                if (!_mapped.TryGetValue(documentHandle, out set)) _mapped[documentHandle] = set = new HashSet<string>();
                if (unitOpIds != null) foreach (string id in unitOpIds) set.Add(id);
            }
        }

        public static void UnmapSelection(long documentHandle, string[] unitOpIds)
        {
            lock (_lock)
            {
                HashSet<string> set;
                if (unitOpIds != null && _mapped.TryGetValue(documentHandle, out set)) foreach (string id in unitOpIds) set.Remove(id);
            }
        }

        public static void AutoEvaluateSelection(long documentHandle, string[] unitOpIds)
        {
            lock (_lock)
            {
                List<string> list;
                if (!_evaluated.TryGetValue(documentHandle, out list)) _evaluated[documentHandle] = list = new List<string>();
                if (unitOpIds != null) list.AddRange(unitOpIds);
            }
        }

    }

    /// <summary>
    /// The engine's undo list per viewable. The engine records undoable steps; Undo takes back the last
    /// one, and CanUndo says whether one is left.
    /// </summary>
    public partial class UndoList
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<long, int> _steps = new Dictionary<long, int>();

        /// <summary>Records one undoable step for a viewable.</summary>
        public static void Record(long viewableHandle)
        {
            lock (_lock) { int n; _steps.TryGetValue(viewableHandle, out n); _steps[viewableHandle] = n + 1; }
        }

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
