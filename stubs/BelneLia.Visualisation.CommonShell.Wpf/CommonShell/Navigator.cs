// Stand-in for the common shell's navigator (BelneLia.Visualisation.CommonShell): the navigator bar (an outlook bar with a group per view, each pick selected through the main window, the selected group a dependency property), its views, and tree nodes that hold children and notify changes.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Windows.OutlookBar;
using Microsoft.Practices.Composite.Events;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>The bar that holds the navigator groups (views) of a main window.</summary>
    public partial class NavigatorBar : Control
    {
        public static readonly DependencyProperty SelectedGroupProperty = DependencyProperty.Register(
            "SelectedGroup", typeof(NavigatorView), typeof(NavigatorBar), new FrameworkPropertyMetadata(null, OnSelectedGroupChanged));

        private readonly ObservableCollection<NavigatorView> _views = new ObservableCollection<NavigatorView>();
        private XamOutlookBar _outlookBar;
        private bool _selecting;

        /// <summary>
        /// Shows the groups in an outlook bar, one group per view with its caption as header. A view selected or
        /// unselected on its own becomes or stops being the selected group, as does a view that joins selected or
        /// leaves.
        /// </summary>
        public NavigatorBar()
        {
            Template = new ControlTemplate(typeof(Control)) { VisualTree = new FrameworkElementFactory(typeof(XamOutlookBar), "PART_OutlookBar") };
            _views.CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (NavigatorView view in e.OldItems)
                    {
                        view.PropertyChanged -= OnViewPropertyChanged;
                        if (ReferenceEquals(view, SelectedGroup)) SelectedGroup = null;
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (NavigatorView view in e.NewItems)
                    {
                        view.PropertyChanged += OnViewPropertyChanged;
                        if (view.IsSelected) SelectedGroup = view;
                    }
                }
                ShowGroups();
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _outlookBar = (XamOutlookBar)GetTemplateChild("PART_OutlookBar");
            // A header the user picks is selected through the window, which asks first and may refuse.
            _outlookBar.SelectedGroupChanging += (sender, e) =>
            {
                e.Cancel = true;
                ((CommonShellWindow)Window.GetWindow(this)).SelectNavigationGroup((NavigatorView)e.NewGroup.Content, false);
            };
            ShowGroups();
        }

        /// <summary>Removes the group of each view that left, adds a group for each view that has none yet, and shows the selected one.</summary>
        private void ShowGroups()
        {
            if (_outlookBar == null)
            {
                return;
            }
            foreach (OutlookBarGroup group in _outlookBar.Groups.Where(g => !_views.Contains((NavigatorView)g.Content)).ToList())
            {
                _outlookBar.Groups.Remove(group);
            }
            foreach (NavigatorView view in _views.Where(v => !_outlookBar.Groups.Any(g => ReferenceEquals(g.Content, v))))
            {
                _outlookBar.Groups.Add(new OutlookBarGroup { Header = view.Header, Content = view });
            }
            _outlookBar.SelectedGroup = _outlookBar.Groups.FirstOrDefault(g => ReferenceEquals(g.Content, SelectedGroup));
        }

        public ObservableCollection<NavigatorView> NavigatorViews
        {
            get { return _views; }
        }

        /// <summary>The selected group (a dependency property, so bindings follow it); selecting one clears the others.</summary>
        public NavigatorView SelectedGroup
        {
            get { return (NavigatorView)GetValue(SelectedGroupProperty); }
            set { SetValue(SelectedGroupProperty, value); }
        }

        private static void OnSelectedGroupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NavigatorBar bar = (NavigatorBar)d;
            bar._selecting = true;
            try
            {
                foreach (NavigatorView view in bar._views)
                {
                    view.SetSelected(ReferenceEquals(view, e.NewValue));
                }
            }
            finally
            {
                bar._selecting = false;
            }
            bar.ShowGroups();
        }

        private void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NavigatorView view = (NavigatorView)sender;
            if (_selecting || e.PropertyName != "IsSelected")
            {
                return;
            }
            if (view.IsSelected)
            {
                SelectedGroup = view;
            }
            else if (ReferenceEquals(view, SelectedGroup))
            {
                SelectedGroup = null;
            }
        }
    }

    /// <summary>A navigator group: header, key, images and the view model it shows.</summary>
    public partial class NavigatorView : ContentControl, INotifyPropertyChanged
    {
        private bool _isSelected;

        public string Key { get; set; }
        public new object Header { get; set; }
        public bool IsFavoritesAllowed { get; set; } = true;
        public ImageSource SmallImage { get; set; }
        public ImageSource LargeImage { get; set; }
        public ShellWorkspace DefaultWorkspace { get; set; }

        private SimpleTreeNavigatorViewModel _viewModel;

        public SimpleTreeNavigatorViewModel ViewModel
        {
            get { return _viewModel; }
            set { _viewModel = value; DataContext = value; OnPropertyChanged("ViewModel"); }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    CommonShellWindow shell = FindShell();
                    if (value && shell != null)
                    {
                        shell.SelectNavigationGroup(this, false);
                    }
                    else
                    {
                        SetSelected(value);
                    }
                }
            }
        }

        internal void SetSelected(bool value)
        {
            if (_isSelected != value)
            {
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>The main window whose navigator bar holds this group.</summary>
        private CommonShellWindow FindShell()
        {
            return System.Windows.Application.Current.Windows.OfType<CommonShellWindow>().FirstOrDefault(w => w.NavigatorBar.NavigatorViews.Contains(this));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A navigator group that shows a tree: its view model's nodes, expanded and selected through the nodes,
    /// a node's screen opened on double-click, and a context menu that the node under the mouse fills as it opens.
    /// </summary>
    public partial class TreeNavigatorView : NavigatorView
    {
        public TreeNavigatorView()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Text"));
            var tree = new TreeView
            {
                ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new System.Windows.Data.Binding("Children"), VisualTree = text },
                ContextMenu = new ContextMenu()
            };
            var itemStyle = new Style(typeof(TreeViewItem));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new System.Windows.Data.Binding("IsExpanded") { Mode = System.Windows.Data.BindingMode.TwoWay }));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new System.Windows.Data.Binding("IsSelected") { Mode = System.Windows.Data.BindingMode.TwoWay }));
            tree.ItemContainerStyle = itemStyle;
            tree.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("Children"));
            tree.ContextMenuOpening += (sender, e) =>
            {
                tree.ContextMenu.Items.Clear();
                NavigatorTreeNode node = (e.OriginalSource as FrameworkElement)?.DataContext as NavigatorTreeNode;
                if (node == null)
                {
                    e.Handled = true;
                    return;
                }
                node.OnContextMenuOpening(e, tree.ContextMenu);
            };
            tree.MouseDoubleClick += (sender, e) =>
            {
                NavigatorTreeNode node = (e.OriginalSource as FrameworkElement)?.DataContext as NavigatorTreeNode;
                if (node != null)
                {
                    node.ExecuteShowScreen(new ShowScreenOptions());
                }
            };
            Content = tree;
        }
    }

    /// <summary>The base of navigator tree view models: the children shown, the filter selected, navigation.</summary>
    public abstract partial class SimpleTreeNavigatorViewModel : INotifyPropertyChanged
    {
        private readonly ObservableCollection<string> _filterOptions = new ObservableCollection<string>();
        private string _selectedFilter;
        private bool _isFilterVisible;

        public virtual NavigatorTreeNodeCollection Children
        {
            get { return null; }
        }

        public ObservableCollection<string> FilterOptions
        {
            get { return _filterOptions; }
        }

        public string SelectedFilter
        {
            get { return _selectedFilter; }
            set
            {
                if (!string.Equals(_selectedFilter, value, StringComparison.Ordinal))
                {
                    string old = _selectedFilter;
                    _selectedFilter = value;
                    OnSelectedFilterChanged(old, value);
                }
            }
        }

        public bool IsFilterVisible
        {
            get { return _isFilterVisible; }
            set { _isFilterVisible = value; OnPropertyChanged("IsFilterVisible"); }
        }

        protected virtual void OnSelectedFilterChanged(string oldValue, string newValue)
        {
            OnPropertyChanged("SelectedFilter");
        }

        /// <summary>Expands and selects the node that shows a screen; the base knows none.</summary>
        public virtual bool SynchronizeWithScreen(ScreenContentControl screen)
        {
            return false;
        }

        /// <summary>Follows a dot-separated path of node keys from the top and shows the last node's screen.</summary>
        public virtual void NavigateTo(string navigationPath, ShowScreenOptions options)
        {
            if (string.IsNullOrEmpty(navigationPath) || Children == null)
            {
                return;
            }
            NavigatorTreeNodeCollection level = Children;
            NavigatorTreeNode node = null;
            foreach (string part in navigationPath.Split('.'))
            {
                node = level == null ? null : level.FirstOrDefault(n => string.Equals(n.Key, part, StringComparison.OrdinalIgnoreCase));
                if (node == null)
                {
                    return;
                }
                level = node.Children;
            }
            node.IsSelected = true;
            SimpleNavigatorTreeNode simple = node as SimpleNavigatorTreeNode;
            if (simple != null)
            {
                simple.ExecuteShowScreen(options);
            }
        }

        /// <summary>Selects the node shown first; the base selects nothing.</summary>
        public virtual void SelectDefaultNode()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>The children of a navigator node (or of a view model's top level).</summary>
    public partial class NavigatorTreeNodeCollection : ObservableCollection<NavigatorTreeNode>
    {
        public NavigatorTreeNodeCollection()
        {
        }

        public NavigatorTreeNodeCollection(NavigatorTreeNode owner)
        {
        }

        public NavigatorTreeNodeCollection(SimpleTreeNavigatorViewModel viewModel)
        {
        }
    }

    /// <summary>A node of a navigator tree: text, key, state flags and children, with change notification.</summary>
    public abstract partial class NavigatorTreeNode : INotifyPropertyChanged
    {
        private NavigatorTreeNodeCollection _children;
        private string _key;
        private string _text;
        private object _tooltip;
        private ImageSource _image;
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isVisible = true;
        private bool _isEnabled = true;

        public virtual NavigatorTreeNodeCollection Children
        {
            get { return _children ?? (_children = new NavigatorTreeNodeCollection(this)); }
        }

        public string Key
        {
            get { return _key; }
            set { _key = value; OnPropertyChanged("Key"); OnPropertyChanged("KeyReadOnly"); }
        }

        public virtual string KeyReadOnly
        {
            get { return _key; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; OnPropertyChanged("Text"); OnPropertyChanged("TextReadOnly"); }
        }

        public virtual string TextReadOnly
        {
            get { return _text; }
        }

        public object Tooltip
        {
            get { return _tooltip; }
            set { _tooltip = value; OnPropertyChanged("Tooltip"); }
        }

        public ImageSource Image
        {
            get { return _image; }
            set { _image = value; OnPropertyChanged("Image"); }
        }

        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnIsExpandedChanged();
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnIsSelectedChanged();
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    OnIsEnabledChanged();
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        protected virtual void OnIsExpandedChanged()
        {
        }

        protected virtual void OnIsSelectedChanged()
        {
        }

        protected virtual void OnIsEnabledChanged()
        {
        }

        /// <summary>Lets the node fill or change its context menu before it opens; the base leaves it.</summary>
        public virtual void OnContextMenuOpening(ContextMenuEventArgs e, ContextMenu contextMenuToShow)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A navigator node that shows a screen through the shell's show-screen event.</summary>
    public partial class SimpleNavigatorTreeNode : NavigatorTreeNode
    {
        private IUnityContainer _unityContainer;

        public IUnityContainer UnityContainer
        {
            get { return _unityContainer; }
            set { _unityContainer = value; }
        }

        private IEventAggregator _eventAggregator;

        /// <summary>The aggregator set on the node, else the container's.</summary>
        public IEventAggregator EventAggregator
        {
            get
            {
                return _eventAggregator ?? (_unityContainer != null && _unityContainer.IsRegistered(typeof(IEventAggregator))
                    ? _unityContainer.Resolve<IEventAggregator>()
                    : null);
            }
            set { _eventAggregator = value; }
        }

        public string ScreenFactoryKey { get; set; }
        public ScreenSubject ScreenSubject { get; set; }

        public virtual bool HasScreenToShow()
        {
            return !string.IsNullOrEmpty(ScreenFactoryKey);
        }

        public virtual bool CanShowScreenInNewTab()
        {
            return HasScreenToShow();
        }

        public virtual bool CanShowScreenInNewWindow()
        {
            return HasScreenToShow();
        }

        public void ExecuteShowScreen(ShowScreenOptions options)
        {
            if (HasScreenToShow())
            {
                InternalExecuteShowScreen(options ?? new ShowScreenOptions());
            }
        }

        /// <summary>Publishes a ShowScreenEvent with the node's factory key, subject and the options.</summary>
        protected virtual void InternalExecuteShowScreen(ShowScreenOptions options)
        {
            IEventAggregator aggregator = EventAggregator;
            if (aggregator == null)
            {
                return;
            }
            ShowScreenEventArgs args = new ShowScreenEventArgs { ScreenFactoryKey = ScreenFactoryKey, ScreenSubject = ScreenSubject };
            args.ApplyShowScreenOptions(options);
            aggregator.GetEvent<ShowScreenEvent>().Publish(args);
        }
    }
}
