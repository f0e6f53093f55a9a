
/*
 * Registers browser metadata for the REFINERYSHORTCUTCOLUMNOBJECT type key through the shared
 * unit-op registration helper.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class RefiningShortCutColumnBrowserMetaData
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUnitOpBrowserMetadata.Register(catalog, "REFINERYSHORTCUTCOLUMNOBJECT");
        }
    }
}
