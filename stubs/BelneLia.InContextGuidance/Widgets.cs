// Stand-in for the in-context guidance widgets (BelneLia.InContextGuidance.Widgets): they hold the content items of their context id, and the search box lists them.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BelneLia.InContextGuidance.CfsNet;
using BelneLia.InContextGuidance.ExchangeIntegration;

namespace BelneLia.InContextGuidance.Widgets.Primitive
{
    public partial class InContextControlBase : Control
    {
        public static readonly DependencyProperty ContextIdProperty =
            DependencyProperty.Register("ContextId", typeof(string), typeof(InContextControlBase), new PropertyMetadata(null, (d, e) => ((InContextControlBase)d).LoadContextItems()));
        public static readonly DependencyProperty ProductNameProperty =
            DependencyProperty.Register("ProductName", typeof(CfsProductName), typeof(InContextControlBase), new PropertyMetadata(CfsProductName.HYSYS));
        public static readonly DependencyProperty ProductVersionProperty =
            DependencyProperty.Register("ProductVersion", typeof(CfsProductVersion), typeof(InContextControlBase), new PropertyMetadata(CfsProductVersion.HYSYS_V12));

        private readonly ObservableCollection<IndexedContentItem> _contextItems = new ObservableCollection<IndexedContentItem>();

        /// <summary>The content items of the context id, as the content service answers them.</summary>
        public ObservableCollection<IndexedContentItem> ContextItems { get { return _contextItems; } }

        /// <summary>Asks the content service for the items of the context id; an answer for an id no longer shown is dropped.</summary>
        private async void LoadContextItems()
        {
            string contextId = (string)GetValue(ContextIdProperty);
            IndexedContent content = (await CfsClient.GetIndexedContentAsync((CfsProductName)GetValue(ProductNameProperty), (CfsProductVersion)GetValue(ProductVersionProperty), contextId)).Data;
            if (contextId != (string)GetValue(ContextIdProperty))
                return;
            _contextItems.Clear();
            foreach (IndexedContentItem item in content.ContextItems)
                _contextItems.Add(item);
        }
    }
}

namespace BelneLia.InContextGuidance.Widgets
{
    using BelneLia.InContextGuidance.Widgets.Primitive;

    /// <summary>Lists the titles of its content items; choosing one opens its URL through the exchange adapter.</summary>
    public partial class SearchBox : InContextControlBase
    {
        public static readonly DependencyProperty IsPopupSuppressedProperty =
            DependencyProperty.Register("IsPopupSuppressed", typeof(bool), typeof(SearchBox), new PropertyMetadata(false));

        public SearchBox()
        {
            var list = new FrameworkElementFactory(typeof(ComboBox));
            list.SetValue(ItemsControl.DisplayMemberPathProperty, "Title");
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ContextItems") { RelativeSource = RelativeSource.TemplatedParent });
            list.AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new SelectionChangedEventHandler((sender, e) =>
            {
                IndexedContentItem item = ((ComboBox)sender).SelectedItem as IndexedContentItem;
                if (item != null)
                    ExchangeAdapter.Default.OpenBrowser(item.URL);
            }));
            Template = new ControlTemplate(typeof(SearchBox)) { VisualTree = list };
        }
    }
}
