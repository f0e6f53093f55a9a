/*
 * Metadata that places petroleum assay manager objects under PropertiesRootNode.PetAssMgr, using
 * one PerCxsChildByType rule keyed by the node id and setting IgnoreChildPaths.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for Petroleum Assay Manager
    /// </summary>
    public class BrowserPetAssMgrNodeMetadata : BrowserNodeMetadata
    {
        public BrowserPetAssMgrNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // The id given to the constructor serves as both the catalog key (NodeId) and the
            // rule's ChildKey, so the two cannot drift apart.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "PropertiesRootNode.PetAssMgr",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }
    }
}
