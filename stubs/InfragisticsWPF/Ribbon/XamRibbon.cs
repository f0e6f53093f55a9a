// Stand-in for Infragistics' XamRibbon: a WPF control holding the ribbon's tabs, contextual tab groups, application menus, quick access toolbar and what it shows after its tabs, able to find any of its tools by Id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.Controls;
using Infragistics.Windows.Ribbon.Events;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// The ribbon. Its Tabs (and the tabs of its contextual tab groups) are shown in a XamTabControl held in the
    /// template part PART_RibbonTabControlSite; the selected tab is SelectedTab, and each change of selection
    /// raises RibbonTabItemSelected. GetToolById searches every place the ribbon holds tools.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Tabs")]
    public partial class XamRibbon : Control
    {
        public static readonly DependencyProperty SelectedTabProperty = DependencyProperty.Register(
            "SelectedTab", typeof(RibbonTabItem), typeof(XamRibbon),
            new FrameworkPropertyMetadata(null, OnSelectedTabChanged));

        public static readonly DependencyProperty IsMinimizedProperty = DependencyProperty.Register(
            "IsMinimized", typeof(bool), typeof(XamRibbon), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty ApplicationMenuProperty = DependencyProperty.Register(
            "ApplicationMenu", typeof(ApplicationMenu), typeof(XamRibbon),
            new FrameworkPropertyMetadata(null, OnOwnedElementChanged));

        public static readonly DependencyProperty ApplicationMenu2010Property = DependencyProperty.Register(
            "ApplicationMenu2010", typeof(ApplicationMenu2010), typeof(XamRibbon),
            new FrameworkPropertyMetadata(null, OnOwnedElementChanged));

        public static readonly DependencyProperty TabItemAreaToolbarProperty = DependencyProperty.Register(
            "TabItemAreaToolbar", typeof(object), typeof(XamRibbon), new FrameworkPropertyMetadata(null));

        private static readonly DependencyPropertyKey TabControlPropertyKey = DependencyProperty.RegisterReadOnly(
            "TabControl", typeof(XamTabControl), typeof(XamRibbon), new FrameworkPropertyMetadata(null));

        private static readonly DependencyProperty TabControlProperty = TabControlPropertyKey.DependencyProperty;

        private static readonly ControlTemplate DefaultTemplate = CreateDefaultTemplate();

        private readonly OwnedCollection<RibbonTabItem> _tabs;
        private readonly OwnedCollection<ContextualTabGroup> _contextualTabGroups;
        private readonly ObservableCollection<FrameworkElement> _toolsNotInRibbon;
        private readonly ObservableCollection<RibbonTabItem> _displayedTabs = new ObservableCollection<RibbonTabItem>();
        private readonly QuickAccessToolbar _quickAccessToolbar;
        private bool _changingSelection;

        public XamRibbon()
        {
            _tabs = new OwnedCollection<RibbonTabItem>(
                t => { t.Ribbon = this; AddLogicalChild(t); RefreshDisplayedTabs(); },
                t => { if (t.Ribbon == this) { t.Ribbon = null; } RemoveLogicalChild(t); RefreshDisplayedTabs(); });

            _contextualTabGroups = new OwnedCollection<ContextualTabGroup>(
                g => { g.Ribbon = this; AddLogicalChild(g); RefreshDisplayedTabs(); },
                g => { if (g.Ribbon == this) { g.Ribbon = null; } RemoveLogicalChild(g); RefreshDisplayedTabs(); });

            _toolsNotInRibbon = new ObservableCollection<FrameworkElement>();

            _quickAccessToolbar = new QuickAccessToolbar();
            AddLogicalChild(_quickAccessToolbar);

            XamTabControl tabControl = new XamTabControl { ItemsSource = _displayedTabs, Focusable = false };
            SetValue(TabControlPropertyKey, tabControl);

            Template = DefaultTemplate;
        }

        /// <summary>The regular tabs of the ribbon, in display order.</summary>
        public OwnedCollection<RibbonTabItem> Tabs
        {
            get { return _tabs; }
        }

        /// <summary>The contextual tab groups added to the ribbon.</summary>
        public OwnedCollection<ContextualTabGroup> ContextualTabGroups
        {
            get { return _contextualTabGroups; }
        }

        /// <summary>Tools known to the ribbon (for the quick access toolbar) that are not on any tab.</summary>
        public ObservableCollection<FrameworkElement> ToolsNotInRibbon
        {
            get { return _toolsNotInRibbon; }
        }

        /// <summary>The quick access toolbar.</summary>
        public QuickAccessToolbar QuickAccessToolbar
        {
            get { return _quickAccessToolbar; }
        }

        /// <summary>The classic application menu, if any.</summary>
        public ApplicationMenu ApplicationMenu
        {
            get { return (ApplicationMenu)GetValue(ApplicationMenuProperty); }
            set { SetValue(ApplicationMenuProperty, value); }
        }

        /// <summary>The backstage-style application menu (the File menu), if any.</summary>
        public ApplicationMenu2010 ApplicationMenu2010
        {
            get { return (ApplicationMenu2010)GetValue(ApplicationMenu2010Property); }
            set { SetValue(ApplicationMenu2010Property, value); }
        }

        /// <summary>What the ribbon shows after its tabs (at their right), or null.</summary>
        public object TabItemAreaToolbar
        {
            get { return GetValue(TabItemAreaToolbarProperty); }
            set { SetValue(TabItemAreaToolbarProperty, value); }
        }

        /// <summary>The selected tab, or null.</summary>
        public RibbonTabItem SelectedTab
        {
            get { return (RibbonTabItem)GetValue(SelectedTabProperty); }
            set { SetValue(SelectedTabProperty, value); }
        }

        /// <summary>Whether the ribbon shows only its tab headers.</summary>
        public bool IsMinimized
        {
            get { return (bool)GetValue(IsMinimizedProperty); }
            set { SetValue(IsMinimizedProperty, value); }
        }

        /// <summary>Raised when the selected tab changes.</summary>
        public event EventHandler<RibbonTabItemSelectedEventArgs> RibbonTabItemSelected;

        /// <summary>
        /// Returns the tool with the given Id (ordinal comparison) from anywhere in the ribbon: the tabs and their
        /// groups, the contextual tab groups, the application menus, the quick access toolbar and
        /// ToolsNotInRibbon; menus, groups and panels are searched through. Null when there is none.
        /// </summary>
        public FrameworkElement GetToolById(string toolId)
        {
            if (toolId == null)
            {
                return null;
            }

            IEnumerable<object> scopes = _tabs.Cast<object>()
                .Concat(_contextualTabGroups)
                .Concat(new object[] { ApplicationMenu, ApplicationMenu2010, _quickAccessToolbar })
                .Concat(_toolsNotInRibbon);

            HashSet<object> visited = new HashSet<object>();
            foreach (object scope in scopes)
            {
                FrameworkElement found = FindTool(scope, toolId, visited);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        private static FrameworkElement FindTool(object scope, string toolId, HashSet<object> visited)
        {
            if (scope == null || !visited.Add(scope))
            {
                return null;
            }

            if (scope is FrameworkElement element && scope is IRibbonTool
                && string.Equals(RibbonToolHelper.GetId(element), toolId, StringComparison.Ordinal))
            {
                return element;
            }

            IEnumerable children = null;
            switch (scope)
            {
                case RibbonTabItem tab:
                    children = tab.RibbonGroups;
                    break;
                case ContextualTabGroup group:
                    children = group.Tabs;
                    break;
                case ItemsControl items:
                    children = items.Items;
                    break;
                case Panel panel:
                    children = panel.Children;
                    break;
                case ContentControl content:
                    children = new[] { content.Content };
                    break;
                case Decorator decorator:
                    children = new[] { decorator.Child };
                    break;
            }

            if (children != null)
            {
                foreach (object child in children)
                {
                    FrameworkElement found = FindTool(child, toolId, visited);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        protected override IEnumerator LogicalChildren
        {
            get
            {
                List<object> children = new List<object>();
                children.AddRange(_tabs.Cast<object>());
                children.AddRange(_contextualTabGroups.Cast<object>());
                children.Add(_quickAccessToolbar);
                if (ApplicationMenu != null)
                {
                    children.Add(ApplicationMenu);
                }

                if (ApplicationMenu2010 != null)
                {
                    children.Add(ApplicationMenu2010);
                }

                return children.GetEnumerator();
            }
        }

        /// <summary>Rebuilds the list of tabs shown: the regular tabs, then the tabs of visible contextual groups.</summary>
        internal void RefreshDisplayedTabs()
        {
            List<RibbonTabItem> shown = _tabs.ToList();
            foreach (ContextualTabGroup group in _contextualTabGroups)
            {
                if (group.Visibility == Visibility.Visible)
                {
                    shown.AddRange(group.Tabs);
                }
            }

            if (!shown.SequenceEqual(_displayedTabs))
            {
                _displayedTabs.Clear();
                foreach (RibbonTabItem tab in shown)
                {
                    _displayedTabs.Add(tab);
                }
            }

            RibbonTabItem selected = SelectedTab;
            if (selected != null && !shown.Contains(selected))
            {
                SelectedTab = null;
            }
        }

        /// <summary>Called by a tab of this ribbon when it becomes selected.</summary>
        internal void OnTabSelected(RibbonTabItem tab)
        {
            if (!_changingSelection)
            {
                SelectedTab = tab;
            }
        }

        /// <summary>Called by a tab of this ribbon when it stops being selected.</summary>
        internal void OnTabUnselected(RibbonTabItem tab)
        {
            if (!_changingSelection && SelectedTab == tab)
            {
                SelectedTab = null;
            }
        }

        private static void OnSelectedTabChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRibbon ribbon = (XamRibbon)d;
            RibbonTabItem previous = e.OldValue as RibbonTabItem;
            RibbonTabItem current = e.NewValue as RibbonTabItem;

            ribbon._changingSelection = true;
            try
            {
                foreach (RibbonTabItem tab in ribbon._tabs.Concat(ribbon._contextualTabGroups.SelectMany(g => g.Tabs)))
                {
                    if (tab != current && tab.IsSelected)
                    {
                        tab.IsSelected = false;
                    }
                }

                if (current != null && !current.IsSelected)
                {
                    current.IsSelected = true;
                }
            }
            finally
            {
                ribbon._changingSelection = false;
            }

            ribbon.RibbonTabItemSelected?.Invoke(ribbon, new RibbonTabItemSelectedEventArgs(previous, current));
        }

        private static void OnOwnedElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamRibbon ribbon = (XamRibbon)d;
            if (e.OldValue != null)
            {
                ribbon.RemoveLogicalChild(e.OldValue);
            }

            if (e.NewValue != null)
            {
                ribbon.AddLogicalChild(e.NewValue);
            }
        }

        /// <summary>
        /// The ribbon's look: the application menu and the quick access toolbar on top, then the part
        /// PART_RibbonTabControlSite whose content is the tab control showing the tabs, with TabItemAreaToolbar
        /// at its right.
        /// </summary>
        private static ControlTemplate CreateDefaultTemplate()
        {
            FrameworkElementFactory root = new FrameworkElementFactory(typeof(DockPanel));
            root.SetValue(DockPanel.LastChildFillProperty, true);

            FrameworkElementFactory top = new FrameworkElementFactory(typeof(StackPanel));
            top.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            top.SetValue(DockPanel.DockProperty, Dock.Top);

            FrameworkElementFactory menu = new FrameworkElementFactory(typeof(ContentPresenter));
            menu.SetBinding(ContentPresenter.ContentProperty, new Binding
            {
                Path = new PropertyPath(ApplicationMenu2010Property),
                RelativeSource = RelativeSource.TemplatedParent
            });
            top.AppendChild(menu);

            FrameworkElementFactory qat = new FrameworkElementFactory(typeof(ContentPresenter));
            qat.SetBinding(ContentPresenter.ContentProperty, new Binding("QuickAccessToolbar")
            {
                RelativeSource = RelativeSource.TemplatedParent
            });
            top.AppendChild(qat);
            root.AppendChild(top);

            FrameworkElementFactory afterTabs = new FrameworkElementFactory(typeof(ContentPresenter));
            afterTabs.SetValue(DockPanel.DockProperty, Dock.Right);
            afterTabs.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Top);
            afterTabs.SetBinding(ContentPresenter.ContentProperty, new Binding
            {
                Path = new PropertyPath(TabItemAreaToolbarProperty),
                RelativeSource = RelativeSource.TemplatedParent
            });
            root.AppendChild(afterTabs);

            FrameworkElementFactory site = new FrameworkElementFactory(typeof(ContentControl), "PART_RibbonTabControlSite");
            site.SetValue(FrameworkElement.FocusableProperty, false);
            site.SetBinding(ContentControl.ContentProperty, new Binding
            {
                Path = new PropertyPath(TabControlProperty),
                RelativeSource = RelativeSource.TemplatedParent
            });
            root.AppendChild(site);

            ControlTemplate template = new ControlTemplate(typeof(XamRibbon)) { VisualTree = root };
            template.Seal();
            return template;
        }
    }
}
