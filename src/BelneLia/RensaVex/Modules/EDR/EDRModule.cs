/*
 * Registers one shared exchanger design provider with the container when the module initializes.
 * The provider looks up an attached viewable object by key and returns an unmanaged application
 * pointer for that object's viewable handle.
 */
using System;
using Microsoft.Practices.Composite.Modularity;
using BelneLia.RensaVex.Infrastructure;
using Belnelia.ExchangerDesign.Infrastructure;

namespace BelneLia.RensaVex.Modules.EDR
{
    public class ExchangerDesignProvider : IExchangerDesignProvider
    {
        private IUnityContainer _container;
        public ExchangerDesignProvider(IUnityContainer container)
        {
            if (container == null)
                throw new ArgumentNullException("container");
            _container = container;
        }

        public IntPtr GetATVInterface(string objectType, string objectKey)
        {
            var edrActivationHelper = new RensaVexUnmanagedWrapper.EDRActivationHelper();
            var hysysRoot =_container.Resolve<IHysysViewableCreator>();
            // Looks up the object by objectKey under the root viewable returned by the
            // container-resolved creator.
            var hysysobject = hysysRoot.GetRootViewable().GetAttachedObject(objectKey, false);
            if (hysysobject == null)
            {
                // IntPtr.Zero tells the caller that no attached object matches the key.
                return IntPtr.Zero;
            }
            return edrActivationHelper.GetAppPtr(hysysobject.ViewableHandle());
        }

        public string CompatibleExchangerVersionString
        {
            get { return SystemEnvironment.CompatibleExchangerVersionString; }
        }
    }
    public class EDRModule : IModule
    {
        private readonly IUnityContainer _container;
        public EDRModule(IUnityContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");
            _container = container;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager makes every resolve of the interface return the
            // same provider instance.
            _container.RegisterType<IExchangerDesignProvider, ExchangerDesignProvider>(new ContainerControlledLifetimeManager());
        }
    }
}
