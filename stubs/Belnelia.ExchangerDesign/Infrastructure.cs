// Stand-in for the exchanger design infrastructure (Belnelia.ExchangerDesign.Infrastructure): the factory of the exchanger design screens and the contracts between the product and its host.
using System;
using System.Windows;
using BelneLia.Visualisation.CommonShell;

namespace Belnelia.ExchangerDesign.Infrastructure
{
    /// <summary>Makes the exchanger design program's controls and screen subjects.</summary>
    public partial interface IExchangerDesignFactory
    {
        FrameworkElement CreateUserControl(string view, string type, string moniker, bool run);

        ScreenSubject CreateScreenSubject(string title, string view, string type, string name, string moniker, bool run);
    }

    /// <summary>What the exchanger design program asks of its host.</summary>
    public partial interface IExchangerDesignProvider
    {
        IntPtr GetATVInterface(string objectType, string objectKey);

        string CompatibleExchangerVersionString { get; }
    }

    /// <summary>A browser screen told when it becomes or stops being the active screen.</summary>
    public partial interface IEDRBrowserActiveChanged
    {
        void BrowserActive();

        void BrowserDeactived();
    }
}
