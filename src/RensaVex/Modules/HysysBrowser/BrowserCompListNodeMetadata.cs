using System.Collections.ObjectModel;

/// <summary>
/// Concrete implementation of browser node metadata provides default information for Complist.
/// </summary>
namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// The same type is used for more than one list id. Each instance gets its own rule keyed on
    /// the id it is given.
    /// </summary>
    public class BrowserCompListNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// parent comporing list class.
        /// </summary>
        public BrowserCompListNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // These are all the rules by which the Component List object can be added
            // to the Navigation Tree.
            // In Hysys, a component list object whose parent is a Compliste document.
            // In other words, all Complist documents must allow Complists to be added underneath.

            // separated the HY.Complist object rule from the APROP object Rule.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // ChildKey is set to the node id, so each list type matches only its own
                    // children under Components.
                    ParentNodeId = "PropertiesRootNode.Components",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            // make sure the static leaf nodes do not inherit
            // these children-of-CXS-parented-static-node's CXSPath-node associations
            this.IgnoreChildPaths = true;
        }
    }
}
