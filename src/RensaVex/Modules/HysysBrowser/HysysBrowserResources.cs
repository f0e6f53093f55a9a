namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Texts of the navigator module.
	/// </summary>
	internal static class HysysBrowserResources
	{
		/// <summary>
		/// Name of the assay subtree node of the properties navigator.
		/// </summary>
		public static string PetroleumAssays
		{
			get { return "Petroleum Assays"; }
		}
	}
}
