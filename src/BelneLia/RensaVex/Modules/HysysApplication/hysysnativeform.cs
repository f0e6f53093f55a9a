/*
 * Hosts a native ActiveX control (AxHysysPfdCtrl) inside a WPF screen through a WindowsFormsHost
 * and binds it to one viewable object found from a saved moniker or a handle. CreateScreen
 * resolves the form, restores saved parameters and calls InitializeScreen, which runs
 * DoInitialization to look up the viewable, record its handle and name, and build the host when
 * the form is visible. The Loaded handler finishes the setup: it creates or re-creates the
 * control, points the session at the control's client window, sends the view message, and later
 * sets up context help on the dispatcher. Between these steps the form keeps its header in step
 * with renames through UpdateDisplayEvent, forwards same-process drag-and-drop packages to the
 * control, and blocks the engine while its top-level window is being moved or resized. Closing and
 * OnClosed release the control, the host and the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using RensaVexUnmanagedWrapper;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.LanroVex.MMControls;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.Visualisation.CommonShell;
using AxHysysPfdCtrlLib;
using Infragistics.Windows;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Events;
using Odf2Xaml;

namespace BelneLia.RensaVex.Modules.HysysApplication {
    /// <summary>
    /// Interaction logic for Nativeform.xaml
    /// </summary>
    public partial class HysysNativeForm : HysysScreenControl, IRibbonEmbeddable, INotifyPropertyChanged, IDisposable, IComponentConnector {
        /// <summary>
        /// Container passed to InitializeScreen; event handlers use it for their resolves, while
        /// the constructor's container goes to UnityContainer.
        /// </summary>
        private IUnityContainer _formContainer;
        private AxHysysPfdCtrl _pfdCtrl;
        private WindowsFormsHost _host;
        private ShowFormEventArgs _eventArgs;
        /// <summary>
        /// Handle of the bound viewable, set by DoInitialization. OnUpdateDisplay and both Matches
        /// overloads look the viewable up again from this value, and Matches treats 0 as matching
        /// nothing.
        /// </summary>
        private long _myInstance;
        /// <summary>
        /// Last known "Name" of the viewable. OnUpdateDisplay compares it with the current name to
        /// find renames and to patch the header text.
        /// </summary>
        private string _viewableName;
        private SubscriptionToken _updateDisplayToken;
        /// <summary>
        /// Set once the view message has been sent in the Loaded handler. Closing and the re-create
        /// path set it back to null so the next load sends the view again.
        /// </summary>
        private IHysysViewable m_Viewable;
        /// <summary>
        /// File name of the "odf" parameter, without folder or extension. It is given to the help
        /// manager as ObjectName.
        /// </summary>
        private string problem;
        /// <summary>
        /// View name last sent to the viewable; the help manager uses it as ViewName.
        /// </summary>
        private string _defview;
        /// <summary>
        /// Parameters either restored from saved screen state or copied from the show-form
        /// arguments on first initialization. The keys read here are "moniker", "handle", "view"
        /// and "odf".
        /// </summary>
        private CxvParameterCollection _savedParameters;
        /// <summary>
        /// Package taken from DragEnter. DragOver and Drop use it, and DragLeave and Drop clear it.
        /// </summary>
        private DragDropPackage _package;

        private readonly List<RibbonGroup> _embeddedRibbonGroups = new List<RibbonGroup>();

        /// <summary>
        /// Only wires handlers here. The native control is not created until DoInitialization runs
        /// while the form is visible.
        /// </summary>
        public HysysNativeForm(IUnityContainer container) {
            this.InitializeComponent();
            UnityContainer = container;
            Loaded += this.HysysNativeForm_Loaded;
            Unloaded += this.HysysNativeForm_Unloaded;
            SizeChanged += this.HysysNativeForm_SizeChanged;
            SetupDragHandlers();
            // Follows changes of the presentation source, so the window-procedure hook in
            // CustomProc always sits on the current top-level HwndSource.
            PresentationSource.AddSourceChangedHandler(this, new SourceChangedEventHandler(handleHooks));
            panel.SizeChanged += new SizeChangedEventHandler(Panel_SizeChanged);
            Closing += HysysNativeForm_Closing;
        }

        /// <summary>
        /// Releases the native control before the host that owns it, then takes the host out of the
        /// panel.
        /// </summary>
        private void HysysNativeForm_Closing(object sender, CancelEventArgs e) {
            m_Viewable = null;
            if (_pfdCtrl != null) {
                // Unsubscribes before Dispose so no object command reaches a form whose control is
                // gone.
                _pfdCtrl.OnObjectCommand -= _pfdCtrl_OnObjectCommand;
                _pfdCtrl.Dispose();
                _pfdCtrl = null;
            }

            if (_host != null) {
                panel.Children.Remove(_host);
                _host.Dispose();
                _host = null;
            }
        }

        private void Panel_SizeChanged(object sender, SizeChangedEventArgs e) { }

        public static string FactoryKey => HysysShell.Infrastructure.ScreenFactoryKeys.HysysNativeFormFactory;

        public string FormKey { get; private set; }

        /// <summary>
        /// Returns null when the subject is not a form subject, or when the saved moniker is null
        /// or still holds the "UNSETMONIKER" text. In those cases no screen is created from the
        /// saved state.
        /// </summary>
        public static HysysNativeForm CreateScreen(IUnityContainer container, ScreenSubject screenSubject, ScreenState screenState) {
            // Just a safety, since the factory takes care checking for null and the right object type
            if (!(screenSubject is HysysFormScreenSubject)) {
                return null;
            }

            var control = container.Resolve<HysysNativeForm>();

            var state = screenState as HysysFormScreenState;
            if (state != null && state.Parameters != null) {
                control._savedParameters = state.Parameters;
                // Only the first "moniker" parameter is checked.
                CxvParameter param = control._savedParameters.FirstOrDefault(delegate(CxvParameter p) {
                    return p.Name == "moniker";
                });
                if (param != null) {
                    if (param.Value == null
                            || param.Value.ToString().Contains("UNSETMONIKER")) {
                        return null;
                    }
                }
            }

            control.InitializeScreen(container, screenSubject, screenState);

            return control;
        }

        /// <summary>
        /// Builds the state to persist. Each "handle" parameter is replaced by a "moniker" read
        /// from the viewable's "PersistMoniker", because DoInitialization finds saved forms by
        /// moniker; all other parameters are copied by name and value.
        /// </summary>
        public override ScreenState SaveState() {
            var parameters = new CxvParameterCollection();

            if (_savedParameters != null) {
                foreach (var param in _savedParameters) {
                    if (param.Name == "handle") {
                        // The cast requires the handle value to be a boxed long, as
                        // DoInitialization stores it.
                        IHysysViewable hysysViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle((long)param.Value);
                        parameters.Add(new CxvParameter {Name = "moniker", Value = hysysViewable.GetTextValue("PersistMoniker")});
                    } else {
                        parameters.Add(new CxvParameter {Name = param.Name, Value = param.Value});
                    }
                }
            }

            // Only Zoom is carried over from the base state into the form-specific state.
            ScreenState vanilla = base.SaveState();
            return new HysysFormScreenState(parameters) {Zoom = vanilla.Zoom};
        }

        /// <summary>
        /// Cloning is turned off, and title format, title moniker, form key and header are copied
        /// from the subject's show-form arguments. DoInitialization's result is not used here; if
        /// the form is not visible yet, the Loaded handler repeats the initialization.
        /// </summary>
        public override void InitializeScreen(IUnityContainer container, ScreenSubject screenSubjectOpaque, ScreenState screenStateOpaque) {
            AllowCloning = false;

            _formContainer = container;
            var screenSubject = screenSubjectOpaque as HysysFormScreenSubject;
            _eventArgs = screenSubject.ShowFormArgs;

            TitleFormat = screenSubject.TitleFormat;
            FormTitleMoniker = screenSubject.FormTitleMoniker;
            FormKey = _eventArgs.FormKey;
            Header = _eventArgs.Header;
            DoInitialization();
        }

        /// <summary>
        /// Finds the viewable in one of two ways: from saved "moniker" parameters, or otherwise
        /// from the "handle" in the show-form arguments. Returns false if none is found, its handle
        /// is 0, or the form is not visible. Returns true after a new host and control have been
        /// placed in the panel.
        /// </summary>
        private bool DoInitialization() {
            IHysysViewable hysysViewable = null;
            var parameters = _eventArgs.Parameters;

            if (_savedParameters != null) {
                foreach (var param in _savedParameters) {
                    if (param.Name == "moniker") {
                        IHysysViewableCreator viewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
                        // The moniker is resolved relative to the root viewable.
                        hysysViewable = viewableCreator.GetRootViewable().GetAttachedObject(param.Value as string, false);
                        // after a save and reload the handle may have changed, try resync
                        if (hysysViewable != null
                            && hysysViewable.ViewableHandle() != 0) {
                            var screenSubjecthack = ScreenSubject as HysysFormScreenSubject;
                            if (screenSubjecthack != null) {
                                if (screenSubjecthack.ShowFormArgs.Parameters.ContainsKey("handle")) {
                                    var newhandle = (long)hysysViewable.ViewableHandle();
                                    var oldhandle = screenSubjecthack.ShowFormArgs.Parameters["handle"] as long?;
                                    if (oldhandle != null) {
                                        // Every occurrence of the old handle text in the keys is
                                        // replaced. With old handle 1234 and new handle 5678, a
                                        // key "Form_1234" becomes "Form_5678", so later lookups by
                                        // key and by handle agree.
                                        screenSubjecthack.Key = screenSubjecthack.Key.Replace(oldhandle.ToString(), newhandle.ToString());
                                        screenSubjecthack.ShowFormArgs.FormKey = screenSubjecthack.ShowFormArgs.FormKey.Replace(oldhandle.ToString(), newhandle.ToString());
                                    }
                                    screenSubjecthack.ShowFormArgs.Parameters["handle"] = newhandle;
                                }
                            }
                        }
                    }
                }
            } else {
                // On first initialization the show-form arguments are copied, so SaveState,
                // Matches and the size cache can read "view", "odf" and "handle" from one place.
                _savedParameters = new CxvParameterCollection();
                foreach (var parameterName in parameters.Keys) {
                    _savedParameters.Add(new CxvParameter {Name = parameterName, Value = parameters[parameterName]});
                }
            } {
                // Falls back to the handle when there was no moniker or it did not resolve. A
                // handle value that is not a long is passed on as 0.
                if (hysysViewable == null) {
                    IHysysViewableCreator viewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
                    if (parameters.ContainsKey("handle")) {
                        hysysViewable = viewableCreator.GetViewableFromHandle(parameters["handle"] as long? ?? 0);
                    }
                }
            }

            if ((hysysViewable == null) || (hysysViewable.ViewableHandle() == 0)) {
                return false;
            }

            // The token makes sure there is only one subscription, even though DoInitialization
            // runs again from the Loaded handler and the re-create path.
            if (_updateDisplayToken == null) {
                _updateDisplayToken = _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplay);
            }
            // Handle and name are recorded before the visibility check, so header updates and
            // Matches work even while the control does not exist yet.
            _myInstance = hysysViewable.ViewableHandle();
            _viewableName = hysysViewable.GetTextValue("Name");
            
            // When the form is hidden, the control is left unbuilt; the Loaded handler calls again
            // while _pfdCtrl is still null.
            if (!IsVisible) {
                return false;
            }

            // The panel is expected to hold at most one host, so only the child at index 0 is
            // removed before the new one is added.
            if (panel.Children.Count >0 ) {
                panel.Children.RemoveAt(0);
            }

            panel.Background = Brushes.White;
            
            _host = new WindowsFormsHost();
            _pfdCtrl = new AxHysysPfdCtrl();
            _pfdCtrl.OnObjectCommand += _pfdCtrl_OnObjectCommand;
            _host.Child = _pfdCtrl;
            panel.Children.Add(_host);

            // Increment the session refcount until the form is fully initialized
            hysysViewable.SendMessage(null, "IncrementWPFForm");
            if (_formContainer != null) {
                var sess = _formContainer.Resolve<IHysysAppSession>();
                if (sess != null) {
                    sess.WPFEraseLoggedScriptCommand();
                }
            } return true;
        }

        /// <summary>
        /// With a TitleFormat, the header is rebuilt from the title moniker, or from
        /// "TaggedNameType.0" if that is empty. For example, "Stream: {0}" with title "S1" gives
        /// "Stream: S1". Without a TitleFormat, the old name is swapped for the new one inside the
        /// existing header text.
        /// </summary>
        private void OnUpdateDisplay(UpdateDisplayEventArgs args) {
            if (IsClosed) {
                return;
            } 
            if (!string.IsNullOrEmpty(TitleFormat)) {
                IHysysViewable hysysViewable = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                if (hysysViewable != null) {
                    string title = null;
                    if (!string.IsNullOrEmpty(FormTitleMoniker)) {
                        title = hysysViewable.GetTextValue(FormTitleMoniker);
                    }
                    if (string.IsNullOrEmpty(title)) {
                        title = hysysViewable.GetTextValue("TaggedNameType.0");
                    } string formattedstring = string.Format(TitleFormat, title);
                    if (Header != formattedstring) {
                        Header = formattedstring;
                        // The subject's header is kept equal to the visible one, so state built
                        // from the subject shows the same title.
                        var screenSubjecthack = ScreenSubject as HysysFormScreenSubject;
                        if (screenSubjecthack != null) {
                            screenSubjecthack.ShowFormArgs.Header = formattedstring;
                        }
                    }
                    // In the format branch the header already comes from live values, so a rename
                    // only needs the stored name updated.
                    if (!string.IsNullOrEmpty(_viewableName)) {
                        var curName = hysysViewable.GetTextValue("Name");
                        if (_viewableName != curName) {
                            _viewableName = curName;
                            return;
                        }
                    }
                }
            } else if (!string.IsNullOrEmpty(_viewableName)
                       && Header.Contains(_viewableName)) {
                IHysysViewable hysysViewable = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                if (hysysViewable != null) {
                    var curName = hysysViewable.GetTextValue("Name");
                    if (!string.IsNullOrEmpty(curName)
                        && curName != _viewableName) {
                        // Example: header "Properties - Feed" with the name changing from "Feed"
                        // to "Feed2" becomes "Properties - Feed2".
                        if (Header.EndsWith(_viewableName)) {
                            Header = Header.Substring(0, Header.Length - _viewableName.Length) + curName;
                            _viewableName = curName;
                        } else if (Header.Contains('@')) {
                            var charpos = Header.LastIndexOf('@');
                            string front = Header.Substring(0, charpos - 1);
                            if (front.EndsWith(_viewableName)) {
                                string back = Header.Substring(charpos - 1);
                                Header = front.Substring(0, front.Length - _viewableName.Length) + curName + back;
                                _viewableName = curName;
                            }
                        } _viewableName = curName;
                    }
                }
            }
        }

        /// <summary>
        /// A "MouseActivate" command from the native control makes this the active document screen,
        /// unless it already is.
        /// </summary>
        private void _pfdCtrl_OnObjectCommand(object sender, _DHysysPfdCtrlEvents_OnObjectCommandEvent e) {
            if (e.command == "MouseActivate") {
                IShellMainWindow shell = _formContainer.Resolve<IShellMainWindow>();
                if (shell.ActiveDocumentScreen != this) {
                    shell.ActivateScreen(this);
                }
            }
        }

        /// <summary>
        /// Moves the hook from the old HwndSource to the new one, so messages are watched only on
        /// the window that now hosts the form.
        /// </summary>
        private void handleHooks(Object sender, SourceChangedEventArgs e) {
            var oldHwndSource = e.OldSource as HwndSource;
            var newHwndSource = e.NewSource as HwndSource;

            if (oldHwndSource != null) {
                oldHwndSource.RemoveHook(CustomProc);
            }

            if (newHwndSource != null) {
                newHwndSource.AddHook(CustomProc);
            }
        }

        /// <summary>
        /// Blocks the engine from WM_ENTERSIZEMOVE until WM_EXITSIZEMOVE, so it stays blocked for
        /// the whole move or resize of the top-level window. It always returns zero and leaves
        /// handled false, so the message still goes on to normal processing.
        /// </summary>
        private static IntPtr CustomProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            /* WM_ENTERSIZEMOVE */
            const int WM_ENTERSIZEMOVE = 0x0231;
            /* WM_EXITSIZEMOVE */
            const int WM_EXITSIZEMOVE = 0x0232;

            switch (msg)
            {
                case WM_ENTERSIZEMOVE:
                    CHysysAppSession.BlockEngine(true);
                    break;
                case WM_EXITSIZEMOVE:
                    CHysysAppSession.BlockEngine(false);
                    break;
                default:
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Runs these steps in order: initialize if needed, re-create a control that lost its
        /// client window, create the control handle, send the view message with the session pointed
        /// at the control, then set up help in the background.
        /// </summary>
        private void HysysNativeForm_Loaded(object sender, RoutedEventArgs e) {
            if (!IsVisible) {
                return;
            }

            if (_pfdCtrl == null) {
                if (!DoInitialization()) {
                    return;
                } Dispatcher.BeginInvoke(new Action(() => { }), DispatcherPriority.Loaded);
            }

            // A client window of 0, or an exception while reading it, counts as a control that
            // must be rebuilt.
            if (_pfdCtrl != null && _pfdCtrl.Created) {
                bool needsRecreate;
                try {
                    needsRecreate = _pfdCtrl.GetClientWindow() == 0;
                } catch (Exception) {
                    needsRecreate = true;
                }
                if (needsRecreate) {
                    // Takes the control out of the existing host and disposes it, removes the
                    // host, and clears m_Viewable so the view message is sent again to the new
                    // control that DoInitialization builds.
                    var whf = (WindowsFormsHost)panel.Children[0];
                    if (whf != null) {
                        var pfdcontrol = (AxHysysPfdCtrl)whf.Child;
                        if (pfdcontrol != null) {
                            whf.Child = null;
                            pfdcontrol.Dispose();
                            pfdcontrol = null;
                        } whf = null;
                        panel.Children.RemoveAt(0);
                        m_Viewable = null;
                        DoInitialization();
                    }
                }
            }

            // Makes sure the control's handle exists before its client window is read.
            if (!_pfdCtrl.Created) {
                _pfdCtrl.CreateControl();
            }

            IHysysAppSession sess = _formContainer.Resolve<IHysysAppSession>();
            // During script playback, view commands are let through only while this form opens its
            // view; they are suspended again right afterwards.
            if (sess.WPFPlayingBackScript()) {
                sess.WPFResumeViewCommands();
            }

            // The session points at this control's client window only while the view message is
            // sent, and is reset to 0 afterwards.
            sess.setClientWindow(_pfdCtrl.GetClientWindow());
            var viewablecreator = _formContainer.Resolve<IHysysViewableCreator>();
            // Uses the saved "view" parameter or "DefaultView", so the message becomes, for
            // example, "View ExternalView_DefaultView".
            string view = _savedParameters == null || _savedParameters.Find("view") == null ? "DefaultView" : _savedParameters.Find("view").Value.ToString();
            _defview = view;
            if (_savedParameters != null) {
                var odfParam = _savedParameters.Find("odf");
                if (odfParam != null && odfParam.Value != null) {
                    string path = odfParam.Value as string;
                    if (!string.IsNullOrWhiteSpace(path)) {
                        var slash = path.LastIndexOf('\\');
                        var dot = path.LastIndexOf('.');
                        // Takes the text between the last backslash and the last dot. For
                        // "dir\Stream.odf", slash is 3 and dot is 10, which gives Substring(4, 6)
                        // = "Stream".
                        problem = path.Substring(slash + 1, dot - slash - 1);
                    }
                }
            } if (m_Viewable == null) {
                m_Viewable = viewablecreator.GetViewableFromHandle(_myInstance);
                m_Viewable.SendSyncMessage(null, "View ExternalView_" + view);
            }
            sess.setClientWindow(0);
            if (sess.WPFPlayingBackScript()) {
                sess.WPFSuspendViewCommands();
            }

            // Background priority lets pending loaded and layout work run first. It then sends a
            // session message and points the shared help manager at this form's object and view.
            Dispatcher.BeginInvoke(new Action(() => {
                var session = _formContainer.Resolve<IHysysAppSession>();
                session.SendMsgToSession("Document.0:DummyMessage");
                IHysysHelpManager hm = _formContainer.Resolve<IHysysHelpManager>();
                Global.helpManager = hm;
                hm.Reset();
                hm.ObjectName = problem;
                hm.ViewName = _defview;
                MMInContextGuidance.SetHelpId(this, hm.ID);
            }), DispatcherPriority.Background);
        }

        private void HysysNativeForm_Unloaded(object sender, RoutedEventArgs e) {}

        

        /// <summary>
        /// Stores the window size for this view and odf pair, only when the form is docked as a
        /// document or floating and its top-level window is in normal state.
        /// </summary>
        private void HysysNativeForm_SizeChanged(object sender, SizeChangedEventArgs e) {
            //docked window was resized and size needs caching
            if (XamDockManager.GetPaneLocation(this) == PaneLocation.Document
                || XamDockManager.GetPaneLocation(this) == PaneLocation.Floating) {
                Window topLevelWindow = Utilities.GetAncestorFromType(this, typeof(Window), true) as Window;
                if (topLevelWindow != null && topLevelWindow.WindowState == WindowState.Normal) {
                    CxvParameter viewParm = _savedParameters.Find("view");
                    CxvParameter parm = _savedParameters.Find("odf");
                    if (viewParm != null && viewParm.Value != null && parm != null 
                        && parm.Value != null) {
                        // Width and height are reduced by 16 and 38, with a floor of 10. An 800 by
                        // 600 window gives 784 by 562, and a width of 20 gives 10.
                        var c = new HysysFormContentSizeCache {
                                                                  View = viewParm.Value.ToString(),
                                                                  ODF = parm.Value.ToString(),
                                                                  Size = new Size((topLevelWindow.ActualWidth - 16) >= 10 ? topLevelWindow.ActualWidth - 16 : 10,
                                                                  (topLevelWindow.ActualHeight - 38) >= 10 ? topLevelWindow.ActualHeight - 38 : 10),
                                                                  Zoom = Zoom
                                                              };
                        // An entry equal under the cache's Equals gets the new Size and Zoom in
                        // place; otherwise the new entry is appended.
                        if (HysysFormContentHost.KnownSizes.Contains(c)) {
                            var known = HysysFormContentHost.KnownSizes.Find(delegate(HysysFormContentSizeCache cache) {
                                return cache.Equals(c);
                            });
                            if (known != null) {
                                known.Size = c.Size;
                                known.Zoom = c.Zoom;
                            }
                        } else {
                            HysysFormContentHost.KnownSizes.Add(c);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closing has already disposed the control and host; this detaches what is left and
        /// removes the handlers that were added in the constructor.
        /// </summary>
        protected override void OnClosed(EventArgs args) {
            base.OnClosed(args);

            if (_host != null) {
                _host.Child = null;
                _host = null;
            }

            Loaded -= HysysNativeForm_Loaded;
            SizeChanged -= HysysNativeForm_SizeChanged;

            if (_updateDisplayToken != null) {
                // Stops update events for this form; OnUpdateDisplay also checks IsClosed in case
                // one is already queued.
                _formContainer.Resolve<IEventAggregator>().GetEvent<UpdateDisplayEvent>().Unsubscribe(_updateDisplayToken);
                _updateDisplayToken = null;
            } PresentationSource.RemoveSourceChangedHandler(this, new SourceChangedEventHandler(handleHooks));
        }

        /// <summary>
        /// Matches only a nonzero handle equal to this form's handle. The view "*" matches any
        /// view, and an empty view matches a saved "DefaultView". For example, ("", 42) matches a
        /// form on handle 42 whose view is "DefaultView".
        /// </summary>
        internal bool Matches(string view, long handle) {
            if (handle != 0 && handle == _myInstance) {
                if (view == "*") {
                    return true;
                } CxvParameter viewparm = _savedParameters.Find("view");
                if (viewparm != null && viewparm.Value != null) {
                    if (viewparm.Value.ToString() == view) {
                        return true;
                    } if (string.IsNullOrEmpty(view) && viewparm.Value.ToString() == "DefaultView") {
                        return true;
                    }
                }
            } return false;
        }

        /// <summary>
        /// Compares the viewable's "InternalTypeName" with the given type; an empty type or a
        /// missing viewable never matches.
        /// </summary>
        internal bool Matches(string ViewableObjectType) {
            if (!string.IsNullOrEmpty(ViewableObjectType)) {
                IHysysViewable hysysViewable = _formContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_myInstance);
                if (hysysViewable != null) {
                    if (hysysViewable.GetTextValue("InternalTypeName") == ViewableObjectType) {
                        return true;
                    }
                }
            } return false;
        }

        /// <summary>
		/// The function initializes the handling of drag and drop events
		/// </summary>
		private void SetupDragHandlers() {
            AllowDrop = true;
            DragEnter += border_DragEnter;
            DragLeave += border_DragLeave;
            DragOver += border_DragOver;
            Drop += border_Drop;
        }

        /// <summary>
        /// Handles and variable descriptors are paired by index. Each pair is dropped only if
        /// DropTest2 returns 1, then the package is cleared and the event marked handled.
        /// </summary>
        private void border_Drop(object sender, DragEventArgs e) {
            if (this._package != null) {
                if (this._package != null) {
                    for (int i = 0; i < _package.ViewableHandles.Count(); i++) {
                        if (this._pfdCtrl.DropTest2(this._package.ViewableHandles.ElementAt(i), this._package.VarDescs.ElementAt(i)) == 1) {
                            this._pfdCtrl.DoDrop2(this._package.ViewableHandles.ElementAt(i), this._package.VarDescs.ElementAt(i));
                        }
                    }
                } this._package = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows Copy as soon as any pair passes DropTest2; otherwise, or when there is no package,
        /// shows None.
        /// </summary>
        private void border_DragOver(object sender, DragEventArgs e) {
            if (this._package != null) {
                for (int i = 0; i < _package.ViewableHandles.Count(); i++) {
                    if (this._pfdCtrl.DropTest2(this._package.ViewableHandles.ElementAt(i), this._package.VarDescs.ElementAt(i)) == 1) {
                        e.Effects = DragDropEffects.Copy;
                        e.Handled = true;
                        return;
                    }
                }
            } e.Effects = DragDropEffects.None;
        }

        private void border_DragLeave(object sender, DragEventArgs e) {
            if (this._package != null) {
                this._package = null;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Only packages in the "WpfHysysDragDropFormat" format whose ProcessID equals this
        /// process's id are kept; any others are discarded, so the later drag events ignore them.
        /// </summary>
        private void border_DragEnter(object sender, DragEventArgs dea) {
            if (dea.Data.GetDataPresent("WpfHysysDragDropFormat")) {
                _package = dea.Data.GetData("WpfHysysDragDropFormat") as DragDropPackage;
                if (_package != null && _package.ProcessID == Process.GetCurrentProcess().Id) {
                    dea.Handled = true;
                    dea.Effects = DragDropEffects.Copy;
                } else {
                    _package = null;
                }
            }
        }

        public void Dispose() {
        }

        private void Dispose(bool disposing) {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name when anyone is subscribed.
        /// </summary>
        private void FirePropertyChangedEvent(string propName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #region IRibbonEmbeddable Members

        public string TargetEmbeddedRibbonTab { get; private set; }

        /// <summary>
        /// The ribbon tab name is exposed through the interface from TargetEmbeddedRibbonTab.
        /// </summary>
        string IRibbonEmbeddable.TargetRibbonTab {
            get {
                return TargetEmbeddedRibbonTab;
            }
        }

        IEnumerable<RibbonGroup> IRibbonEmbeddable.RibbonGroups {
            get {
                return this._embeddedRibbonGroups;
            }
        }

        #endregion

        /// <summary>
        /// Help is available only when the shared help manager holds a nonzero ID.
        /// </summary>
        private void Help_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var hm = _formContainer.Resolve<IHysysHelpManager>();
            e.CanExecute = hm.ID != 0;
        }

        private void HelpExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The help topic is published as an event carrying the help manager's current ID.
            var hm = _formContainer.Resolve<IHysysHelpManager>();
            _formContainer.Resolve<IEventAggregator>().GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs { Topic = hm.ID });
            e.Handled = true;
        }

        /// <summary>
        /// Every time focus enters the form, the shared help manager is reset and pointed at this
        /// form's object and view, so help follows the focused form.
        /// </summary>
        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            IHysysHelpManager hm = _formContainer.Resolve<IHysysHelpManager>();
            Global.helpManager = hm;
            hm.Reset();
            hm.ObjectName = problem;
            hm.ViewName = _defview;
            MMInContextGuidance.SetHelpId(this, hm.ID);
        }
    }
}
