// Stand-in for Infragistics' ContextualTabGroup: a keyed, captioned set of ribbon tabs that the shell shows for some screens only.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// A set of tabs added to XamRibbon.ContextualTabGroups. Its tabs are shown in the ribbon while the group
    /// is Visible (groups start Collapsed, as contextual tabs appear only when asked for).
    /// </summary>
    [ContentProperty("Tabs")]
    public partial class ContextualTabGroup : FrameworkElement
    {
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register(
            "Key", typeof(string), typeof(ContextualTabGroup), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(ContextualTabGroup));

        private readonly OwnedCollection<RibbonTabItem> _tabs;

        static ContextualTabGroup()
        {
            VisibilityProperty.OverrideMetadata(typeof(ContextualTabGroup),
                new FrameworkPropertyMetadata(Visibility.Collapsed, (d, e) => ((ContextualTabGroup)d).Ribbon?.RefreshDisplayedTabs()));
        }

        public ContextualTabGroup()
        {
            _tabs = new OwnedCollection<RibbonTabItem>(
                t => { t.ContextualTabGroup = this; AddLogicalChild(t); Ribbon?.RefreshDisplayedTabs(); },
                t => { if (t.ContextualTabGroup == this) { t.ContextualTabGroup = null; } RemoveLogicalChild(t); Ribbon?.RefreshDisplayedTabs(); });
        }

        /// <summary>The key the shell finds the group by.</summary>
        public string Key
        {
            get { return (string)GetValue(KeyProperty); }
            set { SetValue(KeyProperty, value); }
        }

        /// <summary>The caption shown over the group's tabs.</summary>
        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        /// <summary>The tabs of the group.</summary>
        public OwnedCollection<RibbonTabItem> Tabs
        {
            get { return _tabs; }
        }

        /// <summary>The ribbon the group was added to.</summary>
        internal XamRibbon Ribbon { get; set; }

        protected override IEnumerator LogicalChildren
        {
            get { return _tabs.ToList().GetEnumerator(); }
        }
    }
}
