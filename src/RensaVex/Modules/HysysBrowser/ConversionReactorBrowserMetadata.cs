

/*
 * Registers CONVERSIONREACTOROPOBJECT as a block node with the mixed form filter and ODF form
 * ProgID.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class ConversionReactorBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
            ODFFormUnitOpBrowserMetadata.Register(catalog, "CONVERSIONREACTOROPOBJECT");
        }
    }
}
