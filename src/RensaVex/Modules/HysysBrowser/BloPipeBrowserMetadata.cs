

/*
 * Registers three pipe-related blowdown type names as separate block nodes, each with the mixed
 * form filter and the ODF form ProgID.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class BloPipeBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BLOPIPEOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BLOPIPEVESSELOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BLOPIPEPRESSUREDROPOBJECT");
        }
    }

}
