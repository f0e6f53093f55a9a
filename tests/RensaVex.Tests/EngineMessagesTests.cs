using System;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.PSV;
using RensaVexUnmanagedWrapper;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J18 and J38: the status lines the Messages window reads (MessagesView.UpdateStatusItems) for the statuses
    /// the shell sends the engine (HYSYSPSVCommands). The trace lines and the auxiliary-file reports go to WPF-bound
    /// code (MessagesView, HysysApplication), so they are followed through the code, not tested. The answer to a
    /// message, which the file open command reads, and the data bank lists the properties options dialog reads and
    /// changes (AspenPropertiesOptionsViewModel, a WPF object, so its calls are made here as it makes them).
    /// </summary>
    public class EngineMessagesTests
    {
        [Fact]
        public void StatusesSentToTheEngineAreTheLinesTheMessagesWindowReads()
        {
            var commands = new HYSYSPSVCommands();
            IHysysViewable manager = new HysysViewableCreator(new HysysEngineStore()).GetViewableFromMoniker(commands.Create_Tank);
            manager.SendMessage(null, commands.PSVClearStatus);

            manager.SendMessage(null, commands.PSVAddStatus("Error", 1, "PSV-100: no inlet stream"));
            manager.SendMessage(null, commands.PSVAddStatus("Not Solved", 2, "PSV-101 View"));

            Assert.Equal(new[] { "PSV-100: no inlet stream", "PSV-101 View" }, CHysysStatsuFuncs.UpdateInfoStrings(CHysysStatsuFuncs.NumOfUpdates()));
            Assert.Equal(new uint[] { 0x0000FF, 0xFF0000 }, CHysysStatsuFuncs.UpdateInfoColors(2));
            manager.SendMessage(null, commands.PSVClearStatus);
            Assert.Equal(0, CHysysStatsuFuncs.NumOfUpdates());
        }

        [Fact]
        public void EngineAnswersWhetherItTookAMessage()
        {
            var store = new HysysEngineStore();
            var session = EngineSession.StartWithNewCase(store, out IntPtr _);

            IHysysViewable flowsheet = new HysysViewableCreator(store).GetViewableFromMoniker("Document.0/FlowShtObject.1");

            Assert.False(session.SendMsgToSession("WPFHyproTechFilePicker"));
            Assert.True(session.SendMsgToSession("Document.0:OpenToPage 28"));
            Assert.True(flowsheet.SendMessage(null, "Worksheet2"));
            // A palette button's create with no type selected does nothing, and shows no form.
            Assert.False(flowsheet.SendMessage(null, ":CreateAndView"));
        }

        [Fact]
        public void DataBankPickerListsTheInstalledBanksAndKeepsTheSelectionTheDialogSends()
        {
            IHysysViewable configuration = new HysysViewableCreator(new HysysEngineStore()).GetRootViewable().GetAttachedObject("ConfigMgr.100");
            Assert.StartsWith("<array><value><text>PURE</text></value><value><text>AQUEOUS</text></value>", configuration.GetValue("APEDDBFullList.300.[]"));
            Assert.Equal(string.Empty, configuration.GetValue("APEDDBSelList.300.[]"));

            // OnApply for [] changed to [PURE, SOLIDS], then [PURE, SOLIDS] to [SOLIDS].
            configuration.SendMessage("", "AddSelAPEDDBToList PURE");
            configuration.SendMessage("", "AddSelAPEDDBToList SOLIDS");
            configuration.SendMessage("", "RmvSelAPEDDBFromList2 SOLIDS");
            configuration.SendMessage("", "RmvSelAPEDDBFromList2 PURE");
            configuration.SendMessage("", "AddSelAPEDDBToList SOLIDS");

            Assert.Equal("<array><value><text>SOLIDS</text></value></array>", configuration.GetValue("APEDDBSelList.300.[]"));
            Assert.False(configuration.SendMessage("", "AddSelAPEDDBToList NOSUCHBANK"));
        }
    }
}
