/*
 * Builds the top of the simulation navigator tree according to the selected filter. Under the
 * Object filter it creates a built-in object node for each equipment path, merges them with the
 * base children and sorts everything by ordinal. Under Status it creates one status node per
 * status path, and any other filter defers to the base. GetChildPaths picks the static path list
 * for each filter, so both methods must agree on the filter strings.
 */
using BelneLia.AspenCxs;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.Visualisation.CommonShell;
using System.Collections.ObjectModel;
using System.Linq;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysFlowsheetNavigatorRoot : HysysNavigatorRoot
	{
		/// <summary>
		/// Returned by GetChildPaths when neither Object nor Status is selected.
		/// </summary>
		protected static string[] _itemChildPaths = new string[10] { "Top.appModel.FlowSheetObjects.UnitOps", "Top.appModel.FlowSheetObjects.Streams", "Top.appModel.FlowSheetObjects.Stream Analysis", "Top.appModel.FlowSheetObjects.Workbook", "Top.appModel.FlowSheetObjects.Model Analysis", "Top.appModel.FlowSheetObjects.Equipment Design", "Top.appModel.Data Tables", "Top.appModel.Strip Charts", "Top.appModel.Case Studies", "Top.appModel.Data Fits" };

		/// <summary>
		/// Equipment-category paths that each get their own object node under the Object filter.
		/// </summary>
		protected static string[] _objectChildPaths = new string[16]
		{
			"Top.appModel.Vessel", "Top.appModel.Heat Transfer Equipment", "Top.appModel.Rotating Equipment", "Top.appModel.Piping Equipment", "Top.appModel.Solids Handling Operation", "Top.appModel.Reactor", "Top.appModel.Prebuilt Column", "Top.appModel.Short Cut Column", "Top.appModel.Standard Sub-Flowsheet", "Top.appModel.Logical Operation",
			"Top.appModel.Extension Object", "Top.appModel.Flowsheet", "Top.appModel.Column Sub-Flowsheet", "Top.appModel.User Unit Op", "Top.appModel.Upstream Operation", "Top.appModel.RefSys Unit Op"
		};

		/// <summary>
		/// Returned by GetChildPaths under the Object filter; it omits the unit-operations and
		/// workbook entries of the default list.
		/// </summary>
		protected static string[] _objectOfItemChildPaths = new string[8] { "Top.appModel.FlowSheetObjects.Streams", "Top.appModel.FlowSheetObjects.Stream Analysis", "Top.appModel.FlowSheetObjects.Model Analysis", "Top.appModel.FlowSheetObjects.Equipment Design", "Top.appModel.Data Tables", "Top.appModel.Strip Charts", "Top.appModel.Case Studies", "Top.appModel.Data Fits" };

		/// <summary>
		/// Returned by GetChildPaths under Status; each path becomes one status node.
		/// </summary>
		protected static string[] _statusChildPaths = new string[5] { "Top.appModel.OK", "Top.appModel.Not Solved", "Top.appModel.Warning", "Top.appModel.Under-Specified", "Top.appModel.Error" };

		public HysysFlowsheetNavigatorRoot(IUnityContainer container, IHysysApplication application, IHysysBrowserMetadataCatalog browserMetaData, HysysFlowsheetNavigatorViewModel parentViewModel)
			: base(container, application, parentViewModel)
		{
			// Metadata looked up under the "RootNode" key supplies the NodeId and
			// UseChildTypeAsDefaultKey used when building child keys.
			NodeMetadata = browserMetaData.GetNodeMetadata("RootNode");
			NavigationGroupKey = NavigationGroupKeys.SimulationGroup;
		}

		protected override void RefreshChildren(NavigatorTreeNodeCollection children)
		{
			if (((TreeNavigatorViewModel)base.ParentViewModel).SelectedFilter.Equals(Resources.Object))
			{
				// The base children go into a separate collection first so they can be merged and
				// re-sorted with the object nodes.
				NavigatorTreeNodeCollection baseChildren = new NavigatorTreeNodeCollection();
				base.RefreshChildren(baseChildren);
				Collection<HysysBrowserNode> mergedNodes = new Collection<HysysBrowserNode>();
				string[] objectChildPaths = _objectChildPaths;
				foreach (string childPath in objectChildPaths)
				{
					Collection<HysysObjectNode> objectNodes = new Collection<HysysObjectNode>();
					string id = CxsPath.LeafId(childPath);
					string typeKey = string.Empty;
					// The key is the root's NodeId, a dot and the leaf id of the path. When
					// UseChildTypeAsDefaultKey is set, the empty typeKey is used instead, giving
					// every child an empty NodeId.
					string leafKey = NodeMetadata.NodeId + "." + id;
					BrowserNodeMetadata browserNodeMetadata = new BrowserNodeMetadata
					{
						NodeId = (NodeMetadata.UseChildTypeAsDefaultKey ? typeKey : leafKey),
						IsBuiltIn = true
					};
					if (browserNodeMetadata != null && !browserNodeMetadata.IsHidden)
					{
						HysysObjectNode hysysObjectNode = UnityContainerExtensions.Resolve(base.UnityContainer, typeof(HysysObjectNode)) as HysysObjectNode;
						string combinedPath = childPath;
						if (!string.IsNullOrEmpty(browserNodeMetadata.RelativeDataPath))
						{
							combinedPath = CxsPath.CombinePaths(combinedPath, browserNodeMetadata.RelativeDataPath);
						}
						// Each node is initialized with this root as parent, the raw child path
						// and no prefetch data.
						hysysObjectNode.Initialize(this, browserNodeMetadata, childPath, null);
						objectNodes.Add(hysysObjectNode);
					}
					// Each per-path collection holds at most one node, so this ordering just moves
					// it into the merged list.
					foreach (HysysObjectNode item in objectNodes.OrderBy((HysysObjectNode child) => child.NodeMetadata.Ordinal))
					{
						mergedNodes.Add(item);
					}
				}
				foreach (HysysBrowserNode baseNode in baseChildren)
				{
					mergedNodes.Add(baseNode);
				}
				// OrderBy is stable, so nodes with equal ordinals keep their order: object nodes
				// in array order, then base children.
				foreach (HysysBrowserNode node in mergedNodes.OrderBy((HysysBrowserNode child) => child.NodeMetadata.Ordinal))
				{
					children.Add(node);
				}
			}
			else if (((TreeNavigatorViewModel)base.ParentViewModel).SelectedFilter.Equals(Resources.Status))
			{
				// Nodes are added in the order of the status list, since each per-path sort covers
				// a single node.
				string[] childPaths = GetChildPaths();
				foreach (string childPath in childPaths)
				{
					Collection<HysysStatusNode> statusNodes = new Collection<HysysStatusNode>();
					string id = CxsPath.LeafId(childPath);
					string typeKey = string.Empty;
					string leafKey = NodeMetadata.NodeId + "." + id;
					BrowserNodeMetadata browserNodeMetadata = new BrowserNodeMetadata
					{
						NodeId = (NodeMetadata.UseChildTypeAsDefaultKey ? typeKey : leafKey),
						IsBuiltIn = true
					};
					if (browserNodeMetadata != null && !browserNodeMetadata.IsHidden)
					{
						HysysStatusNode hysysStatusNode = UnityContainerExtensions.Resolve(base.UnityContainer, typeof(HysysStatusNode)) as HysysStatusNode;
						string combinedPath = childPath;
						if (!string.IsNullOrEmpty(browserNodeMetadata.RelativeDataPath))
						{
							combinedPath = CxsPath.CombinePaths(combinedPath, browserNodeMetadata.RelativeDataPath);
						}
						hysysStatusNode.Initialize(this, browserNodeMetadata, childPath, null);
						statusNodes.Add(hysysStatusNode);
					}
					foreach (HysysStatusNode statusNode in statusNodes.OrderBy((HysysStatusNode child) => child.NodeMetadata.Ordinal))
					{
						children.Add(statusNode);
					}
				}
			}
			else
			{
				base.RefreshChildren(children);
			}
		}

		/// <summary>
		/// Filters are compared against the same localized resources as in RefreshChildren; an
		/// unmatched filter gets the default item list.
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
