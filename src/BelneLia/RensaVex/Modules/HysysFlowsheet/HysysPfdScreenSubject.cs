/*
 * Identifies a flowsheet screen by its path, so the shell can tell whether an open screen already
 * shows a requested flowsheet.
 */
using BelneLia.Visualisation.CommonShell;
using System.ComponentModel;

namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    // Screen subject for HysysPfdControl.
    public class HysysPfdScreenSubject : ScreenSubject
    {
        public HysysPfdScreenSubject()
        { }

        public HysysPfdScreenSubject(string flowsheetPath)
        {
            FlowsheetPath = flowsheetPath;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public string FlowsheetPath
        {
            get;
            set;
        }

        /// <summary>
        /// Matches only another HysysPfdScreenSubject with an equal path; string.Compare here is
        /// case-sensitive and treats two null paths as equal.
        /// </summary>
        public override bool SatisfiesScreenRequirements(ScreenSubject screenSubject)
        {
            HysysPfdScreenSubject hysysPfdScreenSubject = screenSubject as HysysPfdScreenSubject;

            if ((hysysPfdScreenSubject != null) && string.Compare(FlowsheetPath, hysysPfdScreenSubject.FlowsheetPath) == 0)
                return true;

            return false;
        }
    }
}
