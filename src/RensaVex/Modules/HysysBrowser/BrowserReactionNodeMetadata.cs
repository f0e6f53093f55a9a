/*
 * Metadata that places reaction objects under PropertiesRootNode.Reactions through a single
 * PerCxsChildByType rule whose ChildKey is the node id, with IgnoreChildPaths true.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default reactions.
    /// </summary>
    public class BrowserReactionNodeMetadata : BrowserNodeMetadata
    {
        public BrowserReactionNodeMetadata(string nodeid)
            : base(nodeid)
        {
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "PropertiesRootNode.Reactions",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            // Neither base constructor touches IgnoreChildPaths, so without this line it would
            // stay false.
            this.IgnoreChildPaths = true;
        }
    }
}
