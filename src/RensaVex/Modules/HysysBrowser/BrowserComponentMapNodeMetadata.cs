/*
 * Metadata that places component map objects under PropertiesRootNode.ComponentMaps, with a single
 * PerCxsChildByType rule and with IgnoreChildPaths set true.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for Component Map
    /// </summary>
    public class BrowserComponentMapNodeMetadata : BrowserNodeMetadata
    {
        public BrowserComponentMapNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // With the registered id "COMPONENTMAPPEROBJECT", NodeId and the rule's ChildKey are
            // both that string, and the catalog keys the entry by it.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "PropertiesRootNode.ComponentMaps",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }
    }
}
