// Stand-in for the activation dashboard's module (BelneLia.Modules.ActivationDashboard): registers the dashboard screen under the key the shell opens it by, and the economics item of the dashboard.
using BelneLia.ActivationDashboard.EnergyAnalysis;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace BelneLia.Modules.ActivationDashboard
{
    /// <summary>The activation dashboard module: the dashboard screen and one economics item for the application.</summary>
    [Module(ModuleName = "BelneLia.ActivationDashboard")]
    public partial class ActivationDashboardModule : IModule
    {
        /// <summary>The key the shell opens the dashboard screen by.</summary>
        public const string DashboardScreenFactoryKey = "DashboardScreenFactoryKey";

        private readonly IUnityContainer _container;
        private readonly IScreenFactoryCatalog _screenFactoryCatalog;

        public ActivationDashboardModule(IUnityContainer container, IScreenFactoryCatalog screenFactoryCatalog)
        {
            _container = container;
            _screenFactoryCatalog = screenFactoryCatalog;
        }

        public void Initialize()
        {
            _container.RegisterType<IEconomicDashboardItem, EconomicDashboardItem>(new ContainerControlledLifetimeManager());
            _screenFactoryCatalog.RegisterScreenFactory(DashboardScreenFactoryKey, typeof(ActivationForm));
        }
    }
}

namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The economics item of the dashboard: its analysis, which a stop mid-run would stop, is the product's and is not part of this build.</summary>
    public partial class EconomicDashboardItem : IEconomicDashboardItem
    {
        public void StopAnalysisOnMidRun(bool stop)
        {
        }
    }
}
