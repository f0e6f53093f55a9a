// Stand-in for the ODF form view of BelneLia.RensaVex.WpfForms.HysysODFViews: a WPF form container whose view model holds the viewable and view its form parameters name; it keeps its zoom.
using System;
using System.Globalization;
using System.Windows.Media;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.LanroVex.MMControls;
using BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex.WpfForms.HysysODFViews
{
    /// <summary>The view that shows an ODF form; its view model holds the viewable it was given.</summary>
    public partial class HysysODFFormViews : MMViewModelContainer
    {
        /// <summary>
        /// The form's parameters name the viewable by its "handle", or by the "main" data path whose viewable the
        /// case gives, and the view by "view".
        /// </summary>
        public HysysODFFormViews(CxvSharedParameters parameters, CxsDataProvider provider, IHysysViewableCreator viewables)
        {
            CxvParameter handle = parameters.Parameters.Find("handle");
            CxvParameter main = parameters.Parameters.Find("main");
            CxvParameter view = parameters.Parameters.Find("view");
            object viewable = handle != null ? handle.Value : main != null ? provider.InvokeAction(main.Value.ToString(), "GetViewable").Result : null;
            ViewModel = new HysysODFFormViews_ViewModel
            {
                NodeHysysViewable = viewable == null ? null : viewables.GetViewableFromHandle(Convert.ToInt64(viewable, CultureInfo.InvariantCulture)),
                NodeDefaultView = view == null ? null : view.Value as string
            };
        }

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
