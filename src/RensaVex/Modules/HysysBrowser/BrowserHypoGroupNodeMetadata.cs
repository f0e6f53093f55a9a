/*
 * Metadata that places hypothetical group objects under PropertiesRootNode.Hypotheticals, with one
 * PerCxsChildByType rule keyed by the node id and with IgnoreChildPaths turned on.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for  Hypo Animation Group
    /// </summary>
    public class BrowserHypoGroupNodeMetadata : BrowserNodeMetadata
    {
        public BrowserHypoGroupNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // With the registered id "HYPOGROUPOBJECT", NodeId and ChildKey are both
            // "HYPOGROUPOBJECT"; without this assignment MatchingRules stays null.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "PropertiesRootNode.Hypotheticals",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }
    }
}
