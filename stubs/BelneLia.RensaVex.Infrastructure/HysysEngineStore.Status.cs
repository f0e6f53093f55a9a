// Stand-in for the engine's status lines (BelneLia.RensaVex.Infrastructure): a status the shell sends becomes a line of its level's colour in the unmanaged wrapper's list, and the engine's pump reports the change.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RensaVexUnmanagedWrapper;

namespace BelneLia.RensaVex.Infrastructure
{
    public sealed partial class HysysEngineStore
    {
        // "AddStatus <level> <count> View <text>" (HYSYSPSVCommands.PSVAddStatus) and "ClearStatuses", sent to the session or to an object.
        private static readonly Regex AddStatusCommand = new Regex(@"(?:^|:)AddStatus (.+?) (\S+) View (.*)$", RegexOptions.Singleline);
        private static readonly Regex ClearStatusesCommand = new Regex(@"(?:^|:)ClearStatuses$");

        // The colour (Win32 COLORREF, 0x00bbggrr) of each status level the shell names; any other level is black.
        private static readonly Dictionary<string, uint> LevelColors = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            { "Error", 0x0000FF },
            { "Warning", 0x0080FF },
            { "Under-Specified", 0xFF0000 },
            { "Not Solved", 0xFF0000 },
        };

        private bool _statusChanged;

        /// <summary>Adds a status line for "AddStatus", or clears them for "ClearStatuses", then asks the shell to run the engine's pump; whether the message was a status.</summary>
        private bool ReceiveStatus(string message)
        {
            Match add = AddStatusCommand.Match(message);
            if (add.Success)
            {
                uint color;
                LevelColors.TryGetValue(add.Groups[1].Value, out color);
                CHysysStatsuFuncs.AddUpdate(add.Groups[3].Value, color);
            }
            else if (ClearStatusesCommand.IsMatch(message))
            {
                CHysysStatsuFuncs.ClearUpdates();
            }
            else
            {
                return false;
            }
            lock (_lock) { _statusChanged = true; }
            AskPump();
            return true;
        }

        /// <summary>Whether the status lines changed since the last call (the pump's new_trace).</summary>
        internal bool TakeStatusChanged()
        {
            lock (_lock)
            {
                bool changed = _statusChanged;
                _statusChanged = false;
                return changed;
            }
        }
    }
}
