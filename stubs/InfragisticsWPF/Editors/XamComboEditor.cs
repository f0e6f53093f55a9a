// Stand-in for Infragistics' XamComboEditor and its items provider: a drop-down editor whose Value is the selected item's value.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Infragistics.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    /// <summary>An entry of a combo editor: the value it stands for and the text it shows.</summary>
    public partial class ComboBoxDataItem
    {
        public ComboBoxDataItem()
        {
        }

        public ComboBoxDataItem(object value, string displayText)
        {
            Value = value;
            DisplayText = displayText;
        }

        public object Value { get; set; }

        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText ?? (Value == null ? string.Empty : Value.ToString());
        }
    }

    /// <summary>The list of entries a combo editor offers.</summary>
    public partial class ComboBoxItemsProvider
    {
        private readonly ObservableCollection<object> _items = new ObservableCollection<object>();

        /// <summary>
        /// Only an Items list is offered here, whereas Infragistics' ComboBoxItemsProvider also
        /// takes an ItemsSource, a DisplayMemberPath and a ValuePath, none of which this stub has.
        /// </summary>
        public ObservableCollection<object> Items
        {
            get { return _items; }
        }
    }

    /// <summary>
    /// A combo editor. Its entries are those of ItemsProvider, else ItemsSource. SelectedIndex and SelectedItem
    /// follow each other; selecting an entry sets Value (a ComboBoxDataItem's Value, else the entry itself) and
    /// DisplayText (the entry's text) and raises SelectedItemChanged. Setting Value selects the matching entry.
    /// Opening and closing the drop-down (IsDropDownOpen) raise DropDownOpened and DropDownClosed.
    /// </summary>
    public partial class XamComboEditor : ValueEditor
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, (d, e) => ((XamComboEditor)d).OnItemsChanged()));

        public static readonly DependencyProperty ItemsProviderProperty = DependencyProperty.Register(
            "ItemsProvider", typeof(ComboBoxItemsProvider), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, (d, e) => ((XamComboEditor)d).OnItemsChanged()));

        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            "SelectedIndex", typeof(int), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).OnSelectedIndexChanged((int)e.NewValue)));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).OnSelectedItemChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).OnIsDropDownOpenChanged((bool)e.NewValue)));

        public static readonly DependencyProperty DropDownResizeModeProperty = DependencyProperty.Register(
            "DropDownResizeMode", typeof(PopupResizeMode), typeof(XamComboEditor), new FrameworkPropertyMetadata(PopupResizeMode.GrowRightDown));

        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectedItemChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(XamComboEditor));

        public static readonly RoutedEvent DropDownOpenedEvent = EventManager.RegisterRoutedEvent(
            "DropDownOpened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(XamComboEditor));

        public static readonly RoutedEvent DropDownClosedEvent = EventManager.RegisterRoutedEvent(
            "DropDownClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(XamComboEditor));

        private static readonly DependencyPropertyKey EntriesPropertyKey = DependencyProperty.RegisterReadOnly(
            "Entries", typeof(ObservableCollection<object>), typeof(XamComboEditor), new FrameworkPropertyMetadata(null));

        private static readonly DependencyProperty EntriesProperty = EntriesPropertyKey.DependencyProperty;

        private static readonly ControlTemplate DefaultTemplate = CreateDefaultTemplate();

        private readonly ObservableCollection<object> _entries = new ObservableCollection<object>();
        private INotifyCollectionChanged _watched;
        private bool _selecting;

        public XamComboEditor()
        {
            SetValue(EntriesPropertyKey, _entries);
            Template = DefaultTemplate;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public ComboBoxItemsProvider ItemsProvider
        {
            get { return (ComboBoxItemsProvider)GetValue(ItemsProviderProperty); }
            set { SetValue(ItemsProviderProperty, value); }
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        public PopupResizeMode DropDownResizeMode
        {
            get { return (PopupResizeMode)GetValue(DropDownResizeModeProperty); }
            set { SetValue(DropDownResizeModeProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        public event RoutedEventHandler DropDownOpened
        {
            add { AddHandler(DropDownOpenedEvent, value); }
            remove { RemoveHandler(DropDownOpenedEvent, value); }
        }

        public event RoutedEventHandler DropDownClosed
        {
            add { AddHandler(DropDownClosedEvent, value); }
            remove { RemoveHandler(DropDownClosedEvent, value); }
        }

        protected virtual void OnDropDownOpened(RoutedEventArgs args)
        {
            RaiseEvent(args);
        }

        protected virtual void OnDropDownClosed(RoutedEventArgs args)
        {
            RaiseEvent(args);
        }

        private IList<object> CurrentEntries()
        {
            if (ItemsProvider != null)
            {
                return ItemsProvider.Items.ToList();
            }

            return ItemsSource == null ? new List<object>() : ItemsSource.Cast<object>().ToList();
        }

        /// <summary>
        /// An entry's value is a ComboBoxDataItem's Value or else the entry itself, and no
        /// ValuePath is read, unlike Infragistics' editor, which can take the value from the member
        /// that ValuePath names.
        /// </summary>
        private static object ValueOf(object entry)
        {
            return entry is ComboBoxDataItem data ? data.Value : entry;
        }

        /// <summary>
        /// The text of an entry is always its ToString, and no DisplayMemberPath is applied, unlike
        /// Infragistics' editor, which can show the member that DisplayMemberPath names.
        /// </summary>
        private static string TextOf(object entry)
        {
            return entry == null ? string.Empty : entry.ToString();
        }

        private void OnItemsChanged()
        {
            INotifyCollectionChanged source = ItemsProvider != null
                ? ItemsProvider.Items
                : ItemsSource as INotifyCollectionChanged;
            if (!ReferenceEquals(source, _watched))
            {
                if (_watched != null)
                {
                    _watched.CollectionChanged -= OnSourceCollectionChanged;
                }

                _watched = source;
                if (_watched != null)
                {
                    _watched.CollectionChanged += OnSourceCollectionChanged;
                }
            }

            _entries.Clear();
            foreach (object entry in CurrentEntries())
            {
                _entries.Add(entry);
            }

            // Keep the selection if the selected entry is still offered; else drop it.
            object selected = SelectedItem;
            int index = selected == null ? -1 : IndexOf(selected);
            if (index < 0 && selected != null)
            {
                SetCurrentValue(SelectedItemProperty, null);
            }
            else
            {
                _selecting = true;
                try
                {
                    SelectedIndex = index;
                }
                finally
                {
                    _selecting = false;
                }
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnItemsChanged();
        }

        private int IndexOf(object entry)
        {
            for (int i = 0; i < _entries.Count; i++)
            {
                if (Equals(_entries[i], entry))
                {
                    return i;
                }
            }

            return -1;
        }

        private void OnSelectedIndexChanged(int index)
        {
            if (_selecting)
            {
                return;
            }

            SetCurrentValue(SelectedItemProperty, index >= 0 && index < _entries.Count ? _entries[index] : null);
        }

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            if (_selecting)
            {
                return;
            }

            _selecting = true;
            try
            {
                int index = newItem == null ? -1 : IndexOf(newItem);
                SetCurrentValue(SelectedIndexProperty, index);
                SetCurrentValue(ValueProperty, ValueOf(newItem));
                SetCurrentValue(TextProperty, TextOf(newItem));
                SetDisplayText(TextOf(newItem));
            }
            finally
            {
                _selecting = false;
            }

            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldItem, newItem, SelectedItemChangedEvent));
        }

        protected override void OnValueChanged(object oldValue, object newValue)
        {
            if (_selecting)
            {
                return;
            }

            object match = _entries.FirstOrDefault(entry => Equals(ValueOf(entry), newValue));
            if (match != null)
            {
                SelectedItem = match;
            }
            else
            {
                base.OnValueChanged(oldValue, newValue);
            }
        }

        protected override void OnTextChanged(string oldText, string newText)
        {
            if (_selecting)
            {
                return;
            }

            object match = _entries.FirstOrDefault(entry => TextOf(entry) == newText);
            if (match != null)
            {
                SelectedItem = match;
            }
            else
            {
                base.OnTextChanged(oldText, newText);
            }
        }

        private void OnIsDropDownOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                OnDropDownOpened(new RoutedEventArgs(DropDownOpenedEvent, this));
            }
            else
            {
                OnDropDownClosed(new RoutedEventArgs(DropDownClosedEvent, this));
            }
        }

        /// <summary>An entry the user picks in the list becomes the selected item without replacing a binding on it.</summary>
        private static void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ((FrameworkElement)sender).TemplatedParent.SetCurrentValue(SelectedItemProperty, e.AddedItems[0]);
            }
        }

        /// <summary>
        /// Border MainBorder holding grid TextBlockGrid: the shown text (column 0), the drop-down toggle
        /// (column 1) and the popup PART_Popup listing the entries.
        /// </summary>
        private static ControlTemplate CreateDefaultTemplate()
        {
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border), "MainBorder");
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            border.SetBinding(Border.BorderBrushProperty, new Binding("BorderBrush") { RelativeSource = RelativeSource.TemplatedParent });

            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid), "TextBlockGrid");
            FrameworkElementFactory col0 = new FrameworkElementFactory(typeof(ColumnDefinition));
            col0.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
            FrameworkElementFactory col1 = new FrameworkElementFactory(typeof(ColumnDefinition));
            col1.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto);
            grid.AppendChild(col0);
            grid.AppendChild(col1);
            FrameworkElementFactory row0 = new FrameworkElementFactory(typeof(RowDefinition));
            grid.AppendChild(row0);

            // A TextBlock shows the text, so the user cannot type into this stub, unlike
            // Infragistics' editor, which accepts typed text when IsEditable is set.
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("DisplayText") { RelativeSource = RelativeSource.TemplatedParent });
            text.SetValue(Grid.ColumnProperty, 0);
            grid.AppendChild(text);

            FrameworkElementFactory toggle = new FrameworkElementFactory(typeof(ToggleButton));
            toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsDropDownOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            toggle.SetValue(Grid.ColumnProperty, 1);
            toggle.SetValue(ContentControl.ContentProperty, "\u25BE");
            grid.AppendChild(toggle);

            FrameworkElementFactory popup = new FrameworkElementFactory(typeof(Popup), "PART_Popup");
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsDropDownOpen") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetValue(Grid.ColumnSpanProperty, 2);
            FrameworkElementFactory list = new FrameworkElementFactory(typeof(ListBox));
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding { Path = new PropertyPath(EntriesProperty), RelativeSource = RelativeSource.TemplatedParent });
            list.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedItem") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.OneWay });
            list.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(OnListSelectionChanged));
            popup.AppendChild(list);
            grid.AppendChild(popup);

            border.AppendChild(grid);

            ControlTemplate template = new ControlTemplate(typeof(XamComboEditor)) { VisualTree = border };
            template.Seal();
            return template;
        }

    }
}
