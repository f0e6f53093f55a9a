
/*
 * Registers browser metadata for the SRUREDUCINGGASGENERATOROBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class SRUReducingGasGeneratorBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "SRUREDUCINGGASGENERATOROBJECT");
        }
    }
}
