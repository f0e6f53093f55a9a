// Stand-in for the engine's change notices (BelneLia.RensaVex.Infrastructure): a value the shell or a form writes into a case marks the case changed, and work that changes what the shell shows has the engine's pump report do_update.
using System;

namespace BelneLia.RensaVex.Infrastructure
{
    public sealed partial class HysysEngineStore
    {
        /// <summary>A case's dirty flag: set when a value written into the case changes, cleared by a save, not kept in its file.</summary>
        internal const string DirtyFlag = ":Boolean.314";

        private bool _pumpAsked;
        private bool _displayChanged;

        /// <summary>
        /// Writes a value as the shell or a form writes it: when the value changes, the shell's views are updated,
        /// and a value of one of a case's objects marks the case changed (its dirty flag reads 1).
        /// </summary>
        internal void WriteValue(string fullMoniker, double value)
        {
            string before = GetText(fullMoniker);
            SetValue(fullMoniker, value);
            if (GetText(fullMoniker) != before) Edited(fullMoniker);
        }

        // An object's tagged name, which the navigator writes to rename it.
        private const string RenameMoniker = ":TaggedName.0";

        /// <summary>Writes a text as WriteValue writes a value; an object's ":TaggedName.0" written renames it (RenameObject).</summary>
        internal void WriteText(string fullMoniker, string text)
        {
            if (fullMoniker.EndsWith(RenameMoniker, StringComparison.OrdinalIgnoreCase))
            {
                RenameObject(fullMoniker.Substring(0, fullMoniker.Length - RenameMoniker.Length), text);
                return;
            }
            string before = GetText(fullMoniker);
            SetText(fullMoniker, text);
            if (GetText(fullMoniker) != before) Edited(fullMoniker);
        }

        /// <summary>
        /// A change the shell or a form made at a path (a value, an object added, deleted or renamed): the views are
        /// updated, and a change to one of a case's objects ("Document.0/...", a case's own "Case.N/...") marks the case
        /// changed. The case's own attributes ("Document.0:...", its file names and flags) are the document's bookkeeping.
        /// </summary>
        internal void Edited(string path)
        {
            int slash = path.IndexOf('/');
            string casePath = slash < 0 ? string.Empty : path.Substring(0, slash);
            if (IsCasePath(casePath)) SetValue(casePath + DirtyFlag, 1);
            DisplayChanged();
        }

        /// <summary>Work that changes what the shell shows: the engine's pump runs and reports do_update.</summary>
        internal void DisplayChanged()
        {
            lock (_lock) { _displayChanged = true; }
            AskPump();
        }

        // Asks the shell to run the engine's pump, unless it was asked and has not run yet.
        private void AskPump()
        {
            lock (_lock)
            {
                if (_pumpAsked) return;
                _pumpAsked = true;
            }
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.PumpTask, IntPtr.Zero));
        }

        /// <summary>The pump runs: whether the views need an update since it last ran (its do_update).</summary>
        internal bool TakeDisplayChanged()
        {
            lock (_lock)
            {
                bool changed = _displayChanged;
                _displayChanged = false;
                _pumpAsked = false;
                return changed;
            }
        }
    }
}
