// Stand-in for the in-context guidance exchange adapter (BelneLia.InContextGuidance.ExchangeIntegration): opens a guidance item's URL in the default browser; the exchange service is not here.
using System;

namespace BelneLia.InContextGuidance.ExchangeIntegration
{
    public enum ProductName
    {
        HYSYS
    }

    public enum ProductVersion
    {
        Hysys_V12
    }

    public partial class ExchangeErrorInfo
    {
        public string ExceptionMessage { get; set; }
        public string StackTrace { get; set; }
        public bool IsInitializationError { get; set; }
        public string TranslatedDescription { get; set; }
    }

    public partial class ExchangeAdapter
    {
        private static readonly ExchangeAdapter _default = new ExchangeAdapter();

        public static ExchangeAdapter Default { get { return _default; } }

        public void Initialize(ProductName productName, ProductVersion productVersion, Action<ExchangeErrorInfo> errorHandler, int timeoutSeconds) { }

        /// <summary>Hands the item's URL to the default browser, as the help system opens its F1 links.</summary>
        public void OpenBrowser(string url)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }

        public void Shutdown() { }
    }
}
