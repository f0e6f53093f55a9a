/*
 * Registers four condenser type keys with the catalog, one ODFFormUnitOpBrowserMetadata.Register
 * call per key. Each call passes the same catalog and differs only in the key, so all four go
 * through the same shared ODF-form unit-op path.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class CondenserBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "PARTIALCONDENSEROBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "TOTALCONDENSEROBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "CONDENSER3CHEMICALOPOBJECT");
            ODFFormUnitOpBrowserMetadata.Register(catalog, "CONDENSER3OPOBJECT");
        }
    }
}
