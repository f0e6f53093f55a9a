// Stand-in for the texts of BelneLia.RensaVex.Localization (MarketplaceModuleResources): a plain reading of each name the shell reads.
using System.Globalization;
using System.Resources;

namespace BelneLia.RensaVex.Localization
{
    public static partial class MarketplaceModuleResources
    {
        private static readonly ResourceManager _resourceManager = new BelneLia.RensaVex.Localization.PlainTextResourceManager(typeof(MarketplaceModuleResources));
        /// <summary>Looks up the texts below by name; a name that is not here gives null.</summary>
        public static ResourceManager ResourceManager { get { return _resourceManager; } }
        public static CultureInfo Culture { get; set; }

        public static string MarketPlaceTip { get { return "Market place tip"; } }
    }
}
