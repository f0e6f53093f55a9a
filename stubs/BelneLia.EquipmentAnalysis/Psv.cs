// Stand-in for the PSV sizing engine's fluid contract (PSVSizingEngine), the host fluid (BelneLia.EquipmentAnalysis.Properties.RensaVex) and the case data access (BelneLia.EquipmentAnalysis.Infrastructure.CxsCaseHelper).
using System.Collections.Generic;

namespace PSVSizingEngine
{
    /// <summary>A fluid whose properties the sizing reads from its host.</summary>
    public partial interface IPPPFluid
    {
    }
}

namespace BelneLia.EquipmentAnalysis.Properties.RensaVex
{
    /// <summary>The fluid at a path of the host's case.</summary>
    public partial class HysysProperties : PSVSizingEngine.IPPPFluid
    {
        public HysysProperties(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace BelneLia.EquipmentAnalysis.Infrastructure.CxsCaseHelper
{
    /// <summary>
    /// Reads and writes the case data by path and attribute. A value set is the value read back; a path
    /// never set reads null. Actions on the case are kept in order; running them needs the engine.
    /// </summary>
    public static partial class MyDataProvider
    {
        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private static readonly List<KeyValuePair<string, string>> _actions = new List<KeyValuePair<string, string>>();

        public static object BatchGet(string path, string attribute)
        {
            return BatchGet(path, attribute, null);
        }

        public static object BatchGet(string path, string attribute, object qualifier)
        {
            object value;
            return _values.TryGetValue(Key(path, attribute, qualifier), out value) ? value : null;
        }

        public static bool BatchSet(string path, string attribute, object qualifier, object value)
        {
            if (path == null)
            {
                return false;
            }
            _values[Key(path, attribute, qualifier)] = value;
            return true;
        }

        public static void InvokeAction(string path, string action, bool wait, object[] args)
        {
            _actions.Add(new KeyValuePair<string, string>(path, action));
        }

        /// <summary>The actions asked for, in order: path and action name.</summary>
        public static IList<KeyValuePair<string, string>> Actions
        {
            get { return _actions; }
        }

        public static void UpdateDataCache()
        {
        }

        private static string Key(string path, string attribute, object qualifier)
        {
            return path + "|" + attribute + "|" + (qualifier == null ? string.Empty : qualifier.ToString());
        }
    }
}
