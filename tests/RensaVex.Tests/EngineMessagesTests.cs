using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.PSV;
using RensaVexUnmanagedWrapper;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// J18 and J38: the status lines the Messages window reads (MessagesView.UpdateStatusItems) for the statuses
    /// the shell sends the engine (HYSYSPSVCommands). The trace lines and the auxiliary-file reports go to WPF-bound
    /// code (MessagesView, HysysApplication), so they are followed through the code, not tested.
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
    }
}
