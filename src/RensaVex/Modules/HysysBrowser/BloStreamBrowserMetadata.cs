using BelneLia.AspenCxs;
using BelneLia.RensaVex.Infrastructure;


namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// These type names are also registered as stream nodes in BlowdownStreamBrowserMetadata, so
	/// which metadata wins depends on the catalog's handling of duplicates.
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
