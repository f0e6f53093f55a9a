// Stand-in for the engine's preferences and object lists (BelneLia.RensaVex.Infrastructure): preferences that always exist, the objects of a type below an object, a case's flowsheets and the paths that name them, and the names the engine derives from an object's name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using System.Text;

namespace BelneLia.RensaVex.Infrastructure
{
    public sealed partial class HysysEngineStore
    {
        /// <summary>The engine's preferences object; a preference is its "ExtraData.1.(name)".</summary>
        internal const string PreferencesPath = "ConfigMgr.100";

        /// <summary>The unit set in use: a position in the option list of the preferences' Enum.100 (the unit sets).</summary>
        internal const string UnitSetInUse = PreferencesPath + ":Enum.102";

        /// <summary>The full moniker of a preference.</summary>
        internal static string PreferenceMoniker(string name) { return PreferencesPath + ":ExtraData.1.(" + name + ")"; }

        // A preference always exists: one never written reads 0 / "".
        private static bool IsPreference(string fullMoniker)
        {
            return fullMoniker.StartsWith(PreferencesPath + ":ExtraData.1.(", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>An object's name: its Name, else its last path part.</summary>
        internal string NameOf(string path)
        {
            string name = GetText(path + ":Name");
            return name.Length > 0 ? name : path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>An object's type: its InternalTypeName, else the type its last path part names ("UnitOpObject.3").</summary>
        internal string TypeOf(string path)
        {
            string type = GetText(path + ":InternalTypeName");
            if (type.Length > 0) return type;
            string part = path.Substring(path.LastIndexOf('/') + 1);
            int dot = part.IndexOf('.');
            return dot < 0 ? part : part.Substring(0, dot);
        }

        /// <summary>The objects directly below a path that are of a type, by their path part or their InternalTypeName.</summary>
        internal List<string> ObjectsOfType(string path, string typeName)
        {
            var result = new List<string>();
            foreach (var child in ChildPaths(path, null))
                if (child.Substring(child.LastIndexOf('/') + 1).StartsWith(typeName + ".", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(GetText(child + ":InternalTypeName"), typeName, StringComparison.OrdinalIgnoreCase))
                    result.Add(child);
            return result;
        }

        /// <summary>The objects of a type below a path, each &lt;item name=".." value="handle"&gt; holding its own objects of that type.</summary>
        internal string OwnedItems(string path, string typeName)
        {
            var sb = new StringBuilder();
            foreach (var child in ObjectsOfType(path, typeName))
                sb.Append("<item name=\"").Append(SecurityElement.Escape(NameOf(child))).Append("\" value=\"")
                  .Append(HandleOf(child).ToString(CultureInfo.InvariantCulture)).Append("\">")
                  .Append(OwnedItems(child, typeName)).Append("</item>");
            return sb.ToString();
        }

        /// <summary>
        /// The file a case's assay case was written to when the case was opened, which the shell reads back; the case
        /// answers it until told ":ResetAFAMTempFileName", and it is not written to the case file.
        /// </summary>
        internal const string AssayCaseFile = ":AFAMCaseTempFileName.0";

        /// <summary>A case's main flowsheet object, below the case.</summary>
        internal const string MainFlowsheet = "FlowShtObject.1";

        /// <summary>The sub-flowsheet of a template or column operation, below the operation.</summary>
        internal const string SubFlowsheet = "FlowSht.1";

        /// <summary>The path of the flowsheet the shell is in (the session's current flowsheet); null while there is none.</summary>
        internal Func<string> CurrentFlowsheet { get; set; }

        /// <summary>Whether a path part is a case: the active "Document.0", the hidden "Document.999", another's "Case.N".</summary>
        internal static bool IsCasePath(string part)
        {
            return part.IndexOf(':') < 0 && (part.StartsWith("Document.", StringComparison.OrdinalIgnoreCase) || part.StartsWith("Case.", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A moniker whose path names a flowsheet right after a case, with that flowsheet's real path: a case's "FlowSht.1"
        /// (also "Flowsht.1") is its main flowsheet, the active case's "FlowSht.301" the flowsheet the shell is in. An
        /// operation's own "FlowSht.1" is its sub-flowsheet, a path of its own.
        /// </summary>
        internal string RealMoniker(string moniker)
        {
            int slash = moniker.IndexOf('/');
            if (slash < 0 || !IsCasePath(moniker.Substring(0, slash))) return moniker;
            int end = moniker.IndexOfAny(new[] { '/', ':' }, slash + 1);
            string part = end < 0 ? moniker.Substring(slash + 1) : moniker.Substring(slash + 1, end - slash - 1);
            bool active = moniker.StartsWith(HysysAppSession.ActiveDocumentPath + "/", StringComparison.Ordinal);
            string real = null;
            if (string.Equals(part, SubFlowsheet, StringComparison.OrdinalIgnoreCase))
                real = moniker.Substring(0, slash + 1) + MainFlowsheet;
            else if (active && string.Equals(part, "FlowSht.301", StringComparison.OrdinalIgnoreCase) && CurrentFlowsheet != null)
                real = CurrentFlowsheet();
            if (real == null) return moniker;
            return end < 0 ? real : real + moniker.Substring(end);
        }

        /// <summary>Where a flowsheet's objects stand: a case's main flowsheet's below the case, another's below itself.</summary>
        internal static string ObjectsPathOf(string flowsheet)
        {
            const string main = "/" + MainFlowsheet;
            return flowsheet.EndsWith(main, StringComparison.Ordinal) ? flowsheet.Substring(0, flowsheet.Length - main.Length) : flowsheet;
        }

        /// <summary>Whether an operation holds a sub-flowsheet.</summary>
        internal bool HasSubFlowsheet(string operation)
        {
            return ChildPaths(operation, null).Contains(operation + "/" + SubFlowsheet);
        }

        /// <summary>
        /// A flowsheet and the sub-flowsheets of its operations, nested, as the workbook menu reads them: each
        /// &lt;item name="tagged name" value="handle"&gt;, a case's main flowsheet "Case (Main)".
        /// </summary>
        internal string FlowsheetItems(string flowsheet)
        {
            var sb = new StringBuilder("<item name=\"").Append(SecurityElement.Escape(GetText(flowsheet + ":TaggedName")))
                .Append("\" value=\"").Append(HandleOf(flowsheet).ToString(CultureInfo.InvariantCulture)).Append("\">");
            foreach (var child in ChildPaths(ObjectsPathOf(flowsheet), null))
                if (HasSubFlowsheet(child))
                    sb.Append(FlowsheetItems(child + "/" + SubFlowsheet));
            return sb.Append("</item>").ToString();
        }

        /// <summary>The flowsheet of a name: the given one, else an operation's sub-flowsheet below it at any depth; null for none.</summary>
        internal string FindFlowsheet(string flowsheet, string name)
        {
            if (string.Equals(GetText(flowsheet + ":Name"), name, StringComparison.OrdinalIgnoreCase)) return flowsheet;
            foreach (var child in ChildPaths(ObjectsPathOf(flowsheet), null))
            {
                string found = HasSubFlowsheet(child) ? FindFlowsheet(child + "/" + SubFlowsheet, name) : null;
                if (found != null) return found;
            }
            return null;
        }

        // The names derived from an object's name where none was set, as the overlays, the exchanger list and the PFD header
        // read them: ":TaggedNameForCase" is the object's name (a sub-flowsheet without one takes its operation's), and
        // ":TaggedName" the same, a flowsheet's as "owner (name)" ("Case (Main)", "TPL1 (TPL1)"). Null for other monikers.
        private string TaggedNameOf(string fullMoniker)
        {
            int colon = fullMoniker.IndexOf(':');
            if (colon <= 0) return null;
            string path = fullMoniker.Substring(0, colon);
            string attribute = fullMoniker.Substring(colon + 1);
            if (attribute != "TaggedNameForCase" && attribute != "TaggedName") return null;
            string owner = null;
            if (path.EndsWith("/" + SubFlowsheet, StringComparison.Ordinal)) owner = NameOf(path.Substring(0, path.Length - SubFlowsheet.Length - 1));
            else if (ObjectsPathOf(path) != path) owner = "Case";
            string name = GetText(path + ":Name");
            if (name.Length == 0) name = owner ?? NameOf(path);
            return attribute == "TaggedName" && owner != null ? owner + " (" + name + ")" : name;
        }

        /// <summary>The handles of the objects of a type below a path, as &lt;items&gt;&lt;item&gt;handle&lt;/item&gt;&lt;/items&gt;.</summary>
        internal string HandleItems(string path, string typeName)
        {
            var sb = new StringBuilder("<items>");
            foreach (var child in ObjectsOfType(path, typeName))
                sb.Append("<item>").Append(HandleOf(child).ToString(CultureInfo.InvariantCulture)).Append("</item>");
            return sb.Append("</items>").ToString();
        }
    }
}
