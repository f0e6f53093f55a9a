/*
 * Metadata that places unit operation nodes under RootNode.UnitOps through one PerCxsChildByType
 * rule whose ChildKey equals the id passed in, with IgnoreChildPaths turned on.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Provides an object to hold the metadata about the object nodes
    /// </summary>
    public class BrowserBlockNodeMetadata : BrowserNodeMetadata
    {
        public BrowserBlockNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // This replaces the base's null MatchingRules; without it the node would carry no
            // parent rule.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.UnitOps",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }

    }
}
