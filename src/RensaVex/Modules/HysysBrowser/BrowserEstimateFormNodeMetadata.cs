/*
 * Form node metadata that passes every constructor argument unchanged to the base class and
 * reports the estimate node as its type.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public class BrowserEstimateFormNodeMetadata : BrowserFormNodeMetadata
    {
        public BrowserEstimateFormNodeMetadata(string parentNodeId, string formLocalId, string displayName = null)
            : base(parentNodeId, formLocalId, displayName)
        {
        }

        /// <summary>
        /// The node type is the only behaviour this class adds to the base metadata.
        /// </summary>
        public override System.Type NodeType => typeof(HysysBrowserEstimateNode);
    }
}
