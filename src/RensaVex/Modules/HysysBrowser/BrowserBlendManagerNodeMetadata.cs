using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for Blend Manager
    /// </summary>
    public class BrowserBlendManagerNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// construtor for Blend Manager
        /// </summary>
        public BrowserBlendManagerNodeMetadata(string nodeid)
            : base(nodeid)
        {

            // This places the node under the blend manager, which sits beneath the oil manager.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // This must equal the blend manager folder's node id exactly.
                    ParentNodeId = "PropertiesRootNode.OilManager.BlendManager",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            // This stops the parent path from being joined onto the child path when matching.
            this.IgnoreChildPaths = true;
        }
    }
}
