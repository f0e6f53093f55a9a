/*
 * Owns a flowsheet root node, signals a children change whenever the active document changes, and
 * forces a full tree rebuild on filter switches involving Object or Status.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization.Properties;
using System;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysFlowsheetNavigatorViewModel : HysysNavigatorViewModel
	{
		public HysysFlowsheetNavigatorViewModel(IUnityContainer container, IHysysApplication application, IHysysBrowserMetadataCatalog browserMetaData)
			: base(container, application, browserMetaData)
		{
			base.RootNode = new HysysFlowsheetNavigatorRoot(container, application, browserMetaData, this);
			application.ActiveDocumentChanged += application_ActiveDocumentChanged;
		}

		private void application_ActiveDocumentChanged(object sender, EventArgs e)
		{
			OnPropertyChanged("Children");
		}

		protected override void OnSelectedFilterChanged(string oldValue, string newValue)
		{
			// Rebuilds when moving to Object or Status, or from either back to All: the old root
			// is deleted and unloaded before the base handles the change, then Children is raised.
			// For example, Status to Object rebuilds, while All to some other filter only runs the
			// base.
			if (SelectedFilter == Resources.Object || SelectedFilter == Resources.Status || ((oldValue == Resources.Object || oldValue == Resources.Status) && SelectedFilter == Resources.FilterAll))
			{
				base.RootNode.Deleted();
				base.RootNode.Unload();
				base.OnSelectedFilterChanged(oldValue, newValue);
				OnPropertyChanged("Children");
			}
			else
			{
				base.OnSelectedFilterChanged(oldValue, newValue);
			}
		}

		protected override ViewFilterChangedEventArgs CreateViewFilterChangedEventArgs(ViewsFilterOption oldOption, ViewsFilterOption newOption)
		{
			return new ViewFilterChangedEventArgs(NavigationGroupKeys.SimulationGroup, oldOption, newOption);
		}

		/// <summary>
		/// Left empty, so no node is selected by default.
		/// </summary>
		public override void SelectDefaultNode()
		{
		}
	}
}
