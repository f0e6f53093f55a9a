/*
 * Hosts an ActiveX diagram control in a WPF document screen for one flowsheet, and exposes the
 * ribbon commands, label, font, zoom and multi-PFD state that bind to it. InitializeScreen
 * resolves the flowsheet handle and header through DoInitialization. The Loaded handler creates
 * the control, hands its client window to the app session and asks the flowsheet to build its
 * view; Unloaded and OnClosing tear control and host down again. Commands are built lazily from
 * moniker strings and return null until the handle is known. Event-aggregator notifications
 * refresh command state, header, border and zoom.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml;
using RensaVexUnmanagedWrapper;
using BelneLia.LanroVex.MMControls;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.HysysApplication;
using AxHysysPfdCtrlLib;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Unity;
using BelneLia.Engineering.FlowsheetOverlay;
using BelneLia.Visualisation.CommonShell;
using HysysShell;
using Microsoft.Practices.Composite.Events;

namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    /// <summary> 
    ///     Interaction logic for HysysPfdControl
    /// </summary> 
    public partial class HysysPfdControl : BelneLia.RensaVex.Infrastructure.HysysScreenControl, IRibbonEmbeddable, IHysysViewablePresenter, IDisposable, INotifyPropertyChanged, IHysysPFDScreen
    {
        /// <summary>
        /// Win32 message send used by Reset to post a window message to the control's client
        /// window; the message number is passed through unchanged.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd,int Msg,IntPtr wParam,IntPtr lParam);

        /// <summary>
        /// Win32 focus call; Reset uses it to hand keyboard focus to the control's client window
        /// right after posting the message above.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetFocus(IntPtr hWnd);

        #region Fields

        /// <summary>
        /// Container passed to InitializeScreen; every session, event, help and viewable lookup in
        /// this class resolves through it, so nothing here works before InitializeScreen has run.
        /// </summary>
        private IUnityContainer _formContainer;
        /// <summary>
        /// The ActiveX diagram control. DoInitialization creates it, and unload, close and a
        /// color-mode change dispose it and set it to null, which is why most handlers test it for
        /// null first.
        /// </summary>
        private AxHysysPfdCtrlLib.AxHysysPfdCtrl _pfdCtrl;
        /// <summary>
        /// Transparent overlay created in InitializeScreen before DoInitialization, which points it
        /// at the WinForms host; its window handle is handed to the control before each drop test.
        /// </summary>
        public FlowSheetTransparentOverlay overlay_container;
        /// <summary>
        /// Flowsheet type text read from the flowsheet's FlowsheetType variable; it selects the
        /// border color, the contextual ribbons, the header form and several CanExecute results.
        /// </summary>
        private string _myType;
        private bool _initalizedNotLoaded;
        /// <summary>
        /// True while Loaded or OnConfigurationChanged is wiring the control to the session;
        /// ActiveFormChanged notifications skip their UI refresh and zoom sync while it is set.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Zoom to restore after the control is rebuilt or reopened; 0 means nothing is pending,
        /// and the field goes back to 0 as soon as the restore is queued or applied.
        /// </summary>
        private double _lastZoom;
        /// <summary>
        /// True when the session's current flowsheet reports the type "Hydraulics"; it is copied
        /// into the two combine-into-subflowsheet commands when they are created.
        /// </summary>
        private bool _ishydraulics;
        /// <summary>
        /// True when this flowsheet is the session's current flowsheet object; it adds the
        /// solver-active suffix to headers and chooses a blue over a light gray border.
        /// </summary>
        private bool _isactive;
        /// <summary>
        /// Header computed at initialization; OnUpdateDisplay puts it back whenever the flowsheet
        /// has one PFD or none.
        /// </summary>
        private string _defaultHeader;
        /// <summary>
        /// Handle of the flowsheet object, 0 until DoInitialization finds it by name; nearly every
        /// lazy command and font method does nothing or returns null while it is 0.
        /// </summary>
        private long _myInstance;
        /// <summary>
        /// ClassicColor setting seen last; OnConfigurationChanged compares the new setting with it
        /// to decide whether the control must be rebuilt.
        /// </summary>
        private bool _isClassic;
        private string _flowsheetPath;
        private SubscriptionToken _updateHeaderSubscriptionToken;
        private SubscriptionToken _objectDyingSubscriptionToken;
        private WindowsFormsHost _host;
        /// <summary>
        /// Set on the first successful handle lookup and cleared after DoInitialization raises
        /// PropertyChanged for the lazy properties, so that burst happens once per screen.
        /// </summary>
        private bool _fireEvents;
        /// <summary>
        /// Ancestor border whose drag events are currently hooked; SetupDragHandlers swaps it when
        /// the visual parent changes.
        /// </summary>
        private Border containingBorder;
        /// <summary>
        /// Whether CreatePFDandView has been sent for the current control; every disposal of the
        /// control clears it so a rebuilt control gets its view again.
        /// </summary>
        private bool _sentCreate;
        private TabControl _tabPane;
        /// <summary>
        /// Object value carried by the drag in progress, read in DragEnter; null means no
        /// flowsheet-object drag is active and the drag handlers let the event pass.
        /// </summary>
        private string _objectDrag;
        private HysysBooleanVariable _breakConnection;
        private HysysBooleanVariable _swapConnection;
        private HysysBooleanVariable _dragMode;
        private HysysMessageCommand _addOperationCommand;
        private HysysMessageCommand _addStreamCommand;
        private HysysBooleanVariable _addPSVMode;
        private HysysBooleanVariable _addRuptureDiskMode;
        private HysysBooleanVariable _autoAttachMode;
        private HysysBooleanVariable _attachMode;
        private HysysBooleanVariable _sizeMode;
        private HysysBooleanVariable _zoomMode;
        private HysysBooleanVariable _textMode;
        private HysysMessageCommand _selectMode;
        private HysysMessageCommand _autoPositionSelected;
        private HysysMessageCommand _autoPositionAll;
        private DelegateCommand<string> _additionalCommand;
        private HysysMessageCommand _showHiddenObjects;
        private HysysMessageCommand _hideObjects;
        private DelegateCommand<object> _hideObjectsEnabled;
        private HysysSessionMessageCommand _findObject;
        private HysysRealVariable _whichLabelType;
        private HysysTextVariable _variableLabel1;
        private HysysTextVariable _variableLabel2;
        private string _varSetTemperatureLabel;
        private string _varSetPressureLabel;
        private HysysMessageCommand _selectStreamLabel;
        private HysysMessageCommand _combineintoSubflowsheet;
        private HysysMessageCommand _moveToOwner;
        private HysysMessageCommand _addWorkbookTable;
        private HysysMessageCommand _showTable;
        private HysysMessageCommand _hideTable;
        private HysysMessageCommand _flipY;
        private HysysMessageCommand _flipX;
        private HysysMessageCommand _rotate90;
        private HysysMessageCommand _rotate180;
        private HysysMessageCommand _rotate270;
        private HysysMessageCommand _restoreUnitOp;
        private HysysMessageCommand _ignoreUnitOp;
        private DelegateCommand<object> _printCommand;
        private DelegateCommand<object> _printSnapshotCommand;
        /// <summary>
        /// Pending one-shot timer for a snapshot print; while it is non-null further snapshot
        /// requests are ignored.
        /// </summary>
        private DispatcherTimer _sanpshotTimer;
        private DelegateCommand<object> _showColumnRunnerCommand;
        private HysysSessionMessageCommand _showParentFlowsheet;
        private DelegateCommand<object> _enterSubFlowsheet;
        private HysysSessionMessageCommand _recycleWizard;
        private HysysSessionMessageCommand _runColumnCommand;
        private HysysSessionMessageCommand _resetColumnCommand;
        public HysysIntegerVariable _colorScheme;
        private DelegateCommand<object> _configureColorScheme;
        private DelegateCommand<object> _moreFlowsheetCommands;
        private HysysMessageCommand _showPipeEditorCommand;
        private HysysMessageCommand _showHydraulicsSetupCommand;
        private HysysMessageCommand _showHydraulicsSSConstraintsCommand;
        private HysysMessageCommand _showSRUPerformanceCommand;
        private HysysMessageCommand _addSRUThermalCommand;
        private HysysMessageCommand _addSRUTwoChamberThermalCommand;
        private HysysMessageCommand _addSRUCatalyticCommand;
        private HysysMessageCommand _addSRUTailGasTreatingCommand;
        private HysysStringParamMessageCommand _viewBloRunnerTab;
        private HysysMessageCommand _startBloAnalysisRun;
        private HysysMessageCommand _stopBloAnalysisRun;
        /// <summary>
        /// Dialog shown by ExecuteMoreFlowsheetCommands while it is open; running one of its
        /// commands closes it first, and the field is cleared once the modal call returns.
        /// </summary>
        private Window additionalOptionsDilaog;
        private DelegateCommand<object> _toggleEOMode;
        private DelegateCommand<object> _setupAndReportEO;
        private DelegateCommand<object> _controlPanelEO;
        private HysysMessageCommand _combineIntoEOSubflowsheet;
        private DelegateCommand<object> _showRefiningConfigWizard;
        private DelegateCommand<object> _refiningCalibration;
        private DelegateCommand<object> _showRefiningCalibrationFactors;
        private DelegateCommand<object> _CreateASWReactorWorkbook;
        private DelegateCommand<object> _showRefiningResults;
        /// <summary>
        /// PFD names parsed from the raw text kept in _pfdoptionvalue; PFDS re-parses only when
        /// that raw text changes, and DeletePFD_CanExecute reads the cached count.
        /// </summary>
        private Collection<string> _pfdoptions;
        private string _pfdoptionvalue;
        private DelegateCommand<string> _deletePFD;
        /// <summary>
        /// Set when an ObjectDeleteEvent names this flowsheet; close and unload then skip asking
        /// the control for its zoom.
        /// </summary>
        private bool _objectDeleted;
        private HysysBooleanVariable _displayLegend;
        /// <summary>
        /// Guards Zoom assignments that copy the control's own zoom, so OnZoomChanged does not send
        /// those values back to the control.
        /// </summary>
        private bool _settingZoom;
        private HysysMessageCommand _pasteFromFileCommand;
        private DelegateCommand<object> _copySpecialCommand;
        private HysysMessageCommand _copyToFileCommand;
        private DelegateCommand<object> _editText;
        /// <summary>
        /// Set while UpdateFontColor assigns FontColorValue; UpdateTextColor does nothing while it
        /// is set, so a color read from the engine is not written back.
        /// </summary>
        private bool _settingColor;
        private DelegateCommand<object> _copyWithLabelsCommand;

        /// <summary>
        /// Font sizes offered in the size list: steps of 1 from 3 to 20, then 2 up to 40, 4 up to
        /// 80 and 8 up to 144, 46 entries in all; UpdateFontSize maps a list index back into this
        /// sequence.
        /// </summary>
        private static readonly double[] CommonSizes = new double[] { 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 22, 24, 26, 28, 30, 32, 34, 36, 38, 40, 44, 48, 52, 56, 60, 64, 68, 72, 76, 80, 88, 96, 104, 112, 120, 128, 136, 144 };

        #endregion

        #region Properties

        /// <summary>
        /// Display path of the flowsheet; UpdateHeader sets it to "Flowsheet " plus the tag, and
        /// the handle lookups strip that prefix before asking the session by name.
        /// </summary>
        internal string flowsheetPath
        {
            get { return _flowsheetPath; }
            private set
            {
                // Only a changed value is stored and copied into a HysysPfdScreenSubject, keeping
                // the screen subject's path in step with the header logic.
                if (_flowsheetPath != value)
                {
                    _flowsheetPath = value;
                    if (ScreenSubject is HysysPfdScreenSubject)
                    {
                        ((HysysPfdScreenSubject)(ScreenSubject)).FlowsheetPath = value;
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Factory that resolves a new control from the container, so its dependencies come from
        /// there, then initializes it with the subject and saved state before returning it.
        /// </summary>
        public static HysysPfdControl CreateScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState)
        {
            var result = container.Resolve<HysysPfdControl>();
            result.InitializeScreen(container, screenSubject, screenState);
            return result;
        }

        /// <summary> 
        /// Executes when Screen is going to be close. Usually when user click the 'x' button on a docuemnt tab 
        ///    and the flowsheet will be about to be closed 
        /// </summary> 
        /// <param name="args"></param> 
        protected override void OnClosing(CancelEventArgs args)
        {
            base.OnClosing(args);

            // Saves the zoom for a later reopen; when the flowsheet object is already deleted the
            // control is not queried and the previous value stays.
            if (_pfdCtrl != null && !_objectDeleted)
            {
                _lastZoom = _pfdCtrl.CurrentZoom();

            }
          
            // Drops the three subscriptions made in the Loaded handler; the header and delete
            // subscriptions made in DoInitialization stay until OnClosed.
            _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateUIEvent>().Unsubscribe(OnUpdateUI);
            _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplay);
            _formContainer.Resolve<IEventAggregator>().GetEvent<ConfigurationChangedEvent>().Unsubscribe(OnConfigurationChanged);


            // Releases the ActiveX control and its WinForms host; clearing _sentCreate makes the
            // next load send CreatePFDandView again. Unloaded runs the same teardown, and the null
            // checks make the second pass do nothing.
            if (_pfdCtrl != null)
            {
                _pfdCtrl.OnObjectCommand -= pfdCtrl_OnObjectCommand;
                _pfdCtrl.Dispose();
                _pfdCtrl = null;
                _sentCreate = false;
            }
            if (_host != null)
            {
                panel.Children.Remove(_host);
                _host.Dispose();
                _host = null;
            }
        }

        protected override void OnClosed(EventArgs args)
        {
            // Removes the subscriptions DoInitialization made by token; nulling the tokens lets a
            // later DoInitialization subscribe again instead of skipping.
            if (_updateHeaderSubscriptionToken != null)
            {
                _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(_updateHeaderSubscriptionToken);
                _updateHeaderSubscriptionToken = null;
            }
            if (_objectDyingSubscriptionToken != null)
            {
                _formContainer.Resolve<IEventAggregator>().GetEvent<ObjectDeleteEvent>().Unsubscribe(_objectDyingSubscriptionToken);
                _objectDyingSubscriptionToken = null;
            }
            base.OnClosed(args);

            // The overlay is disposed after the base close handling, once nothing else in this
            // screen refers to it.
            if (overlay_container != null)
            {
              overlay_container.Dispose();
            }
        }

        /// <summary>
        /// Re-parents the overlay to the window that now holds this control; does nothing when no
        /// overlay exists.
        /// </summary>
        public void OnViewChanged()
        {
            if (overlay_container != null)
                overlay_container.UpdateParentWindow(Window.GetWindow(this));
        }

        /// <summary>
        /// Turns the path into a bare name and asks the session for the handle; "Flowsheet Sub1"
        /// becomes "Sub1", while a path without that prefix is passed as it is.
        /// </summary>
        private long GetFlowSheetHandle()
        {
            string flowSheetName = flowsheetPath;
            string str = "Flowsheet ";
            if (flowsheetPath.StartsWith(str))
                flowSheetName = flowSheetName.Substring(str.Length);

            return _formContainer.Resolve<IHysysAppSession>().FlowsheetObjectByName(flowSheetName);
        }

        /// <summary>
        /// Viewable for the handle found by name; unlike FlowsheetViewable this repeats the name
        /// lookup instead of using _myInstance.
        /// </summary>
        private IHysysViewable GetFlowSheetViewable()
        {
            long fsHandle = GetFlowSheetHandle();
            return UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(fsHandle);
        }

        /// <summary>
        /// Reads type, active state and header, then, when visible or forced, builds a fresh host
        /// and ActiveX control, picks the border color and contextual ribbons and, on the first
        /// run, raises PropertyChanged for the lazy commands. It returns false without building a
        /// control when the screen is hidden and force is false; Loaded calls it again later, while
        /// lost-window recovery and the color-mode change pass true.
        /// </summary>
        private bool DoInitialization(bool force)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            // Looks at the session's current flowsheet, not at this one, and stores whether its
            // type text is "Hydraulics".
            _ishydraulics = (appSession.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType") == "Hydraulics");

            // Same prefix stripping as GetFlowSheetHandle; the bare name is used for the one-time
            // handle lookup below.
            string flowSheetName = flowsheetPath;
            string str = "Flowsheet ";
            if (flowsheetPath.StartsWith(str))
                flowSheetName = flowSheetName.Substring(str.Length);

            // Active means the session's current flowsheet object is this one; the flag feeds the
            // header suffix and border color here and in OnUpdateDisplay.
            long fsHandle = GetFlowSheetHandle();
            if (appSession.CurrentFlowsheetObject() == fsHandle)
                _isactive = true;
            else
                _isactive = false;

            // Each token is created at most once per screen and only OnClosed removes it, so
            // repeated initialization after unloads does not stack handlers.
            if (_updateHeaderSubscriptionToken == null)
                _updateHeaderSubscriptionToken = _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateHeader);
            if (_objectDyingSubscriptionToken == null)
                _objectDyingSubscriptionToken = _formContainer.Resolve<IEventAggregator>().GetEvent<ObjectDeleteEvent>().Subscribe(OnObjectDelete);

            // The type is read from this flowsheet's own FlowsheetType variable through its
            // handle.
            var fst = new HysysTextVariable(_formContainer, fsHandle, "FlowsheetType");
            _myType = fst.Value as string;
            // Classic mode is on only when the ClassicColor setting equals exactly 1.0.
            _isClassic = appSession.GetConfigData("ClassicColor") == 1.0;

            HysysShell.HysysShellWindow win = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
            bool dyn = (_myType == "DynamicFlowsheet");
            // Dynamic flowsheets collapse the shell's dynamics tab; every other type shows it, so
            // the tab follows whichever PFD was initialized last.
            if (win != null && dyn)
            {
                win.DynamicsTabVisible = Visibility.Collapsed;
            }
            else if (win != null)
            {
                win.DynamicsTabVisible = Visibility.Visible;
            }

            // The handle lookup happens once per screen; a found flowsheet is told about the new
            // form with IncrementWPFForm, and _fireEvents schedules the PropertyChanged burst
            // further down.
            if (_myInstance == 0)
            {
                _myInstance = appSession.FlowsheetObjectByName(flowSheetName);
                if (_myInstance != 0)
                {
                    IHysysViewable vw = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                    vw.SendMessage(null, "IncrementWPFForm");
                }
                _fireEvents = true;
            }

            // UpdateHeader sets Header and flowsheetPath and returns the tag; an empty tag, as
            // when the handle is still 0, leaves the path itself as the header.
            var shortname = UpdateHeader();
            if (string.IsNullOrEmpty(shortname))
                Header = flowsheetPath;

            _defaultHeader = Header;

            // Everything above runs even for a hidden screen, so the header and subscriptions
            // exist before the control does.
            if (!IsVisible && !force)
            {
                return false;
            }

            // Drops the previous host, if any, so the panel holds only the host built here; Loaded
            // and OnConfigurationChanged expect the host to be child 0.
            if (panel.Children.Count > 0)
            {
                panel.Children.RemoveAt(0);
            }

            panel.Background = System.Windows.Media.Brushes.White;

            // The ActiveX control is a WinForms control, so it sits in a WindowsFormsHost inside
            // the WPF panel, and the overlay is pointed at that same host.
            _host = new WindowsFormsHost();
            _pfdCtrl = new AxHysysPfdCtrlLib.AxHysysPfdCtrl();
            _host.Child = _pfdCtrl;
            panel.Children.Add(_host);

            overlay_container.Flowsheet = _host;


            // The control reports ActiveFormChanged and MouseActivate through this event; every
            // disposal path removes the handler before disposing.
            _pfdCtrl.OnObjectCommand += pfdCtrl_OnObjectCommand;

            // Border precedence: equipment analysis is light coral, dynamic is green, outside
            // dynamic mode the flowsheet is blue when active and light gray otherwise, then
            // blowdown green, main flowsheet blue, anything else light gray. So a blowdown
            // flowsheet outside dynamic mode takes the blue or gray branch, not green.
            if (InEquipmentAnalysis)
            {
                border.BorderBrush = System.Windows.Media.Brushes.LightCoral;
                RequiredContextualTabs.Add("CTGSafetyABE");
            }
            else if (dyn)
                border.BorderBrush = System.Windows.Media.Brushes.Green;
            else if (CanRunColumn)
            {
                if (_isactive)
                    border.BorderBrush = System.Windows.Media.Brushes.Blue;
                else
                    border.BorderBrush = System.Windows.Media.Brushes.LightGray;
            }
            else if (_myType == "BlowdownFlowsheet")
            {
                border.BorderBrush = System.Windows.Media.Brushes.Green;
            }
            else if (shortname == appSession.GetSpecTextValueFromSession("Document.0/Flowsht.1:Name"))
                border.BorderBrush = System.Windows.Media.Brushes.Blue;
            else
                border.BorderBrush = System.Windows.Media.Brushes.LightGray;


            // An active column flowsheet outside equipment analysis gets the column-internals
            // contextual ribbon when a column analysis presenter is registered and accepts; other
            // types pick the hydraulics, EO, refining, SRU or blowdown ribbon.
            if (CanExecuteShowColumnRunner(null) && _isactive)
            {
                    if (!InEquipmentAnalysis)
                {
                    var vw = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(fsHandle);
                    vw.GetAttachedObject("MyOwner", false);
                    // TryResolve gives null when no presenter is registered, and the null check
                    // then skips the column ribbon.
                    IColumnAnalysisPresenter columnAnaPre = UnityContainer.TryResolve<IColumnAnalysisPresenter>();
                    if ((columnAnaPre != null) && (columnAnaPre.TryAttachColumnInternalsContextualRibbon(this, null)))
                        TargetEmbeddedRibbonTab = "HysysColumnDesign";
                }
            }
            else if (_myType == "Hydraulics")
            {
                ContextualRibbons.Add(ribbonHydraulics);
            }
            else if (_myType == "EOFlowsheet")
            {
                var win2 = UnityContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;

                ContextualRibbons.Add(ribbonEOOld);
                foreach (RibbonTabItem tab in win2.Ribbon.Tabs)
                {
                    var N = tab.Header;
                }
            }
            else if (_myType == "FCC" || _myType == "Hydrocracker"
                || _myType == "Resid Hydroprocessor" || _myType == "Reformer")
            {
                // The four refining types set IsRefining and title the refining tab and group with
                // the type text; a "Reformer" flowsheet gets a tab headed "Reformer".
                IsRefining = true;

                ContextualRibbons.Add(ribbonRefining);
                tabRefining.Header = _myType;
                groupRefining.Caption = string.Format(BelneLia.RensaVex.Localization.Properties.Resources.RefiningGroupSimulation, _myType);
            }
            else if (_myType == "SRUSubFlowsheet")
            {
                ContextualRibbons.Add(ribbonSRU);
            }
            else if (!dyn && _myType == "BlowdownFlowsheet")
            {
                ContextualRibbons.Add(ribbonBLO);
            }

            // The lazy getters returned null while the handle was 0, so bindings read before now
            // hold null; raising PropertyChanged for each property whose backing field is still
            // null makes them read again now that the handle is known.
            if (_fireEvents)
            {
                _fireEvents = false;
                if (_addOperationCommand == null)
                    FirePropertyChangedEvent("AddOperationCommand");
                if (_addStreamCommand == null)
                    FirePropertyChangedEvent("AddStreamCommand");
                if (_colorScheme == null)
                    FirePropertyChangedEvent("ColorScheme");
                if (_configureColorScheme == null)
                    FirePropertyChangedEvent("ConfigureColorScheme");
                if (_moreFlowsheetCommands == null)
                    FirePropertyChangedEvent("MoreFlowsheetCommands");
                if (_showPipeEditorCommand == null)
                    FirePropertyChangedEvent("ShowPipeEditorCommand");
                if (_showHydraulicsSetupCommand == null)
                    FirePropertyChangedEvent("ShowHydraulicsSetupCommand");
                if (_showHydraulicsSSConstraintsCommand == null)
                    FirePropertyChangedEvent("ShowHydraulicsSSConstraintsCommand");
                if (_showSRUPerformanceCommand == null)
                    FirePropertyChangedEvent("ShowSRUPerformanceCommand");
                if (_addSRUThermalCommand == null)
                    FirePropertyChangedEvent("AddSRUThermalCommand");
                if (_addSRUTwoChamberThermalCommand == null)
                    FirePropertyChangedEvent("AddSRUTwoChamberThermalCommand");
                if (_addSRUCatalyticCommand == null)
                    FirePropertyChangedEvent("AddSRUCatalyticCommand");
                if (_addSRUTailGasTreatingCommand == null)
                    FirePropertyChangedEvent("AddSRUTailGasTreatingCommand");
                if (_viewBloRunnerTab == null)
                    FirePropertyChangedEvent("ViewBloRunnerTabCommand");
                if (_startBloAnalysisRun == null)
                    FirePropertyChangedEvent("StartBloAnalysisRun");
                if (_stopBloAnalysisRun == null)
                    FirePropertyChangedEvent("StopBloAnalysisRun");
                if (_pasteFromFileCommand == null)
                    FirePropertyChangedEvent("PasteFromFileCommand");
                if (_copyToFileCommand == null)
                    FirePropertyChangedEvent("CopyToFileCommand");
                if (_breakConnection == null)
                    FirePropertyChangedEvent("BreakConnection");
                if (_swapConnection == null)
                    FirePropertyChangedEvent("SwapConnection");
                if (_autoAttachMode == null)
                    FirePropertyChangedEvent("AutoAttachMode");
                if (_attachMode == null)
                    FirePropertyChangedEvent("AttachMode");
                if (_addPSVMode == null)
                    FirePropertyChangedEvent("AddPSVMode");
                if (_addRuptureDiskMode == null)
                    FirePropertyChangedEvent("AddRuptureDiskMode");
                if (_sizeMode == null)
                    FirePropertyChangedEvent("SizeMode");
                if (_zoomMode == null)
                    FirePropertyChangedEvent("ZoomMode");
                if (_textMode == null)
                    FirePropertyChangedEvent("TextMode");
                if (_selectMode == null)
                    FirePropertyChangedEvent("SelectMode");
                if (_autoPositionSelected == null)
                    FirePropertyChangedEvent("AutoPositionSelected");
                if (_autoPositionAll == null)
                    FirePropertyChangedEvent("AutoPositionAll");
                if (_showHiddenObjects == null)
                    FirePropertyChangedEvent("ShowHiddenObjects");
                if (_hideObjects == null)
                    FirePropertyChangedEvent("HideObjects");

                // Changing the label mode or a label slot also changes the derived LabelIs
                // properties, so those are announced together with their source.
                if (_whichLabelType == null)
                {
                    FirePropertyChangedEvent("WhichLabelType");
                    FirePropertyChangedEvent("LabelIsID");
                }
                if (_variableLabel1 == null)
                {
                    FirePropertyChangedEvent("VariableLabel1");
                    FirePropertyChangedEvent("LabelIsTemperature");
                    FirePropertyChangedEvent("LabelIsPressure");
                }
                if (_variableLabel2 == null)
                {
                    FirePropertyChangedEvent("VariableLabel2");
                    FirePropertyChangedEvent("LabelIsTemperature");
                    FirePropertyChangedEvent("LabelIsPressure");
                }
                if (_selectStreamLabel == null)
                    FirePropertyChangedEvent("SelectStreamLabel");

                if (_combineintoSubflowsheet == null)
                    FirePropertyChangedEvent("CombineintoSubflowsheet");
                if (_combineIntoEOSubflowsheet == null)
                    FirePropertyChangedEvent("CombineIntoEOSubflowsheet");
                if (_moveToOwner == null)
                    FirePropertyChangedEvent("MoveToOwner");
                if (_addWorkbookTable == null)
                    FirePropertyChangedEvent("AddWorkbookTable");
                if (_showTable == null)
                    FirePropertyChangedEvent("ShowTable");
                if (_hideTable == null)
                    FirePropertyChangedEvent("HideTable");
                if (_flipY == null)
                    FirePropertyChangedEvent("FlipY");
                if (_flipX == null)
                    FirePropertyChangedEvent("FlipX");

                if (_rotate90 == null)
                    FirePropertyChangedEvent("Rotate90");
                if (_rotate180 == null)
                    FirePropertyChangedEvent("Rotate180");
                if (_rotate270 == null)
                    FirePropertyChangedEvent("Rotate270");

                if (_restoreUnitOp == null)
                    FirePropertyChangedEvent("RestoreUnitOp");
                if (_ignoreUnitOp == null)
                    FirePropertyChangedEvent("IgnoreUnitOp");

                if (_dragMode == null)
                    FirePropertyChangedEvent("DragMode");
                if (_displayLegend == null)
                    FirePropertyChangedEvent("DisplayLegend");

                // AddPFD and RenamePFD build a new command on every get, so they are announced
                // without a null check.
                FirePropertyChangedEvent("AddPFD");
                FirePropertyChangedEvent("RenamePFD");

                // Fills the font and color ribbon state from the current selection once the handle
                // is known.
                UpdateFontValues();
                UpdateFontColor();
            }

            _initalizedNotLoaded = true;

            // Each pass that builds a control requests the flowsheet contextual tab and targets
            // the Flowsheet ribbon tab.
            RequiredContextualTabs.Add("FlowsheetTabKey");
            TargetEmbeddedRibbonTab = "Flowsheet";

            return true;
        }

        /// <summary>
        /// True when an active document exists and its IsDynamicMode is not true; a null
        /// IsDynamicMode counts as not dynamic, and a missing application or document gives false.
        /// </summary>
        public bool CanRunColumn
        {
            get
            {
                IHysysApplication app = _formContainer.Resolve<IHysysApplication>();
                if (app != null && app.ActiveDocument != null)
                {
                    bool? d = app.ActiveDocument.IsDynamicMode;
                    return !(d.HasValue && d.Value);
                }
                return false;
            }
        }

        /// <summary>
        /// Read from the active document on every call, while the lazy commands capture it only
        /// when they are first created.
        /// </summary>
        public bool InEquipmentAnalysis
        {
            get
            {
                IHysysApplication app = _formContainer.Resolve<IHysysApplication>();
                return (app != null && app.ActiveDocument != null && app.ActiveDocument.InEquipmentAnalysis);
            }
        }

        public bool IsRefining { get; private set; }

        /// <summary>
        /// Viewable for the handle stored at initialization; with a handle of 0 the result depends
        /// on the viewable creator.
        /// </summary>
        public IHysysViewable FlowsheetViewable
        {
            get { return _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance); }
        }

        /// <summary>
        /// Order matters here: the path and container must be set before DoInitialization, and the
        /// overlay must exist because DoInitialization assigns its Flowsheet.
        /// </summary>
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubjectOpaque, ScreenState screenStateOpaque)
        {

            AllowFloating = false;
            AllowCloning = false;
            // The subject must be a HysysPfdScreenSubject, otherwise this cast throws; the field
            // is written directly so the setter's copy back into the subject is skipped.
            _flowsheetPath = ((HysysPfdScreenSubject)(screenSubjectOpaque)).FlowsheetPath;
            _formContainer = container;

            this.UnityContainer = container;
            overlay_container = new FlowSheetTransparentOverlay();

            // A saved screen state supplies the zoom that the Loaded handler restores once the
            // control exists.
            if (screenStateOpaque != null)
            {
              _lastZoom = screenStateOpaque.Zoom;
            }

            // May return false while the screen is not yet visible; the Loaded handler then
            // finishes the job.
            DoInitialization(false);

            ZoomToFitCommand = new DelegateCommand<Object>(ExecuteZoomToFit);

            // The font name and size lists are built once per screen, before UpdateFontValues or
            // UpdateFontSize look values up in them.
            CreateFontNameList();
            CreateFontSizeList();

            // Any zoom change raised during base initialization is kept from reaching the control,
            // which may not exist yet.
            _settingZoom = true;
            base.InitializeScreen(container, screenSubjectOpaque, screenStateOpaque);
            _settingZoom = false;
        }

        /// <summary>
        /// ShellHelpers can use this to find the screen for a flowsheet handle; it compares against
        /// the handle stored at initialization only.
        /// </summary>
        internal bool Matches(long handle)
        {
            return (_myInstance == handle);
        }

        /// <summary>
        /// Points the help manager at this diagram only while the PFD form is the active one inside
        /// the control; equipment analysis uses its own view and a fixed help id, otherwise the
        /// help id comes from the manager after its object, view name and view are set.
        /// </summary>
        private void SetPFDHelpContext()
        {
            if (_pfdActive)
            {
                
                var helpManager = _formContainer.Resolve<IHysysHelpManager>();
                helpManager.Reset();
                if (InEquipmentAnalysis)
                {
                    helpManager.View = "PSVEquipmentAnalysisEnvironment";
                    MMInContextGuidance.SetHelpId(this, 9800);
                }
                else
                {
                    helpManager.ObjectName = "pfdmgr";
                    helpManager.ViewName = "ExternalView";
                    helpManager.View = "PFD";
                    MMInContextGuidance.SetHelpId(this, helpManager.ID);
                }
            }
        }

        #region page registration

        /// <summary>
        /// Handles the control's object commands: ActiveFormChanged tracks which form inside the
        /// control is active, and MouseActivate brings this screen forward when the control is
        /// clicked.
        /// </summary>
        void pfdCtrl_OnObjectCommand(object sender, _DHysysPfdCtrlEvents_OnObjectCommandEvent e)
        {
            var command = e.command;
            var path = e.path;

            if (command == "ActiveFormChanged")
            {
                if (!_loading)
                {
                    // Deferred so the command requery and CopySpecialText refresh run after the
                    // control finishes its own activation; skipped while a load handshake is
                    // running.
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        CommandManager.InvalidateRequerySuggested();
                        if (_copySpecialCommand != null)
                            _copySpecialCommand.RaiseCanExecuteChanged();
                        FirePropertyChangedEvent("CopySpecialText");
                    }));
                }
                // Only the form reported as "PFD" counts as the diagram; it sets the help context
                // and copies the control's zoom into Zoom under _settingZoom, and any other form
                // clears _pfdActive.
                if (e.path == "PFD")
                {
                    _pfdActive = true;
                    if (!_loading)
                    {
                        SetPFDHelpContext();
                        _settingZoom = true;
                        Zoom = _pfdCtrl.CurrentZoom();
                        _settingZoom = false;
                    }
                }
                else
                    _pfdActive = false;
            }
            else if (command == "MouseActivate")
            {
                // Activates this screen when a click lands in it while another screen is active;
                // if the shell still reports another screen afterwards, keyboard focus is moved
                // here instead.
                var win = _formContainer.Resolve<IShellMainWindow>();
                if (win != null && win.ActiveDocumentScreen != this)
                {
                    win.ActivateScreen(this);
                    if (win.ActiveDocumentScreen != this)
                        this.Focus();
                }
            }
        }

        /// <summary>
        /// Same teardown as OnClosing: saves zoom unless the object is deleted, drops the Loaded
        /// subscriptions and disposes control and host, so the next Loaded rebuilds everything.
        /// </summary>
        void HysysPfdControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_pfdCtrl != null && !_objectDeleted)
            {
              _lastZoom = _pfdCtrl.CurrentZoom();
            }

            _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateUIEvent>().Unsubscribe(OnUpdateUI);
            _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(OnUpdateDisplay);
            _formContainer.Resolve<IEventAggregator>().GetEvent<ConfigurationChangedEvent>().Unsubscribe(OnConfigurationChanged);

            if (_pfdCtrl != null)
            {
                _pfdCtrl.OnObjectCommand -= pfdCtrl_OnObjectCommand;
                _pfdCtrl.Dispose();
                _pfdCtrl = null;
                _sentCreate = false;
            }
            if (_host != null)
            {
                panel.Children.Remove(_host);
                _host.Dispose();
                _host = null;
            }
        }

        /// <summary>
        /// Creates or recovers the control, connects its client window to the session, asks the
        /// flowsheet to create its view once, restores zoom after layout and subscribes to UI,
        /// display and configuration events.
        /// </summary>
        void HysysPfdControl_Loaded(object sender, RoutedEventArgs e)
        {
            // A hidden screen does nothing; a later Loaded while visible does the work.
            if (!IsVisible)
                return;

            // No control yet means initialization still has to build one; if DoInitialization
            // declines, the handler stops.
            if (_pfdCtrl == null)
            {
                if (!DoInitialization(false))
                {
                    return;
                }
                Dispatcher.BeginInvoke((Action)(() =>
                {
                }), DispatcherPriority.Loaded);
            }

            // A created control whose client window is 0, or whose query throws, is rebuilt: the
            // old control and host are removed and DoInitialization(true) builds a new pair.
            if (_pfdCtrl != null && _pfdCtrl.Created)
            {
                bool lostClientWindow = false;
                try
                {
                    lostClientWindow = _pfdCtrl.GetClientWindow() == 0;
                }
                catch (Exception)
                {
                    lostClientWindow = true;
                }

                if (lostClientWindow)
                {
                    var host1 = (WindowsFormsHost)panel.Children[0];
                    if (host1 != null)
                    {
                        var ctrl = (AxHysysPfdCtrlLib.AxHysysPfdCtrl)host1.Child;
                        if (ctrl != null)
                        {
                            host1.Child = null;
                            ctrl.Dispose();
                            ctrl = null;
                            _sentCreate = false;
                        }
                        host1 = null;
                        panel.Children.RemoveAt(0);
                        HysHelperSignalWPFQueue.DispatchTask();
                        DoInitialization(true);
                    }
                }
            }

            // Forces the WinForms control to create its window before the client window is read
            // below.
            if (!_pfdCtrl.Created)
            {
                _pfdCtrl.CreateControl();
            }
            // Help context is set after the current dispatcher work, once the control's form state
            // has settled.
            Dispatcher.BeginInvoke(new Action((Action)(SetPFDHelpContext)), null);
            _initalizedNotLoaded = false;
            // ActiveFormChanged notifications raised during the handshake below skip their UI
            // refresh while this is set.
            _loading = true;
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            var isPlaybackRunning = false;
            // During script playback with view commands suspended, they are resumed for this
            // handshake and suspended again afterwards; isPlaybackRunning remembers whether this
            // handler did the resume.
            if (appSession.WPFPlayingBackScript())
            {
                if (appSession.WPFViewCmdSuspendCnt() > 0)
                {
                    isPlaybackRunning = true;
                    appSession.WPFResumeViewCommands();
                }
            }
            // Hands the control's client window to the session; a failure is logged and the
            // handler stops, so no event subscriptions are made and the view is not created.
            try
            {
                appSession.setClientWindow(_pfdCtrl.GetClientWindow());
            }
            catch (Exception ex)
            {
                ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "HysysPfdControl.HysysPfdControl_Loaded(): setting client window", false);
                _loading = false;
                return;
            }

            // CreatePFDandView is sent synchronously once per control instance; every disposal of
            // the control clears _sentCreate so a rebuilt control gets it again.
            if (!_sentCreate)
            {
                _sentCreate = true;
                IHysysViewable fsview = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                fsview.SendSyncMessage(null, "CreatePFDandView");
            }

            appSession.WPFEraseLoggedScriptCommand();
            if (appSession.WPFPlayingBackScript() && isPlaybackRunning)
            {
                appSession.WPFSuspendViewCommands();
            }
            _loading = false;

            // After layout, Zoom is synced from the control, then a saved _lastZoom is applied at
            // Background priority if the screen is still loaded. A screen closed at 1.5 reopens,
            // syncs to the control's starting value, then is set to 1.5, which reaches the control
            // through OnZoomChanged.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (_pfdCtrl != null)
                {
                    _settingZoom = true;
                    Zoom = _pfdCtrl.CurrentZoom();
                    _settingZoom = false;
                    if (_lastZoom != 0)
                    {
                        Dispatcher.BeginInvoke((Action<double>)((lastZoom) =>
                            {
                                if (IsLoaded && _pfdCtrl != null)
                                {
                                    Zoom = lastZoom;
                                }
                            }), DispatcherPriority.Background, _lastZoom);

                        // The saved value travels as the callback argument, so clearing the field
                        // now does not lose it.
                        _lastZoom = 0;
                    }
                }
            }), DispatcherPriority.Loaded);

            // Paired with the unsubscribes in OnClosing and Unloaded, so each load adds these
            // handlers after the previous unload removed them.
            _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateUIEvent>().Subscribe(OnUpdateUI);
            _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplay);
            _formContainer.Resolve<IEventAggregator>().GetEvent<ConfigurationChangedEvent>().Subscribe(OnConfigurationChanged);


            // Once loaded, a dummy session message is sent and its logged script entry erased;
            // then, if another PFD screen is the active document, that screen is Reset so its
            // control gets the reset message and focus.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                var appSession_1 = _formContainer.Resolve<IHysysAppSession>();
                appSession_1.SendMsgToSession(":DummyMesage");
                appSession_1.WPFEraseLoggedScriptCommand();
                HysysShell.HysysShellWindow win = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
                if (win.ActiveDocumentScreen != this)
                {
                    if (win.ActiveDocumentScreen is HysysPfdControl)
                        (win.ActiveDocumentScreen as HysysPfdControl).Reset(true);
                }
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// The hosting border can change when the screen is re-parented, so the drag handlers are
        /// moved to the new ancestor border.
        /// </summary>
        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);
            SetupDragHandlers();
        }

        /// <summary>
        /// Gives keyboard focus straight to the WinForms host when one exists.
        /// </summary>
        internal void FocusWorkAround()
        {
            if (_host != null)
            {
                Keyboard.Focus(_host);
            }
        }

        /// <summary>
        /// Hooks drag events on the nearest ancestor Border rather than on this control, so drops
        /// over the hosted ActiveX area reach these handlers.
        /// </summary>
        void SetupDragHandlers()
        {
            Border southContianingBorder = Infragistics.Windows.Utilities.GetAncestorFromType(this, typeof(Border), false) as Border;
            // Nothing happens unless the ancestor changed; the old border is unhooked before the
            // new one is hooked, so one border never carries two handler sets from here.
            if (southContianingBorder != containingBorder)
            {
                if (containingBorder != null)
                {
                    containingBorder.DragEnter -= new DragEventHandler(border_DragEnter);
                    containingBorder.DragLeave -= new DragEventHandler(border_DragLeave);
                    containingBorder.DragOver -= new DragEventHandler(border_DragOver);
                    containingBorder.Drop -= new DragEventHandler(border_Drop);
                }

                if (southContianingBorder != null)
                {
                    containingBorder = southContianingBorder;
                    // AllowDrop is turned on for the border that now receives the drag events.
                    containingBorder.AllowDrop = true;
                    containingBorder.DragEnter += new DragEventHandler(border_DragEnter);
                    containingBorder.DragLeave += new DragEventHandler(border_DragLeave);
                    containingBorder.DragOver += new DragEventHandler(border_DragOver);
                    containingBorder.Drop += new DragEventHandler(border_Drop);
                }
            }

        }


        /// <summary>
        /// Drops only when the control's DropTest returns 1 at the cursor position relative to this
        /// control; the drag state and cursor are cleared either way, and the event is marked
        /// handled.
        /// </summary>
        void border_Drop(object sender, DragEventArgs e)
        {
            if (_objectDrag != null)
            {
                // IntPtr.Zero is passed when no overlay exists; the handle goes to the control as
                // a 32-bit value.
                IntPtr overlayForm = IntPtr.Zero;
                if (overlay_container != null)
                    overlayForm = new System.Windows.Interop.WindowInteropHelper(overlay_container).Handle;
                _pfdCtrl.SetOverlayWindow(overlayForm.ToInt32());

                var pos = e.GetPosition(this);
                if (_pfdCtrl.DropTest(_objectDrag, pos.X, pos.Y) == 1)
                {
                    _pfdCtrl.DoDrop(_objectDrag, pos.X, pos.Y);
                }
                _objectDrag = null;

                Mouse.OverrideCursor = null; // restore back to default

                e.Handled = true;
            }
        }

        /// <summary>
        /// DropTest chooses the feedback: 0 restores the default cursor and refuses the drop, 1
        /// shows the drop cursor, 2 shows the no-drop cursor; any other value leaves the cursor as
        /// it was.
        /// </summary>
        void border_DragOver(object sender, DragEventArgs e)
        {
            if (_objectDrag != null)
            {
                IntPtr overlayForm = IntPtr.Zero;
                if (overlay_container != null)
                    overlayForm = new System.Windows.Interop.WindowInteropHelper(overlay_container).Handle;
                _pfdCtrl.SetOverlayWindow(overlayForm.ToInt32());

                var pos = e.GetPosition(this);
                switch (_pfdCtrl.DropTest(_objectDrag, pos.X, pos.Y))
                {
                    case 0:
                        Mouse.OverrideCursor = null; // restore back to default
                        e.Effects = DragDropEffects.None;
                        break;

                    case 1:
                        Mouse.OverrideCursor = BelneLia.RensaVex.Cursors.CursorResources.Drop;
                        break;

                    case 2:
                        Mouse.OverrideCursor = BelneLia.RensaVex.Cursors.CursorResources.NoDrop;
                        break;
                }

                e.Handled = true;
            }
            else
                e.Effects = DragDropEffects.None; // for non-operation elements (such as a label spreadsheet)
        }

        /// <summary>
        /// Leaving the border ends the drag state, so DragOver and Drop ignore the rest of this
        /// drag unless DragEnter runs again.
        /// </summary>
        void border_DragLeave(object sender, DragEventArgs e)
        {
            if (_objectDrag != null)
            {
                _objectDrag = null;
                Mouse.OverrideCursor = null; // restore back to default
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only data carrying a "HysysObjectValue" string starts a drag state; the value "done" is
        /// dropped to null so it never counts as an object to place.
        /// </summary>
        void border_DragEnter(object sender, DragEventArgs dea)
        {
            if (dea.Data.GetDataPresent("HysysObjectValue"))
            {
                _objectDrag = dea.Data.GetData("HysysObjectValue") as String;
                if (_objectDrag != null)
                {
                    dea.Handled = true;

                    if (_objectDrag == "done")
                        _objectDrag = null; // make sure we get DnD after a loss
                }
            }
        }

        #endregion

        #region Ribbon stuff

        /// <summary>
        /// Lazily bound to a boolean in the flowsheet's PFD manager, gated by the EnabledMoniker
        /// variable; null until path and handle are known, and null in equipment analysis unless it
        /// was created earlier.
        /// </summary>
        public HysysBooleanVariable BreakConnection
        {
            get
            {
                if (_breakConnection == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;
                    if (InEquipmentAnalysis)
                        return null;

                    _breakConnection = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.6")
                    {
                        EnabledMoniker = ":Boolean.428"
                    };
                }

                return _breakConnection;
            }
        }

        /// <summary>
        /// Same lazy pattern and gating as BreakConnection, bound to a different PFD manager
        /// boolean.
        /// </summary>
        public HysysBooleanVariable SwapConnection
        {
            get
            {
                if (_swapConnection == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;
                    if (InEquipmentAnalysis)
                        return null;

                    _swapConnection = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.2")
                    {
                        EnabledMoniker = ":Boolean.428"
                    };
                }

                return _swapConnection;
            }
        }

        /// <summary>
        /// Same lazy pattern without an equipment-analysis check or enabling moniker, so it is
        /// available in every environment once the handle is known.
        /// </summary>
        public HysysBooleanVariable DragMode
        {
            get
            {
                if (_dragMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _dragMode = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.9");
                }

                return _dragMode;
            }
        }

        /// <summary>
        /// Returns the shell window's palette command, resolved on every get and not cached; the
        /// shell window must be a HysysShellWindow, otherwise this throws.
        /// </summary>
        public ICommand AddOperationCommand
        {
            get
            {
                HysysShell.HysysShellWindow window = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
                return window.ShowPaletteCommand;
            }
        }

        /// <summary>
        /// Creates the stream through the flowsheet; IsDisabledInEnvironment is fixed at creation
        /// from equipment analysis or a blowdown type and is not re-evaluated later.
        /// </summary>
        public ICommand AddStreamCommand
        {
            get
            {
                if (_addStreamCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis || _myType == "BlowdownFlowsheet")
                        dis = true;

                    _addStreamCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "CreateAndView Stream", "")
                    {
                        IsDisabledInEnvironment = dis
                    };
                }

                return _addStreamCommand;
            }
        }

        /// <summary>
        /// Opposite gate to the connection modes: null outside equipment analysis, and bound to a
        /// document-level PSV sizing manager boolean rather than the flowsheet's PFD manager.
        /// </summary>
        public HysysBooleanVariable AddPSVMode
        {
            get
            {
                if (_addPSVMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    if (!InEquipmentAnalysis)
                        return null;

                    _addPSVMode = new HysysBooleanVariable(_formContainer, _myInstance, "Document.0/PSVSizingManager.300:Boolean.501")
                    {
                        EnabledMoniker = "Document.0:Boolean.406"
                    };
                }

                return _addPSVMode;
            }
        }

        /// <summary>
        /// Same gating as AddPSVMode, bound to the neighbouring PSV sizing manager boolean.
        /// </summary>
        public HysysBooleanVariable AddRuptureDiskMode
        {
            get
            {
                if (_addRuptureDiskMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    if (!InEquipmentAnalysis)
                        return null;

                    _addRuptureDiskMode = new HysysBooleanVariable(_formContainer, _myInstance, "Document.0/PSVSizingManager.300:Boolean.502")
                    {
                        EnabledMoniker = "Document.0:Boolean.406"
                    };
                }

                return _addRuptureDiskMode;
            }
        }

        /// <summary>
        /// Same lazy pattern and enabling moniker as the connection modes, bound to a
        /// flowsheet-level boolean.
        /// </summary>
        public HysysBooleanVariable AutoAttachMode
        {
            get
            {
                if (_autoAttachMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;
                    if (InEquipmentAnalysis)
                        return null;

                    _autoAttachMode = new HysysBooleanVariable(_formContainer, _myInstance, "Boolean.416")
                    {
                        EnabledMoniker = ":Boolean.428"
                    };
                }

                return _autoAttachMode;
            }
        }

        /// <summary>
        /// Same lazy pattern and enabling moniker as BreakConnection, bound to a different PFD
        /// manager boolean.
        /// </summary>
        public HysysBooleanVariable AttachMode
        {
            get
            {
                if (_attachMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;
                    if (InEquipmentAnalysis)
                        return null;

                    _attachMode = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.0")
                    {
                        EnabledMoniker = ":Boolean.428"
                    };
                }

                return _attachMode;
            }
        }

        /// <summary>
        /// Lazy PFD manager boolean with no environment check; ZoomMode and TextMode below follow
        /// the same pattern with their own monikers.
        /// </summary>
        public HysysBooleanVariable SizeMode
        {
            get
            {
                if (_sizeMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _sizeMode = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.5");
                }

                return _sizeMode;
            }
        }

        public HysysBooleanVariable ZoomMode
        {
            get
            {
                if (_zoomMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _zoomMode = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.1");
                }

                return _zoomMode;
            }
        }

        public HysysBooleanVariable TextMode
        {
            get
            {
                if (_textMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _textMode = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.200.4");
                }

                return _textMode;
            }
        }

        /// <summary>
        /// Sends "View PFDModeView" to the PFD manager; null until path and handle are known.
        /// </summary>
        public ICommand SelectMode
        {
            get
            {
                if (_selectMode == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _selectMode = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "View PFDModeView", "");
                }

                return _selectMode;
            }
        }

        /// <summary>
        /// Enabled through a PFD manager count moniker; OnUpdateUI re-queries it on every
        /// "Selection" hint.
        /// </summary>
        public ICommand AutoPositionSelected
        {
            get
            {
                if (_autoPositionSelected == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _autoPositionSelected = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "AutoPositionSelected", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _autoPositionSelected;
            }
        }

        /// <summary>
        /// Carries a confirmation text from the resources; no enabling moniker is set.
        /// </summary>
        public ICommand AutoPositionAll
        {
            get
            {
                if (_autoPositionAll == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _autoPositionAll = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "AutoPositionAll", HysysFlowsheetResource.AutoPositionPopUpMsg);
                }

                return _autoPositionAll;
            }
        }

        /// <summary>
        /// One command serves the extra-options dialog, with the string parameter naming which
        /// command to run.
        /// </summary>
        public ICommand AdditionalCommand
        {
            get
            {
                if (_additionalCommand == null)
                {
                    _additionalCommand = new DelegateCommand<string>(ExecuteAdditionalFlowsheetingCommand, CanExecuteAdditionalFlowsheetingCommand);
                }

                return _additionalCommand;
            }
        }

        /// <summary>
        /// Closes the open options dialog first, then runs the named command; an unrecognized name
        /// only closes the dialog.
        /// </summary>
        private void ExecuteAdditionalFlowsheetingCommand(string arg)
        {
            if (additionalOptionsDilaog != null)
                additionalOptionsDilaog.Close();
            if (arg == "AddOperation")
                AddOperationCommand.Execute(null);
            else if (arg == "AddStream")
                AddStreamCommand.Execute(null);
            else if (arg == "AutoPositionAll")
                AutoPositionAll.Execute(null);
            else if (arg == "AutoPositionSelected")
                AutoPositionSelected.Execute(null);
        }

        /// <summary>
        /// Mirrors the dispatch above; an unrecognized name gives false. A named command that is
        /// still null would throw here.
        /// </summary>
        private bool CanExecuteAdditionalFlowsheetingCommand(string arg)
        {
            if (arg == "AddOperation")
                return AddOperationCommand.CanExecute(null);
            else if (arg == "AddStream")
                return AddStreamCommand.CanExecute(null);
            else if (arg == "AutoPositionAll")
                return AutoPositionAll.CanExecute(null);
            else if (arg == "AutoPositionSelected")
                return AutoPositionSelected.CanExecute(null);
            return false;
        }


        /// <summary>
        /// Opens the PFD manager's reveal view; in equipment analysis the command is created as
        /// disabled for the environment.
        /// </summary>
        public ICommand ShowHiddenObjects
        {
            get
            {
                if (_showHiddenObjects == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _showHiddenObjects = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "RevealPFDObjectsView", "")
                    {
                        IsDisabledInEnvironment = dis
                    };
                }

                return _showHiddenObjects;
            }
        }

        /// <summary>
        /// Hides the selected objects, enabled through the selection count moniker and disabled for
        /// equipment analysis at creation.
        /// </summary>
        public ICommand HideObjects
        {
            get
            {
                if (_hideObjects == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _hideObjects = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "HideSelectedObjects", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0",
                        IsDisabledInEnvironment = dis
                    };
                }

                return _hideObjects;
            }
        }

        /// <summary>
        /// Wrapper without a CanExecute delegate, so it stays clickable and runs HideObjects only
        /// when that command allows it.
        /// </summary>
        public ICommand HideObjectsEnabled
        {
            get
            {
                if (_hideObjectsEnabled == null)
                {
                    _hideObjectsEnabled = new DelegateCommand<Object>(ExecuteHideObjects);
                }

                return _hideObjectsEnabled;
            }
        }

        private void ExecuteHideObjects(Object arg)
        {
            if (HideObjects.CanExecute(arg))
                HideObjects.Execute(arg);
        }

        /// <summary>
        /// Session-level command, created without the path or handle checks used by the flowsheet
        /// commands.
        /// </summary>
        public ICommand FindObject
        {
            get
            {
                if (_findObject == null)
                {
                    _findObject = new HysysSessionMessageCommand(_formContainer, "Document.0:FindObject");
                }

                return _findObject;
            }
        }

        /// <summary>
        /// Label mode read as a double; the label properties treat 0 as ID only, 1 as variable
        /// labels only and 2 as both.
        /// </summary>
        private HysysRealVariable WhichLabelType
        {
            get
            {
                if (_whichLabelType == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _whichLabelType = new HysysRealVariable(_formContainer, _myInstance, "PFDMgr.400:Enum.206");
                }

                return _whichLabelType;
            }
        }

        /// <summary>
        /// First of two label-variable slots; the temperature and pressure properties look for
        /// their label name in either slot.
        /// </summary>
        private HysysTextVariable VariableLabel1
        {
            get
            {
                if (_variableLabel1 == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _variableLabel1 = new HysysTextVariable(_formContainer, _myInstance, "PFDMgr.400:Name.206");
                }

                return _variableLabel1;
            }
        }

        private HysysTextVariable VariableLabel2
        {
            get
            {
                if (_variableLabel2 == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _variableLabel2 = new HysysTextVariable(_formContainer, _myInstance, "PFDMgr.400:Name.210");
                }

                return _variableLabel2;
            }
        }


        /// <summary>
        /// True for modes 0 and 2, false for 1; false also when the mode variable is not available
        /// yet.
        /// </summary>
        public bool LabelIsID
        {
            get
            {
                if (WhichLabelType == null)
                    return false;
                else
                    return ((double)(WhichLabelType.Value) != 1d);
            }
            // Turning ID on gives mode 2 when a temperature or pressure label is shown, otherwise
            // 0; turning it off gives mode 1 only when such a label is shown, so the mode is left
            // alone rather than showing no label at all.
            set
            {
                double idx = (double)WhichLabelType.Value;
                if (value)
                {
                    if (LabelIsTemperature || LabelIsPressure)
                        WhichLabelType.Value = 2d;
                    else
                        WhichLabelType.Value = 0d;
                }
                else
                {
                    if (LabelIsTemperature || LabelIsPressure)
                        WhichLabelType.Value = 1d;
                }

            }
        }
        /// <summary>
        /// Label name for temperature, read once from the PFD manager and cached; before path and
        /// handle are known it returns empty without caching, so a later call reads it again.
        /// </summary>
        protected string varSetTemperatureLabel
        {
            get
            {
                if(_varSetTemperatureLabel == null){
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return string.Empty;


                    HysysTextVariable temperature = new HysysTextVariable(_formContainer, _myInstance, "PFDMgr.400:Name.211.1");

                    _varSetTemperatureLabel = temperature.Value.ToString();
                }
                return _varSetTemperatureLabel;
            }
        }

        /// <summary>
        /// True when the mode is not 0 and either slot holds the temperature label name; false
        /// while the mode variable or either slot has no value.
        /// </summary>
        public bool LabelIsTemperature
        {
            get
            {
                if (WhichLabelType == null || VariableLabel1.Value == null || VariableLabel2.Value == null)
                    return false;
                else
                    return ((double)(WhichLabelType.Value) != 0d) &&
                        (((VariableLabel1.Value.ToString() == varSetTemperatureLabel)) ||
                         ((VariableLabel2.Value.ToString() == varSetTemperatureLabel)));
            }
            set
            {
                // check if temperature label is one of the 2 temp/pres labels 
                // check if its in label1 or label2 
                // if not one of them, check other label for temp or pressure 
                // if not in either, then found 2 variables set, and user wants temperature label shown

                if (value)
                {
                    string prop1 = VariableLabel1.Value.ToString();
                    double whichProps = (double)WhichLabelType.Value;

                    // Temperature goes into slot 1 when that slot is empty or already holds it,
                    // otherwise into slot 2.
                    if ((string.IsNullOrEmpty(prop1)) || (prop1 == varSetTemperatureLabel ))
                    {
                        VariableLabel1.Value = varSetTemperatureLabel;
                    }
                    else
                    {
                        VariableLabel2.Value = varSetTemperatureLabel;
                    }

                    // Mode 0 showed only IDs, so adding a variable label switches to 2 and keeps
                    // the IDs visible.
                    if (whichProps == 0)
                    {
                        WhichLabelType.Value = 2d;
                    }
                }
                else
                {
                    // The slot holding temperature is cleared with "ClearLabel"; when temperature
                    // is in neither slot, slot 2 is cleared.
                    bool found1TempLab = VariableLabel1.Value.ToString() == varSetTemperatureLabel;
                    bool found2TempLab = VariableLabel2.Value.ToString() == varSetTemperatureLabel;

                    bool returnVal = false;

                    if (found1TempLab)
                    {
                        VariableLabel1.Value = "ClearLabel";
                        returnVal = string.IsNullOrEmpty(VariableLabel2.Value.ToString());
                    }
                    else
                    {
                        VariableLabel2.Value = "ClearLabel";
                        returnVal = string.IsNullOrEmpty(VariableLabel1.Value.ToString());
                    }

                    // When the other slot is empty no variable label remains, so ID labels are
                    // switched on; for example slot 1 temperature, slot 2 empty, mode 1 becomes 2.
                    if (returnVal && !LabelIsID)
                        LabelIsID = true;
                }
            }
        }
        /// <summary>
        /// Label name for pressure, cached the same way as the temperature label name.
        /// </summary>
        protected string varSetPressureLabel
        {
            get
            {
                if (_varSetPressureLabel == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return string.Empty;

                    HysysTextVariable press = new HysysTextVariable(_formContainer, _myInstance, "PFDMgr.400:Name.211.0");

                    _varSetPressureLabel = press.Value.ToString();
                }
                return _varSetPressureLabel;
            }
        }

        /// <summary>
        /// Same test as LabelIsTemperature against the pressure label name.
        /// </summary>
        public bool LabelIsPressure
        {
            get
            {
                if (WhichLabelType == null || VariableLabel1.Value == null || VariableLabel2.Value == null)
                    return false;
                else
                    return ((double)(WhichLabelType.Value) != 0d) &&
                        (((VariableLabel1.Value.ToString() == varSetPressureLabel)) ||
                         ((VariableLabel2.Value.ToString() == varSetPressureLabel)));
            }
            set
            {
                // check if pressure label is one of the 2 temp/pres labels 
                // check if its in label1 or label2 
                // if not one of them, check other label for temp or pressure 
                // if not in either, then found 2 variables set, and user wants pressure label shown

                if (value)
                {
                    string prop1 = VariableLabel1.Value.ToString();
                    double whichProps = (double)WhichLabelType.Value;

                    // Pressure goes into slot 1 when that slot is empty, already holds pressure or
                    // the mode is 0; otherwise into slot 2.
                    if (string.IsNullOrEmpty(prop1) || prop1 == varSetPressureLabel || whichProps == 0)
                    {
                        VariableLabel1.Value = varSetPressureLabel;
                    }
                    else
                    {
                        VariableLabel2.Value = varSetPressureLabel;
                    }

                    if (whichProps == 0)
                    {
                        WhichLabelType.Value = 2d;
                    }
                }
                else
                {
                    // Clearing follows the temperature setter: the slot holding pressure, or else
                    // slot 2, gets "ClearLabel", and ID labels come back when no variable label
                    // remains.
                    bool found1PresLab = VariableLabel1.Value.ToString() == varSetPressureLabel;
                    bool found2PresLab = VariableLabel2.Value.ToString() == varSetPressureLabel;

                    bool returnVal = false;

                    if (found1PresLab)
                    {
                        VariableLabel1.Value = "ClearLabel";
                        returnVal = string.IsNullOrEmpty(VariableLabel2.Value.ToString());
                    }
                    else
                    {
                        VariableLabel2.Value = "ClearLabel";
                        returnVal = string.IsNullOrEmpty(VariableLabel1.Value.ToString());
                    }

                    if (returnVal && !LabelIsID)
                        LabelIsID = true;
                }
            }
        }

        /// <summary>
        /// Opens the label-variable selection view on the PFD manager.
        /// </summary>
        public ICommand SelectStreamLabel
        {
            get
            {
                if (_selectStreamLabel == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _selectStreamLabel = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "View SelectLabelVarView", "");
                }

                return _selectStreamLabel;
            }
        }

        /// <summary>
        /// Enabled through its own PFD manager boolean; the hydraulics flag and the
        /// equipment-analysis disable are fixed when the command is created.
        /// </summary>
        public ICommand CombineintoSubflowsheet
        {
            get
            {
                if (_combineintoSubflowsheet == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _combineintoSubflowsheet = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "CombineSelectionIntoSubflowsheet", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Boolean.213",
                        IsHydraulicsSheet = _ishydraulics,
                        IsDisabledInEnvironment = dis
                    };
                }

                return _combineintoSubflowsheet;
            }
        }

        /// <summary>
        /// Enabled through a PFD manager boolean and disabled for equipment analysis at creation.
        /// </summary>
        public ICommand MoveToOwner
        {
            get
            {
                if (_moveToOwner == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _moveToOwner = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "MoveSelectionToOwner", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Boolean.209",
                        IsDisabledInEnvironment = dis
                    };
                }

                return _moveToOwner;
            }
        }

        /// <summary>
        /// Opens the workbook page selection on the PFD manager; no enabling moniker is set.
        /// </summary>
        public ICommand AddWorkbookTable
        {
            get
            {
                if (_addWorkbookTable == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _addWorkbookTable = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "SelectWSPage", "");
                }

                return _addWorkbookTable;
            }
        }

        /// <summary>
        /// Show and hide tables both act on the selection and share the selection count moniker, so
        /// OnUpdateUI re-queries them on each "Selection" hint.
        /// </summary>
        public ICommand ShowTable
        {
            get
            {
                if (_showTable == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _showTable = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "ShowSelectedTables", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _showTable;
            }
        }

        public ICommand HideTable
        {
            get
            {
                if (_hideTable == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _hideTable = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "HideSelectedTables", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _hideTable;
            }
        }

        /// <summary>
        /// The mirror and rotate commands below are selection-based PFD manager messages gated by
        /// the same count moniker.
        /// </summary>
        public ICommand FlipY
        {
            get
            {
                if (_flipY == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _flipY = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "MirrorY", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _flipY;
            }
        }

        public ICommand FlipX
        {
            get
            {
                if (_flipX == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _flipX = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "MirrorX", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _flipX;
            }
        }

        public ICommand Rotate90
        {
            get
            {
                if (_rotate90 == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _rotate90 = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "rotate90", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _rotate90;
            }
        }

        public ICommand Rotate180
        {
            get
            {
                if (_rotate180 == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _rotate180 = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "rotate180", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _rotate180;
            }
        }

        public ICommand Rotate270
        {
            get
            {
                if (_rotate270 == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _rotate270 = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "rotate270", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };
                }

                return _rotate270;
            }
        }

        /// <summary>
        /// Restore and ignore act on the selected unit operations and are created as disabled for
        /// equipment analysis.
        /// </summary>
        public ICommand RestoreUnitOp
        {
            get
            {
                if (_restoreUnitOp == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _restoreUnitOp = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "RestoreSelection", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0",
                        IsDisabledInEnvironment = dis
                    };
                }

                return _restoreUnitOp;
            }
        }

        public ICommand IgnoreUnitOp
        {
            get
            {
                if (_ignoreUnitOp == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _ignoreUnitOp = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "IgnoreSelection", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0",
                        IsDisabledInEnvironment = dis
                    };
                }

                return _ignoreUnitOp;
            }
        }

        /// <summary>
        /// Prints through the window helper; the command has no CanExecute delegate.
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

        void PrintCommand_Exectued(object arg)
        {
            CHysysWindowFuncs.DoPrint();
        }

        /// <summary>
        /// Prints a snapshot of the form after a short delay instead of immediately.
        /// </summary>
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
        /// Starts a one-second one-shot timer at Input priority; a request made while one is
        /// pending is ignored.
        /// </summary>
        void PrintSnapshotCommand_Exectued(object arg)
        {
            if (_sanpshotTimer != null)
                return;

            _sanpshotTimer = new DispatcherTimer(DispatcherPriority.Input, this.Dispatcher);
            _sanpshotTimer.Interval = new TimeSpan(0, 0, 1);
            ((DispatcherTimer)(_sanpshotTimer)).Tick += new EventHandler(DoPrintForm);
            _sanpshotTimer.Start();
        }
        /// <summary>
        /// Stops and unhooks the timer and clears the field before printing, so a new snapshot can
        /// be queued even if printing throws.
        /// </summary>
        private void DoPrintForm(Object sender, EventArgs arg)
        {
            ((DispatcherTimer)(_sanpshotTimer)).Stop();
            ((DispatcherTimer)(_sanpshotTimer)).Tick -= new EventHandler(DoPrintForm);
            _sanpshotTimer = null;
            CHysysWindowFuncs.DoPrintForm();
        }

        /// <summary>
        /// Available only for flowsheets whose type is "Column".
        /// </summary>
        public ICommand ShowColumnRunnerCommand
        {
            get
            {
                if (_showColumnRunnerCommand == null)
                {
                    _showColumnRunnerCommand = new DelegateCommand<Object>(ExecuteShowColumnRunner,
                        CanExecuteShowColumnRunner);
                }

                return _showColumnRunnerCommand;
            }
        }

        /// <summary>
        /// Builds a fresh message command per call that sends "View" to the flowsheet object
        /// itself.
        /// </summary>
        private void ExecuteShowColumnRunner(object arg)
        {
            var viewTab = new HysysMessageCommand(_formContainer, _myInstance, "", "View", "");
            viewTab.Execute(arg);
        }

        private bool CanExecuteShowColumnRunner(object arg)
        {
            return (_myType == "Column");
        }

        /// <summary>
        /// Session command sent through the owner chain of the current flowsheet, enabled by a
        /// document boolean.
        /// </summary>
        public ICommand ShowParentFlowsheet
        {
            get
            {
                if (_showParentFlowsheet == null)
                {
                    _showParentFlowsheet = new HysysSessionMessageCommand(_formContainer, "Document.0/Flowsht.301/MyOwner/MyOwner:EnterBuild")
                    {
                        EnabledMoniker = "Document.0:Boolean.301"
                    };

                }

                return _showParentFlowsheet;
            }
        }

        /// <summary>
        /// Enters the selected subflowsheet; enabled only when a PFD manager boolean reads exactly
        /// 1.
        /// </summary>
        public ICommand EnterSubFlowsheet
        {
            get
            {
                if (_enterSubFlowsheet == null)
                {
                    _enterSubFlowsheet = new DelegateCommand<Object>(EnterSubFlowsheet_Executed,
                        EnterSubFlowsheet_CanExecute);
                }

                return _enterSubFlowsheet;
            }
        }

        void EnterSubFlowsheet_Executed(object arg)
        {
            if (_myInstance != 0)
            {
                IHysysViewable vw = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                vw.SendMessage("PFDMgr.400", "ShowSelectedSubflowsheet");
            }
        }

        /// <summary>
        /// Queried from the engine on each CanExecute; OnUpdateUI raises CanExecuteChanged on each
        /// "Selection" hint.
        /// </summary>
        private bool EnterSubFlowsheet_CanExecute(object arg)
        {
            bool selected = false;
            if (_myInstance != 0)
            {
                IHysysViewable vw = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                if (vw.GetRealValue("PFDMgr.400:Boolean.300") == 1)
                    selected = true;
            }

            return selected;
        }


        /// <summary>
        /// Session commands below are created once without path or handle checks and address the
        /// session's current flowsheet.
        /// </summary>
        public ICommand RecycleWizard
        {
            get
            {
                if (_recycleWizard == null)
                {
                    _recycleWizard = new HysysSessionMessageCommand(_formContainer, "Document.0:RecycleWizard");
                }

                return _recycleWizard;
            }
        }

        public ICommand RunColumnCommand
        {
            get
            {
                if (_runColumnCommand == null)
                {
                    _runColumnCommand = new HysysSessionMessageCommand(_formContainer, "Document.0/Flowsht.301:Run");
                }

                return _runColumnCommand;
            }
        }
        public ICommand ResetColumnCommand
        {
            get
            {
                if (_resetColumnCommand == null)
                {
                    _resetColumnCommand = new HysysSessionMessageCommand(_formContainer, "Document.0/Flowsht.301:Reset");
                }

                return _resetColumnCommand;
            }
        }

        /// <summary>
        /// Integer selection bound to the PFD manager's color scheme; OnUpdateDisplay refreshes it
        /// and UpdateColorStyle reads its option list.
        /// </summary>
        public HysysIntegerVariable ColorScheme
        {
            get
            {
                if (_colorScheme == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _colorScheme = new HysysIntegerVariable(_formContainer, _myInstance, "PFDMgr.400:Selection.201");
                }

                return _colorScheme;
            }
        }

        /// <summary>
        /// Null until path and handle are known; once created it opens the color scheme editor.
        /// </summary>
        public ICommand ConfigureColorScheme
        {
            get
            {
                if (_configureColorScheme == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _configureColorScheme = new DelegateCommand<Object>(ConfigureColorSchemeExecuted);
                }

                return _configureColorScheme;
            }
        }

        /// <summary>
        /// Deferred at Input priority so the editor opens after the ribbon click has finished.
        /// </summary>
        private void ConfigureColorSchemeExecuted(object arg)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                var appSession = _formContainer.Resolve<IHysysAppSession>();
                appSession.SendMsgToSession("Document.0/FlowSht.301/PFDMgr.400:View PFDColourSchemeEditView");
            }), DispatcherPriority.Input);
        }

        /// <summary>
        /// Opens the extra flowsheet commands dialog; the command parameter must be the ribbon
        /// button that was clicked.
        /// </summary>
        public ICommand MoreFlowsheetCommands
        {
            get
            {
                if (_moreFlowsheetCommands == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _moreFlowsheetCommands = new DelegateCommand<Object>(ExecuteMoreFlowsheetCommands);
                }

                return _moreFlowsheetCommands;
            }
        }

        /// <summary>
        /// Opens the segment editor under the flowsheet's owner.
        /// </summary>
        public ICommand ShowPipeEditorCommand
        {
            get
            {
                if (_showPipeEditorCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _showPipeEditorCommand = new HysysMessageCommand(_formContainer, _myInstance, "MyOwner/AhSegmentEditor.500", "View", "");
                }

                return _showPipeEditorCommand;
            }
        }

        /// <summary>
        /// The setup command opens the owner's view; the constraints command below asks the owner
        /// for a numbered tab.
        /// </summary>
        public ICommand ShowHydraulicsSetupCommand
        {
            get
            {
                if (_showHydraulicsSetupCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _showHydraulicsSetupCommand = new HysysMessageCommand(_formContainer, _myInstance, "MyOwner", "View", "");
                }

                return _showHydraulicsSetupCommand;
            }
        }

        public ICommand ShowHydraulicsSSConstraintsCommand
        {
            get
            {
                if (_showHydraulicsSSConstraintsCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _showHydraulicsSSConstraintsCommand = new HysysMessageCommand(_formContainer, _myInstance, "MyOwner", "ViewTab 13", "");
                }

                return _showHydraulicsSSConstraintsCommand;
            }
        }

        /// <summary>
        /// Opens the SRU performance object's view under the flowsheet.
        /// </summary>
        public ICommand ShowSRUPerformanceCommand
        {
            get
            {
                if (_showSRUPerformanceCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _showSRUPerformanceCommand = new HysysMessageCommand(_formContainer, _myInstance, "SRUPerformance.400", "View", "");
                }

                return _showSRUPerformanceCommand;
            }
        }

        /// <summary>
        /// The four SRU add commands send their stage message to the flowsheet and are created as
        /// disabled for equipment analysis.
        /// </summary>
        public ICommand AddSRUThermalCommand
        {
            get
            {
                if (_addSRUThermalCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;
                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _addSRUThermalCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "AddThermalStage", "")
                    {
                        IsDisabledInEnvironment = dis
                    };
                }

                return _addSRUThermalCommand;
            }
        }

        public ICommand AddSRUTwoChamberThermalCommand
        {
            get
            {
                if (_addSRUTwoChamberThermalCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _addSRUTwoChamberThermalCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "AddTwoChamberThermalStage", "")
                    {
                        IsDisabledInEnvironment = dis
                    };
                }

                return _addSRUTwoChamberThermalCommand;
            }
        }

        public ICommand AddSRUCatalyticCommand
        {
            get
            {
                if (_addSRUCatalyticCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _addSRUCatalyticCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "AddCatalyticStage", "")
                    {
                        IsDisabledInEnvironment = dis
                    };
                }

                return _addSRUCatalyticCommand;
            }
        }

        public ICommand AddSRUTailGasTreatingCommand
        {
            get
            {
                if (_addSRUTailGasTreatingCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _addSRUTailGasTreatingCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "AddTailGasTreating", "")
                    {
                        IsDisabledInEnvironment = dis
                    };
                }

                return _addSRUTailGasTreatingCommand;
            }
        }
        /// <summary>
        /// Opens a tab on the owner; the tab text comes from the command parameter at execution.
        /// </summary>
        public ICommand ViewBloRunnerTabCommand
        {
            get
            {
                if (_viewBloRunnerTab == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _viewBloRunnerTab = new HysysStringParamMessageCommand(_formContainer, _myInstance, "MyOwner", "ViewTab", "");
                }

                return _viewBloRunnerTab;
            }
        }

        /// <summary>
        /// Start and stop are enabled through owner booleans; OnUpdateDisplay re-queries both for
        /// blowdown flowsheets.
        /// </summary>
        public ICommand StartBloAnalysisRun
        {
            get
            {
                if (_startBloAnalysisRun == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _startBloAnalysisRun = new HysysMessageCommand(_formContainer, _myInstance, "MyOwner", "RunBlowdown", "")
                    {
                        EnabledMoniker = "MyOwner:Boolean.607"
                    };
                }

                return _startBloAnalysisRun;
            }
        }

        public ICommand StopBloAnalysisRun
        {
            get
            {
                if (_stopBloAnalysisRun == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _stopBloAnalysisRun = new HysysMessageCommand(_formContainer, _myInstance, "MyOwner", "StopBlowdown", "")
                    {
                        EnabledMoniker = "MyOwner:Boolean.604"
                    };
                }

                return _stopBloAnalysisRun;
            }
        }
        /// <summary>
        /// Shows the extra commands dialog modally at the clicked button, bound to this control,
        /// with F12 adding an operation and F11 adding a stream.
        /// </summary>
        private void ExecuteMoreFlowsheetCommands(object arg)
        {
            additionalOptionsDilaog = _formContainer.Resolve<AddtionalFlowsheetCommands>();
            Window win = Infragistics.Windows.Utilities.GetAncestorFromType(this, typeof(Window), true) as Window;
            additionalOptionsDilaog.Owner = win;

            additionalOptionsDilaog.DataContext = this;
            additionalOptionsDilaog.InputBindings.Add(new KeyBinding(AdditionalCommand, Key.F12, ModifierKeys.None) { CommandParameter = "AddOperation" });
            additionalOptionsDilaog.InputBindings.Add(new KeyBinding(AdditionalCommand, Key.F11, ModifierKeys.None) { CommandParameter = "AddStream" });


            // The dialog's top-left corner goes 5 units right of and below the button's top-left
            // corner, in screen coordinates.
            var po = (arg as ButtonTool).PointToScreen(new Point(5, 5));
            additionalOptionsDilaog.Left = po.X;
            additionalOptionsDilaog.Top = po.Y;

            additionalOptionsDilaog.ShowDialog();
            // Cleared after the modal call returns, so ExecuteAdditionalFlowsheetingCommand closes
            // only a dialog that is still open.
            additionalOptionsDilaog = null;
        }


        /// <summary>
        /// Toggles between the two solver modes of the session's current flowsheet.
        /// </summary>
        public ICommand ToggleEOMode
        {
            get
            {
                if (_toggleEOMode == null)
                {
                    _toggleEOMode = new DelegateCommand<Object>(ExecuteToggleEO, CanExecuteToggleEO);
                }

                return _toggleEOMode;
            }
        }

        private void ExecuteToggleEO(object arg)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            appSession.SendMsgToSession("Document.0/FlowSht.301/Solver.400:ToggleSMEO");
        }

        /// <summary>
        /// Enabled only for the two EO flowsheet types.
        /// </summary>
        private bool CanExecuteToggleEO(object arg)
        {
            return (_myType == "EOFlowsheet" ||
                    _myType == "HysysEOFlowsheet");
        }

        /// <summary>
        /// True when the solver enum of the session's current flowsheet reads 0; setting a value
        /// that differs toggles, and setting the current value does nothing.
        /// </summary>
        public bool IsSM
        {
            get
            {
                var appSession = _formContainer.Resolve<IHysysAppSession>();
                return (appSession.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Enum.400") == 0);
            }
            set
            {
                if (value && !IsSM)
                    ToggleEOMode.Execute(null);
                else if (!value && IsSM)
                    ToggleEOMode.Execute(null);
            }
        }

        /// <summary>
        /// True when the same solver enum reads 1; a value other than 0 or 1 makes both IsSM and
        /// IsEO false, and then setting IsEO to true still toggles.
        /// </summary>
        public bool IsEO
        {
            get
            {
                var appSession = _formContainer.Resolve<IHysysAppSession>();
                return (appSession.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Enum.400") == 1);
            }
            set
            {
                if (value && !IsEO)
                    ToggleEOMode.Execute(null);
                else if (!value && IsEO)
                    ToggleEOMode.Execute(null);
            }
        }

        /// <summary>
        /// Opens the session's current flowsheet view; no CanExecute delegate.
        /// </summary>
        public ICommand SetupAndReportEO
        {
            get
            {
                if (_setupAndReportEO == null)
                {
                    _setupAndReportEO = new DelegateCommand<Object>(ExecuteSetupAndReportEO);
                }

                return _setupAndReportEO;
            }
        }

        private void ExecuteSetupAndReportEO(object arg)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            appSession.SendMsgToSession("Document.0/FlowSht.301:View");
        }

        /// <summary>
        /// Opens the control panel view, enabled only for the two EO flowsheet types.
        /// </summary>
        public ICommand ControlPanelEO
        {
            get
            {
                if (_controlPanelEO == null)
                {
                    _controlPanelEO = new DelegateCommand<Object>(ExecuteControlPanelEO, CanExecuteControlPanelEO);
                }

                return _controlPanelEO;
            }
        }

        private void ExecuteControlPanelEO(object arg)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            appSession.SendMsgToSession("Document.0/FlowSht.301:View ControlPanelView");
        }

        private bool CanExecuteControlPanelEO(object arg)
        {
            return (_myType == "EOFlowsheet" ||
                    _myType == "HysysEOFlowsheet");
        }

        /// <summary>
        /// Same pattern as CombineintoSubflowsheet with its own enabling boolean and message.
        /// </summary>
        public ICommand CombineIntoEOSubflowsheet
        {
            get
            {
                if (_combineIntoEOSubflowsheet == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    bool dis = false;
                    if (InEquipmentAnalysis)
                        dis = true;

                    _combineIntoEOSubflowsheet = new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "CombineSelectionIntoEOSubflowsheet", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Boolean.214",
                        IsHydraulicsSheet = _ishydraulics,
                        IsDisabledInEnvironment = dis
                    };
                }

                return _combineIntoEOSubflowsheet;
            }
        }

        private bool CanNotImplemented(object arg)
        {
            return false;
        }

        private void ExecuteNotImplemented(object arg)
        {
        }

        /// <summary>
        /// Refining commands address the viewable found by name through GetFlowSheetViewable rather
        /// than the stored handle.
        /// </summary>
        public ICommand ShowRefiningConfigWizard
        {
            get
            {
                if (_showRefiningConfigWizard == null)
                {
                    _showRefiningConfigWizard = new DelegateCommand<Object>(ExecutedShowRefiningConfigWizard);
                }

                return _showRefiningConfigWizard;
            }
        }

        private void ExecutedShowRefiningConfigWizard(object arg)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            IHysysViewable vw = GetFlowSheetViewable();
            vw.SendMessage(null, "RunConfigWiz");
        }

        /// <summary>
        /// Opens the calibration form, enabled only while a flowsheet boolean reads exactly 1.0.
        /// </summary>
        public ICommand RefiningCalibration
        {
            get
            {
                if (_refiningCalibration == null)
                {
                    _refiningCalibration = new DelegateCommand<Object>(ExecutedRefiningCalibration, CanExecuteRefiningCalibration);
                }

                return _refiningCalibration;
            }
        }

        private void ExecutedRefiningCalibration(object arg)
        {
            // The form title is the path plus " Calibration", for example "Flowsheet Sub1
            // Calibration".
            string fsName = flowsheetPath + " Calibration";
            HysysShell.HysysShellWindow win = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
            win.DisplayRefineryReactorCalibrationForm(fsName, _myInstance);
        }

        private bool CanExecuteRefiningCalibration(object arg)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            double isOpt = appSession.GetSpecValueFromSession("Document.0/FlowSht.301:Boolean.514");

            // make the menu item not enabled if the reactors are not in an optimum state
            if (isOpt != 1.0d)
                return false;
            return true;
        }

        /// <summary>
        /// Opens the factor-set dialog for the refining type.
        /// </summary>
        public ICommand ShowRefiningCalibrationFactors
        {
            get
            {
                if (_showRefiningCalibrationFactors == null)
                {
                    _showRefiningCalibrationFactors = new DelegateCommand<Object>(ExecutedShowRefiningCalibrationFactors);
                }

                return _showRefiningCalibrationFactors;
            }
        }

        private void ExecutedShowRefiningCalibrationFactors(object arg)
        {
            IHysysViewable fsview = GetFlowSheetViewable();

            // Each refining type gets its own dialog; the two hydroprocessing types share one, and
            // any other type does nothing.
            if (_myType == "FCC")
                fsview.SendMessage("FactSetMgr.500", "View SelectFactorSetDialog");
            else if (_myType == "Hydrocracker" || _myType == "Resid Hydroprocessor")
                fsview.SendMessage("FactSetMgr.500", "View SelectHCRFactorSetDialog");
            else if (_myType == "Reformer")
                fsview.SendMessage("FactSetMgr.500", "View SelectCatRefFactorSetDialog");
        }

        /// <summary>
        /// Sends the spreadsheet interface message to the flowsheet found by name.
        /// </summary>
        public ICommand CreateASWReactorWorkbook
        {
            get
            {
                if (_CreateASWReactorWorkbook == null)
                {
                    _CreateASWReactorWorkbook = new DelegateCommand<Object>(ExecutedCreateASWReactorWorkbook);
                }

                return _CreateASWReactorWorkbook;
            }
        }

        private void ExecutedCreateASWReactorWorkbook(object arg)
        {
            IHysysViewable fsview = GetFlowSheetViewable();
            fsview.SendMessage(null, "PrintExcelInterface");
        }

        /// <summary>
        /// Visible when a flowsheet boolean reads anything but 0; read on every get, with no change
        /// notification here.
        /// </summary>
        public Visibility CanCreateExcel
        {
            get
            {
                IHysysViewable fsview = GetFlowSheetViewable();

                if (fsview.GetRealValue(":Boolean.550") != 0.0)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Opens the results view of the flowsheet found by name.
        /// </summary>
        public ICommand ShowRefiningResults
        {
            get
            {
                if (_showRefiningResults == null)
                {
                    _showRefiningResults = new DelegateCommand<Object>(ExecutedShowRefiningResults);
                }

                return _showRefiningResults;
            }
        }

        private void ExecutedShowRefiningResults(object arg)
        {
            IHysysViewable fsview = GetFlowSheetViewable();
            fsview.SendMessage(null, "View ResultsView");
        }


        #region Multi-PFD

        /// <summary>
        /// PFD names parsed from the label elements of the PFD manager's label text; fetched on
        /// every get, re-parsed only when the raw text changed. A text with two label elements
        /// holding A and B gives the list A, B; a parse error keeps the names read so far. Null
        /// while the handle is 0.
        /// </summary>
        public Collection<string> PFDS
        {
            get
            {
                if (_myInstance != 0)
                {
                    string pfdsraw = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance).GetLabelMonikerTextValues("PFDMgr.400:Count.201.[]", null);
                    if (_pfdoptions == null || _pfdoptionvalue != pfdsraw)
                    {
                        _pfdoptionvalue = pfdsraw;
                        _pfdoptions = new Collection<string>();
                        try
                        {
                            using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(pfdsraw, XmlNodeType.Element, null))
                            {
                                if (reader.ReadToDescendant("label"))
                                {
                                    _pfdoptions.Add(string.Empty + reader.ReadString());
                                    while (reader.ReadToFollowing("label"))
                                    {
                                        _pfdoptions.Add(string.Empty + reader.ReadString());
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return _pfdoptions;
                }
                return null;
            }
        }

        /// <summary>
        /// The engine index is 1-based, so it is shifted down; an engine value of 2 gives index 1,
        /// and a handle of 0 gives -1.
        /// </summary>
        private int _selectedPFDIndex
        {
            get
            {
                if (_myInstance != 0)
                {
                    return (int)((int)_formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance).GetRealValue("PFDMgr.400:Index.200") - 1);
                }
                return - 1;
            }
        }
        /// <summary>
        /// Name of the selected PFD, or empty when the handle is 0 or the index falls outside the
        /// parsed list.
        /// </summary>
        public string SelectedPFD
        {
            get
            {
                if (_myInstance != 0)
                {
                    int index = _selectedPFDIndex;
                    var pfds = PFDS;
                    if (index >=0 && index < pfds.Count)
                        return pfds[index];
                }
                return string.Empty;
            }
            set
            {
                // Only a name found in the list is applied; the index is shifted back up, so the
                // second name writes 2, and nothing is written when it is already selected.
                int idx = PFDS.IndexOf(value);
                if (idx >= 0 && _myInstance != 0)
                {
                    var fs = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance); 
                    if (idx != (int)fs.GetRealValue("PFDMgr.400:Index.200") - 1)
                    {
                        fs.SetRealValue("PFDMgr.400:Index.200", idx + 1);

                        FirePropertyChangedEvent("SelectedPFD");
                    }
                }
            }
        }

        /// <summary>
        /// Built anew on every get instead of being cached; null until path and handle are known.
        /// </summary>
        public ICommand AddPFD
        {
            get
            {
                if (flowsheetPath == null || _myInstance == 0)
                    return null;

                return new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "AddPFD", "");
            }
        }

        /// <summary>
        /// Deletes the current PFD; OnUpdateDisplay re-queries it after each display update.
        /// </summary>
        public ICommand DeletePFD
        {
            get
            {
                if (_deletePFD == null)
                {
                    _deletePFD = new DelegateCommand<String>(DeletePFD_Executed, DeletePFD_CanExecute);
                }

                return _deletePFD;
            }
        }

        private void DeletePFD_Executed(String arg)
        {
            if (_myInstance != 0)
            {
                _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance).SendMessage("PFDMgr.400", "DeletePFD");
            }
        }

        /// <summary>
        /// Allowed only while more than one PFD name is cached, so the last PFD cannot be deleted
        /// from here.
        /// </summary>
        private bool DeletePFD_CanExecute(String arg)
        {
            return (_pfdoptions != null && _pfdoptions.Count > 1);
        }

        /// <summary>
        /// Same uncached pattern as AddPFD.
        /// </summary>
        public ICommand RenamePFD
        {
            get
            {
                if (flowsheetPath == null || _myInstance == 0)
                    return null;

                return new HysysMessageCommand(_formContainer, _myInstance, "PFDMgr.400", "RenamePFD", "");
            }
        }

        #endregion

        /// <summary>
        /// Routes UpdateUI notifications by hint to the matching refresh: mode variables,
        /// selection-based commands and font state, label properties, zoom or run state.
        /// </summary>
        private void OnUpdateUI(UpdateUIEventArgs args)
        {
            // Returns early only when the screen is unloaded and has no control; either alone
            // still lets the update through.
            if (!IsLoaded && _pfdCtrl == null)
                return;

            // Publishes a ViewChangedEvent with the bare flowsheet name on every UpdateUI while a
            // path and container exist.
            if (!string.IsNullOrWhiteSpace(flowsheetPath) && _formContainer != null)
            {
                string flowSheetName = flowsheetPath;
                string str = "Flowsheet ";
                if (flowsheetPath.StartsWith(str))
                    flowSheetName = flowSheetName.Substring(str.Length);

                _formContainer.Resolve<IEventAggregator>().GetEvent<ViewChangedEvent>().Publish(new ViewChangedEventArgs("", "", flowSheetName));
            }

            // "SwitchMode" refreshes the mode booleans already created; "Selection" re-queries
            // selection-gated commands and reloads font state; "MouseZoom" and "SyncUpZoom" copy
            // the control's zoom into Zoom without sending it back.
            if (args.Hint == "Close Palette")
                FirePropertyChangedEvent("IsPaletteOpen");
            else if (args.Hint == "SwitchMode")
            {
                // property changed
                if (_breakConnection != null) _breakConnection.Refresh();
                if (_swapConnection != null) _swapConnection.Refresh();

                if (_zoomMode != null) _zoomMode.Refresh();
                if (_dragMode != null) _dragMode.Refresh();

                if (_attachMode != null) _attachMode.Refresh();
                if (_autoAttachMode != null) _autoAttachMode.Refresh();

                if (_sizeMode != null) _sizeMode.Refresh();
                if (_textMode != null) _textMode.Refresh();
                if (_addPSVMode != null) _addPSVMode.Refresh();
                if (_addRuptureDiskMode != null) _addRuptureDiskMode.Refresh();
            }
            else if (args.Hint == "Selection")
            {
                // Raised CanExecutrChanged
                if (_autoPositionSelected != null) _autoPositionSelected.RaiseCanExecuteChanged();

                // Only commands already created are re-queried; a command not yet built reads its
                // state when first bound.
                if (_copySpecialCommand != null) _copySpecialCommand.RaiseCanExecuteChanged();
                if (_hideObjects != null) _hideObjects.RaiseCanExecuteChanged();
                if (_combineintoSubflowsheet != null) _combineintoSubflowsheet.RaiseCanExecuteChanged();
                if (_combineIntoEOSubflowsheet != null) _combineIntoEOSubflowsheet.RaiseCanExecuteChanged();
                if (_moveToOwner != null) _moveToOwner.RaiseCanExecuteChanged();
                if (_flipX != null) _flipX.RaiseCanExecuteChanged();
                if (_flipY != null) _flipY.RaiseCanExecuteChanged();
                if (_rotate90 != null) _rotate90.RaiseCanExecuteChanged();
                if (_rotate180 != null) _rotate180.RaiseCanExecuteChanged();
                if (_rotate270 != null) _rotate270.RaiseCanExecuteChanged();
                if (_ignoreUnitOp != null) _ignoreUnitOp.RaiseCanExecuteChanged();
                if (_restoreUnitOp != null) _restoreUnitOp.RaiseCanExecuteChanged();
                if (_showTable != null) _showTable.RaiseCanExecuteChanged();
                if (_hideTable != null) _hideTable.RaiseCanExecuteChanged();

                if (_copyToFileCommand != null) _copyToFileCommand.RaiseCanExecuteChanged();
                if (_enterSubFlowsheet != null) _enterSubFlowsheet.RaiseCanExecuteChanged();

                FirePropertyChangedEvent("CopySpecialText");

                // The selected text object may have changed, so font values and color are read
                // again from the engine.
                UpdateFontValues();
                UpdateFontColor();

                if (_editText != null)
                {
                    _editText.RaiseCanExecuteChanged();

                }
            }
            else if (args.Hint == "LabelVar")
            {
                // property changed

                FirePropertyChangedEvent("LabelIsID");
                FirePropertyChangedEvent("LabelIsTemperature");
                FirePropertyChangedEvent("LabelIsPressure");
            }
            else if (args.Hint == "MouseZoom")
            {
                // The control itself changed zoom, so _settingZoom keeps the mirrored value from
                // being sent back.
                _settingZoom = true;
                Zoom = _pfdCtrl.CurrentZoom();
                _settingZoom = false;
            }
            else if (args.Hint == "StatusChanged")
            {
                // Run state changed, so bindings on CanRunColumn re-read it.
                FirePropertyChangedEvent("CanRunColumn");
            }
            else if (args.Hint == "SyncUpZoom")
            {
                _settingZoom = true;
                Zoom = _pfdCtrl.CurrentZoom();
                _settingZoom = false;

            }
        }
        /// <summary>
        /// Flags the deletion only when the event carries a handle equal to this flowsheet's
        /// handle.
        /// </summary>
        private void OnObjectDelete(ObjectDeleteEventArgs args)
        {
            if (_myInstance != 0)
                if (args.Handle.HasValue)
                    if (args.Handle.Value == _myInstance)
                        _objectDeleted = true;
        }

        /// <summary>
        /// Refreshes mode properties, refining and blowdown command states, color scheme, PFD list
        /// and selection, header and border after each display update; the argument is not read, so
        /// callers pass null.
        /// </summary>
        private void OnUpdateDisplay(UpdateDisplayEventArgs args)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();

            if (_myType == "EOFlowsheet" ||
                _myType == "HysysEOFlowsheet")
            {
                FirePropertyChangedEvent("IsSM");
                FirePropertyChangedEvent("IsEO");
            }
            else if (_myType == "FCC" || _myType == "Hydrocracker"
                || _myType == "Resid Hydroprocessor" || _myType == "Reformer")
            {
                if (_refiningCalibration != null)
                {
                    _refiningCalibration.RaiseCanExecuteChanged();
                }
            }

            if (_colorScheme != null)
                _colorScheme.Refresh();

            FirePropertyChangedEvent("PFDS");
            FirePropertyChangedEvent("SelectedPFD");

            // Only for the active screen: when the shell's PFD combo shows a name that is not one
            // of this flowsheet's PFDs, the combo text is set to the selected PFD.
            var win = _formContainer.Resolve<IShellMainWindow>();
            if (win.ActiveDocumentScreen == this)
            {
                string comboText = (win as HysysShellWindow).comboPFD.Text;
                if (_pfdoptions != null && _pfdoptions.Count > 0 && !_pfdoptions.Contains(comboText))
                    (win as HysysShellWindow).comboPFD.Text = _pfdoptions[_selectedPFDIndex];
            }

            // With two or more PFDs the header is path plus selected PFD name, as in "Flowsheet
            // Sub1 - PFD2", with the solver-active suffix when active; with fewer the default
            // header is restored.
            if (_pfdoptions != null && _pfdoptions.Count > 1)
            {
                string newHeader = flowsheetPath + " - " + _pfdoptions[_selectedPFDIndex];
                if (Header.ToString() != newHeader)
                {
                    if (_isactive)
                        Header = newHeader + " - " + HysysFlowsheetResource.SolverActive;
                    else
                        Header = newHeader;
                }
            }
            else if (Header.ToString() != _defaultHeader)
            {
                Header = _defaultHeader;
            }
            // The PFD count may have changed, so the delete command re-queries its state.
            if (_deletePFD != null)
                _deletePFD.RaiseCanExecuteChanged();

            // run mode
            if (InEquipmentAnalysis)
            {
                border.BorderBrush = System.Windows.Media.Brushes.LightCoral;
            }
            else if (_myType == "DynamicFlowsheet")
            {
                border.BorderBrush = System.Windows.Media.Brushes.Green;
            }
            else if (_myType == "BlowdownFlowsheet")
            {
                border.BorderBrush = System.Windows.Media.Brushes.Green;

                if (_startBloAnalysisRun != null)
                    _startBloAnalysisRun.RaiseCanExecuteChanged();
                if (_stopBloAnalysisRun != null)
                    _stopBloAnalysisRun.RaiseCanExecuteChanged();
            }

            else if (CanRunColumn)
            {
                if (_isactive)
                    border.BorderBrush = System.Windows.Media.Brushes.Blue;
                else
                    border.BorderBrush = System.Windows.Media.Brushes.LightGray;
            }

            else if (GetFlowsheetName() == appSession.GetSpecTextValueFromSession("Document.0/Flowsht.1:Name"))
                border.BorderBrush = System.Windows.Media.Brushes.Blue;
            else
                border.BorderBrush = System.Windows.Media.Brushes.LightGray;

            // Refreshes the legend toggle only when it has been created.
            if (_displayLegend != null)
                _displayLegend.Refresh();
        }



        /// <summary>
        /// Bound to UpdateDisplayEvent in DoInitialization, so the header and path follow renames.
        /// </summary>
        private void OnUpdateHeader(UpdateDisplayEventArgs args)
        {
            UpdateHeader();

        }

        /// <summary>
        /// Rebuilds flowsheetPath and Header from the flowsheet's tagged name and returns the tag;
        /// returns empty without change while the handle is 0.
        /// </summary>
        private string UpdateHeader()
        {
            if (_myInstance == 0)
                return string.Empty;

            IHysysViewable flowSheetViewable = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
            string name = "Flowsheet " + (string)(flowSheetViewable.GetTextValue(":TaggedName"));

            // Takes the text inside the final parentheses; "Main (Sub1)" gives the name "Flowsheet
            // Main (Sub1)", the tag "Sub1" and the path "Flowsheet Sub1". Without a match the tag
            // is empty and the path is "Flowsheet ".
            Regex regex = new Regex(@"^Flowsheet .* \((?<TAG>.*)\)$");
            string fname = regex.Match(name).Groups["TAG"].Value;

            flowsheetPath = "Flowsheet " + fname;
            // Header rules: equipment analysis adds " (PSV)", dynamic and active flowsheets add
            // the solver-active suffix, blowdown shows the path, and otherwise the main flowsheet
            // is recognized by comparing the tag with the main flowsheet's name.
            if (InEquipmentAnalysis)
            {
                Header = name + " (PSV)";
            }
            else if (_myType == "DynamicFlowsheet")
            {
                Header = name + " - " + HysysFlowsheetResource.SolverActive;
            }
            else if (_myType == "BlowdownFlowsheet")
            {
                Header = flowsheetPath;
            }
            else if (CanRunColumn)
            {
                if (_isactive)
                    Header = name + " - " + HysysFlowsheetResource.SolverActive;
                else
                    Header = flowsheetPath;
            }

            else
            {
                var appSession = _formContainer.Resolve<IHysysAppSession>();

                if (fname == appSession.GetSpecTextValueFromSession("Document.0/Flowsht.1:Name"))
                    Header = name + " - " + HysysFlowsheetResource.SolverActive;
                else
                    Header = flowsheetPath;
            }
            return fname;
        }

        /// <summary>
        /// Reads the flowsheet's plain name through the stored handle; OnUpdateDisplay and
        /// CanExecuteDisplayOptimizer compare it with the main flowsheet's name.
        /// </summary>
        private string GetFlowsheetName()
        {
            IHysysViewable flowSheetViewable = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
            return flowSheetViewable.GetTextValue(":Name");
        }

        /// <summary>
        /// When the ClassicColor setting flips while the screen is loaded with a control, the
        /// control is torn down and rebuilt with the same handshake as Loaded, keeping the current
        /// zoom.
        /// </summary>
        private void OnConfigurationChanged(ConfigurationChangedEventArg arg)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();
            bool newClassic = appSession.GetConfigData("ClassicColor") == 1.0;
            if (newClassic != _isClassic && IsLoaded && _pfdCtrl != null)
            {
                var host1 = (WindowsFormsHost)panel.Children[0];
                if (host1 != null)
                {
                    // The live Zoom is saved before teardown and applied to the new control after
                    // layout.
                    _lastZoom = Zoom;

                    if (_pfdCtrl != null)
                    {
                        host1.Child = null;
                        _pfdCtrl.Dispose();
                        _pfdCtrl = null;
                        _sentCreate = false;
                    }
                    host1 = null;
                    panel.Children.RemoveAt(0);
                    HysHelperSignalWPFQueue.DispatchTask();
                    // Forced, because the screen is loaded and must get its new control even if
                    // visibility is being evaluated.
                    DoInitialization(true);

                    if (!_pfdCtrl.Created)
                    {
                        _pfdCtrl.CreateControl();
                    }
                    _initalizedNotLoaded = false;
                    _loading = true;
                    // Unlike Loaded, view commands are resumed whenever a script is playing back,
                    // and suspended again below on the same condition.
                    if (appSession.WPFPlayingBackScript())
                    {
                        appSession.WPFResumeViewCommands();
                    }
                    try
                    {
                        appSession.setClientWindow(_pfdCtrl.GetClientWindow());
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "HysysPfdControl.OnConfigurationChanged(): setting client window", false);
                        _loading = false;
                        return;
                    }
                    IHysysViewable fsview = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                    fsview.SendSyncMessage(null, "CreatePFDandView");

                    appSession.WPFEraseLoggedScriptCommand();
                    if (appSession.WPFPlayingBackScript())
                    {
                        appSession.WPFSuspendViewCommands();
                    }
                    _loading = false;

                    // After layout the zoom is synced, the saved zoom applied directly, and the
                    // display refreshed so header and border match the new control.
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (_pfdCtrl != null)
                        {
                            _settingZoom = true;
                            Zoom = _pfdCtrl.CurrentZoom();
                            _settingZoom = false;
                            if (_lastZoom != 0)
                            {
                                Zoom = _lastZoom;
                                _lastZoom = 0;
                            }
                        }

                        OnUpdateDisplay(null);
                    }), DispatcherPriority.Loaded);

                    // Runs at Background priority, after the Loaded-priority work above, and then
                    // Resets another active PFD screen as Loaded does.
                    Dispatcher.BeginInvoke((Action)(() =>
                        {
                            var appSession_1 = _formContainer.Resolve<IHysysAppSession>();
                            appSession_1.SendMsgToSession("Document.0:DummyMesage");
                            appSession_1.WPFEraseLoggedScriptCommand();
                            HysysShell.HysysShellWindow win = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
                            if (win.ActiveDocumentScreen != this)
                            {
                                if (win.ActiveDocumentScreen is HysysPfdControl)
                                    (win.ActiveDocumentScreen as HysysPfdControl).Reset(true);
                            }
                        }), DispatcherPriority.Background);
                }
            }
            // Stored in every case, so a change made while unloaded causes no rebuild;
            // DoInitialization reads the setting again when it builds the next control.
            _isClassic = newClassic;
        }


        /// <summary>
        /// Legend toggle bound to a PFD manager boolean; OnUpdateDisplay refreshes it once created.
        /// </summary>
        public HysysBooleanVariable DisplayLegend
        {
            get
            {
                if (_displayLegend == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _displayLegend = new HysysBooleanVariable(_formContainer, _myInstance, "PFDMgr.400:Boolean.212");
                }

                return _displayLegend;
            }
        }

        /// <summary>
        /// Forwards user zoom changes as a relative step: going from 1.0 to 2.0 sends (0.5 - 1) / 2
        /// = -0.25, and from 2.0 to 1.0 sends 0.5. Changes made under _settingZoom are skipped.
        /// </summary>
        protected override void OnZoomChanged(double oldValue, double newValue)
        {
            if (_settingZoom)
                return;

            if (_pfdCtrl != null)
            {
                _pfdCtrl.Zoom((oldValue / newValue - 1.0) / 2.0);
            }
        }

        /// <summary>
        /// Lets the control fit the diagram, then copies the resulting zoom into Zoom without
        /// sending it back.
        /// </summary>
        private void ExecuteZoomToFit(object arg)
        {
            if (_pfdCtrl == null)
                return;
            _pfdCtrl.ZoomToFit();


            _settingZoom = true;

            Zoom = _pfdCtrl.CurrentZoom();
            _settingZoom = false;
        }

        #region Edit menu

        /// <summary>
        /// Starts true so focus-driven help context works before the control reports any active
        /// form.
        /// </summary>
        private bool _pfdActive = true;

        /// <summary>
        /// The Loaded and Unloaded handlers do the control creation and teardown, since the ActiveX
        /// control can only live while the screen is in a window.
        /// </summary>
        public HysysPfdControl()
        {
            InitializeComponent();
            Loaded += HysysPfdControl_Loaded;
            Unloaded += HysysPfdControl_Unloaded;

        }



        /// <summary>
        /// Every focus arrival re-points help at the diagram when the PFD form is active.
        /// </summary>
        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            SetPFDHelpContext();
        }

        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewLostKeyboardFocus(e);
        }

        /// <summary>
        /// Sends the session's undo message and marks the routed command handled even without a
        /// container.
        /// </summary>
        void Undo_Executed(object sender, ExecutedRoutedEventArgs arg)
        {
            if (_formContainer != null)
            {
                IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
                appSession.SendMsgToSession("UndoLastAction");
            }
            arg.Handled = true;
        }

        /// <summary>
        /// Undo is allowed only when a session boolean reads exactly 1.0; without a container or
        /// session it stays disabled.
        /// </summary>
        void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
        {
            arg.CanExecute = false;
            if (_formContainer != null)
            {
                IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
                if (appSession != null)
                {
                    double? undo = appSession.GetSpecValueFromSession("Boolean.110");
                    arg.CanExecute = (undo == 1.0);
                }
            }
        }

        /// <summary>
        /// Cut runs through the window helper, but its availability uses the copy check.
        /// </summary>
        void Cut_Executed(object sender, ExecutedRoutedEventArgs arg)
        {
            CHysysWindowFuncs.DoCut();
            arg.Handled = true;
        }

        /// <summary>
        /// When cutting is not possible here, routing continues so an ancestor binding can still
        /// handle the command.
        /// </summary>
        void Cut_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
        {
            arg.CanExecute = CHysysWindowFuncs.CanCopy();

            if (arg.CanExecute == false)
                arg.ContinueRouting = true;
        }

        void Copy_Executed(object sender, ExecutedRoutedEventArgs arg)
        {
            CHysysWindowFuncs.DoCopy();
            arg.Handled = true;
        }

        /// <summary>
        /// Copy, copy special and paste follow the same rule: a false check lets routing continue
        /// to ancestors.
        /// </summary>
        void Copy_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
        {
            arg.CanExecute = CHysysWindowFuncs.CanCopy();

            if (arg.CanExecute == false)
                arg.ContinueRouting = true;
        }

        void CopySpecial_Executed(object sender, ExecutedRoutedEventArgs arg)
        {
            CHysysWindowFuncs.DoCopySpecial();
            arg.Handled = true;
        }

        void CopySpecial_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
        {
            arg.CanExecute = CHysysWindowFuncs.CanCopySpecial();

            if (arg.CanExecute == false)
                arg.ContinueRouting = true;
        }

        void Paste_Executed(object sender, ExecutedRoutedEventArgs arg)
        {
            CHysysWindowFuncs.DoPaste();
            arg.Handled = true;
        }

        void Paste_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
        {
            arg.CanExecute = CHysysWindowFuncs.CanPaste();

            if (arg.CanExecute == false)
                arg.ContinueRouting = true;
        }

        /// <summary>
        /// Imports objects from a file into the flowsheet; no enabling moniker is set.
        /// </summary>
        public ICommand PasteFromFileCommand
        {
            get
            {
                if (_pasteFromFileCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _pasteFromFileCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "ImportObjects", "");
                }

                return _pasteFromFileCommand;
            }
        }

        /// <summary>
        /// View-model form of copy special; ActiveFormChanged and the "Selection" hint raise its
        /// CanExecuteChanged.
        /// </summary>
        public ICommand CopySpecialCommand
        {
            get
            {
                if (_copySpecialCommand == null)
                {
                    _copySpecialCommand = new DelegateCommand<object>(ExecutedCopySepcial, CanExecuteCopySpecial);
                }

                return _copySpecialCommand;
            }
        }

        private void ExecutedCopySepcial(object arg)
        {
            CHysysWindowFuncs.DoCopySpecial();
        }

        private bool CanExecuteCopySpecial(object arg)
        {

            return CHysysWindowFuncs.CanCopySpecial();
        }

        public string CopySpecialText
        {
            get
            {
                // For example "Copy &Special" becomes "Copy Special".
                string text = CHysysWindowFuncs.CopySpecialText();
                // access-key ampersands are stripped so the text is shown as it is
                string ControlText = text.Replace(@"&", @"");
                return ControlText;
            }
        }

        /// <summary>
        /// Exports the selected objects to a file, enabled through the selection count moniker.
        /// </summary>
        public ICommand CopyToFileCommand
        {
            get
            {
                if (_copyToFileCommand == null)
                {
                    if ((flowsheetPath == null) || (_myInstance == 0))
                        return null;

                    _copyToFileCommand = new HysysMessageCommand(_formContainer, _myInstance, "", "ExportObjects", "")
                    {
                        EnabledMoniker = "PFDMgr.400:Count.200.0"
                    };

                }

                return _copyToFileCommand;
            }
        }


        /// <summary>
        /// Help is offered only when the help manager holds a non-zero id.
        /// </summary>
        void Help_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            IHysysHelpManager hHelpMan = _formContainer.Resolve<IHysysHelpManager>();
            e.CanExecute = (hHelpMan.ID != 0);
        }

        /// <summary>
        /// Publishes the current help id as the topic for whatever handles ShowHelpEvent.
        /// </summary>
        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysHelpManager hHelpMan = _formContainer.Resolve<IHysysHelpManager>();
            _formContainer.Resolve<IEventAggregator>().GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs { Topic = hHelpMan.ID });

            e.Handled = true;
        }

        /// <summary>
        /// A dynamic current flowsheet opens its owner's integrator view; any other type opens the
        /// integrator under the main flowsheet's solver.
        /// </summary>
        public void ExecuteDisplayIntegrator(object sender, ExecutedRoutedEventArgs e)
        {
            var appSession = _formContainer.Resolve<IHysysAppSession>();

            if (appSession != null)
            {
                e.Handled = true;

                if (appSession.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType") == "DynamicFlowsheet")
                {
                    appSession.SendMsgToSession("Document.0/FlowSht.301/MyOwner:View IntegratorView");
                }
                else
                {
                    appSession.SendMsgToSession("Document.0/FlowSht.1/Solver.400/Integrator.300:View");
                }
            }
        }

        public void ExecuteDisplayOptimizer(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();

            if (appSession != null)
            {
                e.Handled = true;

                appSession.SendMsgToSession("Document.0:Optimizer");
            }
        }

        /// <summary>
        /// The optimizer command is enabled only on the main flowsheet's screen, and routing stops
        /// here so ancestors cannot override that.
        /// </summary>
        public void CanExecuteDisplayOptimizer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.ContinueRouting = false;
            e.Handled = true;

            e.CanExecute = GetFlowsheetName() == _formContainer.Resolve<IHysysAppSession>().GetSpecTextValueFromSession("Document.0/Flowsht.1:Name");


        }

        public void ExecuteDisplayMainProperties(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();

            if (appSession != null)
            {
                e.Handled = true;

                appSession.SendMsgToSession("Document.0:View");
            }
        }

        public void ExecuteDisplayReportManager(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            if (appSession != null)
            {
                appSession.SendMsgToSession("Document.0/ReportMgr.200:View");
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sends the strip chart message to this flowsheet through a one-off command.
        /// </summary>
        public void ExecuteDisplayStripChart(object sender, ExecutedRoutedEventArgs e)
        {
            HysysMessageCommand message = new HysysMessageCommand(_formContainer, _myInstance, "", "StripChartMgr", "");
            message.Execute(null);
            e.Handled = true;
        }

        /// <summary>
        /// Input summary is enabled when a document boolean reads anything but 0; routing stops
        /// here only when a session exists.
        /// </summary>
        public void CanExecuteDisplayInputSummary(object sender, CanExecuteRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            if (appSession != null)
            {
                e.CanExecute = !((double)appSession.GetSpecValueFromSession("Document.0/LockTight.200:Boolean.204") == 0d);
                e.Handled = true;
                e.ContinueRouting = false;
            }
        }

        public void ExecuteDisplayInputSummary(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            if (appSession != null)
            {

                appSession.SendMsgToSession("Document.0:View PrintSpecFlowsheetView");
                e.Handled = true;
            }
        }


        public void ExecuteDynamicProfilingTool(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            if (appSession != null)
            {
                appSession.SendMsgToSession("Document.0/FlowSht.1/Solver.400/Integrator.300:View ProfileView");
                e.Handled = true;
            }
        }


        public void ExecuteDisplayDCS(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            if (appSession != null)
            {
                appSession.SendMsgToSession("Document.0:DCS");
                e.Handled = true;
            }
        }




        /// <summary>
        /// Copies the fixed size table into the bindable list.
        /// </summary>
        private void CreateFontSizeList()
        {
            FontSizeList = CommonSizes.ToList();
        }

        private void CreateFontNameList()
        {
            // The wrapper returns comma-separated names; a trailing comma is trimmed before
            // splitting, so "B,A," gives the sorted list A, B.
            List<string> fontNames = RensaVexUnmanagedWrapper.CControlsHelper.LocalizableFonts().TrimEnd(',').Split(',').ToList();
            fontNames.Sort();
            FontNameList = fontNames;
        }

        /// <summary>
        /// Edits the selected text object; UpdateFontValues decides IsFontEditable, and the
        /// "Selection" hint re-queries this command.
        /// </summary>
        public ICommand EditText
        {
            get
            {
                if (_editText == null)
                {
                    _editText = new DelegateCommand<Object>(EditText_Executed, EditText_CanExecute);
                }

                return _editText;
            }
        }

        void EditText_Executed(object arg)
        {
            if (_myInstance != 0)
            {
                _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance).SendMessage("PFDMgr.400", "EditSelectedText");
            }
        }

        /// <summary>
        /// Requires editable font state, a handle and a PFD manager boolean reading exactly 1.
        /// </summary>
        private bool EditText_CanExecute(object arg)
        {
            return IsFontEditable && _myInstance != 0 && _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance).GetRealValue("PFDMgr.400:Boolean.210") == 1;
        }

        /// <summary>
        /// Reads the selection's style text "name,size,style" and fills the font ribbon properties;
        /// an empty style turns editing off and clears name and flags.
        /// </summary>
        void UpdateFontValues()
        {
            int nameIdx = 0;
            string fontName = string.Empty;

            if (_myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>();
                string styleStr = HView.GetViewableFromHandle(_myInstance).GetValue("PFDMgr.400:ExtraData.202", ViewableReqType.String);

                if (string.IsNullOrEmpty(styleStr))
                {
                    FontNameValue = null;
                    IsFontEditable = false;
                    FontBold = false;
                    FontUnderScore = false;
                    FontItalic = false;
                    return;
                }

                string[] styles = styleStr.Split(',');


                fontName = styles[0];
                int fontSize = 0;
                // A size that does not parse or is 1 or less becomes 12; "FontA,x,0" shows size
                // 12.
                if (!int.TryParse(styles[1], NumberStyles.Any, CultureInfo.InvariantCulture, out fontSize) || fontSize <= 1)
                {
                    fontSize = 12;
                }

                FontSizeValue = fontSize;

                int fontStyleNumber = 0;

                // Style bits: 1 bold, 2 italic, 4 underline; style 5 sets bold and underline. An
                // unparsed style leaves the flags unchanged.
                if (int.TryParse(styles[2], NumberStyles.Any, CultureInfo.InvariantCulture, out fontStyleNumber))
                {
                    FontBold = ((fontStyleNumber & 1) == 1);
                    FontItalic = ((fontStyleNumber & 2) == 2);
                    FontUnderScore = ((fontStyleNumber & 4) == 4);
                }

                IsFontEditable = true;
            }

            // Looks the selected font name up in the sorted list and shows the matching entry.
            for (int i = 0; i < FontNameList.Count; i++)
            {
                if (FontNameList[i] == fontName)
                {
                    nameIdx = i;
                    break;
                }
            }
            if (nameIdx >= 0)
                FontNameValue = FontNameList[nameIdx];
        }

        /// <summary>
        /// True once a text style has been read; it gates the font commands and color writes.
        /// </summary>
        public static DependencyProperty IsFontEditableProperty = DependencyProperty.Register("IsFontEditable", typeof(bool), typeof(HysysPfdControl), new FrameworkPropertyMetadata(false));
        public bool IsFontEditable
        {
            get { return (bool)GetValue(IsFontEditableProperty); }
            set { SetValue(IsFontEditableProperty, value); }
        }

        public List<Double> FontSizeList { get; private set; }


        public static DependencyProperty FontSizeValueProperty = DependencyProperty.Register("FontSizeValue", typeof(Double), typeof(HysysPfdControl), new FrameworkPropertyMetadata(0.0, null));
        public Double FontSizeValue
        {
            get { return (Double)GetValue(FontSizeValueProperty); }
            set { SetValue(FontSizeValueProperty, value); }
        }

        public static DependencyProperty FontBoldProperty = DependencyProperty.Register("FontBold", typeof(bool), typeof(HysysPfdControl), new FrameworkPropertyMetadata(false, null));
        public bool FontBold
        {
            get { return (bool)GetValue(FontBoldProperty); }
            set { SetValue(FontBoldProperty, value); }
        }

        ICommand _pfsSetFontBoldCommand;
        /// <summary>
        /// Writes the bold bit of the style text from the FontBold property, so the property must
        /// hold the new state before the command runs.
        /// </summary>
        public ICommand PFSSetFontBoldCommand
        {
            get
            {
                if (_pfsSetFontBoldCommand == null)
                {
                    _pfsSetFontBoldCommand = new DelegateCommand<object>(this.ExecutePFSSetFontBoldCommand);
                }
                return _pfsSetFontBoldCommand;
            }
        }

        /// <summary>
        /// Re-reads the style so size and other bits are kept; with style 4 and FontBold true it
        /// writes 5, with FontBold false and style 5 it writes 4.
        /// </summary>
        private void ExecutePFSSetFontBoldCommand(object parameter)
        {
            if (_myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                string styleStr = HView.GetValue("PFDMgr.400:ExtraData.202", ViewableReqType.String);

                if (string.IsNullOrEmpty(styleStr))
                {
                    FontNameValue = null;
                    IsFontEditable = false;
                    return;
                }

                string[] styles = styleStr.Split(',');

                int fontStyleNumber = 0;
                int.TryParse(styles[2], NumberStyles.Any, CultureInfo.InvariantCulture, out fontStyleNumber);

                if (FontBold)
                {
                    fontStyleNumber = fontStyleNumber | 1;
                }
                else
                {
                    fontStyleNumber = fontStyleNumber & ~1;
                }

                string newStyleStr = styles[0] + "," + styles[1] + "," + fontStyleNumber.ToString(CultureInfo.InvariantCulture);

                HView.SetValue("PFDMgr.400:ExtraData.202", newStyleStr, ViewableReqType.String);
            }
        }

        public static DependencyProperty FontItalicProperty = DependencyProperty.Register("FontItalic", typeof(bool), typeof(HysysPfdControl), new FrameworkPropertyMetadata(false, null));
        public bool FontItalic
        {
            get { return (bool)GetValue(FontItalicProperty); }
            set { SetValue(FontItalicProperty, value); }
        }

        ICommand _pfsSetFontItalicCommand;
        /// <summary>
        /// Same rewrite as the bold command using bit 2; style 1 with FontItalic true becomes 3.
        /// </summary>
        public ICommand PFSSetFontItalicCommand
        {
            get
            {
                if (_pfsSetFontItalicCommand == null)
                {
                    _pfsSetFontItalicCommand = new DelegateCommand<object>(this.ExecutePFSSetFontItalicCommand);
                }
                return _pfsSetFontItalicCommand;
            }
        }

        private void ExecutePFSSetFontItalicCommand(object parameter)
        {
            if (_myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                string styleStr = HView.GetValue("PFDMgr.400:ExtraData.202", ViewableReqType.String);

                if (string.IsNullOrEmpty(styleStr))
                {
                    FontNameValue = null;
                    IsFontEditable = false;
                    return;
                }

                string[] styles = styleStr.Split(',');

                int fontStyleNumber = 0;
                int.TryParse(styles[2], NumberStyles.Any, CultureInfo.InvariantCulture, out fontStyleNumber);

                if (FontItalic)
                {
                    fontStyleNumber = fontStyleNumber | 2;
                }
                else
                {
                    fontStyleNumber = fontStyleNumber & ~2;
                }

                string newStyleStr = styles[0] + "," + styles[1] + "," + fontStyleNumber.ToString(CultureInfo.InvariantCulture);

                HView.SetValue("PFDMgr.400:ExtraData.202", newStyleStr, ViewableReqType.String);
            }
        }

        public static DependencyProperty FontUnderScoreProperty = DependencyProperty.Register("FontUnderScore", typeof(bool), typeof(HysysPfdControl), new FrameworkPropertyMetadata(false));
        public bool FontUnderScore
        {
            get { return (bool)GetValue(FontUnderScoreProperty); }
            set { SetValue(FontUnderScoreProperty, value); }
        }
        ICommand _pfsSetFontUnderScoreCommand;
        /// <summary>
        /// Same rewrite using bit 4; style 3 with FontUnderScore true becomes 7.
        /// </summary>
        public ICommand PFSSetFontUnderScoreCommand
        {
            get
            {
                if (_pfsSetFontUnderScoreCommand == null)
                {
                    _pfsSetFontUnderScoreCommand = new DelegateCommand<object>(this.ExecutePFSSetFontUnderScoreCommand);
                }
                return _pfsSetFontUnderScoreCommand;
            }
        }

        private void ExecutePFSSetFontUnderScoreCommand(object parameter)
        {
            if (_myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                string styleStr = HView.GetValue("PFDMgr.400:ExtraData.202", ViewableReqType.String);

                if (string.IsNullOrEmpty(styleStr))
                {
                    FontNameValue = null;
                    IsFontEditable = false;
                    return;
                }

                string[] styles = styleStr.Split(',');

                int fontStyleNumber = 0;
                int.TryParse(styles[2], NumberStyles.Any, CultureInfo.InvariantCulture, out fontStyleNumber);

                if (FontUnderScore)
                {
                    fontStyleNumber = fontStyleNumber | 4;
                }
                else
                {
                    fontStyleNumber = fontStyleNumber & ~4;
                }

                string newStyleStr = styles[0] + "," + styles[1] + "," + fontStyleNumber.ToString(CultureInfo.InvariantCulture);

                HView.SetValue("PFDMgr.400:ExtraData.202", newStyleStr, ViewableReqType.String);
            }
        }

        /// <summary>
        /// Caller sets this before UpdateFontSize to let one size change reach the engine;
        /// UpdateFontSize clears it on every call.
        /// </summary>
        public bool SendFontSizeSelectionChangeToEngine
        {
            get { return _sendFontSizeSelectionChangeToEngine; }
            set { _sendFontSizeSelectionChangeToEngine = value; }
        }
        protected bool _sendFontSizeSelectionChangeToEngine = false;

        /// <summary>
        /// Writes the size at list position idx into the style text when the flag is set, oldValue
        /// is non-null and the size differs from the stored one; index 7 is 10, so "FontA,12,1"
        /// becomes "FontA,10,1".
        /// </summary>
        public void UpdateFontSize(int idx, object oldValue)
        {
            if (idx >= 0 && _sendFontSizeSelectionChangeToEngine && _myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                string styleStr = HView.GetValue("PFDMgr.400:ExtraData.202", ViewableReqType.String);

                if (string.IsNullOrEmpty(styleStr))
                {
                    FontNameValue = null;
                    IsFontEditable = false;
                    return;
                }

                string[] styles = styleStr.Split(',');

                string fontSize = FontSizeList[idx].ToString(CultureInfo.InvariantCulture);
                double oldFontSize = -1;
                double.TryParse(styles[1], out oldFontSize);
                if (oldValue != null && Math.Abs(FontSizeList[idx] - oldFontSize) > 0.00001)
                {
                    string newStyleStr = styles[0] + "," + fontSize + "," + styles[2];

                    HView.SetValue("PFDMgr.400:ExtraData.202", newStyleStr, ViewableReqType.String);
                }
            }
            // Cleared even when nothing was written, so each engine write needs the flag set
            // again.
            _sendFontSizeSelectionChangeToEngine = false;
        }
        protected string colorSchemeCombSelected = null;
        /// <summary>
        /// Returns the color scheme option at idx and remembers it as the current choice; an index
        /// out of range or a handle of 0 gives empty.
        /// </summary>
        public string UpdateColorStyle(int idx, object oldValue)
        {
            if (_myInstance != 0 && idx >= 0 && idx < ColorScheme.Options.Count)
            {
                var op = ColorScheme.Options.ToList<string>();
                if (op.Count == 0)//Prevent auto-correct breaking
                {
                    return "";
                }

                string newIdx = ColorScheme.Options[idx];
                if (oldValue != null)
                {
                    // A selection equal to the previous value keeps the remembered choice
                    // unchanged.
                    if (newIdx != oldValue.ToString())
                    {
                        colorSchemeCombSelected = newIdx;
                    }
                }
                else
                {
                    if (newIdx != null)
                    {
                        colorSchemeCombSelected = newIdx;
                    }
                }
                return colorSchemeCombSelected;
            }
            return "";
        }

        public List<String> FontNameList { get; private set; }


        public static DependencyProperty FontNameValueProperty = DependencyProperty.Register("FontNameValue", typeof(string), typeof(HysysPfdControl), new FrameworkPropertyMetadata(null, null));
        public string FontNameValue
        {
            get { return (string)GetValue(FontNameValueProperty); }
            set { SetValue(FontNameValueProperty, value); }
        }

        /// <summary>
        /// Replaces only the name part of the style text, and only when it differs; an empty name
        /// or a handle of 0 does nothing.
        /// </summary>
        public void UpdateFontName(string newFont)
        {
            if (!string.IsNullOrEmpty(newFont) && _myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                string styleStr = HView.GetValue("PFDMgr.400:ExtraData.202", ViewableReqType.String);

                if (string.IsNullOrEmpty(styleStr))
                {
                    FontNameValue = null;
                    IsFontEditable = false;
                    return;
                }

                string[] styles = styleStr.Split(',');

                if (newFont != styles[0])
                {
                    string newStyleStr = newFont + "," + styles[1] + "," + styles[2];

                    HView.SetValue("PFDMgr.400:ExtraData.202", newStyleStr, ViewableReqType.String);
                }
            }
        }

        /// <summary>
        /// Creates and opens a tray sizing utility through the session's utility view manager.
        /// </summary>
        public void ExecuteAddTraySizingUtility(object sender, ExecutedRoutedEventArgs e)
        {
            IHysysAppSession appSession = _formContainer.Resolve<IHysysAppSession>();
            if (appSession != null)
            {
                appSession.SendMsgToSession("Document.0/UtilViewManagerObject.501.2:CreateAndView TraySizingUtilityObject");
                e.Handled = true;
            }
        }

        #endregion


        /// <summary>
        /// Color shown in the font color picker; UpdateFontColor fills it and UpdateTextColor
        /// writes user choices back.
        /// </summary>
        public Color FontColorValue
        {
            get { return (Color)GetValue(FontColorValueProperty); }
            set { SetValue(FontColorValueProperty, value); }
        }

        public static DependencyProperty FontColorValueProperty =
            DependencyProperty.Register("FontColorValue", typeof(Color), typeof(HysysPfdControl),
                                        new FrameworkPropertyMetadata(default(Color), null));


        /// <summary>
        /// Writes a new text color for the selection when this screen is the active document, the
        /// font is editable, and the color differs from the engine's current one.
        /// </summary>
        public void UpdateTextColor(Color? newColor)
        {
            IShellMainWindow win = _formContainer.Resolve<IShellMainWindow>();
            if (win != null)
            {
                // Only the active document screen writes the color; other screens return at once.
                if (win.ActiveDocumentScreen != this)
                {
                    return;//This fix CR747172 and CR 747366 
                }
            }
            if (!_settingColor && IsFontEditable && _myInstance != 0)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);

                if (IsFontEditable)
                {
                    string xmlColor = HView.GetValue("PFDMgr.400:ExtraData.203", ViewableReqType.Label);

                    if (!string.IsNullOrEmpty(xmlColor))
                    {
                        using (XmlTextReader r = new XmlTextReader(xmlColor, XmlNodeType.Element, null))
                        {
                            if (r.ReadToDescendant("rgb"))
                            {
                                string rgb = r.ReadString();

                                if (!string.IsNullOrEmpty(rgb))
                                {
                                    string[] colors = rgb.Split(' ');

                                    // The stored color is space-separated components inside an rgb
                                    // element; a write happens only when at least one component
                                    // differs, and a null color writes nothing.
                                    if (newColor.HasValue)
                                        if (newColor.Value.R != Convert.ToByte(colors[0], CultureInfo.InvariantCulture)
                                            || newColor.Value.G != Convert.ToByte(colors[1], CultureInfo.InvariantCulture)
                                            || newColor.Value.B != Convert.ToByte(colors[2], CultureInfo.InvariantCulture))
                                        {

                                            // The new value is sent as comma-separated components,
                                            // for example 255,0,0.
                                            string newRGB = newColor.Value.R.ToString(CultureInfo.InvariantCulture) + "," + newColor.Value.G.ToString(CultureInfo.InvariantCulture) + "," + newColor.Value.B.ToString(CultureInfo.InvariantCulture);
                                            HView.SetValue("PFDMgr.400:ExtraData.203", newRGB, ViewableReqType.Label);
                                        }

                                }
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Loads the selection's text color into FontColorValue under _settingColor; without a
        /// handle, an editable font or a readable rgb element the color becomes black.
        /// </summary>
        private void UpdateFontColor()
        {
            if (_myInstance != 0 && IsFontEditable)
            {
                var HView = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                string xmlColor = HView.GetValue("PFDMgr.400:ExtraData.203", ViewableReqType.Label);

                if (!string.IsNullOrEmpty(xmlColor))
                {
                    using (XmlTextReader r = new XmlTextReader(xmlColor, XmlNodeType.Element, null))
                    {
                        if (r.ReadToDescendant("rgb"))
                        {
                            string rgb = r.ReadString();

                            if (!string.IsNullOrEmpty(rgb))
                            {
                                string[] colors = rgb.Split(' ');

                                _settingColor = true;
                                FontColorValue = Color.FromRgb(Convert.ToByte(colors[0], CultureInfo.InvariantCulture), Convert.ToByte(colors[1], CultureInfo.InvariantCulture),
                                    Convert.ToByte(colors[2], CultureInfo.InvariantCulture));
                                _settingColor = false;
                                return;
                            }
                        }
                    }
                }
            }

            _settingColor = true;
            FontColorValue = Colors.Black;
            _settingColor = false;
        }

        public void Dispose()
        {
        }


        private void Dispose(bool disposing)
        {
        }

        #endregion


        /// <summary>
        /// Raised for the lazy command properties, label properties, PFD list and the other values
        /// the ribbon binds to.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChangedEvent(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }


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
        /// Runs the routed copy-special command on this element when it can execute here.
        /// </summary>
        void CopyWithLabelsCommand_Exectued(object arg)
        {
            if (HysysCommands.CopySpecial.CanExecute(null, this))
                HysysCommands.CopySpecial.Execute(null, this);
        }

        /// <summary>
        /// Disables or re-enables the whole screen, but only while it is loaded with a control;
        /// otherwise the request is ignored.
        /// </summary>
        public void LockForInput(bool inputLocked)
        {
            if (IsLoaded && _pfdCtrl != null)
            {
                if (inputLocked)
                {
                    IsEnabled = false;
                }
                else
                {
                    IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Shift state kept between key down and key up, since the arrow handling needs it.
        /// </summary>
        private bool shift = false;
        /// <summary>
        /// Arrow keys scroll the diagram through the control; the event still goes to the base
        /// afterwards.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (_pfdCtrl != null)
            {
                if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                    shift = true;
                else if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Right || e.Key == Key.Left)
                {
                    try
                    {
                        // Arrow codes: up 6, down 7, right 4, left 5; with shift held each code is
                        // 4 lower, so shift+up sends 2.
                        int key = 4;
                        switch (e.Key)
                        {
                            case Key.Up:
                                key = 6; if (shift) key = 2; break;
                            case Key.Down:
                                key = 7; if (shift) key = 3; break;
                            case Key.Right:
                                key = 4; if (shift) key = 0; break;
                            case Key.Left:
                                key = 5; if (shift) key = 1; break;
                        }
                        _pfdCtrl.DoKeyScroll(key);
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        //swallow this exception.
                        //this exception should not happen, but from time to time it happens.
                    }
                }
            }
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Clears the shift state when either shift key is released.
        /// </summary>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
                shift = false;
            base.OnPreviewKeyUp(e);
        }


        /// <summary>
        /// When active and loaded with a control, posts a window message to the control's client
        /// window, gives it focus and refreshes the display after layout; a client window of 0 or a
        /// failed query stops after logging.
        /// </summary>
        public void Reset(bool active)
        {
            if (IsLoaded && _pfdCtrl != null)
            {
                if (active)
                {
                    int wnd = 0;
                    try
                    {
                        wnd = _pfdCtrl.GetClientWindow();
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "HysysPfdControl.Reset()", false);
                        wnd = 0;
                    }
                    if (wnd != 0)
                    {

                        SendMessage(new IntPtr(wnd), 0x8002, IntPtr.Zero, IntPtr.Zero);

                        //Focus swallowed by the hidden iconfied dialog window?
                        SetFocus(new IntPtr(wnd));

                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            OnUpdateDisplay(null);
                        }), DispatcherPriority.Loaded);
                    }
                }
            }
        }

        /// <summary>
        /// Set during DoInitialization; the ribbon embedding interface reads it through
        /// TargetRibbonTab.
        /// </summary>
        public string TargetEmbeddedRibbonTab { get; private set; }

        string IRibbonEmbeddable.TargetRibbonTab { get { return TargetEmbeddedRibbonTab; } }

        /// <summary>
        /// Ribbon groups handed to the embedding host through the interface.
        /// </summary>
        private readonly List<RibbonGroup> _embeddedRibbonGroups = new List<RibbonGroup>();
        IEnumerable<RibbonGroup> IRibbonEmbeddable.RibbonGroups { get { return _embeddedRibbonGroups; } }
        
        /// <summary>
        /// Same lookup as FlowsheetViewable, exposed for the viewable presenter interface.
        /// </summary>
        public IHysysViewable Viewable
        {
            get { return _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance); }
        }

        /// <summary>
        /// Forwards to the shell window when it is a HysysShellWindow; otherwise nothing happens.
        /// </summary>
        void ToggleSM(object sender, RoutedEventArgs arg)
        {
            HysysShell.HysysShellWindow win = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
            if (win != null)
                win.ToggleSM(sender, arg);
        }

        void ToggleEO(object sender, RoutedEventArgs arg)
        {
            HysysShell.HysysShellWindow win = _formContainer.Resolve<IShellMainWindow>() as HysysShell.HysysShellWindow;
            if (win != null)
                win.ToggleEO(sender, arg);
        }
    }
}
