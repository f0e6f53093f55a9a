// Stand-in for the simulation engine's flowsheet objects (BelneLia.RensaVex.Infrastructure): the flowsheet drawn in each PFD window, and the objects added to a flowsheet by a drop or a palette button.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace BelneLia.RensaVex.Infrastructure
{
    public sealed partial class HysysEngineStore
    {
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

        // A flowsheet asked to draw its PFD draws it in the client window set then.
        private void TakePfdCommand(string path, string command)
        {
            if (command != "CreatePFDandView" || ClientWindow == 0) return;
            lock (_lock) { _flowsheetOfWindow[ClientWindow] = path; }
        }

        // A palette button asks its flowsheet to "CreateAndView" the object type whose code it selected (":Selection.400"),
        // or the code it names: the object is added to that flowsheet and its view shown.
        private bool TakeCreateCommand(string path, string[] words)
        {
            if (words[0] != "CreateAndView") return false;
            int code = words.Length == 1 ? (int)GetValue(path + ":Selection.400") : 0;
            if (words.Length == 1 ? code == 0 : !int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out code)) return false;
            string type = RensaVexUnmanagedWrapper.CControlsHelper.ObjectTypeOfCode(code);
            if (type != null) ReceiveMessage(AddObject(path, type) + ":View");
            return true;
        }

        /// <summary>
        /// Adds an object of a type to a flowsheet, as its next "UnitOpObject.N" ("StreamObject.N" for a stream type) with its
        /// InternalTypeName. The engine names it with the capitals of its type (without "Op"/"Object" at the end) and the first
        /// number from 100 that no object of the flowsheet is named with: "HeatExOpObject" gives "HE-100", then "HE-101".
        /// The shell hears of the new object (task 35 "FSOJustCreated,handle"), and the case is changed. Returns the object's path.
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
            SetText(path + ":InternalTypeName", objectType);
            SetText(path + ":Name", stem + number.ToString(CultureInfo.InvariantCulture));
            string notice = "FSOJustCreated," + HandleOf(path).ToString(CultureInfo.InvariantCulture);
            Enqueue(() => HysysShellQueue.Push(HysysShellQueue.ObjectNoticeTask, notice));
            Edited(path);
            return path;
        }
    }
}
