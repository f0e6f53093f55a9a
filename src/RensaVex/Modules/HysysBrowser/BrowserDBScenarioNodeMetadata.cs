using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Data Recorder scenario nodes.
    /// </summary>
    public class BrowserDBScenarioNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// The node id passed in becomes both the catalog key and the ChildKey.
        /// </summary>
        public BrowserDBScenarioNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // A single rule places the node under the Data Recorder folder.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // This must equal the folder node id exactly.
                    ParentNodeId = "RootNode.Data Recorder",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            // This stops the folder path from being joined onto the child path when matching.
            this.IgnoreChildPaths = true;
        }
    }
}
