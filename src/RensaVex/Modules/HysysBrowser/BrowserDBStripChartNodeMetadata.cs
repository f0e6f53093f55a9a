/*
 * Metadata that places strip chart nodes under RootNode.Strip Charts with one PerCxsChildByType
 * rule keyed by the id passed in, and with IgnoreChildPaths set.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Strip Chart nodes.
    /// </summary>
    public class BrowserDBStripChartNodeMetadata : BrowserNodeMetadata
    {
        public BrowserDBStripChartNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // When registered as "STRIP CHART", NodeId and ChildKey both become "STRIP CHART"; a
            // second registration with that id would replace this one in the catalog.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.Strip Charts",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };
            this.IgnoreChildPaths = true;
        }
    }
}
