// Stand-in for the engine session's reports on its cases (BelneLia.RensaVex.Infrastructure): the trace line for a case opened, saved or closed, and the backups and quit it reports to the auxiliary-file callback.
using System.Globalization;

namespace BelneLia.RensaVex.Infrastructure
{
    public partial class HysysAppSession
    {
        // The auxiliary file actions (the shell's AuxFileAction) for the quit and the backups.
        private const int AuxFileClose = 5, AuxFileCascadeBackups = 7;

        /// <summary>How many backups of a case the engine keeps.</summary>
        private const int BackupsKept = 3;

        // The trace line for a case the engine opened, saved or closed, written on the shell's timer or the engine's pump.
        private void TraceCase(string action, string filePath)
        {
            string line = action + " case " + filePath;
            _store.Enqueue(() => HysysShellTrace.Write(line));
        }

        // Before a save, with the preference on: the auxiliary files of the case are backed up (CascadeBackups, path, count).
        private void ReportCascadeBackups(string casePath)
        {
            // The preference "Back up on every save", as the Preferences page writes it; unwritten, it is off.
            if (_auxFileCallback != null && _store.GetValue(HysysEngineStore.PreferenceMoniker("BackupEverySave")) != 0)
                _auxFileCallback(AuxFileCascadeBackups, casePath, BackupsKept.ToString(CultureInfo.InvariantCulture));
        }

        // The session ends: the auxiliary files hear of the quit (FileClose) with the active case.
        private void ReportQuit()
        {
            if (_auxFileCallback != null) _auxFileCallback(AuxFileClose, _activeCase == null ? null : _activeCase.FilePath, null);
        }
    }
}
