/*
 * Metadata that places data fit nodes under RootNode.Case Studies, the parent that case study
 * nodes also use, with one PerCxsChildByType rule and with IgnoreChildPaths on.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Data Fit nodes.
    /// </summary>
    public class BrowserDataFitNodeMetadata : BrowserNodeMetadata
    {
        public BrowserDataFitNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // When registered as "DATA FIT", the rule's ChildKey is "DATA FIT", which sets these
            // children apart from case studies under the shared parent.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.Case Studies",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid
                }
            };
            this.IgnoreChildPaths = true;
        }
    }
}
