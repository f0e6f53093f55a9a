// Stand-in for the engine session's document services (BelneLia.RensaVex.Infrastructure): the client window and the case's data share, kept as given.
using BelneLia.Adb.Interfaces;

namespace BelneLia.RensaVex.Infrastructure
{
    public partial interface IHysysAppSession
    {
        /// <summary>Tells the engine which native window is the active form's client window (0 for none).</summary>
        void setClientWindow(long clientWindow);

        /// <summary>The data share (data base top) of the active case, or null with no active case.</summary>
        IAdbTop GetActiveDocAdbTop();
    }

    public partial class HysysAppSession
    {
        /// <summary>While a client window is set, the hosted form's own view request is drawn into it (no form task); 0 clears it.</summary>
        public void setClientWindow(long clientWindow) { _store.ClientWindow = clientWindow; }

        /// <summary>Each case has its own data share; what is kept on it stays with the case.</summary>
        public IAdbTop GetActiveDocAdbTop()
        {
            return _activeCase == null ? null : _activeCase.DataShare;
        }
    }

    public partial class HysysCaseInfo
    {
        private HysysDataShare _dataShare;

        /// <summary>The case's data share, made on first use.</summary>
        public HysysDataShare DataShare
        {
            get { return _dataShare ?? (_dataShare = new HysysDataShare()); }
        }
    }

    /// <summary>The data share of one case: the record that the data-share wrappers keep their values on.</summary>
    public sealed partial class HysysDataShare : IAdbTop
    {
    }
}
