namespace RensaVex.Modules.HysysBrowser
{
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.RensaVex.Localization.Properties;
    using BelneLia.Visualisation.CommonShell;
    using HysysShell.Images;
    using Microsoft.Practices.Unity;

    /// <summary>
    /// Navigation pane view for the properties group; it hosts the properties tree and registers
    /// the shared node context-menu commands.
    /// </summary>
    public class HysysPropertiesNavigatorView : TreeNavigatorView
    {
        [InjectionConstructor]
        public HysysPropertiesNavigatorView(HysysPropertiesNavigatorViewModel viewModel)
        {
            this.Header = Resources.BasisManager;
            this.Key = NavigationGroupKeys.PropertiesGroup;
            this.IsFavoritesAllowed = false;
            this.ViewModel = viewModel;
            this.SmallImage = ImageResources.PropertiesNavigator;
            this.LargeImage = ImageResources.PropertiesNavigator;
            HysysBrowserNodeContextMenu.RegisterNavPaneCommands(this);
        }
    }
}
