// Stand-in for small Infragistics ribbon parts: the screen tip, the button chrome and the ribbon window's content host.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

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

    /// <summary>The content of a ribbon window: the ribbon, the window's content and its status bar.</summary>
    public partial class RibbonWindowContentHost : ContentControl
    {
        public static readonly DependencyProperty RibbonProperty = DependencyProperty.Register(
            "Ribbon", typeof(XamRibbon), typeof(RibbonWindowContentHost), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty StatusBarProperty = DependencyProperty.Register(
            "StatusBar", typeof(StatusBar), typeof(RibbonWindowContentHost), new FrameworkPropertyMetadata(null));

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
    }
}
