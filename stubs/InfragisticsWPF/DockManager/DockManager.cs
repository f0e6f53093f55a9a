// Stand-in for Infragistics.Windows.DockManager: a dock manager holding split panes of content panes, which tells each pane (and its content) where it is and which one is active.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.Ribbon;

namespace Infragistics.Windows.DockManager
{
    /// <summary>Where a pane is.</summary>
    public enum PaneLocation
    {
        Unknown,
        DockedLeft,
        DockedTop,
        DockedRight,
        DockedBottom,
        Document,
        Floating,
        FloatingOnly,
        Unpinned
    }

    /// <summary>Where a split pane goes when it is added to the dock manager.</summary>
    public enum InitialPaneLocation
    {
        DockedLeft,
        DockedTop,
        DockedRight,
        DockedBottom,
        DockableFloating,
        FloatingOnly
    }

    /// <summary>What closing a content pane does.</summary>
    public enum PaneCloseAction
    {
        HidePane,
        RemovePane
    }

    /// <summary>
    /// The dock manager. Its Content is the document area, a split pane whose content panes are in the Document
    /// location; its Panes are split panes placed by their InitialLocation: the docked ones are drawn along its
    /// edges around the document area, the floating ones are left to whoever shows them in a window. Every
    /// content pane it holds, and that pane's content, reads its location with GetPaneLocation; the pane last
    /// activated is ActivePane.
    /// </summary>
    public partial class XamDockManager : ContentControl
    {
        /// <summary>Where an element is (set by the dock manager; inherited by a pane's content).</summary>
        private static readonly DependencyPropertyKey PaneLocationPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
            "PaneLocation", typeof(PaneLocation), typeof(XamDockManager),
            new FrameworkPropertyMetadata(PaneLocation.Unknown, FrameworkPropertyMetadataOptions.Inherits));

        public static readonly DependencyProperty PaneLocationProperty = PaneLocationPropertyKey.DependencyProperty;

        /// <summary>Where a split pane (or a screen asking for one) should first go.</summary>
        public static readonly DependencyProperty InitialLocationProperty = DependencyProperty.RegisterAttached(
            "InitialLocation", typeof(InitialPaneLocation), typeof(XamDockManager),
            new FrameworkPropertyMetadata(InitialPaneLocation.DockedLeft));

        private static readonly DependencyPropertyKey ActivePanePropertyKey = DependencyProperty.RegisterReadOnly(
            "ActivePane", typeof(ContentPane), typeof(XamDockManager), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ActivePaneProperty = ActivePanePropertyKey.DependencyProperty;

        private static readonly DependencyProperty LayoutProperty = DependencyProperty.Register(
            "Layout", typeof(DockPanel), typeof(XamDockManager), new FrameworkPropertyMetadata(null));

        private static readonly ControlTemplate DefaultTemplate = CreateDefaultTemplate();

        private readonly OwnedCollection<SplitPane> _panes;
        private readonly Dictionary<PaneLocation, ObservableCollection<SplitPane>> _dockedPanes = new Dictionary<PaneLocation, ObservableCollection<SplitPane>>();

        public XamDockManager()
        {
            _panes = new OwnedCollection<SplitPane>(
                p => { p.DockManager = this; AddLogicalChild(p); p.PlaceIn(LocationOf(GetInitialLocation(p))); ShowDocked(p); },
                p => { if (p.DockManager == this) { p.DockManager = null; } RemoveLogicalChild(p); p.PlaceIn(PaneLocation.Unknown); HideDocked(p); });

            SplitPane documents = new SplitPane { DockManager = this };
            documents.PlaceIn(PaneLocation.Document);
            Content = documents;

            // The docked split panes along the edges (left, right, top, bottom), the document area filling the rest.
            DockPanel layout = new DockPanel { LastChildFill = true };
            layout.Children.Add(DockedSite(PaneLocation.DockedLeft, Dock.Left, Orientation.Horizontal));
            layout.Children.Add(DockedSite(PaneLocation.DockedRight, Dock.Right, Orientation.Horizontal));
            layout.Children.Add(DockedSite(PaneLocation.DockedTop, Dock.Top, Orientation.Vertical));
            layout.Children.Add(DockedSite(PaneLocation.DockedBottom, Dock.Bottom, Orientation.Vertical));
            ContentPresenter documentArea = new ContentPresenter();
            documentArea.SetBinding(ContentPresenter.ContentProperty, new Binding("Content") { Source = this });
            layout.Children.Add(documentArea);
            SetValue(LayoutProperty, layout);
            Template = DefaultTemplate;
        }

        /// <summary>The split panes of the dock manager.</summary>
        public OwnedCollection<SplitPane> Panes
        {
            get { return _panes; }
        }

        /// <summary>The pane last activated; null when none is.</summary>
        public ContentPane ActivePane
        {
            get { return (ContentPane)GetValue(ActivePaneProperty); }
        }

        public static PaneLocation GetPaneLocation(DependencyObject element)
        {
            return (PaneLocation)element.GetValue(PaneLocationProperty);
        }

        internal static void SetPaneLocation(DependencyObject element, PaneLocation location)
        {
            element.SetValue(PaneLocationPropertyKey, location);
        }

        public static InitialPaneLocation GetInitialLocation(DependencyObject element)
        {
            return (InitialPaneLocation)element.GetValue(InitialLocationProperty);
        }

        internal void OnPaneActivated(ContentPane pane)
        {
            SetValue(ActivePanePropertyKey, pane);
        }

        internal void OnPaneRemoved(ContentPane pane)
        {
            if (ActivePane == pane)
            {
                SetValue(ActivePanePropertyKey, null);
            }
        }

        private ItemsControl DockedSite(PaneLocation location, Dock dock, Orientation orientation)
        {
            ObservableCollection<SplitPane> panes = new ObservableCollection<SplitPane>();
            _dockedPanes.Add(location, panes);
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, orientation);
            ItemsControl site = new ItemsControl { ItemsSource = panes, ItemsPanel = new ItemsPanelTemplate(panel), Focusable = false };
            DockPanel.SetDock(site, dock);
            return site;
        }

        private void ShowDocked(SplitPane pane)
        {
            ObservableCollection<SplitPane> site;
            if (_dockedPanes.TryGetValue(LocationOf(GetInitialLocation(pane)), out site))
            {
                site.Add(pane);
            }
        }

        private void HideDocked(SplitPane pane)
        {
            foreach (ObservableCollection<SplitPane> site in _dockedPanes.Values)
            {
                site.Remove(pane);
            }
        }

        /// <summary>The dock manager's look: its layout of docked sites around the document area.</summary>
        private static ControlTemplate CreateDefaultTemplate()
        {
            FrameworkElementFactory root = new FrameworkElementFactory(typeof(ContentPresenter));
            root.SetBinding(ContentPresenter.ContentProperty, new Binding
            {
                Path = new PropertyPath(LayoutProperty),
                RelativeSource = RelativeSource.TemplatedParent
            });
            ControlTemplate template = new ControlTemplate(typeof(XamDockManager)) { VisualTree = root };
            template.Seal();
            return template;
        }

        internal static PaneLocation LocationOf(InitialPaneLocation initial)
        {
            switch (initial)
            {
                case InitialPaneLocation.DockedTop: return PaneLocation.DockedTop;
                case InitialPaneLocation.DockedRight: return PaneLocation.DockedRight;
                case InitialPaneLocation.DockedBottom: return PaneLocation.DockedBottom;
                case InitialPaneLocation.DockableFloating: return PaneLocation.Floating;
                case InitialPaneLocation.FloatingOnly: return PaneLocation.FloatingOnly;
                default: return PaneLocation.DockedLeft;
            }
        }

        protected override IEnumerator LogicalChildren
        {
            get { return LogicalChildrenList.With(base.LogicalChildren, _panes); }
        }
    }

    /// <summary>
    /// A group of content panes placed together in the dock manager, drawn as tabs (the header of each pane on
    /// its tab); choosing a tab activates its pane.
    /// </summary>
    [ContentProperty("Panes")]
    public partial class SplitPane : FrameworkElement
    {
        private static readonly Style PaneTabStyle = CreatePaneTabStyle();

        private readonly OwnedCollection<ContentPane> _panes;
        private readonly TabControl _tabs;
        private PaneLocation _location = PaneLocation.Unknown;

        public SplitPane()
        {
            _panes = new OwnedCollection<ContentPane>(
                p => { p.SplitPane = this; AddLogicalChild(p); XamDockManager.SetPaneLocation(p, _location); },
                p => { if (p.SplitPane == this) { p.SplitPane = null; } RemoveLogicalChild(p); XamDockManager.SetPaneLocation(p, PaneLocation.Unknown); DockManager?.OnPaneRemoved(p); });

            _tabs = new TabControl { ItemsSource = _panes, ItemContainerStyle = PaneTabStyle };
            _tabs.SelectionChanged += (sender, e) =>
            {
                // Selection changes of lists inside the panes bubble up through the tabs too.
                if (e.OriginalSource == _tabs && _tabs.SelectedItem is ContentPane pane)
                {
                    pane.Activate();
                }
            };
            AddVisualChild(_tabs);
        }

        /// <summary>The content panes of the split pane.</summary>
        public OwnedCollection<ContentPane> Panes
        {
            get { return _panes; }
        }

        internal XamDockManager DockManager { get; set; }

        /// <summary>Shows the tab of one of its panes.</summary>
        internal void Select(ContentPane pane)
        {
            _tabs.SelectedItem = pane;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _tabs;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            _tabs.Measure(availableSize);
            return _tabs.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _tabs.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>A pane's tab: its header is the pane's header, and it is hidden while the pane is.</summary>
        private static Style CreatePaneTabStyle()
        {
            Style style = new Style(typeof(TabItem));
            style.Setters.Add(new Setter(HeaderedContentControl.HeaderProperty, new Binding("Content.Header") { RelativeSource = RelativeSource.Self }));
            style.Setters.Add(new Setter(VisibilityProperty, new Binding("Content.Visibility") { RelativeSource = RelativeSource.Self }));
            style.Seal();
            return style;
        }

        internal void PlaceIn(PaneLocation location)
        {
            _location = location;
            XamDockManager.SetPaneLocation(this, location);
            foreach (ContentPane pane in _panes)
            {
                XamDockManager.SetPaneLocation(pane, location);
            }
        }

        protected override IEnumerator LogicalChildren
        {
            get { return _panes.ToList().GetEnumerator(); }
        }
    }

    /// <summary>
    /// A pane of the dock manager showing one piece of content under a header (drawn on its split pane's tab).
    /// Activate, or the keyboard focus moving into it, makes it the dock manager's ActivePane and shows its tab;
    /// Close hides it or takes it out of its split pane, as CloseAction says.
    /// </summary>
    public partial class ContentPane : HeaderedContentControl
    {
        public static readonly DependencyProperty CloseActionProperty = DependencyProperty.Register(
            "CloseAction", typeof(PaneCloseAction), typeof(ContentPane), new FrameworkPropertyMetadata(PaneCloseAction.HidePane));

        private static readonly ControlTemplate DefaultTemplate = new ControlTemplate(typeof(ContentPane))
        {
            VisualTree = new FrameworkElementFactory(typeof(ContentPresenter))
        };

        public ContentPane()
        {
            Template = DefaultTemplate;
        }

        public PaneCloseAction CloseAction
        {
            get { return (PaneCloseAction)GetValue(CloseActionProperty); }
            set { SetValue(CloseActionProperty, value); }
        }

        internal SplitPane SplitPane { get; set; }

        /// <summary>Shows the pane and makes it the active pane of its dock manager.</summary>
        public bool Activate()
        {
            Visibility = Visibility.Visible;
            XamDockManager manager = SplitPane?.DockManager;
            manager?.OnPaneActivated(this);
            SplitPane?.Select(this);
            return manager != null;
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if ((bool)e.NewValue)
            {
                Activate();
            }
        }

        /// <summary>Closes the pane: hides it (HidePane) or removes it from its split pane (RemovePane).</summary>
        public void Close()
        {
            XamDockManager manager = SplitPane?.DockManager;
            if (CloseAction == PaneCloseAction.RemovePane && SplitPane != null)
            {
                SplitPane.Panes.Remove(this);
            }
            else
            {
                Visibility = Visibility.Collapsed;
            }

            manager?.OnPaneRemoved(this);
        }
    }

    /// <summary>A small floating window.</summary>
    public partial class ToolWindow : ContentControl
    {
        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register(
            "WindowState", typeof(WindowState), typeof(ToolWindow), new FrameworkPropertyMetadata(WindowState.Normal));

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }
    }

    /// <summary>The floating window that holds floating panes.</summary>
    public partial class PaneToolWindow : ToolWindow
    {
    }
}
