namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Handles metadata definitions for  pipeSim Network
	/// </summary>
	public static class PipeSimNetworkBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// The object name must match the one the catalog looks up, or the browser finds no
			// entry.
			ODFFormUnitOpBrowserMetadata.Register(catalog, "PIPESIMOBJECT");
		}
	}
}
