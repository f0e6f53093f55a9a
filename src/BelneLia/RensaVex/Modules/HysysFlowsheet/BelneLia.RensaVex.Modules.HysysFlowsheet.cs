namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using BelneLia.RensaVex.Infrastructure;

    /// <summary>
    /// Dynamic Multivalue converter for ribbon commands required to either enable or disable these commands based on the state of active document
    /// </summary>
    public class ActiveDocumentScreenToEnableConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Returns true only when the document is not reported closed and the second value is
        /// ProblemModes.Build. Any other input, including a missing second value, gives false, so
        /// ribbon commands stay disabled rather than fail.
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // ensure we have value and atleast 2 of them
            if (value == null || value.Count() < 2)
            {
                // Fewer than two values means the bindings are not all supplied yet, so the
                // command stays disabled.
                return false;
            }

            // get active document if open, if closed it is not nullable bool, so being null is okay
            bool? isOpen = value[0] as bool?;
            if (isOpen != null && isOpen.Value == false)
            {
                return false;
            }

            // if dependency property not binded yet, dont travel further
            if (value[1] == DependencyProperty.UnsetValue)
            {
                return false;
            }

            // Any value that is not a ProblemModes, such as a string or an int of another type,
            // makes the unboxing cast throw. That lands in the empty catch and ends as false.
            try
            {
                var problemModeItem = (ProblemModes) value[1];
                return problemModeItem == ProblemModes.Build;
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// One-way only. The enable state is never written back to the sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    using System;
    using System.Windows;

    using BelneLia.Visualisation.CommonShell;

    using Infragistics.Controls.Editors;


    /// <summary>
    /// Ribbon for the Flowsheet.
    /// </summary>
    public partial class FlowsheetRibbon : Infragistics.Windows.Ribbon.ContextualTabGroup
    {
        /// <summary>
        /// An instance of the Unity <see cref="IUnityContainer"/> (Dependency injection framework)
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowsheetRibbon"/> class.
        /// </summary>
        /// <param name="unityContainer">
        /// The Unity container.
        /// </param>
        public FlowsheetRibbon(IUnityContainer unityContainer)
        {
            // The container is needed later to resolve the shell on every ribbon action, so fail
            // at construction instead of on first use.
            if (unityContainer == null)
            {
                throw new ArgumentNullException("unityContainer");
            }

            this._unityContainer = unityContainer;
            this.InitializeComponent();
	        // Wired in code because the XAML declares no handler for this combo, unlike the font
	        // and colour tools.
	        this.colorSchemeCombo.SelectedItemChanged += this.ColorSchemeCombo_SelectedItemChanged;
        }

	    /// <summary>
	    /// True while the colour scheme combo is being set back to its previous selection.
	    /// </summary>
	    private bool _revertingColorScheme;

	    /// <summary>
	    /// The PFD control may refuse the new scheme and return a non-empty message. In that case
	    /// the message replaces the selection and no revert happens.
	    /// </summary>
	    private void ColorSchemeCombo_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
	    {
		    // No flowsheet screen is active, so the scheme change is ignored and the combo keeps
		    // the new selection.
		    var pfdControl = this.HysysPfdControl;
		    if (pfdControl == null)
		    {
			    return;
		    }

			var warningMessage = pfdControl.UpdateColorStyle(colorSchemeCombo.SelectedIndex, e.OldValue);

		    if (!string.IsNullOrEmpty(warningMessage))
		    {
			    colorSchemeCombo.SelectedItem = warningMessage;
				return;
		    }

			// Puts the previous scheme back when the selection differs from it. The comparison
			// uses ToString, so items with equal text count as unchanged. Setting SelectedItem
			// raises this handler again with the values swapped. That second pass skips the revert,
			// so it happens only once.
			if (!this._revertingColorScheme &&
			    e.OldValue != null && !string.IsNullOrEmpty(e.OldValue.ToString()) &&
			    this.colorSchemeCombo.SelectedItem.ToString() != e.OldValue.ToString())
			{
				this._revertingColorScheme = true;
				try
				{
					this.colorSchemeCombo.SelectedItem = e.OldValue;
				}
				finally
				{
					this._revertingColorScheme = false;
				}
			}
		}

		/// <summary>
		/// Gets the current pfd control.
		/// </summary>
		public HysysPfdControl HysysPfdControl
        {
            // Resolved on every read, so it always reflects the currently active screen. It is
            // null when the active screen is not a HysysPfdControl.
            get
            {
                IShellMainWindow shell = this._unityContainer.Resolve<IShellMainWindow>();
                if (shell != null)
                {
                    return shell.ActiveScreen as HysysPfdControl;
                }

                return null;
            }
        }

        /// <summary>
        /// Event handler when fontname is changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void fontName_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            var pfdControl = this.HysysPfdControl;
            if (pfdControl == null)
            {
                return;
            }

            // SelectedIndex is -1 when nothing is selected. SelectedItem would be null then, so no
            // font name is sent.
            if (this.comboFlowsheetFont.SelectedIndex >= 0)
            {
	            pfdControl.UpdateFontName(this.comboFlowsheetFont.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Event handler when increasing font size icon is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void bEnargeFontR_Click(object sender, RoutedEventArgs e)
        {
            var pfdControl = this.HysysPfdControl;
            if (pfdControl == null)
            {
                return;
            }

            // The flag is set before the value changes, so the resulting SelectedItemChanged is
            // forwarded to the engine. It is never cleared on this path, and it stays true until a
            // drop-down close resets it.
            pfdControl.SendFontSizeSelectionChangeToEngine = true;
            // Steps one entry up FontSizeList. The combo index must line up with that list. At the
            // last entry nothing happens; with 5 sizes and index 4, 4 < 4 is false.
            if (this.nIconSizeCombo.SelectedIndex < (pfdControl.FontSizeList.Count - 1))
            {
				this.nIconSizeCombo.Value = pfdControl.FontSizeList[this.nIconSizeCombo.SelectedIndex + 1];
            }
        }

        /// <summary>
        /// Event handler when decreasing font size icon is clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void bShrinkFontR_Click(object sender, RoutedEventArgs e)
        {
            var pfdControl = this.HysysPfdControl;
            if (pfdControl == null)
            {
                return;
            }

            pfdControl.SendFontSizeSelectionChangeToEngine = true;
            // At index 0 there is no smaller size. An index of -1, meaning no selection, also does
            // nothing.
            if (this.nIconSizeCombo.SelectedIndex > 0)
            {
				this.nIconSizeCombo.Value = pfdControl.FontSizeList[this.nIconSizeCombo.SelectedIndex - 1];
            }
        }

        /// <summary>
        /// Evemt handler when pfd font combo is opened.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void fontSize_DropDownOpened(object sender, RoutedEventArgs e)
		{
			var pfdControl = this.HysysPfdControl;
			if (pfdControl == null)
            {
                return;
            }

			// Opening the drop-down marks the next selection as user-driven, so it is passed to
			// the engine. The flag is cleared again on close.
			pfdControl.SendFontSizeSelectionChangeToEngine = true;
		}

        /// <summary>
        /// Event raised when drop down is closed.
        /// </summary>
        /// <param name="sender">
        /// the sender.
        /// </param>
        /// <param name="e">
        /// The event arguments.
        /// </param>
        private void fontSize_DropDownClosed(object sender, RoutedEventArgs e)
        {
			var pfdControl = this.HysysPfdControl;
			if (pfdControl == null)
            {
                return;
            }

			// Selection changes made while the list is closed are not forwarded to the engine,
			// except by the enlarge and shrink buttons, which set the flag themselves.
			pfdControl.SendFontSizeSelectionChangeToEngine = false;
        }

		/// <summary>
		/// Event handler when fontsize is changed.
		/// </summary>
		/// <param name="sender">
		/// The sender.
		/// </param>
		/// <param name="e">
		/// The e.
		/// </param>
		private void fontSize_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			var pfdControl = this.HysysPfdControl;
			if (pfdControl == null)
			{
				return;
			}

			// The index and previous value are passed together. Whether the change reaches the
			// engine depends on SendFontSizeSelectionChangeToEngine.
			pfdControl.UpdateFontSize(this.nIconSizeCombo.SelectedIndex, e.OldValue);
		}

        /// <summary>
        /// Event fired for selected color change for text
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">selected color changed event args.</param>
		private void CmbTextColorPicker_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
		{
			var pfdControl = this.HysysPfdControl;
			if (pfdControl == null)
			{
				return;
			}

			pfdControl.UpdateTextColor(e.NewColor);
		}
	}
}
namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    using System;

    using BelneLia.Visualisation.CommonShell;

    using Infragistics.Windows.Ribbon;


    /// <summary>
    /// Ribbon add-in definition file for Hysys Flowsheet ribbon.
    /// </summary>
    public class FlowsheetRibbonAddIn : IShellRibbonAddIn
    {
        /// <summary>
        /// The control panel ribbon tab.
        /// </summary>
        public const string RibbonTabKey = "FlowsheetTabKey";

        /// <summary>
        /// An instance of the Unity <see cref="IUnityContainer"/> (Dependency injection framework) 
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowsheetRibbonAddIn"/> class.
        /// </summary>
        /// <param name="unityContainer">
        /// The Unity container.
        /// </param>
        public FlowsheetRibbonAddIn(IUnityContainer unityContainer)
        {
            // Kept for resolving the ribbon later. A null container would only fail at
            // AddContentToRibbon.
            if (unityContainer == null)
            {
                throw new ArgumentNullException("unityContainer");
            }

            this._unityContainer = unityContainer;
        }

        /// <summary>
        /// Adds toolbar content to the ribbon.
        /// </summary>
        /// <param name="window">
        /// The main window.
        /// </param>
        /// <param name="ribbon">
        /// The ribbon to add contextual tab groups to.
        /// </param>
        public void AddContentToRibbon(IShellMainWindow window, XamRibbon ribbon)
        {
            // The key ties this tab group to the shell's contextual activation. Other code that
            // shows the flowsheet tabs must use the same RibbonTabKey.
            this.ResolveAddContextualTabGroup<FlowsheetRibbon>(ribbon, RibbonTabKey);
        }

        /// <summary>
        /// Resolves the contextual tabgroup from Unity and adds to the ribbon.
        /// </summary>
        /// <typeparam name="T">
        /// The contextual tabgroup type.
        /// </typeparam>
        /// <param name="ribbon">
        /// The ribbon.
        /// </param>
        /// <param name="key">
        /// The key.
        /// </param>
        private void ResolveAddContextualTabGroup<T>(XamRibbon ribbon, string key) where T : ContextualTabGroup
        {
            // The group is resolved through Unity, so its constructor receives the container. The
            // key is set before the group is added, so the ribbon sees it keyed on arrival.
            var tabGroup = this._unityContainer.Resolve<T>();
            tabGroup.Key = key;
            ribbon.ContextualTabGroups.Add(tabGroup);
        }
    }
}
namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Media;

    using BelneLia.Visualisation.CommonImages;

    using Infragistics.Windows.Ribbon;

    /// <summary>
    /// Ribbon picker for Color Schemes
    /// </summary>

    // hack to allow spanning of picker down the whole height of ribbon row when populated with a graphic
    class XPickerComboBox : ComboEditorTool
    {
        public XPickerComboBox()
        {
            Loaded += XPickerComboBox_Loaded;
        }

        void XPickerComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // These part names come from the ComboEditorTool template and exist only after Loaded.
            // Each lookup may return null under a different template, and each use below is
            // guarded, except the ones inside the grid block.
            var grid = Infragistics.Windows.Utilities.GetDescendantFromName(this, "TextBlockGrid") as Grid;
            var tbd = Infragistics.Windows.Utilities.GetDescendantFromName(this, "MainBorder") as Border;

            // make pop highish so image can show
            var popup = Infragistics.Windows.Utilities.GetDescendantFromName(this, "PART_Popup") as Popup;
            if (popup != null)
            {
                // Keeps the drop-down tall enough to show graphic items.
                popup.MinHeight = 40;
            }

            // get access to main grid
            if (grid != null)
            {
                // get reference to label cell
                var tb = grid.Children[0] as TextBlock;

                // add binding so main border width follows text window
                if (tbd != null)
                {
                    // The border width follows the first column, so the border shrinks with the
                    // hidden label column.
                    Binding binding = new Binding("Width");
                    binding.Source = grid.ColumnDefinitions[0];
                    tbd.SetBinding(Border.WidthProperty, binding);
                }

                // create image button
                var x = new ButtonTool();
                // The image is bound, not copied. SmallImage stays null until the binding
                // resolves, and line 480 reads its Height.
                x.SetBinding(ButtonTool.SmallImageProperty, new Binding { Source = CommonImages.Instance, Path = new PropertyPath("FontColor_16") });

                // stack a colored grid on top
                var g = new Grid() { Background = Brushes.Azure };
                var rd = new RowDefinition();
                var cd = new ColumnDefinition();
                g.ColumnDefinitions.Add(cd);
                g.RowDefinitions.Add(rd);
                g.Children.Add(x);

                // get reference to combo drop down toggle
                var ct = grid.Children[1] as ToggleButton;

                // add binding so main width follows combo drop down column
                Binding widthBinding = new Binding("Width");
                widthBinding.Source = grid.ColumnDefinitions[1];
                // The toggle width follows the drop-down column, so both collapse together when
                // the columns are set to Auto below.
                ct.SetBinding(Control.WidthProperty, widthBinding);

                // hide the label text block
                tb.Visibility = Visibility.Collapsed;

                // add grid to ribbon tool
                grid.Children.Add(g);

                // place image button at row 0, column 0
                Grid.SetRow(x, 0);
                Grid.SetColumn(x, 0);

                // make row height grow to fit points and star
                grid.RowDefinitions[0].Height = new GridLength(x.SmallImage.Height - 1);
                grid.ColumnDefinitions[0].Width = GridLength.Auto;
                grid.ColumnDefinitions[1].Width = GridLength.Auto;
            }

            // make popup grow left when logo more than half
            DropDownResizeMode = Infragistics.Windows.Controls.PopupResizeMode.GrowLeftDown;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnDropDownOpened(RoutedEventArgs args)
        {
            base.OnDropDownOpened(args);
        }
    }
}
