// Stand-in for the simulation engine's object store (BelneLia.RensaVex.Infrastructure): keeps the values, messages and cases it is given.
using System;
using System.Collections.Generic;
using System.IO;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// What the stand-in engine holds: values and texts set under monikers, the messages sent to it,
    /// the handles given out for object paths, the open cases and the queued work. One store serves the
    /// session, the viewables and the variables, so a value set through one is read back through another.
    /// A case's flowsheet is one object under each path that names it ("Document.0/FlowSht.1", RealMoniker).
    /// </summary>
    public sealed partial class HysysEngineStore
    {
        private static readonly HysysEngineStore _shared = new HysysEngineStore();
        public static HysysEngineStore Shared { get { return _shared; } }

        private readonly object _lock = new object();
        private readonly Dictionary<string, double> _values = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _texts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, long> _handleOfPath = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<long, string> _pathOfHandle = new Dictionary<long, string>();
        private readonly Queue<Action> _tasks = new Queue<Action>();
        private long _nextHandle = 1;

        /// <summary>Raised after a value or text was stored; the argument is the full moniker.</summary>
        public event Action<string> ValueChanged;

        /// <summary>
        /// Joins an object path and a moniker relative to it into one full moniker "path:attribute".
        /// A moniker that starts at a case ("Document.0:...", "Document.0/FlowSht.301:...") is taken from the root.
        /// </summary>
        public static string Combine(string path, string moniker)
        {
            path = path ?? string.Empty;
            moniker = moniker ?? string.Empty;
            if (moniker.StartsWith("Document.", StringComparison.OrdinalIgnoreCase))
            {
                return moniker;
            }
            if (moniker.StartsWith(":", StringComparison.Ordinal))
            {
                return path + moniker;
            }
            int colon = moniker.IndexOf(':');
            if (colon >= 0)
            {
                string sub = moniker.Substring(0, colon);
                string attr = moniker.Substring(colon);
                return JoinPath(path, sub) + attr;
            }
            return path + ":" + moniker;
        }

        /// <summary>Joins an object path and a sub-object path with '/'.</summary>
        public static string JoinPath(string path, string sub)
        {
            if (string.IsNullOrEmpty(path)) return sub ?? string.Empty;
            if (string.IsNullOrEmpty(sub)) return path;
            return path + "/" + sub;
        }

        public long HandleOf(string path)
        {
            path = RealMoniker(path ?? string.Empty);
            lock (_lock)
            {
                long handle;
                if (!_handleOfPath.TryGetValue(path, out handle))
                {
                    handle = _nextHandle++;
                    _handleOfPath[path] = handle;
                    _pathOfHandle[handle] = path;
                }
                return handle;
            }
        }

        /// <summary>
        /// Gives a path the handle of an object that moved there (a case that becomes the active one):
        /// the path answers that handle and the handle leads to that path, and to no other.
        /// </summary>
        public void BindHandle(string path, long handle)
        {
            lock (_lock)
            {
                long oldHandle;
                if (_handleOfPath.TryGetValue(path, out oldHandle)) _pathOfHandle.Remove(oldHandle);
                string oldPath;
                if (_pathOfHandle.TryGetValue(handle, out oldPath)) _handleOfPath.Remove(oldPath);
                _handleOfPath[path] = handle;
                _pathOfHandle[handle] = path;
            }
        }

        /// <summary>A handle of an object that is gone (a closed case) leads nowhere, and its path gets a new handle when asked.</summary>
        public void ReleaseHandle(long handle)
        {
            lock (_lock)
            {
                string path;
                if (_pathOfHandle.TryGetValue(handle, out path)) _handleOfPath.Remove(path);
                _pathOfHandle.Remove(handle);
            }
        }

        /// <summary>The object path a handle was given for, or null for a handle never given out.</summary>
        public string PathOf(long handle)
        {
            lock (_lock)
            {
                string path;
                return _pathOfHandle.TryGetValue(handle, out path) ? path : null;
            }
        }

        public bool HasValue(string fullMoniker)
        {
            fullMoniker = RealMoniker(fullMoniker);
            lock (_lock) { return _values.ContainsKey(fullMoniker) || _texts.ContainsKey(fullMoniker) || IsPreference(fullMoniker); }
        }

        /// <summary>The value held under a moniker, or the number its text (else what the engine answers, DerivedText) reads.</summary>
        public bool TryGetValue(string fullMoniker, out double value)
        {
            fullMoniker = RealMoniker(fullMoniker);
            string text;
            lock (_lock)
            {
                if (_values.TryGetValue(fullMoniker, out value)) return true;
                if (!_texts.TryGetValue(fullMoniker, out text)) text = null;
            }
            return double.TryParse(text ?? DerivedText(fullMoniker), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
        }

        public double GetValue(string fullMoniker)
        {
            double value;
            TryGetValue(fullMoniker, out value);
            return value;
        }

        /// <summary>The text held under a moniker, else what the engine answers from what it holds (DerivedText), else "".</summary>
        public string GetText(string fullMoniker)
        {
            fullMoniker = RealMoniker(fullMoniker);
            lock (_lock)
            {
                string text;
                if (_texts.TryGetValue(fullMoniker, out text)) return text;
                double value;
                if (_values.TryGetValue(fullMoniker, out value)) return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return DerivedText(fullMoniker);
        }

        // What is answered where nothing was set: the data bank lists, the names derived from an object's name (":Name.0" is
        // its name, as ":TaggedName.0" written renames it) and an exchanger's rigorous flag.
        private string DerivedText(string fullMoniker)
        {
            const string indexedName = ":Name.0";
            if (fullMoniker.EndsWith(indexedName, StringComparison.OrdinalIgnoreCase)) return GetText(fullMoniker.Substring(0, fullMoniker.Length - 2));
            return DataBankList(fullMoniker) ?? TaggedNameOf(fullMoniker) ?? RigorousFlag(fullMoniker) ?? string.Empty;
        }

        // The feature and licence flags the shell checks (the AI ribbon, AI training, the active features):
        // the stand-in grants none of them, so nothing written or read from a file sets them.
        private static readonly string[] LicenceFlags = { ":Boolean.705", ":Boolean.706", ":Boolean.707" };

        private static bool IsLicenceFlag(string fullMoniker)
        {
            foreach (var flag in LicenceFlags)
                if (fullMoniker.EndsWith(flag, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>Stores a value; a licence flag takes none and stays 0.</summary>
        public void SetValue(string fullMoniker, double value)
        {
            if (IsLicenceFlag(fullMoniker)) return;
            fullMoniker = RealMoniker(fullMoniker);
            lock (_lock)
            {
                _values[fullMoniker] = value;
                _texts.Remove(fullMoniker);
            }
            var handler = ValueChanged;
            if (handler != null) handler(fullMoniker);
        }

        /// <summary>Stores a text; a licence flag takes none and stays 0.</summary>
        public void SetText(string fullMoniker, string text)
        {
            if (IsLicenceFlag(fullMoniker)) return;
            fullMoniker = RealMoniker(fullMoniker);
            lock (_lock)
            {
                _texts[fullMoniker] = text ?? string.Empty;
                _values.Remove(fullMoniker);
            }
            var handler = ValueChanged;
            if (handler != null) handler(fullMoniker);
        }

        /// <summary>Removes every value and text stored under an object path (its own attributes and its sub-objects').</summary>
        public void ClearPath(string path)
        {
            path = RealMoniker(path);
            lock (_lock)
            {
                foreach (var key in new List<string>(_values.Keys))
                    if (IsUnder(key, path)) _values.Remove(key);
                foreach (var key in new List<string>(_texts.Keys))
                    if (IsUnder(key, path)) _texts.Remove(key);
            }
        }

        /// <summary>The values and texts stored under an object path, keyed by the part after the path.</summary>
        public Dictionary<string, string> Snapshot(string path)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (_lock)
            {
                foreach (var pair in _values)
                    if (IsUnder(pair.Key, path)) result[pair.Key.Substring(path.Length)] = pair.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                foreach (var pair in _texts)
                    if (IsUnder(pair.Key, path)) result[pair.Key.Substring(path.Length)] = pair.Value;
            }
            return result;
        }

        private static bool IsUnder(string key, string path)
        {
            if (!key.StartsWith(path, StringComparison.OrdinalIgnoreCase)) return false;
            if (key.Length == path.Length) return true;
            char next = key[path.Length];
            return next == ':' || next == '/';
        }

        /// <summary>Sub-object paths directly below a path whose last part starts with the given type name.</summary>
        public List<string> ChildPaths(string path, string typeName)
        {
            var result = new List<string>();
            path = RealMoniker(path ?? string.Empty);
            string prefix = string.IsNullOrEmpty(path) ? string.Empty : path + "/";
            lock (_lock)
            {
                var keys = new List<string>(_values.Keys);
                keys.AddRange(_texts.Keys);
                keys.AddRange(_handleOfPath.Keys);
                foreach (var key in keys)
                {
                    if (!key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) continue;
                    string rest = key.Substring(prefix.Length);
                    int end = rest.IndexOfAny(new[] { '/', ':' });
                    string part = end < 0 ? rest : rest.Substring(0, end);
                    if (part.Length == 0) continue;
                    if (!string.IsNullOrEmpty(typeName) && !part.StartsWith(typeName + ".", StringComparison.OrdinalIgnoreCase)) continue;
                    string child = prefix + part;
                    if (!result.Contains(child)) result.Add(child);
                }
            }
            return result;
        }

        /// <summary>The native window a hosted form's own view is drawn into (0 for none).</summary>
        public long ClientWindow { get; set; }

        private static readonly string[] PlainViewCommands = { "View", "ViewTabbed", "ViewInNewTab", "OldView" };

        // A request to view an object on a page of its default view ("OpenToPage 28"), and one to view its workbook.
        private const string PageViewCommand = "OpenToPage";
        private const string WorkbookView = "Worksheet2";

        /// <summary>
        /// Takes a message sent to an engine object ("path:command args", or "command args" to the session) and answers
        /// whether the engine kept it or acted on it: a status ("AddStatus", "ClearStatuses") changes the status lines; a
        /// flowsheet draws its PFD ("CreatePFDandView") or adds the palette's object ("CreateAndView"); an object is deleted
        /// ("Delete") or renamed ("SetPSVName"); a sub-flowsheet is shown in a tab ("WPFShowNewTab"); a case forgets its
        /// assay case file and deletes it ("ResetAFAMTempFileName"); an exchanger reverts to its simple model
        /// ("EDRRevertSimple", "TransferUA"); the data bank selection changes; and a request to view an object
        /// ("View", "ViewTabbed", "OldView", "PVTView", "OpenToPage", "Worksheet2" ...) queues the form task that shows it.
        /// </summary>
        public bool ReceiveMessage(string message)
        {
            string text = message ?? string.Empty;
            if (ReceiveStatus(text)) return true;
            int colon = text.IndexOf(':');
            int space = text.IndexOf(' ');
            bool hasPath = colon >= 0 && (space < 0 || colon < space);
            string path = hasPath ? text.Substring(0, colon).TrimEnd('/') : string.Empty;
            string[] words = (hasPath ? text.Substring(colon + 1) : text).Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return false;
            string argument = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "CreatePFDandView":
                    return TakePfdCommand(path);
                case "CreateAndView":
                    return TakeCreateCommand(path, argument);
                case "Delete":
                    return DeleteObject(path);
                case "SetPSVName":
                    return argument != null && RenameObject(path, argument.Trim('"'));
                case "WPFShowNewTab":
                    return ShowFlowsheetTab(path);
                case "ResetAFAMTempFileName":
                    string assayFile = GetText(path + AssayCaseFile);
                    if (assayFile.Length > 0) File.Delete(assayFile);
                    SetText(path + AssayCaseFile, string.Empty);
                    return true;
                case "EDRRevertSimple":
                case "TransferUA":
                    return RevertToSimple(path);
                case AddDataBank:
                case RemoveDataBank:
                case RemoveDataBankLast:
                    return TakeDataBankMessage(path, words[0], argument);
            }
            return TakeViewRequest(path, words[0], argument);
        }

        // A request to view an object queues the form task that shows its view, unless it is the hosted native form's own
        // view ("ExternalView_..."), drawn into the client window while one is set.
        private bool TakeViewRequest(string path, string command, string argument)
        {
            bool plain = Array.IndexOf(PlainViewCommands, command) >= 0;
            bool named = command == WorkbookView || command.StartsWith("View", StringComparison.Ordinal) || command.EndsWith("View", StringComparison.Ordinal);
            if (!plain && !named && command != PageViewCommand) return false;
            // "View X" shows view X; a plain view command, or a page, the default view; a named one ("PVTView") that view.
            string view = argument;
            if (command == PageViewCommand || (plain && argument == null)) view = "DefaultView";
            else if (argument == null) view = command;
            if (ClientWindow != 0 && view.StartsWith("ExternalView_", StringComparison.Ordinal)) return true;
            string header = GetText(path + ":Name");
            if (header.Length == 0) header = path.Substring(path.LastIndexOf('/') + 1);
            if (header.Length == 0) header = view;
            int mode = command == "ViewTabbed" || command == "ViewInNewTab" ? HysysShellQueue.TabbedForm : HysysShellQueue.FloatingForm;
            string form = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "<form view=\"{0}\" viewable=\"{1}\" header=\"{2}\" mode=\"{3}\" screenlocation=\"{4}\" />",
                System.Security.SecurityElement.Escape(view), HandleOf(path), System.Security.SecurityElement.Escape(header), mode,
                (int)BelneLia.Visualisation.CommonShell.ScreenLocation.Floating);
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.ViewFormTask, form));
            return true;
        }

        /// <summary>Queues engine work, which the shell's timer (InvokeTask) and the engine's pump run.</summary>
        public void Enqueue(Action task)
        {
            lock (_lock) { _tasks.Enqueue(task); }
        }

        /// <summary>Runs the queued work; returns how many tasks ran.</summary>
        public int RunQueuedTasks()
        {
            int count = 0;
            while (true)
            {
                Action task;
                lock (_lock)
                {
                    if (_tasks.Count == 0) break;
                    task = _tasks.Dequeue();
                }
                task();
                count++;
            }
            return count;
        }
    }
}
