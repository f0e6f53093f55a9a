using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.RensaVex;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using Belnelia.EnergyAnalysis;
using BelneLia.AspenFeedstockAssayManager.HysysHostWrapper;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using System.Windows.Threading;
using Belnelia.EnergyAnalysis.UserInterface;
using BelneLia.HtmlHelp.HelpIntegration;
using RensaVexUnmanagedWrapper;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using System.Reflection;
using System.Net.Http;
using Infragistics.Windows.DockManager;
using System.Windows;
using System.IO;
using Infragistics;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Ribbon.Events;
using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics;
using BelneLia.Engineering.Controls.FileMenu;
 
namespace HysysShell
{
        /// <summary>
        /// Interaction logic for HysysShellWindow.xaml
        /// </summary>
        public partial class HysysShellWindow : CommonShellWindow, INotifyPropertyChanged
        {
            // Add the event handler for OnDeletingEnergyAnalysisNode
            private void OnDeletingEnergyAnalysisNode(string nodeKey, string retrofitIndex)
            {
                // Both values are needed to build the identifiers below, so with either one
                // missing no screen is closed.
                if (string.IsNullOrEmpty(nodeKey) || string.IsNullOrEmpty(retrofitIndex))
                {
                    return;
                }

                CloseScreens(screen =>
                {
                    var retrofitScreen = screen as UIPageScreen;
                    // Pages of other types, or pages with no identifier, stay open.
                    if (retrofitScreen == null || string.IsNullOrEmpty(((UIPageScreen)screen).Identifier))
                    {
                        return false;
                    }

                    // Culture-sensitive substring match: any page whose identifier contains the
                    // deleted key is closed, so key "A.B" also closes "A.B.C".
                    if (retrofitScreen.Identifier.IndexOf(nodeKey) >= 0)
                    {
                        return true;
                    }

                    // Taken only when "Relocate" occurs after the first character of nodeKey. The
                    // expected identifier keeps nodeKey up to its last '.', then adds "Relocate"
                    // and the trimmed retrofitIndex. For example, nodeKey "Case.Relocate.Heater"
                    // with retrofitIndex " 3 " gives "Case.Relocate.3". nodeKey is assumed to hold
                    // at least one '.'.
                    if (nodeKey.IndexOf("Relocate") > 0)
                    {
                        return string.Compare(retrofitScreen.Identifier,
                            string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                "{0}.{1}.{2}",
                                    nodeKey.Substring(0, nodeKey.LastIndexOf('.')),
                                    "Relocate",
                                    retrofitIndex.Trim())) == 0;
                    }

                    // Same rule for "Add New" keys: "Case.Add New.X" with "1" matches "Case.Add
                    // New.1". A key with neither keyword closes only what the substring match
                    // above caught.
                    return nodeKey.IndexOf("Add New") > 0 && string.Compare(retrofitScreen.Identifier,
                        string.Format(System.Globalization.CultureInfo.CurrentCulture,
                                "{0}.{1}.{2}",
                                    nodeKey.Substring(0, nodeKey.LastIndexOf('.')),
                                    "Add New",
                                    retrofitIndex.Trim())) == 0;
                });
            }
            /// <summary>
            /// Subscribed to by composite documents so they know when to refresh
            /// </summary>
            /// <param name="e"></param>
            private void OnUpdateDisplayEvent(BelneLia.LanroVex.MMControls.CompositeEvents.UpdateDisplayEventArgs e)
            {
                // Events that arrive before the window has loaded are dropped.
                if (this.IsLoaded)
                {
                    //Fix VA-365  a) Whenever a session is loaded, previously loaded session's unit set's name is displayed in the properties page.
                    if (_unitsSets != null)
                    {
                        // An existing units-set collection is refreshed in place. When there is
                        // none yet, bindings are told to read UnitsSets again.
                        _unitsSets.Refresh();
                    }
                    else
                    {
                        OnPropertyChanged("UnitsSets");
                    }
                    OnPropertyChanged("UnitsSetsSelection");
                    // While the integrator runs, the status area shows integrator time instead of
                    // the general status.
                    if (_integratorRunning)
                    {
                        UpdateIntegratorTime();
                    }
                    else
                    {
                        UpdateStatus();
                    }
                }
            }

            /// <summary>
            /// Picks the font used by the shell from the installed fonts.
            /// </summary>
            static HysysShellWindow()
            {
                // A static constructor runs once, before the type is first used. Segoe UI at size
                // 12 is chosen when a family with exactly that name is installed, otherwise Tahoma
                // at 11.
                InstalledFontCollection installedFonts = new InstalledFontCollection();
                if (installedFonts.Families.FirstOrDefault(family => family.Name == "Segoe UI") != null)
                {
                    SelectedFont = "Segoe UI";
                    SelectedFontSize = 12;
                }
                else
                {
                    SelectedFont = "Tahoma";
                    SelectedFontSize = 11;
                }
            }


            /// <summary>
            /// Handles items of the ribbon window that must be done before the window is displayed
            /// </summary> 
            protected override void OnFirstLoad()
            { 
                bool argsExist = false;      
                if (Application is BelneLia.RensaVex.Modules.HysysApplication.HysysApplication)
                {
                    System.Windows.Interop.WindowInteropHelper win = new System.Windows.Interop.WindowInteropHelper(this);
                    // The window handle is passed to the session as a 64-bit integer.
                    Int64 myhandle = (Int64)win.Handle;

                    // Element 0 is the program path, so the loop and the join below skip it.
                    string[] cmdParams=Environment.GetCommandLineArgs();
                    
                    //We need to convert path elements, that should be entered in quotation marks ("),
                    // if there is a split whitespace in then (f.e. normal path is  "-pPath a" and we need to use "-p"Path a"
                    for (int i=1; i<cmdParams.Length; i++)
                    {
                        // Any argument not starting with '/' or '-', such as a case path, sets
                        // argsExist. That flag later stops this window from closing the splash
                        // screen on first render.
                        if (!cmdParams[i].StartsWith("/") && !cmdParams[i].StartsWith("-"))
                        {
                            argsExist = true;
                        }

                        if (null != cmdParams[i])
                        {
                            // The runtime has already removed the quotes that held a spaced
                            // argument together. Quoting it again keeps, for example, C:\My
                            // Cases\a.hsc as one token once the arguments are joined with spaces.
                            if (cmdParams[i].Contains(" "))
                            {
                                cmdParams[i] = "\"" + cmdParams[i] + "\"";
                            }
                        }
                    } 

                    // The count is Length-1, so with no arguments the result is empty. Lowering
                    // applies to the whole string, so paths are lower-cased as well as option
                    // letters.
                    string parameters = String.Join(" ", cmdParams, 1, cmdParams.Length-1);
                    //2020.4: Make Hysys.exe invoke options case insensitive
                    parameters = parameters.ToLowerInvariant();

                    ApplicationHelper.SplashScreenStatus(HysysShellRes.StartingSession);
                    //Start the Hysys session
                    IAppSsn.StartHysysSession(myhandle, parameters, BelneLia.RensaVex.ApplicationHelper._amITurboStart);

                    // Sends the three-letter ISO language name of the current culture, for example
                    // "eng" for en-US.
                    IAppSsn.SendSpecTextToSession(@"CurrentSystemLocaleName.100", System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);

                    ApplicationHelper.SplashScreenStatus("");
                    
                }
                // Runs for every application type, while the session start above runs only for
                // HysysApplication.
                ApplicationHelper.SplashScreenStatus(HysysShellRes.LoadingShell);
                base.OnFirstLoad();
                
                ShellSettingsSerializer.LoadBasicShellSettings(Container);
                ApplicationHelper.SplashScreenStatus("");
    
                SystemEnvironment.Logger.Log("initializing AFAM environment...", Category.Info, Priority.High);
                AFAMEnvInit();
                SystemEnvironment.Logger.Log("AFAM environment initialized.", Category.Info, Priority.High);

                BelneLia.RensaVex.Modules.HysysApplication.HysHelperSignalWPFQueue.Responsive = (int)IAppSsn.GetSpecValueFromSession(@":PerformanceSlider.101");
                CheckStartDialogAtStartup();
                // Turbo start stops here, so neither the delayed-job dispatch nor the
                // splash-closing handler is set up.
                if (ApplicationHelper._amITurboStart)
                {
                    return;
                }
                
                // AP-365696: the Main screen's minimize button doesn't work in debug mode
                // - https://bugs.chromium.org/p/chromium/issues/detail?id=955280    
                // The delayed jobs are queued at Input priority once the main window has been loaded.
                Dispatcher.BeginInvoke((Action)(() => 
                       System.Diagnostics.Debug.WriteLine(String.Format("--> shell window delayed jobs started"))),
                    DispatcherPriority.Input);

                // The splash is closed on the first render only when it is showing and no
                // non-option argument was given.
                if (ApplicationHelper._isSplashVisible && !argsExist)
                {
                    this.ContentRendered += this.HysysShellWindow_ContentRendered;
                }       
            }

            private void HysysShellWindow_ContentRendered(object sender, EventArgs e)
            {
                // Detached before closing so the splash is closed only once.
                this.ContentRendered -= this.HysysShellWindow_ContentRendered;
                ApplicationHelper.CloseSplashScreen();
            }

            private void AFAMEnvInit()
            {
                // Once _IAfamSsnDoc is set, every later call returns here, including each read of
                // IAFAMSsnDoc.
                if (_IAfamSsnDoc != null)
                {
                    return;
                }

                // Any exception ends setup at that point without a report. Handlers subscribed
                // before it stay subscribed. If resolving the document failed, _IAfamSsnDoc stays
                // null and the next call runs the setup again.
                try
                {
                    //Subscribe to CommonShell event.
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCustomDataMigrationLaunchingEvent>()
                                   .Subscribe(AFAMCustomDataMigration);

                    _IAfamSsnDoc = UnityContainer.Resolve<IAfamDocument>();
                    afamAgentInHysys = UnityContainer.Resolve<IHysysHostAgent>();

                    afamAgentInHysys.Initialize(null);

                    // Initialize AFAM UI environment and AF AM refsys method
                    myRefsysAssayMgr = new CRefsysAssayMgr();

                    // Initialize AFAM command environment
                    afamCommandInHysys = UnityContainer.Resolve<IHysysHostCommand>();

                    // Init AFAM Prop Table Helper
                    myAFAMFpHelper = new HysysPropertyTableHelper(UnityContainer, EventAggregator);

                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMAssayChangeEvent>()
                                   .Subscribe(AFAMPublishAssayChanged);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMDeleteViewModelEvent>()
                                   .Subscribe(CanDeleteAFAMViewModel);

                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.RefsysCreateNewFPEvent>()
                                   .Subscribe(AFAMPublishCreateHysysFP);
                    //NOTE: Currently we're only using below AFAM events in Hysys shell, if needed, we may separate them
                    //      out to HysysApplication if any of them is used in other shells
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMPublishMessageToHYSYSEvent>()
                                   .Subscribe(AFAMSentMsgToRefsys);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCustomizeUnitEvent>()
                               .Subscribe(AFAMCustomDisplayUnitHandle);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCustomizeComponentEvent>()
                               .Subscribe(AFAMFindCompInfoHandle);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMGetHYSYSPropertyIDEvent>()
                                   .Subscribe(AFAMGetUserPropertyId);

                    myAFAMObjLinkHelper = new HysysObjectLinkSupport(UnityContainer, EventAggregator);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMExtHostHelpEvent>()
                                   .Subscribe(AFAMExtHostHelpDispatch);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.HysysHostWrapper.HysysMakeFCCReadyEvent>()
                                   .Subscribe(AFAMMakeFCCReady);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMConfirmFluidPackageIsValidEvent>()
                                   .Subscribe(AFAMFPValidate);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMAssayCharacterizationMethodChangedEvent>()
                                   .Subscribe(AFAMCharMethodChanged);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCheckLicenseEvent>()
                        .Subscribe(AFAMCheckRefSysLic);
                    EventAggregator.GetEvent<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMRunCommandEvent>()
                        .Subscribe(RunAfamCommand);
                }
                catch (Exception)
                {
                }
            }

            private void AFAMCheckRefSysLic(AFAMCheckLicenseEventArgs obj)
            {
                if (RefsysAssayMgr.AllowAssayCharacterize())
                {
                    obj.Result = true;
                    return;
                }

                obj.Result = false;
            }

            private bool IsRegistryTagTurnedOn(string registryKey)
            {
                string hysysRegistryLocation = @"Software\BelneLia\RensaVex\" + SystemEnvironment.InternalVersionString;
                Microsoft.Win32.RegistryKey aspenIUserKey = Microsoft.Win32.Registry.CurrentUser
                    .OpenSubKey(hysysRegistryLocation, false);
                if (aspenIUserKey != null)
                {
                    try
                    {
                        // Only a DWORD value of exactly 1 counts as on, and any other number gives
                        // false. A missing or non-integer value makes the unboxing throw, which
                        // falls through to true.
                        int result = (int)aspenIUserKey.GetValue(registryKey);
                        aspenIUserKey.Close();
                        return result == 1 ? true : false;
                    }
                    catch (Exception)
                    {
                        aspenIUserKey.Close();
                    }
                }
                // Also reached when the key is absent, so a tag is on unless the registry says
                // otherwise.
                return true;
            }

            /// <summary>
            /// Gets the selected font
            /// </summary>
            public static string SelectedFont
            {
                get { return _selectedFont; }
                private set { _selectedFont = value; }
            }
            public static int SelectedFontSize { get; private set; }

            /// <summary>
            /// Returns a reference to the HYSYS application shell.
            /// </summary>
            public IHysysAppSession IAppSsn
            {
                // Resolved from the container on first read and cached afterwards.
                get
                {
                    if (_IHysysAppSsn == null)
                    {
                        _IHysysAppSsn = UnityContainer.Resolve<IHysysAppSession>();
                    }
                    return _IHysysAppSsn;
                }
            }

            /// <summary>
             /// Returns a reference to the HYSYS application shell for user's work directory.
             /// </summary>
            public string WorkBookFilePath
            {
                get
                {
                    // Cached only when non-empty, so an empty config value is queried again on
                    // each read.
                    if (string.IsNullOrEmpty(_workBookFilePath))
                    {
                        _workBookFilePath = IAppSsn.GetConfigString("WorkBookFilePath");
                    }
                    return _workBookFilePath;
                }
            }

            /// <summary>
            /// Unity container holding types registered by the various modules loaded
            /// </summary>
            public IUnityContainer UnityContainer { get; private set; }

            /// <summary>
            /// Reference to the Aspen Feedstock Assay Manager application shell.
            /// </summary>
            public IAfamDocument IAFAMSsnDoc {
                get {
                    // Reading this property can run the whole assay manager setup. It yields null
                    // when that setup could not resolve the document.
                    AFAMEnvInit();
                    return _IAfamSsnDoc;
                }
            }
        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

            /// <summary>
            /// Gets or sets if this is the active document (want this to be of type HysysBasicDocument but WPF won't let us)
            /// </summary>
            public bool IsActiveDocument
            {
                get { return (bool)GetValue(IsActiveDocumentProperty); }
                set { SetValue(IsActiveDocumentProperty, value); }
            }

            private System.Windows.Controls.Primitives.StatusBar StatusBar
            {
                get
                {
                    // Null when the window content is not a ribbon content host.
                    RibbonWindowContentHost ribbonProxy = this.Content as RibbonWindowContentHost;
                    if (ribbonProxy != null)
                    {
                        return ribbonProxy.StatusBar;
                    }
                    return null;
                }
            }

            private void btnViewStatus_Click(object sender, RoutedEventArgs e)
            {
                IAppSsn.SendMsgToSession(@"Document.0:OpenToPage 28");
            }

            /// <summary>
            /// Boolean value is true if a Hysys large update, such as loading a session/case
            /// is NOT being done and it is okay to update PMCS values on the GUI
            /// false if Hysys large update, such as loading a session/case
            /// is being done and it is Not okay to update PMCS values on the GUI
            /// </summary>
            public bool IsGlobalUpdateOkay
            {
                get { return (bool)GetValue(IsGlobalUpdateOkayProperty); }
                set { SetValue(IsGlobalUpdateOkayProperty, value); }
            }
        }
    }
