// Stand-in for the exchanger design product's module (Belnelia.ExchangerDesign.Infrastructure): registers the factory of its views and the browser screen, each showing which view of which exchanger it is.
using System;
using System.Windows;
using System.Windows.Controls;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace Belnelia.ExchangerDesign.Infrastructure
{
    /// <summary>The exchanger design module: one view factory for the application and the screen its views open in.</summary>
    [Module(ModuleName = "Belnelia.ExchangerDesign")]
    public partial class ExchangerDesignModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IScreenFactoryCatalog _screenFactoryCatalog;

        public ExchangerDesignModule(IUnityContainer container, IScreenFactoryCatalog screenFactoryCatalog)
        {
            _container = container;
            _screenFactoryCatalog = screenFactoryCatalog;
        }

        public void Initialize()
        {
            _container.RegisterType<IExchangerDesignFactory, ExchangerDesignFactory>(new ContainerControlledLifetimeManager());
            _screenFactoryCatalog.RegisterScreenFactory(EDRScreenFactoryKeys.EDRBrowserFactoryKey, typeof(ExchangerDesignScreen));
        }
    }

    /// <summary>Makes the views of the exchanger design program for the exchanger named by its moniker.</summary>
    public partial class ExchangerDesignFactory : IExchangerDesignFactory
    {
        public FrameworkElement CreateUserControl(string view, string type, string moniker, bool run)
        {
            return new ExchangerDesignControl(view, type, moniker, run);
        }

        public ScreenSubject CreateScreenSubject(string title, string view, string type, string name, string moniker, bool run)
        {
            return new ExchangerDesignScreenSubject { Title = title, View = view, ExchangerType = type, Moniker = moniker, Run = run };
        }
    }

    /// <summary>
    /// One view (browser, console, progress) of the exchanger design program for one exchanger: it shows which view,
    /// model type and exchanger it is. The program's own forms and its calculation are not part of this build.
    /// </summary>
    public partial class ExchangerDesignControl : UserControl
    {
        public ExchangerDesignControl(string view, string type, string moniker, bool run)
        {
            Content = new TextBlock { Text = string.Format("{0} {1}: {2}", type, view, moniker), Margin = new Thickness(8) };
        }

        /// <summary>Whether the progress view lets the user size interactively.</summary>
        public bool IsInteractiveSizing { get; set; }
    }

    /// <summary>What an exchanger design screen shows: one view of one exchanger.</summary>
    public partial class ExchangerDesignScreenSubject : ScreenSubject
    {
        public string View { get; set; }

        public string ExchangerType { get; set; }

        public string Moniker { get; set; }

        public bool Run { get; set; }

        /// <summary>The same view of the same exchanger is the same screen.</summary>
        public override bool SatisfiesScreenRequirements(ScreenSubject screenSubject)
        {
            ExchangerDesignScreenSubject other = screenSubject as ExchangerDesignScreenSubject;
            return other != null && string.Equals(other.View, View, StringComparison.Ordinal) && string.Equals(other.Moniker, Moniker, StringComparison.Ordinal);
        }
    }

    /// <summary>The screen of an exchanger design view: shows the factory's view for its subject.</summary>
    public partial class ExchangerDesignScreen : ScreenContentControl
    {
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);
            ExchangerDesignScreenSubject subject = ScreenSubject as ExchangerDesignScreenSubject;
            if (subject != null)
            {
                Content = container.Resolve<IExchangerDesignFactory>().CreateUserControl(subject.View, subject.ExchangerType, subject.Moniker, subject.Run);
            }
        }
    }
}
