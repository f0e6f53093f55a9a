/*
 * Hosts one form inside a dockable shell screen and manages that form's lifetime, parameters and
 * ribbons. CreateScreen validates the subject and any restored state, attaches contextual ribbons
 * and calls InitializeScreen, which runs InitializeFormContent. That method builds a child Unity
 * container holding the form's shared parameters, data provider and its own routing event
 * aggregator, then resolves the form control from that container. Handlers move events between the
 * form's aggregator and the application aggregator, keep the header and ribbons in step with the
 * bound viewable, and record floating window sizes and positions in a static cache. SaveState
 * turns live handles into persistent monikers, and OnClosed unsubscribes everything and disposes
 * the child container once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
using RensaVexUnmanagedWrapper;
using BelneLia.AspenCxs;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.AspenCxs.CxsViewModel.CompositeEvents;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.WpfForms.HysysODFViews;
using Microsoft.Practices.Composite.Events;
using BelneLia.LanroVex.MMControls;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.LanroVex.MMControls.Dialogs;
using BelneLia.Visualisation.CommonShell;
using Infragistics.Windows;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Odf2Xaml;
using HysysShell.Infrastructure;
using System.Windows.Data;
using System.Windows.Interop;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Provides container for the form content view and view model. Serves as a thin wrapper
    /// around the actual view that will be displayed (which might be an ODF view or a windows
    /// form).
    /// </summary>
    public partial class HysysFormContentHost : HysysScreenControl,
        IHysysViewablePresenter,
        IRibbonEmbeddable,
        INotifyPropertyChanged,
        IDisposable
    {
        /// <summary>
        /// Returns the factory key for this content host.
        /// </summary>
        public static string FactoryKey
        {
            // The shell uses this key to pick the factory for this host; OnDisplayFormEvent
            // publishes it so that a new tab of the same host type is created.
            get { return ScreenFactoryKeys.HysysFormContentFactory; }
        }

        /// <summary>
        /// Flag variable to turn the plot display mode between floating subpane(True) vs Tab(False)
        /// </summary>
        private bool _showPlotAsFloat = true;
        /// <summary>
        /// Parameter snapshot that survives the form's content. CreateScreen fills it from restored
        /// state, and SaveState and OnClosed rebuild it. When it is non-null, InitializeFormContent
        /// seeds the shared parameters from it instead of from the show-form arguments.
        /// </summary>
        private CxvParameterCollection _savedParameters;
        /// <summary>
        /// The plot widget whose ribbon tab is currently required.
        /// HysysFormContentHost_UpdatePlotRibbon sets it, RemovePlotRibbon clears it, and
        /// OnIsActiveChanged publishes it again when this screen becomes active.
        /// </summary>
        private PlotWidget _plot;
        private bool _isActive;
        /// <summary>
        /// Set on the first OnClosed call so that the teardown, which unsubscribes events and
        /// disposes the child container, runs only once.
        /// </summary>
        private bool _closeCalled = false;
        private Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object> _printCommand;
        private Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object> _printSnapshotCommand;
        /// <summary>
        /// Taken from ActiveDocument in InitializeScreen. Its Case is registered in the form
        /// container, and OnUpdateAllEvent casts it to HysysDocument to update the other forms.
        /// </summary>
        private IHysysDocument _document;
        // store the formArges here such that when rendaming us, we just set the new name ot the form args
        // we don't forget about all the parameters we have already registered
        private ShowFormEventArgs _eventArgs;
        /// <summary>
        /// Per-form child container created in InitializeFormContent. It owns single shared
        /// instances of CxvSharedParameters, CxsDataProvider and the routing IEventAggregator.
        /// OnClosed disposes it and sets it to null, so code that may run after closing has to
        /// check it for null.
        /// </summary>
        private IUnityContainer _formContainer;
        /// <summary>
        /// Starts true, so a form that never sets up a status watch counts as having results; it is
        /// cleared when bit 0x02 of the watched status_code is set.
        /// </summary>
        private bool _hasResults = true;
        private bool _isResultsOnly;
        /// <summary>
        /// Watch on the main object's status_code, created only for results-only forms that pass a
        /// "main" parameter; OnClosed unloads it and sets it to null.
        /// </summary>
        private ICxsDataWatch _statusWatch;

        /// <summary>
        /// Window handle handed to the app session in the Loaded handler and returned by
        /// GetClientWindow; it stays zero until the control has loaded.
        /// </summary>
        private long _clientWindow = 0;

        /// <summary>
        /// Last known "Name" of the bound viewable, cached by OnViewableChanged.
        /// OnUpdateDisplayEvent compares it with the current name to patch the header after a
        /// rename, and Matches uses it as a fallback key.
        /// </summary>
        private string _viewableName;
        /// <summary>
        /// Static cache shared by every host, holding one entry per matching view and ODF with the
        /// last floating size and location. Lookups use Contains and Find, so what counts as a
        /// match is decided by HysysFormContentSizeCache.Equals.
        /// </summary>
        internal static List<HysysFormContentSizeCache> KnownSizes = new List<HysysFormContentSizeCache>();
        /// <summary>
        /// Created lazily by ViewableCommand; OnUpdateDisplay raises its CanExecuteChanged so that
        /// ribbon buttons re-evaluate after the model changes.
        /// </summary>
        private DelegateCommand<object> _viewableCommand;
        /// <summary>
        /// Backing value that the WorkbookShowSubflowsheet getter refreshes from the viewable on
        /// every read; the setter compares against it before toggling.
        /// </summary>
        private bool _WorkbookShowSubflowsheet;
        /// <summary>
        /// Set in AddCalibrationRibbon from a real value read on the calibration viewable: true
        /// when that value is zero.
        /// </summary>
        private bool IsTemplate = false;

        /// <summary>
        /// Returned through IRibbonEmbeddable.RibbonGroups; the shell places these groups on the
        /// tab named by TargetEmbeddedRibbonTab.
        /// </summary>
        private readonly List<RibbonGroup> _embeddedRibbonGroups
            = new List<RibbonGroup>();

        /// <summary>
        /// Lazily created backing fields for the CalibrationReturn and CalibrationPushData
        /// commands.
        /// </summary>
        private DelegateCommand<object> _calibrationReturn;
        private DelegateCommand<object> _calibrationPush;

        /// <summary/>
        public HysysFormContentHost(IUnityContainer container)
        {
            // Only the control and its handlers are set up here; the form content itself is
            // created later, when CreateScreen calls InitializeScreen.
            InitializeComponent();
            UnityContainer = container;
            // Both handlers are removed again in OnClosed.
            this.Loaded += HysysFormContentHost_Loaded;
            this.SizeChanged += HysysFormContentHost_SizeChanged;
            // Default ribbon tab for embedded groups. InitializeScreen can switch it to
            // "HysysColumnDesign", and a focused plot switches it to "PlotFormat".
            TargetEmbeddedRibbonTab = "Home";
            // Routed handlers let display and print events that bubble up from any plot widget
            // inside the content reach this host, however deeply the widget is nested.
            this.AddHandler(PlotWidget.PlotWidgetDisplayEvent,
                            new RoutedEventHandler(HysysFormContentHost_UpdatePlotRibbon));
            this.AddHandler(PlotWidget.PlotWidgetPrintEvent,
                            new RoutedEventHandler(PrintPlotWidge));
        }

        /// <summary>
        /// Runs only while the pane floats. It makes the pane tool window match its ancestor
        /// window's size, then records the window's inner size and zoom in KnownSizes for the
        /// form's view and ODF, so that later openings can reuse them.
        /// </summary>
        private void HysysFormContentHost_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PaneLocation _location = XamDockManager.GetPaneLocation(this);
            if (_location == PaneLocation.Floating || _location == PaneLocation.FloatingOnly)
            {
                // This makes the form the correct size at first appearance
                Window _mainForm = Utilities.GetAncestorFromType(this, typeof(Window), true) as Window;
                PaneToolWindow paneToolWindow = Utilities.GetAncestorFromType(this, typeof(PaneToolWindow), true) as PaneToolWindow;
                // Only height is compared, but when it differs both height and width are copied
                // from the window to the tool window.
                if (paneToolWindow != null && _mainForm != null && paneToolWindow.Height != _mainForm.Height)
                {
                    paneToolWindow.Height = _mainForm.Height;
                    paneToolWindow.Width = _mainForm.Width;
                }
                // Sizes are recorded only in the Normal window state, so maximized or minimized
                // dimensions never enter the cache.
                if (_mainForm != null && _mainForm.WindowState == WindowState.Normal)
                {
                    CxvSharedParameters sharedparams = _formContainer.Resolve<CxvSharedParameters>();
                    CxvParameter view = sharedparams.Parameters.Find("view");
                    CxvParameter odf = sharedparams.Parameters.Find("odf");
                    // Windows 16 wide or 38 high or smaller are ignored. Otherwise 8 and 27 are
                    // subtracted, so an 808 by 627 window is stored as 800 by 600.
                    if (_mainForm.ActualWidth > 16
                        && _mainForm.ActualHeight > 38)
                    {
                        // Both "view" and "odf" need non-null values, because together they
                        // identify the cache entry.
                        if (view != null && view.Value != null
                            && odf != null && odf.Value != null)
                        {
                            HysysFormContentSizeCache screenSize = new HysysFormContentSizeCache
                            {
                                View = view.Value.ToString(),
                                ODF = odf.Value.ToString(),
                                Size = new Size(
                                    _mainForm.ActualWidth - 8,
                                    _mainForm.ActualHeight - 27),
                                Zoom = Zoom
                            };
                            // For an existing entry the size and zoom are updated in place. A
                            // height change of 4 or less keeps the old height: saved 600 and new
                            // 603 stays 600, while new 610 becomes 610.
                            if (KnownSizes.Contains(screenSize))
                            {
                                HysysFormContentSizeCache savedSize = KnownSizes.Find(delegate(HysysFormContentSizeCache cache)
                                {
                                    return cache.Equals(screenSize);
                                });
                                if (savedSize != null)
                                {
                                    Size screenCaptionsSize = 
                                        new Size(screenSize.Size.Width, screenSize.Size.Height);
                                    if (Math.Abs(screenCaptionsSize.Height - savedSize.Size.Height) <= 4)
                                    {
                                        screenCaptionsSize.Height = savedSize.Size.Height;
                                    }
                                    savedSize.Size = screenCaptionsSize;
                                    savedSize.Zoom = screenSize.Zoom;
                                    return;
                                }
                            }
                            else
                            {
                                // The first size seen for this view and ODF pair becomes a new
                                // cache entry.
                                KnownSizes.Add(screenSize);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This is called when the user clicks a node in the explorer bar.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="screenSubject"></param>
        /// <param name="screenState"></param>
        /// <returns></returns>
        public static HysysFormContentHost CreateScreen(IUnityContainer container, ScreenSubject screenSubject,
            ScreenState screenState)
        {
            // A null return means no screen is shown; this happens for subjects that are not form
            // subjects, for rejected titles, and for restored state that cannot be reconnected.
            var formSubject = screenSubject as HysysFormScreenSubject;
            if (!IsValidScreen(formSubject))
                return null;

            // The host is resolved from the container so that its constructor receives the
            // container.
            var screen = container.Resolve<HysysFormContentHost>();

            // Restored state is accepted only if it can be reconnected. A moniker parameter must
            // have a value that does not contain "UNSETMONIKER". A handle without a moniker is
            // rejected. A non-empty "main" must answer GetViewable. At least one of moniker or
            // main must be present.
            var state = screenState as HysysFormScreenState;
            if (state != null && state.Parameters != null)
            {
                screen._savedParameters = state.Parameters;
                CxvParameter monikerObj = screen._savedParameters.FirstOrDefault(delegate(CxvParameter param) { return param.Name == "moniker"; });
                if (monikerObj != null)
                {
                    if (monikerObj.Value == null || monikerObj.Value.ToString().Contains("UNSETMONIKER"))
                    {
                        return null;
                    }
                }
                else if (screen._savedParameters.FirstOrDefault(delegate(CxvParameter param) { return param.Name == "handle"; }) != null)
                {
                    return null;
                }
                
                CxvParameter mainObj = screen._savedParameters.FirstOrDefault(delegate(CxvParameter param) { return param.Name == "main"; });
                if (mainObj != null && mainObj.Value != null && !string.IsNullOrEmpty(mainObj.Value.ToString())
                    && !container.Resolve<CxsDataProvider>().InvokeAction(mainObj.Value.ToString(), "GetViewable").Succeeded)
                {
                    return null;
                }
                
                if (monikerObj == null && mainObj == null)
                {
                    return null;
                }
            }

            // The host's NodeHysysViewable follows the view model of whatever becomes Content. It
            // is bound before InitializeScreen, so OnViewableChanged fires as soon as SetContent
            // assigns the form.
            var viewSubjectBinding = new Binding
                                         {
                                             Path = new PropertyPath("Content.ViewModel.NodeHysysViewable"),
                                             Source = screen,
                                             Mode = BindingMode.OneWay,
                                         };

            BindingOperations.SetBinding(screen, NodeHysysViewableProperty, viewSubjectBinding);

            // The workbook ribbon is added when the "odf" parameter ends with "workshee.odf". The
            // subject key "Workbook" is checked only when there is no "odf" parameter, so a
            // Workbook key with another ODF gets no workbook ribbon.
            if (formSubject.ShowFormArgs.Parameters != null && formSubject.ShowFormArgs.Parameters.ContainsKey("odf"))
            {
                if (formSubject.ShowFormArgs.Parameters["odf"].ToString().EndsWith(@"workshee.odf"))
                {
                    screen.AddWorkbookRibbon(container);
                }
            }
            else if (formSubject.Key == "Workbook")
            {
                screen.AddWorkbookRibbon(container);
            }

            // Calibration forms get a ribbon whose header and flags depend on the calibration
            // flowsheet type.
            if (formSubject.IsCalibration)
            {
                screen.AddCalibrationRibbon(container, formSubject);
            }

            // InitializeFormContent throws MonikerResolveException when a saved moniker no longer
            // resolves to an object; the screen is then dropped by returning null.
            try
            {
                screen.InitializeScreen(container, screenSubject, screenState);
            }
            catch (MonikerResolveException)
            {
                return null;
            }

            return screen;
        }

        /// <summary>
        /// Rejects null subjects and any subject whose title format is exactly "Case Study Setup -
        /// {0}"; every other form subject is accepted.
        /// </summary>
        private static bool IsValidScreen(HysysFormScreenSubject screenSubject)
        {
            if (screenSubject == null)
                return false;

            if (screenSubject.TitleFormat == "Case Study Setup - {0}")
                return false;

            return true;
        }

        /// <summary>
        /// The workbook ribbon is resolved from the shared container and added to this screen's
        /// contextual ribbons, so it shows only while this screen is active.
        /// </summary>
        private void AddWorkbookRibbon(IUnityContainer container)
        {
            var workbookRibbon = container.Resolve<WorkbookRibbon>();
            this.ContextualRibbons.Add(workbookRibbon);
        }

        /// <summary>
        /// This picks the correct calibrationribbon to add during the case a user clicks on the pfdtab for the calibration
        /// </summary>
        /// <param name="container"></param>
        /// <param name="formSubject"></param>
        private void AddCalibrationRibbon(IUnityContainer container, HysysFormScreenSubject formSubject)
        {
            // The calibration object's handle comes from a resolved saved moniker when state is
            // being restored, otherwise from the "handle" show-form argument. A resolved handle is
            // also written back into the subject's arguments so that they refer to the live
            // object.
            long? handle = null;
            if (_savedParameters != null)
            {
                IHysysViewable viewable;
                foreach (CxvParameter param in _savedParameters)
                {
                    if (param.Name == "moniker")
                    {
                        viewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject(param.Value as string, false);
                        if (viewable != null && viewable.ViewableHandle() != 0)
                        {
                            handle = viewable.ViewableHandle();
                            if (formSubject.ShowFormArgs.Parameters.ContainsKey("handle"))
                            {
                                formSubject.ShowFormArgs.Parameters["handle"] = handle;
                            }
                        }
                    }
                }
            }
            else
            {
                // The "as long?" conversion yields null when the boxed value is not a long, for
                // example an int.
                handle = formSubject.ShowFormArgs.Parameters["handle"] as long?;
            }

            var calibrationViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(handle.Value);

            // The calibration viewable's "FlowsheetType" text becomes the header of the ribbon's
            // first tab, and the value "FCC" sets IsCatCracker, which the ribbon can bind to
            // through IsCatCracker and IsNotCatCracker.
            string flowsheetType = calibrationViewable.GetTextValue("FlowsheetType");
            var calibrationRibbon = container.Resolve<CalibrationRibbon>();

            if (flowsheetType == "FCC")
            {
                IsCatCracker = true;
            }
            else
            {
                IsCatCracker = false;
            }

            ((HeaderedContentControl)calibrationRibbon.Tabs[0]).Header = flowsheetType;
            IsTemplate =  calibrationViewable.GetRealValue(":Boolean.550.1") == 0;
            this.ContextualRibbons.Add(calibrationRibbon);
        }

        /// <summary>
        /// Shows the screen.
        /// </summary>
        /// <param name="container"></param>
        /// <param name="screenSubject"></param>
        /// <param name="screenState"></param>
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubjectOpaque,
            ScreenState screenStateOpaque)
        {
            // The base call runs first, because ActiveDocument, ScreenSubject and UnityContainer
            // are used afterwards. _eventArgs must be set before InitializeFormContent, which
            // reads its parameters, form type and results-only flag.
            base.InitializeScreen(container, screenSubjectOpaque, screenStateOpaque);
            var screenSubject = screenSubjectOpaque as HysysFormScreenSubject;

            _document = this.ActiveDocument;
            _eventArgs = screenSubject.ShowFormArgs;
            this.TitleFormat = screenSubject.TitleFormat;
            this.FormTitleMoniker = screenSubject.FormTitleMoniker;
            
            this.FormKey = _eventArgs.FormKey;
            this.Header = _eventArgs.Header;
            InitializeFormContent();

            if (screenSubject != null)
            {
                // The column internals ribbon is tried only for subjects with no navigation group
                // or the simulation group. When it attaches, embedded groups move to the
                // "HysysColumnDesign" tab.
                if (screenSubject.NavigationGroupKey == null ||
                    screenSubject.NavigationGroupKey == NavigationGroupKeys.SimulationGroup)
                {
                    IColumnAnalysisPresenter caPresenter = UnityContainer.TryResolve<IColumnAnalysisPresenter>();
                    if (caPresenter != null)
                    {
                        if (caPresenter.TryAttachColumnInternalsContextualRibbon(this, Viewable))
                        {
                            this.TargetEmbeddedRibbonTab = "HysysColumnDesign";
                        }
                    }
                }
            }
            // CustomProc is attached to whichever Win32 window currently hosts this control, and
            // handleHooks moves it when the control is re-hosted, for example between docked and
            // floating windows.
            PresentationSource.AddSourceChangedHandler(this, new SourceChangedEventHandler(this.handleHooks));
        }

        /// <summary>
        /// The hook is removed from the old source before being added to the new one, so only the
        /// current host window runs CustomProc for this control.
        /// </summary>
        private void handleHooks(object sender, SourceChangedEventArgs e)
        {
            var oldhook = e.OldSource as HwndSource;
            var newhook = e.NewSource as HwndSource;

            if (oldhook != null)
                oldhook.RemoveHook(CustomProc);

            if (newhook != null)
                newhook.AddHook(CustomProc);
        }

        /// <summary>
        /// Returns a view state for this screen.
        /// </summary>
        /// <returns></returns>
        public override ScreenState SaveState()
        {
            // There are two paths. A live form rebuilds the snapshot from its shared parameters,
            // and a closed form rebuilds it from the snapshot OnClosed left behind. On both paths
            // a non-zero "handle" becomes a "moniker" holding the object's PersistMoniker, because
            // CreateScreen rejects restored state that has a handle and no moniker. A zero handle,
            // or a handle with no moniker, is dropped.
            if (_formContainer != null)
            {
                var _formContentControl = this.Content as MMTabTemplate;
                // The tab template gets AboutToClose before the parameters are read, so it has a
                // chance to update them first.
                if (_formContentControl != null)
                    _formContentControl.AboutToClose();
                var sharedParams = _formContainer.Resolve<CxvSharedParameters>();
                _savedParameters = new CxvParameterCollection();

                if (sharedParams != null)
                {
                    foreach (CxvParameter param in sharedParams.Parameters)
                    {
                        if (param.Name == "handle")
                        {
                            // The direct cast requires the handle to be stored as a boxed long.
                            if ((long)param.Value != 0)
                            {
                                IHysysViewable viewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle((long)param.Value);
                                string moniker = viewable.GetTextValue("PersistMoniker");
                                if (!string.IsNullOrEmpty(moniker))
                                {
                                    _savedParameters.Add(new CxvParameter { Name = "moniker", Value = moniker });
                                }
                            }
                        }
                        else
                        {
                            _savedParameters.Add(new CxvParameter { Name = param.Name, Value = param.Value });
                        }
                    }
                }
            }
            else if (_savedParameters != null)
            {
                CxvParameterCollection oldvalues = _savedParameters;
                _savedParameters = new CxvParameterCollection();
                if (oldvalues != null)
                {
                    foreach (CxvParameter param in oldvalues)
                    {
                        if (param.Name == "handle")
                        {
                            if ((long)param.Value != 0)
                            {
                                IHysysViewable viewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle((long)param.Value);
                                string moniker = viewable.GetTextValue("PersistMoniker");
                                if (!string.IsNullOrEmpty(moniker))
                                {
                                    _savedParameters.Add(new CxvParameter { Name = "moniker", Value = moniker });
                                }
                            }
                        }
                        else
                        {
                            _savedParameters.Add(new CxvParameter { Name = param.Name, Value = param.Value });
                        }
                    }
                }
            }
            // Only the zoom is taken from the base state; everything else comes from the rebuilt
            // parameter snapshot.
            ScreenState uiScreenState = base.SaveState();
            return new HysysFormScreenState(_savedParameters)
                   {
                        Zoom = uiScreenState.Zoom
                   };
        }

        private void InitializeFormContent()
        {
            // These four subscriptions are on the application-level aggregator and are undone in
            // OnClosed. ResultsAvailableEvent is subscribed further down only for results-only
            // forms.
            IUnityContainer container = this.UnityContainer;
            container.Resolve<IEventAggregator>().GetEvent<StoreValueEvent>().Subscribe(OnContainerStoreValueEvent);
            container.Resolve<IEventAggregator>().GetEvent<ObjectRenameEvent>().Subscribe(OnObjectRenameEvent);
            container.Resolve<IEventAggregator>().GetEvent<ObjectDeleteEvent>().Subscribe(this.OnObjectDeleteEvent);
            container.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(this.OnUpdateDisplay);

            // Each form gets its own child container. The document's Case is registered with an
            // externally controlled lifetime, so disposing the child container does not dispose
            // the case.
            _formContainer = this.UnityContainer.CreateChildContainer();
            if(_document != null)
                _formContainer.RegisterInstance(_document.Case, new ExternallyControlledLifetimeManager());

            // Container-controlled lifetimes make CxvSharedParameters and CxsDataProvider single
            // instances within this form, so the form control and everything it resolves share the
            // same parameters and data cache.
            _formContainer.RegisterType(typeof(CxvSharedParameters),
                                        new ContainerControlledLifetimeManager());
            CxvSharedParameters sharedParams = _formContainer.Resolve<CxvSharedParameters>();
            _formContainer.RegisterType(typeof(CxsDataProvider),
                                        new ContainerControlledLifetimeManager());

            // The routing aggregator must be registered before the form type is resolved, so that
            // the form control resolves the per-form aggregator rather than the application one.
            SubscribeToAggregateEvents();

            // provide form arc parameters to the form container
            IDictionary<string, object> eventParameters = _eventArgs.Parameters;

            // Restored monikers are resolved back to live handles. A moniker that no longer
            // resolves throws MonikerResolveException, which CreateScreen turns into no screen.
            // The subject key and FormKey then have the old handle's digits replaced: with old
            // handle 1234 and new 5678, the key "Form 1234" becomes "Form 5678". The old handle
            // may be boxed as long or int.
            if (_savedParameters != null)
            {
                foreach (CxvParameter param in _savedParameters)
                {
                    if (param.Name == "moniker")
                    {
                        IHysysViewable testViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject(param.Value as string, false);
                        if (testViewable != null && testViewable.ViewableHandle() != 0)
                        {
                            sharedParams.Parameters.Add(new CxvParameter { Name = "handle", Value = testViewable.ViewableHandle() });
                            HysysFormScreenSubject scrsubj = ScreenSubject as HysysFormScreenSubject;
                            if (scrsubj != null && scrsubj.ShowFormArgs.Parameters.ContainsKey("handle"))
                            {
                                long newhandle = testViewable.ViewableHandle();
                                long? oldhandle = scrsubj.ShowFormArgs.Parameters["handle"] as long?;
                                string hvalstring = oldhandle.HasValue ? oldhandle.Value.ToString() : null;
                                if (string.IsNullOrEmpty(hvalstring))
                                {
                                    var valcasttoint = scrsubj.ShowFormArgs.Parameters["handle"] as int?;
                                    hvalstring = valcasttoint.HasValue ? valcasttoint.Value.ToString() : null;
                                }

                                if (!string.IsNullOrEmpty(hvalstring))
                                {
                                    scrsubj.Key = scrsubj.Key.Replace(hvalstring, newhandle.ToString());
                                    scrsubj.ShowFormArgs.FormKey = scrsubj.ShowFormArgs.FormKey.Replace(hvalstring, newhandle.ToString());
                                }

                                scrsubj.ShowFormArgs.Parameters["handle"] = newhandle;
                            }
                        }
                        else
                        {
                            throw new MonikerResolveException();
                        }
                    }
                    else
                    {
                        // Parameters other than the moniker are copied unchanged into the shared
                        // parameters.
                        sharedParams.Parameters.Add(new CxvParameter { Name = param.Name, Value = param.Value });
                    }
                }
            }
            else if (eventParameters != null)
            {
                // Without a restored snapshot, every show-form argument becomes a shared parameter
                // with the same name and value.
                foreach (string name in eventParameters.Keys)
                {
                    sharedParams.Parameters.Add(new CxvParameter { Name = name, Value = eventParameters[name] });
                }
            }

            // resolve form type if not set already
            Type formType = _eventArgs.FormType
                            ??
                            container.Resolve<MMFormsCatalog>().LookupControlType(_eventArgs.FormProgId);

            // The form type comes from the arguments or from the catalog lookup by prog id. If
            // neither gives a type, no content is set and the host stays empty.
            if (formType != null)
            {
                // Resolving from the child container gives the form the per-form parameters, data
                // provider and aggregator. The "as" conversion passes null to SetContent if the
                // resolved object is not a FrameworkElement.
                SetContent(_formContainer.Resolve(formType) as FrameworkElement);
            }

            // navigation option (results or input sheet)
            if (_eventArgs.ResultsOnly.HasValue && _eventArgs.ResultsOnly.Value)
            {
                // Results-only forms disable their tabs while the main object has no results, and
                // follow changes through the status watch and ResultsAvailableEvent.
                _isResultsOnly = true;
                if (_eventArgs.Parameters != null && _eventArgs.Parameters.ContainsKey("main"))
                {
                    CxsDataProvider dataProvider = _formContainer.Resolve<CxsDataProvider>();

                    string viewableName = _eventArgs.Parameters["main"] as string;
                    // The first value is read straight after the watch is added. A status of 6 has
                    // bit 0x02 set (6 & 2 = 2), so there are no results; 5 gives 0, so there are
                    // results; a null value counts as 0.
                    _statusWatch = dataProvider.CreateWatch();
                    _statusWatch.AddWatch(viewableName, "status_code");

                    int? pendingStatus = CxsConverter.ValueToInt32(_statusWatch.Values[0]);
                    _hasResults = (pendingStatus.GetValueOrDefault(0) & 0x02) == 0;
                    _statusWatch.ValuesChanged += _statusWatch_ValuesChanged;
                }

                // Disabling applies only when the content is an MMTabTemplate; other content is
                // left as it is.
                if (!_hasResults)
                {
                    var temp = this.Content as MMTabTemplate;
                    if (temp != null)
                        temp.TabDisable(true);
                }
                container.Resolve<IEventAggregator>().GetEvent<ResultsAvailableEvent>().Subscribe(OnResultsAvailableEvent);

            }

            if (_formContainer != null && sharedParams != null)
            {
                IHysysViewableCreator factory = container.Resolve<IHysysViewableCreator>();

                if(factory != null)
                {
                    // When "main" resolves through GetViewable, the handle is turned into the
                    // viewable and assigned to NodeHysysViewable, which triggers
                    // OnViewableChanged.
                    CxvParameter mainParam = sharedParams.Parameters.Find("main");
                    var provider = _formContainer.Resolve<CxsDataProvider>();

                    if (mainParam != null && mainParam.Value != null && provider != null )
                    {
                        CxvActionResult returnViewable = provider.InvokeAction(mainParam.Value.ToString(), "GetViewable");
                        if (returnViewable.Succeeded)
                            NodeHysysViewable = factory.GetViewableFromHandle((long)returnViewable.Result);
                    }

                    // "buildEnvironmentMoniker" is added only if it is missing and the root
                    // viewable returns a non-empty moniker, so parameters restored from earlier
                    // state keep their own value.
                    CxvParameter environmentMonikerParam = sharedParams.Parameters.Find("buildEnvironmentMoniker");
                    if (environmentMonikerParam == null)
                    {
                        string monikerstring = factory.GetRootViewable().GetTextValue("Document.0/FlowSht.301/MyOwner:PersistMoniker");

                        if (!string.IsNullOrEmpty(monikerstring))
                        {
                            sharedParams.Parameters.Add(new CxvParameter { Name = "buildEnvironmentMoniker", Value = monikerstring });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Provides a method for derived classes to specify custom logic for setting the content
        /// of the view after it is created in
        /// <see cref="InitializeFormContent()"/>.
        /// </summary>
        /// <param name="content"></param>
        protected virtual void SetContent(UIElement content)
        {
            // Derived hosts can override how the resolved control is placed. The base version
            // assigns it directly, which also updates the NodeHysysViewable binding set in
            // CreateScreen.
            Content = content;
        }

        /// <summary>
        /// Handles the Updating of the Plot Widget Ribbon when a plot
        /// widget is focused
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HysysFormContentHost_UpdatePlotRibbon(object sender, RoutedEventArgs e)
        {
            // A display event with a null plot removes the plot ribbon tab. A non-null plot adds
            // the tab, targets "PlotFormat", announces the plot through PlotChangedEvent and
            // registers RemovePlotRibbon as the widget's unload callback. Marking the event
            // handled keeps outer hosts from reacting to the same plot.
            PlotWidgetDisplayEventArgs pwArgs = e as PlotWidgetDisplayEventArgs;
            if (pwArgs == null)
                return;
            _plot = pwArgs.plot as PlotWidget;

			if( _plot == null ) 
			{
                if (this.RequiredContextualTabs.Contains("PlotRibbonTabKey"))
                {
                    this.RequiredContextualTabs.Remove("PlotRibbonTabKey");
                    // This return exits only when the tab was present; otherwise the method ends
                    // without changes.
                    return;
                }
			}
			else
			{
                if (!this.RequiredContextualTabs.Contains("PlotRibbonTabKey"))
                {
                    this.RequiredContextualTabs.Add("PlotRibbonTabKey");
                    this.TargetEmbeddedRibbonTab = "PlotFormat";
                }

                UnityContainer.Resolve<IEventAggregator>().GetEvent<PlotChangedEvent>().Publish(
                    new PlotChangedEventArg
                    {
                        plot = _plot,
                    }
                );

                _plot.RemoveRibbonHandler = RemovePlotRibbon;
                e.Handled = true;
			}
        }

        /// <summary>
        /// Helper method to remove Plot Widget Ribbon. This
        /// method will be plugged into the PlotWidget to be called
        /// by the plotwidget when the PlotWidget is unloaded.
        /// </summary>
        /// <param name="pl"></param>
        public void RemovePlotRibbon(PlotWidget pl)
        {
            // The tab is cleared only when the unloading widget is the current one, so a widget
            // that unloads after another plot took focus cannot remove that newer plot's ribbon.
            if (_plot == pl)
            {
                if (this.RequiredContextualTabs.Contains("PlotRibbonTabKey"))
                {
                    this.RequiredContextualTabs.Remove("PlotRibbonTabKey");
                }
                _plot = null;
            }
        }

        /// <summary>
        /// Prints a langauge agnostic name of the plot through the windows
        /// printer dialog. This way all languages can print using the 
        /// English name of the plotwidget.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintPlotWidge(object sender, RoutedEventArgs e)
        {
            // Plot printing lets the session configure the print dialog and then prints the plot
            // visual, using the form header as the job description. Any exception from setup or
            // printing is caught and ignored, so a failed print leaves no message. PrintSetup is
            // forwarded to the session as a message.
            PlotWidgetPrintEventArgs pwprintArgs = e as PlotWidgetPrintEventArgs;
            if(pwprintArgs == null)
                return;
            
            switch (pwprintArgs.PrintType)
            {
                case PrintType.Plot:
                    {
                        if (pwprintArgs.PlotVisual != null)
                        {
                            System.Windows.Controls.PrintDialog printDlg =
                                new System.Windows.Controls.PrintDialog();
                            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
                            try
                            {
                                appSession.SetupPrinter(printDlg);
                                printDlg.PrintVisual(pwprintArgs.PlotVisual, Header);
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        break;

                    }
                case PrintType.PrintSetup:
                    {
                        IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
                        appSession.SendMsgToSession("PrintSetup");
                        break;

                    }
            }
        }

        /// <summary>
        /// Gets or sets whether the form was opened other than directly from the navigation pane
        /// </summary>
        /// <returns></returns>
        public bool IsNotDirectFromNavPane
        {
            // Set to true by the Loaded handler when the shared parameters contain a "handle",
            // meaning the form was opened for a specific object.
            get;
            set;
        }

        /// <summary>
        /// Gets the Hysys Client Window Handle
        /// </summary>
        /// <returns></returns>
        public long GetClientWindow()
        {
            // Returns the handle chosen in the Loaded handler, or zero before the control has
            // loaded.
            return _clientWindow;
        }

        /// <summary>
        /// Provides a callback procedure to catch window messages being sent to this window from
        /// HYSYS.Engine - pauses/unpauses the solver as specified.
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        /// <returns></returns>
        private static IntPtr CustomProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // While the user drags or resizes the host window the engine is blocked, and it is
            // unblocked when the move ends. The procedure returns zero and never sets handled, so
            // every message still reaches normal processing.
            switch (msg)
            {
                case 0x0231: /* WM_ENTERSIZEMOVE */
                    CHysysAppSession.BlockEngine(true);
                    break;

                case 0x0232: /* WM_EXITSIZEMOVE */
                    CHysysAppSession.BlockEngine(false);
                    break;
            }

            return (IntPtr.Zero);
        }

        private void HysysFormContentHost_Loaded(object sender, RoutedEventArgs e)
        {

            // Making the host a focus scope keeps a separate focused element for the form;
            // OnContainerStoreValueEvent clears it before values are stored.
            FocusManager.SetIsFocusScope(this, true);

            // Apply zoom (if any)
            ApplyZoom(this.Zoom);

            // The session receives a client window handle. Forms opened for a specific handle pass
            // the handle of their own Win32 host window, or zero when not yet hosted. Other forms
            // pass the WPF frame window handle, for the reason given below.
            IHysysAppSession _appSession = _formContainer.Resolve<IHysysAppSession>();
            
            // This code detects that the form is not spawned by clicking in navigation tree (from explorers under Case Acc, Table, Visual Help...)
            if(_formContainer != null)
            {
                CxvSharedParameters sharedParams = _formContainer.Resolve<CxvSharedParameters>();
                if (sharedParams != null)
                {
                    foreach (CxvParameter param in sharedParams.Parameters)
                    {
                        if (param.Name == "handle")
                        {
                            IsNotDirectFromNavPane = true;
                            break;
                        }
                    }
                }
            }
            
            if (IsNotDirectFromNavPane)
            {
                HwndSource _clientHandle = PresentationSource.FromVisual(this) as HwndSource;
                if (_clientHandle != null)
                {
                    _clientWindow = _clientHandle.Handle.ToInt32();
                }
                else 
                {
                    _clientWindow = 0;
                }
                _appSession.setClientWindow(_clientWindow);
            }
            else
            {
                // This seems strange, but if we call SetClientWindow with the WPF FrameWindow handle, things
                // work.  It sounds like its an ownership thing: if only the WPF frame window is supplied, voprops
                // finds and attaches to that window... but if the actual WPF window that is used immediately also,
                // the Voprops Controller determines that the child window belongs to someone else, and reparents
                // itself to the frame, which basically sets everything off in a different direction.  SO, all we have
                // to do is supply the frame handle, it will "own" all the areas of the actual window too, so when the
                // Voprops window is created, parented off the frame handle again, it also "owns" Voprops too (internally
                // all it cares is that you can get the handle to the owning window.
                _clientWindow = _appSession.GetWPFFrameWindowHandle();
                _appSession.setClientWindow(_clientWindow);
            }
        }

        #region IsActive property

        /// <summary>
        /// The setter is private and calls OnIsActiveChanged only when the value actually changes,
        /// so repeated activation notices do nothing.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            private set
            {
                var oldValue = _isActive;
                if (value != oldValue)
                {
                    _isActive = value;
                    this.OnIsActiveChanged(oldValue, _isActive);
                }
            }
        }

        /// <summary>
        /// The shell's activation notice is mapped onto IsActive, which filters out repeats.
        /// </summary>
        public override void OnScreenActivated(bool activated)
        {
            this.IsActive = activated;
        }

        /// <summary>
        /// Content that implements IShellActivable is told about every change. On activation the
        /// current plot is republished so that the shared plot ribbon tracks this window.
        /// </summary>
        protected virtual void OnIsActiveChanged(bool oldValue, bool newValue)
        {
            var content = this.Content as IShellActivable;
            if (content != null)
                content.OnScreenIsActiveStatusChanged(oldValue, newValue);
            // need to update plot ribbon tab leaving here even as the ribbons clean up happens.
            // othwerwise the plot ribbon does not show in the correct window.
            if (newValue)
            {
                if( _plot != null)
                    UnityContainer.Resolve<IEventAggregator>().GetEvent<PlotChangedEvent>().Publish(
                        new PlotChangedEventArg
                    {
                        plot = _plot,
                    }
                    );
            }
        }
        #endregion

        /// <summary>
        /// Recomputes the results flag from the watched status in the same way as
        /// InitializeFormContent and enables or disables the tabs to match, so a status of 2
        /// disables them and 0 enables them.
        /// </summary>
        void _statusWatch_ValuesChanged(object sender, EventArgs e)
        {
            int pendingStatus = CxsConverter.ValueToInt32(_statusWatch.Values[0]).GetValueOrDefault(0);
            _hasResults = ((pendingStatus & 0x02) == 0);
            var temp = this.Content as MMTabTemplate;
            if (temp != null)
                temp.TabDisable(!_hasResults);
        }

        /// <summary>
        /// Called from OnClosing. For a floating pane it syncs the tool window to its window, then
        /// stores the screen position of the form's top-left corner, shifted by (-5, -26), in an
        /// existing KnownSizes entry: a corner at (105, 226) is stored as (100, 200). A pair seen
        /// for the first time is only added with its size.
        /// </summary>
        protected void GetLocation()
        {
            PaneLocation _location = XamDockManager.GetPaneLocation(this);
            if (_location == PaneLocation.Floating || _location == PaneLocation.FloatingOnly)
            {
                // This makes the form the correct size at first appearance
                Window _mainForm = Utilities.GetAncestorFromType(this, typeof(Window), true) as Window;
                PaneToolWindow paneToolWindow = Utilities.GetAncestorFromType(this, typeof(PaneToolWindow), true) as PaneToolWindow;
                if (paneToolWindow != null && _mainForm != null && paneToolWindow.Height != _mainForm.Height)
                {
                    paneToolWindow.Height = _mainForm.Height;
                    paneToolWindow.Width = _mainForm.Width;
                }
                // After OnClosed the form container is gone, so only the window sync above still
                // happens.
                if (_formContainer == null)
                    return;

                CxvSharedParameters sharedparams = _formContainer.Resolve<CxvSharedParameters>();
                CxvParameter view = sharedparams.Parameters.Find("view");
                CxvParameter odf = sharedparams.Parameters.Find("odf");
                if(view != null && odf != null)
                {
                    // Unlike the SizeChanged handler, null view or ODF values are allowed here and
                    // stored as null strings.
                    string viewinstance = (view.Value == null) ? null : view.Value.ToString();
                    string odfinstance = (odf.Value == null) ? null : odf.Value.ToString();
                    
                    if (_mainForm != null && _mainForm.WindowState == WindowState.Normal)
                    {
                        HysysFormContentSizeCache screenSize = new HysysFormContentSizeCache
                        {
                            View = viewinstance,
                            ODF = odfinstance,
                            Size = new Size(
                                _mainForm.ActualWidth - 8, 
                                _mainForm.ActualHeight - 27),
                            Zoom = Zoom
                        };
                        if (KnownSizes == null) 
                        {
                            KnownSizes = new List<HysysFormContentSizeCache>();
                        }
                        if (KnownSizes.Contains(screenSize))
                        {
                            HysysFormContentSizeCache savedSize = KnownSizes.Find(delegate(HysysFormContentSizeCache cache)
                            {
                                return cache.Equals(screenSize);
                            });
                            if (savedSize != null) 
                            {
                                // PointToScreen needs the control to be connected to a
                                // presentation source, so the location is left unchanged when it
                                // is not.
                                if (PresentationSource.FromVisual(this) != null)
                                {
                                    Point p = PointToScreen(new Point(0, 0));

                                    p.Y = p.Y - 26;
                                    p.X = p.X - 5;
                                    savedSize.Location = p;
                                }
                                return;
                            }
                        }
                        else
                        {
                            KnownSizes.Add(screenSize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The location is captured first, while the control is still hosted. Calibration forms
        /// must return to the simulation successfully; otherwise the close is cancelled before the
        /// base handler runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs args)
        {
            this.GetLocation();
            var screenSubject = ScreenSubject as HysysFormScreenSubject;
            if (screenSubject != null && screenSubject.IsCalibration)
            {
                if (!this.ReturnToSimulation())
                {
                    args.Cancel = true;
                    return;
                }
            }
            base.OnClosing(args);
        }

        /// <summary>
        /// Tears down once. It unsubscribes application events, lets the content release its view
        /// model and react to closing, clears Content, unloads the status watch, copies the shared
        /// parameters with raw handles into _savedParameters so that a later SaveState can still
        /// convert them, and disposes the child container last.
        /// </summary>
        protected override void OnClosed(EventArgs arg)
        {
            if (_closeCalled)
                return;
            _closeCalled = true;

            // A new delegate instance works for removal because delegates compare equal by target
            // and method.
            PresentationSource.RemoveSourceChangedHandler(this, new SourceChangedEventHandler(this.handleHooks));
            IUnityContainer container = UnityContainer;
            
            Loaded -= HysysFormContentHost_Loaded; 
            SizeChanged -= HysysFormContentHost_SizeChanged;
            container.Resolve<IEventAggregator>().GetEvent<StoreValueEvent>().Unsubscribe(OnContainerStoreValueEvent);
            container.Resolve<IEventAggregator>().GetEvent<ObjectRenameEvent>().Unsubscribe(OnObjectRenameEvent);
            container.Resolve<IEventAggregator>().GetEvent<ObjectDeleteEvent>().Unsubscribe(this.OnObjectDeleteEvent);
            container.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(this.OnUpdateDisplay);

            var formViewModel = Content as IViewModelDisposable;
            if (formViewModel != null)
                formViewModel.DisposeViewModel();

            var templat = Content as MMTabTemplate;
            if (templat != null)
                templat.AboutToClose();

            var viewModelContainer = Content as MMViewModelContainer;
            if(viewModelContainer != null)
                viewModelContainer.OnClosed();

            // Content is cleared after the content's own close hooks run, so that they still find
            // it attached.
            this.Content = null;

            if (_statusWatch != null)
            {
                _statusWatch.Unload();
                _statusWatch = null;
            }
            
            if (_formContainer != null)
            {
                var sharedParams = _formContainer.Resolve<CxvSharedParameters>();
                _savedParameters = new CxvParameterCollection();
                if (sharedParams != null)
                {
                    foreach (CxvParameter param in sharedParams.Parameters)
                    {
                        _savedParameters.Add(new CxvParameter { Name = param.Name, Value = param.Value });
                    }
                }

                _formContainer.Dispose();
                _formContainer = null;
            } 
        }

        #region public fields and properties

        /// <summary>
        /// Initialised from the show-form arguments. OnObjectRenameEvent replaces it,
        /// OnObjectDeleteEvent compares against it, and OnGoToNodeEvent prefixes relative paths
        /// with it.
        /// </summary>
        public string FormKey { get; private set; }

        /// <summary>
        /// Tab templates are asked first, then single tab pages; any other content gives an empty
        /// string.
        /// </summary>
        public string DumpViewModel()
        {
            string result = string.Empty;
            var tabControl = this.Content as BelneLia.LanroVex.MMControls.MMTabTemplate;
            if (tabControl != null)
            {
                result = tabControl.DumpViewModel();
            }
            else
            {
                var mmTabPage = this.Content as MMTabPage;
                if (mmTabPage != null)
                    result = mmTabPage.DumpViewModel();
            }
            return result;
        }

        #endregion

        #region event handling

        /// <summary>
        /// The routing aggregator is the form's private event channel. Form controls publish on it,
        /// and several handlers below forward to the application aggregator or act on the shell.
        /// </summary>
        private void SubscribeToAggregateEvents()
        {
            _formContainer.RegisterType<IEventAggregator, RoutingEventAggregator>(new ContainerControlledLifetimeManager());

            IEventAggregator evtAggregator = _formContainer.Resolve<IEventAggregator>();
            evtAggregator.GetEvent<BatchSetCompletedEvent>().Subscribe(OnBatchSetCompleted);
            evtAggregator.GetEvent<CloseFormEvent>().Subscribe(OnCloseFormEvent);
            evtAggregator.GetEvent<UpdateAllEvent>().Subscribe(OnUpdateAllEvent);
            evtAggregator.GetEvent<DisplayFormEvent>().Subscribe(OnDisplayFormEvent);
            evtAggregator.GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent2);
            evtAggregator.GetEvent<GetUserInputEvent>().Subscribe(this.OnGetUserInputEvent);
            evtAggregator.GetEvent<GoToNodeEvent>().Subscribe(OnGoToNodeEvent);
            evtAggregator.GetEvent<ShowMessageBoxEvent>().Subscribe(OnShowMessageBoxEvent);
            evtAggregator.GetEvent<ShowMMMessageBoxEvent>().Subscribe(OnShowMMMessageBoxEvent);
        }

        /// <summary>
        /// After a batch of values is set, the display is refreshed with empty arguments, whose
        /// sender is not this host, and then every other form is told to update.
        /// </summary>
        private void OnBatchSetCompleted(BatchSetCompletedEventArgs args)
        {
            OnUpdateDisplayEvent(UpdateDisplayEventArgs.Empty);
            OnUpdateAllEvent(new UpdateAllEventArgs());
        }

        /// <summary>
        /// Closing goes through the active shell window, which also runs OnClosing and OnClosed.
        /// </summary>
        private void OnCloseFormEvent(CloseFormEventArgs args)
        {
             (UnityContainer.Resolve<IShellApplication>().ActiveWindow as CommonShellWindow).CloseScreen(this);
        }

        /// <summary>
        /// The document updates every open form, passing this host so that it can tell which form
        /// started the update.
        /// </summary>
        private void OnUpdateAllEvent(UpdateAllEventArgs args)
        {
            // Call a method on the document.
            (_document as HysysDocument).UpdateAllForms(args, this);
        }

        /// <summary>
        /// The AMS settings mode opens another host as a new document tab, with the fixed form key
        /// "Analysis". Every other mode opens a HysysModalForm owned by this window, modal or
        /// modeless as the arguments request.
        /// </summary>
        private void OnDisplayFormEvent(DisplayFormEventArgs args )
        {
            if(args.DisplayMode == DisplayFormMode.AmsSettingsUtilityDlg)
            {
                var showFormEventArgs = new ShowFormEventArgs(args.Parameters)
                {
                    FormProgId = args.FormProgId,
                    FormKey = "Analysis",
                    FormType = args.FormType,
                    Header = args.ShortName
                };

                UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowScreenEvent>().Publish(
                    new ShowScreenEventArgs
                        {
                            ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                            ScreenSubject = new HysysFormScreenSubject { ShowFormArgs = showFormEventArgs },
                            CreateNewTab = true,
                            CreateNewWindow = false,
                            InitialLocation = ScreenLocation.Document
                        });
            }
            else
            {
                // search the c# screen for the handle and the view and pass this in as hidden parameters as part of the
                // initial screen startup structure.
                var modalWindow = UnityContainer.Resolve<HysysModalForm>();
                var params1 = _formContainer.Resolve<CxvSharedParameters>();
                string[] names = new string[] { "main", "id" };
                // "main" and "id" are copied from this form's shared parameters only when the
                // caller did not supply them, so explicit arguments take precedence.
                for (int i = 0; i < 2; i++)
                {
                    CxvParameter param = params1.Parameters.Find(names[i]);
                    if (param != null && !args.Parameters.ContainsKey(names[i]))
                    {
                        args.Parameters[names[i]] = param.Value;
                    }
                }

                // A form that fails to initialise is never shown.
                if (!modalWindow.Initialize(_document, args))
                    return;
                modalWindow.Owner = Window.GetWindow(this);
                modalWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                if (args.IsRunInModalMode)
                {
                    modalWindow.ShowDialog();
                }
                else
                {
                    modalWindow.Show();
                }
            }
        }

        /// <summary>
        /// Subscribed on the form aggregator, so updates published there by RaiseUpdateDisplayEvent
        /// end up in the same logic as batch completion.
        /// </summary>
        private void OnUpdateDisplayEvent2(UpdateDisplayEventArgs args)
        {
            this.OnUpdateDisplayEvent(args);
        }

        /// <summary>
        /// Events this host sent itself skip the cache refresh and republishing; every event still
        /// refreshes the workbook flag, the title and the ObjectChangeEvent. The title fills
        /// TitleFormat with FormTitleMoniker's text, falling back to "TaggedNameType.0": "Stream -
        /// {0}" with "Feed" gives "Stream - Feed". A changed title is also copied into the
        /// subject's arguments.
        /// </summary>
        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            // ignore the events that we caused ourselves.
            if (args.Sender != this)
            {
                // update the cache before sending the notification, that way all will have the start
                // to the new data.
                _formContainer.Resolve<CxsDataProvider>().UpdateDataCache();
                _formContainer.Resolve<IEventAggregator>().GetEvent<ViewUpdateDisplayEvent>().Publish(args);
            }
            NotifyPropertyChanged("WorkbookShowSubflowsheet");
            if (!string.IsNullOrEmpty(TitleFormat) && NodeHysysViewable != null)
            {
                string formTitle = null;
                if (!string.IsNullOrEmpty(FormTitleMoniker))
                {
                    formTitle = NodeHysysViewable.GetTextValue(FormTitleMoniker);
                }
                if (string.IsNullOrEmpty(formTitle))
                {
                    formTitle = NodeHysysViewable.GetTextValue("TaggedNameType.0");
                }
                
                string newTitle = string.Format(TitleFormat, formTitle);

                if (Header != newTitle)
                {
                    Header = newTitle;
                    // Update Hysys Tree if we can
                    HysysFormScreenSubject screensubject = this.ScreenSubject as HysysFormScreenSubject;
                    if (screensubject != null)
                    {
                        screensubject.ShowFormArgs.Header = newTitle;
                    }
                }

                // With a title format the header is rebuilt as a whole, so only the cached name
                // needs to follow a rename.
                if (!string.IsNullOrEmpty(_viewableName))
                {
                    string viewableName = NodeHysysViewable.GetTextValue("Name");
                    if (_viewableName != viewableName)
                    {
                        _viewableName = viewableName;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(_viewableName) && NodeHysysViewable != null) 
            {
                // Without a title format the header is patched by suffix: "Pump P-100" becomes
                // "Pump P-200". When there is an "@", the text before the character preceding it
                // is compared: "Pump P-100 @Main" keeps " @Main" and becomes "Pump P-200 @Main".
                string tempViewableName = NodeHysysViewable.GetTextValue("Name");
                if (!string.IsNullOrEmpty(tempViewableName) && tempViewableName != _viewableName)
                {
                    if (Header.EndsWith(_viewableName))
                    {
                        Header = Header.Substring(0, Header.Length - _viewableName.Length) + tempViewableName;
                        _viewableName = tempViewableName;
                    }
                    // if it ends with @0(1123) the article, remove that before doing string comparison
                    else if (Header.Contains('@')) 
                    {
                        int loc = Header.LastIndexOf('@');
                        string tempstring = Header.Substring(0, loc-1);
                        if (tempstring.EndsWith(_viewableName)) 
                        {
                            string article = Header.Substring(loc-1);
                            Header = tempstring.Substring(0, tempstring.Length - _viewableName.Length) + tempViewableName + article;
                            _viewableName = tempViewableName;
                        }
                    }
                }
            }
            // Published on the form aggregator with empty strings and the current viewable, so the
            // form's controls are told that the bound object may have changed.
            _formContainer.Resolve<IEventAggregator>().GetEvent<ObjectChangeEvent>().Publish(new ObjectChangeEventArgs("", "", "") { Viewable = NodeHysysViewable });
        }

        /// <summary>
        /// DialogResult is cleared first so the caller sees null unless the dialog returns. The
        /// input mask number is converted to the dialog's mask enum, and InputValue is replaced
        /// only when the dialog returns true.
        /// </summary>
        private void OnGetUserInputEvent(GetUserInputEventArgs args)
        {
            args.DialogResult = null;
            // convert the mask type to the one the dialog knows about
            OneIdDialog.maskType maskType = (OneIdDialog.maskType)Enum.ToObject(typeof(OneIdDialog.maskType), args.InputMask);
            var oneIdDialog = new OneIdDialog(UnityContainer, args.Message, args.InputValue as string, null, maskType);
            oneIdDialog.Owner = Window.GetWindow(this);
            //Set the title if needed
            if (args.Title != null)
            {
                oneIdDialog.Title = args.Title;
            }
            args.DialogResult = oneIdDialog.ShowDialog();
            if (args.DialogResult.HasValue && (bool)args.DialogResult)
            {
                args.InputValue = oneIdDialog.NewID;
            }
        }

        private void OnGoToNodeEvent(GoToNodeEventArgs arg)
        {
            // Path forms: ".!X" becomes FormKey + "." + X in this screen's group; "G!P" becomes
            // path P in group G; a path without "!" stays in this screen's group. With more than
            // one "!", only the first two pieces are used.
            if (!string.IsNullOrEmpty(arg.Path))
            {
                NavigateToEventArgs eventArgs;
                if (arg.Path.StartsWith(".!"))
                {
                    eventArgs = new NavigateToEventArgs
                    {
                        Path = FormKey + "." + arg.Path.Substring(2),
                        Group = NavigationGroupKey
                    };
                }
                else
                {
                    string[] splitArgs = arg.Path.Split('!');
                    if (splitArgs.Count() == 1)
                    {
                        eventArgs = new NavigateToEventArgs
                        {
                            Path = arg.Path,
                            Group = NavigationGroupKey
                        };
                    }
                    else
                    {
                        eventArgs = new NavigateToEventArgs
                        {
                            Path = splitArgs[1],
                            Group = splitArgs[0]
                        };
                    }
                }
                // Two-part flowsheet paths are rewritten before navigation is requested through
                // the form aggregator.
                eventArgs.Path = GetCorrectPath(eventArgs.Path);
                _formContainer.Resolve<IEventAggregator>().GetEvent<NavigateToEvent>().Publish(eventArgs);
            }
        }

        /// <summary>
        /// Only a path of exactly two parts starting with "Flowsheet" changes: "Flowsheet.Main"
        /// becomes "Flowsheet.Section.Main"; any other path is returned unchanged.
        /// </summary>
        private string GetCorrectPath(string oPath)
        {
            string path = oPath;
            string[] spath = oPath.Split('.');

            if (spath[0] == "Flowsheet" && spath.Length == 2)
            {
                path = spath[0] + ".Section." + spath[1];
            }
            return path;
        }

        private void OnShowMessageDialog(string content, string title)
        {
            // Shows an information box owned by the host's window, with OK as the only button.
            MessageBox.Show(Window.GetWindow(this),
                    content,
                    title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
        }

        /// <summary>
        /// Publishes into this form's aggregator, where OnUpdateDisplayEvent2 handles it. The null
        /// check covers calls arriving after OnClosed has disposed the container.
        /// </summary>
        public void RaiseUpdateDisplayEvent(UpdateDisplayEventArgs args)
        {
            // its rare  but it can happen that by the time this is approached by something, the form itself has been destroyed.
            if(_formContainer != null)
                _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Publish(args);
        }

        #endregion

        #region event handling

        /// <summary>
        /// We move the focus out of the form so that cell composition that has not been officially finished does not get mistaken for being something it is not, a valid entry
        /// </summary>
        /// <param name="args"></param>
        internal void OnContainerStoreValueEvent(StoreValueEventArgs args)
        {
            // Clearing the focused element within the focus scope ends any in-progress cell edit
            // before a store happens.
            if (FocusManager.GetFocusedElement(this) != null)
            {
                FocusManager.SetFocusedElement(this, null);
            }
        }

        /// <summary>
        /// If we were opened by refering to a specific object, we can get renamed, thus we have to watch for that, and adjust our tile and parameters
        /// </summary>
        /// <param name="args"></param>
        internal void OnObjectRenameEvent(ObjectRenameEventArgs args)
        {
            // Only a BrowserNode rename whose old name equals FormKey applies. The new arguments
            // replace the header, the subject key and the subject's arguments. Only shared
            // parameters that already exist take new values; keys not already present are not
            // added.
            if (args.ObjectType == "BrowserNode" && FormKey == args.OldName)
            {
                FormKey = args.NewName;

                var eventArgs = args.Data as ShowFormEventArgs;
                if (eventArgs != null)
                {
                    _eventArgs = eventArgs;
                    this.Header = eventArgs.Header;

                    if (_formContainer != null)
                    {
                        var sharedParams = _formContainer.Resolve<CxvSharedParameters>();
                        foreach (string key in eventArgs.Parameters.Keys)
                        {
                            CxvParameter param = sharedParams.Parameters.Find(key);
                            if (param != null)
                            {
                                param.Value = eventArgs.Parameters[key];
                            }
                        }
                    }

                    var formScreenSubject = this.ScreenSubject as HysysFormScreenSubject;
                    if (formScreenSubject != null)
                    {
                        formScreenSubject.Key = FormKey;
                        formScreenSubject.ShowFormArgs = eventArgs;
                    }
                }
            }
        }

        /// <summary>
        /// If the item we presenting in this screen is deleted, we should also close - probably could ask... then close
        /// </summary>
        /// <param name="args"></param>
        internal void OnObjectDeleteEvent(ObjectDeleteEventArgs args)
        {
            // Closing requires a BrowserNode delete whose name equals FormKey, and show-form
            // arguments to be present.
            if (args.ObjectType == "BrowserNode" && _eventArgs != null && FormKey == args.Name)
            {
                OnCloseFormEvent(null);
            }
        }

        /// <summary>
        /// The application-level display update only re-queries the viewable command, so ribbon
        /// buttons bound to it refresh.
        /// </summary>
        private void OnUpdateDisplay(UpdateDisplayEventArgs args)
        {
            if (_viewableCommand != null)
                _viewableCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null availability enables the tabs, true enables them and false disables them; hosts
        /// that are not results-only ignore the event.
        /// </summary>
        private void OnResultsAvailableEvent(ResultsAvailableEventArgs args)
        {
            if (_isResultsOnly)
            {
                var temp = this.Content as MMTabTemplate;
                if (temp != null)
                    temp.TabDisable(args.Available.HasValue ? !args.Available.Value : false);
            }
        }

        /// <summary>
        /// Form-level message box requests are republished on the application aggregator. Being a
        /// different aggregator instance, this does not call back into this handler.
        /// </summary>
        private void OnShowMessageBoxEvent(ShowMessageBoxEventArgs args)
        {
             UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowMessageBoxEvent>().Publish(args);
        }

        private void OnShowMMMessageBoxEvent(ShowMMMessageBoxEventArgs args)
        {
            UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowMMMessageBoxEvent>().Publish(args);
        }

        #endregion

        #region method plugins

        /// <summary>
        /// tries to connecth form to a particular instance of a view for a given view
        /// (it always should)
        /// 
        /// We parse out the viewable name if its there, but we don't want it, as we should be connceting to the view instance
        /// and not the object instance that is the viewable
        /// </summary>
        /// <param name="view"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        internal bool Matches(string view, long handle, string ViewableName = null)
        {
            // A zero handle never matches. With a "handle" parameter equal to the given handle, a
            // "*" view matches, and so does a view equal to the "view" parameter; a blank view
            // matches "DefaultView". Without a handle parameter, the content view model's viewable
            // handle is compared instead.
            if (handle != 0)
            {
                var parameters = _formContainer.Resolve<CxvSharedParameters>();
                CxvParameter param = parameters.Parameters.Find("handle");
                if (param != null)
                {
                    if (param.Value != null)
                    {
                        // is the handle the same?
                        long value = (param.Value as long?).GetValueOrDefault();
                        if (handle == value)
                        {
                            // wildcard view - yes!
                            if (view == "*")
                                return true;

                            // look up the current view instance
                            param = parameters.Parameters.Find("view");
                            if (param != null && param.Value != null)
                            {
                                if (param.Value.ToString() == view)
                                    return true;

                                // treat the blank view as the default view instance
                                if (string.IsNullOrEmpty(view) && param.Value.ToString() == "DefaultView")
                                    return true;
                            }
                        }
                    }
                }
                else
                {
                    // file based ODFViewInstances have no  handle, but they can match by instance

                    // there may not be any params, but it still matches
                    var viewmodel = ((Content as BelneLia.LanroVex.MMControls.MMViewModelContainer).ViewModel as HysysODFFormViews_ViewModel);
                    // The content must be an MMViewModelContainer here, because the cast result is
                    // used without a null check.
                    if (viewmodel != null && viewmodel.NodeHysysViewable != null && viewmodel.NodeHysysViewable.ViewableHandle() == handle)
                    {
                        if (view == "*")
                            return true;

                        param = parameters.Parameters.Find("view");
                        if (param != null && param.Value != null)
                        {
                            if (param.Value.ToString() == view)
                                return true;

                            // treat the blank view as the default view instance
                            if (string.IsNullOrEmpty(view) && param.Value.ToString() == "DefaultView")
                                return true;
                        }
                    }
                }

                // param is at this point whichever parameter was looked up last, "handle" or
                // "view". When that is missing or null, a "*" request whose viewable name equals
                // the cached _viewableName still matches.
                if (param == null || param.Value == null)
                {
                    //can there is a case where the viewname is used instead of the viewable id to open the screen.
                    //take form the Equipment list the tab header and reconnect the dialog. This case is not been taken into account here,
                    //this is to apply to that for equipment forms.

                    if (!string.IsNullOrEmpty(ViewableName) && !string.IsNullOrEmpty(_viewableName) && ViewableName == _viewableName && view == "*")
                    {
                        return true;
                    }

                }
            }
            return false;
        }

        /// <summary>
        /// detects opening a VBO form from a VBO navigation tree 
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        internal bool Matches(IDictionary<string, object> parameters)
        {
            // if the arguments don't desribe the instance
            if (!parameters.ContainsKey("main"))
                return false;

            // Requires "main", which is resolved to a handle through the form's data provider. The
            // view comes from the "view" argument, or else from the viewable's ":DefaultView.0"
            // text, and the check is delegated to Matches(view, handle).
            IHysysViewable viewableInstance1 = null;

            IHysysViewableCreator vcfactory = UnityContainer.Resolve<IHysysViewableCreator>();
            if (vcfactory != null)
            {
                CxsDataProvider cxsProvider = _formContainer != null ? _formContainer.Resolve<CxsDataProvider>() : null;
                if (cxsProvider != null)
                {
                    // Instance @ name (main)
                    CxvActionResult returnViewable =
                        cxsProvider.InvokeAction(parameters["main"].ToString(), "GetViewable");
                    if (returnViewable.Succeeded)
                        viewableInstance1 = vcfactory.GetViewableFromHandle((long)returnViewable.Result);
                }
            }
            // A missing viewable, or one with a zero handle, cannot match.
            if(viewableInstance1 == null|| viewableInstance1.ViewableHandle() == 0)
                return false;

            // not hardcoding EditPage, we have to check if there is a view parameter passed, otherwise use editpage as default. For Primary reference - flowsheets are multiview, we cannot assume editpage. This is for SED.
            string view = parameters.ContainsKey("view") ? 
                parameters["view"].ToString() : 
                viewableInstance1.GetTextValue(":DefaultView.0"); // Instance ::DefaultView

            return Matches(view, viewableInstance1.ViewableHandle());
        }

        /// <summary>
        /// allows navigation to detect individual nodes (navigation node having opening a form to a particular node)
        /// </summary>
        /// <param name="ViewableObjectType"></param>
        /// <returns></returns>
        internal bool Matches(string ViewableObjectType)
        {
            // Matches when the bound viewable's "InternalTypeName" equals the given type name; an
            // empty name or no bound viewable gives false.
            if (!string.IsNullOrEmpty(ViewableObjectType) && NodeHysysViewable != null && NodeHysysViewable.GetTextValue("InternalTypeName") == ViewableObjectType)
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Reports and stores the plot display mode; the checked and unchecked handlers below also
        /// set it directly and mark their routed events handled.
        /// </summary>
        public bool ShowPlotAsFloat
        {

            get
            {
                return _showPlotAsFloat;
            }
            set
            {
                if (this.ShowPlotAsFloat != value)
                 _showPlotAsFloat = value;
            }
        }

        private void ShowPlotAsFloat_Checked(Object sender, RoutedEventArgs e)
        {
            _showPlotAsFloat = true;
            e.Handled = true;
        }

        private void ShowPlotAsFloat_Unchecked(Object sender, RoutedEventArgs e)
        {
            _showPlotAsFloat = false;
            e.Handled = true;
        }

        /// <summary>
        /// Ctrl with the mouse wheel zooms in steps that cancel out: 1.0 goes to 1.25 and then
        /// 1.5625, and the factor 0.8 brings 1.25 back to 1.0. The base call still runs, so
        /// scrolling behaviour is not suppressed.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (e.Delta > 0)
                {
                    Zoom *= 1.25;
                }
                else
                {
                    Zoom *= 0.8;
                }
            }
            base.OnPreviewMouseWheel(e);
        }

        #region Zoom & Zoom Visitor

        protected override void OnZoomChanged(Double oldValue, Double newValue)
        {
            // The new zoom is pushed to the content before the base class handles the change.
            ApplyZoom(newValue);
            base.OnZoomChanged(oldValue, newValue);
        }

        /// <summary>
        /// Content that implements IShellZoomable is zoomed through that interface; ODF form views
        /// additionally zoom their widgets. The Loaded handler also calls this to apply the initial
        /// zoom.
        /// </summary>
        private void ApplyZoom(Double newValue)
        {
            // zoom supporting controls (such as ODF ones) need to set their zoom here.
            var zoomableControl = this.Content as IShellZoomable;

            if (zoomableControl != null)
                zoomableControl.Zoom(newValue);

            if (this.Content is HysysODFFormViews)
            {
                ((this.Content) as HysysODFFormViews).ZoomWidgets(newValue);
            }
        }

        #endregion


        #region PrintCommand
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand PrintCommand
        {
            get
            {
                if (_printCommand == null)
                {
                    _printCommand = new DelegateCommand<Object>(PrintCommand_Exectued);
                }
                return _printCommand;
            }
        }
        /// <summary>
        /// The object comes from "main" through GetViewable, or else from "handle". When a non-zero
        /// handle is found, that object is sent "PrintDatasheet"; otherwise nothing is printed.
        /// </summary>
        private void PrintCommand_Exectued(Object arg)
        {
            var sharedParams = _formContainer.Resolve<CxvSharedParameters>();
            long hViewable = 0;
            if (sharedParams != null)
            {
                CxvParameter mainParam = sharedParams.Parameters.Find("main");
                if (mainParam != null && mainParam.Value != null)
                {
                    CxvActionResult returnViewable = _formContainer.Resolve<CxsDataProvider>().InvokeAction(mainParam.Value.ToString(), "GetViewable");
                    if (returnViewable.Succeeded)
                        hViewable = (long)returnViewable.Result;
                }
                else
                {
                    mainParam = sharedParams.Parameters.Find("handle");
                    if (mainParam != null && mainParam.Value != null)
                    {
                        hViewable = (mainParam.Value as long?).GetValueOrDefault();
                    }
                }

                if (hViewable != 0)
                    UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(hViewable).SendMessage(null, "PrintDatasheet");
            }
        }
        #endregion
        #region PrintSnapshotCommand
        public ICommand PrintSnapshotCommand
        {
            get
            {
                if (_printSnapshotCommand == null)
                {
                    _printSnapshotCommand = new DelegateCommand<Object>(PrintSnapshotCommand_Exectued);
                }
                return _printSnapshotCommand;
            }
        }
        /// <summary>
        /// Prints the whole host as a visual, titled with the header; exceptions are caught and
        /// ignored as in plot printing.
        /// </summary>
        private void PrintSnapshotCommand_Exectued(Object arg)
        {
            if (this.Content != null)
            {
                System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
                IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
                try
                {
                    appSession.SetupPrinter(printDlg);
                    printDlg.PrintVisual(this, Header);
                }
                catch (System.Exception)
                {
                }
            }
        }
        #endregion
        #region IRibbonEmbeddable & properites for it.
        /// <summary>
        /// Gets or sets the name of the ribbon tab to which this shell screen will
        /// assign the ribbon groups it provides via
        /// <see cref="RibbonGroups"/>.
        /// </summary>
        public string TargetEmbeddedRibbonTab { get; private set; }

        /// <summary>
        /// Explicit interface members expose the target tab and the ribbon group list to the shell.
        /// </summary>
        string IRibbonEmbeddable.TargetRibbonTab
        {
            get { return TargetEmbeddedRibbonTab; }
        }

        IEnumerable<RibbonGroup> IRibbonEmbeddable.RibbonGroups
        {
            get { return _embeddedRibbonGroups; }
        }

        /// <summary>
        /// Remembers the handle to pass to plot widgets
        /// </summary>
        public IHysysViewable NodeHysysViewable
        {
            // Dependency property, so it can be bound one-way to the content's view model in
            // CreateScreen.
            get { return (IHysysViewable)GetValue(NodeHysysViewableProperty); }
            set { SetValue(NodeHysysViewableProperty, value); }
        }

        /// <summary>
        /// Remembers the handle to pass to plot widgets
        /// </summary>
        public static readonly DependencyProperty NodeHysysViewableProperty =
            DependencyProperty.Register("NodeHysysViewable", typeof(IHysysViewable), typeof(HysysFormContentHost),
            new FrameworkPropertyMetadata(null, OnViewableChanged));

        /// <summary>
        /// Our iListen to the binding to know where to get the handle
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnViewableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Command availability depends on the viewable, so WPF is asked to re-query every
            // command. A non-null viewable also refreshes the cached name used for header renames
            // and Matches.
            CommandManager.InvalidateRequerySuggested();
            if(e.NewValue != null)
                (d as HysysFormContentHost)._viewableName = (e.NewValue as IHysysViewable).GetTextValue("Name");
        }

        #endregion

        #region Contextual Ribbons

        /// <summary>
        /// Created with a CanExecute check that depends on the bound viewable.
        /// </summary>
        public ICommand ViewableCommand
        {
            get
            {
                if (_viewableCommand == null)
                {
                    _viewableCommand = new DelegateCommand<Object>(ViewableCommand_Executed, ViewableCommand_CanExecute);
                }
                return _viewableCommand;
            }
        }

        /// <summary>
        /// A string argument is sent as it is; for a string array only the first element is sent.
        /// Nothing happens when no viewable is bound.
        /// </summary>
        private void ViewableCommand_Executed(Object arg)
        {
            if(NodeHysysViewable != null)
            {
                if (arg.GetType() == typeof(String))
                {
                    SendViewableMessage(NodeHysysViewable, arg.ToString());
                }
                else if (arg.GetType() == typeof(String[]))
                {
                    var args = arg as String[];

                    if (args != null && args.Length > 0)
                    { 
                        SendViewableMessage(NodeHysysViewable, args[0]);
                    }
                }
            }
        }

        private static void SendViewableMessage(IHysysViewable hysysViewable, string messageString)
        {
            // "EditPage:Foo" is sent as target "EditPage" and message "Foo"; text after a second
            // colon is ignored, and text without a colon is sent with an empty target.
            var strings = messageString.Split(':');
            if (strings.Length > 1)
                hysysViewable.SendMessage(strings[0], strings[1]);
            else
                hysysViewable.SendMessage("", messageString);

        }

        /// <summary>
        /// For arrays of two or more elements, the second element names a real value that must be
        /// non-zero for the command to be enabled. The pair "EditPage" with "Count.300" is always
        /// enabled. All other arguments are enabled while a viewable is bound.
        /// </summary>
        private bool ViewableCommand_CanExecute(Object arg)
        {
            if (NodeHysysViewable == null)
                return false;

            if (arg.GetType() == typeof(String[]))
            {
                var args = arg as String[];

                if (args != null && args.Length > 1)
                {

                    if (args[0] == "EditPage" && args[1] == "Count.300")
                    {
                        return true;
                    }
                    else if (NodeHysysViewable.GetRealValue(args[1]) == 0)
                        return false;
                }
            }

            return true;
        }
        #endregion

        #region Workbook Ribbon
        /// <summary>
        /// The getter reads "Boolean.303" from the viewable on every call and caches it; without a
        /// viewable it returns true. The setter sends "WBToggleSubFS" only when the value differs
        /// from the cache, so it toggles rather than sets.
        /// </summary>
        public bool WorkbookShowSubflowsheet
        {
            get
            {
                if (NodeHysysViewable == null)
                    return true;
                _WorkbookShowSubflowsheet = (NodeHysysViewable.GetRealValue("Boolean.303") != 0);
                return _WorkbookShowSubflowsheet;
            }
            set 
            {
                if (value != _WorkbookShowSubflowsheet)
                {
                    if (NodeHysysViewable != null)
                        NodeHysysViewable.SendSyncMessage("", "WBToggleSubFS");
                    _WorkbookShowSubflowsheet = value;
                }
            }
        }
        #endregion

        #region Calibration Ribbon
        /// <summary>
        /// Set in AddCalibrationRibbon; IsNotCatCracker is its complement, so bindings can use
        /// either.
        /// </summary>
        public bool IsCatCracker { get; private set; }
        public bool IsNotCatCracker { get { return !IsCatCracker; } }

        public ICommand CalibrationReturn
        {
            get
            {
                if (_calibrationReturn == null)
                {
                    _calibrationReturn = new DelegateCommand<object>(CalibrationReturn_Executed);
                }
                return _calibrationReturn;
            }
        }


        /// <summary>
        /// The flowsheet key is built before closing, while the viewable is still bound. Closing
        /// runs OnClosing, which calls ReturnToSimulation; if that cancels the close, the flowsheet
        /// is not shown.
        /// </summary>
        private void CalibrationReturn_Executed(object arg)
        {
            NodeHysysViewable.ViewableHandle();
            string key = "Flowsheet " + NodeHysysViewable.GetTextValue("Name");
            var hysysShellWindow = UnityContainer.Resolve<IShellApplication>().ActiveWindow as HysysShell.HysysShellWindow;
            var arg2 = new System.ComponentModel.CancelEventArgs();
            hysysShellWindow.CloseScreen(this, arg2);
            if (arg2.Cancel)
                return;
            hysysShellWindow.DisplayFlowsheet(key, false, ShowScreenReuseOptions.Default);
        }

        /// <summary>
        /// Refuses when ":Boolean.516" is zero. Otherwise the session is switched to the
        /// calibration flowsheet, "ReturnToSimulation" is sent synchronously, and the previously
        /// active flowsheet is restored if it was non-zero and has changed. ToWPFActivate and
        /// ToWPFReady bracket the whole exchange.
        /// </summary>
        public bool ReturnToSimulation()
        {
            if (NodeHysysViewable.GetRealValue(":Boolean.516") == 0)
            {
                return false;
            }

            long viewableHandleToReturn = NodeHysysViewable.ViewableHandle();
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            appSession.ToWPFActivate();
            long activeFlowsheet = appSession.CurrentFlowsheetObject();
            if (viewableHandleToReturn != activeFlowsheet)
            {
                appSession.FlowsheetSetEnvironment(viewableHandleToReturn);
            }
            var result = NodeHysysViewable.SendSyncMessage(null, "ReturnToSimulation");
            if (activeFlowsheet != 0 && activeFlowsheet != appSession.CurrentFlowsheetObject())
            {
                appSession.FlowsheetSetEnvironment(activeFlowsheet);
            }
            appSession.ToWPFReady();
            return result;
        }
        
        public ICommand CalibrationPushData
        {
            get
            {
                if (_calibrationPush == null)
                {
                    _calibrationPush = new DelegateCommand<object>(CalibrationPushData_Executed);
                }
                return _calibrationPush;
            }
        }

        /// <summary>
        /// Switches to the calibration flowsheet if needed and asks the session to copy data to the
        /// simulation. The flowsheet is shown only when that call reports success; the previous
        /// flowsheet is not restored here.
        /// </summary>
        private void CalibrationPushData_Executed(object arg)
        {
            long viewableHandleToReturn = NodeHysysViewable.ViewableHandle();
            string key = "Flowsheet " + NodeHysysViewable.GetTextValue("Name");
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            appSession.ToWPFActivate();
            if (viewableHandleToReturn != appSession.CurrentFlowsheetObject())
            {
                appSession.FlowsheetSetEnvironment(viewableHandleToReturn);
            }
            var result = appSession.SendMsgToSession("Document.0/FlowSht.301:CopyDataToSimulation");
            appSession.ToWPFReady();
            if (result)
            {
                (UnityContainer.Resolve<IShellApplication>().ActiveWindow as HysysShell.HysysShellWindow).DisplayFlowsheet(key, false, ShowScreenReuseOptions.Default);
            }
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Used by OnUpdateDisplayEvent to tell bindings to re-read WorkbookShowSubflowsheet.
        /// </summary>
        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion

        #region Undo/Redo
        /// <summary>
        /// Undoes on the list kept for the bound object's handle; without a bound object the
        /// command is left unhandled.
        /// </summary>
        public void Undo_Executed(object sender, ExecutedRoutedEventArgs arg)
        {
            if (NodeHysysViewable == null)
                return;

            UndoList.Undo(NodeHysysViewable.ViewableHandle());
            arg.Handled = true;
        }
	    /// <summary>
	    /// Without a bound object the query is left unhandled, so other handlers decide whether
	    /// undo is available.
	    /// </summary>
	    public void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
        {
            if (NodeHysysViewable == null)
                return;

            arg.CanExecute = UndoList.CanUndo(NodeHysysViewable.ViewableHandle());
            arg.Handled = true;
        }
        #endregion
        /// <summary>
        /// Resolved on every read from the current active shell window, so it follows whichever
        /// window is active.
        /// </summary>
        public ICommand CloseAllForms
        {
            get {
                var hysysShellWindow = UnityContainer.Resolve<IShellApplication>().ActiveWindow as HysysShell.HysysShellWindow;
                return hysysShellWindow.CloseAllForms;
            }
        }

        #region CopyWithLabelsCommand
        private DelegateCommand<Object> _copyWithLabelsCommand;
        public ICommand CopyWithLabelsCommand
        {
            get
            {
                if (_copyWithLabelsCommand == null)
                {
                    _copyWithLabelsCommand = new DelegateCommand<Object>(CopyWithLabelsCommand_Exectued);
                }
                return _copyWithLabelsCommand;
            }
        }

        /// <summary>
        /// Sends Ctrl+C as keystrokes, so the copy acts on whichever control currently has keyboard
        /// focus.
        /// </summary>
        private void CopyWithLabelsCommand_Exectued(Object arg)
        {
            System.Windows.Forms.SendKeys.SendWait("^C");
        }
        #endregion
		
		/// <summary>
        /// Implements IDisposable Interface
        /// </summary>
        public void Dispose()
        {
            // Dispose only clears the container reference; the form's child container is disposed
            // in OnClosed.
            Dispose(true);
        }

        /// <summary>
        /// Provides the implementation for explicit and implicity - Dispose() 
        /// calls. 
        /// </summary>
        /// <param name="disposing">Informs the method whether or not it is being called from 
        /// Dispose()</param>
        /// <remarks>
        /// Prefer to use explicit Dispose() calls due to the involvement of 
        /// the garbage collector with finalizers.
        /// </remarks>
        protected void Dispose(bool disposing)
        {
            // The container reference is cleared only on explicit disposal, not when called from
            // the finalizer.
            if (disposing)
            {
                UnityContainer = null;
            }
        }

        /// <summary>
        /// Provides a destructor for implicity dispose calls when garbage collection takes ownership
        /// of the managed memory.
        /// </summary>
        /// <remarks>Is only called when the user program does not make an explicit call to 
        /// the Dispose() method.
        ///</remarks>
        ~HysysFormContentHost()
        {
            // The finalizer passes false, so nothing is released there.
            Dispose(false);
        }


        /// <summary>
        /// Returns the viewable of the content's ODF view model when it has one. Otherwise it falls
        /// back to the "handle" parameter, or to "main" resolved through GetViewable. Content that
        /// is not an MMViewModelContainer gives null.
        /// </summary>
        public IHysysViewable Viewable
        {
            get
            {
                if (this.Content == null)
                    return null;

                if (!(this.Content is BelneLia.LanroVex.MMControls.MMViewModelContainer))
                {
                    return null;
                }

                var viewmodel = ((Content as BelneLia.LanroVex.MMControls.MMViewModelContainer).ViewModel as HysysODFFormViews_ViewModel);

                if (viewmodel != null && viewmodel.NodeHysysViewable != null)
                {
                    return viewmodel.NodeHysysViewable;
                }
                else // try two old methods...
                {
                    var vcfactory = UnityContainer.Resolve<IHysysViewableCreator>();
                    var sharedParams = _formContainer.Resolve<CxvSharedParameters>();
                    CxvParameter paramId = sharedParams.Parameters.Find("handle");
                    // A handle that is not a boxed long becomes 0 and is still passed to
                    // GetViewableFromHandle.
                    if (paramId != null)
                        return vcfactory.GetViewableFromHandle(paramId.Value as long? ?? 0L);

                    CxvParameter guidObj = sharedParams.Parameters.Find("main");
                    if (guidObj != null)
                    {
                        var provider = UnityContainer.Resolve<CxsDataProvider>();
                        // Unlike InitializeFormContent, this uses the data provider from the
                        // shell's container rather than the form's own.
                        CxvActionResult returnViewable = provider.InvokeAction(guidObj.Value.ToString(), "GetViewable");
                        long handle = 0;
                        if (returnViewable.Succeeded)
                            handle = (long)returnViewable.Result;
                        if (handle != 0)
                            return vcfactory.GetViewableFromHandle(handle);
                    }
                }
                return null;
            }
        }
    }
}
