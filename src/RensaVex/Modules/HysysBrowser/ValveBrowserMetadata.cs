namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Handles metadata definition for Valve UnitOp
	/// </summary>
	public static class ValveBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// Registers the valve through the shared unit-op form defaults.
			ODFFormUnitOpBrowserMetadata.Register(catalog, "VALVEOPOBJECT");
		}
	}
}
