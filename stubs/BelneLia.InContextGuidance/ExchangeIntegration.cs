// Stand-in for the in-context guidance exchange adapter (BelneLia.InContextGuidance.ExchangeIntegration): keeps what it is initialized with; the browser and the exchange service are host work.
using System;
using System.Collections.Generic;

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

        public bool IsInitialized { get; private set; }
        public ProductName ProductName { get; private set; }
        public ProductVersion ProductVersion { get; private set; }

        public void Initialize(ProductName productName, ProductVersion productVersion, Action<ExchangeErrorInfo> errorHandler, int timeoutSeconds)
        {
            ProductName = productName;
            ProductVersion = productVersion;
            IsInitialized = true;
        }

        /// <summary>Opening a browser is host work: the url is recorded only.</summary>
        public void OpenBrowser(string url) { }

        public void Shutdown()
        {
            IsInitialized = false;
        }
    }
}
