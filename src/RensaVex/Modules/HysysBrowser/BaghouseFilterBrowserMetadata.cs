

/*
 * Registers BAGHOUSEFILTEROPOBJECT as a block node with the mixed filter and ODF form ProgID.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class BaghouseFilterBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
            ODFFormUnitOpBrowserMetadata.Register(catalog, "BAGHOUSEFILTEROPOBJECT");
        }
    }

}
