/*
 * Registers the activation dashboard's agents, messengers and economics overlay with the Unity
 * container when the module is initialized. Each interface is mapped to its concrete type with a
 * container-controlled lifetime, so every resolve from this container returns one shared instance.
 * Initialize must run before any of these interfaces is resolved.
 */
using System;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    public class ActivationDashboardModule : IModule
    {
        private readonly IUnityContainer _container;

        public ActivationDashboardModule(IUnityContainer container)
        {
            // A null container is rejected here rather than failing later inside Initialize.
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }
            _container = container;
        }

        public void Initialize()
        {
            // A single shared instance also means the agent's constructor, and so its event
            // subscription, runs once per container.
            _container.RegisterType<IDashboardPanelAgent, DashboardPanelAgent>(
               new ContainerControlledLifetimeManager());
            _container.RegisterType<IEconomicAnalysisAgent, EconomicAnalysisAgent>(
               new ContainerControlledLifetimeManager());
            _container.RegisterType<IEnergyAnalysisAgent, EnergyAnalysisAgent>(
               new ContainerControlledLifetimeManager());
            _container.RegisterType<IEdrActivationAgent, EdrActivationAgent>(
               new ContainerControlledLifetimeManager());
            _container.RegisterType<IEconomicsOverlay, EconomicsOverlay>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHostApplicationInfoMessenger, ApplicationInfoMessenger>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IEnergyAnalysisMessenger, EnergyAnalysisMessenger>(new ContainerControlledLifetimeManager());
        }
    }
}
