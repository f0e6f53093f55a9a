// Stand-in for members of the dashboard's contracts (BelneLia.ActivationDashboard.Infrastructure.Contracts) that the application calls: the energy agent's reload flag and the exchanger-design installation parameters.
namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    public partial interface IEnergyAnalysisAgent
    {
        /// <summary>True while a case is being reloaded.</summary>
        bool IsReloading { get; set; }
    }

    /// <summary>
    /// The exchanger-design installation as the host sees it. The exchanger-design component is not installed with the
    /// stand-in, so it reports not installed and no installation folder.
    /// </summary>
    public partial class EDRActivationParams : IEDRActivationParams
    {
        public bool IsExchangerComponentInstalled { get { return false; } }

        public void SetBjacVersion(string version)
        {
        }

        public string BJacTop()
        {
            return string.Empty;
        }
    }
}
