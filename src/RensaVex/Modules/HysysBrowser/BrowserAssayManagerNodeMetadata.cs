/*
 * Metadata that places Assay Manager objects under PropertiesRootNode.OilManager.AssayManager,
 * with one PerCxsChildByType rule keyed by the node id and with IgnoreChildPaths set.
 */
using System.Collections.ObjectModel;


namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for Assay Manager
    /// </summary>
    public class BrowserAssayManagerNodeMetadata : BrowserNodeMetadata
    {
        public BrowserAssayManagerNodeMetadata(string nodeid) : base(nodeid)
        {

            // When registered with id "ASSAYOBJECT", this gives NodeId and ChildKey the same
            // value, "ASSAYOBJECT".
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {                new BrowserChildNodeMatchingRule 
                {                    ParentNodeId = "PropertiesRootNode.OilManager.AssayManager",
                     MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid                }
            };
            this.IgnoreChildPaths = true;
        }
    }
}
