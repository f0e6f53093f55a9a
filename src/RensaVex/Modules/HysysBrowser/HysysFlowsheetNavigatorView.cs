/*
 * Sets up the navigator pane for the simulation group: it assigns the localized header, group key,
 * icons and view model, disallows favorites, and registers the node context-menu commands on
 * itself.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using HysysShell.Images;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysFlowsheetNavigatorView : TreeNavigatorView
	{
		[InjectionConstructor]
		public HysysFlowsheetNavigatorView(HysysFlowsheetNavigatorViewModel viewModel)
		{
			base.Header = BelneLia.RensaVex.Localization.Properties.Resources.Simulation;
			base.Key = NavigationGroupKeys.SimulationGroup;
			base.IsFavoritesAllowed = false;
			base.ViewModel = viewModel;
			base.SmallImage = ImageResources.FlowsheetNavigator;
			base.LargeImage = ImageResources.FlowsheetNavigator;
			// Bindings must live on this view because the menu items use it as their command
			// target.
			HysysBrowserNodeContextMenu.RegisterNavPaneCommands(this);
		}
	}
}
