using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using Unity;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// What the shell reads back from the engine's case: the exchangers the EDR list gathers from the case's main
    /// flowsheet and its templates, named as the overlays name blocks (J35; the overlay provider's type names WPF
    /// types), the navigator's actions on a block (J25), the assay case a case file keeps (PrepareAFAMCase) and the
    /// recovery copy auto-recover keeps beside a case.
    /// </summary>
    public class EngineCaseTests
    {
        [Fact]
        public void EdrListNamesTheCasesExchangersAndTemplatesByTheirNames()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:InternalTypeName", "HeatExOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.1:Name", "E-100");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2:InternalTypeName", "TemplateBaseOpObject");
            session.SendSpecTextToSession("Document.0/UnitOpObject.2:Name", "TPL1");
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
        public void NavigatorDeletesRenamesAndOpensTheSubFlowsheetOfABlockThePaletteAdded()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            EngineSession.AddFromPalette(store, "TemplateOpObject");
            EngineSession.AddFromPalette(store, "HeatExOpObject");
            var creator = new HysysViewableCreator(store);
            IHysysViewable template = creator.GetViewableFromMoniker("Document.0/UnitOpObject.1");
            IHysysViewable exchanger = creator.GetViewableFromMoniker("Document.0/UnitOpObject.2");

            Assert.Equal(1, template.GetRealValue(":Index.4400"));
            Assert.Equal(store.HandleOf("Document.0/UnitOpObject.1/FlowSht.1"), session.FlowsheetObjectByName("T-100"));
            Assert.True(template.SendMessage("FlowSht.1", "WPFShowNewTab"));

            // The navigator's rename writes the tagged name; a name another block of the flowsheet has is not taken.
            template.SetValue(":TaggedName.0", "TPL1", ViewableReqType.TEXT, ViewableDisableBoundsCheck.CheckBounds);
            exchanger.SetValue(":TaggedName.0", "TPL1", ViewableReqType.TEXT, ViewableDisableBoundsCheck.CheckBounds);
            Assert.Equal("TPL1", template.GetTextValue("Name"));
            Assert.Equal("HE-100", exchanger.GetTextValue("Name"));

            store.SetValue("Document.0:Boolean.314", 0);
            Assert.True(template.SendMessage(null, "Delete"));
            Assert.Equal("<items><item>" + exchanger.ViewableHandle() + "</item></items>", session.CurrentCaseObjHandlesOfType("UnitOpObject"));
            Assert.Equal(0, session.FlowsheetObjectByName("T-100"));
            Assert.Equal(1, store.GetValue("Document.0:Boolean.314"));
        }

        private static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ReopenedCaseAnswersTheAssayCaseItsFileKeepsUntilTheShellHasReadIt()
        {
            string folder = TempFolder();
            string file = Path.Combine(folder, "plant.hsc");
            // A case file as a save writes it: the case's values, then the assay case the shell wrote for it.
            File.WriteAllLines(file, new[] { "/FlowShtObject.1:Name\tMain", "AFAMCase\t" + Convert.ToBase64String(Encoding.UTF8.GetBytes("<assays />")) });
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);

            session.OpenCase(file, HysDocFileType.SimulationCase, false, out IntPtr _, false, null);

            IHysysViewable document = new HysysViewableCreator(store).GetViewableFromMoniker("Document.0");
            Assert.Equal("<assays />", File.ReadAllText(document.GetTextValue(":AFAMCaseTempFileName.0")));
            Assert.True(document.SendMessage(null, ":ResetAFAMTempFileName"));
            Assert.Equal(string.Empty, document.GetTextValue(":AFAMCaseTempFileName.0"));
            Assert.Equal(0, document.GetRealValue(":Boolean.314"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RecoveryCopyOpensAsItsChangedCaseAndGoesWhenTheCaseCloses()
        {
            string folder = TempFolder();
            string file = Path.Combine(folder, "plant.hsc");
            string copy = Path.Combine(folder, "plant.recovery.hsc");
            File.WriteAllText(copy, string.Empty);
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);
            var actions = new List<string>();
            session.SetAuxFileCB((action, casePath, recoveryPath) => actions.Add((AuxFileAction)action + " " + casePath + " " + recoveryPath));

            session.OpenCase(copy, HysDocFileType.SimulationCase, false, out IntPtr _, false, null);

            Assert.Equal(new[] { "RestoreRecoveryFiles " + file + " " + copy, "CleanRecoveredFiles " + copy + " " }, actions);
            Assert.Equal(file, session.GetSpecTextValueFromSession("Document.0:FullFileName.100"));
            Assert.Equal(1, session.GetSpecValueFromSession("Document.0:Boolean.314"));
            session.CloseCase(0);
            Assert.Equal("DeleteRecoveryFiles " + file + " " + copy, actions[2]);
            Assert.False(File.Exists(copy));
            Directory.Delete(folder, true);
        }
    }
}
