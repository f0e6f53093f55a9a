// Stand-in for the engine session's case contents (BelneLia.RensaVex.Infrastructure): configuration, what the engine holds from its start, what a case reads until written, a new case's main flowsheet, sizing, and the case's objects under the case data library's paths.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace BelneLia.RensaVex.Infrastructure
{
    public partial class HysysAppSession
    {
        // The trace lines the messages pane keeps unless the TraceLength preference is set.
        private const double DefaultTraceLength = 1000;

        // The unit sets a case's values can be shown in, as the tooltip options name them; the first is in use until the shell picks one.
        private static readonly string[] UnitSets = { "SI", "Field", "EuroSI" };

        // The status flags the shell reads before it switches environments, non-zero while the switch may go ahead:
        // leave Basis (400), leave Oil (402), leave Flowsheet (403), enter Equipment Analysis (405). A case reads 1 until written.
        private static readonly string[] SwitchFlags = { ":Boolean.400", ":Boolean.402", ":Boolean.403", ":Boolean.405" };

        // The session's costing scenario: the active case's handle, 0 with no case open.
        private const string CostingScenario = ":ExtraData.100";

        private HysysCaseInfo _currentFlowsheetCase;

        /// <summary>A configuration value by name: the preference of that name, else 0 (TraceLength: DefaultTraceLength lines).</summary>
        public double GetConfigData(string name)
        {
            double value;
            if (_store.TryGetValue(HysysEngineStore.PreferenceMoniker(name), out value)) return value;
            return name == "TraceLength" ? DefaultTraceLength : 0;
        }

        /// <summary>A configuration text by name: the preference of that name, else "".</summary>
        public string GetConfigString(string name) { return _store.GetText(HysysEngineStore.PreferenceMoniker(name)); }

        // What the engine holds from its start: the unit-set list (the option list of ConfigMgr.100:Enum.100), the set
        // in use (its Enum.102), the speed slider at 5 and auto-recover's interval at 5 minutes, where the shell reads and writes them.
        private void SetEngineDefaults()
        {
            var preferences = new HysysViewable(_store, HysysEngineStore.PreferencesPath);
            if (preferences.GetOptListByMoniker("Enum.100", null, ViewableReqType.OPT_GET).Length == 0)
                preferences.SetValue("Enum.100", string.Join("\n", UnitSets), ViewableReqType.OPT_SET);
            if (!_store.HasValue(HysysEngineStore.UnitSetInUse)) _store.SetValue(HysysEngineStore.UnitSetInUse, 0);
            if (!_store.HasValue(":PerformanceSlider.101")) _store.SetValue(":PerformanceSlider.101", 5);
            double minutes;
            if (!_store.TryGetValue(HysysEngineStore.PreferenceMoniker("TimeBetweenSaves"), out minutes))
                _store.SetValue(HysysEngineStore.PreferenceMoniker("TimeBetweenSaves"), 5);
        }

        // A new case holds its main flowsheet (with its PFD manager) and its fluid package manager, which says whether it is an
        // SRU case (Enum.600 0) or not (1).
        private static Dictionary<string, string> NewCaseValues(HysDocFileType fileType)
        {
            var values = new Dictionary<string, string>
            {
                { "/" + HysysEngineStore.MainFlowsheet + ":Name", "Main" },
                { "/" + HysysEngineStore.MainFlowsheet + ":FlowsheetType", "Flowsheet" },
                { "/FluidPkgMgr.300/UIFluidPkgManager.300:Enum.600", fileType == HysDocFileType.SRU ? "0" : "1" },
            };
            foreach (var pair in HysysEngineStore.PfdManagerValues()) values.Add("/" + HysysEngineStore.MainFlowsheet + pair.Key, pair.Value);
            return values;
        }

        // What a case file holds: the case's values but its dirty flag and the file its assay case was read from.
        private Dictionary<string, string> CaseFileValues(string docPath)
        {
            var values = _store.Snapshot(docPath);
            values.Remove(HysysEngineStore.DirtyFlag);
            values.Remove(HysysEngineStore.AssayCaseFile);
            return values;
        }

        /// <summary>The flowsheet the shell last entered in the active case, else the case's main flowsheet; 0 when it has none.</summary>
        public long CurrentFlowsheetObject()
        {
            if (_currentFlowsheet != 0 && _currentFlowsheetCase == _activeCase) return _currentFlowsheet;
            string main = ActiveDocumentPath + "/" + HysysEngineStore.MainFlowsheet;
            return _activeCase != null && _store.HasValue(main + ":Name") ? _store.HandleOf(main) : 0;
        }

        public void FlowsheetSetEnvironment(long flowsheetHandle)
        {
            _currentFlowsheet = flowsheetHandle;
            _currentFlowsheetCase = _activeCase;
        }

        // "Document.0:StartSizing <files>" starts economics on the active case: its Boolean.200 reads 1.
        private bool ReceiveCaseMessage(string message)
        {
            const string startSizing = ActiveDocumentPath + ":StartSizing";
            if (_activeCase == null || message == null || !(message == startSizing || message.StartsWith(startSizing + " ", StringComparison.Ordinal))) return false;
            _store.SetValue(ActiveDocumentPath + ":Boolean.200", 1);
            return true;
        }

        // The case data library's paths over a case's objects: "Top.appModel.FlowSheetObjects" is the main flowsheet,
        // its "UnitOps" and "Streams" list the flowsheet's operations (types ending in "OpObject") and streams (ending in
        // "StreamObject") by name, and an operation's "UnitOps" and "Streams" (a column's after "My SubFlowsheet") list
        // its sub-flowsheet's.
        private const string CxsFlowsheets = "Top.appModel.FlowSheetObjects";
        private static readonly string[] CxsFolders = { "UnitOps", "Streams" };

        // Where a data path leads in a case: the object it names, or the flowsheet and the folder of it that it lists.
        private sealed class CxsPlace
        {
            public string Object;
            public string Flowsheet;
            public string Folder;
        }

        // Null for a data path that leads nowhere in the case.
        private CxsPlace FindCxsPlace(string casePath, string cxsPath)
        {
            if (cxsPath != CxsFlowsheets && !cxsPath.StartsWith(CxsFlowsheets + ".", StringComparison.Ordinal)) return null;
            var place = new CxsPlace { Flowsheet = casePath };
            foreach (string part in cxsPath.Substring(CxsFlowsheets.Length).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (place.Folder != null)
                {
                    place.Object = FolderObjects(place.Flowsheet, place.Folder).FirstOrDefault(o => _store.NameOf(o) == part);
                    place.Folder = null;
                    if (place.Object == null) return null;
                }
                else if (Array.IndexOf(CxsFolders, part) >= 0)
                {
                    if (place.Object != null) place.Flowsheet = place.Object + "/" + HysysEngineStore.SubFlowsheet;
                    place.Object = null;
                    place.Folder = part;
                }
                else if (part != "My SubFlowsheet" || place.Object == null)
                {
                    return null;
                }
            }
            return place;
        }

        private List<string> FolderObjects(string flowsheet, string folder)
        {
            // By type name, or by the object's own (last) path part for an operation whose type name does not say so ("DistillationObject").
            string suffix = folder == "Streams" ? "StreamObject" : "OpObject";
            string kind = folder == "Streams" ? "/StreamObject." : "/UnitOpObject.";
            return _store.ChildPaths(flowsheet, null).Where(o => _store.TypeOf(o).EndsWith(suffix, StringComparison.OrdinalIgnoreCase) || o.Substring(o.LastIndexOf('/')).StartsWith(kind, StringComparison.Ordinal)).ToList();
        }

        // The ids of what is directly under a place: a folder's objects by name, a flowsheet's folders.
        private string[] CxsChildIds(CxsPlace place)
        {
            if (place.Folder != null) return FolderObjects(place.Flowsheet, place.Folder).Select(_store.NameOf).ToArray();
            return place.Object == null ? CxsFolders.ToArray() : new string[0];
        }

        internal string[] CxsChildPaths(HysysCaseInfo info, string cxsPath)
        {
            var place = FindCxsPlace(PathOfCase(info), cxsPath);
            return place == null ? null : CxsChildIds(place).Select(id => cxsPath + "." + id).ToArray();
        }

        // "type" is the object's type name, "model" and "status" its Model and Status texts, "child_ids" the ids under
        // the path; "PlantViewXMLContent" of "Top.appModel" the case's flowsheets as the plant view reads them.
        internal object CxsValue(HysysCaseInfo info, string cxsPath, string attribute)
        {
            string casePath = PathOfCase(info);
            if (cxsPath == "Top.appModel" && attribute == "PlantViewXMLContent")
                return new XElement("PlantView", PlantFlowsheet(_store.GetText(casePath + "/" + HysysEngineStore.MainFlowsheet + ":Name"), casePath)).ToString(SaveOptions.DisableFormatting);
            var place = FindCxsPlace(casePath, cxsPath);
            if (place == null) return null;
            if (attribute == "child_ids") return CxsChildIds(place);
            if (place.Object == null) return null;
            switch (attribute)
            {
                case "type": return _store.TypeOf(place.Object);
                case "model": return _store.GetText(place.Object + ":Model");
                case "status": return _store.GetText(place.Object + ":Status");
                default: return null;
            }
        }

        // A flowsheet's operations (Block) and streams (Stream), an operation's sub-flowsheet inside it.
        private XElement PlantFlowsheet(string name, string flowsheet)
        {
            var element = new XElement("Flowsheet", new XAttribute("name", name));
            foreach (string folder in CxsFolders)
            {
                foreach (string item in FolderObjects(flowsheet, folder))
                {
                    var child = new XElement(folder == "Streams" ? "Stream" : "Block", new XAttribute("name", _store.NameOf(item)), new XAttribute("type", _store.TypeOf(item)));
                    var sub = PlantFlowsheet(_store.NameOf(item), item + "/" + HysysEngineStore.SubFlowsheet);
                    if (sub.HasElements) child.Add(sub);
                    element.Add(child);
                }
            }
            return element;
        }

        /// <summary>"GetViewable": the engine handle of the object at the data path.</summary>
        internal object CxsAction(HysysCaseInfo info, string cxsPath, string action)
        {
            var place = action == "GetViewable" ? FindCxsPlace(PathOfCase(info), cxsPath) : null;
            return place == null || place.Object == null ? null : (object)_store.HandleOf(place.Object);
        }

        /// <summary>
        /// The engine moniker of the active case's object that a data path names ("Document.0/UnitOpObject.1"), the
        /// rest of the path after a colon; "" when it names none.
        /// </summary>
        public string GetMonikerFromCxsPath(string cxsPath)
        {
            string[] parts = (cxsPath ?? string.Empty).Split('.');
            for (int count = parts.Length; count > 0 && _activeCase != null; count--)
            {
                var place = FindCxsPlace(ActiveDocumentPath, string.Join(".", parts, 0, count));
                if (place != null && place.Object != null)
                    return count == parts.Length ? place.Object : place.Object + ":" + string.Join(".", parts, count, parts.Length - count);
            }
            return string.Empty;
        }
    }

    public partial class HysysCaseInfo
    {
        /// <summary>The case's objects directly under a data path; null for a path that leads nowhere in the case.</summary>
        public string[] GetChildPaths(string path) { return Session == null ? null : Session.CxsChildPaths(this, path); }

        /// <summary>An attribute of the case at a data path; null when the case holds none.</summary>
        public object GetValue(string path, string attribute) { return Session == null ? null : Session.CxsValue(this, path, attribute); }

        /// <summary>An action at a data path ("GetViewable"); null when none runs.</summary>
        public object InvokeAction(string path, string action) { return Session == null ? null : Session.CxsAction(this, path, action); }
    }
}
