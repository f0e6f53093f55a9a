/*
 * A docked palette screen that resolves a flowsheet handle from its palette screen subject, loads
 * a PaletteLayout as its DataContext and restores the operation last selected, using an ID kept in
 * SystemEnvironment. Code-behind handlers then switch between grid and list views while
 * remembering a window width for each view. They also start copy drags of an operation's object,
 * forward double-clicks to the layout and cycle column sorting with a header arrow adorner. A
 * resize handler condenses the header and sizes the tab strip. InitializeScreen subscribes to
 * UpdateDisplayEvent and OnClosed unsubscribes after storing the selected operation ID, and most
 * handlers read _layout, so they expect LoadLayout to have run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Events;
using Infragistics.Windows.DockManager;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using System.Collections.Generic;
using System.Linq;
using BelneLia.LanroVex.MMControls.CompositeEvents;

namespace BelneLia.RensaVex.Modules.NewHysysPalette
{
    public partial class HysysPaletteScreen : HysysScreenControl
    {
        #region attached properties
        /// <summary>
        /// Defaults to DEFAULT_TAB_WIDTH (90) and changes only through the private TabWidth setter,
        /// which also moves SearchBoxMargin.
        /// </summary>
        public static DependencyProperty TabWidthProperty = DependencyProperty.Register("TabWidth", typeof(Double), typeof(HysysPaletteScreen), new FrameworkPropertyMetadata(DEFAULT_TAB_WIDTH));
        public static DependencyProperty SearchBoxMarginProperty = DependencyProperty.Register("SearchBoxMargin", typeof(Thickness), typeof(HysysPaletteScreen), new FrameworkPropertyMetadata(new Thickness()));
        /// <summary>
        /// Flowsheet handle the palette works on; when it stays 0, InitializeScreen returns before
        /// any layout is loaded.
        /// </summary>
        public static DependencyProperty HandleProperty = DependencyProperty.Register("Handle", typeof(long?), typeof(HysysPaletteScreen), new FrameworkPropertyMetadata((long)0));

        /// <summary>
        /// Set true by WindowSizeChanged when the left and right button grids no longer fit side by
        /// side, and set false again once there is room.
        /// </summary>
        public static DependencyProperty CondenseViewProperty = DependencyProperty.Register("CondenseView", typeof(bool), typeof(HysysPaletteScreen), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Marked AffectsMeasure, so changing the orientation triggers a new measure pass before
        /// the change callback runs.
        /// </summary>
        public static DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation"
         , typeof(Orientation)
         , typeof(HysysPaletteScreen)
         , new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(HysysPaletteScreen.OnOrientationChanged)));
        #endregion

        /// <summary>
        /// Starting window widths for the grid and list views; they are replaced by real widths
        /// once SaveScreenWidthToMemory runs.
        /// </summary>
        private const double GRID_VIEW_DEFAULT_WIDTH = 355;
        private const double LIST_VIEW_DEFAULT_WIDTH = 755;
        private PaletteLayout _layout;
        private const double DEFAULT_TAB_WIDTH = 90;
        /// <summary>
        /// Upper limit applied when WindowSizeChanged widens the tab strip.
        /// </summary>
        private const double MAX_TAB_WIDTH = 122;

        /// <summary>
        /// Resolving through the Unity container injects the screen's dependencies;
        /// InitializeScreen must run before the screen is used.
        /// </summary>
        public static HysysPaletteScreen CreateScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {

            HysysPaletteScreen hps = container.Resolve<HysysPaletteScreen>();
            hps.InitializeScreen(container, screenSubject, screenState);
            return hps;
        }
        /// <summary>
        /// Remembered window width per view; the constructor adds both Grid and List keys because
        /// later lookups index directly and would throw on a missing key.
        /// </summary>
        private Dictionary<ViewType, double> viewSizes = new Dictionary<ViewType, double>();
        public HysysPaletteScreen()
        {
            InitializeComponent();
            viewSizes.Add(ViewType.Grid, GRID_VIEW_DEFAULT_WIDTH);
            viewSizes.Add(ViewType.List, LIST_VIEW_DEFAULT_WIDTH);
            this.SearchBox.Focus();
        }
        #region Properties
        public PaletteLayout Layout
        {
            get { return _layout; }
            private set
            {
                _layout = value;
            }
        }

        public double TabWidth
        {
            get { return (Double)GetValue(TabWidthProperty); }
            private set
            {
                SetValue(TabWidthProperty, value);
                // The search box's left margin always equals the tab width, so it shifts whenever
                // the tab strip is resized, including to 0 when the view condenses.
                SearchBoxMargin = new Thickness(value, 0, 0, 0);
            }
        }

        public Thickness SearchBoxMargin
        {
            get { return (Thickness)GetValue(SearchBoxMarginProperty); }
            private set
            {
                SetValue(SearchBoxMarginProperty, value);
            }
        }

        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            this.UnityContainer = container;
            this.AllowInDocumentHost = false;
            this.IsDocumentScreen = false;
            // The exact type is compared, so a subject of a derived type skips handle resolution
            // and layout loading but still subscribes and reaches base initialization.
            if (screenSubject != null && screenSubject.GetType() == typeof(PaletteScreenSubject))
            {
                PaletteScreenSubject pss = screenSubject as PaletteScreenSubject;
                Handle = pss.Handle;
                // A subject without a handle gets one by looking up its owner key as a flowsheet
                // name.
                if (Handle == 0)
                {
                    if (!string.IsNullOrEmpty(pss.OwnerKey))
                    {
                        string flowsheetPrefix = "Flowsheet ";
                        string flowsheetName = pss.OwnerKey;
                        // For example an owner key "Flowsheet Main" is looked up as "Main"; a key
                        // without that prefix is used whole.
                        if (pss.OwnerKey.StartsWith(flowsheetPrefix))
                        {
                            flowsheetName = flowsheetName.Substring(flowsheetPrefix.Length);
                        }
                        var appSession = UnityContainer.Resolve<IHysysAppSession>();
                        Handle = appSession.FlowsheetObjectByName(flowsheetName);
                        // Writing the resolved handle back into the subject lets UpdateLayout
                        // compare against it later; a null lookup result is stored as 0.
                        pss.Handle = Handle ?? 0;
                    }
                    if (Handle == 0)
                    {
                        // Still no handle: returns without loading a layout, subscribing to
                        // UpdateDisplayEvent or calling base initialization.
                        return;
                    }
                }
                LoadLayout(pss, container);
            }

            // Paired with the Unsubscribe in OnClosed.
            this.UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);
            base.InitializeScreen(container, screenSubject, screenState);
        }


        public void UpdateLayout(PaletteScreenSubject newpss)
        {
            // Only a subject with a different handle is applied; this expects the current
            // ScreenSubject to be a PaletteScreenSubject and the layout to be loaded.
            if (newpss.Handle != (base.ScreenSubject as PaletteScreenSubject).Handle)
            {
                // Always update Handle, unless it was supplied as 0
                if (newpss.Handle != 0L)
                {
                    this.Handle = newpss.Handle;
                }
                // The subject and layout move to the new subject even when its handle is 0; only
                // the Handle property keeps its old value then.
                this.ScreenSubject = newpss;
                _layout.UpdateScreenSubject(newpss);
            }
        }

        public void LoadLayout(PaletteScreenSubject pss, IUnityContainer container)
        {
            // Load the palette from the resource
            _layout = PaletteLayout.CreateFromResource(pss, container);
            // The palette's lists, buttons and search box bind to the layout.
            DataContext = _layout;
            // The view type lives in SystemEnvironment, so the view last picked by viewButtonClick
            // carries over to the next palette screen.
            _layout.ViewAsList = SystemEnvironment.PaletteViewType == ViewType.List;
            if (!string.IsNullOrEmpty(SystemEnvironment.SelectedPaleteModelID))
            {
                // Reselects the operation that StoreSelectedModel recorded at the last close; an
                // ID matching no operation leaves everything unselected.
                var selectedModel = this._layout.AllPaletteOperations.FirstOrDefault(x => x.ID.Equals(SystemEnvironment.SelectedPaleteModelID));
                if (selectedModel != null)
                {
                    selectedModel.IsSelected = true;
                }
            }
        }

        // Using a DependencyProperty as the backing store for Handle. This enables animation, styling, binding, etc...
        public long? Handle
        {
            get
            {
                return GetValue(HandleProperty) as long?;
            }
            set
            {
                SetValue(HandleProperty, value);
            }
        }

        
        public bool CondenseView
        {
            get { return (bool)GetValue(CondenseViewProperty); }
            set { SetValue(CondenseViewProperty, value); }
        }

        protected override void OnClosed(EventArgs args)
        {
            // The selected ID is read before the cancel command runs, so the stored selection
            // reflects the state at close time.
            StoreSelectedModel();
            this.UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplayEvent);
            // Sends the cancel-selection message for this palette's handle through the lazily
            // built UnselectedCommand.
            this.UnselectedCommand.Execute(null);
            base.OnClosed(args);
        }

        // track whether the selectd model changed and store it for later
        void StoreSelectedModel()
        {
            // With no layout or no operations the stored ID is cleared, so the next LoadLayout
            // selects nothing.
            if (_layout == null || _layout.AllPaletteOperations == null || _layout.AllPaletteOperations.Count == 0)
            {
                SystemEnvironment.SelectedPaleteModelID = String.Empty;
                return;
            }
            // Only the first selected operation is recorded; no selection clears the stored ID.
            PaletteOperationModel selectedModel = _layout.AllPaletteOperations.FirstOrDefault(x => x.IsSelected);
            if (selectedModel != null)
            {
                SystemEnvironment.SelectedPaleteModelID = selectedModel.ID;
            }
            else
            {
                SystemEnvironment.SelectedPaleteModelID = String.Empty;
            }
        }

        protected void OnUpdateDisplayEvent(UpdateDisplayEventArgs arg)
        {
            // Picks the remembered width for the view now shown; it is applied only when the pane
            // is floating-only.
            ViewType viewType = _layout.ViewAsList ? ViewType.List : ViewType.Grid;
            if (Infragistics.Windows.DockManager.XamDockManager.GetInitialLocation(this) == InitialPaneLocation.FloatingOnly)
            {
                //work around for Infragistics bug IG3937
                Window.GetWindow(this).Width = viewSizes[viewType];
            }
            // Lets the layout update for the display event; this expects a loaded layout.
            this.Layout.OnUpdateDisplayEvent();
        }


        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }



        private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this type, so d is a HysysPaletteScreen and the call
            // is forwarded to the instance overload.
            var paletteScreen = d as HysysPaletteScreen;
            paletteScreen.OnOrientationChanged(e);
        }

        private void OnOrientationChanged(DependencyPropertyChangedEventArgs e)
        {
            var oldValue = (Orientation)e.OldValue;
        }
        #endregion
        #region button commands
        private DelegateCommand<object> _closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Built on first read and reused afterwards.
                if (_closeCommand == null)
                {
                    _closeCommand = new DelegateCommand<object>(Close_Executed);
                }
                return _closeCommand;
            }
        }

        private void Close_Executed(object arg)
        {
            IShellMainWindow mainWindow = UnityContainer.Resolve<IShellMainWindow>();
            // If no main window is resolved, the close request is ignored.
            if (mainWindow != null)
            {
                mainWindow.CloseScreen(this);
            }
        }

        /// <summary>
        /// Command to cancel callback for unit operation palette
        /// </summary>
        private ICommand _unselectCommand;
        /// <summary>
        /// The command is built on first read with the Handle value at that moment and then cached,
        /// so a later Handle change does not alter it.
        /// </summary>
        public ICommand UnselectedCommand
        {
            get
            {
                if (_unselectCommand == null)
                {
                    _unselectCommand = new HysysMessageCommand(this.UnityContainer, Handle.GetValueOrDefault(), string.Empty, "CancelSelectedObjectType", string.Empty);
                }
                return _unselectCommand;
            }
        }

        private void viewButtonClick(object sender, RoutedEventArgs e)
        {
            Button thisButton = sender as Button;
            var parameter = false;
            //this command parameter is a bool : true = is a list view, false = is a grid view
            if (bool.TryParse(thisButton.CommandParameter.ToString(), out parameter))
            {
                if (parameter == true)
                {
                    // The shared view type is saved before the early return, so it is updated even
                    // when the view itself does not change.
                    SystemEnvironment.PaletteViewType = ViewType.List;
                }
                else
                {
                    SystemEnvironment.PaletteViewType = ViewType.Grid;
                }
                //calling this with a bool not the same is the same as the existing value does not work.
                if (_layout.ViewAsList == parameter)
                {
                    return;
                }
                // The width is saved while ViewAsList still names the old view; e.g. leaving grid
                // at 400 wide stores Grid=400, then the window takes List's remembered width (755
                // by default).
                SaveScreenWidthToMemory();
                _layout.ViewAsList = parameter;
                // On switching to grid, the header arrow direction is set to None so SortAdorner
                // draws nothing; _layout.Ordering itself is left as it was.
                if (!parameter && (headerAdorner != null))
                {
                    headerAdorner.Direction = PaletteLayout.SortOrder.None;
                    headerAdorner.InvalidateVisual();
                }
                UpdateScreenWidthFromMemory();
                this.SearchBox.Focus();
            }
        }
        //This is probably the result of the logical tree disconnect when setting a floating window parent
        //But when the window becomes a floating window, it gets the original size instead of the current size
        //so we have to save and restores the width from memory

        private void SaveScreenWidthToMemory()
        {
            // Keyed by the view currently shown, so this must run before ViewAsList changes.
            ViewType viewType = _layout.ViewAsList ? ViewType.List : ViewType.Grid;
            viewSizes[viewType] = Window.GetWindow(this).ActualWidth;
        }

        private void UpdateScreenWidthFromMemory()
        {
            // Must run after ViewAsList changes, so the width applied is the one stored for the
            // new view.
            bool verify = _layout.ViewAsList;
            ViewType viewType = _layout.ViewAsList ? ViewType.List : ViewType.Grid;
            Window.GetWindow(this).Width = viewSizes[viewType];
        }

        private void FilterButtonClick(object sender, RoutedEventArgs e)
        {
            // Rebuilds the layout's filtered operation list.
            _layout.UpdateFilteredModels();
        }
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The model comes from the graphics toggle or from the list view's selection; for any
            // other sender it stays null and is still passed to the layout.
            PaletteOperationModel model = null;
            if (sender is PaletteGraphicsToggle)
            {
                model = (sender as PaletteGraphicsToggle).Model;
            }
            else if (sender is ListView)
            {
                model = (sender as ListView).SelectedValue as PaletteOperationModel;
            }
            // When the layout accepts the double-click, the pending selection is cancelled and the
            // event is marked handled.
            if (Layout.MouseDoubleClicked(model))
            {
                this.UnselectedCommand.Execute(null);
                e.Handled = true;
            }
            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// Press position relative to this screen, compared against later mouse moves to detect a
        /// drag.
        /// </summary>
        Point moveTest;
        /// <summary>
        /// Set by a left press on a palette item and cleared by any other press, by a move without
        /// the left button, or when a drag starts.
        /// </summary>
        bool _tryDrag;
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Only palette items can start a drag; a left press elsewhere leaves _tryDrag
                // unchanged.
                if (sender is PaletteGraphicsToggle || sender is ListViewItem)
                {
                    moveTest = e.GetPosition(this);
                    _tryDrag = true;
                }
            }
            else
            {
                _tryDrag = false;
            }
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_tryDrag && e.LeftButton == MouseButtonState.Pressed)
            {
                var cur = e.GetPosition(this);
                var dx = Math.Abs(moveTest.X - cur.X);
                var dy = Math.Abs(moveTest.Y - cur.Y);

                // The drag begins once movement passes the system minimum on either axis; e.g.
                // with a horizontal minimum of 4, a 5 px sideways move starts it.
                if ((dx > SystemParameters.MinimumHorizontalDragDistance || dy > SystemParameters.MinimumVerticalDragDistance)
                    && (sender is ListViewItem || sender is PaletteGraphicsToggle))
                {
                    // Cleared before DoDragDrop, which blocks until the drop ends, so one press
                    // starts at most one drag.
                    _tryDrag = false;
                    PaletteOperationModel model = null;
                    if (sender is ListViewItem && (sender as ListViewItem).DataContext is PaletteOperationModel)
                    {
                        model = (sender as ListViewItem).DataContext as PaletteOperationModel;
                    }
                    else
                    {
                        model = (sender as PaletteGraphicsToggle).Model;
                    }
                    if (model != null)
                    {
                        // The operation is deselected, then its StuckObject is offered only as a
                        // copy under the "HysysObjectValue" format.
                        model.IsSelected = false;
                        var data = new DataObject("HysysObjectValue", model.StuckObject);
                        DragDrop.DoDragDrop(sender as DependencyObject, data, DragDropEffects.Copy);
                    }
                }
            }
            else
            {
                _tryDrag = false;
            }
            base.OnPreviewMouseMove(e);
        }

        private void OnPreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // During copy drags the default drag cursors are turned off and the event is marked
            // handled; other effects keep the defaults.
            if (e.Effects == DragDropEffects.Copy)
            {
                e.UseDefaultCursors = false;
                e.Handled = true;
            }
            base.OnPreviewGiveFeedback(e);
        }



        #region PaletteResize

        private void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Window thisWindow = Window.GetWindow(this);
            // Manual sizing lets the width assignments below take effect instead of being
            // recomputed from the content.
            thisWindow.SizeToContent = SizeToContent.Manual;
            double borderPadding = border.Padding.Left + border.Padding.Right;

            if (thisWindow.Width - rightButtonGrid.ActualWidth <= borderPadding + WIGGLE_ROOM)
            {
                // Keeps a minimum width of the right buttons plus padding plus 20, e.g. 150 + 10 +
                // 20 = 180.
                thisWindow.Width = rightButtonGrid.ActualWidth + borderPadding + WIGGLE_ROOM;
            }

            if (leftButtonGrid.Visibility == Visibility.Visible)
            {
                // E.g. with 10 padding, left buttons 58 and right buttons 150, a new width of 220
                // leaves 2 < 15, so the view condenses and the tab strip width drops to 0.
                if (e.NewSize.Width - leftButtonGrid.ActualWidth - rightButtonGrid.ActualWidth - borderPadding < MIN_DIST_BETWEEN_CONTROLS)
                {
                    CondenseView = true;
                    TabWidth = 0;
                    return;
                }
            }

            // The view leaves condensed mode only while the left buttons are collapsed and there
            // is room for them; e.g. width 240 gives 240 - 150 - 10 = 80 ≥ 15 + 58 = 73.
            if (leftButtonGrid.Visibility == Visibility.Collapsed
                && e.NewSize.Width - rightButtonGrid.ActualWidth - borderPadding >= MIN_DIST_BETWEEN_CONTROLS + APPROX_WIDTH_OF_LEFT_BUTTONS)
            {
                CondenseView = false;
            }
            else if (CondenseView)
            {
                return;
            }

            // Check if the tab width can be widened to make the palette look bigger
            double totalOffset = MIN_NUM_OF_COLUMNS * WIDTH_OF_COLUMN + SystemParameters.VerticalScrollBarWidth;
            // The list needs three 42-wide columns plus a scroll bar, e.g. 126 + 17 = 143;
            // whatever is beyond that goes to the tab strip, between 0 and 122.
            double tabSpace = e.NewSize.Width - (border.Padding.Left + border.Padding.Right + TabWidth);

            if (tabSpace <= totalOffset)
            {
                // E.g. width 200, padding 10, tab width 90: tabSpace 100 ≤ 143, so the tab width
                // becomes 90 - 43 = 47.
                double newTtabWidth = TabWidth - (totalOffset - tabSpace);
                TabWidth = Math.Max(newTtabWidth, 0);
            }
            else
            {
                // E.g. width 300, padding 10, tab width 90: tabSpace 200, so the new width 147 is
                // capped at 122.
                double newTabWidth = TabWidth + (tabSpace - totalOffset);
                TabWidth = Math.Min(newTabWidth, MAX_TAB_WIDTH);
            }
        }

        #endregion


        #region Constants
        private const double MIN_NUM_OF_COLUMNS = 3;
        private const double WIDTH_OF_COLUMN = 42;
        private const double MIN_DIST_BETWEEN_CONTROLS = 15;

        private const double APPROX_WIDTH_OF_LEFT_BUTTONS = 58;
        private const double APPROX_WIDTH_OF_RIGHT_BUTTONS = 150;
        private const double WIGGLE_ROOM = 20;

        #endregion

        private void Sort_Click(object sender, RoutedEventArgs e)
        {
            // Cycles through the first three SortOrder values by their integer values, wrapping 2
            // back to 0.
            var curr = (int)_layout.Ordering;
            curr = ++curr % 3;
            _layout.Ordering = (PaletteLayout.SortOrder)curr;
            if (sender is GridViewColumnHeader)
            {
                GridViewColumnHeader header = sender as GridViewColumnHeader;
                if (this.headerAdorner != null)
                {
                    // The previous arrow is removed before a new one is added, so only one header
                    // shows an arrow.
                    AdornerLayer.GetAdornerLayer(header).Remove(headerAdorner);
                }
                this.headerAdorner = new SortAdorner(header, _layout.Ordering);
                AdornerLayer.GetAdornerLayer(header).Add(this.headerAdorner);
            }

        }

        private SortAdorner headerAdorner;
    }

    #endregion
}
