using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for Correlation Packages
    /// </summary>
    public class BrowserRxnNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// The parent path is passed in, so one type can serve several folders. Each instance still
        /// carries only one rule.
        /// </summary>
        public BrowserRxnNodeMetadata(string parentPath, string nodeid)
            : base(nodeid)
        {
            // make sure the static leaf nodes do not inherit
            // these children-of-CXS-parented-static-node's CXSPath-node associations
            this.IgnoreChildPaths = true;

            // The rule is built after IgnoreChildPaths is set; the two are independent, so their
            // order has no effect.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // A null or wrong parentPath means no folder matches this node.
                    ParentNodeId = parentPath,
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };
        }
    }
}
