// Stand-in for members of the common shell's main window and screens (BelneLia.Visualisation.CommonShell) that the main window's part 2 and the messages view call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BelneLia.Visualisation.CommonShell
{
    public partial class CommonShellWindow
    {
        private readonly List<ScreenContentControl> _activeHistory = new List<ScreenContentControl>();

        /// <summary>The control that hosts the panes and documents; null until the window places one.</summary>
        public FrameworkElement ScreenManager { get; protected set; }

        /// <summary>When on, the navigator follows the active screen's navigation group.</summary>
        public bool AutoSynchronizeNavigationBar { get; set; } = true;

        /// <summary>True while the navigator bar is being moved to the active screen's group.</summary>
        public bool SynchronizingNavigationBarWithActiveScreen { get; private set; }

        /// <summary>Shows a screen of the given factory key for the given subject.</summary>
        public ScreenContentControl ShowScreen(string screenFactoryKey, ScreenSubject screenSubject)
        {
            return ShowScreen(new ShowScreenEventArgs { ScreenFactoryKey = screenFactoryKey, ScreenSubject = screenSubject });
        }

        /// <summary>The first open screen that matches, or null.</summary>
        public ScreenContentControl FindScreen(Func<ScreenContentControl, bool> predicate)
        {
            return SelectScreens(predicate).FirstOrDefault();
        }

        /// <summary>The open screen shown under a pane name (or, like CloseNamedPane, under that factory key), or null.</summary>
        public ScreenContentControl FindNamedPaneScreen(string paneName)
        {
            return FindScreen(s => string.Equals(GetPaneName(s), paneName, StringComparison.Ordinal) ||
                                   string.Equals(s.ScreenFactoryKey, paneName, StringComparison.Ordinal));
        }

        /// <summary>Runs an action on every open screen (on a copy, so the action may close screens).</summary>
        public void ForEachScreen(Action<ScreenContentControl> action)
        {
            foreach (ScreenContentControl screen in SelectScreens(s => true))
            {
                action(screen);
            }
        }

        /// <summary>Closes every open screen that lets itself be closed.</summary>
        public void CloseAllScreens()
        {
            CloseScreens(s => true);
        }

        /// <summary>Selects the navigator group of the active screen.</summary>
        public void SynchronizeNavigationBar()
        {
            ScreenContentControl screen = ActiveScreen ?? ActiveDocumentScreen;
            string key = screen != null ? screen.NavigationGroupKey : null;
            NavigatorView view = key == null ? null : NavigatorBar.NavigatorViews.FirstOrDefault(v => string.Equals(v.Key, key, StringComparison.OrdinalIgnoreCase));
            if (view == null)
            {
                return;
            }
            SynchronizingNavigationBarWithActiveScreen = true;
            try
            {
                SelectNavigationGroup(view, true);
            }
            finally
            {
                SynchronizingNavigationBarWithActiveScreen = false;
            }
        }

        /// <summary>Activates the screen that was active before the current one (else the one opened before it), if it is still open.</summary>
        public void NavigateActiveHistoryBackward()
        {
            _activeHistory.RemoveAll(s => !Screens.Contains(s));
            ScreenContentControl current = ActiveScreen;
            ScreenContentControl previous = _activeHistory.LastOrDefault(s => !ReferenceEquals(s, current));
            if (previous == null && current != null)
            {
                // No recorded activation: fall back to the screen opened before the current one.
                int index = Screens.IndexOf(current);
                previous = index > 0 ? Screens[index - 1] : null;
            }
            if (previous != null)
            {
                _activeHistory.Remove(previous);
                ActivateScreen(previous);
            }
        }

        /// <summary>Records a screen in the activation history (called by ScreenContentControl.Activate and the window's screen changes).</summary>
        internal void RecordActiveHistory(ScreenContentControl screen)
        {
            if (screen == null) return;
            _activeHistory.Remove(screen);
            _activeHistory.Add(screen);
        }

        internal void ActivateFromScreen(ScreenContentControl screen)
        {
            ScreenContentControl previous = ActiveScreen;
            if (previous != null && !ReferenceEquals(previous, screen)) RecordActiveHistory(previous);
            ActivateScreen(screen);
        }
    }

    public partial class ScreenContentControl
    {
        /// <summary>Whether the screen may be shown in the document area; panes such as the messages view set it false.</summary>
        public bool AllowInDocumentHost { get; set; } = true;

        /// <summary>Makes this screen the active one in the main window that shows it.</summary>
        public void Activate()
        {
            if (System.Windows.Application.Current == null) return;
            foreach (Window window in System.Windows.Application.Current.Windows)
            {
                CommonShellWindow shell = window as CommonShellWindow;
                if (shell != null && shell.Screens.Contains(this))
                {
                    shell.ActivateFromScreen(this);
                    return;
                }
            }
        }
    }
}
