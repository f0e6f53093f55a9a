using System;
using BelneLia.RensaVex.Infrastructure;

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
    }
}
