// Stand-in for the ODF form view of BelneLia.RensaVex.WpfForms.HysysODFViews: a WPF control that holds its view model and zoom.
using System.Windows.Controls;
using System.Windows.Media;
using BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex.WpfForms.HysysODFViews
{
    /// <summary>The view that shows an ODF form; it keeps the view model it is given.</summary>
    public partial class HysysODFFormViews : UserControl
    {
        public object ViewModel { get; set; }

        /// <summary>Set while the view's container is closing it.</summary>
        public bool InCloseView { get; set; }

        /// <summary>Scales the form's widgets by the zoom factor.</summary>
        public void ZoomWidgets(double zoom)
        {
            LayoutTransform = new ScaleTransform(zoom, zoom);
        }

        /// <summary>Drops the view's event subscriptions; this stand-in subscribes to none.</summary>
        public void Unsubscribe()
        {
        }
    }

    /// <summary>The view model behind an ODF form view: the viewable it shows and the view it opened with.</summary>
    public partial class HysysODFFormViews_ViewModel
    {
        public IHysysViewable NodeHysysViewable { get; set; }

        public string NodeDefaultView { get; set; }
    }
}
