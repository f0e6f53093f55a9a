/*
 * Registers browser metadata for the MASTERPHASEENVELOPEUTILITYOBJECT key through
 * ODFFormUtilStreamAnalysisBrowserMetadata.Register.
 */
namespace RensaVex.Modules.HysysBrowser
{
	/// <summary>
	/// Defines MasterPhaseEnveUtil Specific objects.
	/// </summary>
	public static class MasterPhaseEnveUtilBrowserMetadata
	{
		public static void Register(IHysysBrowserMetadataCatalog catalog)
		   {
			   ODFFormUtilStreamAnalysisBrowserMetadata.Register(catalog, "MASTERPHASEENVELOPEUTILITYOBJECT");
		   }

	   }
   }
