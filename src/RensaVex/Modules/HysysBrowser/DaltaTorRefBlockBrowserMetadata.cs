namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Reference blocks allow the calc blocks in one sheet to pick up the results of a calc block in another sheet. 
	/// Make a reference to a block in the different Sheet by double clicking in the Ref block icon
	/// </summary>
	public static class DaltaTorRefBlockBrowserMetadata
	{
		/// <summary>
		/// Registers the specified catalog.
		/// </summary>
		/// <param name="catalog">The catalog.</param>
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		{
			// The ref block is registered hidden, so it stays out of the browser listing while its
			// form lookup still resolves through the mixed filter.
			var refBlock = new BrowserBlockNodeMetadata("COMHYDRAREFBLOCKOBJECT")
			{
				FormFilter = BrowserFormType.Mixed,
				DefaultFormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
				IsHidden = true
			};

			// This is the only registration in this file; it is built by hand instead of going
			// through a shared form helper.
			catalog.RegisterMetadata(refBlock);
		}
	}
}
