/*
 * Registers the reaction set node and its reaction type nodes. The reaction set node is registered
 * first, and its NodeId is then passed as the parent to ODFFormReactionBrowserMetadata. That
 * parent is used for ten built-in reaction types and for each non-empty type name the app session
 * reports as derived from ExtnKineticReactionObject. Those extension names are upper-cased to
 * match the built-in keys.
 */
using BelneLia.RensaVex.Infrastructure;

namespace RensaVex.Modules.HysysBrowser
{
    // Metadata for form type is ODF Reactions
	public static class ODFFormReactionBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog, string parentPath, string strNodeType)
		{
			// Each reaction node is created with the parent's node id, which ties it to the
			// reaction set.
			var metadata = new BrowserRxnNodeMetadata(parentPath, strNodeType)
			{
                FormFilter = BrowserFormType.Mixed,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };
            catalog.RegisterMetadata(metadata);
        }
	}

    public static class ReactionSetBrowserMetadata
    {
        /// <summary>
        /// Holds the reaction set metadata from the most recent Register call; it stays null until
        /// Register runs.
        /// </summary>
        public static BrowserReactionNodeMetadata reactionsetNode = null;

        public static void Register(IHysysBrowserMetadataCatalog catalog)
        { 
            reactionsetNode = new
                BrowserReactionNodeMetadata("REACTION SET")
            {
                FormFilter = BrowserFormType.Mixed,
                IgnoreChildPaths = false,
                DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
            };

            catalog.RegisterMetadata(reactionsetNode);

            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "CONVERSIONRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "EQUILIBRIUMRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "KINETICRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "SIMPLERATERXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "LHKINETICRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "KANEKARATERXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "GIBBSRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "CHMDISSRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "CHMEQUIRXNOBJECT");
            ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, "CHMSALTRXNOBJECT");

            // Extension reaction types are discovered at run time; when no app session is
            // resolved, only the built-in types are registered.
            var appSession = catalog.Container.Resolve<IHysysAppSession>();
            if (null != appSession)
            {
                foreach(var rxnType in appSession.GetDerivedTypes("ExtnKineticReactionObject", false))
                {
                    if (!string.IsNullOrEmpty(rxnType))
                    {
                        // ToUpperInvariant gives a culture-independent key; for example,
                        // "MyRxnObject" becomes "MYRXNOBJECT".
                        ODFFormReactionBrowserMetadata.Register(catalog, reactionsetNode.NodeId, rxnType.ToUpperInvariant());
                    }
                }
            }
        }
    }
}
