// Stand-in for the HTML help integration module (BelneLia.HtmlHelp.HelpIntegration): makes the help helper available in the container.
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace BelneLia.HtmlHelp.HelpIntegration
{
    /// <summary>Registers one help helper for the application as IHtmlHelpHelper.</summary>
    public partial class HtmlHelpIntegrationModule : IModule
    {
        private readonly IUnityContainer _container;

        public HtmlHelpIntegrationModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<IHtmlHelpHelper, HtmlHelpHelper>(new ContainerControlledLifetimeManager());
        }
    }
}
