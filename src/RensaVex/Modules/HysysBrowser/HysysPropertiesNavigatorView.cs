/*
 * Sets up the properties navigator pane over its view model, with the basis-manager header, the
 * properties group key, no favorites and the properties icon, and registers the browser's
 * context-menu commands for the pane.
 */
namespace RensaVex.Modules.HysysBrowser
{
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.Visualisation.CommonShell;
    using HysysShell.Images;

    public class HysysPropertiesNavigatorView : TreeNavigatorView
    {
        /// <summary>
        /// Marks this as the constructor Unity uses when building the view.
        /// </summary>
        [InjectionConstructor]
        public HysysPropertiesNavigatorView(HysysPropertiesNavigatorViewModel viewModel)
        {
            this.Header = BelneLia.RensaVex.Localization.Properties.Resources.BasisManager;
            this.Key = NavigationGroupKeys.PropertiesGroup;
            this.IsFavoritesAllowed = false;
            this.ViewModel = viewModel;
            this.SmallImage = ImageResources.PropertiesNavigator;
            this.LargeImage = ImageResources.PropertiesNavigator;
            HysysBrowserNodeContextMenu.RegisterNavPaneCommands(this);
        }
    }
}
