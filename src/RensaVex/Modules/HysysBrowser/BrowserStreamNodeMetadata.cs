/*
 * Metadata that places stream nodes under RootNode.Streams through one PerCxsChildByType rule
 * keyed by the id passed in, with IgnoreChildPaths switched on.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Stream nodes.
    /// </summary>
    public class BrowserStreamNodeMetadata : BrowserNodeMetadata
    {
        public BrowserStreamNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // Each instance gets a fresh one-entry collection, so stream metadata objects do not
            // share rules.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.Streams",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };


            this.IgnoreChildPaths = true;
        }

    }
}
