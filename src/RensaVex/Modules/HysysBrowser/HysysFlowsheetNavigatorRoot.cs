using BelneLia.AspenCxs;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.Visualisation.CommonShell;
using System.Collections.ObjectModel;
using System.Linq;

namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Root of the simulation tree; its top-level children depend on the selected filter (All,
	/// Object or Status).
	/// </summary>
	public class HysysFlowsheetNavigatorRoot : HysysNavigatorRoot
	{
		protected static string[] _itemChildPaths = new string[10] { "Top.appModel.FlowSheetObjects.UnitOps", "Top.appModel.FlowSheetObjects.Streams", "Top.appModel.FlowSheetObjects.Stream Analysis", "Top.appModel.FlowSheetObjects.Workbook", "Top.appModel.FlowSheetObjects.Model Analysis", "Top.appModel.FlowSheetObjects.Equipment Design", "Top.appModel.Data Tables", "Top.appModel.Strip Charts", "Top.appModel.Case Studies", "Top.appModel.Data Fits" };

		/// <summary>
		/// Object-type groups built as top-level nodes in Object view; the items from
		/// _objectOfItemChildPaths are placed beside them.
		/// </summary>
		protected static string[] _objectChildPaths = new string[16]
		{
			"Top.appModel.Vessel", "Top.appModel.Heat Transfer Equipment", "Top.appModel.Rotating Equipment", "Top.appModel.Piping Equipment", "Top.appModel.Solids Handling Operation", "Top.appModel.Reactor", "Top.appModel.Prebuilt Column", "Top.appModel.Short Cut Column", "Top.appModel.Standard Sub-Flowsheet", "Top.appModel.Logical Operation",
			"Top.appModel.Extension Object", "Top.appModel.Flowsheet", "Top.appModel.Column Sub-Flowsheet", "Top.appModel.User Unit Op", "Top.appModel.Upstream Operation", "Top.appModel.RefSys Unit Op"
		};

		/// <summary>
		/// Same as _itemChildPaths without UnitOps and Workbook, since Object view lists unit
		/// operations by type instead.
		/// </summary>
		protected static string[] _objectOfItemChildPaths = new string[8] { "Top.appModel.FlowSheetObjects.Streams", "Top.appModel.FlowSheetObjects.Stream Analysis", "Top.appModel.FlowSheetObjects.Model Analysis", "Top.appModel.FlowSheetObjects.Equipment Design", "Top.appModel.Data Tables", "Top.appModel.Strip Charts", "Top.appModel.Case Studies", "Top.appModel.Data Fits" };

		protected static string[] _statusChildPaths = new string[5] { "Top.appModel.OK", "Top.appModel.Not Solved", "Top.appModel.Warning", "Top.appModel.Under-Specified", "Top.appModel.Error" };

		public HysysFlowsheetNavigatorRoot(IUnityContainer container, IHysysApplication application, IHysysBrowserMetadataCatalog browserMetaData, HysysFlowsheetNavigatorViewModel parentViewModel)
			: base(container, application, parentViewModel)
		{
			NodeMetadata = browserMetaData.GetNodeMetadata("RootNode");
			NavigationGroupKey = NavigationGroupKeys.SimulationGroup;
		}

		/// <summary>
		/// Object view merges the type groups with the base children and sorts them all by Ordinal;
		/// Status view adds one node per status; any other filter uses the base behaviour.
		/// </summary>
		protected override void RefreshChildren(NavigatorTreeNodeCollection children)
		{
			if (((TreeNavigatorViewModel)base.ParentViewModel).SelectedFilter.Equals(Resources.Object))
			{
				NavigatorTreeNodeCollection navigatorTreeNodeCollection = new NavigatorTreeNodeCollection();
				// Base children are gathered in a separate collection so they can be merged and
				// sorted with the type groups before anything is added.
				base.RefreshChildren(navigatorTreeNodeCollection);
				Collection<HysysBrowserNode> collection = new Collection<HysysBrowserNode>();
				string[] objectChildPaths = _objectChildPaths;
				foreach (string text in objectChildPaths)
				{
					Collection<HysysObjectNode> collection2 = new Collection<HysysObjectNode>();
					string id = CxsPath.LeafId(text);
					string text2 = string.Empty;
					// The metadata id is the root id plus the path's leaf, unless the root
					// metadata asks for child-type keys, in which case it is empty.
					string text3 = NodeMetadata.NodeId + "." + id;
					BrowserNodeMetadata browserNodeMetadata = new BrowserNodeMetadata
					{
						NodeId = (NodeMetadata.UseChildTypeAsDefaultKey ? text2 : text3),
						IsBuiltIn = true
					};
					if (browserNodeMetadata != null && !browserNodeMetadata.IsHidden)
					{
						HysysObjectNode hysysObjectNode = UnityContainerExtensions.Resolve(base.UnityContainer, typeof(HysysObjectNode)) as HysysObjectNode;
						string text4 = text;
						if (!string.IsNullOrEmpty(browserNodeMetadata.RelativeDataPath))
						{
							text4 = CxsPath.CombinePaths(text4, browserNodeMetadata.RelativeDataPath);
						}
						// The node is initialized with the unmodified path; the combined path
						// built above is not passed on.
						hysysObjectNode.Initialize(this, browserNodeMetadata, text, null);
						collection2.Add(hysysObjectNode);
					}
					foreach (HysysObjectNode item in collection2.OrderBy((HysysObjectNode child) => child.NodeMetadata.Ordinal))
					{
						collection.Add(item);
					}
				}
				foreach (HysysBrowserNode item2 in navigatorTreeNodeCollection)
				{
					collection.Add(item2);
				}
				// A single sort by Ordinal sets the final order of type groups and item nodes
				// alike.
				foreach (HysysBrowserNode item3 in collection.OrderBy((HysysBrowserNode child) => child.NodeMetadata.Ordinal))
				{
					children.Add(item3);
				}
			}
			else if (((TreeNavigatorViewModel)base.ParentViewModel).SelectedFilter.Equals(Resources.Status))
			{
				string[] childPaths = GetChildPaths();
				foreach (string text5 in childPaths)
				{
					Collection<HysysStatusNode> collection3 = new Collection<HysysStatusNode>();
					string id2 = CxsPath.LeafId(text5);
					string text6 = string.Empty;
					string text7 = NodeMetadata.NodeId + "." + id2;
					BrowserNodeMetadata browserNodeMetadata2 = new BrowserNodeMetadata
					{
						NodeId = (NodeMetadata.UseChildTypeAsDefaultKey ? text6 : text7),
						IsBuiltIn = true
					};
					if (browserNodeMetadata2 != null && !browserNodeMetadata2.IsHidden)
					{
						HysysStatusNode hysysStatusNode = UnityContainerExtensions.Resolve(base.UnityContainer, typeof(HysysStatusNode)) as HysysStatusNode;
						string text8 = text5;
						if (!string.IsNullOrEmpty(browserNodeMetadata2.RelativeDataPath))
						{
							text8 = CxsPath.CombinePaths(text8, browserNodeMetadata2.RelativeDataPath);
						}
						hysysStatusNode.Initialize(this, browserNodeMetadata2, text5, null);
						collection3.Add(hysysStatusNode);
					}
					foreach (HysysStatusNode item4 in collection3.OrderBy((HysysStatusNode child) => child.NodeMetadata.Ordinal))
					{
						children.Add(item4);
					}
				}
			}
			else
			{
				base.RefreshChildren(children);
			}
		}

		/// <summary>
		/// Gives the item paths for the current filter: the reduced item list for Object, the
		/// status list for Status, and the full item list for anything else.
		/// </summary>
		protected override string[] GetChildPaths()
		{
			if (((TreeNavigatorViewModel)base.ParentViewModel).SelectedFilter.Equals(Resources.Object))
			{
				return _objectOfItemChildPaths;
			}
			if (((TreeNavigatorViewModel)base.ParentViewModel).SelectedFilter.Equals(Resources.Status))
			{
				return _statusChildPaths;
			}
			return _itemChildPaths;
		}
	}
}
