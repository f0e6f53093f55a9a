using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Concrete implementation of browser node metadata provides default information for Fluidobject.
    /// </summary>
    public class BrowserFluidPkgNodeMetadata : BrowserNodeMetadata
    {
        /// <summary>
        /// parent comporing list class.
        /// </summary>
        public BrowserFluidPkgNodeMetadata(string nodeid)
            : base(nodeid)
        {
            // These are all the rules by which the FPKG Object can be added
            // to the Navigation Tree.
            // In Hysys, a Fluid Package whose parent is a Compliste document.
            // In other words, all Complist documents must allow Fluid Packages to be added underneath.

            // separated the HY.Complist object rule from the APROP object Rule.
            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // ChildKey is the node's own id, so only children of this type go under the
                    // Fluid Packages folder.
                    ParentNodeId = "PropertiesRootNode.Fluid Packages",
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
