// Stand-in for the exchanger design product's screen factory keys (Belnelia.ExchangerDesign.Infrastructure): the key its exchanger design browser screen is registered under.
namespace Belnelia.ExchangerDesign.Infrastructure
{
    public static partial class EDRScreenFactoryKeys
    {
        /// <summary>The exchanger design browser screen (the same text as HysysShell.Infrastructure.ScreenFactoryKeys.EDRBrowserFactoryKey).</summary>
        public const string EDRBrowserFactoryKey = "EDRBrowserFactoryKey";
    }
}
