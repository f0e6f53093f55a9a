namespace RensaVex.Modules.HysysBrowser
{
    /// <summary>
    /// Defines HTFSPlus ShellTubeDesignUtil Specific objects.
    /// </summary>
    public static class ShellTubeDesignUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// Registered under the HTFSPLUS object name, not a shell-tube name.
			ODFFormUtilEquipmentDesignBrowserMetadata.Register(catalog, "HTFSPLUSDESIGNUTILOBJECT");
		}
	}
}
