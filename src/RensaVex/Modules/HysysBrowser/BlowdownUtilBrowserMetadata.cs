

/*
 * Registers BLOWDOWNUTILITYOBJECT through the equipment-design utility helper, not the unit-op
 * helper the neighbouring registrations use.
 */
namespace RensaVex.Modules.HysysBrowser
{
    public static class BlowdownUtilBrowserMetadata
    {
        public static void Register(IHysysBrowserMetadataCatalog catalog)
        {
            ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "BLOWDOWNUTILITYOBJECT");
        }
    }
}
