using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default info for UserProperties.
    /// </summary>
    public class BrowserUserPropertyNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// The node id passed in becomes both the catalog key and the ChildKey.
        /// </summary>
        public BrowserUserPropertyNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // A single rule places the node under the UserProperties folder.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // This must equal the folder node id exactly.
                    ParentNodeId = "PropertiesRootNode.UserProperties",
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
