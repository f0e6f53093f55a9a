// Stand-in for Infragistics' RibbonTabItem: a WPF TabItem whose content is its ribbon groups.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// A ribbon tab. Its RibbonGroups are its logical children and are shown side by side as its content.
    /// Selecting it tells the ribbon that holds it.
    /// </summary>
    [ContentProperty("RibbonGroups")]
    public partial class RibbonTabItem : TabItem
    {
        private readonly OwnedCollection<RibbonGroup> _groups;

        public RibbonTabItem()
        {
            _groups = new OwnedCollection<RibbonGroup>(g => AddLogicalChild(g), g => RemoveLogicalChild(g));

            ItemsControl strip = new ItemsControl { ItemsSource = _groups, Focusable = false };
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            strip.ItemsPanel = new ItemsPanelTemplate(panel);
            Content = strip;
        }

        /// <summary>The groups of tools on this tab.</summary>
        public OwnedCollection<RibbonGroup> RibbonGroups
        {
            get { return _groups; }
        }

        /// <summary>The contextual tab group this tab belongs to; null for a regular tab.</summary>
        public ContextualTabGroup ContextualTabGroup { get; internal set; }

        /// <summary>The ribbon this tab is in (directly or through its contextual tab group).</summary>
        internal XamRibbon Ribbon { get; set; }

        protected override IEnumerator LogicalChildren
        {
            get { return LogicalChildrenList.With(base.LogicalChildren, _groups); }
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            XamRibbon ribbon = Ribbon ?? ContextualTabGroup?.Ribbon;
            ribbon?.OnTabSelected(this);
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            XamRibbon ribbon = Ribbon ?? ContextualTabGroup?.Ribbon;
            ribbon?.OnTabUnselected(this);
        }
    }
}
