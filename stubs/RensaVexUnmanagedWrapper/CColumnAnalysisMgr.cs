// Stand-in for the engine's column-analysis bridge (RensaVexUnmanagedWrapper.CColumnAnalysisMgr): the section data goes to the engine, so nothing is kept here.
namespace RensaVexUnmanagedWrapper
{
    /// <summary>
    /// Passes column-analysis data (XML) for a configuration option and tray section to the engine, and
    /// clears the engine's guard against re-entering a section's update. Both are engine work: no-ops here.
    /// </summary>
    public partial class CColumnAnalysisMgr
    {
        public void CASetSectionDefaultData(string optionKey, string sectionKey, string xml) { }
        public void CASetPackedSectionDefaultData(string optionKey, string sectionKey, string xml) { }
        public void CASetSectionResultData(string optionKey, string sectionKey, string xml) { }
        public void CASetSectionMessages(string optionKey, string sectionKey, string xml) { }
        public void CASetSectionBalancedDCData(string optionKey, string sectionKey, string xml) { }
        public void CAResetReentranceFlag(string optionKey, string sectionKey) { }
    }
}
