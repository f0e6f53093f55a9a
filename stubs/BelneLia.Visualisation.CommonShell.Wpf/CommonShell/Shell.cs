// Stand-in for the common shell's main window and application (BelneLia.Visualisation.CommonShell): keeps the windows, screens and settings it is given.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Events;
using BelneLia.CommonShell.Controls.Startup;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>A main window of the shell.</summary>
    public partial interface IShellMainWindow
    {
        IShellApplication Application { get; }
        ScreenContentControl ActiveDocumentScreen { get; }
        NavigatorBar NavigatorBar { get; }
        ScreenContentControl ShowScreen(ShowScreenEventArgs args);
        IEnumerable<ScreenContentControl> SelectScreens(Func<ScreenContentControl, bool> predicate);
        void ActivateScreen(ScreenContentControl screen);
        bool CloseScreen(ScreenContentControl screen);
        void ShowStartupDialog(StartupDialogOptions options, bool modal);
        void CloseStartupDialog();
        bool IsStartupDialogLoaded();
        void Close();
    }

    /// <summary>The shell application: the main windows it opened and the one that is active.</summary>
    public partial interface IShellApplication
    {
        IUnityContainer Container { get; }
        IShellMainWindow ActiveWindow { get; }
        IList<IShellMainWindow> MainWindows { get; }
    }

    /// <summary>How the navigator groups are switched.</summary>
    public enum ShellNavigationMode
    {
        Standard,
        SingleToggle
    }

    /// <summary>Process-wide preferences of the shell.</summary>
    public static partial class CommonShellPreferences
    {
        public static bool MultipleMainWindowsEnabled { get; set; } = true;
        public static ShellNavigationMode NavigationMode { get; set; } = ShellNavigationMode.Standard;
        public static bool FloatingPanesWaitForLoad { get; set; }
    }

    /// <summary>One screen of a saved workspace.</summary>
    public partial class WorkspaceScreenData
    {
        public string ScreenFactoryKey { get; set; }
        public ScreenSubject ScreenSubject { get; set; }
        public ScreenState ScreenState { get; set; }
        public string PaneName { get; set; }
    }

    public partial class WorkspaceScreenDataCollection : List<WorkspaceScreenData>
    {
    }

    /// <summary>A saved screen layout of a navigation group.</summary>
    public partial class ShellWorkspace
    {
        public ShellWorkspace()
        {
            Screens = new WorkspaceScreenDataCollection();
        }

        public string NavigationGroupToSelect { get; set; }
        public string Layout { get; set; }
        public WorkspaceScreenDataCollection Screens { get; set; }
    }

    /// <summary>The settings the shell saves and restores: the current workspace and one per navigator group.</summary>
    public partial class CommonShellSettings
    {
        public CommonShellSettings()
        {
            NavigatorGroupWorkspaces = new List<ShellWorkspace>();
        }

        public ShellWorkspace CurrentWorkspace { get; set; }
        public List<ShellWorkspace> NavigatorGroupWorkspaces { get; set; }
    }

    /// <summary>
    /// The main window base: keeps the screens shown in it, each in a pane of its dock manager, the active screen
    /// and the active document screen (the last active screen that is a document).
    /// </summary>
    public partial class CommonShellWindow : Window, IShellMainWindow
    {
        public static readonly DependencyProperty StatusTextProperty = DependencyProperty.Register(
            "StatusText", typeof(string), typeof(CommonShellWindow), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty StatusTextForegroundProperty = DependencyProperty.Register(
            "StatusTextForeground", typeof(Brush), typeof(CommonShellWindow), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty StatusTextBackgroundProperty = DependencyProperty.Register(
            "StatusTextBackground", typeof(Brush), typeof(CommonShellWindow), new FrameworkPropertyMetadata(null));

        private readonly ObservableCollection<ScreenContentControl> _screens = new ObservableCollection<ScreenContentControl>();
        private ScreenContentControl _activeScreen;
        private ScreenContentControl _activeDocumentScreen;
        private StartupDialogOptions _startupDialog;
        private bool _firstLoadDone;
        private IUnityContainer _unityContainer;
        private NavigatorBar _navigatorBar;
        private readonly Dictionary<ScreenContentControl, ContentPane> _screenPanes = new Dictionary<ScreenContentControl, ContentPane>();
        private readonly Dictionary<ScreenContentControl, Window> _floatingWindows = new Dictionary<ScreenContentControl, Window>();
        private XamDockManager _observedDockManager;
        private bool _placingPanes;

        public CommonShellWindow()
        {
            Loaded += CommonShellWindow_Loaded;
        }

        public IUnityContainer UnityContainer
        {
            get { return _unityContainer; }
            set
            {
                _unityContainer = value;
                if (value != null && EventAggregator == null && value.IsRegistered(typeof(IEventAggregator)))
                {
                    EventAggregator = value.Resolve<IEventAggregator>();
                }
            }
        }

        public IEventAggregator EventAggregator { get; set; }

        public IShellApplication Application { get; set; }

        public NavigatorBar NavigatorBar
        {
            get { return _navigatorBar ?? (_navigatorBar = new NavigatorBar()); }
            set { _navigatorBar = value; }
        }

        /// <summary>Every screen open in this window, in the order they were shown.</summary>
        public ReadOnlyObservableCollection<ScreenContentControl> Screens
        {
            get { return new ReadOnlyObservableCollection<ScreenContentControl>(_screens); }
        }

        public ScreenContentControl ActiveScreen
        {
            get { return _activeScreen; }
        }

        public ScreenContentControl ActiveDocumentScreen
        {
            get { return _activeDocumentScreen; }
        }

        public string StatusText
        {
            get { return (string)GetValue(StatusTextProperty); }
            set { SetValue(StatusTextProperty, value); }
        }

        public Brush StatusTextForeground
        {
            get { return (Brush)GetValue(StatusTextForegroundProperty); }
            set { SetValue(StatusTextForegroundProperty, value); }
        }

        public Brush StatusTextBackground
        {
            get { return (Brush)GetValue(StatusTextBackgroundProperty); }
            set { SetValue(StatusTextBackgroundProperty, value); }
        }

        public virtual void RefreshStatusText(string text, Brush textForeground, Brush textBackground, bool suppressUIUpdate)
        {
            StatusText = text;
            StatusTextForeground = textForeground;
            StatusTextBackground = textBackground;
        }

        /// <summary>
        /// Shows a screen: reuses an open one that shows the same subject unless told otherwise, else creates one
        /// through the screen factory catalog and places it in the dock manager where the request asks; then
        /// activates it.
        /// </summary>
        public virtual ScreenContentControl ShowScreen(ShowScreenEventArgs args)
        {
            if (args == null) throw new ArgumentNullException("args");

            ShowScreenReuseOptions reuse = args.ReuseExisting ?? ShowScreenReuseOptions.Default;
            ScreenContentControl screen = null;
            if (reuse != ShowScreenReuseOptions.Never && reuse != ShowScreenReuseOptions.CreateNew && args.CreateNewTab != true)
            {
                screen = _screens.FirstOrDefault(s => MatchesRequest(s, args, reuse));
            }
            if (screen == null)
            {
                IUnityContainer container = UnityContainer;
                if (container == null || !container.IsRegistered(typeof(IScreenFactoryCatalog)))
                {
                    return null;
                }
                IScreenFactoryCatalog catalog = container.Resolve<IScreenFactoryCatalog>();
                screen = catalog.CreateScreen(container, args.ScreenFactoryKey, args.ScreenSubject, args.ScreenState);
                if (screen == null)
                {
                    return null;
                }
                if (screen.ScreenFactoryKey == null)
                {
                    screen.ScreenFactoryKey = args.ScreenFactoryKey;
                }
                if (!string.IsNullOrEmpty(args.PaneName))
                {
                    SetPaneName(screen, args.PaneName);
                }
                _screens.Add(screen);
                // The contextual tabs follow what the screen asks for later as well.
                screen.RequiredContextualTabs.CollectionChanged += (sender, e) => OnScreenRibbonNeedsChanged(screen);
                screen.ContextualRibbons.CollectionChanged += (sender, e) => OnScreenRibbonNeedsChanged(screen);
                PlaceScreen(screen, args);
            }
            ActivateScreen(screen);
            return screen;
        }

        private static bool MatchesRequest(ScreenContentControl screen, ShowScreenEventArgs args, ShowScreenReuseOptions reuse)
        {
            if (!string.IsNullOrEmpty(args.PaneName) && string.Equals(GetPaneName(screen), args.PaneName, StringComparison.Ordinal))
            {
                return true;
            }
            if (!string.Equals(screen.ScreenFactoryKey, args.ScreenFactoryKey, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            if (reuse == ShowScreenReuseOptions.PreferReuseType || reuse == ShowScreenReuseOptions.ReuseAnyScreen)
            {
                return true;
            }
            if (args.ScreenSubject == null)
            {
                return screen.ScreenSubject == null;
            }
            return args.ScreenSubject.SatisfiesScreenRequirements(screen.ScreenSubject);
        }

        public static readonly DependencyProperty PaneNameProperty = DependencyProperty.RegisterAttached(
            "PaneName", typeof(string), typeof(CommonShellWindow), new FrameworkPropertyMetadata(null));

        public static string GetPaneName(DependencyObject element) { return (string)element.GetValue(PaneNameProperty); }
        public static void SetPaneName(DependencyObject element, string value) { element.SetValue(PaneNameProperty, value); }

        public IEnumerable<ScreenContentControl> SelectScreens(Func<ScreenContentControl, bool> predicate)
        {
            if (predicate == null) throw new ArgumentNullException("predicate");
            return _screens.Where(predicate).ToList();
        }

        /// <summary>
        /// Makes a screen the active one and shows its pane; a document screen (not a tool pane such as a palette
        /// or the messages) also becomes the active document, whose contextual tabs the ribbon shows.
        /// </summary>
        public virtual void ActivateScreen(ScreenContentControl screen)
        {
            if (screen == null || !_screens.Contains(screen))
            {
                return;
            }
            ScreenContentControl oldScreen = _activeScreen;
            if (!ReferenceEquals(oldScreen, screen))
            {
                _activeScreen = screen;
                if (oldScreen != null) oldScreen.OnScreenActivated(false);
                screen.OnScreenActivated(true);
                OnActiveScreenChanged(oldScreen, screen);
            }
            ScreenContentControl oldDocument = _activeDocumentScreen;
            if (!ReferenceEquals(oldDocument, screen) && IsDocument(screen))
            {
                _activeDocumentScreen = screen;
                ShowContextualTabGroups(screen);
                OnActiveDocumentScreenChanged(oldDocument, screen);
            }
            ContentPane pane;
            if (_screenPanes.TryGetValue(screen, out pane))
            {
                pane.Activate();
            }
        }

        private static bool IsDocument(ScreenContentControl screen)
        {
            return screen.IsDocumentScreen && screen.AllowInDocumentHost;
        }

        /// <summary>Closes a screen unless it refuses; returns whether it was closed.</summary>
        public virtual bool CloseScreen(ScreenContentControl screen)
        {
            if (screen == null || !_screens.Contains(screen))
            {
                return false;
            }
            CancelEventArgs args = new CancelEventArgs();
            OnScreenClosing(screen, args);
            if (args.Cancel || !screen.RequestClose())
            {
                return false;
            }
            _screens.Remove(screen);
            RemovePane(screen);
            if (ReferenceEquals(_activeScreen, screen))
            {
                _activeScreen = null;
                OnActiveScreenChanged(screen, null);
            }
            if (ReferenceEquals(_activeDocumentScreen, screen))
            {
                ScreenContentControl next = _screens.LastOrDefault(IsDocument);
                _activeDocumentScreen = null;
                ShowContextualTabGroups(null);
                OnActiveDocumentScreenChanged(screen, null);
                if (next != null)
                {
                    ActivateScreen(next);
                }
            }
            screen.NotifyClosed();
            return true;
        }

        /// <summary>
        /// Puts a new screen in a pane of the window's dock manager: documents in its document area, the others in
        /// a split pane docked or floating as the request's InitialLocation says (a floating one in a window of
        /// its own over this one, of the requested size and position).
        /// </summary>
        private void PlaceScreen(ScreenContentControl screen, ShowScreenOptions options)
        {
            XamDockManager dockManager = ScreenManager as XamDockManager ?? FindInContent<XamDockManager>(this);
            if (dockManager == null)
            {
                return;
            }
            if (!ReferenceEquals(_observedDockManager, dockManager))
            {
                // A pane the user activates (a tab chosen, the focus moved into it) activates its screen.
                _observedDockManager = dockManager;
                DependencyPropertyDescriptor.FromProperty(XamDockManager.ActivePaneProperty, typeof(XamDockManager)).AddValueChanged(dockManager, (sender, e) =>
                {
                    ScreenContentControl active = dockManager.ActivePane != null ? dockManager.ActivePane.Content as ScreenContentControl : null;
                    if (!_placingPanes && active != null)
                    {
                        ActivateFromScreen(active);
                    }
                });
            }

            ContentPane pane = new ContentPane { Content = screen };
            pane.SetBinding(HeaderedContentControl.HeaderProperty, new Binding("Header") { Source = screen, TargetNullValue = screen.Title ?? screen.ScreenFactoryKey });
            _screenPanes[screen] = pane;
            InitialPaneLocation? location = PaneLocationOf(options.InitialLocation, screen);
            _placingPanes = true;
            try
            {
                if (!location.HasValue)
                {
                    ((SplitPane)dockManager.Content).Panes.Add(pane);
                    return;
                }
                SplitPane splitPane = new SplitPane();
                splitPane.SetValue(XamDockManager.InitialLocationProperty, location.Value);
                screen.SetValue(XamDockManager.InitialLocationProperty, location.Value);
                // A docked pane is as wide (on the sides) or as high (at the top or bottom) as asked, else 250 by 200.
                Size size = options.InitialSize ?? new Size(250, 200);
                if (location == InitialPaneLocation.DockedLeft || location == InitialPaneLocation.DockedRight)
                {
                    splitPane.Width = size.Width;
                }
                else if (location == InitialPaneLocation.DockedTop || location == InitialPaneLocation.DockedBottom)
                {
                    splitPane.Height = size.Height;
                }
                splitPane.Panes.Add(pane);
                dockManager.Panes.Add(splitPane);
                if (location == InitialPaneLocation.DockableFloating || location == InitialPaneLocation.FloatingOnly)
                {
                    ShowFloating(screen, pane, splitPane, options);
                }
            }
            finally
            {
                _placingPanes = false;
            }
        }

        /// <summary>Where a requested screen location puts a screen's pane; null for the document area.</summary>
        private static InitialPaneLocation? PaneLocationOf(ScreenLocation? location, ScreenContentControl screen)
        {
            switch (location ?? ScreenLocation.Document)
            {
                case ScreenLocation.Docked:
                case ScreenLocation.DockLeft:
                    return InitialPaneLocation.DockedLeft;
                case ScreenLocation.DockRight:
                    return InitialPaneLocation.DockedRight;
                case ScreenLocation.Bottom:
                    return InitialPaneLocation.DockedBottom;
                case ScreenLocation.Floating:
                case ScreenLocation.Modal:
                    return InitialPaneLocation.DockableFloating;
                case ScreenLocation.FloatingWindow:
                case ScreenLocation.InkyColumnAll:
                    return InitialPaneLocation.FloatingOnly;
                default:
                    // A screen that may not be a document floats instead.
                    return screen.AllowInDocumentHost ? (InitialPaneLocation?)null : InitialPaneLocation.DockableFloating;
            }
        }

        /// <summary>
        /// Shows a floating split pane in a window of its own over this one: a borderless window whose whole area
        /// is the pane tool window, with a caption that moves the window and a button that closes it. Closing that
        /// window closes the screen (unless it refuses).
        /// </summary>
        private void ShowFloating(ScreenContentControl screen, ContentPane pane, SplitPane splitPane, ShowScreenOptions options)
        {
            Window floating = new Window
            {
                Width = options.InitialSize.HasValue ? options.InitialSize.Value.Width : 400,
                Height = options.InitialSize.HasValue ? options.InitialSize.Value.Height : 300,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.CanResizeWithGrip,
                ShowInTaskbar = false
            };
            floating.SetBinding(Window.TitleProperty, new Binding("Header") { Source = pane });

            TextBlock caption = new TextBlock { Margin = new Thickness(4, 2, 4, 2) };
            caption.SetBinding(TextBlock.TextProperty, new Binding("Title") { Source = floating });
            Button close = new Button { Content = "\u2715", Padding = new Thickness(4, 0, 4, 0), Focusable = false };
            close.Click += (sender, e) => floating.Close();
            DockPanel.SetDock(close, Dock.Right);
            DockPanel captionBar = new DockPanel { Background = SystemColors.ActiveCaptionBrush };
            captionBar.Children.Add(close);
            captionBar.Children.Add(caption);
            captionBar.MouseLeftButtonDown += (sender, e) => floating.DragMove();
            DockPanel.SetDock(captionBar, Dock.Top);
            DockPanel layout = new DockPanel();
            layout.Children.Add(captionBar);
            layout.Children.Add(new ContentPresenter { Content = splitPane });
            floating.Content = new PaneToolWindow { Content = layout };

            if (PresentationSource.FromVisual(this) != null)
            {
                floating.Owner = this;
            }
            if (options.FloatingPaneInitialPosition.HasValue)
            {
                floating.WindowStartupLocation = WindowStartupLocation.Manual;
                floating.Left = Left + options.FloatingPaneInitialPosition.Value.X;
                floating.Top = Top + options.FloatingPaneInitialPosition.Value.Y;
            }
            else
            {
                floating.WindowStartupLocation = floating.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            }
            floating.Closing += (sender, e) =>
            {
                if (_screens.Contains(screen))
                {
                    // Closed once the screen agrees, after this closing is over.
                    e.Cancel = true;
                    Dispatcher.BeginInvoke(new Action(() => CloseScreen(screen)));
                }
            };
            floating.Closed += (sender, e) => _floatingWindows.Remove(screen);
            _floatingWindows[screen] = floating;
            floating.Show();
        }

        /// <summary>Takes a closed screen's pane out of the dock manager (and closes its floating window).</summary>
        private void RemovePane(ScreenContentControl screen)
        {
            ContentPane pane;
            if (!_screenPanes.TryGetValue(screen, out pane))
            {
                return;
            }
            _screenPanes.Remove(screen);
            _placingPanes = true;
            try
            {
                SplitPane splitPane = pane.Parent as SplitPane;
                if (splitPane != null)
                {
                    splitPane.Panes.Remove(pane);
                    XamDockManager dockManager = splitPane.Parent as XamDockManager;
                    if (splitPane.Panes.Count == 0 && dockManager != null && dockManager.Panes.Contains(splitPane))
                    {
                        dockManager.Panes.Remove(splitPane);
                    }
                }
                pane.Content = null;
                // The tabs chose another pane as the closed one's went: the active screen's pane stays the active one.
                ContentPane activePane;
                if (_activeScreen != null && _screenPanes.TryGetValue(_activeScreen, out activePane))
                {
                    activePane.Activate();
                }
            }
            finally
            {
                _placingPanes = false;
            }
            Window floating;
            if (_floatingWindows.TryGetValue(screen, out floating))
            {
                _floatingWindows.Remove(screen);
                floating.Close();
            }
        }

        /// <summary>Shows the contextual tabs again when the active document changes what it asks for.</summary>
        private void OnScreenRibbonNeedsChanged(ScreenContentControl screen)
        {
            if (ReferenceEquals(_activeDocumentScreen, screen))
            {
                ShowContextualTabGroups(screen);
            }
        }

        public void CloseScreens(Func<ScreenContentControl, bool> predicate)
        {
            foreach (ScreenContentControl screen in SelectScreens(predicate))
            {
                CloseScreen(screen);
            }
        }

        /// <summary>Closes the screen shown under a pane name.</summary>
        public void CloseNamedPane(string paneName)
        {
            CloseScreens(s => string.Equals(GetPaneName(s), paneName, StringComparison.Ordinal) ||
                              string.Equals(s.ScreenFactoryKey, paneName, StringComparison.Ordinal));
        }

        public virtual void ShowStartupDialog(StartupDialogOptions options, bool modal)
        {
            _startupDialog = options;
        }

        public virtual void CloseStartupDialog()
        {
            _startupDialog = null;
        }

        public bool IsStartupDialogLoaded()
        {
            return _startupDialog != null;
        }

        /// <summary>Moves to a navigation group and path.</summary>
        public virtual void NavigateTo(string navigationGroup, string navigationPath, ShowScreenOptions options)
        {
            NavigatorView view = NavigatorBar.NavigatorViews.FirstOrDefault(v => string.Equals(v.Key, navigationGroup, StringComparison.OrdinalIgnoreCase));
            if (view == null)
            {
                return;
            }
            SelectNavigationGroup(view, false);
            if (view.ViewModel != null && navigationPath != null)
            {
                view.ViewModel.NavigateTo(navigationPath, options);
            }
        }

        /// <summary>Selects a navigator group, asking the window first.</summary>
        public bool SelectNavigationGroup(NavigatorView view, bool isFromScreenSynchronization)
        {
            NavigatorView oldGroup = NavigatorBar.SelectedGroup;
            if (ReferenceEquals(oldGroup, view))
            {
                return true;
            }
            SelectedNavigationGroupChangingEventArgs changing = new SelectedNavigationGroupChangingEventArgs(oldGroup, view, isFromScreenSynchronization);
            OnSelectedNavigationGroupChanging(changing);
            if (changing.Cancel)
            {
                return false;
            }
            ShellWorkspace oldWorkspace = new ShellWorkspace();
            SaveScreenLayoutToWorkspace(oldWorkspace);
            ShellWorkspace newWorkspace = view != null ? (view.DefaultWorkspace ?? new ShellWorkspace { NavigationGroupToSelect = view.Key }) : new ShellWorkspace();
            ExecuteSwitchWorkspaceEventArgs switchArgs = new ExecuteSwitchWorkspaceEventArgs(oldWorkspace, newWorkspace);
            OnExecuteSwitchWorkspaceCommand(switchArgs);
            if (switchArgs.Cancel)
            {
                return false;
            }
            NavigatorBar.SelectedGroup = view;
            OnSelectedNavigationGroupChanged(oldGroup, view);
            OnRestoringScreenLayoutFromWorkspace(new RestoringScreenLayoutFromWorkspaceEventArgs(newWorkspace));
            return true;
        }

        /// <summary>Writes the selected group and the open screens into a workspace.</summary>
        public virtual void SaveScreenLayoutToWorkspace(ShellWorkspace workspace)
        {
            if (workspace == null) throw new ArgumentNullException("workspace");
            NavigatorView group = NavigatorBar.SelectedGroup;
            workspace.NavigationGroupToSelect = group != null ? group.Key : null;
            workspace.Screens.Clear();
            foreach (ScreenContentControl screen in _screens)
            {
                workspace.Screens.Add(new WorkspaceScreenData
                {
                    ScreenFactoryKey = screen.ScreenFactoryKey,
                    ScreenSubject = screen.ScreenSubject,
                    ScreenState = screen.SaveState(),
                    PaneName = GetPaneName(screen)
                });
            }
        }

        protected virtual void OnFirstLoad()
        {
        }

        private void CommonShellWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_firstLoadDone)
            {
                _firstLoadDone = true;
                // The window adds its content after the ribbon tabs once, in a panel the ribbon shows there.
                if (Ribbon != null)
                {
                    StackPanel postTabPanel = new StackPanel { Orientation = Orientation.Horizontal };
                    Ribbon.TabItemAreaToolbar = postTabPanel;
                    CustomizeRibbonPostTabContent(postTabPanel);
                }
                OnFirstLoad();
            }
        }

        protected virtual void OnActiveScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
        }

        protected virtual void OnActiveDocumentScreenChanged(ScreenContentControl oldScreen, ScreenContentControl newScreen)
        {
        }

        protected virtual void OnScreenClosing(ScreenContentControl screen, CancelEventArgs args)
        {
        }

        protected virtual void OnSelectedNavigationGroupChanging(SelectedNavigationGroupChangingEventArgs eventArgs)
        {
        }

        protected virtual void OnSelectedNavigationGroupChanged(NavigatorView oldGroup, NavigatorView newGroup)
        {
        }

        protected virtual void OnExecuteSwitchWorkspaceCommand(ExecuteSwitchWorkspaceEventArgs args)
        {
        }

        protected virtual void OnRestoringScreenLayoutFromWorkspace(RestoringScreenLayoutFromWorkspaceEventArgs eventArgs)
        {
        }

        /// <summary>Adds the shell's content after the ribbon tabs; the base adds nothing.</summary>
        protected virtual void CustomizeRibbonPostTabContent(StackPanel panel)
        {
        }

        /// <summary>The quick access toolbar placeholder of a tool; the base knows none.</summary>
        protected virtual QatPlaceholderTool GetQATToolPlaceholderFromToolId(string toolId)
        {
            return null;
        }

        /// <summary>Saves the quick access toolbar customization; the base keeps nothing.</summary>
        protected virtual void SaveQATCustomization()
        {
        }
    }

    /// <summary>The shell application base: creates the main windows through the container and keeps them.</summary>
    public abstract partial class CommonShellApplication : IShellApplication
    {
        private readonly List<IShellMainWindow> _mainWindows = new List<IShellMainWindow>();
        private IShellMainWindow _activeWindow;

        protected CommonShellApplication(IUnityContainer container)
        {
            if (container == null) throw new ArgumentNullException("container");
            Container = container;
            FirstWindowState = WindowState.Normal;
        }

        public IUnityContainer Container { get; private set; }

        public Point? FirstWindowPos { get; set; }
        public Size? FirstWindowSize { get; set; }
        public WindowState FirstWindowState { get; set; }
        public string RibbonQATCustomization { get; set; }

        public IList<IShellMainWindow> MainWindows
        {
            get { return _mainWindows; }
        }

        public IShellMainWindow ActiveWindow
        {
            get { return _activeWindow ?? _mainWindows.FirstOrDefault(); }
            set { _activeWindow = value; }
        }

        /// <summary>The type of the main window this application opens.</summary>
        protected abstract Type ShellMainWindowType { get; }

        /// <summary>Creates a main window of ShellMainWindowType in a child container and shows it.</summary>
        public virtual IShellMainWindow CreateMainWindow()
        {
            if (!CommonShellPreferences.MultipleMainWindowsEnabled && _mainWindows.Count > 0)
            {
                return _mainWindows[0];
            }
            IUnityContainer child = Container.CreateChildContainer();
            child.RegisterInstance<IShellApplication>(this);
            CommonShellWindow window = (CommonShellWindow)child.Resolve(ShellMainWindowType, null);
            if (window.UnityContainer == null)
            {
                window.UnityContainer = child;
            }
            window.Application = this;
            child.RegisterInstance<IShellMainWindow>(window);
            // The views the modules registered for the navigator region become the window's navigator groups.
            foreach (Type viewType in child.Resolve<ICommonShellViewRegistry>().GetViewsOfRegion(CommonShellRegions.NavigatorRegion))
            {
                window.NavigatorBar.NavigatorViews.Add((NavigatorView)child.Resolve(viewType, null));
            }
            if (_mainWindows.Count == 0)
            {
                Container.RegisterInstance<IShellMainWindow>(window);
                // The screens that navigator nodes ask for open in the active main window.
                Container.Resolve<IEventAggregator>().GetEvent<ShowScreenEvent>().Subscribe(
                    args => ((IShellMainWindow)ActiveWindow).ShowScreen(args),
                    Microsoft.Practices.Composite.Presentation.Events.ThreadOption.UIThread, true);
                if (FirstWindowPos.HasValue)
                {
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    window.Left = FirstWindowPos.Value.X;
                    window.Top = FirstWindowPos.Value.Y;
                }
                if (FirstWindowSize.HasValue)
                {
                    window.Width = FirstWindowSize.Value.Width;
                    window.Height = FirstWindowSize.Value.Height;
                }
                window.WindowState = FirstWindowState;
            }
            _mainWindows.Add(window);
            _activeWindow = window;
            window.Activated += (s, e) => _activeWindow = (IShellMainWindow)s;
            window.Closed += OnShellMainWindowClosed;
            if (System.Windows.Application.Current != null && System.Windows.Application.Current.MainWindow == null)
            {
                System.Windows.Application.Current.MainWindow = window;
            }
            window.Show();
            return window;
        }

        protected virtual void OnShellMainWindowClosed(object sender, EventArgs e)
        {
            IShellMainWindow window = sender as IShellMainWindow;
            if (window != null)
            {
                _mainWindows.Remove(window);
                if (ReferenceEquals(_activeWindow, window))
                {
                    _activeWindow = _mainWindows.FirstOrDefault();
                }
            }
        }

        /// <summary>Restores saved shell settings into the navigator groups of the active window.</summary>
        public virtual void RestoreShellSettings(CommonShellSettings settings)
        {
            CommonShellWindow window = ActiveWindow as CommonShellWindow;
            if (settings == null || window == null)
            {
                return;
            }
            foreach (NavigatorView view in window.NavigatorBar.NavigatorViews)
            {
                ShellWorkspace workspace = settings.NavigatorGroupWorkspaces.FirstOrDefault(w => w.NavigationGroupToSelect == view.Key);
                if (workspace != null)
                {
                    view.DefaultWorkspace = workspace;
                }
            }
        }

        /// <summary>Collects the current workspace and the navigator groups' workspaces of the active window.</summary>
        public virtual CommonShellSettings SaveShellSettings()
        {
            CommonShellSettings settings = new CommonShellSettings();
            CommonShellWindow window = ActiveWindow as CommonShellWindow;
            if (window != null)
            {
                settings.CurrentWorkspace = new ShellWorkspace();
                window.SaveScreenLayoutToWorkspace(settings.CurrentWorkspace);
                foreach (NavigatorView view in window.NavigatorBar.NavigatorViews)
                {
                    if (view.DefaultWorkspace != null) settings.NavigatorGroupWorkspaces.Add(view.DefaultWorkspace);
                }
            }
            return settings;
        }
    }
}
