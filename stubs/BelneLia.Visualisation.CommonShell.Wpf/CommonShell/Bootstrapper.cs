// Stand-in for the common shell's bootstrapper (BelneLia.Visualisation.CommonShell): runs Prism's Unity sequence with the shell's defaults, then shows the application's main window.
using System;
using System.Windows;
using Microsoft.Practices.Composite.UnityExtensions;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>
    /// Registers the shell services that the modules ask for (screen factory catalog, view registry) unless the
    /// derived bootstrapper registered its own first; ShowMainWindow then asks the registered IShellApplication
    /// to create and show its main window.
    /// </summary>
    public abstract partial class CommonShellBootstrapper : UnityBootstrapper
    {
        protected override void ConfigureContainer()
        {
            RegisterTypeIfMissing(typeof(IScreenFactoryCatalog), typeof(ScreenFactoryCatalog), true);
            RegisterTypeIfMissing(typeof(ICommonShellViewRegistry), typeof(CommonShellViewRegistry), true);
            base.ConfigureContainer();
        }

        /// <summary>The shell's window is created by ShowMainWindow, after the modules registered the application.</summary>
        protected override DependencyObject CreateShell()
        {
            return null;
        }

        /// <summary>Resolves the application the modules registered and has it create and show its main window.</summary>
        public virtual IShellMainWindow ShowMainWindow()
        {
            if (Container == null)
            {
                throw new InvalidOperationException("Run the bootstrapper before showing the main window.");
            }
            if (!Container.IsRegistered(typeof(IShellApplication)))
            {
                throw new InvalidOperationException("No IShellApplication is registered in the container.");
            }
            CommonShellApplication application = Container.Resolve<IShellApplication>() as CommonShellApplication;
            if (application == null)
            {
                throw new InvalidOperationException("The registered IShellApplication does not derive from CommonShellApplication.");
            }
            return application.CreateMainWindow();
        }
    }
}
