using System;
using BelneLia.RensaVex.Infrastructure;
using RensaVexUnmanagedWrapper;

namespace RensaVex.Tests
{
    /// <summary>The engine session as the shell starts it, with a new case "plant.hsc" made the active one.</summary>
    internal static class EngineSession
    {
        public static HysysAppSession StartWithNewCase(HysysEngineStore store, out IntPtr caseDispatch)
        {
            var session = new HysysAppSession(store);
            session.StartHysysSession(IntPtr.Zero, string.Empty, false);
            session.NewCase("plant.hsc", HysDocFileType.SimulationCase, out caseDispatch, false);
            return session;
        }

        /// <summary>A palette button on the active case's main flowsheet: it selects the object type's code and sends ":CreateAndView".</summary>
        public static bool AddFromPalette(HysysEngineStore store, string objectType)
        {
            var main = new HysysViewableCreator(store).GetViewableFromMoniker("Document.0/FlowShtObject.1");
            main.SetRealValue(":Selection.400", CControlsHelper.ObjectTypeCode(objectType));
            return main.SendMessage(null, ":CreateAndView");
        }
    }
}
