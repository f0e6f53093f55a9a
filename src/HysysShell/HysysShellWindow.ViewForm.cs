/*
 * Turns an XML request to show a form into an on-screen view. The request is either matched to an
 * existing screen, which is then reactivated, or opened in a new place chosen by its mode: a modal
 * WPF dialog, a document, a floating pane, a docked tab or a native form. Modal dialogs are
 * tracked on the shared _activeModalDilaog stack. Each gets its own child Unity container and a
 * message hook, ModalWindowProc, which blocks the engine while the dialog is sized or moved. The
 * hook passes WM_GETMINMAXINFO to WmGetMinMaxInfo, which reads the top stack entry to constrain
 * sizing.
 */
namespace HysysShell
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Threading;
    using BelneLia.AspenCxs;
    using BelneLia.AspenCxs.CxsViewModel;
    using BelneLia.RensaVex;
    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.RensaVex.Infrastructure.Events;
    using BelneLia.RensaVex.Modules.HysysApplication;
    using BelneLia.RensaVex.Modules.HysysFlowsheet;
    using BelneLia.RensaVex.WpfForms.HysysODFViews;
    using BelneLia.LanroVex.MMControls;
    using BelneLia.Visualisation.CommonShell;
    using Infragistics.Windows.DockManager;
    using HysysShell.Infrastructure;
    using System.Windows.Data;

    /// <summary>
    /// Interaction logic for HysysShellWindow.xaml
    /// </summary>
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager
    {
        #region Public Methods
        public void ViewForm(string viewXML)
        {
            if (!string.IsNullOrEmpty(viewXML))
            {
#pragma warning disable S2360 // Optional parameters should not be used
                // This is queued at Loaded priority rather than called inline, so the splash
                // screen closes later on the dispatcher whatever the parse below does.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ApplicationHelper.CloseSplashScreen();
                }), DispatcherPriority.Loaded);
#pragma warning restore S2360 // Optional parameters should not be used

                // Element node type makes the reader parse viewXML as an XML fragment held in the
                // string, not as a file name or URL.
                using (System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(viewXML, System.Xml.XmlNodeType.Element, null))
                {
                    // When XML Appears to contain an error.  Just get out and ignore it.
                    try
                    {
                        // A single Read positions the reader on the first element. Every value
                        // below comes from that element's attributes, and any child content is
                        // never read.
                        xmlReader.Read();
                        string view = xmlReader.GetAttribute("view");
                        string odf = xmlReader.GetAttribute("odf");
                        // A non-numeric value throws FormatException here, which the outer catch
                        // swallows, so no form is shown.
                        long viewable = Convert.ToInt64(xmlReader.GetAttribute("viewable"), CultureInfo.InvariantCulture);
                        // A task of 0 means there is no task to kill once the request is finished.
                        long task = Convert.ToInt64(xmlReader.GetAttribute("task"), CultureInfo.InvariantCulture);
                        string header = xmlReader.GetAttribute("header");
                        string titleFormat = xmlReader.GetAttribute("titleformat");
                        if (!string.IsNullOrEmpty(titleFormat))
                        {
                            // Turns the C-style placeholder into a .NET composite format item,
                            // e.g. "Stream: %s" becomes "Stream: {0}".
                            titleFormat = titleFormat.Replace("%s", "{0}");
                        }

                        string titleMoniker = xmlReader.GetAttribute("titlemoniker");
                        if (!string.IsNullOrEmpty(titleMoniker))
                        {
                            // A moniker made of a lone colon is treated the same as no moniker.
                            if (titleMoniker == ":")
                            {
                                titleMoniker = string.Empty;
                            }
                        }

                        // Selects the branch of the switch below. A value that matches no FormMode
                        // case falls to default and shows nothing.
                        int mode = Convert.ToInt32(xmlReader.GetAttribute("mode"), CultureInfo.InvariantCulture);

                        // When the appbuilder draws the contents of the form, it uses the logical form guess and not the client rectangle.
                        // Since Logical form is pixel based this can cause us to scale up. These are in device independent pixels so we need
                        // to adjust accordingly. This ensures a given logical guess form is honored accross monitors with different resolutions
                        // as well as different monitor settings. In both cases the height/width are scale when expanded to WPF Usage to ensure
                        // the size remains constant in device independent pixels when displayed.
                        double height = Convert.ToDouble(xmlReader.GetAttribute("height"), CultureInfo.InvariantCulture);
                        double width = Convert.ToDouble(xmlReader.GetAttribute("width"), CultureInfo.InvariantCulture);
                        // When true, the modal branch marks the dialog with SetEnforceMinimum.
                        bool enforcePixels = Convert.ToBoolean(xmlReader.GetAttribute("minimum"), CultureInfo.InvariantCulture);
                        xmlReader.GetAttribute("Resizeability");
                        // TransformFromDevice maps device pixels to device independent pixels, so
                        // M11 and M22 are 1.0 at 96 DPI and 0.8 at 120 DPI. This requires the
                        // shell window to be attached to a presentation source.
                        Matrix dpi = PresentationSource.FromVisual(this).CompositionTarget.TransformFromDevice;
                        // Example: width 300 at 120 DPI gives 300 * 0.8 * 96 / 75 = 307.2; at 96
                        // DPI it gives 384.
                        height = height * dpi.M22 * 96.0 / 75.0;
                        width = width * dpi.M11 * 96.0 / 75.0;

                        // Since screen location minimum is 1.
                        int screenLocation = Convert.ToInt32(xmlReader.GetAttribute("screenlocation"), CultureInfo.InvariantCulture);
                        // Only values from Floating to Modal inclusive are accepted; anything
                        // else, including a missing attribute read as 0, becomes Modal. Only the
                        // plain floating path below uses this value.
                        var initLoc = screenLocation >= (int)ScreenLocation.Floating && screenLocation <= (int)ScreenLocation.Modal ? (ScreenLocation)screenLocation : ScreenLocation.Modal;

                        // Example: viewable 1234 and view "MainView" give the key "1234MainView".
                        string key = viewable.ToString() + view; // this is our unique key to identify a ncb display per viewing task
                        // The predicate runs over existing screens, and only the first match is
                        // reused.
                        var matchedScreenContent = SelectScreens(
                            screen =>
                            {
                                // The exact type comparison means subclasses of
                                // HysysFormScreenSubject never match.
                                if (screen.ScreenSubject != null && screen.ScreenSubject.GetType() == typeof(HysysFormScreenSubject))
                                {
                                    HysysFormScreenSubject screenSubject = screen.ScreenSubject as HysysFormScreenSubject;
                                    if (screenSubject.Key == key)
                                    {
                                        return true;
                                    }
                                    else if (screenSubject.ShowFormArgs.Parameters.ContainsKey("main"))
                                    {
                                        var cxsCase = this.UnityContainer.Resolve<CxsCase>();
                                        try
                                        {
                                            // The "as long?" conversion yields null for any result
                                            // that is not a boxed long, and such a screen does not
                                            // match.
                                            long? otherViewable = cxsCase.InvokeAction(((HysysFormScreenSubject)screenSubject).ShowFormArgs.Parameters["main"].ToString(), "GetViewable") as long?;
                                            if (otherViewable != null && otherViewable.Value == viewable)
                                            {
                                                string otherView = "DefaultView"; // new HYSYS object draws not-populated forms with Default View until the view is activated
                                                if (((HysysFormScreenSubject)screenSubject).ShowFormArgs.Parameters.ContainsKey("view"))
                                                {
                                                    otherView = ((HysysFormScreenSubject)screenSubject).ShowFormArgs.Parameters["view"].ToString();
                                                    // An empty view argument is treated the same as a
                                                    // missing one.
                                                    if (string.IsNullOrEmpty(otherView))
                                                    {
                                                        otherView = "DefaultView";
                                                    }
                                                }
                                                if (view == otherView)
                                                {
                                                    return true;
                                                }
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            // just to concern of crash
                                        }
                                    }
                                }
                                return false;
                            }).FirstOrDefault();

                        if (matchedScreenContent != null)
                        {
                            // A reused screen keeps its placement. Only its header is refreshed,
                            // and the requested mode is ignored.
                            if (matchedScreenContent.Header != header)
                            {
                                matchedScreenContent.Header = header;
                            }

                            this.ActivateScreen(matchedScreenContent);
                        }
                        else
                        {
                            Dictionary<string, object> viewArgs;
                            ScreenSubject screenSubject;

                            // Before anything new opens, the open modal dialogs are checked. If
                            // one has the same viewable and its form's NodeDefaultView equals the
                            // requested view, the request is dropped so the same form is not shown
                            // twice.
                            if (_activeModalDilaog.Count > 0)
                            {
                                foreach (ModalHolder modalHolder in _activeModalDilaog)
                                {
                                    if (modalHolder.Viewable == viewable)
                                    {
                                        // Searches the dialog's visual tree for the hosted form
                                        // view to reach its view model.
                                        HysysODFFormViews formView = Infragistics.Windows.Utilities.GetDescendantFromType<HysysODFFormViews>(modalHolder.Window, false, null);
                                        if (formView != null)
                                        {
                                            var viewModel = (formView).ViewModel as HysysODFFormViews_ViewModel;
                                            if (viewModel != null && viewModel.NodeDefaultView == view)
                                            {
                                                if (task != 0)
                                                {
                                                    // The task is still ended even though nothing is
                                                    // shown, because this request is complete.
                                                    this.IAppSsn.KillTask(task);
                                                }

                                                return;
                                            }
                                        }
                                    }
                                }
                            }

                            // These arguments feed the non-modal branches. The modal branch passes
                            // the same values through CxvSharedParameters instead, and odf is
                            // added only when non-empty in both.
                            viewArgs = new Dictionary<string, object>();
                            viewArgs.Add("view", view);
                            viewArgs.Add("handle", viewable);
                            if (!string.IsNullOrEmpty(odf))
                            {
                                viewArgs.Add("odf", odf);
                            }

                            switch (mode)
                            {
                                // The child container gives each dialog its own singleton
                                // CxvSharedParameters and CxsDataProvider, and these are disposed
                                // with it in the finally block. CxsCase is shared from the parent
                                // under an externally controlled lifetime, so disposing the child
                                // does not dispose the case.
                                case (int)FormMode.Modal:
                                    IUnityContainer modalChildContainer;
                                    CxsCase cxsCase;
                                    FrameworkElement control;
                                    Type type;
                                    Window activeWindow;
                                    Window window;
                                    // This stays NORMAL here, so WmGetMinMaxInfo leaves the
                                    // tracking sizes of these dialogs unchanged.
                                    ModalResizeMode resizeMode = ModalResizeMode.NORMAL;

                                    modalChildContainer = this.UnityContainer.CreateChildContainer();
                                    cxsCase = this.UnityContainer.Resolve<CxsCase>();
                                    modalChildContainer.RegisterInstance<CxsCase>(cxsCase, new ExternallyControlledLifetimeManager());
                                    // With a container-controlled lifetime, every resolve from
                                    // this child container returns this one instance, which
                                    // carries the handle, view and odf filled in below.
                                    modalChildContainer.RegisterType(typeof(CxvSharedParameters), new ContainerControlledLifetimeManager());
                                    CxvSharedParameters sharedParameters = modalChildContainer.Resolve<CxvSharedParameters>();
                                    sharedParameters.Parameters.Add(new CxvParameter
                                    {
                                        Name = "handle",
                                        Value = viewable
                                    });
                                    sharedParameters.Parameters.Add(new CxvParameter
                                    {
                                        Name = "view",
                                        Value = view
                                    });
                                    if (!string.IsNullOrEmpty(odf))
                                    {
                                        sharedParameters.Parameters.Add(new CxvParameter
                                        {
                                            Name = "odf",
                                            Value = odf
                                        });
                                    }

                                    modalChildContainer.RegisterType(typeof(CxsDataProvider), new ContainerControlledLifetimeManager());

                                    // The control type is looked up by its prog id in the catalog
                                    // held by the parent container.
                                    type = this.UnityContainer.Parent.Resolve<MMFormsCatalog>().LookupControlType("HYSYSODFVIEWS.HYSYSODFFORMS");
                                    // It is resolved from the child container so it receives that
                                    // dialog's registrations.
                                    control = modalChildContainer.Resolve(type) as FrameworkElement;
                                    control.HorizontalAlignment = HorizontalAlignment.Stretch;
                                    control.VerticalAlignment = VerticalAlignment.Stretch;

                                    // A nested dialog is owned by the topmost open dialog, so it
                                    // stacks above it. If that window is not loaded, the shell's
                                    // own window becomes the owner.
                                    activeWindow = _activeModalDilaog.Count == 0 ? Window.GetWindow(this) : _activeModalDilaog.Peek().Window;
                                    if (!activeWindow.IsLoaded)
                                    {
                                        activeWindow = Window.GetWindow(this);
                                    }

                                    window = new Window();
                                    window.Title = header;
                                    window.ResizeMode = ResizeMode.CanResizeWithGrip;
                                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                    window.Owner = activeWindow;
                                    window.Style = this.FindResource("MMDialogStyle") as Style;
                                    // The window sizes to its content, but never below the form
                                    // size plus fixed padding; e.g. width 384 gives MinWidth 418
                                    // and height 200 gives MinHeight 264.
                                    window.SizeToContent = SizeToContent.WidthAndHeight;
                                    window.MinWidth = width + 34;
                                    window.MinHeight = height + 64;
                                    window.Content = control;

                                    // EnsureHandle creates the HWND before ShowDialog, so the hook
                                    // is in place before the first WM_GETMINMAXINFO arrives.
                                    IntPtr windowHandle = new WindowInteropHelper(window).EnsureHandle();
                                    HwndSource.FromHwnd(windowHandle).AddHook(ModalWindowProc);
                                    if (enforcePixels)
                                    {
                                        MMControlHelper.SetEnforceMinimum(window, true);
                                    }

                                    window.ContentRendered += modalDialog_ContentRendered;
                                    window.Closing += dialog_Closing;

                                    // Only the first dialog on the stack switches the session into
                                    // WPF modal state; nested dialogs leave it as it is.
                                    if (_activeModalDilaog.Count == 0)
                                    {
                                        this.IAppSsn.ToWPFModal();
                                    }

                                    // The entry is pushed before ShowDialog, so the duplicate
                                    // check above and WmGetMinMaxInfo can see the dialog while it
                                    // is open.
                                    _activeModalDilaog.Push(new ModalHolder { Window = window, Viewable = viewable, ResizeMode = resizeMode });

                                    try
                                    {
                                        // Add Help Editor Input Handling
                                        KeyBinding enableHelpDesignMode = new KeyBinding();
                                        // Ctrl+Shift+F1 inside the dialog runs the shell's
                                        // ShowHelpEditor command, bound with this window as the
                                        // source.
                                        enableHelpDesignMode.Gesture = new KeyGesture(Key.F1, ModifierKeys.Control | ModifierKeys.Shift);
                                        BindingOperations.SetBinding(enableHelpDesignMode, KeyBinding.CommandProperty, new Binding("ShowHelpEditor") { Source = this });
                                        window.InputBindings.Add(enableHelpDesignMode);

                                        // ShowDialog blocks this call until the dialog closes. It
                                        // runs a nested dispatcher loop, so further ViewForm calls
                                        // can arrive meanwhile and push more dialogs onto the
                                        // stack.
                                        window.ShowDialog();
                                    }
                                    finally
                                    {
                                        // The finally block runs even if showing fails, so the
                                        // task, the stack and the session state are always
                                        // unwound. The ready state returns only after the last
                                        // dialog is popped.
                                        if (task != 0)
                                        {
                                            this.IAppSsn.KillTask(task);
                                        }

                                        _activeModalDilaog.Pop();

                                        if (_activeModalDilaog.Count == 0)
                                        {
                                            this.IAppSsn.ToWPFReady();
                                        }

                                        // Disposing the child container releases the per-dialog
                                        // registrations but not the externally managed CxsCase.
                                        modalChildContainer.Dispose();
                                    }
                                    break;
                                // Document mode opens through the form content factory with
                                // ReuseAny, a Modal initial location and the padded size, without
                                // consulting the size cache.
                                case (int)FormMode.Document:
                                    screenSubject = new HysysFormScreenSubject
                                    {
                                        Key = key,
                                        TitleFormat = titleFormat,
                                        FormTitleMoniker = titleMoniker,
                                        ShowFormArgs = new ShowFormEventArgs(viewArgs)
                                        {
                                            FormKey = key,
                                            FormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                                            Header = header
                                        }
                                    };
                                    // The oil flag is set on the subject only inside the
                                    // oil-managed environment, and the same applies in the
                                    // branches below.
                                    if (this.IsInOilManagedEnvir)
                                    {
                                        ((HysysFormScreenSubject)screenSubject).IsOil = true;
                                    }

                                    this.ShowScreen(
                                    new ShowScreenEventArgs
                                    {
                                        ReuseExisting = ShowScreenReuseOptions.ReuseAny,
                                        ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                                        InitialLocation = ScreenLocation.Modal,
                                        InitialSize = new Size(width + 34, height + 64),
                                        ScreenSubject = screenSubject
                                    });
                                    break;
                                case (int)FormMode.Floating:
                                    screenSubject = new HysysFormScreenSubject
                                    {
                                        Key = key,
                                        TitleFormat = titleFormat,
                                        FormTitleMoniker = titleMoniker,
                                        ShowFormArgs = new ShowFormEventArgs(viewArgs)
                                        {
                                            FormKey = key,
                                            FormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                                            Header = header
                                        }
                                    };
                                    if (this.IsInOilManagedEnvir)
                                    {
                                        ((HysysFormScreenSubject)screenSubject).IsOil = true;
                                    }

                                    // A view and ODF pair that has been shown before reuses its
                                    // remembered size and floating position. Otherwise
                                    // FacePlateView gets the raw width with 12 added to the
                                    // height, and every other view gets the 34 and 64 padding at
                                    // position (55, 185).
                                    var match = new HysysFormContentSizeCache { View = view, ODF = odf };
                                    var size = view == "FacePlateView" ? new Size(width, height + 12) : new Size(width + 34, height + 64);
                                    var location = new Point(55, 185);

                                    // Contains uses the cache type's own equality, and Find then
                                    // matches explicitly on View and ODF.
                                    if (HysysFormContentHost.KnownSizes.Contains(match))
                                    {
                                        var result = HysysFormContentHost.KnownSizes.Find(f => f.View == match.View && f.ODF == match.ODF);
                                        if (result != null)
                                        {
                                            size = result.Size;
                                            location = result.Location;
                                        }
                                    }

                                    int findLoopPos;
                                    int acmOPPos;

                                    // positive means found lppname, like ACM Oper_1:ACM Oper.
                                    var formTitle = header.Trim();

                                    // Example: the header "ACM Oper_1:ACMOP" gives findLoopPos 0
                                    // and acmOPPos 11. Because ACMOP comes after "ACM Oper", the
                                    // form opens as a document in a new tab instead of floating.
                                    findLoopPos = formTitle.IndexOf("ACM Oper");
                                    acmOPPos = formTitle.IndexOf("ACMOP");

                                    // position first ACM Oper found then check to ensure  .
                                    if (findLoopPos >= 0 && acmOPPos >= 0 && acmOPPos > findLoopPos)
                                    {
                                        var showScreenEventArg = new ShowScreenEventArgs
                                        {
                                            ReuseExisting = ShowScreenReuseOptions.ReuseAny,
                                            ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                                            InitialLocation = ScreenLocation.Document,
                                            InitialSize = size,
                                            ScreenSubject = screenSubject
                                        };

                                        var options = new ShowScreenOptions
                                        {
                                            CreateNewTab = true
                                        };

                                        // APPEND* model is using Tab with new ribbon
                                        showScreenEventArg.ApplyShowScreenOptions(options);
                                        // ApplyShowScreenOptions copies CreateNewTab onto the
                                        // arguments before the screen is requested.
                                        this.ShowScreen(showScreenEventArg);
                                    }
                                    else
                                    {
                                        this.ShowScreen(
                                        new ShowScreenEventArgs
                                        {
                                            ReuseExisting = ShowScreenReuseOptions.ReuseAny,
                                            ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                                            InitialLocation = initLoc,
                                            InitialSize = size,
                                            ScreenSubject = screenSubject,
                                            FloatingPaneInitialPosition = location
                                        });
                                    }

                                    break;
                                // A new tab is created unless the mode is Document_or_Dock and the
                                // active document is a non-PFD HysysScreenControl that is
                                // floating, floating only or of unknown location.
                                // Docked_on_Client_Area always creates a tab. No size, location or
                                // reuse option is set in this branch.
                                case (int)FormMode.Document_or_Dock:
                                case (int)FormMode.Docked_on_Client_Area:
                                    {
                                        bool bCreateNewTab = true;

                                        // Read the location of the base screen.
                                        PaneLocation activeScreenLocation = this.ActiveDocumentScreen != null ? XamDockManager.GetPaneLocation(this.ActiveDocumentScreen) : PaneLocation.Unknown;

                                        if ((mode != (int)FormMode.Docked_on_Client_Area) && this.ActiveDocumentScreen is HysysScreenControl)
                                        {
                                            if (!(this.ActiveDocumentScreen is HysysPfdControl))
                                            {
                                                if (activeScreenLocation == PaneLocation.FloatingOnly ||
                                                    activeScreenLocation == PaneLocation.Floating || activeScreenLocation == PaneLocation.Unknown)
                                                {
                                                    bCreateNewTab = false;
                                                }
                                            }
                                        }

                                        screenSubject = new HysysFormScreenSubject
                                        {
                                            Key = key,
                                            TitleFormat = titleFormat,
                                            FormTitleMoniker = titleMoniker,
                                            ShowFormArgs = new ShowFormEventArgs(viewArgs)
                                            {
                                                FormKey = key,
                                                FormProgId = "HYSYSODFVIEWS.HYSYSODFFORMS",
                                                Header = header
                                            }
                                        };
                                        if (this.IsInOilManagedEnvir)
                                        {
                                            ((HysysFormScreenSubject)screenSubject).IsOil = true;
                                        }

                                        this.ShowScreen(
                                        new ShowScreenEventArgs
                                        {
                                            CreateNewTab = bCreateNewTab,
                                            ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory,
                                            ScreenSubject = screenSubject
                                        });
                                        break;
                                    }

                                // Native forms have no FormProgId and use the native form factory.
                                // They take their size from the cache when known, but the cached
                                // location is not used.
                                case (int)FormMode.Native:
                                    screenSubject = new HysysFormScreenSubject
                                    {
                                        Key = key,
                                        TitleFormat = titleFormat,
                                        FormTitleMoniker = titleMoniker,
                                        ShowFormArgs = new ShowFormEventArgs(viewArgs)
                                        {
                                            FormKey = key,
                                            Header = header
                                        }
                                    };
                                    Size nativeSize = new Size(width + 34, height + 64);

                                    var match1 = new HysysFormContentSizeCache { View = view, ODF = odf };
                                    if (HysysFormContentHost.KnownSizes.Contains(match1))
                                    {
                                        var result = HysysFormContentHost.KnownSizes.Find(f => f.View == match1.View && f.ODF == match1.ODF);
                                        if (result != null)
                                        {
                                            nativeSize = result.Size;
                                        }
                                    }

                                    this.ShowScreen(
                                    new ShowScreenEventArgs
                                    {
                                        ReuseExisting = ShowScreenReuseOptions.ReuseAny,
                                        ScreenFactoryKey = ScreenFactoryKeys.HysysNativeFormFactory,
                                        InitialLocation = ScreenLocation.Modal,
                                        InitialSize = nativeSize,
                                        ScreenSubject = screenSubject
                                    });
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This hook sees every message of a modal dialog window. The engine is blocked from
        /// WM_ENTERSIZEMOVE until WM_EXITSIZEMOVE, so it is paused for exactly the span of a user
        /// drag or resize. Only WM_GETMINMAXINFO can mark a message handled, and the return value
        /// is zero in each case.
        /// </summary>
        private static IntPtr ModalWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:  // WM_GETMINMAXINFO
                    handled = WmGetMinMaxInfo(hwnd, lParam);
                    break;
                case 0x0231:  // WM_ENTERSIZEMOVE
                    RensaVexUnmanagedWrapper.CHysysAppSession.BlockEngine(true);
                    break;
                case 0x0232:  // WM_EXITSIZEMOVE
                    RensaVexUnmanagedWrapper.CHysysAppSession.BlockEngine(false);
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Rewrites the MINMAXINFO structure that lParam points to. The resize mode is taken from
        /// the stack top only when hwnd is that dialog's window; any other window keeps NORMAL. The
        /// result is true only for HEIGHT or WIDTH, so other windows continue through default
        /// processing with just the maximized position changed.
        /// </summary>
        private static bool WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            bool handled = false;

            var modalWindow = _activeModalDilaog.Peek() != null ? _activeModalDilaog.Peek().Window : null;
            ModalResizeMode resizeMode = ModalResizeMode.NORMAL;
            if (modalWindow != null)
            {
                if (new WindowInteropHelper(modalWindow).Handle == hwnd)
                {
                    resizeMode = _activeModalDilaog.Peek().ResizeMode;
                }
            }

            // The structure is copied into managed memory here, so changes take effect only after
            // StructureToPtr writes it back below.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the _current monitor
            System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.FromHandle(hwnd);
            System.Drawing.Rectangle rectWorkArea = currentScreen.WorkingArea;
            System.Drawing.Rectangle rectMonitorArea = currentScreen.Bounds;

            // The maximized position is the work area's offset within its monitor. For example, a
            // 40-pixel taskbar at the top gives y = 40, so a maximized dialog starts below it.
            mmi.ptMaxPosition.x = Math.Abs(rectWorkArea.Left - rectMonitorArea.Left);
            mmi.ptMaxPosition.y = Math.Abs(rectWorkArea.Top - rectMonitorArea.Top);

            //If we're resizeable in one direction only, our other direction is fixed to the current size.
            if (resizeMode == ModalResizeMode.HEIGHT)
            {
                // In HEIGHT mode the minimum and maximum tracking widths both become MinWidth,
                // fixing the width, while the maximized height is the work area height.
                mmi.ptMinTrackSize.x = mmi.ptMaxTrackSize.x = (int)modalWindow.MinWidth;
                mmi.ptMaxSize.y = Math.Abs(rectWorkArea.Bottom - rectWorkArea.Top);
                handled = true;
            }
            else if (resizeMode == ModalResizeMode.WIDTH)
            {
                // In WIDTH mode the height is fixed to MinHeight the same way, and the maximized
                // width is the work area width.
                mmi.ptMinTrackSize.y = mmi.ptMaxTrackSize.y = (int)modalWindow.MinHeight;
                mmi.ptMaxSize.x = Math.Abs(rectWorkArea.Right - rectWorkArea.Left);
                handled = true;
            }

            // The structure is written back to the caller's memory, which is where Windows reads
            // the new limits.
            Marshal.StructureToPtr(mmi, lParam, true);
            return handled;
        }
        #endregion Public Methods
    }
}
