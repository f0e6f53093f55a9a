// Stand-in for small Infragistics ribbon parts: the screen tip, the button chrome and the ribbon window's content host.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon tooltip with a header above its content and an optional footer.</summary>
    public partial class XamRibbonScreenTip : ToolTip
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(XamRibbonScreenTip), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty FooterSeparatorVisibilityProperty = DependencyProperty.Register(
            "FooterSeparatorVisibility", typeof(Visibility), typeof(XamRibbonScreenTip), new FrameworkPropertyMetadata(Visibility.Visible));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public Visibility FooterSeparatorVisibility
        {
            get { return (Visibility)GetValue(FooterSeparatorVisibilityProperty); }
            set { SetValue(FooterSeparatorVisibilityProperty, value); }
        }
    }

    /// <summary>The chrome drawn behind a ribbon button; IsPressed draws it pressed.</summary>
    public partial class RibbonButtonChrome : Decorator
    {
        public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register(
            "IsPressed", typeof(bool), typeof(RibbonButtonChrome), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool IsPressed
        {
            get { return (bool)GetValue(IsPressedProperty); }
            set { SetValue(IsPressedProperty, value); }
        }
    }

    /// <summary>
    /// The content of a ribbon window: the ribbon on top, the status bar at the bottom and the window's content
    /// filling the rest. The ribbon and the status bar are its logical children, so the commands of their tools
    /// route up to the window.
    /// </summary>
    public partial class RibbonWindowContentHost : ContentControl
    {
        public static readonly DependencyProperty RibbonProperty = DependencyProperty.Register(
            "Ribbon", typeof(XamRibbon), typeof(RibbonWindowContentHost), new FrameworkPropertyMetadata(null, OnOwnedElementChanged));

        public static readonly DependencyProperty StatusBarProperty = DependencyProperty.Register(
            "StatusBar", typeof(StatusBar), typeof(RibbonWindowContentHost), new FrameworkPropertyMetadata(null, OnOwnedElementChanged));

        private static readonly ControlTemplate DefaultTemplate = CreateDefaultTemplate();

        public RibbonWindowContentHost()
        {
            Template = DefaultTemplate;
        }

        public XamRibbon Ribbon
        {
            get { return (XamRibbon)GetValue(RibbonProperty); }
            set { SetValue(RibbonProperty, value); }
        }

        public StatusBar StatusBar
        {
            get { return (StatusBar)GetValue(StatusBarProperty); }
            set { SetValue(StatusBarProperty, value); }
        }

        protected override IEnumerator LogicalChildren
        {
            get { return LogicalChildrenList.With(base.LogicalChildren, new object[] { Ribbon, StatusBar }); }
        }

        private static void OnOwnedElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RibbonWindowContentHost host = (RibbonWindowContentHost)d;
            if (e.OldValue != null)
            {
                host.RemoveLogicalChild(e.OldValue);
            }

            if (e.NewValue != null)
            {
                host.AddLogicalChild(e.NewValue);
            }
        }

        /// <summary>A dock panel: the ribbon docked on top, the status bar at the bottom, the content filling the rest.</summary>
        private static ControlTemplate CreateDefaultTemplate()
        {
            FrameworkElementFactory root = new FrameworkElementFactory(typeof(DockPanel));
            root.SetValue(DockPanel.LastChildFillProperty, true);
            root.AppendChild(Presenter(RibbonProperty, Dock.Top));
            root.AppendChild(Presenter(StatusBarProperty, Dock.Bottom));
            root.AppendChild(Presenter(ContentProperty, null));

            ControlTemplate template = new ControlTemplate(typeof(RibbonWindowContentHost)) { VisualTree = root };
            template.Seal();
            return template;
        }

        private static FrameworkElementFactory Presenter(DependencyProperty property, Dock? dock)
        {
            FrameworkElementFactory presenter = new FrameworkElementFactory(typeof(ContentPresenter));
            presenter.SetBinding(ContentPresenter.ContentProperty, new Binding
            {
                Path = new PropertyPath(property),
                RelativeSource = RelativeSource.TemplatedParent
            });
            if (dock.HasValue)
            {
                presenter.SetValue(DockPanel.DockProperty, dock.Value);
            }

            return presenter;
        }
    }
}
