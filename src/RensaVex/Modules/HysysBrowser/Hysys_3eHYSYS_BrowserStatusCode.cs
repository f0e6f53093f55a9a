/*
 * Builds the Status view of the browser tree. Under the Status filter, the properties navigator
 * root shows one status node per status folder. Each status node lists the flowsheet objects whose
 * status string equals its own Text. To find them, a status node walks ten top-level folders,
 * recursing into template and column sub-flowsheets, and caches the flattened path list on the
 * root navigator's view model. It then batch-reads each cached path's status. Watches on status
 * and child ids attach change handlers so the node can react to updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BelneLia.AspenCxs;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysBrowser;
using BelneLia.Visualisation.CommonShell;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysPropertiesNavigatorRoot : HysysNavigatorRoot
	{
		/// <summary>
		/// Basis and reaction folders, returned as root children under any filter other than
		/// Status.
		/// </summary>
		protected static string[] _itemChildPaths = new string[] { "Top.appModel.Basis.Component Lists", "Top.appModel.Basis.Fluid Packages", "Top.appModel.Basis.Oil Manager", "Top.appModel.FlowSheetObjects.Reactions", "Top.appModel.Basis.Component Maps", "Top.appModel.Basis.User Properties" };
		/// <summary>
		/// The three status folders; under the Status filter each becomes one
		/// HysysPropertiesStatusNode.
		/// </summary>
		protected static string[] _statusChildPaths = new string[] { "Top.appModel.OK", "Top.appModel.Warning", "Top.appModel.Error" };

		public HysysPropertiesNavigatorRoot(IUnityContainer container, IHysysApplication application, IHysysBrowserMetadataCatalog browserMetaData, HysysPropertiesNavigatorViewModel parentViewModel)
			: base(container, application, parentViewModel)
		{
			// The root's metadata comes from the catalog entry keyed "PropertiesRootNode", and the
			// status child ids below are built from its NodeId.
			NodeMetadata = browserMetaData.GetNodeMetadata("PropertiesRootNode");
			NavigationGroupKey = NavigationGroupKeys.PropertiesGroup;
		}

		protected override void RefreshChildren(NavigatorTreeNodeCollection children)
		{
			// The filter is compared with the localized Status resource string, so this branch
			// follows the current UI language.
			if (ParentViewModel.SelectedFilter.Equals(BelneLia.RensaVex.Localization.Properties.Resources.Status))
			{
				var childPaths = GetChildPaths();
				if (null != childPaths && childPaths.Length > 0)
				{
					foreach (var path in childPaths)
					{
						var newChildren = new Collection<HysysPropertiesStatusNode>();
						var id = CxsPath.LeafId(path);


						string nodeIdNoId = string.Empty;
						// Each status child gets fresh built-in metadata. Its NodeId is the root
						// NodeId plus "." plus the path's leaf id, or empty when
						// UseChildTypeAsDefaultKey is set.
						string nodeIdWithId = NodeMetadata.NodeId + "." + id;
						BrowserNodeMetadata metadata = new BrowserNodeMetadata
						{
							NodeId = NodeMetadata.UseChildTypeAsDefaultKey ? nodeIdNoId : nodeIdWithId,
							IsBuiltIn = true
						};

						if (null != metadata && !metadata.IsHidden)
						{
							// Status nodes are resolved from the Unity container rather than
							// constructed directly.
							var newChild = UnityContainer.Resolve(typeof(HysysPropertiesStatusNode)) as HysysPropertiesStatusNode;

							var subPath = path;
							if (!string.IsNullOrEmpty(metadata.RelativeDataPath))
							{
								subPath = CxsPath.CombinePaths(subPath, metadata.RelativeDataPath);
							}

							newChild.Initialize(this, metadata, path, null);
							newChildren.Add(newChild);
						}

						foreach (var child in newChildren.OrderBy(child => child.NodeMetadata.Ordinal))
						{
							children.Add(child);
						}
					}
					// Returns once the status children are added; base.RefreshChildren runs only
					// for other filters.
					return;
				}
			}
			else
			{
				base.RefreshChildren(children);
			}
		}

		/// <summary>
		/// The selected filter picks which static list is returned, and RefreshChildren depends on
		/// this for its Status branch.
		/// </summary>
		protected override string[] GetChildPaths()
		{
			if (ParentViewModel.SelectedFilter.Equals(BelneLia.RensaVex.Localization.Properties.Resources.Status))
			{
				return _statusChildPaths;
			}

			return _itemChildPaths;
		}
	}

	/// <summary>
	/// Node for status messages
	/// </summary>
	public class HysysStatusNode : HysysBrowserNode
	{
		public HysysStatusNode(IUnityContainer container)
			: base(container)
		{
			NavigationGroupKey = NavigationGroupKeys.SimulationGroup;
		}

		public override void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath, CxsBatchRequestData prefetchData)
		{
			base.Initialize(parent, metadata, dataPath, prefetchData);
			// The status code is derived from Text, which is read after base initialization has
			// run.
			StatusCode = StatusStringToCode(Text);
			UpdateImage();
		}

		public override bool HasScreenToShow()
		{
			// Status nodes open no screen of their own.
			return false;
		}

		protected override void SetupStatus()
		{
			// One watch covers the "status" attribute of every root folder. Values is read once
			// before the ValuesChanged handler is attached.
			_statusWatch = Provider.CreateWatch();
			foreach (string path in rootPaths)
			{
				_statusWatch.AddWatch(path, "status");
			}
			object[] values = _statusWatch.Values;
			_statusWatch.ValuesChanged += _statusWatch_ValuesChanged;

			// Child ids are watched only when the node can have children, matching the guards at
			// the start of GetChildPaths.
			if (!NodeMetadata.IsLeafResolved && !NodeMetadata.IgnoreChildPaths)
			{
				_childWatch = Provider.CreateWatch();
				foreach (string path in rootPaths)
				{
					_childWatch.AddWatch(path, "child_ids");
				}
				values = _childWatch.Values;
				_childWatch.ValuesChanged += _childWatch_ValuesChanged;
			}
		}

		protected override string[] GetChildPaths()
		{
			if (null == NodeMetadata || NodeMetadata.IgnoreChildPaths || NodeMetadata.IsLeafResolved)
			{
				return null;
			}

			IHysysDocument doc = DocumentResolved;
			if (null == doc)
			{
				return null;
			}

			// The flattened path list is built once and stored on the root navigator's view model.
			// Sibling status nodes under that root reuse it while it is non-empty.
			if (getRootNode().ParentViewModel.CurrentNodePaths == null || getRootNode().ParentViewModel.CurrentNodePaths.Length == 0)
			{
				List<string> tempList = new List<string>();
				foreach (var t in rootPaths)
				{
					List<string> tempResult = GetChildPaths(t);
					tempList.AddRange(tempResult);
				}
				getRootNode().ParentViewModel.CurrentNodePaths = tempList.ToArray();
			}
			string[] CurrentNodepaths = getRootNode().ParentViewModel.CurrentNodePaths;

			if (null == CurrentNodepaths || CurrentNodepaths.Length == 0)
			{
				return null;
			}

			// One batch request fetches the status of every cached path. The loop pairs values[i]
			// with CurrentNodepaths[i], so it relies on results coming back in request order.
			CxsBatchRequestData requestData = new CxsBatchRequestData();
			foreach (string s in CurrentNodepaths)
			{
				requestData.AddRequest(s, "status");
			}
			var values = doc.Case.BatchGet(requestData);
			List<string> paths = new List<string>();
			for (var i = 0; i < values.Length; i++)
			{
				var statusArray = CxsConverter.ValueToStringArray(values[i]);
				// Only the first status string counts; a path is kept when that string equals this
				// node's Text.
				if (statusArray != null && isSameStatus(statusArray[0]))
				{
					paths.Add(CurrentNodepaths[i]);
				}
			}
			return paths.ToArray();
		}

		/// <summary>
		/// The ten top-level folders that are searched for objects and watched for status and child
		/// id changes.
		/// </summary>
		protected static string[] rootPaths = new string[]
		{
			"Top.appModel.FlowSheetObjects.UnitOps",
			"Top.appModel.FlowSheetObjects.Streams",
			"Top.appModel.FlowSheetObjects.Stream Analysis",
			"Top.appModel.FlowSheetObjects.Model Analysis",
			"Top.appModel.FlowSheetObjects.Equipment Design",
			"Top.appModel.Data Tables",
			"Top.appModel.Strip Charts",
			"Top.appModel.Case Studies",
			"Top.appModel.Data Fits",
			"Top.appModel.Economics"
		};

		/// <summary>
		/// Returns the raw "type" value of one path, or null when there is no document or no batch
		/// result.
		/// </summary>
		private object GetNodeType(string Nodepath)
		{
			IHysysDocument doc = DocumentResolved;
			if (null == doc)
			{
				return null;
			}

			CxsBatchRequestData requestData = new CxsBatchRequestData();
			requestData.AddRequest(Nodepath, "type");
			var values = doc.Case.BatchGet(requestData);
			if (values == null)
			{
				return null;
			}
			return values[0];
		}

		/// <summary>
		/// Walks a folder depth first. Objects inside a TemplateOpObject (under ".UnitOps") or a
		/// column type (under ".My SubFlowsheet.UnitOps") are added before the object's own path;
		/// for example, a template child yields its inner unit op paths, then its own. An empty
		/// path, no document or null child ids gives an empty list.
		/// </summary>
		public List<string> GetChildPaths(string path)
		{
			if (path.Length == 0)
			{
				return new List<string>();
			}

			IHysysDocument doc = DocumentResolved;
			if (null == doc)
			{
				return new List<string>();
			}

			CxsBatchRequestData requestData = new CxsBatchRequestData();
			requestData.AddRequest(path, "child_ids");

			var values = doc.Case.BatchGet(requestData);

			List<string> Result = new List<string>();

			var paths = CxsConverter.ValueToStringArray(values[0]);
			if (paths == null)
			{
				return new List<string>();
			}
			foreach (var subpath in paths)
			{
				var tempPath = CxsPath.CombinePathAndId(path, subpath);
				var type = GetNodeType(tempPath);
				if (type.Equals("TemplateOpObject"))
				{
					List<string> tempResult = GetChildPaths(tempPath + ".UnitOps");
					Result.AddRange(tempResult);
				}
				else if (((IEnumerable<object>)columnObjects).Contains(type))   // match ColumnNode
				{
					List<string> tempResult = GetChildPaths(tempPath + ".My SubFlowsheet.UnitOps");
					Result.AddRange(tempResult);
				}
				Result.Add(tempPath);
			}
			return Result;
		}

		/// <summary>
		/// An exact, case-sensitive match against Text; a null status never matches.
		/// </summary>
		private bool isSameStatus(string statusValue)
		{
			if (statusValue == null)
			{
				return false;
			}
			else if (statusValue == Text)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Starts at the parent rather than this node and returns the nearest HysysNavigatorRoot
		/// ancestor, or null if none is found.
		/// </summary>
		private HysysNavigatorRoot getRootNode()
		{
			HysysBrowserNode current = this.Parent;
			while (null != current)
			{
				if (current is HysysNavigatorRoot)
				{
					return (HysysNavigatorRoot)current;
				}
				else
				{
					current = current.Parent;
				}
			}
			return null;
		}
	}
}
