// Stand-in for the engine's viewable objects (BelneLia.RensaVex.Infrastructure): an object path in the engine store, read and written through monikers.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>What a GetValue/SetValue call asks the engine for.</summary>
    public enum ViewableReqType
    {
        VALUE = 0,
        TEXT = 1,
        String = 2,
        RValue = 3,
        Label = 4,
        OPT_GET = 5,
        OPT_SET = 6,
        ProposedValue = 7,
        InputCommand = 8,
    }

    /// <summary>Whether a SetValue call checks the value's bounds.</summary>
    public enum ViewableDisableBoundsCheck
    {
        Check = 0,
        CheckBounds = 1,
    }

    /// <summary>An engine object that the shell can read, write and send messages to.</summary>
    public partial interface IHysysViewable
    {
        long ViewableHandle();
        IHysysViewable GetAttachedObject(string moniker);
        IHysysViewable GetAttachedObject(string moniker, bool create);
        string GetTextValue(string moniker);
        double GetRealValue(string moniker);
        void SetTextValue(string moniker, string value);
        void SetRealValue(string moniker, double value);
        string GetValue(string moniker, ViewableReqType reqType = ViewableReqType.VALUE, string p1 = null, string p2 = null, string p3 = null, string p4 = null, string p5 = null, bool p6 = false);
        void SetValue(string moniker, string value, ViewableReqType reqType = ViewableReqType.VALUE, ViewableDisableBoundsCheck boundsCheck = ViewableDisableBoundsCheck.Check, string p1 = null, string p2 = null, string p3 = null, string p4 = null);
        bool SendMessage(string moniker, string message);
        bool SendSyncMessage(string moniker, string message);
        string GetOwnedObjects(string typeName);
        string GetOptListByMoniker(string moniker, string filter, ViewableReqType reqType);
        string GetCurrentUnitByMonikerType(string moniker);
        double ConvertUnit(string quantity, double value, string targetUnit, string sourceUnit);
        string GetLabelMonikerTextValues(string moniker, string filter);
        void DeleteViewable();
    }

    /// <summary>Hands out the engine's viewables.</summary>
    public partial interface IHysysViewableCreator
    {
        IHysysViewable GetRootViewable();
        IHysysViewable GetViewableFromHandle(long handle);
        IHysysViewable GetViewableFromMoniker(string moniker);
    }

    /// <summary>
    /// A viewable over the engine store: its path plus a moniker names one value. Values set here are
    /// the values read back here, through the session and through the variables.
    /// </summary>
    public partial class HysysViewable : IHysysViewable
    {
        private readonly HysysEngineStore _store;
        private readonly string _path;

        public HysysViewable(HysysEngineStore store, string path)
        {
            _store = store ?? HysysEngineStore.Shared;
            _path = path ?? string.Empty;
        }

        public long ViewableHandle() { return _store.HandleOf(_path); }

        public IHysysViewable GetAttachedObject(string moniker) { return GetAttachedObject(moniker, false); }

        public IHysysViewable GetAttachedObject(string moniker, bool create)
        {
            return new HysysViewable(_store, HysysEngineStore.JoinPath(_path, moniker));
        }

        public string GetTextValue(string moniker) { return _store.GetText(HysysEngineStore.Combine(_path, moniker)); }

        public double GetRealValue(string moniker) { return _store.GetValue(HysysEngineStore.Combine(_path, moniker)); }

        public void SetTextValue(string moniker, string value) { _store.WriteText(HysysEngineStore.Combine(_path, moniker), value); }

        public void SetRealValue(string moniker, double value) { _store.WriteValue(HysysEngineStore.Combine(_path, moniker), value); }

        /// <summary>The value asked for; a proposed value is the value, an enum's with its option list (HysysEngineStore.ProposedValue).</summary>
        public string GetValue(string moniker, ViewableReqType reqType = ViewableReqType.VALUE, string p1 = null, string p2 = null, string p3 = null, string p4 = null, string p5 = null, bool p6 = false)
        {
            string key = HysysEngineStore.Combine(_path, moniker);
            return reqType == ViewableReqType.ProposedValue ? _store.ProposedValue(key) : _store.GetText(key + Suffix(reqType));
        }

        public void SetValue(string moniker, string value, ViewableReqType reqType = ViewableReqType.VALUE, ViewableDisableBoundsCheck boundsCheck = ViewableDisableBoundsCheck.Check, string p1 = null, string p2 = null, string p3 = null, string p4 = null)
        {
            string key = HysysEngineStore.Combine(_path, moniker);
            if (reqType == ViewableReqType.InputCommand)
            {
                _store.ReceiveMessage(key + " " + value);
                return;
            }
            _store.WriteText(key + Suffix(reqType), value);
        }

        // The option list (RValue, OPT_GET, OPT_SET) of a variable is kept apart from its value; a proposed value set is its value.
        private static string Suffix(ViewableReqType reqType)
        {
            switch (reqType)
            {
                case ViewableReqType.RValue:
                case ViewableReqType.OPT_SET:
                case ViewableReqType.OPT_GET:
                    return HysysEngineStore.OptionList;
                case ViewableReqType.Label:
                    return "#label";
                default:
                    return string.Empty;
            }
        }

        /// <summary>Sends the message to the object (a view request shows its form); whether the engine kept it or acted on it.</summary>
        public bool SendMessage(string moniker, string message)
        {
            string target = string.IsNullOrEmpty(moniker) ? _path : HysysEngineStore.JoinPath(_path, moniker);
            // A message that starts with ':' is relative to the object (":CreateAndView").
            return _store.ReceiveMessage(message.StartsWith(":", StringComparison.Ordinal) ? target + message : target + ":" + message);
        }

        public bool SendSyncMessage(string moniker, string message) { return SendMessage(moniker, message); }

        /// <summary>The sub-objects of the given type below this one, as &lt;items&gt;&lt;item name=".." value="handle"&gt;(its own sub-objects of the type)&lt;/item&gt;&lt;/items&gt;.</summary>
        public string GetOwnedObjects(string typeName)
        {
            // A case's main flowsheet answers its flowsheets, itself first.
            if (typeName == "FlowShtObject" && HysysEngineStore.ObjectsPathOf(_path) != _path)
                return "<items>" + _store.FlowsheetItems(_path) + "</items>";
            return "<items>" + _store.OwnedItems(_path, typeName) + "</items>";
        }

        /// <summary>The variable's option list, whatever the request type.</summary>
        public string GetOptListByMoniker(string moniker, string filter, ViewableReqType reqType)
        {
            return _store.GetText(HysysEngineStore.Combine(_path, moniker) + HysysEngineStore.OptionList);
        }

        /// <summary>
        /// The unit a quantity type (":Area", ":HeatFlow") is shown in by the unit set in use (ConfigMgr.100:Enum.102, a
        /// position in the option list of its Enum.100), as &lt;Unit&gt;&lt;Name&gt;unit&lt;/Name&gt;&lt;Format&gt;format&lt;/Format&gt;&lt;/Unit&gt;;
        /// "" for a type or set the engine holds no unit for.
        /// </summary>
        public string GetCurrentUnitByMonikerType(string moniker)
        {
            string[] sets = _store.GetText(HysysEngineStore.PreferencesPath + ":Enum.100" + Suffix(ViewableReqType.OPT_GET)).Split('\n');
            int inUse = (int)_store.GetValue(HysysEngineStore.UnitSetInUse);
            Dictionary<string, string[]> units;
            string[] unit;
            if (inUse < 0 || inUse >= sets.Length || !SetUnits.TryGetValue(sets[inUse], out units)) return string.Empty;
            if (!units.TryGetValue((moniker ?? string.Empty).TrimStart(':'), out unit)) return string.Empty;
            return new XElement("Unit", new XElement("Name", unit[0]), new XElement("Format", unit[1])).ToString(SaveOptions.DisableFormatting);
        }

        // Each unit set's unit of a quantity type, with the format its values are shown in.
        private static readonly Dictionary<string, Dictionary<string, string[]>> SetUnits = new Dictionary<string, Dictionary<string, string[]>>
        {
            { "SI", new Dictionary<string, string[]> { { "Area", new[] { "m2", "%.3f" } }, { "HeatFlow", new[] { "W/m2", "%.4e" } } } },
            { "Field", new Dictionary<string, string[]> { { "Area", new[] { "ft2", "%.3f" } }, { "HeatFlow", new[] { "Btu/hr-ft2", "%.4e" } } } },
            { "EuroSI", new Dictionary<string, string[]> { { "Area", new[] { "m2", "%.3f" } }, { "HeatFlow", new[] { "kJ/h-m2", "%.4e" } } } },
        };

        /// <summary>
        /// A value in its own unit is passed through; an area (quantity "41") or heat flux ("6") is converted
        /// between the units of its table by their factors; other conversions are engine work (0).
        /// </summary>
        public double ConvertUnit(string quantity, double value, string targetUnit, string sourceUnit)
        {
            if (string.Equals(targetUnit, sourceUnit, StringComparison.OrdinalIgnoreCase)) return value;
            Dictionary<string, double> factors;
            double source, target;
            if (UnitFactors.TryGetValue(quantity ?? string.Empty, out factors) && factors.TryGetValue(sourceUnit ?? string.Empty, out source)
                && factors.TryGetValue(targetUnit ?? string.Empty, out target)) return value * source / target;
            return 0;
        }

        // Each unit's size in the SI unit of its quantity: area in m2, heat flux in W/m2.
        private static readonly Dictionary<string, Dictionary<string, double>> UnitFactors = new Dictionary<string, Dictionary<string, double>>
        {
            { "41", new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
                { { "m2", 1 }, { "cm2", 1e-4 }, { "mm2", 1e-6 }, { "ft2", 0.09290304 }, { "in2", 6.4516e-4 }, { "yd2", 0.83612736 } } },
            { "6", new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
                { { "W/m2", 1 }, { "kW/m2", 1000 }, { "kJ/h-m2", 1000.0 / 3600 }, { "kJ/s-m2", 1000 }, { "kcal/h-m2", 1.163 }, { "Btu/hr-ft2", 3.154590745 }, { "Btu/h-ft2", 3.154590745 } } },
        };

        /// <summary>The labels the engine keeps for an array moniker (what was set with ViewableReqType.Label), as the engine gives them.</summary>
        public string GetLabelMonikerTextValues(string moniker, string filter)
        {
            return _store.GetText(HysysEngineStore.Combine(_path, moniker) + Suffix(ViewableReqType.Label));
        }

        /// <summary>Deletes the object: the engine no longer holds any of its values or its sub-objects'.</summary>
        public void DeleteViewable()
        {
            _store.ClearPath(_path);
        }

        public override string ToString() { return _path; }
    }

    /// <summary>Hands out viewables over the shared engine store; a handle names the same object path it was given for.</summary>
    public partial class HysysViewableCreator : IHysysViewableCreator
    {
        private readonly HysysEngineStore _store;

        public HysysViewableCreator() : this(HysysEngineStore.Shared) { }

        public HysysViewableCreator(HysysEngineStore store) { _store = store ?? HysysEngineStore.Shared; }

        public IHysysViewable GetRootViewable() { return new HysysViewable(_store, string.Empty); }

        /// <summary>The viewable a handle was given for, or null for a handle the engine never gave out.</summary>
        public IHysysViewable GetViewableFromHandle(long handle)
        {
            string path = _store.PathOf(handle);
            return path == null ? null : new HysysViewable(_store, path);
        }

        public IHysysViewable GetViewableFromMoniker(string moniker) { return new HysysViewable(_store, moniker); }
    }
}
