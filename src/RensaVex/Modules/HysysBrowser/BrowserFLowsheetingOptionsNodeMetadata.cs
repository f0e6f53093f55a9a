/*
 * Metadata for flowsheeting options nodes, whose parent id comes from the caller and whose single
 * PerCxsChildByType rule is keyed by the node id.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Flowsheetingoptions nodes.
    /// </summary>
    public class BrowserFLowsheetingOptionsNodeMetadata : BrowserNodeMetadata
    {
        public BrowserFLowsheetingOptionsNodeMetadata(string nodeid, string parentNodeId)
            : base()
        {
            // The parameterless base constructor stores no id, so NodeId is set here.
            this.NodeId = nodeid;

            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = parentNodeId,
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };
            // This leaves IgnoreChildPaths false, the same as the property default, unlike the
            // classes that have a fixed parent.
            this.IgnoreChildPaths = false;
        }
    }
}
