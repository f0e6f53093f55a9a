// Stand-in for the engine's screen base class (BelneLia.RensaVex.Infrastructure): a common-shell screen that shows engine content of the active case.
using BelneLia.Visualisation.CommonShell;
using Unity;

namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// The base of the shell's engine screens (forms, native forms, flowsheets, palettes). When it is
    /// initialised it takes the shell application's active document as its own.
    /// </summary>
    public partial class HysysScreenControl : ScreenContentControl
    {
        /// <summary>The case document the screen belongs to (the active one when the screen was initialised).</summary>
        public IHysysDocument ActiveDocument { get; protected set; }

        /// <summary>A format for the screen's title; {0} is the text under FormTitleMoniker.</summary>
        public string TitleFormat { get; set; }

        /// <summary>The moniker of the text that goes into TitleFormat.</summary>
        public string FormTitleMoniker { get; set; }

        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            base.InitializeScreen(container, screenSubject, screenState);
            if (container != null && container.IsRegistered<IShellApplication>())
            {
                var application = container.Resolve<IShellApplication>() as IHysysApplication;
                if (application != null) ActiveDocument = application.ActiveDocument;
            }
        }
    }
}
