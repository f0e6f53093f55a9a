// Stand-in for the common shell's navigator members (BelneLia.Visualisation.CommonShell, BelneLia.Visualisation.Utilities) that the navigator trees call.
using System.Globalization;
using System.Windows.Input;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>A navigator view model whose nodes are found by key paths joined with PathSeparator.</summary>
    public abstract partial class TreeNavigatorViewModel : SimpleTreeNavigatorViewModel
    {
        /// <summary>Joins the node keys of a navigation path (the base NavigateTo splits on it).</summary>
        public const char PathSeparator = '.';
    }

    public abstract partial class NavigatorTreeNode
    {
        /// <summary>Sets the selection without running OnIsSelectedChanged (no screen is shown); bound views still hear of it.</summary>
        public void SetSelectedWithoutSideEffects(bool isSelected)
        {
            if (_isSelected != isSelected)
            {
                _isSelected = isSelected;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>Shows the node's screen when the node has one (a SimpleNavigatorTreeNode).</summary>
        public void ExecuteShowScreen(ShowScreenOptions options)
        {
            SimpleNavigatorTreeNode simple = this as SimpleNavigatorTreeNode;
            if (simple != null)
            {
                simple.ExecuteShowScreen(options);
            }
        }
    }

    public partial class SimpleNavigatorTreeNode
    {
        /// <summary>
        /// Selects (without side effects) the node below or at this one whose screen subject is the screen's,
        /// expanding its ancestors; false when none is.
        /// </summary>
        public bool ExpandToScreen(ScreenContentControl screen)
        {
            if (screen == null)
            {
                return false;
            }
            if (ScreenSubject != null && (ReferenceEquals(ScreenSubject, screen.ScreenSubject) || ScreenSubject.SatisfiesScreenRequirements(screen.ScreenSubject))
                && (ScreenFactoryKey == null || screen.ScreenFactoryKey == null || ScreenFactoryKey == screen.ScreenFactoryKey))
            {
                SetSelectedWithoutSideEffects(true);
                return true;
            }
            foreach (NavigatorTreeNode child in Children)
            {
                SimpleNavigatorTreeNode simple = child as SimpleNavigatorTreeNode;
                if (simple != null && simple.ExpandToScreen(screen))
                {
                    IsExpanded = true;
                    return true;
                }
            }
            return false;
        }
    }

    public partial class ScreenContentControl
    {
        private bool _allowFloating = true;
        private bool _isDocumentScreen = true;

        /// <summary>The navigator group of the screen: its subject's.</summary>
        public string NavigationGroupKey
        {
            get { return ScreenSubject != null ? ScreenSubject.NavigationGroupKey : null; }
        }

        /// <summary>Whether the screen's pane may be floated out of the main window.</summary>
        public bool AllowFloating
        {
            get { return _allowFloating; }
            set { _allowFloating = value; }
        }

        /// <summary>Whether the screen is a document (closed with the documents); tool panes such as palettes set it false.</summary>
        public bool IsDocumentScreen
        {
            get { return _isDocumentScreen; }
            set { _isDocumentScreen = value; }
        }

        /// <summary>The command that fits the screen's content to its size (set by the screen that can).</summary>
        public ICommand ZoomToFitCommand { get; set; }
    }

    public partial class CommonShellWindow
    {
        /// <summary>
        /// Shows the ribbon's contextual tab groups whose keys the active document screen requires, with the screen
        /// as their DataContext (their tools bind to it), hides the others, and merges the screen's own ribbons.
        /// </summary>
        internal void ShowContextualTabGroups(ScreenContentControl screen)
        {
            Infragistics.Windows.Ribbon.XamRibbon ribbon = Ribbon;
            if (ribbon == null)
            {
                return;
            }
            foreach (Infragistics.Windows.Ribbon.ContextualTabGroup group in ribbon.ContextualTabGroups)
            {
                bool required = screen != null && group.Key != null && screen.RequiredContextualTabs.Contains(group.Key);
                if (required)
                {
                    group.DataContext = screen;
                }
                group.Visibility = required ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
            MergeContextualRibbons(ribbon, screen);
        }

        private readonly System.Collections.Generic.Dictionary<Infragistics.Windows.Ribbon.XamRibbon, System.Collections.Generic.List<Infragistics.Windows.Ribbon.RibbonTabItem>> _mergedTabs =
            new System.Collections.Generic.Dictionary<Infragistics.Windows.Ribbon.XamRibbon, System.Collections.Generic.List<Infragistics.Windows.Ribbon.RibbonTabItem>>();

        /// <summary>
        /// Moves the tabs of the active screen's own ribbons (ContextualRibbons) into the window's ribbon, and
        /// gives the tabs of a screen that is no longer active back to its ribbons.
        /// </summary>
        private void MergeContextualRibbons(Infragistics.Windows.Ribbon.XamRibbon ribbon, ScreenContentControl screen)
        {
            foreach (var merged in System.Linq.Enumerable.ToList(_mergedTabs))
            {
                if (screen != null && screen.ContextualRibbons.Contains(merged.Key))
                {
                    continue;
                }
                foreach (Infragistics.Windows.Ribbon.RibbonTabItem tab in merged.Value)
                {
                    ribbon.Tabs.Remove(tab);
                    merged.Key.Tabs.Add(tab);
                }
                _mergedTabs.Remove(merged.Key);
            }
            if (screen == null)
            {
                return;
            }
            foreach (Infragistics.Windows.Ribbon.XamRibbon own in screen.ContextualRibbons)
            {
                if (_mergedTabs.ContainsKey(own))
                {
                    continue;
                }
                var tabs = System.Linq.Enumerable.ToList(own.Tabs);
                foreach (Infragistics.Windows.Ribbon.RibbonTabItem tab in tabs)
                {
                    own.Tabs.Remove(tab);
                    ribbon.Tabs.Add(tab);
                }
                _mergedTabs[own] = tabs;
            }
        }
    }

    public partial interface IShellMainWindow
    {
        /// <summary>The screen that has the focus (a document or a pane).</summary>
        ScreenContentControl ActiveScreen { get; }
    }
}

namespace BelneLia.Visualisation.Utilities
{
    public static partial class StringHelper
    {
        /// <summary>Orders two texts alphabetically, ignoring case (null first).</summary>
        public static int CompareAlphabetical(string x, string y)
        {
            return string.Compare(x, y, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
        }
    }
}
