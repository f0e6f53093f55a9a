/*
 * Mirrors one object path of a simulation case as a node in a navigator tree, keeping its label,
 * icon, tooltip and children in step with the case. Initialize sets the path, metadata and text,
 * then SetupStatus opens a watch on the node's status (plus any status-pane values) and, for
 * non-leaf nodes, a second watch on its child ids. Children are built on demand by RefreshChildren
 * from catalogue matching rules. Later child-id changes are merged into the existing collection so
 * that surviving nodes keep their state, and a single swapped pair is handled as a rename or model
 * change. Unload releases both watches down the subtree, and InternalExecuteShowScreen reactivates
 * an open form tab, asks the case for a native view, or falls back to the base screen factory.
 */
using Belnelia.HYSYS;
using BelneLia.AspenCxs;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.LanroVex.MMControls;
using BelneLia.Visualisation.CommonShell;
using BelneLia.Visualisation.Utilities;
using HysysShell;
using HysysShell.Infrastructure;
using HysysShell.Images;
using Infragistics.Windows.DockManager;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;

namespace RensaVex.Modules.HysysBrowser
{
	public class HysysBrowserNode : BelneLia.Visualisation.CommonShell.SimpleNavigatorTreeNode, IDisposable, IComparable<HysysBrowserNode>
	{
		/// <summary>
		/// Data source for every watch this node creates; Initialize copies the parent's provider,
		/// so a whole subtree shares one.
		/// </summary>
		private BelneLia.AspenCxs.CxsViewModel.CxsDataProvider _provider;

		/// <summary>
		/// Watch whose first value is always the status string; any status-pane values follow from
		/// index 1, in the order AddStatusPanesToWatch added them. It is replaced on rename and
		/// released in Unload.
		/// </summary>
		protected BelneLia.AspenCxs.CxsViewModel.ICxsDataWatch _statusWatch;

		/// <summary>
		/// Status from StatusStringToCode, 0 through 4; UpdateImage picks the icon variant from it,
		/// and it also derives IsComplete.
		/// </summary>
		private int _statusCode;

		/// <summary>
		/// Raw status text from the last read; SetTooltipText puts it on the final tooltip line.
		/// </summary>
		private string _statusString;

		/// <summary>
		/// Composed status-pane text, space separated, placed between the display path and the
		/// status line in the tooltip.
		/// </summary>
		private string _statusPanes;

		/// <summary>
		/// Watch on this node's child_ids attribute; a change runs _childWatch_ValuesChanged, which
		/// merges the new child list into the tree.
		/// </summary>
		protected BelneLia.AspenCxs.CxsViewModel.ICxsDataWatch _childWatch;

		private bool _ccComplete;

		/// <summary>
		/// Non-null while subscribed to ShowHiddenNodeEvent. SetInvisibleInCase sets it only when
		/// it is null, and OnShowHiddenNodes clears it on unsubscribe, so there is at most one
		/// subscription per node.
		/// </summary>
		private SubscriptionToken showHiddenNodesHandle;

		/// <summary>
		/// True until a status is read; afterwards it is false when bit 0 of the code is set, which
		/// is the case for codes 1 (Not Solved) and 3 (Under-Specified).
		/// </summary>
		private bool _isComplete = true;

		/// <summary>
		/// Upper-case node types that IsSubFlowSheet matches after Trim and ToUpper; the Children
		/// getter marks the children of such nodes as built-in so that they get localized names.
		/// </summary>
		private readonly List<string> _specialSubFlowsheetNodeType = new List<string>
		{
			"TEMPLATEOPOBJECT",
			"COLUMNOPOBJECT",
			"DISTILLATIONOBJECT",
			"REFLUXEDABSORBEROBJECT",
			"FRACTOPOBJECT",
			"ABSORBEROBJECT",
			"REBOILEDABSORBEROBJECT",
			"THREEPHASEOBJECT",
			"LIQLIQEXTRACTOROBJECT",
			"CATREFOPOBJECT",
			"CATREFREACTORSECTIONOBJECT",
			"HCROPOBJECT",
			"HCRREACTORSECTIONOBJECT",
			"FCCOPOBJECT",
			"FCCREACTORSECTIONOBJECT",
			"MANIPULATOROPOBJECT",
			"PETROLEUMDISTILLATIONOBJECT",
			"PETROLFEEDEROBJECT",
			"PRODBLENDEROBJECT",
			"PETYIELDSHIFTREACTOPOBJECT",
			"ISOMOPOBJECT",
			"HTROPOBJECT",
			"COMHYDRAULICOPOBJECT",
			"BLOWDOWNOPOBJECT"
		};

		/// <summary>
		/// Start path for GetSubFlowsheetStreams when the filtered top-level Streams node also
		/// collects streams nested inside unit operations.
		/// </summary>
		private static string _objectRootPath = "Top.appModel.FlowSheetObjects.UnitOps";

		/// <summary>
		/// Type values compared case-sensitively with the raw type attribute in
		/// GetSubFlowsheetStreams; the streams and unit ops of these objects sit under a "My
		/// SubFlowsheet" segment.
		/// </summary>
		protected static string[] columnObjects = new string[]
		{
			"ReboiledAbsorberObject",
			"ColumnOpObject",
			"DistillationObject",
			"FractOpObject",
			"LiqLiqExtractorObject",
			"RateBasedColObject",
			"RefluxedAbsorberObject",
			"ShDistOpObject",
			"ThreePhaseObject"
		};

		/// <summary>
		/// Backing field for IsExpanded; a change swaps the folder icon and discards the built
		/// children.
		/// </summary>
		private bool _isExpanded;

		/// <summary>
		/// Cache behind ShowFormEventArgs. Renamed clears it so that the next read rebuilds it with
		/// the new path and key.
		/// </summary>
		private ShowFormEventArgs _showFormEventArgs;

		/// <summary>
		/// Null until the first read of Children or the first child-id change. ResetChildren sets
		/// it back to null so that the next read rebuilds it from the case.
		/// </summary>
		private NavigatorTreeNodeCollection _children;

		/// <summary>
		/// The setter calls the OnProviderChanged hook. Dispose sets the value to null, which also
		/// runs the hook.
		/// </summary>
		public CxsDataProvider Provider
		{
			get
			{
				return _provider;
			}
			protected set
			{
				_provider = value;
				OnProviderChanged();
			}
		}

		public bool IsComplete
		{
			get
			{
				return _isComplete;
			}
		}

		public int StatusCode
		{
			get
			{
				return _statusCode;
			}
			protected set
			{
				_statusCode = value;
			}
		}

		/// <summary>
		/// Created through the container. Path, metadata, text and watches are all set later in
		/// Initialize, which must run before the node is used.
		/// </summary>
		public HysysBrowserNode(IUnityContainer container)
		{
			base.IsEnabled = true;
			base.UnityContainer = container;
			base.ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory;
		}

		/// <summary>
		/// Override point for derived nodes that need to react when the provider is assigned or
		/// cleared.
		/// </summary>
		protected virtual void OnProviderChanged()
		{
		}

		/// <summary>
		/// Applies the filter to this node, then recurses only into children that are already
		/// built. A subtree built later picks up the current filter through InitializeVisibility
		/// during Initialize.
		/// </summary>
		public void ApplyViewsFilterOption(ViewsFilterOption option)
		{
			SetVisible(option);
			if (_children != null)
			{
				foreach (NavigatorTreeNode item in _children)
				{
					HysysBrowserNode hysysBrowserNode = item as HysysBrowserNode;
					if (hysysBrowserNode != null)
					{
						hysysBrowserNode.ApplyViewsFilterOption(option);
					}
				}
			}
		}

		/// <summary>
		/// TaskOnly keeps Input and Mixed forms, and ResultsOnly keeps Results and Mixed. Any other
		/// option, or a node without metadata, is shown.
		/// </summary>
		protected virtual void SetVisible(ViewsFilterOption option)
		{
			if (NodeMetadata != null)
			{
				if (option == ViewsFilterOption.TaskOnly)
				{
					base.IsVisible = (NodeMetadata.FormFilter == BrowserFormType.Input || NodeMetadata.FormFilter == BrowserFormType.Mixed);
				}
				else if (option == ViewsFilterOption.ResultsOnly)
				{
					base.IsVisible = (NodeMetadata.FormFilter == BrowserFormType.Results || NodeMetadata.FormFilter == BrowserFormType.Mixed);
				}
				else
				{
					base.IsVisible = true;
				}
			}
			else
			{
				base.IsVisible = true;
			}
		}

		/// <summary>
		/// Reads the selected filter from the root view model. When the node is not under a
		/// HysysNavigatorRoot, that view model is null and visibility is left as it is.
		/// </summary>
		protected void InitializeVisibility()
		{
			SimpleTreeNavigatorViewModel rootViewModel = RootViewModel;
			if (rootViewModel != null)
			{
				ViewsFilterOption option = HysysNavigatorViewModel.ConvertToViewsFilterOption(rootViewModel.SelectedFilter);
				SetVisible(option);
			}
		}

		/// <summary>
		/// Matches exact, case-sensitive strings. Null, empty or unknown text yields 0, the same as
		/// "OK". The odd codes 1 and 3 are the ones that SetupStatus treats as incomplete.
		/// </summary>
		protected int StatusStringToCode(string strStatusString)
		{
			int result = 0;
			if (!string.IsNullOrEmpty(strStatusString))
			{
				if (strStatusString == "OK")
				{
					result = 0;
				}
				else if (strStatusString == "Not Solved")
				{
					result = 1;
				}
				else if (strStatusString == "Warning")
				{
					result = 2;
				}
				else if (strStatusString == "Under-Specified")
				{
					result = 3;
				}
				else if (strStatusString == "Error")
				{
					result = 4;
				}
			}
			return result;
		}

		/// <summary>
		/// Order matters here: parent and metadata must be set before GetTaggedName and
		/// SetupStatus, and SetupStatus must run before UpdateImage and SetTooltipText, because
		/// both read the status fields it fills.
		/// </summary>
		public virtual void Initialize(HysysBrowserNode parent, BrowserNodeMetadata metadata, string dataPath, CxsBatchRequestData prefetchData)
		{
			Parent = parent;
			Provider = parent.Provider;
			if (parent != null)
			{
				NavigationGroupKey = parent.NavigationGroupKey;
			}
			NodeMetadata = metadata;
			IsBuiltInNode = metadata.IsBuiltIn;
			DataPath = dataPath;
			// The tagged name may carry a sub-flowsheet suffix; see GetTaggedName.
			string taggedName = GetTaggedName(parent, dataPath);
			string displayText = taggedName;
			if (!string.IsNullOrEmpty(metadata.DisplayText))
			{
				// Example: DisplayText "Feed {id}" with tagged name "S1" gives "Feed S1"; with no
				// DisplayText the tagged name is used unchanged.
				displayText = metadata.DisplayText.Replace("{id}", taggedName);
			}
			UpdateText(displayText);
			// Type and display type come from the batch the parent fetched once for all siblings;
			// with no batch, NodeType and DisplayType stay unset.
			if (prefetchData != null)
			{
				NodeType = CxsConverter.ValueToString(prefetchData.GetValue(dataPath, "type"));
				DisplayType = CxsConverter.ValueToString(prefetchData.GetValue(dataPath, "display_type"));
			}
			// SetupStatus reads several NodeMetadata members, so it runs only when metadata is
			// present.
			if (NodeMetadata != null)
			{
				SetupStatus();
			}
			UpdateImage();
			InitializeVisibility();
			SetTooltipText();
		}

		/// <summary>
		/// Starts from the leaf id of the path. Only under a filter other than All, and for paths
		/// with at least five dot segments, is the case file bound by moniker so that its flowsheet
		/// list can be searched.
		/// </summary>
		private string GetTaggedName(HysysBrowserNode parent, string dataPath)
		{
			string text = CxsPath.LeafId(dataPath);
			// Segment index 4 of the path is compared with each flowsheet's tagged name after the
			// trailing parenthesised part has been cut off and trimmed.
			if (!((TreeNavigatorViewModel)RootViewModel).SelectedFilter.Equals(Resources.FilterAll) && dataPath.Split('.').Length >= 5)
			{
				IHysysDocument documentResolved = DocumentResolved;
				if (documentResolved != null)
				{
					// Marshal.BindToMoniker binds a COM object named by the document's case file
					// path; the result is cast to SimulationCase.
					SimulationCase simulationCase = Marshal.BindToMoniker(documentResolved.CaseFilePath) as SimulationCase;
					// Under a parent labelled "Flowsheet", the leaf is replaced by the full tagged
					// name of the matching flowsheet.
					if (parent.Text != null && parent.Text.Equals("Flowsheet"))
					{
						foreach (Belnelia.HYSYS.Flowsheet current in simulationCase.Flowsheet.Flowsheets)
						{
							if (current.TaggedName.Substring(0, current.TaggedName.LastIndexOf('(')).Trim().Equals(dataPath.Split('.')[4]))
							{
								text = current.TaggedName;
							}
						}
					}
					else if (!text.Equals(dataPath.Split('.')[4]))
					{
						foreach (Belnelia.HYSYS.Flowsheet current2 in simulationCase.Flowsheet.Flowsheets)
						{
							if (current2.TaggedName.Substring(0, current2.TaggedName.LastIndexOf('(')).Trim().Equals(dataPath.Split('.')[4]))
							{
								text = text + " @" + current2.TaggedName.Substring(current2.TaggedName.LastIndexOf('(') + 1).Trim(')');
							}
						}
					}
				}
			}
			return text;
		}

		/// <summary>
		/// "status" is added first, so values[0] is the status and pane values start at index 1,
		/// which is the counter UpdateStatusPaneText starts from. Values are read once right away,
		/// so the icon and tooltip are correct before any change event arrives.
		/// </summary>
		protected virtual void SetupStatus()
		{
			string dataPath = DataPath;
			_statusWatch = Provider.CreateWatch();
			_statusWatch.AddWatch(dataPath, "status");
			AddStatusPanesToWatch(_statusWatch);
			object[] values = _statusWatch.Values;
			if (values != null && values.Length != 0)
			{
				_statusString = CxsConverter.ValueToString(values[0]);
				_statusCode = StatusStringToCode(_statusString);
				_isComplete = ((_statusCode & 1) == 0);
				UpdateStatusPaneText(values, 1);
			}
			_statusWatch.ValuesChanged += _statusWatch_ValuesChanged;
			// A child watch is opened only for non-leaf nodes that track child paths; its
			// ValuesChanged drives the merge in _childWatch_ValuesChanged.
			if (!NodeMetadata.IsLeafResolved && !NodeMetadata.IgnoreChildPaths)
			{
				_childWatch = Provider.CreateWatch();
				_childWatch.AddWatch(dataPath, "child_ids");
				values = _childWatch.Values;
				_childWatch.ValuesChanged += _childWatch_ValuesChanged;
			}
		}

		/// <summary>
		/// Each pane entry has the form "format\nsubpath"; entries without a subpath, or with the
		/// subpath "id" or "id2", are not watched because those values come from node text.
		/// </summary>
		private void AddStatusPanesToWatch(ICxsDataWatch statusWatch)
		{
			if (NodeMetadata.StatusPanes != null)
			{
				string[] statusPanes = NodeMetadata.StatusPanes;
				for (int i = 0; i < statusPanes.Length; i++)
				{
					string text = statusPanes[i];
					if (!string.IsNullOrEmpty(text))
					{
						string[] array = text.Split('\n');
						if (array.Length > 1 && array[1] != "id" && array[1] != "id2")
						{
							// "@id2" must be replaced before "@id", because "@id" is a prefix of
							// "@id2" and would otherwise consume it. At the root, where there is
							// no parent, the node's own text stands in for the parent text.
							if (array[1].Contains("@id2"))
							{
								if (Parent != null)
								{
									array[1] = array[1].Replace("@id2", Parent.Text);
								}
								else
								{
									array[1] = array[1].Replace("@id2", base.Text);
								}
							}
							if (array[1].Contains("@id"))
							{
								array[1] = array[1].Replace("@id", base.Text);
							}
							// Example: DataPath "A.B", subpath "X.@id" and node text "E1" watch
							// the "value" attribute of "A.B.X.E1".
							statusWatch.AddWatch(DataPath + "." + array[1], "value");
						}
					}
				}
			}
		}

		/// <summary>
		/// Walks the same entries in the same order as AddStatusPanesToWatch and takes one watched
		/// value for each entry that is not "id" or "id2", starting at counter. The indexes stay
		/// aligned only while both loops skip the same entries.
		/// </summary>
		private void UpdateStatusPaneText(object[] values, int counter)
		{
			if (NodeMetadata.StatusPanes != null)
			{
				_statusPanes = "";
				string[] statusPanes = NodeMetadata.StatusPanes;
				for (int i = 0; i < statusPanes.Length; i++)
				{
					string text = statusPanes[i];
					if (!string.IsNullOrEmpty(text))
					{
						string[] array = text.Split('\n');
						if (array.Length > 1)
						{
							string arg = "";
							if (array[1] == "id")
							{
								// "id" uses this node's text, and "id2" uses the parent's text, or
								// stays empty when there is no parent.
								arg = base.Text;
							}
							else if (array[1] == "id2")
							{
								if (Parent != null)
								{
									arg = Parent.Text;
								}
							}
							else
							{
								arg = CxsConverter.ValueToString(values[counter]);
								counter++;
							}
							// The first part of the entry is a composite format string; for
							// example "T={0}" with value 300 gives "T=300".
							_statusPanes += string.Format(array[0], arg);
						}
						// A space follows every non-empty entry except one whose text equals the
						// last entry's. Entries without a subpath add no text but still get the
						// separator.
						if (text != NodeMetadata.StatusPanes.Last())
						{
							_statusPanes += " ";
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the child list and merges it into the current collection instead of replacing
		/// it, so nodes that still exist keep their expansion and watches. Nodes are matched with
		/// NavigatorTreeNodeComparer, which treats two nodes as equal when they share the same
		/// metadata instance and resolved path.
		/// </summary>
		protected void _childWatch_ValuesChanged(object sender, EventArgs e)
		{
			// RefreshChildren builds real nodes only when this node is expanded or is the root;
			// otherwise the fresh list holds at most a dummy node.
			NavigatorTreeNodeCollection refreshedChildren = new NavigatorTreeNodeCollection();
			RefreshChildren(refreshedChildren);
			NavigatorTreeNodeCollection newChildren = new NavigatorTreeNodeCollection();
			List<NavigatorTreeNode> list = null;
			// Streams and UnitOps children are sorted alphabetically through CompareTo; all other
			// children are sorted by metadata ordinal, with 0 for nodes without metadata.
			if (NodeType == "Streams" || NodeType == "UnitOps")
			{
				List<HysysBrowserNode> list2 = refreshedChildren.Cast<HysysBrowserNode>().ToList();
				list2.Sort();
				list = list2.Cast<NavigatorTreeNode>().ToList();
			}
			else
			{
				list = (from node in refreshedChildren
				orderby ((HysysBrowserNode)node).NodeMetadata != null ? ((HysysBrowserNode)node).NodeMetadata.Ordinal : 0
				select node).ToList();
			}
			foreach (NavigatorTreeNode item in list)
			{
				newChildren.Add(item);
			}
			// With no collection yet, the fresh list is adopted whole and bindings are told to
			// reread Children.
			if (_children == null)
			{
				_children = newChildren;
				OnPropertyChanged("Children");
				return;
			}
			bool isOneForOne = false;
			int oldIndex = -1;
			int newIndex = -1;
			// Swap detection is skipped when the current collection is a single node with the text
			// "place holder".
			if (_children.Count != 1 || (_children[0] as HysysBrowserNode).Text != "place holder")
			{
				// A swap is recognised only when the counts are equal and exactly one new node is
				// missing from the old list and exactly one old node is missing from the new list;
				// a second mismatch on either side cancels it.
				if (_children.Count == newChildren.Count)
				{
					isOneForOne = true;
					HysysBrowserNode newNode = null;
					HysysBrowserNode goneNode = null;
					for (int i = 0; i < newChildren.Count; i++)
					{
						if (!_children.Contains(newChildren[i], new NavigatorTreeNodeComparer()))
						{
							if (newNode != null)
							{
								isOneForOne = false;
								break;
							}
							newIndex = i;
							newNode = (newChildren[i] as HysysBrowserNode);
						}
					}
					if (isOneForOne)
					{
						for (int j = 0; j < _children.Count; j++)
						{
							if (!newChildren.Contains(_children[j], new NavigatorTreeNodeComparer()))
							{
								if (goneNode != null)
								{
									isOneForOne = false;
									break;
								}
								oldIndex = j;
								goneNode = (_children[j] as HysysBrowserNode);
							}
						}
					}
					if (isOneForOne && newNode != null && goneNode != null)
					{
						// Same metadata instance but a different path is a rename. The old node
						// takes the new path and moves to the new node's sorted index. Example:
						// oldIndex 3, newIndex 1 removes index 3 and inserts at 1.
						if ((object)newNode.NodeMetadata == goneNode.NodeMetadata)
						{
							goneNode.Renamed(newNode.DataPath);
							if (oldIndex != newIndex)
							{
								_children.RemoveAt(oldIndex);
								_children.Insert(newIndex, goneNode);
							}
							return;
						}
						// Different metadata on the same resolved path means the object's model
						// changed, so the old node takes the new metadata in place and keeps its
						// position.
						if (newNode.DataPathResolved == goneNode.DataPathResolved)
						{
							goneNode.ModelChanged(newNode.NodeMetadata);
							return;
						}
					}
				}
			}
			// General merge: each new node is inserted before the first existing node that does
			// not sort before it. Example: existing [A, C] and new B compares after A and not
			// after C, so it is inserted at index 1, giving [A, B, C].
			for (int k = 0; k < newChildren.Count; k++)
			{
				if (!_children.Contains(newChildren[k], new NavigatorTreeNodeComparer()))
				{
					bool appendAtEnd = true;
					HysysBrowserNode newNode = newChildren[k] as HysysBrowserNode;
					for (int l = 0; l < _children.Count; l++)
					{
						HysysBrowserNode existingNode = _children[l] as HysysBrowserNode;
						bool insertBefore = false;
						if (NodeType == "Streams" || NodeType == "UnitOps")
						{
							insertBefore = (StringHelper.CompareAlphabetical(newNode.TextReadOnly, existingNode.TextReadOnly) <= 0);
						}
						else
						{
							// Other parents order by metadata ordinal and break ties by raw text.
							insertBefore = (newNode.NodeMetadata.Ordinal < existingNode.NodeMetadata.Ordinal || (newNode.NodeMetadata.Ordinal == existingNode.NodeMetadata.Ordinal && newNode.Text.CompareTo(existingNode.Text) < 0));
						}
						if (insertBefore)
						{
							appendAtEnd = false;
							_children.Insert(l, newChildren[k]);
							break;
						}
					}
					if (appendAtEnd)
					{
						_children.Add(newChildren[k]);
					}
				}
			}
			// Leftover nodes are collected first, because the collection cannot be changed while
			// it is being enumerated. Each one publishes its delete event through Deleted and
			// releases its watches through Unload before it is removed.
			NavigatorTreeNodeCollection goneChildren = new NavigatorTreeNodeCollection();
			for (int m = 0; m < _children.Count; m++)
			{
				if (!newChildren.Contains(_children[m], new NavigatorTreeNodeComparer()))
				{
					goneChildren.Add(_children[m]);
				}
			}
			foreach (NavigatorTreeNode navigatorTreeNode in goneChildren)
			{
				HysysBrowserNode goneNode = navigatorTreeNode as HysysBrowserNode;
				if (goneNode != null)
				{
					goneNode.Deleted();
					goneNode.Unload();
				}
				_children.Remove(navigatorTreeNode);
			}
		}

		/// <summary>
		/// Moves the node to a new path. The text is recomputed from the new leaf id without the
		/// tagged-name lookup, the status watch is rebuilt on the new path, and the cached form
		/// arguments are dropped.
		/// </summary>
		public virtual void Renamed(string dataPath)
		{
			string oldDataPath = DataPath;
			DataPath = dataPath;
			string text = CxsPath.LeafId(dataPath);
			string displayText = text;
			if (!string.IsNullOrEmpty(NodeMetadata.DisplayText))
			{
				displayText = NodeMetadata.DisplayText.Replace("{id}", text);
			}
			UpdateText(displayText);
			// The old status watch is detached and unloaded before SetupStatus creates a new one,
			// so change events from the old path stop reaching this node.
			if (_statusWatch != null)
			{
				_statusWatch.ValuesChanged -= _statusWatch_ValuesChanged;
				_statusWatch.Unload();
				_statusWatch = null;
			}
			SetupStatus();
			UpdateImage();
			SetTooltipText();
			// ObjectRenameEvent is published only when a form had been built for the old path. It
			// carries the old form key and the new full key, and reading ShowFormEventArgs in the
			// initializer rebuilds the arguments for the new path.
			bool hadFormArgs = false;
			string formKey = null;
			if (_showFormEventArgs != null)
			{
				hadFormArgs = true;
				formKey = _showFormEventArgs.FormKey;
			}
			_showFormEventArgs = null;
			if (hadFormArgs)
			{
				base.EventAggregator.GetEvent<ObjectRenameEvent>().Publish(new ObjectRenameEventArgs("BrowserNode", formKey, KeyReadOnly, null)
				{
					Data = ShowFormEventArgs
				});
			}
			// Children follow by plain substring replacement. Example: old "A.B", new "A.C" and
			// child "A.B.X" give "A.C.X"; a child whose path does not contain the old path is left
			// as it is.
			if (_children != null)
			{
				foreach (NavigatorTreeNode item in _children)
				{
					HysysBrowserNode hysysBrowserNode = item as HysysBrowserNode;
					if (hysysBrowserNode != null)
					{
						string childPath = hysysBrowserNode.DataPath;
						if (!string.IsNullOrEmpty(childPath) && childPath.Contains(oldDataPath))
						{
							childPath = childPath.Replace(oldDataPath, dataPath);
							hysysBrowserNode.Renamed(childPath);
						}
					}
				}
			}
		}

		/// <summary>
		/// Swaps in the new metadata, reads type and display_type directly from the case, then
		/// reuses Renamed with the unchanged resolved path to refresh text, watches, icon, tooltip
		/// and form arguments.
		/// </summary>
		public virtual void ModelChanged(BrowserNodeMetadata newmeta)
		{
			NodeMetadata = newmeta;
			string type;
			string displayType;
			GetNodeTypes(DataPathResolved, out type, out displayType);
			NodeType = type;
			DisplayType = displayType;
			Renamed(DataPathResolved);
		}

		/// <summary>
		/// Publishes ObjectDeleteEvent keyed by the full path, then recurses into built children.
		/// Children that are not browser nodes but implement IAfamNavigatorTreeNode are removed
		/// through the shell window's document instead. Releasing watches is left to Unload.
		/// </summary>
		public virtual void Deleted()
		{
			if (base.EventAggregator != null)
			{
				base.EventAggregator.GetEvent<ObjectDeleteEvent>().Publish(new ObjectDeleteEventArgs("BrowserNode", KeyReadOnly, null));
			}
			if (_children != null)
			{
				foreach (NavigatorTreeNode item in _children)
				{
					HysysBrowserNode hysysBrowserNode = item as HysysBrowserNode;
					if (hysysBrowserNode != null)
					{
						hysysBrowserNode.Deleted();
					}
					else if (item is IAfamNavigatorTreeNode)
					{
						HysysShellWindow hysysShellWindow = base.UnityContainer.Resolve<IShellMainWindow>() as HysysShellWindow;
						if (hysysShellWindow != null)
						{
							hysysShellWindow.IAFAMSsnDoc.RemoveTreeNode(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// ResetChildren unloads every built child first, so a subtree is released from the bottom
		/// up. Both watch fields are then nulled, so a repeated call skips them.
		/// </summary>
		public virtual void Unload()
		{
			ResetChildren();
			if (_childWatch != null)
			{
				_childWatch.ValuesChanged -= _childWatch_ValuesChanged;
				_childWatch.Unload();
				_childWatch = null;
			}
			if (_statusWatch != null)
			{
				_statusWatch.ValuesChanged -= _statusWatch_ValuesChanged;
				_statusWatch.Unload();
				_statusWatch = null;
			}
		}

		/// <summary>
		/// Under a HysysStatusNode parent, a status change makes the parent rebuild its children
		/// instead of updating this node. Otherwise the status parsing from SetupStatus is repeated
		/// and the icon and tooltip are refreshed.
		/// </summary>
		protected void _statusWatch_ValuesChanged(object sender, EventArgs e)
		{
			if (Parent is HysysStatusNode)
			{
				Parent.ResetChildren();
				return;
			}
			object[] values = _statusWatch.Values;
			if (values != null && values.Length != 0)
			{
				_statusString = CxsConverter.ValueToString(values[0]);
				_statusCode = StatusStringToCode(_statusString);
				_isComplete = ((_statusCode & 1) == 0);
				UpdateStatusPaneText(values, 1);
			}
			UpdateImage();
			SetTooltipText();
		}

		/// <summary>
		/// Nodes without form arguments show nothing. A screen subject carrying this node's group
		/// key and full key is set first, because the searches below find existing form tabs by
		/// those keys or by the form parameters, to avoid opening duplicates.
		/// </summary>
		protected override void InternalExecuteShowScreen(ShowScreenOptions options)
		{
			if (ShowFormEventArgs == null)
			{
				return;
			}
			base.ScreenSubject = new HysysFormScreenSubject
			{
				ShowFormArgs = ShowFormEventArgs,
				NavigationGroupKey = NavigationGroupKey,
				Key = KeyReadOnly,
				IsOil = (NodeMetadata != null && NodeMetadata.IsOil)
			};
			// This branch runs when the caller made no explicit new-tab choice.
			if ((options == null || !options.CreateNewTab.HasValue) && base.UnityContainer != null)
			{
				IShellMainWindow shellMainWindow = base.UnityContainer.Resolve<IShellMainWindow>();
				if (shellMainWindow != null)
				{
					// The shell flags follow the node: the oil environment comes from the
					// metadata, and IsUnderFluidPackage is set only for Properties-group keys
					// starting with "Fluid Packages".
					if (shellMainWindow is HysysShellWindow)
					{
						(shellMainWindow as HysysShellWindow).IsInOilManagedEnvir = NodeMetadata.IsOil;
						if (NavigationGroupKey.Equals("Properties") && KeyReadOnly.StartsWith("Fluid Packages"))
						{
							(shellMainWindow as HysysShellWindow).IsUnderFluidPackage = true;
						}
						else
						{
							(shellMainWindow as HysysShellWindow).IsUnderFluidPackage = false;
						}
					}
					// The target screen is the first loaded, unpinned screen, unless the active
					// document screen is docked (neither floating mode), in which case the active
					// screen is used.
					ScreenContentControl screenContentControl = shellMainWindow.SelectScreens((ScreenContentControl screen) => XamDockManager.GetPaneLocation(screen) == PaneLocation.Unpinned && screen.IsLoaded).FirstOrDefault<ScreenContentControl>();
					if (shellMainWindow.ActiveDocumentScreen != null && shellMainWindow.ActiveDocumentScreen != screenContentControl)
					{
						PaneLocation paneLocation = XamDockManager.GetPaneLocation(shellMainWindow.ActiveDocumentScreen);
						if (paneLocation != PaneLocation.Floating && paneLocation != PaneLocation.FloatingOnly)
						{
							screenContentControl = shellMainWindow.ActiveDocumentScreen;
						}
					}
					ScreenContentControl screenContentControl2;
					// When the target is not a form host, a matching open form is activated and
					// the method returns. If the active document is the empty placeholder, a
					// closable screen is reused instead, and with no match a new tab is requested.
					if (!(screenContentControl is HysysFormContentHost))
					{
						screenContentControl2 = shellMainWindow.SelectScreens(delegate(ScreenContentControl screen)
						{
							if (screen is HysysFormContentHost)
							{
								HysysFormScreenSubject hysysFormScreenSubject = screen.ScreenSubject as HysysFormScreenSubject;
								if (hysysFormScreenSubject != null && hysysFormScreenSubject.NavigationGroupKey == NavigationGroupKey && hysysFormScreenSubject.Key == KeyReadOnly)
								{
									return true;
								}
								if ((screen as HysysFormContentHost).Matches(ShowFormEventArgs.Parameters))
								{
									return true;
								}
							}
							return false;
						}).FirstOrDefault<ScreenContentControl>();
						if (options == null)
						{
							options = new ShowScreenOptions();
						}
						if (shellMainWindow.ActiveDocumentScreen is EmptyScreenContentControl)
						{
							options.ReuseExisting = new ShowScreenReuseOptions?(ShowScreenReuseOptions.PreferClosable);
						}
						else if (screenContentControl2 == null)
						{
							options.CreateNewTab = new bool?(true);
						}
						else
						{
							shellMainWindow.ActivateScreen(screenContentControl2);
							return;
						}
					}
					else
					{
						// When the target is already a form host, a matching open form is
						// activated; otherwise control falls through so that the form loads into
						// the current host.
						screenContentControl2 = shellMainWindow.SelectScreens(delegate(ScreenContentControl screen)
						{
							if (screen is HysysFormContentHost)
							{
								HysysFormScreenSubject hysysFormScreenSubject = screen.ScreenSubject as HysysFormScreenSubject;
								if (hysysFormScreenSubject != null && hysysFormScreenSubject.NavigationGroupKey == NavigationGroupKey && hysysFormScreenSubject.Key == KeyReadOnly)
								{
									return true;
								}
								if ((screen as HysysFormContentHost).Matches(ShowFormEventArgs.Parameters))
								{
									return true;
								}
							}
							return false;
						}).FirstOrDefault<ScreenContentControl>();
						if (screenContentControl2 != null)
						{
							shellMainWindow.ActivateScreen(screenContentControl2);
							return;
						}
					}
				}
			}
			else if (options != null && options.CreateNewTab.GetValueOrDefault())
			{
				IShellMainWindow shellMainWindow2 = base.UnityContainer.Resolve<IShellMainWindow>();
				if (shellMainWindow2 != null)
				{
					ScreenContentControl screenContentControl3 = shellMainWindow2.SelectScreens(delegate(ScreenContentControl screen)
					{
						if (screen is HysysFormContentHost)
						{
							HysysFormScreenSubject hysysFormScreenSubject = screen.ScreenSubject as HysysFormScreenSubject;
							if (hysysFormScreenSubject != null && hysysFormScreenSubject.NavigationGroupKey == NavigationGroupKey && hysysFormScreenSubject.Key == KeyReadOnly)
							{
								return true;
							}
							if ((screen as HysysFormContentHost).Matches(ShowFormEventArgs.Parameters))
							{
								return true;
							}
						}
						return false;
					}).FirstOrDefault<ScreenContentControl>();
					if (screenContentControl3 != null)
					{
						shellMainWindow2.ActivateScreen(screenContentControl3);
						return;
					}
				}
			}
			// For nodes that are not built-in, the case's GetViewable action is asked for a native
			// view handle. A non-zero handle opens that view, in a new tab or tabbed as requested,
			// and the method returns.
			if (!IsBuiltInNode)
			{
				try
				{
					IHysysViewableCreator hysysViewableCreator = base.UnityContainer.Resolve<IHysysViewableCreator>();
					CxvActionResult cxvActionResult = Provider.InvokeAction(DataPathResolved, "GetViewable", false, null);
					long viewableHandle = 0L;
					if (cxvActionResult.Succeeded)
					{
						viewableHandle = (long)cxvActionResult.Result;
						if (viewableHandle != 0L)
						{
							IHysysViewable viewableFromHandle = hysysViewableCreator.GetViewableFromHandle(viewableHandle);
							if (options != null && options.CreateNewTab.GetValueOrDefault())
							{
								viewableFromHandle.SendMessage(string.Empty, "ViewInNewTab");
							}
							else
							{
								viewableFromHandle.SendMessage(string.Empty, "ViewTabbed");
							}
							return;
						}
					}
				}
				catch (Exception)
				{
				}
			}
			base.InternalExecuteShowScreen(options);
		}

		/// <summary>
		/// Reading ShowFormEventArgs builds the arguments if needed; the result is false when no
		/// default form type resolves.
		/// </summary>
		public override bool HasScreenToShow()
		{
			return ShowFormEventArgs != null;
		}

		public override bool CanShowScreenInNewTab()
		{
			return HasScreenToShow();
		}

		public override bool CanShowScreenInNewWindow()
		{
			return HasScreenToShow();
		}

		/// <summary>
		/// Recomputed on every read as the dotted chain of raw texts from the root.
		/// </summary>
		public override string KeyReadOnly
		{
			get
			{
				return ConstructFullPath();
			}
		}

		/// <summary>
		/// Only nodes whose key starts with "Oil Manager" are affected. A session spec value of 0
		/// shows them; any other value hides them and subscribes once, so that ShowHiddenNodeEvent
		/// can reveal them later.
		/// </summary>
		public void SetInvisibleInCase()
		{
			if (base.UnityContainer != null)
			{
				HysysShellWindow hysysShellWindow = base.UnityContainer.Resolve<IShellMainWindow>() as HysysShellWindow;
				if (hysysShellWindow != null && KeyReadOnly.StartsWith("Oil Manager"))
				{
					if ((int)hysysShellWindow.IAppSsn.GetSpecValueFromSession("Document.0:HideOilMgrNode.300") == 0)
					{
						if (!base.IsVisible)
						{
							base.IsVisible = true;
						}
					}
					else if (base.IsVisible)
					{
						base.IsVisible = false;
						if (showHiddenNodesHandle == null)
						{
							showHiddenNodesHandle = base.UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowHiddenNodeEvent>().Subscribe(OnShowHiddenNodes);
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only for Properties-group nodes whose key starts with the requested path. A hidden
		/// Oil Manager node is shown and 0 is written back to the session spec, so later
		/// SetInvisibleInCase checks keep it visible. The subscription is then dropped even if the
		/// node was already visible.
		/// </summary>
		private void OnShowHiddenNodes(ShowHiddenNodeEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Path) && NavigationGroupKey.Equals("Properties") && KeyReadOnly.StartsWith(e.Path))
			{
				if (!base.IsVisible && KeyReadOnly.StartsWith("Oil Manager"))
				{
					base.IsVisible = true;
					if (base.UnityContainer != null)
					{
						HysysShellWindow hysysShellWindow = base.UnityContainer.Resolve<IShellMainWindow>() as HysysShellWindow;
						if (hysysShellWindow != null)
						{
							hysysShellWindow.IAppSsn.SendSpecToSession("Document.0:HideOilMgrNode.300", 0.0);
						}
					}
				}
				if (showHiddenNodesHandle != null)
				{
					base.UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowHiddenNodeEvent>().Unsubscribe(OnShowHiddenNodes);
					showHiddenNodesHandle = null;
				}
			}
		}

		public event EventHandler ImageChanged;

		/// <summary>
		/// Raises ImageChanged and then a property change for ImageReadOnly, so that both event
		/// listeners and bindings refresh.
		/// </summary>
		protected virtual void OnImageChanged()
		{
			if (this.ImageChanged != null)
			{
				this.ImageChanged(this, EventArgs.Empty);
			}
			OnPropertyChanged("ImageReadOnly");
		}

		/// <summary>
		/// No metadata means a folder; an Unknown image set means a folder for non-leaf nodes and a
		/// form for leaves. Any other set keeps the current image.
		/// </summary>
		protected virtual void UpdateImage()
		{
			ImageSource imageSource = base.Image;
			BrowserNodeImageSet browserNodeImageSet = BrowserNodeImageSet.Folder;
			if (NodeMetadata != null)
			{
				browserNodeImageSet = NodeMetadata.ImageSet;
				if (browserNodeImageSet == BrowserNodeImageSet.Unknown)
				{
					browserNodeImageSet = ((!NodeMetadata.IsLeafResolved) ? BrowserNodeImageSet.Folder : BrowserNodeImageSet.Form);
				}
			}
			// The status picks the variant: 0 OK, 4 error, 2 warning, 1 or 3 incomplete. Folders
			// also vary with expansion; for example, an expanded folder with status 2 shows
			// FolderOpenWarning. Notification fires only when the image reference actually
			// changes.
			switch (browserNodeImageSet)
			{
			case BrowserNodeImageSet.Folder:
				imageSource = (IsExpanded ? ImageResources.FolderOpen : ImageResources.FolderClosed);
				if (_statusCode == 0)
				{
					imageSource = (IsExpanded ? ImageResources.FolderOpenOK : ImageResources.FolderClosedOK);
				}
				else if (_statusCode == 4)
				{
					imageSource = (IsExpanded ? ImageResources.FolderOpenError : ImageResources.FolderClosedError);
				}
				else if (_statusCode == 2)
				{
					imageSource = (IsExpanded ? ImageResources.FolderOpenWarning : ImageResources.FolderClosedWarning);
				}
				else if (_statusCode == 1 || _statusCode == 3)
				{
					imageSource = (IsExpanded ? ImageResources.FolderOpenIncomplete : ImageResources.FolderClosedIncomplete);
				}
				break;
			case BrowserNodeImageSet.Form:
				imageSource = ImageResources.FormNode;
				if (_statusCode == 0)
				{
					imageSource = ImageResources.FormResults;
				}
				else if (_statusCode == 4)
				{
					imageSource = ImageResources.FormResultsError;
				}
				else if (_statusCode == 2)
				{
					imageSource = ImageResources.FormResultsWarning;
				}
				else if (_statusCode == 1 || _statusCode == 3)
				{
					imageSource = ImageResources.FormInputIncomplete;
				}
				break;
			}
			if (imageSource != base.Image)
			{
				base.Image = imageSource;
				OnImageChanged();
			}
		}

		/// <summary>
		/// Raises TextChanged and a property change for TextReadOnly only when the value differs.
		/// </summary>
		public void UpdateText(string value)
		{
			if (value != base.Text)
			{
				base.Text = value;
				OnTextChanged();
			}
		}

		public event EventHandler TextChanged;

		protected virtual void OnTextChanged()
		{
			if (this.TextChanged != null)
			{
				this.TextChanged(this, EventArgs.Empty);
			}
			OnPropertyChanged("TextReadOnly");
		}

		/// <summary>
		/// Builds a space-separated label recursively from the root down. Under a parent whose raw
		/// text is UnitOps or Streams, trailing "s" characters are trimmed from the parent part.
		/// Example: a parent shown as "UnitOps", node "V1" and display type "Valve" give "UnitOp V1
		/// (Valve)".
		/// </summary>
		public virtual string DisplayPath()
		{
			string text = "";
			if (Parent != null)
			{
				text = Parent.DisplayPath();
				if (Parent.Text == "UnitOps" || Parent.Text == "Streams")
				{
					text = text.TrimEnd('s');
				}
				if (!string.IsNullOrEmpty(text))
				{
					text += " ";
				}
			}
			if (base.TextReadOnly != null)
			{
				text += base.TextReadOnly;
			}
			// The display type is appended only under the listed group parents, and only when it
			// is non-empty.
			if (Parent != null && !string.IsNullOrEmpty(DisplayType) && (Parent.Text == "UnitOps" || Parent.Text == "Streams" || Parent.Text == "Stream Analysis" || Parent.Text == "Equipment Design" || Parent.Text == "Model Analysis" || Parent.Text == "Component Lists"))
			{
				text += string.Format(" ({0})", DisplayType);
			}
			return text;
		}

		/// <summary>
		/// Prefers the localized text and falls back to the raw text; an empty string when both are
		/// null.
		/// </summary>
		public virtual string HeaderText
		{
			get
			{
				string text = "";
				if (base.TextReadOnly != null)
				{
					text += base.TextReadOnly;
				}
				else if (base.Text != null)
				{
					text += base.Text;
				}
				return text;
			}
		}

		/// <summary>
		/// The tooltip is the display path, then the pane line if there is one, then the status
		/// string on its own line. The status line is appended even when the status is empty.
		/// </summary>
		public void SetTooltipText()
		{
			string text = DisplayPath();
			if (!string.IsNullOrEmpty(_statusPanes))
			{
				text = text + "\n" + _statusPanes;
			}
			text = text + "\n" + _statusString;
			UpdateTooltip(text);
		}

		/// <summary>
		/// Raises TooltipChanged and a property change for TooltipReadOnly only when the value
		/// differs.
		/// </summary>
		public void UpdateTooltip(string value)
		{
			if (value != base.Tooltip)
			{
				base.Tooltip = value;
				OnTooltipChanged();
			}
		}

		public event EventHandler TooltipChanged;

		protected virtual void OnTooltipChanged()
		{
			if (this.TooltipChanged != null)
			{
				this.TooltipChanged(this, EventArgs.Empty);
			}
			OnPropertyChanged("TooltipReadOnly");
		}

		public override bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (value != _isExpanded)
				{
					_isExpanded = value;
					OnIsExpandedChanged();
				}
			}
		}

		public event EventHandler IsExpandedChanged;

		/// <summary>
		/// Expanding or collapsing swaps the folder icon and discards the children, because
		/// RefreshChildren builds real nodes only when expanded. The next read of Children
		/// therefore rebuilds for the new state.
		/// </summary>
		protected override void OnIsExpandedChanged()
		{
			UpdateImage();
			ResetChildren();
			if (this.IsExpandedChanged != null)
			{
				this.IsExpandedChanged(this, EventArgs.Empty);
			}
			base.OnIsExpandedChanged();
		}

		/// <summary>
		/// Walks Parent links to the top of the tree.
		/// </summary>
		private HysysBrowserNode RootNode
		{
			get
			{
				HysysBrowserNode hysysBrowserNode = this;
				while (hysysBrowserNode.Parent != null)
				{
					hysysBrowserNode = hysysBrowserNode.Parent;
				}
				return hysysBrowserNode;
			}
		}

		/// <summary>
		/// Null unless the top node is a HysysNavigatorRoot. GetTaggedName, RefreshChildren and
		/// GetChildPaths cast it and read SelectedFilter, so they expect the node to sit under such
		/// a root.
		/// </summary>
		public SimpleTreeNavigatorViewModel RootViewModel
		{
			get
			{
				HysysNavigatorRoot hysysNavigatorRoot = RootNode as HysysNavigatorRoot;
				if (hysysNavigatorRoot != null)
				{
					return hysysNavigatorRoot.ParentViewModel;
				}
				return null;
			}
		}

		/// <summary>
		/// Copied from the parent in Initialize; used to match open form screens and for the
		/// Properties-group checks.
		/// </summary>
		public string NavigationGroupKey
		{
			get;
			set;
		}

		/// <summary>
		/// Example: root "Flowsheet", child "Streams" and leaf "S1" give "Flowsheet.Streams.S1".
		/// Raw text is used, not the localized text.
		/// </summary>
		public string ConstructFullPath()
		{
			StringBuilder stringBuilder = new StringBuilder();
			ConstructFullPathRecurse(stringBuilder);
			return stringBuilder.ToString();
		}

		private void ConstructFullPathRecurse(StringBuilder sb)
		{
			if (Parent != null)
			{
				Parent.ConstructFullPathRecurse(sb);
			}
			if (sb.Length > 0)
			{
				sb.Append('.');
			}
			sb.Append(base.Text);
		}

		/// <summary>
		/// Built on first read. A null result is not cached, so it is retried on every read.
		/// </summary>
		public ShowFormEventArgs ShowFormEventArgs
		{
			get
			{
				if (_showFormEventArgs == null)
				{
					_showFormEventArgs = BuildShowFormEventArgs();
				}
				return _showFormEventArgs;
			}
		}

		/// <summary>
		/// NodeMetadata is non-null past the first check, because DefaultFormType returns null
		/// without it. The form path is the resolved path, joined to the metadata's relative form
		/// path when one is set.
		/// </summary>
		protected virtual ShowFormEventArgs BuildShowFormEventArgs()
		{
			Type defaultFormType = DefaultFormType;
			if (defaultFormType == null)
			{
				return null;
			}
			string formPath = DataPathResolved;
			if (NodeMetadata != null && !string.IsNullOrEmpty(NodeMetadata.DefaultFormRelativePath))
			{
				formPath = CxsPath.CombinePaths(formPath, NodeMetadata.DefaultFormRelativePath);
			}
			string header = "";
			if (NodeMetadata == null || NodeMetadata.IsLeafResolved)
			{
				// Leaf forms get a "parent - node" header; for example, parent header "Feed" and
				// node "Conditions" give "Feed - Conditions". Folder forms use only their own
				// header.
				header = ((Parent != null && !string.IsNullOrEmpty(Parent.HeaderText)) ? (Parent.HeaderText + " - " + HeaderText) : HeaderText);
			}
			else
			{
				header = HeaderText;
			}
			// Extra parameters are copied into a new dictionary. Dictionary.Add throws if the
			// extras already contain "main" or "id".
			Dictionary<string, object> dictionary = (NodeMetadata.ExtraFormParameters == null) ? new Dictionary<string, object>() : new Dictionary<string, object>(NodeMetadata.ExtraFormParameters);
			dictionary.Add("main", formPath);
			dictionary.Add("id", CxsPath.LeafId(formPath));
			return new ShowFormEventArgs(dictionary)
			{
				FormType = defaultFormType,
				FormKey = ConstructFullPath(),
				Header = header,
				ResultsOnly = ResultsOnly
			};
		}

		/// <summary>
		/// Nodes without metadata or a NodeId get no form. An explicit type takes precedence;
		/// otherwise the ProgId is looked up in MMFormsCatalog.
		/// </summary>
		protected virtual Type DefaultFormType
		{
			get
			{
				if (NodeMetadata == null || string.IsNullOrEmpty(NodeMetadata.NodeId))
				{
					return null;
				}
				Type type = NodeMetadata.DefaultFormType;
				if (type == null && !string.IsNullOrEmpty(NodeMetadata.DefaultFormProgId))
				{
					type = base.UnityContainer.Resolve<MMFormsCatalog>().LookupControlType(NodeMetadata.DefaultFormProgId);
				}
				return type;
			}
		}

		/// <summary>
		/// True only for metadata whose form filter is Results.
		/// </summary>
		protected bool? ResultsOnly
		{
			get
			{
				return new bool?((NodeMetadata != null) ? (NodeMetadata.FormFilter == BrowserFormType.Results) : false);
			}
		}

		public event EventHandler IsEnabledChanged;

		protected override void OnIsEnabledChanged()
		{
			if (this.IsEnabledChanged != null)
			{
				this.IsEnabledChanged(this, EventArgs.Empty);
			}
			base.OnIsEnabledChanged();
		}

		/// <summary>
		/// Set from the prefetch batch in Initialize or read from the case in ModelChanged. The
		/// values "Streams" and "UnitOps" switch children to alphabetical ordering.
		/// </summary>
		public string NodeType
		{
			get;
			private set;
		}

		public string DisplayType
		{
			get;
			private set;
		}

		public HysysBrowserNode Parent
		{
			get;
			set;
		}

		public IHysysDocument Document
		{
			get;
			protected set;
		}

		/// <summary>
		/// The document of the nearest node, this one included, that has one; null when no such
		/// node exists.
		/// </summary>
		public IHysysDocument DocumentResolved
		{
			get
			{
				HysysBrowserNode hysysBrowserNode = this;
				while (hysysBrowserNode != null && hysysBrowserNode.Document == null)
				{
					hysysBrowserNode = hysysBrowserNode.Parent;
				}
				if (hysysBrowserNode == null)
				{
					return null;
				}
				return hysysBrowserNode.Document;
			}
		}

		public string DataPath
		{
			get;
			protected set;
		}

		/// <summary>
		/// The path of the nearest node, this one included, with a non-empty path; nodes with an
		/// empty path inherit an ancestor's. Empty string when no node has a path.
		/// </summary>
		public string DataPathResolved
		{
			get
			{
				HysysBrowserNode hysysBrowserNode = this;
				while (hysysBrowserNode != null && string.IsNullOrEmpty(hysysBrowserNode.DataPath))
				{
					hysysBrowserNode = hysysBrowserNode.Parent;
				}
				if (hysysBrowserNode == null)
				{
					return string.Empty;
				}
				return hysysBrowserNode.DataPath;
			}
		}

		public BrowserNodeMetadata NodeMetadata
		{
			get;
			set;
		}

		private bool IsBuiltInNode
		{
			get;
			set;
		}

		/// <summary>
		/// Built-in nodes look up a localized name keyed by their text with spaces and hyphens
		/// removed; for example, "Fluid Packages" uses the key "FluidPackages". A missing resource
		/// falls back to the base text.
		/// </summary>
		public override string TextReadOnly
		{
			get
			{
				if (IsBuiltInNode)
				{
					ResourceManager resourceManager = HysysNavigationTreeResource.ResourceManager;
					if (!string.IsNullOrEmpty(base.Text))
					{
						string name = base.Text.Replace(" ", "").Replace("-", "");
						string @string = resourceManager.GetString(name);
						if (!string.IsNullOrEmpty(@string))
						{
							return @string;
						}
					}
				}
				return base.TextReadOnly;
			}
		}

		private bool IsSubFlowSheet(string nodeType)
		{
			return !string.IsNullOrEmpty(nodeType) && this._specialSubFlowsheetNodeType.Contains(nodeType.Trim().ToUpper());
		}

		/// <summary>
		/// Built on first read. RefreshChildren fills a temporary list, which is sorted as in
		/// _childWatch_ValuesChanged and copied into the collection this node owns.
		/// </summary>
		public override NavigatorTreeNodeCollection Children
		{
			get
			{
				if (_children == null)
				{
					NavigatorTreeNodeCollection refreshedChildren = new NavigatorTreeNodeCollection();
					RefreshChildren(refreshedChildren);
					_children = CreateTreeNodeCollection();
					List<NavigatorTreeNode> list = null;
					if (NodeType == "Streams" || NodeType == "UnitOps")
					{
						List<HysysBrowserNode> list2 = refreshedChildren.Cast<HysysBrowserNode>().ToList();
						list2.Sort();
						list = list2.Cast<NavigatorTreeNode>().ToList();
					}
					else
					{
						list = (from node in refreshedChildren
						orderby ((HysysBrowserNode)node).NodeMetadata != null ? ((HysysBrowserNode)node).NodeMetadata.Ordinal : 0
						select node).ToList();
					}
					foreach (NavigatorTreeNode item in list)
					{
						HysysBrowserNode hysysBrowserNode = item as HysysBrowserNode;
						if (hysysBrowserNode != null)
						{
							// Children of sub-flowsheet-type nodes are forced to built-in so that
							// TextReadOnly localizes their names. Nodes with hidden metadata get
							// the Oil Manager visibility check.
							if (IsSubFlowSheet(NodeType) && !hysysBrowserNode.IsBuiltInNode)
							{
								hysysBrowserNode.IsBuiltInNode = true;
							}
							if (hysysBrowserNode.NodeMetadata != null && hysysBrowserNode.NodeMetadata.IsHidden)
							{
								hysysBrowserNode.SetInvisibleInCase();
							}
						}
						_children.Add(item);
					}
				}
				return _children;
			}
		}

		/// <summary>
		/// Override point for the owned collection that the Children getter fills.
		/// </summary>
		protected virtual NavigatorTreeNodeCollection CreateTreeNodeCollection()
		{
			return new NavigatorTreeNodeCollection(this);
		}

		/// <summary>
		/// Unloads every built child and drops the collection, then notifies listeners so that
		/// bindings reread Children, which rebuilds it.
		/// </summary>
		protected void ResetChildren()
		{
			if (_children != null)
			{
				foreach (NavigatorTreeNode item in _children)
				{
					HysysBrowserNode hysysBrowserNode = item as HysysBrowserNode;
					if (hysysBrowserNode != null)
					{
						hysysBrowserNode.Unload();
					}
				}
			}
			_children = null;
			OnChildrenChanged();
		}

		public event EventHandler ChildrenChanged;

		/// <summary>
		/// Raises ChildrenChanged and a property change for Children.
		/// </summary>
		protected void OnChildrenChanged()
		{
			if (this.ChildrenChanged != null)
			{
				this.ChildrenChanged(this, EventArgs.Empty);
			}
			OnPropertyChanged("Children");
		}

		/// <summary>
		/// Builds child nodes from catalogue rules. Nodes are only created when this node is
		/// expanded or is the root. Otherwise wouldHaveChildren records that at least one child would exist,
		/// and a single dummy child is added so the tree still shows an expander.
		/// </summary>
		protected virtual void RefreshChildren(NavigatorTreeNodeCollection children)
		{
			if (NodeMetadata != null && !NodeMetadata.IsLeafResolved)
			{
				// The root always builds its children; any other node builds them only while
				// expanded.
				bool buildNodes = IsExpanded || Parent == null;
				bool wouldHaveChildren = false;
				IHysysBrowserMetadataCatalog hysysBrowserMetadataCatalog = base.UnityContainer.Resolve<IHysysBrowserMetadataCatalog>();
				string[] childPaths = GetChildPaths();
				// Maps each child leaf id to its upper-case model, or to its type when the model
				// is empty. A repeated leaf id keeps the last value.
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				CxsBatchRequestData cxsBatchRequestData = null;
				if (childPaths != null && childPaths.Length > 0)
				{
					Collection<string> prefetchAttributes = new Collection<string>();
					CollectPrefetchChildAttributes(prefetchAttributes);
					cxsBatchRequestData = new CxsBatchRequestData();
					// One BatchGet fetches every prefetch attribute for every child path. The same
					// batch is later passed to each child's Initialize, so children do not query
					// the case one by one.
					if (prefetchAttributes.Count > 0)
					{
						string[] prefetchPaths = childPaths;
						for (int i = 0; i < prefetchPaths.Length; i++)
						{
							string dataPath = prefetchPaths[i];
							foreach (string attribute in prefetchAttributes)
							{
								cxsBatchRequestData.AddRequest(dataPath, attribute);
							}
						}
						object[] values = DocumentResolved.Case.BatchGet(cxsBatchRequestData);
						cxsBatchRequestData.UpdateRequestValues(values);
					}
					string[] walkedPaths = childPaths;
					for (int i = 0; i < walkedPaths.Length; i++)
					{
						string childPath = walkedPaths[i];
						string leafId = CxsPath.LeafId(childPath);
						// Example: an empty model and the type "valveop" map the leaf to
						// "VALVEOP". Upper-casing lets by-type rules compare without regard to
						// case.
						string childType = CxsConverter.ValueToString(cxsBatchRequestData.GetValue(childPath, "model"));
						if (string.IsNullOrEmpty(childType))
						{
							childType = CxsConverter.ValueToString(cxsBatchRequestData.GetValue(childPath, "type"));
						}
						dictionary[leafId] = childType.ToUpperInvariant();
					}
				}
				// Matching rules are sorted into four groups: always, one node per child, per
				// child with a given leaf id, and per child with a given type.
				Collection<BrowserNodeMetadata> alwaysMetadata = new Collection<BrowserNodeMetadata>();
				Collection<BrowserNodeMetadata> perChildMetadata = new Collection<BrowserNodeMetadata>();
				Collection<KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule>> byNameRules = new Collection<KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule>>();
				Collection<KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule>> byTypeRules = new Collection<KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule>>();
				IEnumerable<BrowserNodeMetadata> enumerable = hysysBrowserMetadataCatalog.EnumerateNodeMetadata();
				foreach (BrowserNodeMetadata browserNodeMetadata in enumerable)
				{
					// Only metadata that has rules and accepts this node is considered, and only
					// rules whose parent id is this node's NodeId.
					if (browserNodeMetadata.MatchingRules != null && browserNodeMetadata.IsOkayToAddIntoNode(this))
					{
						foreach (BrowserChildNodeMatchingRule matchingRule in browserNodeMetadata.MatchingRules)
						{
							if (matchingRule.ParentNodeId == NodeMetadata.NodeId)
							{
								switch (matchingRule.MatchMethod)
								{
								// Always rules apply only under the All filter.
								case BrowserChildNodeMatchMethod.Always:
									if (!((TreeNavigatorViewModel)RootViewModel).SelectedFilter.Equals(Resources.FilterAll))
									{
										continue;
									}
									alwaysMetadata.Add(browserNodeMetadata);
									continue;
								case BrowserChildNodeMatchMethod.PerCxsChild:
									perChildMetadata.Add(browserNodeMetadata);
									continue;
								// A by-name rule is kept only if some child has exactly that leaf
								// id. By-type rules break out of the switch to the type check
								// below, which compares upper-case values.
								case BrowserChildNodeMatchMethod.PerCxsChildByName:
									if (!dictionary.Keys.Contains(matchingRule.ChildKey))
									{
										continue;
									}
									byNameRules.Add(new KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule>(browserNodeMetadata, matchingRule));
									continue;
								case BrowserChildNodeMatchMethod.PerCxsChildByType:
									break;
								default:
									continue;
								}
								if (dictionary.Values.Contains(matchingRule.ChildKey.ToUpperInvariant()))
								{
									byTypeRules.Add(new KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule>(browserNodeMetadata, matchingRule));
								}
							}
						}
					}
				}
				// Always nodes are created in ordinal order on the resolved path, joined to the
				// metadata's relative path when one is set.
				if (alwaysMetadata.Count > 0)
				{
					foreach (BrowserNodeMetadata current in from child in alwaysMetadata
					orderby child.Ordinal
					select child)
					{
						if (buildNodes)
						{
							HysysBrowserNode childNode = base.UnityContainer.Resolve(current.NodeType) as HysysBrowserNode;
							string nodePath = DataPathResolved;
							if (!string.IsNullOrEmpty(current.RelativeDataPath))
							{
								nodePath = CxsPath.CombinePaths(nodePath, current.RelativeDataPath);
							}
							if (nodePath.Contains("@parent"))
							{
								string[] pathParts = nodePath.Split('.');
								StringBuilder stringBuilder = new StringBuilder();
								for (int j = pathParts.Length - 1; j >= 0; j--)
								{
									if (pathParts[j] == "@parent")
									{
										j--;
									}
									else
									{
										stringBuilder = new StringBuilder('.' + pathParts[j] + stringBuilder.ToString());
									}
								}
								if (!string.IsNullOrEmpty(stringBuilder.ToString()))
								{
									nodePath = stringBuilder.ToString().Substring(1);
								}
							}
							childNode.Initialize(this, current, nodePath, cxsBatchRequestData);
							children.Add(childNode);
						}
						else
						{
							wouldHaveChildren = true;
						}
					}
				}
				if (childPaths != null && childPaths.Length > 0)
				{
					string[] walkedPaths = childPaths;
					for (int i = 0; i < walkedPaths.Length; i++)
					{
						string childPath = walkedPaths[i];
						Collection<HysysBrowserNode> pathNodes = new Collection<HysysBrowserNode>();
						string leafId = CxsPath.LeafId(childPath);
						string childType = dictionary[leafId];
						// Children of type FEEDERBLOCKOBJECT get no nodes at all.
						if (!(childType == "FEEDERBLOCKOBJECT"))
						{
							// Every per-child metadata yields one node for each child path,
							// initialized with the child's own path.
							foreach (BrowserNodeMetadata metadata in perChildMetadata)
							{
								if (buildNodes)
								{
									HysysBrowserNode childNode = base.UnityContainer.Resolve(metadata.NodeType) as HysysBrowserNode;
									string combinedPath = childPath;
									if (!string.IsNullOrEmpty(metadata.RelativeDataPath))
									{
										combinedPath = CxsPath.CombinePaths(combinedPath, metadata.RelativeDataPath);
									}
									childNode.Initialize(this, metadata, childPath, cxsBatchRequestData);
									pathNodes.Add(childNode);
									if (metadata.IsHidden)
									{
										childNode.SetInvisibleInCase();
									}
								}
								else
								{
									wouldHaveChildren = true;
								}
							}
							// By-name rules add a node only for the child whose leaf id equals the
							// rule key.
							foreach (KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule> item in byNameRules)
							{
								if (item.Value.ChildKey == leafId)
								{
									if (buildNodes)
									{
										BrowserNodeMetadata metadata = item.Key;
										HysysBrowserNode childNode = base.UnityContainer.Resolve(metadata.NodeType) as HysysBrowserNode;
										string combinedPath = childPath;
										if (!string.IsNullOrEmpty(metadata.RelativeDataPath))
										{
											combinedPath = CxsPath.CombinePaths(combinedPath, metadata.RelativeDataPath);
										}
										childNode.Initialize(this, metadata, childPath, cxsBatchRequestData);
										pathNodes.Add(childNode);
										if (item.Key.IsHidden)
										{
											childNode.SetInvisibleInCase();
										}
									}
									else
									{
										wouldHaveChildren = true;
									}
								}
							}
							// By-type rules add a node for each child whose upper-case type equals
							// the rule key.
							foreach (KeyValuePair<BrowserNodeMetadata, BrowserChildNodeMatchingRule> item in byTypeRules)
							{
								if (item.Value.ChildKey.ToUpperInvariant() == childType)
								{
									if (buildNodes)
									{
										BrowserNodeMetadata metadata = item.Key;
										HysysBrowserNode childNode = base.UnityContainer.Resolve(metadata.NodeType) as HysysBrowserNode;
										string combinedPath = childPath;
										if (!string.IsNullOrEmpty(metadata.RelativeDataPath))
										{
											combinedPath = CxsPath.CombinePaths(combinedPath, metadata.RelativeDataPath);
										}
										childNode.Initialize(this, metadata, childPath, cxsBatchRequestData);
										pathNodes.Add(childNode);
										if (item.Key.IsHidden)
										{
											childNode.SetInvisibleInCase();
										}
									}
									else
									{
										wouldHaveChildren = true;
									}
								}
							}
							// Fallback lookup runs when expanded and no rule produced a node, or
							// when collapsed and nothing has yet signalled that a child would
							// exist.
							if ((buildNodes && pathNodes.Count == 0) || (!buildNodes && !wouldHaveChildren))
							{
								string typeKey = childType;
								string leafKey = NodeMetadata.NodeId + "." + leafId;
								BrowserNodeMetadata typeMetadata = hysysBrowserMetadataCatalog.GetNodeMetadata(typeKey);
								BrowserNodeMetadata leafMetadata = hysysBrowserMetadataCatalog.GetNodeMetadata(leafKey);
								BrowserNodeMetadata fallbackMetadata = null;
								// Metadata is looked up by type key and by "NodeId.leafId". When
								// neither exists, a generic form-backed entry that ignores child
								// paths is created and registered, so later lookups find it.
								if (typeMetadata == null && leafMetadata == null)
								{
									fallbackMetadata = new BrowserNodeMetadata
									{
										DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
										NodeId = (NodeMetadata.UseChildTypeAsDefaultKey ? typeKey : leafKey),
										IgnoreChildPaths = true
									};
									// Generic entries for the UnitOps and Streams children are
									// marked built-in and disallow actions.
									if ((leafId == "UnitOps" && childType == "UNITOPS") || (leafId == "Streams" && childType == "STREAMS"))
									{
										fallbackMetadata.IsActionAllowed = false;
										fallbackMetadata.IsBuiltIn = true;
									}
									hysysBrowserMetadataCatalog.RegisterMetadata(fallbackMetadata);
								}
								else if (typeMetadata != null && leafMetadata != null)
								{
									// When both lookups succeed, UseChildTypeAsDefaultKey decides
									// which one is used.
									fallbackMetadata = (NodeMetadata.UseChildTypeAsDefaultKey ? typeMetadata : leafMetadata);
								}
								else if (typeMetadata != null)
								{
									fallbackMetadata = typeMetadata;
								}
								else if (leafMetadata != null)
								{
									fallbackMetadata = leafMetadata;
								}
								// Hidden fallback metadata produces no node.
								if (fallbackMetadata != null && !fallbackMetadata.IsHidden)
								{
									if (buildNodes)
									{
										HysysBrowserNode childNode = base.UnityContainer.Resolve(fallbackMetadata.NodeType) as HysysBrowserNode;
										string combinedPath = childPath;
										if (!string.IsNullOrEmpty(fallbackMetadata.RelativeDataPath))
										{
											combinedPath = CxsPath.CombinePaths(combinedPath, fallbackMetadata.RelativeDataPath);
										}
										if (!((TreeNavigatorViewModel)RootViewModel).SelectedFilter.Equals(Resources.FilterAll))
										{
											// This changes the catalogue's metadata instance, so
											// the change also applies to every other node that
											// uses the same metadata.
											fallbackMetadata.HasSpecialChildren = false;
										}
										childNode.Initialize(this, fallbackMetadata, childPath, cxsBatchRequestData);
										pathNodes.Add(childNode);
									}
									else
									{
										wouldHaveChildren = true;
									}
								}
							}
							// Nodes for one child path are ordered by ordinal before they are
							// added, so each path's group keeps the case's child order.
							if (buildNodes)
							{
								foreach (HysysBrowserNode pathNode in from child in pathNodes
								orderby child.NodeMetadata.Ordinal
								select child)
								{
									children.Add(pathNode);
								}
							}
						}
					}
				}
				// A collapsed node that would have children gets one dummy child, which lets the
				// tree show an expander without building the real subtree.
				if (!buildNodes && wouldHaveChildren)
				{
					HysysBrowserDummyNode hysysBrowserDummyNode = base.UnityContainer.Resolve<HysysBrowserDummyNode>();
					hysysBrowserDummyNode.Initialize(this, null, "", null);
					children.Add(hysysBrowserDummyNode);
				}
			}
		}

		/// <summary>
		/// Returns null for leaves, for nodes that ignore child paths and have no special children,
		/// and when no document or resolved path exists.
		/// </summary>
		protected virtual string[] GetChildPaths()
		{
			if (NodeMetadata != null && !NodeMetadata.IsLeafResolved && (NodeMetadata.HasSpecialChildren || !NodeMetadata.IgnoreChildPaths))
			{
				IHysysDocument documentResolved = DocumentResolved;
				if (documentResolved == null)
				{
					return null;
				}
				string dataPathResolved = DataPathResolved;
				if (string.IsNullOrEmpty(dataPathResolved))
				{
					return null;
				}
				// Under a filter other than All, the top-level Streams node also lists streams
				// nested in sub-flowsheets, placed before the top-level streams.
				if (((TreeNavigatorViewModel)RootViewModel).SelectedFilter != Resources.FilterAll && dataPathResolved == "Top.appModel.FlowSheetObjects.Streams")
				{
					List<string> list = new List<string>();
					GetSubFlowsheetStreams(documentResolved, _objectRootPath, list);
					if (list != null)
					{
						list.AddRange((from child in documentResolved.Case.GetChildPaths(dataPathResolved)
						select child).ToList());
						return list.ToArray();
					}
				}
				// Special child suffixes are appended with no separator added, so each entry
				// carries its own; for example, "A.B" with ".X" gives "A.B.X".
				if (NodeMetadata.HasSpecialChildren && NodeMetadata.SpecialChildrenPath != null)
				{
					string[] specialChildrenPath = NodeMetadata.SpecialChildrenPath;
					string[] array = new string[specialChildrenPath.Length];
					for (int i = 0; i < NodeMetadata.SpecialChildrenPath.Length; i++)
					{
						array[i] = dataPathResolved + NodeMetadata.SpecialChildrenPath[i];
					}
					return array;
				}
				return documentResolved.Case.GetChildPaths(dataPathResolved);
			}
			return null;
		}

		/// <summary>
		/// Walks the unit ops under the start path. A TemplateOpObject adds its ".Streams" children
		/// and recurses into ".UnitOps". Column types do the same under ".My SubFlowsheet". The
		/// recursion appends into the same list that was passed in.
		/// </summary>
		private List<string> GetSubFlowsheetStreams(IHysysDocument document, string objectRootPath, List<string> subStreamsPaths)
		{
			string[] childPaths = document.Case.GetChildPaths(objectRootPath);
			if (childPaths != null)
			{
				string[] array = childPaths;
				for (int i = 0; i < array.Length; i++)
				{
					string nodepath = array[i];
					object nodeType = GetNodeType(nodepath);
					if (nodeType != null && nodeType.Equals("TemplateOpObject"))
					{
						subStreamsPaths.AddRange((from child in document.Case.GetChildPaths(nodepath + ".Streams")
						select child).ToList());
						(from child in subStreamsPaths
						select child).ToList().AddRange(GetSubFlowsheetStreams(document, nodepath + ".UnitOps", subStreamsPaths));
					}
					else if (nodeType != null && columnObjects.Contains(nodeType))
					{
						subStreamsPaths.AddRange((from child in document.Case.GetChildPaths(nodepath + ".My SubFlowsheet.Streams")
						select child).ToList());
						(from child in subStreamsPaths
						select child).ToList().AddRange(GetSubFlowsheetStreams(document, nodepath + ".My SubFlowsheet.UnitOps", subStreamsPaths));
					}
				}
				return (from child in subStreamsPaths
				select child).ToList();
			}
			return null;
		}

		/// <summary>
		/// Makes one BatchGet call per path, returning the raw type value, or null without a
		/// document or result.
		/// </summary>
		private object GetNodeType(string Nodepath)
		{
			IHysysDocument documentResolved = DocumentResolved;
			if (documentResolved == null)
			{
				return null;
			}
			CxsBatchRequestData cxsBatchRequestData = new CxsBatchRequestData();
			cxsBatchRequestData.AddRequest(Nodepath, "type");
			object[] array = documentResolved.Case.BatchGet(cxsBatchRequestData);
			if (array != null && array.Length != 0)
			{
				return array[0];
			}
			return null;
		}

		/// <summary>
		/// Both outputs default to empty. Type and display_type are requested in one batch, and the
		/// result indexes follow the request order.
		/// </summary>
		private void GetNodeTypes(string path, out string type, out string displayType)
		{
			type = string.Empty;
			displayType = string.Empty;
			IHysysDocument documentResolved = DocumentResolved;
			if (documentResolved == null)
			{
				return;
			}
			CxsBatchRequestData cxsBatchRequestData = new CxsBatchRequestData();
			cxsBatchRequestData.AddRequest(path, "type");
			cxsBatchRequestData.AddRequest(path, "display_type");
			object[] array = documentResolved.Case.BatchGet(cxsBatchRequestData);
			if (array != null && array.Length != 0)
			{
				type = array[0].ToString();
			}
			if (array != null && array.Length > 1)
			{
				displayType = array[1].ToString();
			}
		}

		/// <summary>
		/// Overridable list of attributes to prefetch. RefreshChildren reads "model" and "type"
		/// from the batch, and Initialize reads "type" and "display_type", so overrides need to
		/// keep those attributes.
		/// </summary>
		protected virtual void CollectPrefetchChildAttributes(Collection<string> prefetchAttributes)
		{
			prefetchAttributes.Add("type");
			prefetchAttributes.Add("model");
			prefetchAttributes.Add("child_ids");
			prefetchAttributes.Add("status");
			prefetchAttributes.Add("display_type");
		}

		/// <summary>
		/// Reading Children may build the children; the match is on exact raw text.
		/// </summary>
		public virtual SimpleNavigatorTreeNode FindChild(string childName)
		{
			foreach (NavigatorTreeNode item in Children)
			{
				SimpleNavigatorTreeNode simpleNavigatorTreeNode = item as SimpleNavigatorTreeNode;
				if (simpleNavigatorTreeNode != null && simpleNavigatorTreeNode.Text == childName)
				{
					return simpleNavigatorTreeNode;
				}
			}
			return null;
		}

		public override void OnContextMenuOpening(ContextMenuEventArgs e, ContextMenu contextMenuToShow)
		{
			// When the menu holds exactly two items, the first is removed before the node-specific
			// items are appended.
			if (contextMenuToShow != null && contextMenuToShow.Items.Count == 2)
			{
				contextMenuToShow.Items.RemoveAt(0);
			}
			TreeNavigatorView owner = Infragistics.Windows.Utilities.GetAncestorFromType(e.OriginalSource as System.Windows.DependencyObject, typeof(TreeNavigatorView), true) as TreeNavigatorView;
			HysysBrowserNodeContextMenu.AppendContextMenuItemsToNode(owner, this, contextMenuToShow);
			base.OnContextMenuOpening(e, contextMenuToShow);
		}

		protected override void OnIsSelectedChanged()
		{
			base.OnIsSelectedChanged();
		}

		/// <summary>
		/// Detaches this node's two handlers and clears the provider, which also runs
		/// OnProviderChanged; children are not visited.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_childWatch != null)
				{
					_childWatch.ValuesChanged -= _childWatch_ValuesChanged;
					_childWatch = null;
				}
				if (_statusWatch != null)
				{
					_statusWatch.ValuesChanged -= _statusWatch_ValuesChanged;
					_statusWatch = null;
				}
				Provider = null;
			}
		}

		/// <summary>
		/// Orders by the localized display text; List.Sort uses this for Streams and UnitOps
		/// children.
		/// </summary>
		public int CompareTo(HysysBrowserNode other)
		{
			return StringHelper.CompareAlphabetical(base.TextReadOnly, other.TextReadOnly);
		}

		/// <summary>
		/// Two nodes are equal when they hold the same metadata instance and resolve to the same
		/// path; two nulls are equal. Used with Contains throughout the child merge.
		/// </summary>
		public class NavigatorTreeNodeComparer : IEqualityComparer<NavigatorTreeNode>
		{
			public bool Equals(NavigatorTreeNode x, NavigatorTreeNode y)
			{
				if (x == null && y == null)
				{
					return true;
				}
				if (x == null || y == null)
				{
					return false;
				}
				HysysBrowserNode first = x as HysysBrowserNode;
				HysysBrowserNode second = y as HysysBrowserNode;
				return (object)first.NodeMetadata == second.NodeMetadata && first.DataPathResolved == second.DataPathResolved;
			}

			public int GetHashCode(NavigatorTreeNode obj)
			{
				return obj.GetHashCode();
			}
		}
	}
}
