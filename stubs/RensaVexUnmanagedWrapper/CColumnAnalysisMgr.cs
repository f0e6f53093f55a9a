// Stand-in for the engine's column-analysis bridge (RensaVexUnmanagedWrapper.CColumnAnalysisMgr): keeps the section data it is given.
using System;
using System.Collections.Generic;

namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// Passes column-analysis data (XML) for a configuration option and tray section to the engine.
    /// The data is kept per kind, option and section, shared by every instance (the callers make a new
    /// one for each call), and read back with <see cref="SectionData"/>.
    /// </summary>
    public partial class CColumnAnalysisMgr
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, string> _data = new Dictionary<string, string>(StringComparer.Ordinal);
        private static readonly Dictionary<string, int> _resets = new Dictionary<string, int>(StringComparer.Ordinal);

        public void CASetSectionDefaultData(string optionKey, string sectionKey, string xml) { Keep("Default", optionKey, sectionKey, xml); }
        public void CASetPackedSectionDefaultData(string optionKey, string sectionKey, string xml) { Keep("PackedDefault", optionKey, sectionKey, xml); }
        public void CASetSectionResultData(string optionKey, string sectionKey, string xml) { Keep("Result", optionKey, sectionKey, xml); }
        public void CASetSectionMessages(string optionKey, string sectionKey, string xml) { Keep("Messages", optionKey, sectionKey, xml); }
        public void CASetSectionBalancedDCData(string optionKey, string sectionKey, string xml) { Keep("BalancedDC", optionKey, sectionKey, xml); }

        /// <summary>Clears the engine's guard against re-entering a section's update; the reset is counted.</summary>
        public void CAResetReentranceFlag(string optionKey, string sectionKey)
        {
            lock (_lock) { int n; _resets.TryGetValue(Key("Reset", optionKey, sectionKey), out n); _resets[Key("Reset", optionKey, sectionKey)] = n + 1; }
        }

        /// <summary>How often the re-entrance guard of a section was reset.</summary>
        public static int ReentranceResets(string optionKey, string sectionKey)
        {
            lock (_lock) { int n; _resets.TryGetValue(Key("Reset", optionKey, sectionKey), out n); return n; }
        }

        /// <summary>The XML last given of a kind ("Default", "PackedDefault", "Result", "Messages", "BalancedDC"); null when none.</summary>
        public static string SectionData(string kind, string optionKey, string sectionKey)
        {
            lock (_lock) { string xml; return _data.TryGetValue(Key(kind, optionKey, sectionKey), out xml) ? xml : null; }
        }

        private static void Keep(string kind, string optionKey, string sectionKey, string xml)
        {
            lock (_lock) { _data[Key(kind, optionKey, sectionKey)] = xml; }
        }

        private static string Key(string kind, string optionKey, string sectionKey)
        {
            return kind + "\u001f" + optionKey + "\u001f" + sectionKey;
        }
    }
}
