

namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// These type names are also registered as stream nodes in BlowdownStreamBrowserMetadata, which
	/// runs after this and so replaces these entries: the types are listed as streams.
	/// </summary>
	public static class BloStreamBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BLOSTREAMOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BLOPRESSURESTREAMOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BLOMASSFLOWSTREAMOBJECT");
        }
    }

}
