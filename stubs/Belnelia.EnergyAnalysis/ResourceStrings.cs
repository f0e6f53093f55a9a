// Stand-in for the energy analysis UI constants and helpers (Belnelia.EnergyAnalysis.*) that the main window calls.
namespace Belnelia.EnergyAnalysis.Integration.Constants
{
    public static partial class EAUIConstants
    {
        /// <summary>The name of the text shown on the responsiveness button.</summary>
        public const string STRING_RESPONSIVE = "STRING_RESPONSIVE";
    }
}

namespace Belnelia.EnergyAnalysis.ClassLibrary
{
    public static partial class HelperMethods
    {
        /// <summary>The text of a resource name: this stand-in carries no texts, so the name reads as itself.</summary>
        public static string GetResourceString(string name)
        {
            return name;
        }
    }
}
