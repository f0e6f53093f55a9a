/*
 * Four metadata classes each place nodes of one object type under a fixed root folder: stream
 * analysis, model analysis, parameter analysis or equipment design. Each constructor passes the id
 * to the base, which stores it as NodeId. It then installs one PerCxsChildByType rule whose
 * ChildKey is that same id, and turns IgnoreChildPaths on. The classes differ only in the parent
 * id. A caller builds one per type id and hands it to the catalog, which keys it by NodeId.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Specialized metadata to define stream analysis form nodes
    /// </summary>
    public class BrowserUtilStreamAnalysisNodeMetadata : BrowserNodeMetadata
    {
        public BrowserUtilStreamAnalysisNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // Both base constructors leave MatchingRules null, so this assignment is what gives
            // the node any rule; it holds exactly one entry.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // Only this parent id separates the class from its three siblings; for an id
                    // "X" the result is NodeId "X" and ChildKey "X" under "RootNode.Stream
                    // Analysis".
                    ParentNodeId = "RootNode.Stream Analysis",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            // The property's default is false and neither base constructor sets it, so only lines
            // like this make it true.
            this.IgnoreChildPaths = true;
        }
    }


    /// <summary>
    /// Specialized metadata to define model analysis form nodes
    /// </summary>
    public class BrowserUtilModelAnalysisNodeMetadata : BrowserNodeMetadata
    {
        public BrowserUtilModelAnalysisNodeMetadata(string nodeid)
            : base(nodeid)
        {
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.Model Analysis",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }
    }

    /// <summary>
    /// Specialized metadata to define parameter analysis form nodes
    /// </summary>
    public class BrowserUtilParameterAnalysisNodeMetadata : BrowserNodeMetadata
    {
        public BrowserUtilParameterAnalysisNodeMetadata(string nodeid)
            : base(nodeid)
        {
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.Parameter Analysis",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid

                }
            };

            this.IgnoreChildPaths = true;
        }
    }

    /// <summary>
    /// Specialized metadata to define equipment design form nodes
    /// </summary>
    public class BrowserUtilEquipmentDesignNodeMetadata : BrowserNodeMetadata
    {
        public BrowserUtilEquipmentDesignNodeMetadata(string nodeid)
            : base(nodeid)
        {
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    ParentNodeId = "RootNode.Equipment Design",
                    MatchMethod = BrowserChildNodeMatchMethod.PerCxsChildByType,
                    ChildKey = nodeid
                }
            };

            this.IgnoreChildPaths = true;
        }
    }
}
