namespace HysysShell.Infrastructure
{
    /// <summary>
    /// The keys under which the modules register their screen factories in the screen factory
    /// catalog, and under which the shell asks for them.
    /// </summary>
    public static class ScreenFactoryKeys
    {
        public const string BrowserScreenFactory = "BrowserScreenFactory";
        public const string EDRBrowserFactoryKey = "EDRBrowserFactoryKey";
        public const string FlowsheetScreenFactory = "FlowsheetScreenFactory";
        public const string HysysFormContentFactory = "HysysFormContentFactory";
        public const string HysysNativeFormFactory = "HysysNativeFormFactory";
        public const string ICSGFactory = "ICSGFactory";
        public const string MarketPlaceScreenFactory = "MarketPlaceScreenFactory";
        public const string MessageViewFactory = "MessageViewFactory";
        public const string NewPaletteScreenFactory = "NewPaletteScreenFactory";
        public const string PaletteScreenFactory = "PaletteScreenFactory";
        public const string UOSGFactory = "UOSGFactory";
    }
}
