// Stand-in for the engine session's case files (BelneLia.RensaVex.Infrastructure): a case file keeps the case's values and its assay case, and auto-recover keeps a recovery copy of each changed case beside its file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace BelneLia.RensaVex.Infrastructure
{
    public partial class HysysAppSession
    {
        // The line of a case file that keeps the case's assay case (its file's bytes, base64), after the values.
        private const string AssayCaseEntry = "AFAMCase";

        // The auxiliary file actions (the shell's AuxFileAction) of auto-recover.
        private const int AuxFileCreateRecovery = 0, AuxFileDeleteRecovery = 1, AuxFileRestoreRecovery = 2, AuxFileCleanRecovered = 6;

        // A recovery copy lies beside its case's file, named after it: "plant.hsc" has "plant.recovery.hsc".
        private const string RecoveryMark = ".recovery";

        // When the recovery copies were last written (or the session started).
        private DateTime _lastRecovery;

        /// <summary>
        /// Writes a case to a file: its values but its own bookkeeping ("moniker&lt;TAB&gt;value" lines), then the assay case
        /// the shell writes for it when asked (task 34 &lt;AfamCase Action="Save" FileName=".." Handle=".."/&gt;, into a
        /// temporary file). Whether the file was written.
        /// </summary>
        private bool WriteCaseFile(HysysCaseInfo info, string filePath)
        {
            var lines = new List<string>(FormatValues(CaseFileValues(PathOfCase(info))));
            string assayFile = null;
            try
            {
                assayFile = Path.GetTempFileName();
                var save = new XElement("AfamCase", new XAttribute("Action", "Save"), new XAttribute("FileName", assayFile),
                    new XAttribute("Handle", info.DocHandle.ToString(CultureInfo.InvariantCulture)));
                HysysShellQueue.Push(HysysShellQueue.AssayTask, save.ToString());
                byte[] assay = File.ReadAllBytes(assayFile);
                if (assay.Length > 0) lines.Add(AssayCaseEntry + "\t" + Convert.ToBase64String(assay));
                File.WriteAllLines(filePath, lines);
            }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
            finally
            {
                if (assayFile != null) File.Delete(assayFile);
            }
            return true;
        }

        // The assay case a case file keeps is written to a file of its own, which the case answers (":AFAMCaseTempFileName.0")
        // until the shell has read it.
        private void RestoreAssayCase(HysysCaseInfo info, string casePath)
        {
            try
            {
                foreach (var line in File.ReadAllLines(casePath))
                {
                    if (!line.StartsWith(AssayCaseEntry + "\t", StringComparison.Ordinal)) continue;
                    string assayFile = Path.GetTempFileName();
                    File.WriteAllBytes(assayFile, Convert.FromBase64String(line.Substring(AssayCaseEntry.Length + 1)));
                    _store.SetText(PathOfCase(info) + HysysEngineStore.AssayCaseFile, assayFile);
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        private static string RecoveryCopyOf(string casePath)
        {
            return Path.Combine(Path.GetDirectoryName(casePath), Path.GetFileNameWithoutExtension(casePath) + RecoveryMark + Path.GetExtension(casePath));
        }

        // The case a recovery copy recovers; null for a file that is not a recovery copy.
        private static string CaseOfRecoveryCopy(string filePath)
        {
            string name = Path.GetFileNameWithoutExtension(filePath);
            if (!name.EndsWith(RecoveryMark, StringComparison.OrdinalIgnoreCase)) return null;
            return Path.Combine(Path.GetDirectoryName(filePath), name.Substring(0, name.Length - RecoveryMark.Length) + Path.GetExtension(filePath));
        }

        /// <summary>
        /// Auto-recover: with the EnableAutoRecover preference on, every TimeBetweenSaves minutes each changed case that has
        /// a file is written to its recovery copy, and the auxiliary files are asked to make theirs (CreateRecoveryFiles).
        /// </summary>
        private void SaveRecoveryCopies()
        {
            if (GetConfigData("EnableAutoRecover") == 0 || DateTime.UtcNow - _lastRecovery < TimeSpan.FromMinutes(GetConfigData("TimeBetweenSaves"))) return;
            _lastRecovery = DateTime.UtcNow;
            foreach (var info in _cases.ToArray())
            {
                if (string.IsNullOrEmpty(info.FilePath) || _store.GetValue(PathOfCase(info) + HysysEngineStore.DirtyFlag) == 0) continue;
                string copy = RecoveryCopyOf(info.FilePath);
                if (WriteCaseFile(info, copy) && _auxFileCallback != null) _auxFileCallback(AuxFileCreateRecovery, info.FilePath, copy);
            }
        }

        // A recovery copy opened is its case, changed since its last save: the auxiliary files put their recovered files in
        // the case's place (RestoreRecoveryFiles) and clean up the recovery copy's (CleanRecoveredFiles), and the shell's
        // document takes the case's name (task 21).
        private void RestoreRecoveryCopy(HysysCaseInfo info, string copy)
        {
            _store.SetValue(PathOfCase(info) + HysysEngineStore.DirtyFlag, 1);
            if (_auxFileCallback != null)
            {
                _auxFileCallback(AuxFileRestoreRecovery, info.FilePath, copy);
                _auxFileCallback(AuxFileCleanRecovered, copy, null);
            }
            string rename = copy + "|" + info.FilePath + "|" + Path.GetDirectoryName(info.FilePath) + "|" + info.DocHandle.ToString(CultureInfo.InvariantCulture);
            _store.Enqueue(() => HysysShellQueue.Push(HysysShellQueue.CaseRenamedTask, rename));
        }

        // A case saved or closed no longer needs its recovery copy: it is deleted, and the auxiliary files are asked to
        // delete theirs (DeleteRecoveryFiles).
        private void DeleteRecoveryCopy(string casePath)
        {
            if (string.IsNullOrEmpty(casePath) || !File.Exists(RecoveryCopyOf(casePath))) return;
            File.Delete(RecoveryCopyOf(casePath));
            if (_auxFileCallback != null) _auxFileCallback(AuxFileDeleteRecovery, casePath, RecoveryCopyOf(casePath));
        }
    }
}
