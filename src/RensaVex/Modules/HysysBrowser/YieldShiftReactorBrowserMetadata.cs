namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines YieldShift Reactor objects.
	/// </summary>
	public static class YieldShiftReactorBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// Registers the yield shift reactor through the shared unit-op form defaults.
			ODFFormUnitOpBrowserMetadata.Register(catalog, "YIELDSHIFTOBJECT");
		}
	}
}
