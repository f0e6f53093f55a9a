

/*
 * Registers CAUSEANDEFFECTOBJECT as a block node with the mixed filter and ODF form ProgID.
 */
namespace RensaVex.Modules.HysysBrowser
{
	public static class CauseAndEffectBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
            ODFFormUnitOpBrowserMetadata.Register(catalog, "CAUSEANDEFFECTOBJECT");
        }
    }

}
