/*
 * Opens design forms either as blocking WPF dialogs or as shell screens, passes console events
 * back to the simulation objects as named messages, and cleans up when those dialogs close.
 * ViewEDRForm parses a one-element XML request. It then either shows a modal window or finds or
 * creates a docked or floating screen. OnEDRConsole resolves the target object from a moniker and
 * either re-enters ViewEDRForm or sends the object a message. The shared state is the
 * _activeModalDilaog stack: ViewEDRForm pushes a holder before ShowDialog and pops it afterwards,
 * while modalDialog_ContentRendered, dialog_Closing and the ClosedConsole and Cancel events act on
 * whichever holder is on top. The two visibility properties at the end expose one stored field as
 * a pair of opposite tab states.
 */
namespace HysysShell
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using System.Xml;

    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.RensaVex.Localization;
    using BelneLia.LanroVex.MMControls;
    using BelneLia.Visualisation.CommonShell;


    using Belnelia.ExchangerDesign.Infrastructure;
    using Belnelia.ExchangerDesign.Infrastructure.Events;
    using BelneLia.RensaVex.WpfForms.HysysODFViews;

    // Interaction logic for HysysShellWindow.xaml
    public partial class HysysShellWindow : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Expects a single element whose view, type, viewable, modal and run attributes drive
        /// everything below. An empty string, or a call outside the simulation environment, does
        /// nothing. Any exception while parsing, resolving or showing is swallowed by the catch at
        /// the end, so a malformed request opens nothing. OnEDRConsole builds one such request, for
        /// example view="ProgressFromSizing" type="Tasc" modal="false" run="true".
        /// </summary>
        public void ViewEDRForm(String viewXML)
        {
            if (!IsSimulationEnvironment()) { return; }
            if (!string.IsNullOrEmpty(viewXML))
            {
                // The Element fragment context lets the reader accept a bare element string rather
                // than a full XML document.
                using (XmlTextReader reader = new XmlTextReader(viewXML, XmlNodeType.Element, null))
                {
                    try
                    {
                        // A single Read positions the reader on the root element, which is where
                        // GetAttribute looks; child nodes are never read.
                        reader.Read();
                        var view = reader.GetAttribute("view");
                        var type = reader.GetAttribute("type");
                        // Convert.ToInt64 and Convert.ToBoolean return 0 and false for a missing
                        // attribute. An absent modal attribute therefore takes the non-modal path,
                        // and an absent viewable attribute yields handle 0. Non-numeric or
                        // non-boolean text throws and ends in the catch below.
                        var viewableHandle = Convert.ToInt64(reader.GetAttribute("viewable"), CultureInfo.InvariantCulture);
                        var modal = System.Convert.ToBoolean(reader.GetAttribute("modal"), CultureInfo.InvariantCulture);
                        var temp = reader.GetAttribute("run");
                        // run is false unless the attribute is present and parses to true.
                        Boolean run = (!String.IsNullOrEmpty(temp)) && System.Convert.ToBoolean(temp);
                        IHysysViewable viewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(viewableHandle);
                        // Name feeds the window or screen title, and PersistMoniker identifies the
                        // object to the factory calls below.
                        String name = viewable.GetTextValue("Name");
                        String moniker = viewable.GetTextValue("PersistMoniker");
                        String title = "";
                        // Each known view maps to a formatted resource title; an unrecognised view
                        // leaves the title empty but still goes on to open something.
                        if (view == "Browser")
                        {
                            title = String.Format(HysysAddInScreenResource.EDRBrowser, name);
                        }
                        else if (view == "AcolPlusDiagram")
                        {
                            title = String.Format(HysysAddInScreenResource.AcolPlusDiagram, name);
                        }
                        else if (view == "Results")
                        {
                            title = String.Format(HysysAddInScreenResource.HTFSPlusResults, name);
                        }
                        else if (view == "Console")
                        {
                            title = String.Format(HysysAddInScreenResource.EDRDesignConsole, name);
                        }
                        else if (view == "Progress")
                        {
                            title = String.Format(HysysAddInScreenResource.EDRDesignProgress, name);
                        }
                        else if (view == "ProgressFromSizing")
                        {
                            title = String.Format(HysysAddInScreenResource.EDRBrowserSizing, name);
                            // Renamed after the title is chosen, so the rest of the method and the
                            // holder's EDRForm treat it as an ordinary Progress form while it
                            // keeps the sizing title.
                            view = "Progress";
                        }

                        // Modal path: the factory's control is wrapped in a window owned by the
                        // shell and shown with ShowDialog, which blocks this call until the window
                        // closes.
                        if (modal)
                        {
                            IExchangerDesignFactory factory = UnityContainer.Resolve<IExchangerDesignFactory>();

                            if (factory != null)
                            {
                                FrameworkElement element = factory.CreateUserControl(view, type, moniker, run);

                                if (element != null)
                                {
                                    if (view == "Progress")
                                    {
                                        // Turn off interactive sizing
                                        element.GetType().InvokeMember("IsInteractiveSizing", BindingFlags.SetProperty, null, element, new object[] { false });
                                    }

                                    // The window is fixed-size by default; only the Console view
                                    // is made resizable just below.
                                    Window window = new Window () 
                                    {
                                        Owner = this,
                                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                        SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                                        Title = title,
                                        Content = element,
                                        ResizeMode = ResizeMode.NoResize
                                    };
                                    if (view == "Console")
                                    {
                                        window.ResizeMode = ResizeMode.CanResize;
                                    }
                                    // ContentRendered starts the per-dialog timer and Closing does
                                    // the cleanup. Both read the holder at the top of the stack,
                                    // so they depend on the Push below happening before
                                    // ShowDialog.
                                    window.ContentRendered += modalDialog_ContentRendered;
                                    window.Closing += dialog_Closing;
                                    if (view == "Console")
                                    {
                                        // Only Console windows get hwndSourceHook, which disables
                                        // the system Close item and swallows WM_CLOSE, so the user
                                        // cannot close them from the title bar. OnEDRConsole
                                        // removes the hook before closing them.
                                        window.SourceInitialized += _edrModalWindow_SourceInitialized;
                                    }

                                    // The application is switched to the WPF modal state only for
                                    // the outermost dialog. With one dialog already open, Count is
                                    // 1, so a nested dialog skips ToWPFModal, and ToWPFReady runs
                                    // only when the last holder is popped.
                                    if (_activeModalDilaog.Count() == 0)
                                    {
                                        IAppSsn.ToWPFModal();
                                    }
                                    _activeModalDilaog.Push(new ModalHolder() { Window = window, Viewable = viewableHandle, EDRForm = view });
                                    // The finally guarantees the pop and the state restore even if
                                    // ShowDialog throws, so the stack depth keeps pace with the
                                    // dialogs this method opened.
                                    try
                                    {
                                        window.ShowDialog();
                                    }
                                    finally
                                    {
                                        _activeModalDilaog.Pop();
                                        if (_activeModalDilaog.Count() == 0)
                                        {
                                            IAppSsn.ToWPFReady();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {

                            // Non-modal path: reuse a screen whose subject already satisfies this
                            // request, otherwise open a new one.
                            IExchangerDesignFactory factory = UnityContainer.Resolve<IExchangerDesignFactory>();

                            if (factory != null)
                            {
                                ScreenSubject subject = factory.CreateScreenSubject(title, view, type, name, moniker, false);

                                // A matching screen is brought forward instead of opening a
                                // duplicate of it.
                                ScreenContentControl screenContent = SelectScreens(screen => subject.SatisfiesScreenRequirements(screen.ScreenSubject)).FirstOrDefault();

                                if (screenContent != null)
                                {
                                    screenContent.Activate();
                                }
                                else
                                {

                                    subject.NavigationGroupKey = NavigationGroupKeys.SimulationGroup;

                                    // The default floating size is 600 by 400. Each listed
                                    // exchanger type instead takes the host's current size,
                                    // clamped between that minimum and a type-specific maximum.
                                    // For a 1200 by 900 host and type Tasc, the width is max(600,
                                    // min(1200, 1444)) = 1200 and the height is max(400, min(900,
                                    // 728)) = 728. A host only 500 wide still gives 600.
                                    Size size = new Size(600, 400);
                                    if (type == "Tasc")
                                    {
                                        size.Width = Math.Max(600d, Math.Min(shellContentHost.ActualWidth, 1444d));
                                        size.Height = Math.Max(400d, Math.Min(shellContentHost.ActualHeight, 728d));
                                    }
                                    else if (type == "Acol")
                                    {
                                        size.Width = Math.Max(600d, Math.Min(shellContentHost.ActualWidth, 1372d));
                                        size.Height = Math.Max(400d, Math.Min(shellContentHost.ActualHeight, 669d));
                                    }
                                    else if (type == "PlateFin")
                                    {
                                        size.Width = Math.Max(600d, Math.Min(shellContentHost.ActualWidth, 1099d));
                                        size.Height = Math.Max(400d, Math.Min(shellContentHost.ActualHeight, 513d));
                                    }
                                    else if (type == "Fire")
                                    {
                                        size.Width = Math.Max(600d, Math.Min(shellContentHost.ActualWidth, 1014d));
                                        size.Height = Math.Max(400d, Math.Min(shellContentHost.ActualHeight, 577d));
                                    }
                                    else if (type == "CoilWound")
                                    {
                                        size.Width = Math.Max(600d, Math.Min(shellContentHost.ActualWidth, 1014d));
                                        size.Height = Math.Max(400d, Math.Min(shellContentHost.ActualHeight, 577d));
                                    }
                                    else if (type == "Aple")
                                    {
                                        size.Width = Math.Max(600d, Math.Min(shellContentHost.ActualWidth, 1014d));
                                        size.Height = Math.Max(400d, Math.Min(shellContentHost.ActualHeight, 577d));
                                    }
                                    // Progress replaces any type-based size with a fixed small
                                    // window.
                                    if (view == "Progress")
                                    {
                                        size.Width = 445d;
                                        size.Height = 120d;
                                    }
                                    // Browser screens open docked in a new tab and ignore the
                                    // computed size; every other view floats at that size. Both
                                    // branches use the same screen factory key and reuse an
                                    // existing screen.
                                    if (view == "Browser")
                                    {
                                        UnityContainer.Resolve<IShellMainWindow>().ShowScreen(new ShowScreenEventArgs()
                                        {
                                            ReuseExisting = ShowScreenReuseOptions.ReuseExistingScreen,
                                            ScreenFactoryKey = EDRScreenFactoryKeys.EDRBrowserFactoryKey,
                                            InitialLocation = ScreenLocation.Docked,
                                            ScreenSubject = subject,
                                            CreateNewTab = true
                                        });
                                    }
                                    else
                                    {
                                        UnityContainer.Resolve<IShellMainWindow>().ShowScreen(new ShowScreenEventArgs()
                                        {
                                            ReuseExisting = ShowScreenReuseOptions.ReuseExistingScreen,
                                            ScreenFactoryKey = EDRScreenFactoryKeys.EDRBrowserFactoryKey,
                                            InitialLocation = ScreenLocation.Floating,
                                            InitialSize = size,
                                            ScreenSubject = subject
                                        });
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // Do not launch EDR view

                    }
                }
            }
        }

        /// <summary>
        /// Runs when a Console dialog gets its native window, the earliest point at which an
        /// HwndSource exists to attach hwndSourceHook to.
        /// </summary>
        void _edrModalWindow_SourceInitialized(object sender, EventArgs e)
        {
            base.OnSourceInitialized(e);

            HwndSource source = PresentationSource.FromVisual(sender as Window) as HwndSource;
            if (source != null)
            {
                source.AddHook(hwndSourceHook);
            }
        }

        /// <summary>
        /// Window-procedure hook for Console dialogs. On WM_SHOWWINDOW it disables the SC_CLOSE
        /// entry of the window's system menu. On WM_CLOSE it sets handled, so WPF does not act on
        /// the message and the window stays open. It returns zero in every case.
        /// </summary>
        private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SHOWWINDOW)
            {
                IntPtr systemMenuHandle = GetSystemMenu(hwnd, false);
                if (systemMenuHandle != IntPtr.Zero)
                {
                    EnableMenuItem(systemMenuHandle, SC_CLOSE, 1);
                }
            }
            else if (msg == WM_CLOSE)
            {
                handled = true;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Does not touch any window itself; it only publishes a DeletedEvent carrying the key, and
        /// subscribers to that event decide what to close.
        /// </summary>
        public void CloseEDRForms(String key)
        {
            EventAggregator.GetEvent<DeletedEvent>().Publish(
                new DeletedEventArgs()
                {
                    ObjectKey = key
                });
        }

        /// <summary>
        /// Dispatches on the event name. Every branch resolves the object from args.ObjectKey
        /// relative to the root viewable and acts on it only when its handle is nonzero. Most
        /// branches then pick a calculation sub-object path from the object's InternalTypeName and
        /// send that path a named message. An event name not listed here does nothing.
        /// </summary>
        public void OnEDRConsole(ConsoleEventArgs args)
        {
            // Default sub-object path, kept whenever no type-specific override below applies.
            var exchangerObj = "ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300";

            if (args.Event == "Size")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                if (viewable.ViewableHandle() != 0)
                {
                    // Acol for air coolers and Tasc otherwise. The value reaches only the screen
                    // subject, because the Progress size override in ViewEDRForm replaces the
                    // type-based size.
                    var type = "Tasc";
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject") { type = "Acol"; }

                    // Uses the same XML shape that ViewEDRForm parses, with modal set to false, so
                    // this opens a floating 445 by 120 screen and never blocks here.
                    var view = String.Format("<ShowEDR view=\"ProgressFromSizing\" type=\"{0}\" modal=\"false\" viewable=\"{1}\" run=\"true\" />", type, viewable.ViewableHandle());
                    ViewEDRForm(view);
                }
            }
            else if (args.Event == "Save")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                if (viewable.ViewableHandle() != 0)
                {
                    // Save distinguishes only air coolers from the default path, unlike the
                    // browser events below.
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }

                    viewable.SendMessage(exchangerObj, "SaveEDRBrowser");
                }
            }
            else if (args.Event == "ClosedBrowser")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                if (viewable.ViewableHandle() != 0)
                {
                    // The same type mapping is used by InputChange, Connect and Disconnect. Air
                    // coolers and both fired heater types get fixed paths. An LNG object is
                    // inspected one level deeper to choose between plate-fin and coil-wound,
                    // keeping the default if neither matches.
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }
                    else if ((viewable.GetTextValue("InternalTypeName") == "FiredHeaterOpObject") || (viewable.GetTextValue("InternalTypeName") == "DynamicFiredHeaterOpObject"))
                    {
                        exchangerObj = "FiredHeaterCalculation.500/EDRFiredHeaterEngine.300";
                    }
                    else if (viewable.GetTextValue("InternalTypeName") == "LngOpObject")
                    {
                        // The child object's InternalTypeName, not the parent's, decides the path
                        // here.
                        String type = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey + "/ExchPerf.500/ExchangerDesignObject.300").GetTextValue("InternalTypeName");
                        if (type == "EDRPlateFinCalculationObject") { exchangerObj = "ExchPerf.500/EDRPlateFinCalculation.300"; }
                        else if (type == "EDRCoilWoundCalculationObject") { exchangerObj = "ExchPerf.500/EDRCoilWoundCalculation.300"; }
                    }

                    // A separate if rather than another else branch, but InternalTypeName holds
                    // one value, so it never clashes with the branches above.
                    if (viewable.GetTextValue("InternalTypeName") == "PlateOpObject")
                    {
                        exchangerObj = "ExchPerf.500/EDRPlateCalculation.300";
                    }

                    viewable.SendMessage(exchangerObj, "ClosedEDRBrowser");
                }
            }
            else if (args.Event == "ClosedConsole")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                // The object is notified only when the top dialog is a Console form, but the top
                // dialog is closed in either case.
                if (viewable.ViewableHandle() != 0 && _activeModalDilaog.Peek() != null && !string.IsNullOrEmpty(_activeModalDilaog.Peek().EDRForm) && _activeModalDilaog.Peek().EDRForm == "Console")
                {
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }

                    viewable.SendMessage(exchangerObj, "ClosedEDRConsole");
                }

                // hwndSourceHook is removed first because it swallows WM_CLOSE. Window.Close then
                // raises Closing, so dialog_Closing runs while this holder is still on top, and
                // ViewEDRForm pops it only after ShowDialog returns.
                if (_activeModalDilaog.Peek() != null)
                {
                    HwndSource source = PresentationSource.FromVisual(_activeModalDilaog.Peek().Window) as HwndSource;
                    if (source != null)
                    {
                        source.RemoveHook(hwndSourceHook);
                    }

                    _activeModalDilaog.Peek().Window.Close();
                }
            }
            else if (args.Event == "InputChange")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                if (viewable.ViewableHandle() != 0)
                {
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }
                    else if ((viewable.GetTextValue("InternalTypeName") == "FiredHeaterOpObject")  || (viewable.GetTextValue("InternalTypeName") == "DynamicFiredHeaterOpObject"))
                    {
                        exchangerObj = "FiredHeaterCalculation.500/EDRFiredHeaterEngine.300";
                    }
                    else if (viewable.GetTextValue("InternalTypeName") == "LngOpObject")
                    {
                        String type = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey + "/ExchPerf.500/ExchangerDesignObject.300").GetTextValue("InternalTypeName");
                        if (type == "EDRPlateFinCalculationObject") { exchangerObj = "ExchPerf.500/EDRPlateFinCalculation.300"; }
                        else if (type == "EDRCoilWoundCalculationObject") { exchangerObj = "ExchPerf.500/EDRCoilWoundCalculation.300"; }
                    }

                    if (viewable.GetTextValue("InternalTypeName") == "PlateOpObject")
                    {
                        exchangerObj = "ExchPerf.500/EDRPlateCalculation.300";
                    }

                    // The message is skipped when the value read at exchangerObj + ":Boolean.597"
                    // equals 1.
                    if (viewable.GetRealValue(exchangerObj + ":Boolean.597") != 1)
                    {
                        // Set the state to modified to trigger a recalculation
                        viewable.SendMessage(exchangerObj, "InputChangeEDR");
                    }
                }
            }
            else if (args.Event == "Cancel")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                // Identical to ClosedConsole except that the object is sent CanceledEDRConsole.
                if (viewable.ViewableHandle() != 0 && _activeModalDilaog.Peek() != null && !string.IsNullOrEmpty(_activeModalDilaog.Peek().EDRForm) && _activeModalDilaog.Peek().EDRForm == "Console")
                {
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }

                    viewable.SendMessage(exchangerObj, "CanceledEDRConsole");
                }

                if (_activeModalDilaog.Peek() != null)
                {
                    HwndSource source = PresentationSource.FromVisual(_activeModalDilaog.Peek().Window) as HwndSource;
                    if (source != null)
                    {
                        source.RemoveHook(hwndSourceHook);
                    }

                    _activeModalDilaog.Peek().Window.Close();
                }
            }

            // Connect and Disconnect use plain if statements, but Event holds a single value, so
            // at most one branch of the method runs.
            if (args.Event == "Connect")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                if (viewable.ViewableHandle() != 0)
                {
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }
                    else if ((viewable.GetTextValue("InternalTypeName") == "FiredHeaterOpObject")  || (viewable.GetTextValue("InternalTypeName") == "DynamicFiredHeaterOpObject"))
                    {
                        exchangerObj = "FiredHeaterCalculation.500/EDRFiredHeaterEngine.300";
                    }
                    else if (viewable.GetTextValue("InternalTypeName") == "LngOpObject")
                    {
                        String type = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey + "/ExchPerf.500/ExchangerDesignObject.300").GetTextValue("InternalTypeName");
                        if (type == "EDRPlateFinCalculationObject") { exchangerObj = "ExchPerf.500/EDRPlateFinCalculation.300"; }
                        else if (type == "EDRCoilWoundCalculationObject") { exchangerObj = "ExchPerf.500/EDRCoilWoundCalculation.300"; }
                    }

                    if (viewable.GetTextValue("InternalTypeName") == "PlateOpObject")
                    {
                        exchangerObj = "ExchPerf.500/EDRPlateCalculation.300";
                    }

                    viewable.SendMessage(exchangerObj, "ConnectEDRBrowser");
                }

            }

            if (args.Event == "Disconnect")
            {
                IHysysViewableCreator creator = UnityContainer.Resolve<IHysysViewableCreator>();
                IHysysViewable rootViewable = creator.GetRootViewable();

                IHysysViewable viewable = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey);
                if (viewable.ViewableHandle() != 0)
                {
                    if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                    {
                        exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                    }
                    else if ((viewable.GetTextValue("InternalTypeName") == "FiredHeaterOpObject")  || (viewable.GetTextValue("InternalTypeName") == "DynamicFiredHeaterOpObject"))
                    {
                        exchangerObj = "FiredHeaterCalculation.500/EDRFiredHeaterEngine.300";
                    }
                    else if (viewable.GetTextValue("InternalTypeName") == "LngOpObject")
                    {
                        String type = creator.GetViewableFromMoniker(rootViewable, args.ObjectKey + "/ExchPerf.500/ExchangerDesignObject.300").GetTextValue("InternalTypeName");
                        if (type == "EDRPlateFinCalculationObject") { exchangerObj = "ExchPerf.500/EDRPlateFinCalculation.300"; }
                        else if (type == "EDRCoilWoundCalculationObject") { exchangerObj = "ExchPerf.500/EDRCoilWoundCalculation.300"; }
                    }

                    if (viewable.GetTextValue("InternalTypeName") == "PlateOpObject")
                    {
                        exchangerObj = "ExchPerf.500/EDRPlateCalculation.300";
                    }

                    viewable.SendMessage(exchangerObj, "DisconnectEDRBrowser");
                }

            }
        }

        /// <summary>
        /// Cleanup for modal dialogs, run once per window because the handler detaches itself. It
        /// first stops the timer started in modalDialog_ContentRendered. Holders with an EDRForm
        /// then notify their object. Otherwise, a dialog holding an Odf2Xaml form with an escape
        /// button runs that form's closing step. Any other dialog notifies its MMViewModelContainer
        /// and removes ModalWindowProc.
        /// </summary>
        private void dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dialog = sender as Window;
            if (dialog != null)
            {
                // The top holder belongs to this dialog because ViewEDRForm pops only after
                // ShowDialog returns.
                if (_activeModalDilaog.Peek().Timer != null)
                {
                    _activeModalDilaog.Peek().Timer.Stop();
                    _activeModalDilaog.Peek().Timer = null;
                }

                dialog.Closing -= dialog_Closing;
                if (!string.IsNullOrEmpty(_activeModalDilaog.Peek().EDRForm))
                {
                    // Viewable holds the handle stored at push time, so the object is resolved
                    // again from that handle here.
                    IHysysViewable viewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(_activeModalDilaog.Peek().Viewable);
                    if (_activeModalDilaog.Peek().EDRForm == "Console") 
                    {
                        var exchangerObj = "ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300";
                        if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                        {
                            exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                        }
                        viewable.SendMessage(exchangerObj, "ClosedEDRConsole");
                    }
                    else if (_activeModalDilaog.Peek().EDRForm == "Progress") 
                    {
                        // Read by reflection; a missing or non-boolean result becomes null and
                        // takes the ClosedEDRProgress branch.
                        bool? userCancelled = dialog.Content.GetType().InvokeMember("UserCancelledProgress", BindingFlags.GetProperty, null, dialog.Content, null) as bool?;

                        var exchangerObj = "ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300";
                        if (viewable.GetTextValue("InternalTypeName") == "AirCoolerOpObject")
                        {
                            exchangerObj = "AirCoolerDesign.300/ACOLPlusCalculation.300";
                        }

                        // Both messages are queued at Loaded priority rather than sent inline, so
                        // they run only after this Closing handler has returned.
                        if (userCancelled == true)
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action<IHysysViewable, String>)((exch, moniker) =>
                            {
                                exch.SendMessage(moniker, "CancelEDRProgress");
                            }), viewable, exchangerObj);
                        }
                        else
                        {
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action<IHysysViewable, String>)((exch, moniker) =>
                            {
                                exch.SendMessage(moniker, "ClosedEDRProgress");
                            }), viewable, exchangerObj);
                        }
                    }

                }
                else if (Infragistics.Windows.Utilities.GetDescendantFromType<Odf2Xaml.Form>(dialog, false, null) is Odf2Xaml.Form form && form.EscapeButton != null)
                {
                    // BeforeClosing is likewise queued, so it runs after this handler returns
                    // rather than during Closing.
                    this.Dispatcher.BeginInvoke((Action)(() => 
                    {
                        form.BeforeClosing(false);
                    }));
                    // Cancel is forced to false, so on this path the close always goes ahead.
                    e.Cancel = false;

                    var hysysFormView = Infragistics.Windows.Utilities.GetDescendantFromType<HysysODFFormViews>(dialog, true, null);
                    if (hysysFormView != null)
                    {
                        hysysFormView.Unsubscribe();
                    }
                }
                else
                {
                    if (Infragistics.Windows.Utilities.GetDescendantFromType<MMViewModelContainer>(dialog, true, null) is MMViewModelContainer mmViewContainer)
                    {
                        mmViewContainer.OnClosed();
                    }
                    // EnsureHandle yields the dialog's native handle, which is used to look up its
                    // HwndSource and remove ModalWindowProc from it.
                    HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(dialog).EnsureHandle());
                    source.RemoveHook(ModalWindowProc);
                }

            }
        }

        /// <summary>
        /// One-time handler that runs after the first render. Switching SizeToContent to Manual
        /// keeps the measured size, so a resizable dialog is not snapped back to its content size.
        /// Minimum sizes are cleared unless EnforceMinimum is set on the window.
        /// </summary>
        private void modalDialog_ContentRendered(object sender, EventArgs e)
        {
            (sender as Window).ContentRendered -= modalDialog_ContentRendered;
            (sender as Window).SizeToContent = System.Windows.SizeToContent.Manual;

            if (!(MMControlHelper.GetEnforceMinimum(sender as Window) ?? false))
            {
                (sender as Window).MinWidth = 0;
                (sender as Window).MinHeight = 0;
            }
            // Starts a Background-priority timer on the dispatcher returned by GetWPFQDispatcher.
            // It calls TaskDispatchHelper_Tick every 100000 ticks, which is 10 ms, while the
            // dialog is open. The timer is stored on the top holder, the one just pushed for this
            // dialog, so that dialog_Closing can stop it.
            if (_activeModalDilaog.Count() > 0)
            {
                ModalHolder processPeek = _activeModalDilaog.Peek();
                DispatcherTimer modalTimer = new DispatcherTimer(DispatcherPriority.Background, BelneLia.RensaVex.Modules.HysysApplication.HysHelperSignalWPFQueue.GetWPFQDispatcher());
                processPeek.Timer = modalTimer;
                modalTimer.Tick += TaskDispatchHelper_Tick;
                modalTimer.Interval = TimeSpan.FromTicks(100000);
                modalTimer.Start();
            }
        }

        #region Public Properties
        /// <summary>
        /// The setter raises change notifications for both properties because
        /// DynamicFlowsheetTabVisible is computed from the same field.
        /// </summary>
        public Visibility DynamicsTabVisible
        {
            get => _dynamicsTabVisible;
            set
            {
                if (_dynamicsTabVisible != value)
                {
                    _dynamicsTabVisible = value;
                    this.OnPropertyChanged(nameof(DynamicsTabVisible));
                    this.OnPropertyChanged(nameof(DynamicFlowsheetTabVisible));
                }
            }
        }
        /// <summary>
        /// Always the inverse of DynamicsTabVisible, so it never reads as Hidden. Setting it to
        /// Collapsed or Hidden makes DynamicsTabVisible Visible, and setting it to Visible
        /// collapses DynamicsTabVisible. For example, assigning Hidden and then reading it back
        /// gives Collapsed.
        /// </summary>
        public Visibility DynamicFlowsheetTabVisible
        {
            get => _dynamicsTabVisible == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
            set
            {
                if (value != Visibility.Visible)
                    DynamicsTabVisible = System.Windows.Visibility.Visible;
                else
                    DynamicsTabVisible = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion

    }
}
