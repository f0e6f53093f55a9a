namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines lumper Object specific entries
	/// </summary>
	public static class LumperBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// The unit-op form helper supplies the shared defaults, so this entry adds only its
			// object name.
			ODFFormUnitOpBrowserMetadata.Register(catalog, "LUMPEROPOBJECT");
		}
	}
}
