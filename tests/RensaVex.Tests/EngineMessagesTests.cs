using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.PSV;
using RensaVexUnmanagedWrapper;
using Xunit;

namespace RensaVex.Tests
{
    /// <summary>
    /// The statuses the shell's PSV commands (HYSYSPSVCommands) send to the engine become the status
    /// lines and colours of the unmanaged wrapper's list, which the Messages window reads. The Messages window itself
    /// (MessagesView), the trace lines and the auxiliary-file reports are WPF-bound, so they are followed through the
    /// code, not tested.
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
