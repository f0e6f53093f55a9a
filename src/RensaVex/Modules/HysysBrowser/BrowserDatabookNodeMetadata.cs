using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Databook nodes
    /// The databook can be a Process Data Table or a Strip Chart.
    /// </summary>
    public class BrowserDatabookNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// In the code shown, only the process data table registers with this type.
        /// </summary>
        public BrowserDatabookNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // A single rule places the node under the Data Tables folder.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // This must equal the folder node id exactly.
                    ParentNodeId = "RootNode.Data Tables",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };
            // This stops the folder path from being joined onto the child path when matching.
            this.IgnoreChildPaths = true;
        }
    }
}
