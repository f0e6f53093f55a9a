// Stand-in for the texts of BelneLia.RensaVex.Localization (MarketplaceModuleResources): a plain reading of each name the shell reads.
namespace BelneLia.RensaVex.Localization
{
    public static partial class MarketplaceModuleResources
    {
        public static string MarketPlaceTip { get { return "Market place tip"; } }
    }
}
