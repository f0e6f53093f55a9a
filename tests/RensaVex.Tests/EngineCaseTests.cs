using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// What the shell reads back from the engine's case: the exchangers the EDR list gathers from the case's
    /// main flowsheet and its templates (J35); the flags the window reads before an environment switch, the SRU
    /// tools and the economics checkbox read; the dirty flag; the case's main and current flowsheet and its palette
    /// flag. The window's readers name WPF types, so these go through the session as the window calls it.
    /// </summary>
    public class EngineCaseTests
    {
        [Fact]
        public void EdrListsTheCasesExchangersThenTheTemplateThatHoldsOne()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:InternalTypeName", "HeatExOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:TaggedNameForCase", "E-100");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2:InternalTypeName", "TemplateBaseOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2/FlowSht.1:TaggedNameForCase", "TPL1");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2/FlowSht.1/UnitOpObject.1:InternalTypeName", "AirCoolerOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.3:InternalTypeName", "PumpOpObject");
            var container = new UnityContainer();
            container.RegisterInstance<IHysysAppSession>(session);
            container.RegisterInstance<IHysysViewableCreator>(new HysysViewableCreator(store));
            // The constructor registers the exchanger program's version, which is not part of this build.
            var agent = (EdrActivationAgent)RuntimeHelpers.GetUninitializedObject(typeof(EdrActivationAgent));
            typeof(EdrActivationAgent).GetField("_container", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(agent, container);

            Assert.Equal(new[] { "E-100", "TPL1" }, agent.GetExchangerNames());
        }

        [Fact]
        public void EveryCaseMaySwitchEnvironmentsUntilWrittenAndANewSruCaseBlocksTheSruTools()
        {
            string[] flags = { "Document.0:Boolean.400", "Document.0:Boolean.402", "Document.0:Boolean.403", "Document.0:Boolean.405" };
            const string notSru = "Document.0/FluidPkgMgr.300/UIFluidPkgManager.300:Enum.600";
            string file = Path.GetTempFileName();
            try
            {
                var session = EngineSession.StartWithNewCase(new HysysEngineStore(), out IntPtr _);
                Assert.All(flags, flag => Assert.Equal(1, session.GetSpecValueFromSession(flag)));
                Assert.Equal(1, session.GetSpecValueFromSession(notSru));
                session.SendSpecToSession("Document.0:Boolean.403", 0);
                Assert.Equal(0, session.GetSpecValueFromSession("Document.0:Boolean.403"));

                Assert.True(session.OpenCase(file, HysDocFileType.SimulationCase, false, out IntPtr _, false, null));
                Assert.All(flags, flag => Assert.Equal(1, session.GetSpecValueFromSession(flag)));

                session.NewCase("", HysDocFileType.SRU, out IntPtr _, false);
                Assert.Equal(0, session.GetSpecValueFromSession(notSru));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void EconomicsCanBeActivatedWhileACaseIsOpen()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            long handle = new HysysViewableCreator(store).GetRootViewable().GetAttachedObject("Document.0", false).ViewableHandle();

            Assert.Equal(handle, session.GetSpecValueFromSession("ExtraData.100"));
            session.CloseCase(0);
            Assert.Equal(0, session.GetSpecValueFromSession("ExtraData.100"));
        }

        [Fact]
        public void AChangedValueMarksTheCaseChangedUntilItIsSaved()
        {
            const string temperature = "Document.0/StreamObject.1:Temperature.0", dirty = "Document.0:Boolean.314";
            string file = Path.GetTempFileName();
            try
            {
                var session = EngineSession.StartWithNewCase(new HysysEngineStore(), out IntPtr _);
                Assert.Equal(0, session.GetSpecValueFromSession(dirty));
                session.SendSpecToSession(temperature, 25);
                Assert.Equal(1, session.GetSpecValueFromSession(dirty));

                Assert.True(session.AppSaveFromShellWithName(0, file));
                Assert.Equal(0, session.GetSpecValueFromSession(dirty));
                session.SendSpecToSession(temperature, 25);
                Assert.Equal(0, session.GetSpecValueFromSession(dirty));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TheCasesFlowsheetsAreItsMainAndItsCurrentFlowsheetUnderEitherNameWithTheirPaletteFlag()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            IHysysViewable root = new HysysViewableCreator(store).GetRootViewable();
            long main = root.GetAttachedObject("Document.0/FlowShtObject.1", false).ViewableHandle();

            // The workbook button compares the current flowsheet with Flowsht.1; the PFD header reads its tagged name.
            Assert.Equal(main, session.CurrentFlowsheetObject());
            Assert.Equal(main, root.GetAttachedObject("Document.0/Flowsht.1", false).ViewableHandle());
            Assert.Equal(main, root.GetAttachedObject("Document.0/FlowSht.301", false).ViewableHandle());
            Assert.Equal("Case (Main)", new HysysViewableCreator(store).GetViewableFromHandle(main).GetTextValue(":TaggedName"));
            session.SendSpecToSession("Document.0/FlowSht.1/Solver.400:Boolean.301", 1);
            session.ShowPalette(true);
            Assert.Equal(1, session.GetSpecValueFromSession("Document.0/Flowsht.301/Solver.400:Boolean.301"));
            Assert.Equal(1, root.GetAttachedObject("Document.0/FlowSht.301", false).GetRealValue(":Boolean.427"));

            // An operation's own FlowSht.1 is its sub-flowsheet; entered, it is the case's FlowSht.301.
            session.SendSpecTextToSession("Document.0/UnitOpObject.2/FlowSht.1:Name", "TPL1");
            session.FlowsheetSetEnvironment(root.GetAttachedObject("Document.0/UnitOpObject.2/FlowSht.1", false).ViewableHandle());
            Assert.Equal("TPL1", session.GetSpecTextValueFromSession("Document.0/Flowsht.301:Name"));
            Assert.Equal(0, session.GetSpecValueFromSession("Document.0/FlowSht.301:Boolean.427"));
            Assert.Equal("Main", session.GetSpecTextValueFromSession("Document.0/Flowsht.1:Name"));
            Assert.Equal(1, session.GetSpecValueFromSession("Document.0/FlowShtObject.1/Solver.400:Boolean.301"));
        }
    }
}
