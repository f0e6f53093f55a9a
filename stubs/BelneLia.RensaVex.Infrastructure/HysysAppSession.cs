// Stand-in for the simulation engine's session (BelneLia.RensaVex.Infrastructure): keeps what it is given (cases, values, messages) and answers reads from that.
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using BelneLia.AspenCxs;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>The shell's door into the simulation engine.</summary>
    public partial interface IHysysAppSession
    {
        void StopHysysSession();
        bool SessionStarted();
        void InvokeTask();

        bool SendMsgToSession(string message);
        void SendMsgToSessionForced(string message);
        double GetSpecValueFromSession(string moniker);
        string GetSpecTextValueFromSession(string moniker);
        void SendSpecToSession(string moniker, double value);
        void SendSpecTextToSession(string moniker, string value);

        bool NewCase(string casePath, HysDocFileType fileType, out IntPtr caseDispatch, bool hidden);
        bool OpenCase(string casePath, HysDocFileType fileType, bool asNew, out IntPtr caseDispatch, bool hidden, string compoundFileName);
        bool CloseCase(long handle);
        bool ReloadCase(long handle, out IntPtr caseDispatch);
        void GetCaseInterface(long handle, out IntPtr caseDispatch);
        void ReleaseInterface(IntPtr dispatch);
        bool ActivateCase(long handle);
        bool AppSaveFromShell(long handle);
        bool AppSaveFromShellWithName(long handle, string casePath);

        double GetConfigData(string name);
        string GetConfigString(string name);
        long CurrentFlowsheetObject();
        void FlowsheetSetEnvironment(long flowsheetHandle);
        long FlowsheetObjectByName(string name);
        string CurrentCaseObjHandlesOfType(string typeName);
        string TemplateOpObjHandlesOfType(long handle, string typeName);
        string[] GetDerivedTypes(string baseTypeName, bool includeBase);
        string SelectedObjects();
        bool SolverComplete();
        string ADSFilePath();
        string ProvideCaseXML();
        string ProvideCaseXML4ACE();
        bool SaveCaseXML4ACE(string xml);
        string GetMonikerFromCxsPath(string cxsPath);
        bool GetHysysCompInfo(string componentName, string formula, string casNumber, string fluidPackageName, out string propertiesXml);

        void ToWPFActivate();
        void ToWPFReady();
        void ToWPFModal();
        void ToWPFOpenFile();
        void ToWPFScriptingReady();
        void WPFEraseLoggedScriptCommand();
        bool WPFPlayingBackScript();
        void WPFSuspendViewCommands();
        void WPFResumeViewCommands();
        int WPFViewCmdSuspendCnt();
        IntPtr GetWPFFrameWindowHandle();
        void ShowPalette(bool show);
        void SendErrorMsgToEngine(string message);
        void SetupPrinter(System.Windows.Controls.PrintDialog printDialog);
        void SetFileDialogReturn(string fileName);
        void KillTask(long task);
        bool CheckEndSession();
        void ActivateHysysSession(string commandLine);
        void LoadIfaceApplication(string args);
        void ABEInstalled(bool installed);
        void SetAuxFileCB(Action<int, string, string> callback);
    }

    /// <summary>
    /// The stand-in engine session. It runs no simulation: it keeps the values set under monikers
    /// (read back by the Get calls and by viewables and variables over the same store), records the
    /// messages sent to it, and keeps the open cases. The active case's values live under
    /// "Document.0", a hidden case's under "Document.999", as the shell's monikers expect, and any
    /// other case's under its own path; a case's handle (from the store's numbering) is the handle
    /// of the path its values are under, so "Document.0" answers the active case's handle.
    /// The tasks its work implies reach the shell through the shell's task queue, on the shell's
    /// timer (InvokeTask) or the engine's pump.
    /// </summary>
    public partial class HysysAppSession : IHysysAppSession
    {
        public const string ActiveDocumentPath = "Document.0";
        public const string HiddenDocumentPath = "Document.999";

        private readonly HysysEngineStore _store;
        private readonly List<HysysCaseInfo> _cases = new List<HysysCaseInfo>();
        private HysysCaseInfo _activeCase;
        private HysysCaseInfo _hiddenCase;
        private bool _started;
        private long _nextCaseNumber = 1;

        public HysysAppSession() : this(HysysEngineStore.Shared) { }

        public HysysAppSession(HysysEngineStore store)
        {
            _store = store ?? HysysEngineStore.Shared;
            _store.CurrentFlowsheet = () => _store.PathOf(CurrentFlowsheetObject());
        }

        /// <summary>
        /// Starts the session: the engine is ready for new and open cases (":Boolean.178", ":Boolean.177.105");
        /// on its first task pass it hands the shell its pump, ends the shell's wait for the global update
        /// and asks the shell to open the case files its command line names.
        /// </summary>
        public bool StartHysysSession(IntPtr windowHandle, string parameters, bool turboStart)
        {
            _frameWindow = windowHandle;
            _started = true;
            _lastRecovery = DateTime.UtcNow;
            _store.SetValue(":Boolean.178", 1);
            _store.SetValue(":Boolean.177.105", 1);
            // The pump is handed on before any work that asks for it (SetEngineDefaults writes the unit sets).
            _store.Enqueue(() => HysysShellQueue.SetPump(RunTasks));
            SetEngineDefaults();
            _store.Enqueue(() => HysysShellQueue.Push(HysysShellQueue.UpdateUITask, "DoneWaitingForGlobalUpdateTask"));
            OpenCaseFiles(parameters);
            _store.DisplayChanged();
            return true;
        }

        // The engine's pump: runs the queued work; do_update after work that changed what the shell shows, new_trace once the status lines changed.
        private int RunTasks(int responsiveness, out bool doUpdate, out bool newTrace)
        {
            doUpdate = _store.RunQueuedTasks() > 0 | _store.TakeDisplayChanged();
            newTrace = _store.TakeStatusChanged();
            return 0;
        }

        // Asks the shell to open each case file a command line names: the whole line when it is a file,
        // else each word (or quoted name) that is not an option ('/' or '-').
        private void OpenCaseFiles(string commandLine)
        {
            string line = (commandLine ?? string.Empty).Trim();
            var files = new List<string>();
            if (File.Exists(line))
            {
                files.Add(line);
            }
            else
            {
                foreach (Match match in Regex.Matches(line, "\"([^\"]*)\"|\\S+"))
                {
                    string word = match.Groups[1].Success ? match.Groups[1].Value : match.Value;
                    if (!word.StartsWith("/", StringComparison.Ordinal) && !word.StartsWith("-", StringComparison.Ordinal)) files.Add(word);
                }
            }
            foreach (string file in files) _store.Enqueue(() => HysysShellQueue.Push(HysysShellQueue.OpenFileTask, file));
        }

        public void StopHysysSession()
        {
            ReportQuit();
            _started = false;
        }

        public bool SessionStarted() { return _started; }

        /// <summary>The shell's timer: the recovery copies are written when due (SaveRecoveryCopies), and the queued work done.</summary>
        public void InvokeTask()
        {
            SaveRecoveryCopies();
            _store.RunQueuedTasks();
        }

        /// <summary>Takes the message; whether the engine kept it or acted on it (a session that is not started takes none).</summary>
        public bool SendMsgToSession(string message)
        {
            return _started && TakeMessage(message);
        }

        /// <summary>Takes the message: a view request shows the object's form, "CloseAllDocuments" closes every case.</summary>
        public void SendMsgToSessionForced(string message) { TakeMessage(message); }

        private bool TakeMessage(string message)
        {
            bool taken = _store.ReceiveMessage(message) | ReceiveCaseMessage(message);
            if (message != "CloseAllDocuments") return taken;
            foreach (var info in _cases.ToArray()) RemoveCase(info);
            return true;
        }

        public double GetSpecValueFromSession(string moniker) { return _store.GetValue(Normalize(moniker)); }

        public string GetSpecTextValueFromSession(string moniker) { return _store.GetText(Normalize(moniker)); }

        public void SendSpecToSession(string moniker, double value) { _store.WriteValue(Normalize(moniker), value); }

        public void SendSpecTextToSession(string moniker, string value) { _store.WriteText(Normalize(moniker), value); }

        // A session moniker is taken from the root: "Document.0:Name" as it is, "Name" as ":Name".
        private static string Normalize(string moniker) { return HysysEngineStore.Combine(string.Empty, moniker); }

        public bool NewCase(string casePath, HysDocFileType fileType, out IntPtr caseDispatch, bool hidden)
        {
            caseDispatch = IntPtr.Zero;
            if (!_started) return false;
            var info = NewCaseInfo(casePath ?? string.Empty, fileType, hidden);
            AddCase(info, NewCaseValues(fileType));
            _store.DisplayChanged();
            caseDispatch = CaseComObject.PointerOf(info);
            return true;
        }

        /// <summary>
        /// Opens a case file: a file that is not there cannot be opened. The case answers the assay case its file keeps
        /// (RestoreAssayCase); a recovery copy opens as the case it recovers (RestoreRecoveryCopy).
        /// </summary>
        public bool OpenCase(string casePath, HysDocFileType fileType, bool asNew, out IntPtr caseDispatch, bool hidden, string compoundFileName)
        {
            caseDispatch = IntPtr.Zero;
            if (!_started || string.IsNullOrEmpty(casePath) || !File.Exists(casePath)) return false;
            string recovered = asNew ? null : CaseOfRecoveryCopy(casePath);
            var info = NewCaseInfo(asNew ? string.Empty : recovered ?? casePath, fileType, hidden);
            AddCase(info, ReadValues(casePath));
            RestoreAssayCase(info, casePath);
            if (recovered != null) RestoreRecoveryCopy(info, casePath);
            TraceCase("Opened", casePath);
            _store.DisplayChanged();
            caseDispatch = CaseComObject.PointerOf(info);
            return true;
        }

        // A case's handle is the store's handle of its own path ("Case.N").
        private HysysCaseInfo NewCaseInfo(string path, HysDocFileType fileType, bool hidden)
        {
            string ownPath = "Case." + (_nextCaseNumber++).ToString(CultureInfo.InvariantCulture);
            return new HysysCaseInfo(_store.HandleOf(ownPath), path, fileType, hidden) { OwnPath = ownPath, Session = this };
        }

        // A new case takes the active slot, or the hidden one; the case there moves to its own path.
        private void AddCase(HysysCaseInfo info, Dictionary<string, string> values)
        {
            string slot = info.Hidden ? HiddenDocumentPath : ActiveDocumentPath;
            HysysCaseInfo previous = info.Hidden ? _hiddenCase : _activeCase;
            if (previous != null) MoveCase(previous, slot, previous.OwnPath);
            _cases.Add(info);
            if (info.Hidden) _hiddenCase = info; else _activeCase = info;
            LoadCase(info, slot, values);
        }

        // Puts a case's values under a path (which then answers the case's handle); the active case's handle is the session's costing scenario.
        private void LoadCase(HysysCaseInfo info, string docPath, Dictionary<string, string> values)
        {
            _store.ClearPath(docPath);
            foreach (var pair in values) _store.SetText(docPath + pair.Key, pair.Value);
            foreach (var flag in SwitchFlags)
                if (!_store.HasValue(docPath + flag)) _store.SetValue(docPath + flag, 1);
            WriteCaseNames(info, docPath);
            _store.BindHandle(docPath, info.DocHandle);
            if (docPath == ActiveDocumentPath) _store.SetValue(CostingScenario, info.DocHandle);
        }

        private void WriteCaseNames(HysysCaseInfo info, string docPath)
        {
            _store.SetText(docPath + ":FullFileName.100", info.FilePath);
            _store.SetText(docPath + ":DocumentName.300", info.Name);
            _store.SetValue(docPath + ":Handle.0", info.DocHandle);
        }

        // Where a case's values are: "Document.0" while active, "Document.999" while the hidden case, else its own path.
        private string PathOfCase(HysysCaseInfo info)
        {
            return info == _activeCase ? ActiveDocumentPath : info == _hiddenCase ? HiddenDocumentPath : info.OwnPath;
        }

        // Moves a case's values, and its handle, from one path to another.
        private void MoveCase(HysysCaseInfo info, string from, string to)
        {
            LoadCase(info, to, _store.Snapshot(from));
            _store.ClearPath(from);
        }

        /// <summary>Makes an open case the active one (its values go under "Document.0"; the active one's to its own path).</summary>
        public bool ActivateCase(long handle)
        {
            var info = FindCase(handle);
            if (info == null) return false;
            if (info == _activeCase) return true;
            string from = PathOfCase(info);
            if (_activeCase != null) MoveCase(_activeCase, ActiveDocumentPath, _activeCase.OwnPath);
            if (info == _hiddenCase) _hiddenCase = null;
            MoveCase(info, from, ActiveDocumentPath);
            _activeCase = info;
            _store.DisplayChanged();
            return true;
        }

        /// <summary>
        /// Closes a case; handle 0 is the active case. When the active case closes, the engine tells the
        /// shell which open case to activate next (ActivateDocument), or that no case is shown (HideDocument 0).
        /// </summary>
        public bool CloseCase(long handle)
        {
            var info = handle == 0 ? _activeCase : FindCase(handle);
            if (info == null) return false;
            bool active = info == _activeCase;
            RemoveCase(info);
            if (active)
            {
                long next = _cases.Count > 0 ? _cases[_cases.Count - 1].DocHandle : 0;
                _store.Enqueue(() => HysysShellQueue.Push(next != 0 ? HysysShellQueue.ActivateDocumentTask : HysysShellQueue.HideDocumentTask, new IntPtr(next)));
            }
            return true;
        }

        private void RemoveCase(HysysCaseInfo info)
        {
            TraceCase("Closed", info.FilePath);
            DeleteRecoveryCopy(info.FilePath);
            _store.ReceiveMessage(PathOfCase(info) + ":ResetAFAMTempFileName");
            _store.ClearPath(PathOfCase(info));
            _store.ReleaseHandle(info.DocHandle);
            _cases.Remove(info);
            if (info == _activeCase)
            {
                _activeCase = null;
                _store.SetValue(CostingScenario, 0);
            }
            if (info == _hiddenCase) _hiddenCase = null;
            _store.DisplayChanged();
        }

        /// <summary>
        /// Reads the case's file again: the case, made the active one as ActivateCase does, holds the values the file holds.
        /// The assay case file it still names is deleted before its values are replaced.
        /// </summary>
        public bool ReloadCase(long handle, out IntPtr caseDispatch)
        {
            var info = FindCase(handle);
            caseDispatch = IntPtr.Zero;
            if (info == null || !File.Exists(info.FilePath)) return false;
            ActivateCase(handle);
            _store.ReceiveMessage(PathOfCase(info) + ":ResetAFAMTempFileName");
            LoadCase(info, PathOfCase(info), ReadValues(info.FilePath));
            RestoreAssayCase(info, info.FilePath);
            caseDispatch = CaseComObject.PointerOf(info);
            return true;
        }

        /// <summary>The COM object of a case; zero for no such case.</summary>
        public void GetCaseInterface(long handle, out IntPtr caseDispatch) { caseDispatch = CaseComObject.PointerOf(FindCase(handle)); }

        public void ReleaseInterface(IntPtr dispatch) { if (dispatch != IntPtr.Zero) Marshal.Release(dispatch); }

        private static IEnumerable<string> FormatValues(Dictionary<string, string> values)
        {
            foreach (var pair in values) yield return pair.Key + "\t" + pair.Value;
        }

        public HysysCaseInfo FindCase(long handle)
        {
            foreach (var info in _cases) if (info.DocHandle == handle) return info;
            return null;
        }
    }

    public partial class HysysAppSession
    {
        private IntPtr _frameWindow;
        private long _currentFlowsheet;
        private int _viewCommandsSuspended;
        private Action<int, string, string> _auxFileCallback;

        // The auxiliary file actions (the shell's AuxFileAction) a save reports.
        private const int AuxFileSave = 3, AuxFileSaveAs = 4;

        public bool AppSaveFromShell(long handle)
        {
            var info = FindCase(handle) ?? (handle == 0 ? _activeCase : null);
            return info != null && SaveCaseTo(info, info.FilePath);
        }

        public bool AppSaveFromShellWithName(long handle, string casePath)
        {
            var info = FindCase(handle) ?? (handle == 0 ? _activeCase : null);
            return info != null && SaveCaseTo(info, casePath);
        }

        /// <summary>
        /// Writes the case to the file (WriteCaseFile); the case then has that file, and is no longer dirty.
        /// ":Boolean.114" reads 1 after a save, 0 when nothing was written, and the auxiliary file callback
        /// hears of the save (FileSave) or, under another name, the save-as (FileSaveAs); with "Back up on
        /// every save" on, it is first asked to cascade the backups. The case's recovery copy is no longer needed.
        /// </summary>
        internal bool SaveCaseTo(HysysCaseInfo info, string casePath)
        {
            _store.SetValue(":Boolean.114", 0);
            if (string.IsNullOrEmpty(casePath)) return false;
            ReportCascadeBackups(casePath);
            string docPath = PathOfCase(info);
            if (!WriteCaseFile(info, casePath)) return false;
            string oldPath = info.FilePath;
            DeleteRecoveryCopy(oldPath);
            info.FilePath = casePath;
            WriteCaseNames(info, docPath);
            _store.SetValue(docPath + HysysEngineStore.DirtyFlag, 0);
            _store.SetValue(":Boolean.114", 1);
            TraceCase("Saved", casePath);
            if (_auxFileCallback != null)
            {
                if (string.Equals(oldPath, casePath, StringComparison.OrdinalIgnoreCase)) _auxFileCallback(AuxFileSave, casePath, null);
                else _auxFileCallback(AuxFileSaveAs, oldPath, casePath);
            }
            return true;
        }

        // A file written by SaveCaseTo gives its values back when it is opened; it names no assay case file.
        private static Dictionary<string, string> ReadValues(string casePath)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                foreach (var line in File.ReadAllLines(casePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab <= 0) continue;
                    string key = line.Substring(0, tab);
                    if (key[0] != ':' && key[0] != '/') continue;
                    values[key] = line.Substring(tab + 1);
                }
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            values.Remove(HysysEngineStore.AssayCaseFile);
            return values;
        }

        /// <summary>The handle of the active case's flowsheet of that name (a main flowsheet, or an operation's sub-flowsheet at any depth), 0 when it has none.</summary>
        public long FlowsheetObjectByName(string name)
        {
            foreach (var child in _store.ChildPaths(ActiveDocumentPath, "FlowShtObject"))
            {
                string found = _store.FindFlowsheet(child, name);
                if (found != null) return _store.HandleOf(found);
            }
            return 0;
        }

        /// <summary>The handles of the active case's main-flowsheet objects of a type, as &lt;items&gt;&lt;item&gt;handle&lt;/item&gt;&lt;/items&gt;.</summary>
        public string CurrentCaseObjHandlesOfType(string typeName)
        {
            return _store.HandleItems(ActiveDocumentPath, typeName);
        }

        /// <summary>The handles of the objects of a type in a template operation's sub-flowsheet, as CurrentCaseObjHandlesOfType.</summary>
        public string TemplateOpObjHandlesOfType(long handle, string typeName)
        {
            string path = _store.PathOf(handle);
            return path == null ? "<items></items>" : _store.HandleItems(path + "/" + HysysEngineStore.SubFlowsheet, typeName);
        }

        /// <summary>The engine's type registry is not part of the stand-in: no derived types.</summary>
        public string[] GetDerivedTypes(string baseTypeName, bool includeBase) { return new string[0]; }

        public string SelectedObjects() { return _store.GetText(ActiveDocumentPath + ":SelectedObjects"); }

        /// <summary>Complete when no engine work is queued.</summary>
        public bool SolverComplete() { return _store.RunQueuedTasks() >= 0; }

        public string ADSFilePath() { return _store.GetText(ActiveDocumentPath + ":ADSFilePath"); }

        /// <summary>The active case's values as XML.</summary>
        public string ProvideCaseXML()
        {
            var sb = new System.Text.StringBuilder("<case>");
            foreach (var pair in _store.Snapshot(ActiveDocumentPath))
                sb.Append("<value moniker=\"").Append(System.Security.SecurityElement.Escape(pair.Key)).Append("\">")
                  .Append(System.Security.SecurityElement.Escape(pair.Value)).Append("</value>");
            return sb.Append("</case>").ToString();
        }

        public string ProvideCaseXML4ACE() { return _store.GetText(ActiveDocumentPath + ":CaseXML4ACE"); }

        public bool SaveCaseXML4ACE(string xml)
        {
            if (_activeCase == null) return false;
            _store.SetText(ActiveDocumentPath + ":CaseXML4ACE", xml);
            return true;
        }

        /// <summary>The engine's component database is not part of the stand-in: nothing found.</summary>
        public bool GetHysysCompInfo(string componentName, string formula, string casNumber, string fluidPackageName, out string propertiesXml)
        {
            propertiesXml = null;
            return false;
        }

        public void ToWPFActivate() { }
        public void ToWPFReady() { }
        public void ToWPFModal() { }
        public void ToWPFOpenFile() { }
        public void ToWPFScriptingReady() { }
        public void WPFEraseLoggedScriptCommand() { }
        public bool WPFPlayingBackScript() { return false; }
        public void WPFSuspendViewCommands() { _viewCommandsSuspended++; }
        public void WPFResumeViewCommands() { if (_viewCommandsSuspended > 0) _viewCommandsSuspended--; }
        public int WPFViewCmdSuspendCnt() { return _viewCommandsSuspended; }
        public IntPtr GetWPFFrameWindowHandle() { return _frameWindow; }
        /// <summary>The current flowsheet's palette is open (:Boolean.427 reads 1) or closed (0).</summary>
        public void ShowPalette(bool show)
        {
            long flowsheet = CurrentFlowsheetObject();
            if (flowsheet != 0) _store.SetValue(_store.PathOf(flowsheet) + ":Boolean.427", show ? 1 : 0);
        }
        public void SendErrorMsgToEngine(string message) { }
        /// <summary>Printing is host work.</summary>
        public void SetupPrinter(System.Windows.Controls.PrintDialog printDialog) { }
        public void SetFileDialogReturn(string fileName) { }
        public void KillTask(long task) { }
        /// <summary>The stand-in holds nothing that keeps the session from ending.</summary>
        public bool CheckEndSession() { return true; }
        /// <summary>The turbo hand-over: the waiting session opens the case files it is given.</summary>
        public void ActivateHysysSession(string commandLine) { OpenCaseFiles(commandLine); }
        public void LoadIfaceApplication(string args) { }
        public void ABEInstalled(bool installed) { }
        /// <summary>Keeps the callback that saves and save-as report to.</summary>
        public void SetAuxFileCB(Action<int, string, string> callback) { _auxFileCallback = callback; }
    }

    /// <summary>
    /// A case: its engine handle, its file path and file name. The session keeps one for each case
    /// it opened or created, and hands it out as the running case the case library attaches to; the
    /// shell also fills one in to tell add-ins which case is active.
    /// </summary>
    public partial class HysysCaseInfo : ICxsRunningCase
    {
        public HysysCaseInfo()
        {
        }

        public HysysCaseInfo(long handle, string path, HysDocFileType fileType, bool hidden) : this()
        {
            DocHandle = handle;
            FilePath = path;
            Hidden = hidden;
        }

        public long DocHandle { get; set; }

        private string _filePath;
        private string _fileName;

        /// <summary>The case file; setting it also gives the file name, unless one was set.</summary>
        public string FilePath
        {
            get { return _filePath; }
            set { _filePath = value; }
        }

        /// <summary>The file name with its extension (from FilePath unless set).</summary>
        public string FileName
        {
            get { return _fileName ?? (string.IsNullOrEmpty(_filePath) ? string.Empty : System.IO.Path.GetFileName(_filePath)); }
            set { _fileName = value; }
        }

        /// <summary>The case name: the file name without its extension.</summary>
        public string Name { get { return string.IsNullOrEmpty(FileName) ? string.Empty : System.IO.Path.GetFileNameWithoutExtension(FileName); } }
        public bool Hidden { get; private set; }

        /// <summary>The session that keeps the case, and the path its values are under while it is neither active nor hidden.</summary>
        internal HysysAppSession Session { get; set; }
        internal string OwnPath { get; set; }

        /// <summary>The case writes itself to the file through its session.</summary>
        public bool SaveTo(string filePath) { return Session != null && Session.SaveCaseTo(this, filePath); }
    }
}
