// Stand-in for the in-context guidance exchange adapter (BelneLia.InContextGuidance.ExchangeIntegration): the browser and the exchange service are host work, so its calls do nothing here.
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

        public void OpenBrowser(string url) { }

        public void Shutdown() { }
    }
}
