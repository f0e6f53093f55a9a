// Stand-in for the in-context guidance widgets (BelneLia.InContextGuidance.Widgets): the search box control and the properties the shell binds.
using System.Windows;
using System.Windows.Controls;
using BelneLia.InContextGuidance.CfsNet;

namespace BelneLia.InContextGuidance.Widgets.Primitive
{
    public partial class InContextControlBase : Control
    {
        public static readonly DependencyProperty ContextIdProperty =
            DependencyProperty.Register("ContextId", typeof(string), typeof(InContextControlBase), new PropertyMetadata(null));
        public static readonly DependencyProperty ProductNameProperty =
            DependencyProperty.Register("ProductName", typeof(CfsProductName), typeof(InContextControlBase), new PropertyMetadata(CfsProductName.HYSYS));
        public static readonly DependencyProperty ProductVersionProperty =
            DependencyProperty.Register("ProductVersion", typeof(CfsProductVersion), typeof(InContextControlBase), new PropertyMetadata(CfsProductVersion.HYSYS_V12));
    }
}

namespace BelneLia.InContextGuidance.Widgets
{
    using BelneLia.InContextGuidance.Widgets.Primitive;

    public partial class SearchBox : InContextControlBase
    {
        public static readonly DependencyProperty IsPopupSuppressedProperty =
            DependencyProperty.Register("IsPopupSuppressed", typeof(bool), typeof(SearchBox), new PropertyMetadata(false));
    }
}
