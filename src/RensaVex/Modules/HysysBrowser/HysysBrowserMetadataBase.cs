using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;


namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Rule for handling a single parent with respect to child node metadata.
    /// </summary>
    public class BrowserChildNodeMatchingRule
    {
        /// <summary>
        /// Identifies the node that is parent for the metadata in question.
        /// </summary>
        public string ParentNodeId { get; set; }
        /// <summary>
        /// Identifies the key to be used in finding matches against the id from the CXS.
        /// </summary>
        public string ChildKey { get; set; }
        /// <summary>
        /// Method for determining match between child node metadata and the parent match rule.
        /// </summary>
        public BrowserChildNodeMatchMethod MatchMethod { get; set; }
    }

    /// <summary>
    /// Concrete implementation of browser node metadata. This is the default for nodes that do not specify metadata.
    /// </summary>
    public class BrowserNodeMetadata
    {
        /// <summary>
        /// This constructor leaves NodeId null, so a caller must set NodeId before calling
        /// RegisterMetadata. The catalog uses NodeId as a dictionary key, and a null key throws
        /// ArgumentNullException.
        /// </summary>
        public BrowserNodeMetadata()
        {
            // Actions are allowed by default; a node has to opt out explicitly.
            IsActionAllowed = true;
            IsHidden = false;
            UseChildTypeAsDefaultKey = false;
            IsOil = false;
            IsBuiltIn = false;
            HasSpecialChildren = false;
            HasSubFlowsheet = false;
        }

        /// <summary>
        /// This constructor sets only some of the flags. The others keep the bool default of false,
        /// which matches what the parameterless constructor assigns.
        /// </summary>
        public BrowserNodeMetadata(string nodeId)
        {
            // NodeId becomes the catalog key and also the prefix for default child ids.
            NodeId = nodeId;
            IsActionAllowed = true;
            IsHidden = false;
            HasSpecialChildren = false;
            HasSubFlowsheet = false;
        }
        #region IBrowserNodeMetadata Members

        /// <summary>
        /// Identifies the node path that is represented by this class.
        /// </summary>
        public string NodeId { get; set; }


        /// <summary>
        /// Indicates whether or not the node is a leaf, that is, has no children.
        /// </summary>
        public Nullable<bool> IsLeaf { get; set; }

        /// <summary>
        /// This reads a null IsLeaf as "not a leaf", so a node whose leaf state is unknown can
        /// still expand.
        /// </summary>
        public bool IsLeafResolved
        { 
            // With IsLeaf null this returns false; with IsLeaf true it returns true.
            get { return IsLeaf ?? false; } 
        }

        /// <summary>
        /// Indicates whether or not this node is hidden.
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Indicates whether or not action is allowed on this node
        /// </summary>
        public bool IsActionAllowed { get; set; }

        /// <summary>
        /// Indicates whether or not the node is a built-in node under root node.
        /// These built-in nodes are always put under root node and their children will be added before adding to tree nodes 
        /// under stream analysis
        /// </summary>
        public bool IsBuiltIn { get; set; }

        /// <summary>
        /// Indicates whether or not the node has subflowsheet
        /// </summary>
        public bool HasSubFlowsheet { get; set; }

        /// <summary>
        /// Indicates whether or not we have special child underneath this node
        /// </summary>
        public bool HasSpecialChildren { get; set; }

        /// <summary>
        /// The special children path ID in CXS DB if any
        /// </summary>
        public string[] SpecialChildrenPath { get; set; }

        /// <summary>
        /// When children are determined and the defaults adorned, they receive a key based on the name of the node.
        /// Child nodes may request to have that default converted to their nodeType will.  This is useful for
        /// pattern matching rules like PerCxsTypesByName.
        /// </summary>
        public virtual string DefaultChildIdFromName(string childName)
        {
            // For example, NodeId "RootNode.Streams" and childName "Feed" give
            // "RootNode.Streams.Feed". A null NodeId produces ".Feed".
            return NodeId + "." + childName;
        }

        /// <summary>
        /// When children are determined and the defaults adorned, they receive a key based on the name of the node.
        /// Child nodes may request to have that default converted to their nodeType will.  This is useful for
        /// pattern matching rules like PerCxsTypesByName.
        /// </summary>
        public bool UseChildTypeAsDefaultKey { get; set; }

        /// <summary>
        /// The type of form to use as default for activation.  This must be specified before the form can be opened.
        /// </summary>
        public Type DefaultFormType { get; set; }

        /// <summary>
        /// The PROG ID of the COM form to use as the default for this node type.
        /// </summary>
        public string DefaultFormProgId { get; set; }

        /// <summary>
        /// Prog Type for Results Form
        /// </summary>
        public Type DefaultResultsFormProgType { get; set; }

        /// <summary>
        /// The PROG ID of the COM form to use as the default for this node type.
        /// </summary>
        public string DefaultResultsFormProgId { get; set; }

        /// <summary>
        /// This is the display text to be put into the navigation control.
        /// </summary>
        public string DisplayText { get; set; }
        /// <summary>
        /// Collection of matching rules based on information from the parent.  These may include things like if the 
        /// parent is of a particular type, or if the global key provided by the cxs layer is one this node knows about.
        /// </summary>
        public Collection<BrowserChildNodeMatchingRule> MatchingRules { get; set; }
        /// <summary>
        /// The metadata can optionally supply an ordinal to define where the node is displayed relative to other
        /// nodes in the tree (for example, adding properties before or after valuations).
        /// The default is zero, or unspecified.
        /// </summary>
        public int Ordinal { get; set; }
        /// <summary>
        /// The CCPath as maintained in the CxsData table.  When the metadata uses id retrieval, this may be ignored.
        /// </summary>
        public Collection<string> CCPaths { get; set; }
        /// <summary>
        /// True if metadata is based on CCID, false if based on CCPath.
        /// </summary>
        public Nullable<bool> CCById { get; set; }
        /// <summary>
        /// Collection of IDs of the panels to display in the Output Results section.
        /// </summary>
        public string[] StatusPanes { get; set; }
        /// <summary>
        /// Properties in the declared metadata have a relative path under the parent.  This is that relative data path.
        /// For example: HEAT TRANSFER OPERATION has full path /RootNode.UnitOps/HEAT EXCHANGER[n], where n is some id.  The
        /// relative path is 'BarCurve' for both bar curve matches.  If relative data path and CCPath are both provided, the
        /// node construction will glue the CCPath onto the description of the parent instance and come up with something
        /// like /HEAT EXCHANGER(n).BarCurve.
        /// </summary>
        public string RelativeDataPath { get; set; }
        /// <summary>
        /// When a CCPath is given, we normally use both the relative path and the parent path in determining child
        /// metadata and matching rules.  Providing true here removes concatenation of both when trying to match
        /// children.
        /// </summary>
        public bool IgnoreChildPaths { get; set; }
        /// <summary>
        /// The node image for this type of node. These are set as static resources in App.xaml and are accessed through name.
        /// </summary>
        public BrowserNodeImageSet ImageSet { get; set; }


        /// <summary>
        /// This stays null unless a caller assigns a dictionary; nothing here creates one.
        /// </summary>
        public Dictionary<string, object> ExtraFormParameters { get; set; }

        /// <summary>
        /// This also stays null unless it is assigned; it is separate from the input form
        /// parameters.
        /// </summary>
        public Dictionary<string, object> ExtraResultFormParameters { get; set; }

        /// <summary>
        /// If not set, this holds the enum's zero value; the registrations shown all set it to
        /// Mixed.
        /// </summary>
        public BrowserFormType FormFilter { get; set; }

        /// <summary>
        /// Null here means the caller did not specify a value, which is different from an explicit
        /// false.
        /// </summary>
        public Nullable<bool> UseStatusForCompletion { get; set; }

        /// <summary>
        /// This is to enable benchmark COA to provide a relative path of the main node to open the form
        /// as we use the COA path as ID and that is different from what HYSYS actually supports.
        /// </summary>
        public string DefaultFormRelativePath { get; set; }

        /// <summary>
        /// For multiple result forms, the relative path is used to locate children form objects for a given parent
        /// which could be either an activity or a node.
        /// </summary>
        public string DefaultResultFormRelativePath { get; set; }


        /// <summary>
        /// this should test the source against the target as a parent.
        /// If the metadata only allows a component list node as a child of another fluid.
        /// </summary>
        public virtual bool IsOkayToAddIntoNode(HysysBrowserNode targetNode)
        {
            // A null target is rejected even though the base rule otherwise accepts every node.
            if (targetNode == null)
            {
                throw new ArgumentNullException("targetNode");
            }
            // The base class puts no restriction on the parent. Subclasses override this method to
            // restrict it.
            return true;
        }


        /// <summary>
        /// Indicates the type of node object to be created when adding this metadata to the tree.
        /// </summary>
        public virtual Type NodeType
        {
            // Subclasses override this to have a specialised node class created for their nodes.
            get
            {
                return typeof(HysysBrowserNode);
            }
        }

        /// <summary>
        /// Indicates if we are in an oil flowsheet
        /// </summary>
        public bool IsOil { get; set; }

        #endregion
    }

}
