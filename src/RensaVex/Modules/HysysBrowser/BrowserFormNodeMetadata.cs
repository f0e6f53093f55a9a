/*
 * Metadata for a leaf form node: its id joins the parent id and a local form id, its text falls
 * back to the local id, and it matches its parent unconditionally.
 */
using System.Collections.ObjectModel;

namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Defines an object to provide metadata about a ODF form node metadata.
    /// </summary>
    public class BrowserFormNodeMetadata : BrowserNodeMetadata
    {
        public BrowserFormNodeMetadata(string parentNodeId, string formLocalId, string displayName = null)
            : base()
        {
            // For parent "RootNode.Streams" and local id "Worksheet", the NodeId is
            // "RootNode.Streams.Worksheet".
            this.NodeId = parentNodeId + "." + formLocalId;

            if (string.IsNullOrEmpty(displayName))
            {
                this.DisplayText = formLocalId;
            }
            else
            {
                this.DisplayText = displayName;
            }


            this.MatchingRules = new Collection<BrowserChildNodeMatchingRule>
            {
                new BrowserChildNodeMatchingRule 
                { 
                    // An Always match needs no ChildKey, so none is set.
                    ParentNodeId = parentNodeId,
                    MatchMethod = BrowserChildNodeMatchMethod.Always
                }
            };

            this.IsLeaf = true;
            this.ImageSet = BrowserNodeImageSet.Form;
        }

    }
}
