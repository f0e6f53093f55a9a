// Stand-in for the PSV sizing engine's fluid contract (PSVSizingEngine), the host fluid (BelneLia.EquipmentAnalysis.Properties.RensaVex) and the case data access (BelneLia.EquipmentAnalysis.Infrastructure.CxsCaseHelper), which also reads the host's current case.
using System;
using System.Collections.Generic;
using System.Globalization;
using BelneLia.AspenCxs;
using BelneLia.RensaVex.Infrastructure;
using CommonServiceLocator;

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
        }
    }
}

namespace BelneLia.EquipmentAnalysis.Infrastructure.CxsCaseHelper
{
    /// <summary>
    /// Reads and writes the case data by path and attribute. A value set is the value read back; a path
    /// never set reads the case the host registered as its current one (through the service locator), else
    /// null. A message sent to an object goes to the engine's viewable of that object.
    /// </summary>
    public static partial class MyDataProvider
    {
        private const string SetPSVName = "SetPSVName";

        private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static object BatchGet(string path, string attribute)
        {
            return BatchGet(path, attribute, null);
        }

        public static object BatchGet(string path, string attribute, object qualifier)
        {
            object value;
            if (_values.TryGetValue(Key(path, attribute, qualifier), out value))
            {
                return value;
            }
            return ServiceLocator.IsLocationProviderSet ? ServiceLocator.Current.GetInstance<CxsCase>().BatchGet(path, attribute) : null;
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

        /// <summary>
        /// "SendMessage" passes its first argument to the engine's viewable of the object at the path. A
        /// SetPSVName "name" message renames the object: its "Name Change Succeeded" flag reads whether the
        /// engine took the message, and once it did, its id and system name read the new name. Other actions
        /// are the sizing engine's, which is not part of this build.
        /// </summary>
        public static void InvokeAction(string path, string action, bool wait, object[] args)
        {
            if (action != "SendMessage" || args == null || args.Length == 0)
            {
                return;
            }
            string message = Convert.ToString(args[0], CultureInfo.InvariantCulture);
            bool taken = new HysysViewableCreator().GetViewableFromMoniker(path).SendMessage(null, message);
            if (message.StartsWith(SetPSVName + " ", StringComparison.Ordinal))
            {
                _values[Key(path + ".Name Change Succeeded", "value", null)] = taken;
                if (taken)
                {
                    string name = message.Substring(SetPSVName.Length + 1).Trim('"');
                    _values[Key(path, "id", null)] = name;
                    _values[Key(path + ".System Name", "value", null)] = name;
                }
            }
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
