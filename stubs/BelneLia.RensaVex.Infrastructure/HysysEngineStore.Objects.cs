// Stand-in for the simulation engine's flowsheet objects (BelneLia.RensaVex.Infrastructure): the flowsheet drawn in each PFD window with its PFD colour schemes, the objects added to a flowsheet by a drop, a palette button or a type name (with the sub-flowsheet or model options of their type), deleted and renamed, and an exchanger's rigorous model and its revert.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BelneLia.RensaVex.Infrastructure
{
    public sealed partial class HysysEngineStore
    {
        /// <summary>Where a variable's option list is kept: after its moniker.</summary>
        internal const string OptionList = "#opt";

        private readonly Dictionary<long, string> _flowsheetOfWindow = new Dictionary<long, string>();

        /// <summary>The flowsheet drawn in a PFD window (asked to "CreatePFDandView" while that window was the client window); null for none.</summary>
        public string FlowsheetShownIn(long window)
        {
            lock (_lock)
            {
                string path;
                return _flowsheetOfWindow.TryGetValue(window, out path) ? path : null;
            }
        }

        // A flowsheet asked to draw its PFD draws it in the client window set then; with none set it draws nothing.
        private bool TakePfdCommand(string path)
        {
            if (ClientWindow == 0) return false;
            lock (_lock) { _flowsheetOfWindow[ClientWindow] = path; }
            return true;
        }

        // A palette button asks its flowsheet to "CreateAndView" the object type whose code it selected (":Selection.400"),
        // or the code or type name it names ("CreateAndView TraySizingUtilityObject"; "Stream" is the material stream): the
        // object is added where the message is sent and its view shown. With no type selected, nothing.
        private bool TakeCreateCommand(string path, string argument)
        {
            int code;
            string type = argument;
            if (argument == null) type = RensaVexUnmanagedWrapper.CControlsHelper.ObjectTypeOfCode((int)GetValue(path + ":Selection.400"));
            else if (int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out code)) type = RensaVexUnmanagedWrapper.CControlsHelper.ObjectTypeOfCode(code);
            else if (argument == "Stream") type = "MaterialStreamObject";
            if (type == null) return false;
            ReceiveMessage(AddObject(path, type) + ":View");
            return true;
        }

        /// <summary>A flowsheet's PFD colour scheme in use, below the flowsheet; its option list is the engine's colour schemes, one line of a case file.</summary>
        private const string ColourScheme = "/PFDMgr.400:Selection.201";

        // The engine's PFD colour schemes.
        private static readonly string[] ColourSchemes = { "Default", "Temperature", "Pressure" };

        /// <summary>What a new flowsheet's PFD manager holds, keyed after the flowsheet's path: the engine's colour schemes, the first in use.</summary>
        internal static Dictionary<string, string> PfdManagerValues()
        {
            return new Dictionary<string, string> { { ColourScheme, "0" }, { ColourScheme + OptionList, string.Join(";", ColourSchemes) } };
        }

        // The operations that hold a sub-flowsheet, with its FlowsheetType: the template and the columns the palettes add.
        private static readonly Dictionary<string, string> SubFlowsheetTypes = new Dictionary<string, string>
        {
            { "TemplateOpObject", "Template" },
            { "ColumnOpObject", "Column" },
            { "DistillationObject", "Column" },
            { "ReboiledAbsorberObject", "Column" },
            { "RefluxedAbsorberObject", "Column" },
            { "ThreePhaseObject", "Column" },
            { "LiqLiqExtractorObject", "Column" },
            { "RateBasedColObject", "Column" },
            { "FractOpObject", "Column" },
        };

        // The model option of each exchanger type: its moniker, the option a new one takes, the option list (the first option
        // the rigorous model an EDR import selects, the second the simple end point a revert selects), and its rigorous flag.
        private static readonly Dictionary<string, string[]> ModelOptions = new Dictionary<string, string[]>
        {
            { "HeatExOpObject", new[] { "ExchPerf.500:Enum.305", "2", "<OptList><Option value=\"4\">Rigorous Shell and Tube</Option>"
                + "<Option value=\"1\">Simple End Point</Option><Option value=\"2\">Simple Weighted</Option>"
                + "<Option value=\"3\">Simple Steady State Rating</Option><Option value=\"0\">Dynamic Rating</Option></OptList>", "ExchPerf.500:Boolean.306" } },
            { "PlateOpObject", new[] { "ExchPerf.500:Enum.305", "2", "<OptList><Option value=\"3\">Rigorous Plate</Option>"
                + "<Option value=\"1\">Simple End Point</Option><Option value=\"2\">Simple Weighted</Option></OptList>", "ExchPerf.500:Boolean.306" } },
            { "AirCoolerOpObject", new[] { ":Enum.500", "0", "<OptList><Option value=\"2\">Rigorous Air Cooled</Option>"
                + "<Option value=\"0\">Simple End Point</Option><Option value=\"1\">Steady State Rating</Option></OptList>", ":Boolean.506" } },
        };

        // The exchanger whose model option (part 0) or rigorous flag (part 3) a full moniker names, with its model options; null for none.
        private string[] ExchangerModel(string fullMoniker, int part, out string exchanger)
        {
            foreach (var pair in ModelOptions)
            {
                string suffix = pair.Value[part].StartsWith(":", StringComparison.Ordinal) ? pair.Value[part] : "/" + pair.Value[part];
                exchanger = fullMoniker.EndsWith(suffix, StringComparison.OrdinalIgnoreCase) ? fullMoniker.Substring(0, fullMoniker.Length - suffix.Length) : null;
                if (exchanger != null && TypeOf(exchanger) == pair.Key) return pair.Value;
            }
            exchanger = null;
            return null;
        }

        // The option values of an exchanger's model list, the rigorous model's first; none while it holds no list.
        private List<string> ModelValues(string exchanger, string[] model)
        {
            string options = GetText(Combine(exchanger, model[0]) + OptionList);
            if (!options.StartsWith("<OptList", StringComparison.Ordinal)) return new List<string>();
            return XElement.Parse(options).Elements("Option").Select(option => (string)option.Attribute("value")).ToList();
        }

        // Whether an exchanger's model is its rigorous one.
        private bool IsRigorousModel(string exchanger, string[] model)
        {
            List<string> values = ModelValues(exchanger, model);
            return values.Count > 0 && values[0] == GetText(Combine(exchanger, model[0]));
        }

        // An exchanger's rigorous flag reads 1 while its model is the rigorous one, else 0; null for another moniker.
        private string RigorousFlag(string fullMoniker)
        {
            string exchanger;
            string[] model = ExchangerModel(fullMoniker, 3, out exchanger);
            return model == null ? null : IsRigorousModel(exchanger, model) ? "1" : "0";
        }

        // "EDRRevertSimple" returns an exchanger on its rigorous model to its simple end point, as the shell writes a value; a
        // simple model stays. "TransferUA" does so for the exchanger it is sent to or a part of. Whether there is an exchanger
        // with model options.
        private bool RevertToSimple(string path)
        {
            string[] model;
            while (!ModelOptions.ContainsKey(TypeOf(path)) && path.LastIndexOf('/') > 0) path = path.Substring(0, path.LastIndexOf('/'));
            if (!ModelOptions.TryGetValue(TypeOf(path), out model)) return false;
            if (IsRigorousModel(path, model)) WriteText(Combine(path, model[0]), ModelValues(path, model)[1]);
            return true;
        }

        /// <summary>
        /// Adds an object of a type to a flowsheet, as its next "UnitOpObject.N" ("StreamObject.N" for a stream type) with its
        /// InternalTypeName. The engine names it with the capitals of its type (without "Op"/"Object" at the end) and the first
        /// number from 100 that no object of the flowsheet is named with: "HeatExOpObject" gives "HE-100", then "HE-101".
        /// It can be deleted and renamed (":Index.4400" reads 1); a template or column holds its sub-flowsheet, named as it
        /// is, with its PFD manager (PfdManagerValues), and an exchanger its model option list and option. The shell hears of
        /// the new object (task 35 "FSOJustCreated,handle"), and the case is changed. Returns the object's path.
        /// </summary>
        public string AddObject(string flowsheetPath, string objectType)
        {
            flowsheetPath = ObjectsPathOf(flowsheetPath);
            string kind = objectType.EndsWith("StreamObject", StringComparison.Ordinal) ? "StreamObject" : "UnitOpObject";
            string stem = string.Concat(Regex.Replace(objectType, "(Op)?Object$", string.Empty).Where(char.IsUpper)) + "-";
            List<string> children = ChildPaths(flowsheetPath, null);
            List<string> names = children.Select(child => GetText(child + ":Name")).ToList();
            int number = 100;
            while (names.Contains(stem + number.ToString(CultureInfo.InvariantCulture))) number++;
            int index = 1;
            while (children.Contains(flowsheetPath + "/" + kind + "." + index.ToString(CultureInfo.InvariantCulture))) index++;
            string path = flowsheetPath + "/" + kind + "." + index.ToString(CultureInfo.InvariantCulture);
            string name = stem + number.ToString(CultureInfo.InvariantCulture);
            SetText(path + ":InternalTypeName", objectType);
            SetText(path + ":Name", name);
            SetValue(path + ":Index.4400", 1);
            string flowsheetType;
            if (SubFlowsheetTypes.TryGetValue(objectType, out flowsheetType))
            {
                SetText(path + "/" + SubFlowsheet + ":Name", name);
                SetText(path + "/" + SubFlowsheet + ":FlowsheetType", flowsheetType);
                foreach (var pair in PfdManagerValues()) SetText(path + "/" + SubFlowsheet + pair.Key, pair.Value);
            }
            string[] model;
            if (ModelOptions.TryGetValue(objectType, out model))
            {
                SetText(Combine(path, model[0]) + OptionList, model[2]);
                SetText(Combine(path, model[0]), model[1]);
            }
            string notice = "FSOJustCreated," + HandleOf(path).ToString(CultureInfo.InvariantCulture);
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.ObjectNoticeTask, notice));
            Edited(path);
            return path;
        }

        /// <summary>
        /// The proposed value of a variable (ViewableReqType.ProposedValue): its value; a variable with an option list
        /// answers &lt;value&gt;&lt;enum&gt;value&lt;/enum&gt;&lt;text&gt;its option's label&lt;/text&gt;&lt;OptList&gt;...&lt;/OptList&gt;&lt;/value&gt;.
        /// An exchanger on a simple model proposes its simple models alone (its list without the rigorous first option).
        /// </summary>
        internal string ProposedValue(string fullMoniker)
        {
            string value = GetText(fullMoniker);
            string options = GetText(fullMoniker + OptionList);
            if (!options.StartsWith("<OptList", StringComparison.Ordinal)) return value;
            string exchanger;
            string[] model = ExchangerModel(fullMoniker, 0, out exchanger);
            if (model != null && !IsRigorousModel(exchanger, model))
            {
                XElement simple = XElement.Parse(options);
                simple.Elements("Option").First().Remove();
                options = simple.ToString(SaveOptions.DisableFormatting);
            }
            XElement chosen = XElement.Parse(options).Elements("Option").FirstOrDefault(option => (string)option.Attribute("value") == value);
            return "<value><enum>" + SecurityElement.Escape(value) + "</enum><text>" + SecurityElement.Escape(chosen == null ? string.Empty : chosen.Value)
                + "</text>" + options + "</value>";
        }

        // Deletes an object of a case: the engine no longer holds it, its values or its sub-objects', the shell hears of the
        // removal (task 35 "FSOJustRemoved,type,name") and the case is changed. A path that holds nothing is not deleted.
        private bool DeleteObject(string path)
        {
            if (path.IndexOf('/') < 0 || Snapshot(path).Count == 0) return false;
            string notice = "FSOJustRemoved," + TypeOf(path) + "," + NameOf(path);
            ClearPath(path);
            lock (_lock)
            {
                foreach (var key in new List<string>(_handleOfPath.Keys))
                {
                    if (!IsUnder(key, path)) continue;
                    _pathOfHandle.Remove(_handleOfPath[key]);
                    _handleOfPath.Remove(key);
                }
            }
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.ObjectNoticeTask, notice));
            Edited(path);
            return true;
        }

        /// <summary>
        /// Renames an object (":TaggedName.0" written, "SetPSVName" sent): a name that no other object beside it has is
        /// taken, the shell hears of it (task 35 "FSOJustRenamed,type,old,new") and the case is changed. Whether it was taken.
        /// </summary>
        internal bool RenameObject(string path, string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            string oldName = NameOf(path);
            if (name == oldName) return true;
            string parent = path.Substring(0, Math.Max(path.LastIndexOf('/'), 0));
            foreach (var other in ChildPaths(parent, null))
                if (other != path && NameOf(other) == name) return false;
            SetText(path + ":Name", name);
            string notice = "FSOJustRenamed," + TypeOf(path) + "," + oldName + "," + name;
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.ObjectNoticeTask, notice));
            Edited(path);
            return true;
        }

        // A sub-flowsheet asked to "WPFShowNewTab" is shown in a new tab of its own (task 8 "Flowsheet name").
        private bool ShowFlowsheetTab(string flowsheet)
        {
            string name = GetText(flowsheet + ":Name");
            if (name.Length == 0) return false;
            string tab = "Flowsheet " + name;
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.FlowsheetTabTask, tab));
            return true;
        }
    }
}
