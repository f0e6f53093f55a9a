/*
 * Metadata that attaches an "EDR Console" node to HEAT EXCHANGER parents with an Always rule, and
 * makes the tree build a HysysBrowserHeatExchangerNode for it.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    public class BrowserHeatExchangerNodeMetadata : BrowserNodeMetadata
    {
        public BrowserHeatExchangerNodeMetadata(string nodeid)
            : base(nodeid)
        {
            MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                {
                    ParentNodeId = "HEAT EXCHANGER",
                    MatchMethod = BrowserChildNodeMatchMethod.Always,
                    ChildKey = nodeid
                }
            };

            IgnoreChildPaths = true;

            DisplayText = "EDR Console";
        }

        /// <summary>
        /// This overrides the base, which returns HysysBrowserNode, so this metadata yields the
        /// specialised node type.
        /// </summary>
        public override System.Type NodeType
        {
            get 
            {
                return typeof(HysysBrowserHeatExchangerNode); 
            }
        }
    }
}
