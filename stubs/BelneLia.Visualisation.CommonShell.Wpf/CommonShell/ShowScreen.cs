// Stand-in for the common shell's show-screen requests (BelneLia.Visualisation.CommonShell): options, reuse rules, the event.
using System.Windows;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>Whether and how an open screen is reused for a show-screen request.</summary>
    public enum ShowScreenReuseOptions
    {
        Default,
        Never,
        CreateNew,
        ShowExisting,
        ReuseAny,
        ReuseAnyScreen,
        ReuseScreen,
        ReuseExistingScreen,
        ReuseExistingActive,
        ReuseInSameContainer,
        PreferClosable,
        PreferReuseType,
        ForFocus,
        EmptyScreen
    }

    /// <summary>Where a new screen is placed.</summary>
    public enum ScreenLocation
    {
        Document,
        AppWorkspace,
        Docked,
        DockLeft,
        DockRight,
        Bottom,
        InkyColumnAll,
        Floating,
        FloatingWindow,
        Modal
    }

    /// <summary>The options of a show-screen request.</summary>
    public partial class ShowScreenOptions
    {
        public ShowScreenReuseOptions? ReuseExisting { get; set; }
        public bool? CreateNewTab { get; set; }
        public bool CreateNewWindow { get; set; }
        public string PaneName { get; set; }
        public ScreenLocation? InitialLocation { get; set; }
        public Size? InitialSize { get; set; }
        public Point? FloatingPaneInitialPosition { get; set; }
        public string OwnerKey { get; set; }
    }

    /// <summary>A request to show a screen: the factory key, the subject and the options.</summary>
    public partial class ShowScreenEventArgs : ShowScreenOptions
    {
        public string ScreenFactoryKey { get; set; }
        public ScreenSubject ScreenSubject { get; set; }
        public ScreenState ScreenState { get; set; }

        public void ApplyShowScreenOptions(ShowScreenOptions options)
        {
            if (options == null)
            {
                return;
            }
            ReuseExisting = options.ReuseExisting;
            CreateNewTab = options.CreateNewTab;
            CreateNewWindow = options.CreateNewWindow;
            PaneName = options.PaneName;
            InitialLocation = options.InitialLocation;
            InitialSize = options.InitialSize;
            FloatingPaneInitialPosition = options.FloatingPaneInitialPosition;
            OwnerKey = options.OwnerKey;
        }
    }

    /// <summary>Published to ask the active main window to show a screen.</summary>
    public partial class ShowScreenEvent : CompositePresentationEvent<ShowScreenEventArgs>
    {
    }
}
