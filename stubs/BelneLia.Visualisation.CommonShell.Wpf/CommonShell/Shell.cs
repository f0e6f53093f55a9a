// Stand-in for the common shell's main window and application (BelneLia.Visualisation.CommonShell): keeps the windows, screens and settings it is given.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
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
        void CloseScreens(Func<ScreenContentControl, bool> predicate);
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

    /// <summary>The main window base: keeps the screens shown in it and the active document screen.</summary>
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

        /// <summary>Shows a screen: reuses an open one that shows the same subject unless told otherwise, else creates one through the screen factory catalog.</summary>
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
            }
            args.Screen = screen;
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
                ShowContextualTabGroups(screen);
                OnActiveScreenChanged(oldScreen, screen);
            }
            ScreenContentControl oldDocument = _activeDocumentScreen;
            if (!ReferenceEquals(oldDocument, screen))
            {
                _activeDocumentScreen = screen;
                OnActiveDocumentScreenChanged(oldDocument, screen);
            }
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
            if (ReferenceEquals(_activeScreen, screen))
            {
                _activeScreen = null;
                OnActiveScreenChanged(screen, null);
                ShowContextualTabGroups(null);
            }
            if (ReferenceEquals(_activeDocumentScreen, screen))
            {
                ScreenContentControl next = _screens.LastOrDefault();
                _activeDocumentScreen = null;
                OnActiveDocumentScreenChanged(screen, null);
                if (next != null)
                {
                    ActivateScreen(next);
                }
            }
            screen.NotifyClosed();
            return true;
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
            UnityContainer = container;
            FirstWindowState = WindowState.Normal;
        }

        public IUnityContainer Container { get; private set; }
        public IUnityContainer UnityContainer { get; set; }
        public IEventAggregator EventAggregator { get; set; }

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
