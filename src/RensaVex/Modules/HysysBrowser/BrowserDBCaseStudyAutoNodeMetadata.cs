/*
 * Metadata that places case study nodes under RootNode.Case Studies through one PerCxsChildByType
 * rule keyed by the node id, with IgnoreChildPaths on.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the Case Study nodes.
    /// </summary>
    public class BrowserDBCaseStudyAutoNodeMetadata : BrowserNodeMetadata
    {
        public BrowserDBCaseStudyAutoNodeMetadata(string nodeid)
            : base(nodeid)
        {
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // BrowserDataFitNodeMetadata names the same parent, so both node kinds sit
                    // under this folder and are told apart by ChildKey.
                    ParentNodeId = "RootNode.Case Studies",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }
    }
}
