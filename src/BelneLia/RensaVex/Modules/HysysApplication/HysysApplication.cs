using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Serialization;

using BelneLia.ActivationDashboard.Infrastructure.Contracts;

using BelneLia.AspenFeedstockAssayManager.HysysHostWrapper;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;

using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.ActivationDashboard;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.ColumnAnalysis.UserInterfaces.Contracts;
using BelneLia.EquipmentAnalysis.Modules.PSVBrowser;
using BelneLia.Visualisation.CommonShell;

using Microsoft.Practices.Composite.Presentation.Events;

using Commands = Microsoft.Practices.Composite.Presentation.Commands;
using Events = Microsoft.Practices.Composite.Events;
using Logging = Microsoft.Practices.Composite.Logging;

using BelneLia.HtmlHelp.HelpIntegration;
using BelneLia.AspenCxs;
using HysysShell.Modules.HysysApplication;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Inherits window hosting from CommonShellApplication and implements IAuxiliaryFileManager;
    /// the constructor registers this instance under that interface so providers can attach through
    /// RegisterHandler.
    /// </summary>
    public sealed class HysysApplication : CommonShellApplication, IHysysApplication, IAuxiliaryFileManager
    {
        /// <summary>
        /// Static, so the session resolved by the first instance through the appSession getter is
        /// reused by every later instance; no code in this class resets it.
        /// </summary>
        private static IHysysAppSession _IHysysAppSsn = null;
        private string _applicationTitle;
        /// <summary>
        /// Backing field for ActiveDocument. CanExecuteFileCloseCase, OnShellMainWindowClosed,
        /// OpenFileWithName and CloseCurrentFile read or write it directly, which bypasses the
        /// change notifications raised by the property setter.
        /// </summary>
        private IHysysDocument _activeDocument = null;
        /// <summary>
        /// Captured from the constructing thread's culture and exposed through NumberFormat; being
        /// static, the most recently constructed instance decides its value.
        /// </summary>
        static NumberFormatInfo _formatinfo = null;

        #region Private Declarations

        Commands.DelegateCommand<object> _fileOpenCommand = null;
        Commands.DelegateCommand<object> _fileOpenAsCommand = null;
        /// <summary>
        /// While true, CanExecute returns false for both the Open and the New commands.
        /// </summary>
        bool _inOpenOrNew = false;

        Commands.DelegateCommand<object> _fileNewCommand = null;
        Commands.DelegateCommand<object> _fileNewAsCommand = null;

        /// <summary>
        /// Counter used only to name AFAM cases created in PrepareAFAMCase: the first becomes
        /// "test1", the next "test2", and so on for the life of this object.
        /// </summary>
        int _iAfamCaseNo = 0;

        Commands.DelegateCommand<object> _fileCloseCase = null;
        Commands.DelegateCommand<object> _fileCloseAllCases = null;
        /// <summary>
        /// Created lazily by ActivateDocumentCommand, with no CanExecute delegate.
        /// </summary>
        Commands.DelegateCommand<InactiveDocument> _activateCommand = null;

        /// <summary>
        /// True only while this class opens or closes an AFAM case; other code reads it through
        /// IsSkipAfamRefresh.
        /// </summary>
        bool _bIsSkipAfamRefresh = false;

        /// <summary>
        /// Set for the duration of an in-place reload in OpenLoadedDocument; while it is true,
        /// ActivateDocument returns without activating anything.
        /// </summary>
        private bool ignoreActivate = false;

        /// <summary>
        /// Every open case except the active one, each stored with the viewable handle and dirty
        /// flag it had when it was set aside. Lookups go either by handle (IsInactiveDocument) or
        /// by path.
        /// </summary>
        private ObservableCollection<InactiveDocument> _inactiveDocuments = new ObservableCollection<InactiveDocument>();

        /// <summary>
        /// Reads the "UseExplorerDlog" extra-data flag of the configuration manager on every
        /// access. When it is true, ExecuteFileOpenCommand uses the session's own file picker
        /// instead of the standard open dialog.
        /// </summary>
        bool UseHyprotechFilePicker
        {
            get
            {
                IHysysViewable rootViewable =
                   Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable();
                IHysysViewable config = rootViewable.GetAttachedObject("ConfigMgr.100", false);
                HysysBooleanVariable hHyansfer = new HysysBooleanVariable(UnityContainer, config.ViewableHandle(), "ExtraData.1.(UseExplorerDlog)");
                return (bool)hHyansfer.Value;
            }
        }

        /// <summary>
        /// A DefaultFileType of 0 gives true, which makes the session picker filter on *.hsc; any
        /// other value gives *.hscz.
        /// </summary>
        public bool UseHSCDefault
        {
            get
            {
                IHysysViewable rootViewable =
                    Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable();
                IHysysViewable config = rootViewable.GetAttachedObject("ConfigMgr.100", false);
                HysysIntegerVariable hDefaultFileType = new HysysIntegerVariable(UnityContainer, config.ViewableHandle(), "ExtraData.1.(DefaultFileType)");
                return (int)hDefaultFileType.Value == 0;
            }
        }

        #endregion

        #region EDR LSA-WCF-Integration

        private Assembly edr_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string shortName = args.Name;
            if (args.Name.IndexOf(',') != -1)
            {
                shortName = args.Name.Substring(0, args.Name.IndexOf(','));
            }
            if (!string.IsNullOrEmpty(shortName))
            {
                // The activation parameters are resolved on every resolve event, so
                // IEDRActivationParams has to be registered in Container before any assembly
                // lookup reaches this point.
                string plusXeqPath = Unity.UnityContainerExtensions.Resolve<IEDRActivationParams>(Container).BJacTop() + @"XEQ\" + shortName + ".dll";
                if (File.Exists(plusXeqPath))
                {
                    try
                    {
                        // Only FileNotFoundException is caught here; any other load error
                        // propagates out of the resolve handler.
                        return Assembly.LoadFrom(plusXeqPath);
                    }
                    catch (FileNotFoundException)
                    {
                    }
                }
            }

            return null;
        }

        #endregion

        public Events.IEventAggregator EventAggregator { get; set; }

        private bool _is64bitAccessDriverPresent = true;

        /// <summary>
        /// Set once in the constructor from CheckAccessDriverBitness and then passed to each
        /// HysysDocument.OpenDocument call.
        /// </summary>
        private bool Is64bitAccessDriverPresent
        {
            get
            {
                return _is64bitAccessDriverPresent;
            }
            set
            {
                _is64bitAccessDriverPresent = value;

            }
        }

        #region Constructors

        public HysysApplication(Unity.IUnityContainer container)
              : base(container)
        {
            // Startup runs in a fixed order. First the resolver hook, the culture and the title,
            // then the command-line scan, shell preferences, first-window placement and cached
            // pane sizes. After that come the event aggregator, the CXS case and the driver check,
            // and finally, unless /sx was passed, the auxiliary-file wiring.
            SystemEnvironment.Logger.Log("Loading HYSYS Application...", Logging.Category.Info, Logging.Priority.High);

            // Hooked before anything else resolves types, so assemblies missing from the probing
            // path can be found under the XEQ folder for the rest of startup.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(edr_AssemblyResolve);

            _formatinfo = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat;
            this.ApplicationTitle = SystemEnvironment.FormatAppliactionTitle(null);
            this.UnityContainer = container;
            this.ScriptFile = String.Empty;
            string[] cmdline_args = ProcessCommandLine();

            // Only an exact "/sx" argument sets turbo_start. In this constructor it gates the
            // auxiliary-file registration below and nothing else.
            bool turbo_start = false;
            foreach (string arg in cmdline_args)
            {
                if ((arg == "/sx"))
                {
                    turbo_start = true;
                    break;
                }
            }

            CommonShellPreferences.MultipleMainWindowsEnabled = false;
            CommonShellPreferences.NavigationMode = ShellNavigationMode.SingleToggle;
            CommonShellPreferences.FloatingPanesWaitForLoad = true;

            // First-window placement depends on ApplicationHelper._amITurboStart, not on the local
            // turbo_start flag. When that flag is set, the window opens minimized at 100x100 and
            // (-5000, -5000); otherwise the saved position, size and state are restored.
            if (ApplicationHelper._amITurboStart)
            {
                this.FirstWindowPos = new Point(-5000, -5000);
                this.FirstWindowSize = new Size(100, 100);
                this.FirstWindowState = WindowState.Minimized;
            }
            else
            {
                this.FirstWindowPos = SystemEnvironment.SavedWindowPosition;
                this.FirstWindowSize = SystemEnvironment.SavedWindowSize;
                this.FirstWindowState = SystemEnvironment.SavedWindowState;
            }
            // Content Control sizes
            var windowSizeLayout = SystemEnvironment.LastViewSizes;
            // LastViewSizes holds an XML-serialized List<HysysFormContentSizeCache>, which
            // replaces HysysFormContentHost.KnownSizes when it parses. Any exception is swallowed
            // and KnownSizes keeps its previous value, so a corrupt setting only loses the cached
            // pane sizes.
            if (!string.IsNullOrEmpty(windowSizeLayout))
            {
                try
                {
                    var reader = new System.IO.StringReader(windowSizeLayout);
                    var serializer = new XmlSerializer(typeof(List<HysysFormContentSizeCache>));
                    HysysFormContentHost.KnownSizes = (List<HysysFormContentSizeCache>)serializer.Deserialize(reader);
                    reader.Dispose();
                }
                catch (Exception ex)
                {
                    _ = ex.Message;
                }
            }

            this.RibbonQATCustomization = SystemEnvironment.RibbonQATCustomization;

            // Initializing the HYSYS event sink
            SystemEnvironment.Logger.Log("Resolving event aggregator...", Logging.Category.Info, Logging.Priority.High);
            // Cached on the EventAggregator property, which PrepareAFAMCase and SaveADirtyDocument
            // publish through; the other methods resolve the aggregator from UnityContainer on
            // each call.
            this.EventAggregator = Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(Container);

            SystemEnvironment.Logger.Log("Resolving CXS...", Logging.Category.Info, Logging.Priority.High);
            // Registers a new CxsCase with a container-controlled lifetime, so later resolutions
            // of CxsCase from this container return this same instance.
            Unity.UnityContainerExtensions.RegisterInstance(Container, new CxsCase(), new Unity.Lifetime.ContainerControlledLifetimeManager());

            Is64bitAccessDriverPresent = CheckAccessDriverBitness.is64bitAccessDriverPresent();

            if (!turbo_start)
            {
                // Must be done after the integration (cold and warm start)
                // to ensure that the event sink has been already forwarded
                // and that the events from the integration ([IHC], ...) are available and can be handled.
                SystemEnvironment.Logger.Log("Resolving auxiliary file managers", Logging.Category.Info, Logging.Priority.High);
                // Routes the session's auxiliary-file callbacks into OnAuxFileAction, which passes
                // them on through DoFileAction to the providers registered with RegisterHandler.
                Unity.UnityContainerExtensions.Resolve<IHysysAppSession>(Container).SetAuxFileCB(OnAuxFileAction);
                // With ExternallyControlledLifetimeManager the container holds only a weak
                // reference to this object and never disposes it.
                Unity.UnityContainerExtensions.RegisterInstance(Container, (IAuxiliaryFileManager)this, new Unity.Lifetime.ExternallyControlledLifetimeManager());
                // The resolved providers are not stored; this step only has the container
                // construct them.
                Unity.UnityContainerExtensions.Resolve<BelneLia.RensaVex.Modules.PSV.PSVAuxiliaryFilesProvider>(container);
                Unity.UnityContainerExtensions.Resolve<EconomicAuxiliaryFilesProvider>(container);
            }

            SystemEnvironment.Logger.Log("HYSYS application loaded.", Logging.Category.Info, Logging.Priority.High);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Resolved on first use and cached in the static _IHysysAppSsn. Outside the constructor,
        /// session calls in this class go through this getter; the constructor resolves the session
        /// directly.
        /// </summary>
        private IHysysAppSession appSession
        {
            get
            {
                if (_IHysysAppSsn == null)
                {
                    _IHysysAppSsn = Unity.UnityContainerExtensions.Resolve<IHysysAppSession>(UnityContainer);
                }
                return _IHysysAppSsn;
            }
        }

        #endregion
        #region "Shell"

        protected override Type ShellMainWindowType
        {
            get { return typeof(HysysShell.HysysShellWindow); }
        }

        /// <summary>
        /// After the base class handles the close, the cleanup below runs only when no main window
        /// remains. It closes the active case and then each inactive case, each in its own
        /// try/catch, so one failing close does not stop the rest.
        /// </summary>
        protected override void OnShellMainWindowClosed(object sender, EventArgs e)
        {
            base.OnShellMainWindowClosed(sender, e);

            if (MainWindows.Count() == 0)
            {
                if (_activeDocument != null)
                {
                    try
                    {
                        CloseDocument(_activeDocument);
                    }
                    catch { }
                    // _activeDocument is cleared directly, so ActiveDocumentChanged is not raised
                    // for this close.
                    _activeDocument = null;
                }

                foreach (InactiveDocument doc in _inactiveDocuments)
                {
                    try
                    {
                        CloseDocument(doc.Document);
                    }
                    catch { }
                }
                // From here on IsInactiveDocument returns null, because it checks for a null list.
                _inactiveDocuments = null;
            }

            // Runs on every window close. With no active document, the title falls back to the
            // bare application title.
            this.ApplicationTitle = SystemEnvironment.FormatAppliactionTitle(this.ActiveDocument == null ? null : (this.ActiveDocument as HysysDocument).CaseFilePath);
        }

        #endregion "Shell"

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the active document when disposing is true, then sets ActiveDocument to null,
        /// which runs the full change handler, and finally marks IsDisposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing && ActiveDocument != null)
            {
                ((IDisposable)ActiveDocument).Dispose();
            }

            ActiveDocument = null;
            this.IsDisposed = true;
        }

        #endregion

        #region IHysysApplication Members

        public string ApplicationTitle
        {
            get
            {
                return _applicationTitle;
            }
            // The setter raises ApplicationTitleChanged and a property change on every assignment,
            // even when the value is the same; CaseRenamedByAutomation compares the title first to
            // avoid that.
            set
            {
                _applicationTitle = value;
                OnApplicationTitleChanged();
            }
        }

        public event EventHandler ApplicationTitleChanged;

        private void OnApplicationTitleChanged()
        {
            if (this.ApplicationTitleChanged != null)
            {
                this.ApplicationTitleChanged.Invoke(this, EventArgs.Empty);
            }

            this.OnPropertyChanged("ApplicationTitle");
        }

        public IHysysDocument ActiveDocument
        {
            get
            {
                return _activeDocument;
            }
            set
            {
                // Assigning the same reference again does nothing. Paths that change a document's
                // state without replacing it, such as OnVisiblityChanged and the in-place reload,
                // therefore call OnActiveDocumentChanged themselves.
                if (value != _activeDocument)
                {
                    _activeDocument = value;
                    OnActiveDocumentChanged();
                }
            }
        }

        public event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// Listeners see these steps in order. The event and the property change fire first, then
        /// the close commands re-query CanExecute and the shell window refreshes its file-option,
        /// preferences and convergence commands. Next the title is rebuilt and the PSV navigator is
        /// told whether a case is present. Last, ActiveDocumentChangedEvent is published with the
        /// new case path.
        /// </summary>
        private void OnActiveDocumentChanged()
        {
            if (this.ActiveDocumentChanged != null)
            {
                this.ActiveDocumentChanged.Invoke(this, EventArgs.Empty);
            }

            this.OnPropertyChanged("ActiveDocument");

            // Both fields are dereferenced directly, so the FileCloseCase and FileCloseAllCases
            // getters must have run before the first active-document change.
            this._fileCloseCase.RaiseCanExecuteChanged();
            this._fileCloseAllCases.RaiseCanExecuteChanged();

            HysysShell.HysysShellWindow hysMainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (hysMainWindow != null)
            {
                hysMainWindow.OnFileOptionForDashboardStateUpdated();
                hysMainWindow.RefreshPreferencesCmd();
                (hysMainWindow.ViewConvergenceCommand as Commands.DelegateCommand<object>).RaiseCanExecuteChanged();
            }

            // An active document whose Case is still null leaves the title unchanged and reports
            // hasDocument as false to the navigator.
            bool hasDocument = false;
            if (ActiveDocument != null && ActiveDocument.Case != null)
            {
                HysysDocument hDoc = (ActiveDocument as HysysDocument);
                this.ApplicationTitle = hDoc.GetAppTitle();
                hasDocument = true;
            }
            else if (ActiveDocument == null)
            {
                this.ApplicationTitle = SystemEnvironment.FormatAppliactionTitle(null);
            }

            // Notify the PSV navigator view model that the active document has changed
            NavigatorView navigatorView = (this.MainWindows[0] as HysysShell.HysysShellWindow)
                                              .NavigatorBar
                                              .NavigatorViews
                                              .FirstOrDefault(v => v as PSVNavigatorView != null);

            // MainWindows[0] is taken to be a HysysShellWindow with a navigator bar. The PSV view
            // model is notified only when a PSVNavigatorView is present and its view model is a
            // PSVPlusNavigatorViewModel.
            if (navigatorView != null)
            {
                var psvNavigatorView = (navigatorView as PSVNavigatorView).ViewModel as PSVPlusNavigatorViewModel;
                if (psvNavigatorView != null)
                    psvNavigatorView.ActiveDocumentChanged(hasDocument);
            }

            // Nothing is published when the active document becomes null.
            if (ActiveDocument != null)
            {
                Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(UnityContainer)
                    .GetEvent<ActiveDocumentChangedEvent>()
                    .Publish(new ActiveDocumentChangedEventArgs(ActiveDocument.CaseFilePath));
            }
        }

        /// <summary>
        /// Called when the session UI is shown or hidden. On show, the active document is
        /// re-attached to the current "Document.0" handle, and the change handler is called
        /// directly because the reference has not changed. On hide, the document is marked hidden.
        /// In both cases the help viewer's visibility follows bVisible when a helper can be
        /// resolved.
        /// </summary>
        internal void OnVisiblityChanged(bool bVisible)
        {
            if (bVisible)
            {
                HysysDocument activate = ActiveDocument as HysysDocument;
                if (activate != null)
                {
                    IHysysViewable rootViewable =
                        Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable();
                    IHysysViewable viewable = rootViewable.GetAttachedObject("Document.0", false);
                    long handleNew = viewable.ViewableHandle();
                    activate.AttachDocument(handleNew);
                    this.OnActiveDocumentChanged();
                }
            }
            else
            {
                if (ActiveDocument != null)
                {
                    (ActiveDocument as HysysDocument).DocumentHidden(false);
                    this.OnActiveDocumentChanged();
                }
            }

            if (UnityContainer != null)
            {
                IHtmlHelpHelper helpHelper = Unity.UnityContainerExtensions.Resolve<IHtmlHelpHelper>(UnityContainer);
                if (helpHelper != null)
                {
                    helpHelper.SetVisible(bVisible);
                }
            }
        }

        public NumberFormatInfo NumberFormat
        {
            get
            {
                return _formatinfo;
            }
        }

        public bool? ShowTesting
        {
            get;
            private set;
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        public Unity.IUnityContainer UnityContainer
        {
            get;
            private set;
        }

        public string ScriptFile
        {
            get;
            private set;
        }

        #endregion

        #region Open Document

        /// <summary>
        /// Created on first access and cached; FileOpenCommand and FileOpenAsCommand share
        /// CanExecuteFileOpenCommand.
        /// </summary>
        public ICommand FileOpenCommand
        {
            get
            {
                if (_fileOpenCommand == null)
                {
                    _fileOpenCommand = new Commands.DelegateCommand<object>(ExecuteFileOpenCommand, CanExecuteFileOpenCommand);
                }
                return _fileOpenCommand;
            }
        }

        public ICommand FileOpenAsCommand
        {
            get
            {
                if (_fileOpenAsCommand == null)
                {
                    _fileOpenAsCommand = new Commands.DelegateCommand<object>(ExecuteFileOpenAsCommand, CanExecuteFileOpenCommand);
                }
                return _fileOpenAsCommand;
            }
        }

        /// <summary>
        /// Returns false while an OdfWidget error box is open, while _inOpenOrNew is set, or
        /// whenever the session value ":Boolean.178" is not exactly 1.0.
        /// </summary>
        private bool CanExecuteFileOpenCommand(object arg)
        {
            if (Odf2Xaml.OdfWidget.errorBoxIsOpen)
            {  // Ugly Hack to resolve PBAC 8536
                return false;
            }

            return !_inOpenOrNew &&
                appSession.GetSpecValueFromSession(":Boolean.178") == 1.0;
        }

        /// <summary>
        /// Branches on the argument. A null argument, an empty string or an InitializePath means
        /// the user is asked to pick a file. Any other argument is treated as a file name through
        /// its ToString() and opened directly. In both branches the actual open is queued on the
        /// dispatcher instead of running inline.
        /// </summary>
        private void ExecuteFileOpenCommand(object arg)
        {
            InitializePath initfolder = arg as InitializePath;
            if (arg == null || string.IsNullOrEmpty(arg.ToString()) || initfolder != null)
            {
                string fileName = "";
                bool? result;
                // The session picker works through the "FilePicker.100" viewable: the initial
                // filter is written to its "Selection.101" text before the
                // "WPFHyproTechFilePicker" message, and the chosen file is read back from the same
                // text afterwards.
                if (UseHyprotechFilePicker)
                {
                    IHysysViewableCreator hViewableCreator = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                    IHysysViewable root = hViewableCreator.GetRootViewable();
                    IHysysViewable picker = hViewableCreator.GetViewableFromMoniker(root, "FilePicker.100");
                    if (initfolder != null)
                    {
                        // Appends a wildcard to the caller's InitializePath object in place; for
                        // example, "C:\Cases" becomes "C:\Cases\*.hsc" when UseHSCDefault is true.
                        string hscString = UseHSCDefault ? "hsc" : "hscz";
                        initfolder.Path = initfolder.Path + @"\*." + hscString;
                        picker.SetTextValue("Selection.101", initfolder.Path);
                    }

                    result = appSession.SendMsgToSession("WPFHyproTechFilePicker");
                    if (result.Value)
                    {
                        fileName = picker.GetTextValue("Selection.101");
                    }                    
                }
                else
                {
                    // Standard dialog path. The first filter entry combines *.hsc and *.hscz, and
                    // FilterIndex 1 (the index is one-based) selects it by default.
                    Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
                    ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.HysysFileFilter + "|*.hsc;*.hscz|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.HSCFilter + "|*.hsc|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.HSCZFilter + "|*.hscz|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.XMLFilter + "|*.xml|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.HSPFilter + "|*.hsp|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.HFLFilter + "|*.hfl|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.SimBkFilter + "|*.bk?|"
                                 + BelneLia.RensaVex.Localization.Properties.Resources.AllFileFilter + "|*.*";
                    ofd.FilterIndex = 1;

                    // Order of precedence for the starting folder. An InitializePath wins.
                    // Otherwise, an IgnoreDefaultPath config value of 1.0 leaves the dialog's own
                    // default. Otherwise DocumentFilePath is used if the folder exists and is not
                    // the literal "Cases", and the literal "Cases" maps to the session's
                    // example-cases path.
                    if (initfolder != null)
                    {
                        ofd.InitialDirectory = initfolder.Path;
                    }
                    else
                    {
                        if (appSession.GetConfigData("IgnoreDefaultPath") == 1.0)
                        {//ignore the setting in "File". Use last one or default - this is required 
                         //when cases are opened by HYSYS from automation
                        }
                        else
                        {
                            //open file menu, should be the position where the last time document was opened.
                            string defaultpath = appSession.GetConfigString("DocumentFilePath");
                            if (!String.IsNullOrEmpty(defaultpath) &&
                                System.IO.Directory.Exists(defaultpath) &&
                                !defaultpath.Equals("Cases"))
                            {
                                ofd.InitialDirectory = defaultpath;
                            }
                            else if (!String.IsNullOrEmpty(defaultpath) && defaultpath.Equals("Cases"))
                            {
                                string defaultcases = appSession.GetSpecTextValueFromSession(":ExampleCasesFilePath.200");
                                ofd.InitialDirectory = defaultcases;
                            }
                        }
                    }

                    // The first MRU entry pre-fills the file name only when no InitializePath was
                    // given.
                    StringCollection saved = SystemEnvironment.MostRecentlyUsedFiles;
                    if (saved != null && saved.Count > 0 && initfolder == null)//dont override the most recent file
                    {
                        ofd.FileName = saved[0];
                    }

                    result = ofd.ShowDialog();
                    if (result.HasValue && result.Value)
                    {
                        fileName = ofd.FileName;
                    }                    
                }

                // The ribbon's application menu is closed and the status text set now; the open
                // itself runs later at Input priority, after this handler has returned.
                if (result.HasValue && result.Value)
                {
                    HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                    if (mainWindow != null)
                    {
                        mainWindow.xamRibbon.ApplicationMenu2010.IsOpen = false;
                    }

                    // The file type is derived from the file name alone, through
                    // HysHelperDocumentType.DocTypeFromFileName.
                    HysDocFileType fot2 = HysHelperDocumentType.DocTypeFromFileName(fileName);
                    if (mainWindow != null)
                        mainWindow.StatusText = string.Format(BelneLia.RensaVex.Localization.Properties.Resources.OpenFileMessage, fileName);
                    Dispatcher.CurrentDispatcher.BeginInvoke((Action<string, HysDocFileType>)((filename, fileType) =>
                    {
                        // After a successful open, the MRU gets the compound file name for
                        // compound documents and the case path otherwise; then the energy-analyzer
                        // init flag is reset and the AOL plant data node refreshed. A failed open
                        // does nothing further here.
                        if (OpenDocument(filename, fileType))
                        {
                            if ((ActiveDocument as HysysDocument).IsCompoundDoc)
                            {
                                UpdateFileMRU((ActiveDocument as HysysDocument).CompoundDocFileName);
                            }
                            else
                            {
                                UpdateFileMRU(ActiveDocument.Case.CaseFilePath);
                            }

                            _activeDocument.IsEnergyAnalyzerInit = false;
                            UpdateAOLTreeNode();
                        }
                    }), DispatcherPriority.Input, fileName, fot2);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Direct-open path, used for example for an MRU entry. NoActivate is held true
                // only around the menu close and the status update. A 1x1 window is then shown,
                // focused and closed before the open is queued.
                HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                if (mainWindow != null)
                {
                    mainWindow.NoActivate = true;
                    mainWindow.xamRibbon.ApplicationMenu2010.IsOpen = false;
                    mainWindow.StatusText = string.Format(BelneLia.RensaVex.Localization.Properties.Resources.OpenFileMessage, arg.ToString());
                    mainWindow.NoActivate = false;
                    Window window = new Window { Width = 1, Height = 1 };
                    window.Show();
                    window.Focus();
                    window.Close();
                }

                // Queued at ApplicationIdle, a lower priority than the Input used above;
                // exceptions from OpenFileWithName are swallowed here.
                Dispatcher.CurrentDispatcher.BeginInvoke((Action<string>)(filename =>
               {
                   try
                   {
                       OpenFileWithName(filename);
                       UpdateAOLTreeNode();
                   }
                   catch (Exception ex)//in case the mru file can not be opened, the exception will be handled somewhere
                   {
                       _ = ex.Message;
                   }
                   
               }), DispatcherPriority.ApplicationIdle, arg.ToString());
            }
        }

        /// <summary>
        /// The string argument selects a single file type (tpl, col, reformer, hcr, rhp, fcc,
        /// petroleum, hfl, dyn or sru, compared in lower case). Anything else, or a non-string
        /// argument, returns before any dialog appears. The chosen file goes straight through
        /// OpenDocument and, on success, into the MRU, without the dispatcher queueing that
        /// ExecuteFileOpenCommand uses.
        /// </summary>
        private void ExecuteFileOpenAsCommand(object arg)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();

            string app = arg as string;
            if (app == null)
                return;

            app = app.ToLower();

            string templatePath = appSession.GetConfigString("TemplateFilePath");

            // Fallback for the template folder: an empty, missing or literally "Template" setting
            // becomes EntryDir + "\Template", and that folder is used only if it exists.
            if (String.IsNullOrEmpty(templatePath) ||
                !Directory.Exists(templatePath) ||
                templatePath.Equals("Template"))
            {
                templatePath = SystemEnvironment.EntryDir + @"\Template";
            }

            if (Directory.Exists(templatePath))
            {
                ofd.InitialDirectory = templatePath;
            }

            if (app == "tpl")
            {
                ofd.DefaultExt = ".tpl";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.TemplateFilter + "|*.tpl";
            }
            else if (app == "col")
            {
                ofd.DefaultExt = ".col";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.ColumnFilter + "|*.col";
            }
            else if (app == "reformer")
            {
                ofd.DefaultExt = ".cat";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.ReformerFilter + "|*.cat";
            }
            else if (app == "hcr")
            {
                ofd.DefaultExt = ".hcr";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.HydrocrackerFilter + "|*.hcr";
            }
            else if (app == "rhp")
            {
                ofd.DefaultExt = ".rhp";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.ResidHydrocrackerFilter + "|*.rhp";
            }
            else if (app == "fcc")
            {
                ofd.DefaultExt = ".fcc";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.FCCFilter + "|*.fcc";
            }
            else if (app == "petroleum")
            {
                ofd.DefaultExt = ".ped";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.PetroleumFilter + "|*.ped";
            }
            else if (app == "hfl")
            {
                ofd.DefaultExt = ".hfl";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.HFLFilter + "|*.hfl";
            }
            else if (app == "dyn")
            {
                ofd.DefaultExt = ".dyn";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.DYNFilter + "|*.dyn";
            }
            else if (app == "sru")
            {
                ofd.DefaultExt = ".sru";
                ofd.Filter = BelneLia.RensaVex.Localization.Properties.Resources.SRUFilter + "|*.sru";
            }
            else return;

            bool? result = ofd.ShowDialog();
            if (result.HasValue && result.Value)
            {
                HysDocFileType fot2 = HysHelperDocumentType.DocTypeFromFileName(ofd.FileName);

                if (OpenDocument(ofd.FileName, fot2))
                {
                    if ((ActiveDocument as HysysDocument).IsCompoundDoc)
                    {
                        UpdateFileMRU((ActiveDocument as HysysDocument).CompoundDocFileName);
                    }
                    else
                    {
                        UpdateFileMRU(ActiveDocument.Case.CaseFilePath);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a most-recent-first list of at most 10 names. For example, with 10 entries and a
        /// new name, the name is inserted at 0, giving 11, and the last entry is dropped.
        /// Re-opening a listed name only moves it to the front and leaves the count unchanged.
        /// StringCollection matching is exact, so names that differ only in letter case are kept as
        /// separate entries.
        /// </summary>
        public void UpdateFileMRU(string fileName)
        {
            StringCollection saved = SystemEnvironment.MostRecentlyUsedFiles;
            if (saved == null)
            {
                saved = new StringCollection();
            }

            if (saved.Contains(fileName))
            {
                saved.Remove(fileName);
            }
            saved.Insert(0, fileName);

            const int maximumSaved = 10;
            if (saved.Count > maximumSaved)
            {
                saved.RemoveAt(saved.Count - 1);
            }

            SystemEnvironment.MostRecentlyUsedFiles = saved;

            // Save errors are swallowed, so the updated list may then exist only in memory.
            try
            {
                SystemEnvironment.ApplicationSettings.Save();
            }
            catch { }
        }

        #endregion Open Document

        #region "New Document"

        public ICommand FileNewCommand
        {
            get
            {
                if (_fileNewCommand == null)
                {
                    _fileNewCommand = new Commands.DelegateCommand<object>(ExecuteFileNewCommand, CanExecuteFileNewCommand);
                }
                return _fileNewCommand;
            }
        }

        public ICommand FileNewAsCommand
        {
            get
            {
                if (_fileNewAsCommand == null)
                {
                    _fileNewAsCommand = new Commands.DelegateCommand<object>(ExecuteFileNewAsCommand, CanExecuteFileNewCommand);
                }
                return _fileNewAsCommand;
            }
        }

        /// <summary>
        /// Same gating as the open commands, except that the session value checked is
        /// ":Boolean.177.105".
        /// </summary>
        private bool CanExecuteFileNewCommand(object arg)
        {
            return !_inOpenOrNew && appSession.GetSpecValueFromSession(":Boolean.177.105") == 1.0;
        }

        private void ExecuteFileNewCommand(object arg)
        {
            // The dispatcher is used to get it posted to the end of the queue so the ribbon can clean up.
            string strArg = arg as string;
            // The argument goes to NewDocument as a plain path with bAsTemplate false, so
            // FindFileNewTemplateType is not consulted here.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { NewDocument(strArg, false, false); }), DispatcherPriority.Input);
        }

        /// <summary>
        /// Maps a keyword or file path to a template type. For a path, the extension is used
        /// without its dot: "C:\t\Std.COL" gives "col". A bare keyword such as "tpl" has no
        /// extension, so it is compared as it is after lower-casing. Unknown or empty input yields
        /// (HysDocFileType)(-1), which NewDocument treats as a failure.
        /// </summary>
        public HysDocFileType FindFileNewTemplateType(string path)
        {
            HysDocFileType fot = (HysDocFileType)(-1);
            if (!String.IsNullOrEmpty(path))
            {
                string extension = System.IO.Path.GetExtension(path);
                if (extension.StartsWith("."))
                {
                    path = extension.Remove(0, 1);
                }

                path = path.ToLower();
                if (path == "tpl")
                {
                    fot = HysDocFileType.HysDocFileTypeTpl;
                }
                else if (path == "col")
                {
                    fot = HysDocFileType.HysDocFileTypeCol;
                }
                else if (path == "reformer")
                {
                    fot = HysDocFileType.HysDocFileTypeRef;
                }
                else if (path == "hcr")
                {
                    fot = HysDocFileType.HysDocFileTypeHRF;
                }
                else if (path == "fcc")
                {
                    fot = HysDocFileType.HysDocFileTypeFCC;
                }
                else if (path == "petroleum")
                {
                    fot = HysDocFileType.HysDocFileTypePTL;
                }
                else if (path == "dyn")
                {
                    fot = HysDocFileType.HysDocFileTypeDyn;
                }
                else if (path == "sru")
                {
                    fot = HysDocFileType.HysDocFileTypeSRU;
                }
                else if (path == "rhp")
                {
                    fot = HysDocFileType.HysDocFileTypeRHP;
                }
            }
            return fot;
        }

        /// <summary>
        /// True only for a recognised template type; both -1 (unknown) and the enum's 0 value are
        /// excluded.
        /// </summary>
        public bool IsFileTemplateType(string path)
        {
            HysDocFileType fot = FindFileNewTemplateType(path);
            return fot != ((HysDocFileType)0) && fot != ((HysDocFileType)(-1));
        }

        /// <summary>
        /// Expects exactly three ';'-separated parts: model name, component name and help file
        /// path, for example "M1;C1;C:\h\m.chm". Any other count, or a help path that does not
        /// exist, shows nothing. The viewer is opened with Show, so it does not block the caller.
        /// </summary>
        public void ViewACMHelpDlg(string sACMHelpInfo)
        {
            string[] sArgs = sACMHelpInfo.Split(';');
            if (sArgs.Length == 3)
            {
                string selectedModelName = sArgs[0];
                string selectedComponentName = sArgs[1];
                string sHelpFilePath = sArgs[2];
                
                if (!string.IsNullOrEmpty(sHelpFilePath) && System.IO.File.Exists(sHelpFilePath))
                {
                    HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                    ACMModelHelpViewer hvHelp = new ACMModelHelpViewer(selectedModelName, selectedComponentName, sHelpFilePath, mainWindow);
                    hvHelp.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    hvHelp.Show();
                }
            }
        }

        /// <summary>
        /// Create a new documemt
        /// \a path can be a file path to a template or null.
        /// \a bAsTemplate tell us if \a path is a template.
        /// \a hidden is true if we create a document anyway, it will be hidden and we will not modify the shell.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool NewDocument(string path, bool bAsTemplate, bool hidden=false)
        {
            //clear debug info.
            if (!hidden)
            {
                // Trace output is cleared only when the new document will be visible.
                MessagesView.TraceCallBackFunc(0, IntPtr.Zero, false, 0);
            }
            HysDocFileType fileOpenType = HysDocFileType.HysDocFileTypeNone;
            // A template request resolves its type first; an unrecognised keyword returns false
            // before any session or shell state is touched.
            if (bAsTemplate)
            {
                fileOpenType = FindFileNewTemplateType(path);
                if (fileOpenType == ((HysDocFileType)(-1)))
                {
                    return false;
                }
            }

            HysysDocument activate = ActiveDocument as HysysDocument;
            long inactiveHandle = 0;
            bool isDirty = false;
            // The outgoing case's "Document.0" handle and dirty flag are captured before the
            // session replaces that document with the new case. Once creation succeeds, they
            // become its InactiveDocument entry.
            if (activate != null && !hidden)
            {
                IHysysViewableCreator hViewableCreator = (IHysysViewableCreator)Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                IHysysViewable rootViewable = hViewableCreator.GetRootViewable();
                IHysysViewable viewable = rootViewable.GetAttachedObject("Document.0", false);
                inactiveHandle = viewable.ViewableHandle();
                isDirty = appSession.GetSpecValueFromSession("Document.0:Boolean.314") != 0.0;
            }
            // A visible creation tears down the energy-analysis environment and puts the session
            // into its file-open state; both exits after this point call ToWPFReady to leave that
            // state.
            if (!hidden)
            {
                CleanEAEnvironment();
                appSession.ToWPFOpenFile();
            }

            // Each call takes a new HysysDocument from the container. For visible creation, the
            // shell window's _layoutLoaded flag is cleared before the document is created.
            HysysDocument document = Unity.UnityContainerExtensions.Resolve<HysysDocument>(UnityContainer);
            // if no templateName already provided, HysysDocument->NewDocument looks to "File-new From" by appSession's internal variable
            
            if (this.MainWindows.Count > 0 && !hidden)
            {
                (this.MainWindows[0] as HysysShell.HysysShellWindow)._layoutLoaded = false;
            }

            // On failure no inactive entry is added and ActiveDocument keeps its previous value.
            if (!document.NewDocument(bAsTemplate ? null : path, fileOpenType, hidden))
            {
                // Failed
                appSession.ToWPFReady();
                return false;
            }

            if (activate != null && !hidden)
            {
                //get rid of the debug info. soft priority - the hysys view part could not be hidden when g988 view is shown.
                if (this.MainWindows.Count > 0)
                {
                    (this.MainWindows[0] as HysysShell.HysysShellWindow).DocumentClosing(0);
                }

                // The outgoing case is hidden and added to the inactive list with the handle and
                // dirty flag captured earlier.
                activate.DocumentHidden(false);
                _inactiveDocuments.Add(new InactiveDocument { Document = activate, Handle = inactiveHandle, IsDirty = isDirty });
            }
            else if (hidden)
            {
                // A hidden creation reads the new case through "Document.999" instead of
                // "Document.0". It prepares the AFAM case against that viewable, stores the case
                // as inactive, and then re-activates the previously active document, if there was
                // one.
                IHysysViewableCreator vc = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                IHysysViewable viewable = vc.GetRootViewable().GetAttachedObject("Document.999", false);
                isDirty = appSession.GetSpecValueFromSession("Document.999:Boolean.314") != 0.0;

                document.DocumentHidden(false);
                PrepareAFAMCase(document, viewable);

                _inactiveDocuments.Add(new InactiveDocument { Document = document, Handle = viewable.ViewableHandle(), IsDirty = isDirty });
                if (activate != null)
                    activate.Activate();
            }

            if (!hidden)
            {
                appSession.ToWPFReady();
                this.ActiveDocument = document;
                // Only a visible creation changes ActiveDocument. Setting it runs
                // OnActiveDocumentChanged before PrepareAFAMCase attaches the AFAM case.
                PrepareAFAMCase(document, GetActiveDocumentView());

                // Force ribbon to Home tab
                if (this.MainWindows.Count > 0)
                {
                    // The default property layout is applied unless the document came from a
                    // template and is not in Sim mode. The message pane is opened at the bottom at
                    // 100x100 in either case.
                    if (!bAsTemplate || (ActiveDocument.ActiveMode == ProblemModes.Sim))
                    {
                        (this.MainWindows[0] as HysysShell.HysysShellWindow).OnDefaultPropertiesLayout(true);
                    }
                    //We need to init attention document and messages pane here otherwise they will be lost when switch from O&G Production to Simulation
                    this.MainWindows[0].ShowScreen(new ShowScreenEventArgs()
                    {
                        PaneName = HysysShell.Infrastructure.ScreenFactoryKeys.MessageViewFactory,
                        ScreenFactoryKey = HysysShell.Infrastructure.ScreenFactoryKeys.MessageViewFactory,
                        InitialLocation = ScreenLocation.Bottom,
                        InitialSize = new Size(100, 100)
                    });
                }

                // A null path gives the title "Untitled"; with a path, including a template
                // keyword, the document builds its own title.
                if (path == null)
                {
                    this.ApplicationTitle = SystemEnvironment.FormatAppliactionTitle("Untitled");
                }
                else
                {
                    HysysDocument doc = this.ActiveDocument as HysysDocument;
                    this.ApplicationTitle = doc.GetAppTitle();
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the title without an active-document change; it falls back to the bare title
        /// when no HysysDocument is active.
        /// </summary>
        public void RefreshApplicationTitle()
        {
            HysysDocument doc = this.ActiveDocument as HysysDocument;
            if (doc != null)
            {
                this.ApplicationTitle = doc.GetAppTitle();
            }
            else
            {
                this.ApplicationTitle = SystemEnvironment.FormatAppliactionTitle(null);
            }
        }

        /// <summary>
        /// Attaches the document's AFAM case and makes it current; without a shell window, a
        /// document or a case viewable nothing happens. A document with no AFAM case first tries
        /// the temp file named by ":AFAMCaseTempFileName.0", which must exist and be non-empty.
        /// Failing that, it creates a new case and sets ":Boolean.314" to 1.0, the value read
        /// elsewhere in this class as the dirty flag. The later steps refresh units, tables, user
        /// properties, the tree and blending, in that order.
        /// </summary>
        private void PrepareAFAMCase(HysysDocument document, IHysysViewable caseHandle)
        {
            HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (document == null || mainWindow == null || caseHandle == null)
            {
                return;
            }

            //! First we set the document.
            if (IAfamSsnDoc.GetCurrentCase() == null)
            {
                // With no current AFAM case, the AFAM document is cleared and the library model
                // added back before any case is set.
                IAfamSsnDoc.ClearDocument();
                _IAfamSsnDoc.AddLibraryModel();
            }

            //! Now we set the case.

            bool IsResetAssay = false;
            bool bIsNewlyCreatedAFAMCase = false;

            if (document.IMyAFAMCase == null)
            {
                //Check in the file of new case.
                string afamCaseName = caseHandle.GetTextValue(":AFAMCaseTempFileName.0");

                //! We Check if there is an existing file if yes then open that case using we the current name
                if (!String.IsNullOrEmpty(afamCaseName) && System.IO.File.Exists(afamCaseName) && new System.IO.FileInfo(afamCaseName).Length > 0)
                {
                    // The skip flag is true only for the duration of OpenCase.
                    _bIsSkipAfamRefresh = true;
                    document.IMyAFAMCase = IAfamSsnDoc.OpenCase(afamCaseName);
                    _bIsSkipAfamRefresh = false;
                    // After a recovery from the temp file, the temp-file name is reset and the
                    // session's last logged script command erased. A "UpdateAssaySrcChar" value of
                    // exactly "True" schedules the per-assay update that runs at the end of this
                    // method.
                    caseHandle.SendMessage(null, ":ResetAFAMTempFileName");
                    appSession.WPFEraseLoggedScriptCommand();
                    if (document.IMyAFAMCase != null && caseHandle.GetTextValue(@"FluidPkgMgr.300/ExtraData.399:UpdateAssaySrcChar.0") == @"True")
                    {
                        IsResetAssay = true;
                    }
                    PushAssaysCreatedOnRecallToAAM(document, caseHandle);
                }
                // Reached both when there was no usable temp file and when OpenCase returned null.
                if (document.IMyAFAMCase == null)
                {
                    _iAfamCaseNo = _iAfamCaseNo + 1;
                    string sAfamCaseName = "test" + _iAfamCaseNo.ToString();
                    IAfamViewModel vm = IAfamSsnDoc.AddNewCase(sAfamCaseName);
                    document.IMyAFAMCase = GetAFAMCaseFromVM(vm);
                    bIsNewlyCreatedAFAMCase = true;
                    caseHandle.SetRealValue(@":Boolean.314", 1.0);
                }
            }

            // The case is made current even when it was already attached, so switching back to a
            // document also restores its AFAM case.
            IAfamSsnDoc.SetCurrentCase(document.IMyAFAMCase);
            mainWindow.SetAFAMDisplayUnit();

            // Only a newly created case is seeded through PushOldFPInfoToAfam and
            // PushOldAssayInfoToAfam; an existing case only has its assay property tables reset.
            if (bIsNewlyCreatedAFAMCase == true)
            {
                PushOldFPInfoToAfam(document, caseHandle);
                PushOldAssayInfoToAfam(document, caseHandle);
            }
            else
            {
                mainWindow.ResetAFAMAssayPropTables();
            }
          
            ReconcileUserProperties(document, caseHandle);

            IHysysHostCommand oHostCmd = Unity.UnityContainerExtensions.Resolve<IHysysHostCommand>(Container);
            IAfamViewModel model = IAfamSsnDoc.GetCurrentCaseModel();
            if (model != null)
            {
                // The first child of the current case model is renamed before AFAMRefreshTreeEvent
                // is published, so the refreshed tree shows "Petroleum Assays".
                model.Children[0].Name = "Petroleum Assays";
                EventAggregator.GetEvent<AFAMRefreshTreeEvent>().Publish(new AFAMRefreshTreeEventArgs());
            }

            mainWindow.RefreshCanShowPropBlending();
            // The source-characterisation update runs for every assay, and only when the recovered
            // temp case asked for it.
            if (IsResetAssay && document.IMyAFAMCase != null)
            {
                foreach (IAfamAssay afamAssay in document.IMyAFAMCase.Assays)
                {
                    mainWindow.AFAMUpdateAssaySrcCharMethod(afamAssay, afamAssay.uuid.ToString(), caseHandle);
                }
            }
        }

        /// <summary>
        /// Like the three helpers that follow, this does nothing without a shell window or its
        /// RefsysAssayMgr; otherwise it passes the case viewable on to that manager.
        /// </summary>
        private void PushOldFPInfoToAfam(HysysDocument document, IHysysViewable caseView)
        {
            HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (mainWindow == null || mainWindow.RefsysAssayMgr == null)
            {
                return;
            }

            mainWindow.RefsysAssayMgr.PushOldFPInfoToAfam(caseView);
        }

        private void PushAssaysCreatedOnRecallToAAM(HysysDocument document, IHysysViewable caseView)
        {
            HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (mainWindow == null || mainWindow.RefsysAssayMgr == null)
            {
                return;
            }
            //! Recreate the assays created in Recall combination/comparison
            mainWindow.RefsysAssayMgr.PushAssaysCreatedInRecallToAAM(caseView);
        }

        private void PushOldAssayInfoToAfam(HysysDocument document, IHysysViewable caseView)
        {
            HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (mainWindow == null || mainWindow.RefsysAssayMgr == null)
            {
                return;
            }

            mainWindow.RefsysAssayMgr.PushOldAssayInfoToAfam(caseView);
        }

        private void ReconcileUserProperties(HysysDocument document, IHysysViewable caseView)
        {
            HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (mainWindow == null || mainWindow.RefsysAssayMgr == null)
            {
                return;
            }

            mainWindow.RefsysAssayMgr.ReconcileUserProperties(caseView);
        }

        /// <summary>
        /// Walks up the Parent chain from the new view model until it reaches a node whose Type is
        /// exactly "AFAMCaseViewModel", and returns that node's data object; returns null if no
        /// node matches.
        /// </summary>
        private IAfamCase GetAFAMCaseFromVM(IAfamViewModel vm)
        {
            IAfamViewModel parentTree = vm;
            while (parentTree != null)
            {
                if (parentTree.Type.Equals("AFAMCaseViewModel"))
                {
                    return parentTree.GetDataObject() as IAfamCase;
                }

                parentTree = parentTree.Parent;
            }
            return null;
        }

        /// <summary>
        /// Unlike FileNew, this runs NewDocument immediately and with bAsTemplate true, so the
        /// string must be a keyword or path that FindFileNewTemplateType recognises.
        /// </summary>
        private void ExecuteFileNewAsCommand(object arg)
        {
            string app = arg as string;
            if (app == null)
                return;

            NewDocument(app, true);
        }
        #endregion "New Document"

        #region "Close Document"

        public ICommand FileCloseCase
        {
            get
            {
                if (_fileCloseCase == null)
                {
                    _fileCloseCase = new Commands.DelegateCommand<object>(ExecuteFileCloseCase, CanExecuteFileCloseCase);
                }
                return _fileCloseCase;
            }
        }

        /// <summary>
        /// If SaveDirtyDocuments(false) returns true, the close stops. Otherwise the session is
        /// asked to close case 0. When it agrees, the document is closed, and ActiveDocument is
        /// cleared and the shell returned to its empty state only if that document is still active
        /// afterwards. The command refresh and AOLCloseEvent happen whether or not the session
        /// agreed.
        /// </summary>
        private void ExecuteFileCloseCase(object arg)
        {
            if (!SaveDirtyDocuments(false))
            {
                IHysysDocument document = ActiveDocument;
                if (appSession.CloseCase(0))
                {
                    CloseDocument(document);
                    // The comparison runs after CloseDocument. If ActiveDocument now refers to
                    // another case, the empty-shell steps are skipped and that case's
                    // energy-analysis flag is refreshed instead.
                    if (document == ActiveDocument)
                    {
                        ActiveDocument = null;
                        //We hide the Navigatior, otherwise the PlusPanelConfigFilePicker panel will be displayed in Navigator
                        if (((this.MainWindows[0] as HysysShell.HysysShellWindow).NavigatorBar).SelectedGroup.Key == "PSVPlus")
                        {
                            (this.MainWindows[0] as HysysShell.HysysShellWindow).NavigatorBar.Visibility = Visibility.Collapsed;
                        }
                        HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                        mainWindow.CloseNamedPane(HysysShell.Infrastructure.ScreenFactoryKeys.MessageViewFactory);
                        // The default file menu opens later, at ApplicationIdle, after the pane
                        // close has been processed.
                        mainWindow.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            mainWindow.OpenDefaultFileMenu();
                        }), DispatcherPriority.ApplicationIdle);
                    }

                    if (ActiveDocument != null)
                        RefreshEAEnvironment(ActiveDocument.CaseFilePath);
                }

                HysysShell.HysysShellWindow hysysShelWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                hysysShelWindow.RaiseCanExecuteCompoundDocFile();
                hysysShelWindow.ShowCustomizeTabAfterCloseCase();

                //Now publish the Close Case Event
                Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(UnityContainer)
                    .GetEvent<AOLCloseEvent>()
                    .Publish(new AOLCloseEventArgs());
            }
        }

        private bool CanExecuteFileCloseCase(object arg)
        {
            return _activeDocument != null;
        }

        /// <summary>
        /// Prompts for the active case and, when saveinactive is true, for the inactive ones,
        /// stopping at the first prompt that returns true. The active case counts as dirty when
        /// "Boolean.314" on its "Document.0" viewable is non-zero or its PSV data is dirty.
        /// Inactive cases use the IsDirty flag stored when they were set aside, not a fresh
        /// reading. Callers carry on closing only when this returns false.
        /// </summary>
        public bool SaveDirtyDocuments(bool saveinactive)
        {
            bool result = false;

            IHysysViewableCreator hViewableCreator = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
            if (ActiveDocument != null)
            {
                IHysysViewable rootViewable = hViewableCreator.GetRootViewable();
                IHysysViewable viewable = rootViewable.GetAttachedObject("Document.0", false);
                bool isDirty = (viewable.GetRealValue("Boolean.314") != 0.0);
                if (isDirty == false)
                {
                    HysysDocument licHysysDoc = ActiveDocument as HysysDocument;
                    if (licHysysDoc != null)
                    {
                        isDirty = licHysysDoc.PsvDocumentIsDirty();
                    }
                }
                long handle = viewable.ViewableHandle();
                if (isDirty)
                {
                    HysysDocument document = ActiveDocument as HysysDocument;
                    result = SaveADirtyDocument(document, handle, viewable);
                }
                if (result)
                {
                    return result;
                }
            }

            if (!saveinactive)
            {
                return result;
            }
         
            // An error from one inactive case is swallowed and the loop moves on to the next.
            foreach (InactiveDocument inactive in _inactiveDocuments)
            {
                try
                {
                    if (inactive.IsDirty)
                    {
                        // The stored handle is turned back into a viewable, and the "Document.0"
                        // attached to it is passed as the document viewable.
                        IHysysViewable ihv = hViewableCreator.GetViewableFromHandle(inactive.Handle);
                        IHysysViewable nestedOne = ihv.GetAttachedObject("Document.0", false);
                        result = SaveADirtyDocument(inactive.Document, inactive.Handle, nestedOne);
                        if (result)
                        {
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true on Cancel, and for an untitled case it returns whatever DoFileSaveAsCommand
        /// returns. Yes for a titled case returns false, as do No and the shared-folder early exit.
        /// </summary>
        private bool SaveADirtyDocument(HysysDocument doc, long handle, IHysysViewable docViewable)
        {
            bool result = false;

            //If inactive tab or all tab is true, get the filepath from hysysDocument, or from from viewable (doc handle) otherwise.
            string filePath;
            bool isUntitled = doc.IsUntitled;
            // Chooses the path to save to. A compound document uses its compound file name. An
            // untitled case, unless IgnoreDefaultPath is 1.0, uses the default folder plus its
            // file name: "D:\Work" and "Case1.hsc" give "D:\Work\Case1.hsc", with the literal
            // "Cases" mapped to the example-cases folder. Any other case uses its case path.
            if (doc.IsCompoundDoc == true)
            {
                filePath = doc.CompoundDocFileName;
            }
            else if (isUntitled && appSession.GetConfigData("IgnoreDefaultPath") != 1.0)
            {
                string fileName = Path.GetFileName(doc.CaseFilePath);
                string defaultpath = appSession.GetConfigString("DocumentFilePath");
                if (!String.IsNullOrEmpty(defaultpath) &&
                                defaultpath.Equals("Cases"))
                {
                    //we assume example cases and default cases are on the same folder.
                    defaultpath = appSession.GetSpecTextValueFromSession(":ExampleCasesFilePath.200");
                }
                filePath = String.IsNullOrEmpty(defaultpath) ? null : Path.Combine(defaultpath, fileName);
            }
            else
            {
                filePath = doc.CaseFilePath;
            }
            // With no usable default folder, the name comes from the viewable's "DocumentName.300"
            // text and the case is saved through save-as. If that read fails, filePath stays null
            // and no prompt is shown.
            if (filePath == null)
            {
                try//in case the viewable has ruined and crash sim.exe
                {
                    filePath = docViewable.GetTextValue("DocumentName.300");
                    isUntitled = true;
                }
                catch
                {
                }


            }
            if (filePath != null)
            {
                //Not saved yet
                string message = BelneLia.RensaVex.Localization.Properties.Resources.SaveDocument + " " + filePath + "?";
                // Yes/No/Cancel prompt titled "RensaVex"; No saves nothing and leaves the result
                // false, so the caller carries on.
                MessageBoxResult mbrslt = MessageBox.Show(message, "RensaVex", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                if (mbrslt.Equals(MessageBoxResult.Yes))
                {
                    if (isUntitled)
                    {
                        result = doc.DoFileSaveAsCommand(null, docViewable, filePath, false);
                    }
                    else
                    {
                        // AOLSaveEvent is published before either kind of in-place save.
                        EventAggregator.GetEvent<AOLSaveEvent>().Publish(new AOLSaveEventArgs(filePath));
                        if (doc.IsCompoundDoc)
                        {
                            bool isUnits = (docViewable.GetRealValue("Boolean.201") != 0);  // true-SI, false-English
                            string currentScenario = docViewable.GetTextValue("CostingScenarioName.300");

                            // Compound save sequence. The root case is saved to a temporary file.
                            // Subscribers to AOLBeforeSaveCompoundFileEvent can supply a zip file
                            // name or report a shared folder. The compound file is then written
                            // from the temp root and the econ file, and
                            // AOLAfterSaveCompoundFileEvent follows.
                            string sTemproot = HysysDocument.GetTempRootFileName(doc.CompoundDocRootFile);

                            appSession.AppSaveFromShellWithName(handle, sTemproot);
                            string sTempEconFile = doc.GetTempEconFileName();

                            AOLBeforeSaveCompoundFileEventArgs asEvent = new AOLBeforeSaveCompoundFileEventArgs();
                            EventAggregator.GetEvent<AOLBeforeSaveCompoundFileEvent>().Publish(asEvent);
                            // A shared folder aborts the save after deleting the temporary root
                            // and its energy-analysis file; the compound file is not written and
                            // false is returned.
                            if (asEvent.SharedFolder == true)
                            {
                                File.Delete(sTemproot);
                                doc.DeleteEnergyAnalysisFile(sTemproot);
                                return false;
                            }
                            string strZipFile = asEvent.AOLZipFileFullName;

                            HysysCompoundFile.SaveCompoundFile(doc.CompoundDocFileName,
                                                               doc.CompoundDocRootFile, sTemproot, isUnits, currentScenario, sTempEconFile, strZipFile);

                            AOLAfterSaveCompoundFileEventArgs asaveEvent = new AOLAfterSaveCompoundFileEventArgs();
                            EventAggregator.GetEvent<AOLAfterSaveCompoundFileEvent>().Publish(asaveEvent);

                            if (File.Exists(sTemproot))
                                File.Delete(sTemproot);

                            doc.DeleteEnergyAnalysisFile(sTemproot);

                            // Any .hch files in the working directory are copied next to the
                            // compound file. File.Copy does not overwrite and throws when the
                            // target already exists; that error is swallowed, so the existing copy
                            // stays.
                            if (doc.CompoundDocWorkingDirectory != null)
                            {
                                DirectoryInfo cddir = new DirectoryInfo(doc.CompoundDocWorkingDirectory);
                                FileInfo[] files = cddir.GetFiles();
                                foreach (FileInfo file in files)
                                {
                                    if (Path.GetExtension(file.FullName).ToLower() == ".hch")
                                    {
                                        try
                                        {
                                            File.Copy(file.FullName, Path.GetDirectoryName(doc.CompoundDocFileName) + "\\" + Path.GetFileName(file.FullName));
                                        }
                                        catch (Exception ex)
                                        {
                                            _ = ex.Message;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A plain case is saved in place by handle through the session.
                            appSession.AppSaveFromShell(handle);
                        }
                    }
                }
                else if (mbrslt.Equals(MessageBoxResult.Cancel))
                {
                    result = true;
                }
            }
            return result;
        }

        public ICommand FileCloseAllCases
        {
            get
            {
                if (_fileCloseAllCases == null)
                {
                    _fileCloseAllCases = new Commands.DelegateCommand<object>(ExecuteFileCloseAllCases, CanExecuteFileCloseCase);
                }
                return _fileCloseAllCases;
            }
        }

        /// <summary>
        /// Offers to save every dirty case, then asks the session to close all documents. On
        /// success, ActiveDocument is cleared before its document is closed, each inactive case is
        /// closed with errors ignored, and the list is emptied. NoActivate is held on the shell
        /// window throughout, and AOLCloseEvent is published whether or not the session agreed.
        /// </summary>
        private void ExecuteFileCloseAllCases(object arg)
        {
            if (!SaveDirtyDocuments(true))
            {
                HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                if (mainWindow != null)
                {
                    mainWindow.NoActivate = true;
                }

                if (appSession.SendMsgToSession("CloseAllDocuments"))
                {
                    IHysysDocument document = ActiveDocument;
                    ActiveDocument = null;
                    CloseDocument(document);

                    foreach (InactiveDocument inactive in _inactiveDocuments)
                    {
                        try
                        {
                            CloseDocument(inactive.Document);
                        }
                        catch { }
                    }
                    
                    _inactiveDocuments.Clear();

                    if (mainWindow != null)
                    {
                        mainWindow.OpenDefaultFileMenu();
                    }
                }

                if (mainWindow != null)
                {
                    mainWindow.NoActivate = false;
                    mainWindow.RaiseCanExecuteCompoundDocFile();
                }

                //Now publish the Close Case Event
                Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(UnityContainer)
                    .GetEvent<AOLCloseEvent>()
                    .Publish(new AOLCloseEventArgs());
            }
        }

        #endregion "Close Document"

        #region "Multi-document"

        /// <summary>
        /// Returns the live collection, not a copy.
        /// </summary>
        internal ObservableCollection<InactiveDocument> InactiveDocuments
        {
            get
            {
                return _inactiveDocuments;
            }
        }

        /// <summary>
        /// Opens a case file. When a case is active, the path is first checked against the open
        /// cases, ignoring letter case: compound files by compound name, others by case path. A
        /// match goes to OpenLoadedDocument instead. Otherwise a new HysysDocument is opened. A
        /// visible open moves the current case to the inactive list and makes the new one active. A
        /// hidden open stores the new case as inactive under its "Document.999" handle and
        /// re-activates the previous case.
        /// </summary>
        public bool OpenDocument(string casePath, HysDocFileType fileOpenType, bool hidden = false)
        {
            //clear debug info.
            if (!hidden)
            {
                MessagesView.TraceCallBackFunc(0, IntPtr.Zero, false, 0);
            }
            
            HysysDocument activate = ActiveDocument as HysysDocument;
            long inactiveHandle = 0;
            bool isDirty = false;
            // Duplicate detection runs only when a document is active; with none, every path is
            // opened as a new case.
            if (activate != null)
            {
                if (!hidden)
                {
                    IHysysViewable viewable = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer)
                                                            .GetRootViewable().GetAttachedObject("Document.0", false);
                    isDirty = appSession.GetSpecValueFromSession("Document.0:Boolean.314") != 0.0;
                    inactiveHandle = viewable.ViewableHandle();
                }

                if (fileOpenType == HysDocFileType.HysDocFileTypeComponent)
                {
                    if (activate.IsCompoundDoc == true && string.Equals(activate.CompoundDocFileName, casePath, StringComparison.InvariantCultureIgnoreCase))
                    {
                        //It is the Active one.
                        return OpenLoadedDocument(casePath, fileOpenType, true);
                    }

                    foreach (InactiveDocument doc in _inactiveDocuments)
                    {
                        if (doc.Document.IsCompoundDoc == true && string.Equals(doc.Document.CompoundDocFileName, casePath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            //It is the Inactive one.
                            return OpenLoadedDocument(casePath, fileOpenType, false);
                        }
                    }
                }
                else if (String.Compare(activate.CaseFilePath, casePath, true) == 0 ||
                    _inactiveDocuments.FirstOrDefault(
                        (x) =>
                        {
                            return x.Document != null && String.Compare(x.Document.CaseFilePath, casePath, true) == 0;
                        }) != null)
                {
                    // Someone has tried to open a case that is already open.
                    return OpenLoadedDocument(casePath, fileOpenType,
                        String.Compare(activate.CaseFilePath, casePath, true) == 0);
                }
            }
            // The current AFAM case is cleared before loading, for both visible and hidden opens;
            // PrepareAFAMCase sets it again afterwards.
            IAfamSsnDoc.SetCurrentCase(null);

            if (!hidden)
            { 
                CleanEAEnvironment();
                appSession.ToWPFOpenFile();
            }

            HysysDocument document = Unity.UnityContainerExtensions.Resolve<HysysDocument>(UnityContainer);
            document.FileOpenType = fileOpenType;
            if (this.MainWindows.Count > 0 && !hidden)
            {
                (this.MainWindows[0] as HysysShell.HysysShellWindow)._layoutLoaded = false;
            }               

            // Is64bitAccessDriverPresent, checked once at startup, is passed through to the
            // document's own open.
            if (!document.OpenDocument(casePath, fileOpenType, hidden, Is64bitAccessDriverPresent))
            {
                appSession.ToWPFReady();
                return false;
            }

            // The outgoing case joins the inactive list before ActiveDocument changes, which lets
            // UpdateActiveDocumentInAOL find it by inactiveHandle.
            if (activate != null && !hidden)
            {
                activate.DocumentHidden(false);                
                _inactiveDocuments.Add(new InactiveDocument { Document = activate, Handle = inactiveHandle, IsDirty = isDirty });
            }

            if (!hidden)
            {
                appSession.ToWPFReady();
                this.ActiveDocument = document;

                UpdateActiveDocumentInAOL(inactiveHandle);
                PrepareAFAMCase(document, GetActiveDocumentView());
            }
            else
            {
                IHysysViewableCreator vc = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                IHysysViewable viewable = vc.GetRootViewable().GetAttachedObject("Document.999", false);
                isDirty = appSession.GetSpecValueFromSession("Document.999:Boolean.314") != 0.0;

                // The new hidden document is passed true only when no document was active.
                document.DocumentHidden(activate == null);

                _inactiveDocuments.Add(new InactiveDocument { Document = document, Handle = viewable.ViewableHandle(), IsDirty = isDirty });

                PrepareAFAMCase(document, viewable);
                if (activate != null)
                    activate.Activate();
            }

            return true;
        }

        // Cached handle so that we know which inactive doc to restore into when a new doc tries to open into the inactive canvas.
        public long CachedHandle { get; set; }

        /*
         * Gets an InactiveDocument object from the inactive documents collection with the given handle.
         * Returns NULL if one is not in the collection.
         */
        private InactiveDocument IsInactiveDocument(long iHandle)
        {
            // Returns null when the list has been set to null after the last window closed;
            // otherwise returns the first entry with this handle, or null.
            if (_inactiveDocuments == null)
                return null;
            else
                return _inactiveDocuments.FirstOrDefault(x => x.Handle == iHandle);
        }

        /*
         * Hide documents means to put them back into the inactiveDocuments collection. Normally hideDocument won't need a cachedHandle at all but for when we
         * get an iSimCaseIF value of 0, at which point we need to restore the cached handle to the view.
         */
        public void HideDocument(long iHandle)
        {
            // Ignore these attempts at hiding an inactive doc into the inactive doc documents list.
            if (iHandle != 0 && CachedHandle != 0 && iHandle == CachedHandle)
            {
                return;
            }
           
            // The energy-analysis environment is cleaned while ActiveDocument still refers to the
            // outgoing case; CleanEAEnvironment does nothing when no case is active.
            CleanEAEnvironment();
            
            // A zero handle means there is no document to show. The active case is stored under
            // CachedHandle, if a handle was cached and no entry with that handle exists yet, and
            // ActiveDocument becomes null.
            if (iHandle == 0)
            {
                appSession.ToWPFOpenFile();
                appSession.ToWPFReady();
                if (ActiveDocument != null && CachedHandle != 0)
                {
                    if (IsInactiveDocument(CachedHandle) == null)
                    {
                        HysysDocument hDoc = ActiveDocument as HysysDocument;
                        hDoc.DocumentHidden(true);
                        // IsDirty is recorded as true without reading the session's flag.
                        _inactiveDocuments.Add(new InactiveDocument { Document = hDoc, Handle = CachedHandle, IsDirty = true });
                    }

                    CachedHandle = 0;
                }
                ActiveDocument = null;
                return;
            }

            // For a non-zero handle, a cached active case is stored in the same way. The target is
            // then the inactive entry with this handle or, if there is none, a new HysysDocument
            // attached to that handle.
            if (ActiveDocument != null && CachedHandle != 0)
            {
                if (IsInactiveDocument(CachedHandle) == null)
                {
                    HysysDocument hDoc = ActiveDocument as HysysDocument;
                    hDoc.DocumentHidden(false);
                    _inactiveDocuments.Add(new InactiveDocument { Document = hDoc, Handle = CachedHandle, IsDirty = true });
                }
                
                CachedHandle = 0;
                ActiveDocument = null;
            }

            InactiveDocument inactiveDoc = IsInactiveDocument(iHandle);
            if (inactiveDoc != null)
            {
                ExecuteActivateDocument(inactiveDoc);
            }
            else
            {
                HysysDocument document = Unity.UnityContainerExtensions.Resolve<HysysDocument>(UnityContainer);
                MakeDocumentActive(document, iHandle);
            }
        }

        // Accepts a callback when a document is opened or closed.
        public bool CaseOpenedUIVisibilityChanged(System.IntPtr iSimCaseIF)
        {
            // Always returns true. A non-zero pointer is treated as the handle of a case to show.
            // The current case, if any, is stored under CachedHandle, which is read from
            // "Document.0" when nothing is cached yet. The target comes from the inactive list or
            // is wrapped in a new HysysDocument. A zero pointer closes the active case instead.
            bool bReturn = true;
            if (iSimCaseIF != System.IntPtr.Zero)
            {
                // 2349041 activedocument always true.
                if (ActiveDocument != null)
                {
                    bool isDirty = true;
                    // When a handle is already cached, the dirty flag is not read and the entry
                    // records true.
                    if (CachedHandle == 0)
                    {
                        IHysysViewable cachedView = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable().GetAttachedObject("Document.0", false);
                        CachedHandle = cachedView.ViewableHandle();
                        // A zero "Document.0" handle while a document is active throws
                        // ArgumentNullException carrying the method name.
                        if (CachedHandle == 0)
                            throw new ArgumentNullException("CaseOpenedUIVisibilityChanged");

                        isDirty = appSession.GetSpecValueFromSession("Document.0:Boolean.314") != 0.0; // Orginal dirty value
                    }

                    //get rid of the debug info. soft priority - the hysys view part could not be hidden when g988 view is shown.
                    if (this.MainWindows.Count > 0)
                    {
                        (this.MainWindows[0] as HysysShell.HysysShellWindow).DocumentClosing(0);
                    }
                    CleanEAEnvironment();

                    HysysDocument doc = ActiveDocument as HysysDocument;
                    doc.DocumentHidden(false);
                    _inactiveDocuments.Add(new InactiveDocument { Document = doc, Handle = CachedHandle, IsDirty = isDirty });
                }

                // The cached handle is reset here whether or not a case was stored.
                CachedHandle = 0;
                InactiveDocument matchingDocument = IsInactiveDocument(iSimCaseIF.ToInt64());
                if (matchingDocument == null)
                {
                    HysysDocument document = Unity.UnityContainerExtensions.Resolve<HysysDocument>(UnityContainer);
                    MakeDocumentActive(document, iSimCaseIF.ToInt64());
                }
                else
                {
                    // ActivateInactiveDocument is used rather than ExecuteActivateDocument because
                    // the old active case has already been stored above.
                    ActivateInactiveDocument(matchingDocument);
                }
                return bReturn;
            }

            // Zero pointer: ActiveDocument is cleared before the case is closed, so the change
            // handlers run with no active document.
            appSession.ToWPFOpenFile();
            IHysysDocument document2 = ActiveDocument;
            //get rid of the debug info. soft priority - the hysys view part could not be hidden when g988 view is shown.
            if (this.MainWindows.Count > 0)
            {
                (this.MainWindows[0] as HysysShell.HysysShellWindow).DocumentClosing(0);
            }
            appSession.ToWPFReady();
            ActiveDocument = null;
            CloseDocument(document2);
            return bReturn;
        }

        /// <summary>
        /// Handles a close reported by the session for a named case; empty names and zero handles
        /// are ignored. The inactive entry is removed only when the entry at that handle holds the
        /// same document, and CloseDocument then runs for it.
        /// </summary>
        public void VisibleUIOLECloseCase(string strFileToClose, long closedFileHandle)
        {
            if (string.IsNullOrEmpty(strFileToClose))
                return;

            if (closedFileHandle == 0)
                return;

            HysysDocument document = FindDocument(strFileToClose, closedFileHandle);
            if (document != null)
            {
                if (document == ActiveDocument)
                {
                    ActiveDocument = null;
                }
                else
                {
                    InactiveDocument inactive = IsInactiveDocument(closedFileHandle);
                    if (inactive != null && inactive.Document == document)
                    {
                        _inactiveDocuments.Remove(inactive);
                    }
                }
                
                CloseDocument(document);
            }
        }

        /// <summary>
        /// The rename is applied to the document first. Only the active document's window title is
        /// rebuilt, as "Untitled" for untitled cases, and only when the new title differs.
        /// </summary>
        public void CaseRenamedByAutomation(string oldName, long fileHandle, string newName, string newEngName)
        {
            HysysDocument document = FindDocument(oldName, fileHandle);
            if (document == null)
                return;

            // This setting is to permanently change the case name. If anything happens to the ifc (Save As) before this
            // we cannot guarantee that this setting will actually stick.
            document.RenameByAutomation(newName, newEngName);

            // Set TitleBar again, in case document has replaced with a doc, which the doc rename event has not coming yet.
            if (document == ActiveDocument)
            {
                string desiredTitle = SystemEnvironment.FormatAppliactionTitle(document.IsUntitled ? "Untitled" : newName);
                if (this.ApplicationTitle != desiredTitle)
                {
                    this.ApplicationTitle = desiredTitle;
                }
            }
        }

        /// <summary>
        /// Reloads a compound file from disk after confirmation by closing it and opening it again.
        /// The inactive lookup matches CompoundDocFileName with exact, case-sensitive equality.
        /// Cancel leaves everything as it was.
        /// </summary>
        private void ReloadCompoundFile(string casePath, bool isActiveDoc)
        {
            HysysDocument document = null;
            InactiveDocument inactive = null;
            if (isActiveDoc == true)
            {
                document = ActiveDocument as HysysDocument;
                IHysysViewable viewable = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetRootViewable()
                                                    .GetAttachedObject("Document.0", false);
                // This call refreshes the value of "Boolean.314", so don't remove.
                double value = viewable.GetRealValue("Boolean.314");
            }
            else
            {
                inactive = _inactiveDocuments.FirstOrDefault(x => x.Document != null && x.Document.CompoundDocFileName == casePath);
                if (inactive != null)
                {
                    document = inactive.Document;
                }
            }

            if (document != null)
            {
                if (MessageBox.Show(BelneLia.RensaVex.Localization.Properties.Resources.Reload1 + " " + casePath + " " + BelneLia.RensaVex.Localization.Properties.Resources.Reload2, "RensaVex",
                    MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                {
                    // The document is detached from ActiveDocument or removed from the inactive
                    // list before it is closed. AOLCloseEvent then fires, and OpenFileWithName
                    // reopens the path, which also moves it to the front of the MRU.
                    if (isActiveDoc == true)
                        ActiveDocument = null;
                    else
                        _inactiveDocuments.Remove(inactive);
                    CloseDocument(document);

                    //Now fire Close Case AOL Event
                    Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(UnityContainer)
                    .GetEvent<AOLCloseEvent>()
                    .Publish(new AOLCloseEventArgs());

                    OpenFileWithName(casePath);
                }
            }
        }



        /// <summary>
        /// Publishes AOLUpdatePlantDataNodeEvent; skipped only when no container is set.
        /// </summary>
        private void UpdateAOLTreeNode()
        {
            if (UnityContainer != null)
            {
                //Now publish the Update Plant Data Node Event
                Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(UnityContainer)
                    .GetEvent<AOLUpdatePlantDataNodeEvent>()
                    .Publish(new AOLUpdatePlantDataNodeEventArgs() { });
            }
        }        
            
        /// <summary>
        /// Publishes the old and new case pair for AOL. NewCase comes from the current
        /// "Document.0". OldCase is set only when oldDocHandle is non-zero and already in the
        /// inactive list. Any exception while building them is swallowed, so either value, or both,
        /// may be null in the published args.
        /// </summary>
        private void UpdateActiveDocumentInAOL(long oldDocHandle)
        {
            HysysCaseInfo oldCase = null;
            HysysCaseInfo newCase = null;
            IHysysViewable rootViewable = GetActiveDocumentView();

            try
            {
                if (rootViewable != null && ActiveDocument != null && ActiveDocument.Case != null)
                    newCase = new HysysCaseInfo
                    {
                        DocHandle = rootViewable.ViewableHandle(),
                        FileName = ActiveDocument.Case.CaseFileName,
                        FilePath = ActiveDocument.CaseFilePath 
                    };

                if (oldDocHandle != 0 && ActiveDocument != null && ActiveDocument.Case != null)
                {
                    var doc = IsInactiveDocument(oldDocHandle);
                    if (doc != null)
                    {
                        oldCase = new HysysCaseInfo()
                        {
                            DocHandle = oldDocHandle,
                            FileName = doc.Document.Case.CaseFileName,
                            FilePath = doc.Document.CaseFilePath
                        };
                    }                        
                }
            }
            
            catch { }


            if (UnityContainer != null)
            {
                //Now publish the Active Document Changed Event
                Unity.UnityContainerExtensions.Resolve<Events.IEventAggregator>(UnityContainer)
                    .GetEvent<AOLActiveDocumentChangedEvent>()
                    .Publish(new AOLActiveDocumentChangedEventArgs()
                    {
                        OldCase = oldCase,
                        NewCase = newCase
                    });
            }
        }

        /// <summary>
        /// Runs the "case already open" dialog for a duplicate path; a dialog closed without OK
        /// returns true and does nothing. For the active case, Activate only refreshes, LoadAsNew
        /// opens a second copy and Reload reloads it in place. For an inactive case, Activate
        /// switches to it, LoadAsNew opens a copy, and Reload reloads it and makes it active.
        /// </summary>
        private bool OpenLoadedDocument(string casePath, HysDocFileType fileOpenType, bool isCurrent)
        {
            CaseAlreadyOpen dlg = new CaseAlreadyOpen(casePath)
            {
                Owner = Window.GetWindow(this.ActiveWindow as DependencyObject)
            };
            dlg.ShowDialog();
            if (dlg.DialogResult == true)
            {
                CleanEAEnvironment();

                // Either case, can either activate or load a duplicate (new) document:
                if (isCurrent)
                {
                    switch (dlg.OpenResult)
                    {
                        case CaseAlreadyOpen.CaseAlreadyOpenResult.Activate:
                            {
                                RefreshEAEnvironment(casePath);// Need to refresh EA model with geometry                           
                                UpdateAOLTreeNode();
                                return true;
                            }
                        case CaseAlreadyOpen.CaseAlreadyOpenResult.LoadAsNew:
                            {
                                bool loadRes = LoadAsNewDocument(casePath, fileOpenType);
                                UpdateAOLTreeNode();
                                return loadRes;
                            }
                        case CaseAlreadyOpen.CaseAlreadyOpenResult.Reload:
                            {
                                if (fileOpenType.Equals(HysDocFileType.HysDocFileTypeComponent))
                                {
                                    ReloadCompoundFile(casePath, true);
                                }
                                else
                                {
                                    HysysDocument doc = ActiveDocument as HysysDocument;

                                    IHysysViewableCreator hViewableCreator =
                                        Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                                    IHysysViewable wv = hViewableCreator.GetRootViewable();
                                    IHysysViewable viewable = wv.GetAttachedObject("Document.0", false);
                                    long handle = viewable.ViewableHandle();
                                    // While ReloadDocument runs, ignoreActivate stops session
                                    // ActivateDocument callbacks from switching cases; both exits
                                    // from this branch clear it.
                                    ignoreActivate = true;
                                    appSession.ToWPFOpenFile();
                                    if (doc.ReloadDocument(handle))
                                    {
                                        // The reloaded case drops its old AFAM case, with the skip
                                        // flag set during the close, so that PrepareAFAMCase below
                                        // attaches a new one from the reloaded data.
                                        if (doc.IMyAFAMCase != null)
                                        {
                                            _bIsSkipAfamRefresh = true;
                                            IAfamSsnDoc.CloseCase(doc.IMyAFAMCase);
                                            _bIsSkipAfamRefresh = false;
                                            doc.IMyAFAMCase = null;
                                            IAfamSsnDoc.SetCurrentCase(null);
                                        }

                                        appSession.ToWPFReady();
                                        ignoreActivate = false;
                                        UpdateCAModelWhenUnactivateDocument(doc.CaseFilePath);

                                        // ActiveDocument still holds the same object, so the
                                        // change handler is called directly.
                                        OnActiveDocumentChanged();

                                        UpdateActiveDocumentInAOL(handle);
                                        HysysDocument document = ActiveDocument as HysysDocument;
                                        this.ApplicationTitle = document.GetAppTitle();
                                        PrepareAFAMCase(document, GetActiveDocumentView());
                                    }
                                    else
                                    {
                                        // A failed reload closes the current case and ends the
                                        // reload. The first inactive case, if any, is then made
                                        // active.
                                        CloseCurrentFile();
                                        appSession.ToWPFReady();
                                        ignoreActivate = false;

                                        if (InactiveDocuments.Count > 0)
                                        {
                                            //When reload a new case failed, the old one may reloaded, so we need activate it.
                                            ActivateDocument(InactiveDocuments.FirstOrDefault().Handle);
                                        }
                                        return false;
                                    }
                                }

                                appSession.ToWPFReady();
                                ignoreActivate = false;
                                RefreshEAEnvironment(casePath);
                                UpdateAOLTreeNode();
                                return true;
                            }
                    }
                }
                else // Is Inactive 
                {
                    switch (dlg.OpenResult)
                    {
                        case CaseAlreadyOpen.CaseAlreadyOpenResult.Activate:
                            {
                                InactiveDocument doc = null;
                                // A miss passes null, which ExecuteActivateDocument ignores.
                                if (fileOpenType.Equals(HysDocFileType.HysDocFileTypeComponent))
                                {
                                    doc = _inactiveDocuments.FirstOrDefault(x => x.Document != null && x.Document.CompoundDocFileName == casePath);
                                }
                                else
                                {
                                    doc = _inactiveDocuments.FirstOrDefault(x => x.Document != null && x.Document.CaseFilePath == casePath);
                                }
                                
                                ExecuteActivateDocument(doc);
                                UpdateAOLTreeNode();
                                return true;
                            }
                        case CaseAlreadyOpen.CaseAlreadyOpenResult.LoadAsNew:
                            {
                                bool loadRes = LoadAsNewDocument(casePath, fileOpenType);
                                UpdateAOLTreeNode();
                                return loadRes;
                            }
                        case CaseAlreadyOpen.CaseAlreadyOpenResult.Reload:
                            {
                                if (fileOpenType.Equals(HysDocFileType.HysDocFileTypeComponent))
                                {
                                    ReloadCompoundFile(casePath, false);
                                }
                                else
                                {
                                    // In-place reload of an inactive case. The active case's
                                    // handle and dirty flag are captured first. On success, the
                                    // reloaded entry leaves the inactive list, the active case
                                    // takes its place there, and the reloaded document becomes
                                    // active. A failed reload changes neither list.
                                    InactiveDocument doc = null;
                                    doc = _inactiveDocuments.FirstOrDefault
                                        (x => x.Document != null && x.Document.CaseFilePath == casePath);
                                    if (doc != null)
                                    {
                                        HysysDocument activeDoc = ActiveDocument as HysysDocument;
                                        long activeDocHandle = 0;
                                        bool isDirty = false;
                                        if (activeDoc != null)
                                        {
                                            IHysysViewable viewable = Unity.UnityContainerExtensions
                                                .Resolve<IHysysViewableCreator>(UnityContainer)
                                                .GetRootViewable().GetAttachedObject("Document.0", false);
                                            isDirty = appSession.GetSpecValueFromSession("Document.0:Boolean.314") != 0.0;
                                            activeDocHandle = viewable.ViewableHandle();
                                        }

                                        appSession.ToWPFOpenFile();
                                        ignoreActivate = true;
                                        bool retValue = doc.Document.ReloadDocument(doc.Handle);
                                        if (retValue)
                                        {
                                            ignoreActivate = false;
                                            appSession.ToWPFReady();
                                            _inactiveDocuments.Remove(doc);

                                            if (activeDoc != null)
                                            {
                                                activeDoc.DocumentHidden(false);

                                                _inactiveDocuments.Add(new InactiveDocument
                                                {
                                                    Document = activeDoc,
                                                    Handle = activeDocHandle,
                                                    IsDirty = isDirty
                                                });
                                            }

                                            ActiveDocument = doc.Document;
                                            PrepareAFAMCase(doc.Document, GetActiveDocumentView());
                                        }
                                    }
                                    appSession.ToWPFReady();
                                    ignoreActivate = false;
                                    RefreshEAEnvironment(casePath);
                                }

                                UpdateAOLTreeNode();
                                return true;
                            }
                    }
                }
            }
            // Also reached when the dialog result is not OK.
            return true;
        }

        /*
         * Saves the document with the given handle, either in place or under a new name.
         * Returns true or false, depending if the file was successfully saved.
         */
        public bool DoAutomationFileSave(string currDocName, string newDocName, long docHandle)
        {
            // Saves a case found by name and handle. For example, "a.hsc" against "A.HSC", or an
            // empty new name, saves in place; any other new name goes through save-as. An untitled
            // case cannot be saved in place and returns false. A case not connected to the session
            // is attached for the save and hidden again afterwards.
            HysysDocument document = FindDocument(currDocName, docHandle);
            if (document == null)
                return false;

            bool saveInPlace = (string.IsNullOrEmpty(newDocName) || string.Equals(currDocName, newDocName, StringComparison.CurrentCultureIgnoreCase));
            // Unable to save in place if this is an untitled document.
            if (saveInPlace && document.IsUntitled)
                return false;

            bool success = false;
            bool fileClose = false;
            if (!document.Case.IsConnected)
            {
                fileClose = true;
                document.AttachDocument(docHandle);
            }
            if (saveInPlace)
            {
                document.ExecuteFileSaveCommand(null);
                success = true;
            }
            else
            {
                IHysysViewable viewable = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer).GetViewableFromHandle(docHandle);
                document.DoFileSaveAsCommand(newDocName, viewable, null, true);
                success = true;
            }
            if (fileClose)
            {
                document.DocumentHidden(false);
            }

            return success;
        }



        /// <summary>
        /// Lookup by handle only; returns null for an unknown handle.
        /// </summary>
        public HysysDocument FindInactiveDocument(long docHandle)
        {
            InactiveDocument doc = IsInactiveDocument(docHandle);
            return doc != null ? doc.Document : null;
        }

        /// <summary>
        /// The active case matches by name, ignoring case: against CompoundDocFileName when docName
        /// has a ".hscz" extension (e.g. "Plant.HSCZ"), otherwise against CaseFilePath. Any other
        /// name falls through to the inactive lookup, which matches by handle alone.
        /// </summary>
        public HysysDocument FindDocument(string docName, long docHandle)
        {
            if (string.IsNullOrEmpty(docName))
                return null;

            if (ActiveDocument != null)
            {
                HysysDocument hActiveHydocument = ActiveDocument as HysysDocument;
                string testName = hActiveHydocument.CaseFilePath;
                if (string.Compare(System.IO.Path.GetExtension(docName), ".hscz", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    testName = hActiveHydocument.CompoundDocFileName;
                }

                // Case Insensitive compare - saves us from checking case names that mismatch on Windows given their Case Insensitive File System
                if (String.Compare(testName, docName, true, CultureInfo.InvariantCulture) == 0)
                {
                    return hActiveHydocument;
                }
            }
            return FindInactiveDocument(docHandle);
        }

        /// <summary>
        /// Only clears the energy-analysis agent's IsReloading flag, and only when a document is
        /// active and the shell window provides an agent.
        /// </summary>
        private void RefreshEAEnvironment(string casePath)
        {
            if (ActiveDocument != null)
            {
                HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                if (mainWindow != null)
                {
                    IEnergyAnalysisAgent eaAgent = Unity.UnityContainerExtensions.Resolve<IEnergyAnalysisAgent>(mainWindow.Container);
                    if (eaAgent != null)
                    {
                        eaAgent.IsReloading = false;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the energy-analysis CaseDocument on the case's working file: Active for the active
        /// case, otherwise Restore with both flags true.
        /// </summary>
        public void OpenLoadedAEA(string casePath, bool isActive)
        {
            if (UnityContainer != null)
            {
                try
                //try..catch because aea assemblies load should not prevent case load in HYSYS.
                {
                    var aea = Unity.UnityContainerExtensions.Resolve<Belnelia.EnergyAnalysis.Integration.IEnergyAnalysis>(UnityContainer);
                    //Ideally there should be only one CaseDocument instance in the container. But there are few cases where multiple instance so far.
                    var newDocument = Unity.UnityContainerExtensions.Resolve<Belnelia.EnergyAnalysis.UserInterface.CaseDocument>(UnityContainer);
                    if (newDocument != null)
                    {
                        if (isActive)
                        {
                            newDocument.Active(UnityContainer, aea.GetWorkingFileIfExists(casePath));
                        }
                        else
                        {
                            newDocument.Restore(UnityContainer, aea.GetWorkingFileIfExists(casePath), true, true);
                        }
                    }
                }
                catch
                {
                }
            }
        }

        public ICommand ActivateDocumentCommand
        {
            get
            {
                // No CanExecute delegate, so the command can always execute;
                // ExecuteActivateDocument ignores a null parameter.
                if (_activateCommand == null)
                    _activateCommand = new Commands.DelegateCommand<InactiveDocument>(ExecuteActivateDocument);
                return _activateCommand;
            }
        }

        /// <summary>
        /// The current active case is stored with its "Document.0" handle and dirty flag before the
        /// requested case becomes active.
        /// </summary>
        private void ExecuteActivateDocument(InactiveDocument activate)
        {
            if (activate != null)
            {
                HysysDocument activeDocument = ActiveDocument as HysysDocument;
                if (activeDocument != null)
                {
                    CleanEAEnvironment();

                    IHysysViewableCreator hViewableCreator = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                    IHysysViewable rootViewable = hViewableCreator.GetRootViewable();
                    IHysysViewable viewable = rootViewable.GetAttachedObject("Document.0", false);
                    long thisHandle = viewable.ViewableHandle();
                    bool dirty = appSession.GetSpecValueFromSession("Document.0:Boolean.314") != 0.0;

                    activeDocument.DocumentHidden(false);
                    _inactiveDocuments.Add(new InactiveDocument { Document = activeDocument, Handle = thisHandle, IsDirty = dirty });
                }
                ActivateInactiveDocument(activate);
            }
        }

        private void ActivateInactiveDocument(InactiveDocument activate)
        {
            // The entry is removed from the list before activation, so a case is never both active
            // and inactive.
            _inactiveDocuments.Remove(activate);
            MakeDocumentActive(activate.Document, activate.Handle);
        }

        /// <summary>
        /// Makes a case active by its handle. The previous "Document.0" handle is captured first
        /// for the AOL event, and the session switches case between ToWPFOpenFile and ToWPFReady.
        /// The document is then attached, activated and set as ActiveDocument, and its PSV, solver
        /// status and energy parts are activated. Finally the AFAM case is prepared and AOL is
        /// notified.
        /// </summary>
        private void MakeDocumentActive(HysysDocument activate, long docHandle)
        {
            long activateHandle = 0;
            IHysysViewable rootViewable = GetActiveDocumentView();
            if (rootViewable != null)
            {
                activateHandle = rootViewable.ViewableHandle();
            }

            appSession.ToWPFOpenFile();
            appSession.ActivateCase(docHandle);
            activate.AttachDocument(docHandle);

            appSession.ToWPFReady();
            activate.Activate();
            ActiveDocument = activate;
            activate.ActivatePSV();
            activate.UpdateSolverStatus();
            activate.ActivateEnergy();

            PrepareAFAMCase(activate, GetActiveDocumentView());

            RefreshEAEnvironment(activate.CaseFilePath);
            //Now publish the Active Document Changed AOL Event
            UpdateActiveDocumentInAOL(activateHandle);
        }

        /// <summary>
        /// Opens a second, untitled copy of a case that is already open. Compound files are refused
        /// with a message and true is returned, so callers treat the request as handled. The
        /// current case's safety environment is initialised first if its data exists but it has not
        /// been initialised.
        /// </summary>
        public bool LoadAsNewDocument(string casePath, HysDocFileType fileOpenType)
        {
            if (fileOpenType.Equals(HysDocFileType.HysDocFileTypeComponent))
            {
                MessageBox.Show(BelneLia.RensaVex.Localization.Properties.Resources.Not_Available, "RensaVex",
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return true;
            }
            
            //clear debug info.
            MessagesView.TraceCallBackFunc(0, IntPtr.Zero, false, 0);

            HysysDocument activate = ActiveDocument as HysysDocument;
            long inactiveHandle = 0;
            bool isDirty = false;
            if (activate != null)
            {
                IHysysViewableCreator hViewableCreator = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
                IHysysViewable rvIHV = hViewableCreator.GetRootViewable();
                IHysysViewable viewable = rvIHV.GetAttachedObject("Document.0", false);
                isDirty = appSession.GetSpecValueFromSession("Document.0:Boolean.314") != 0.0;
                inactiveHandle = viewable.ViewableHandle();
                if (activate.IsSafetyAnalysisInitialized == false && activate.SafetyEnvironmentDataExist())
                {
                    activate.InitializeSafetyEnvironment();
                }
            }
            CleanEAEnvironment();
            appSession.ToWPFOpenFile();

            HysysDocument document = Unity.UnityContainerExtensions.Resolve<HysysDocument>(UnityContainer);
            document.FileOpenType = fileOpenType;
            if (this.MainWindows.Count > 0)
            {
                (this.MainWindows[0] as HysysShell.HysysShellWindow)._layoutLoaded = false;
            }

            // On failure ToWPFReady is called and nothing else changes; the current case is moved
            // to the inactive list only after this succeeds.
            if (!document.LoadAsNewDocument(casePath, fileOpenType, false))
            {
                appSession.ToWPFReady();
                return false;
            }

            if (activate != null)
            {
                activate.DocumentHidden(false);

                _inactiveDocuments.Add(new InactiveDocument { Document = activate, Handle = inactiveHandle, IsDirty = isDirty });
            }
            appSession.ToWPFReady();

            this.ActiveDocument = document;
            PrepareAFAMCase(document, GetActiveDocumentView());

            // The copy is always titled "Untitled".
            this.ApplicationTitle = SystemEnvironment.FormatAppliactionTitle("Untitled");

            return true;
        }

        /// <summary>
        /// Returns the viewable attached as "Document.0" on the root viewable, which reflects
        /// whichever case the session holds as current at the time of the call.
        /// </summary>
        private IHysysViewable GetActiveDocumentView()
        {
            IHysysViewableCreator hViewableCreator = Unity.UnityContainerExtensions.Resolve<IHysysViewableCreator>(UnityContainer);
            IHysysViewable rootViewable = hViewableCreator.GetRootViewable();
            IHysysViewable viewable = rootViewable.GetAttachedObject("Document.0", false);
            return viewable;
        }

        public bool IsSkipAfamRefresh
        {
            get
            {
                return _bIsSkipAfamRefresh;
            }
        }

        /// <summary>
        /// Releases everything tied to one case; a null document is ignored. Temp econ files are
        /// cleaned both before and after the AFAM and PSV closes. The AFAM case is closed only when
        /// ShouldCloseFAMCase is true, and the current AFAM case is cleared only when this is the
        /// active document; AFAM errors are swallowed. Then the energy and economic agents are
        /// told, the column analyzer model is updated, the compound working directory is removed
        /// and the document is disposed.
        /// </summary>
        internal void CloseDocument(IHysysDocument document, bool ShouldCloseFAMCase = true)
        {
            if (document == null)
                return;

            // clean up the TempEconFilestuff
            HysysDocument hysyDocument = document as HysysDocument;

            hysyDocument.CleanUpTempEconFileStuff();


            try
            {
                if (ShouldCloseFAMCase && hysyDocument.IMyAFAMCase != null)
                {
                    _bIsSkipAfamRefresh = true;
                    IAfamSsnDoc.CloseCase(hysyDocument.IMyAFAMCase);
                    _bIsSkipAfamRefresh = false;
                    if (hysyDocument == ActiveDocument)//only set current case if the close document is the current document.
                    {
                        IAfamSsnDoc.SetCurrentCase(null);
                    }
                    hysyDocument.IMyAFAMCase = null;
                }
            }
            catch
            {
            }

            hysyDocument.ClosePSVCase();

            hysyDocument.CleanUpTempEconFileStuff();

            HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;

            if (mainWindow != null)
            {
                EnergyAnalysisAgent eaAgent = Unity.UnityContainerExtensions.Resolve<IEnergyAnalysisAgent>(mainWindow.Container) as EnergyAnalysisAgent;

                if (eaAgent != null)
                {
                    eaAgent.OnDocumentClose();
                }

                EconomicAnalysisAgent ecaAgent = Unity.UnityContainerExtensions.Resolve<IEconomicAnalysisAgent>(mainWindow.Container) as EconomicAnalysisAgent;
                if (ecaAgent != null)
                {
                    ecaAgent.RaiseDocumentCloseEvent();
                }
            }
            UpdateCAModelWhenUnactivateDocument(document.CaseFilePath);

            /* Need to clean up the unzip directory for the compound document as well as any leftover files in that directory in the windows temp folder */
            if (hysyDocument.IsCompoundDoc && hysyDocument.CompoundDocWorkingDirectory != null && hysyDocument.CompoundDocWorkingDirectory.Length > 8)
            {
                // Only a working-directory path longer than 8 characters is deleted, recursively;
                // "C:\Temp" (7 characters), for example, is left alone. Delete errors are ignored.
                try
                {
                    DirectoryInfo tempdir = new DirectoryInfo(hysyDocument.CompoundDocWorkingDirectory);
                    tempdir.Delete(true);
                }
                catch
                {
                }
            }
            //get rid of the debug info.
            MessagesView.TraceCallBackFunc(0, IntPtr.Zero, false, 0);
            (document as IDisposable).Dispose();

        }

        /// <summary>
        /// Asks the shell window to clean its energy-analysis environment, passing false; does
        /// nothing when no case is active or the window is not a HysysShellWindow.
        /// </summary>
        private void CleanEAEnvironment()
        {
            if (ActiveDocument != null)
            {
                HysysShell.HysysShellWindow mainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
                if (mainWindow != null)
                {
                    mainWindow.CleanEnergyAnalysisEnvironment(false);
                }
            }
        }

        #endregion "Multi-document"

        #region "Overrides"

        /// <summary>
        /// Processes the command line.
        /// </summary>
        /// <returns></returns>
        private string[] ProcessCommandLine()
        {
            // Returns the full command line, with the program path as its first element, as given
            // by Environment.GetCommandLineArgs.
            return System.Environment.GetCommandLineArgs();
        }

        #endregion "Overrides"

        /// <summary>
        /// Reading each command property creates the command if needed, so each null check passes
        /// and the backing field is set before RaiseCanExecuteChanged is called on it.
        /// </summary>
        public void RefreshCommands()
        {
            if (FileNewCommand != null)
            {
                _fileNewCommand.RaiseCanExecuteChanged();
            }
            if (FileNewAsCommand != null)
            {
                _fileNewAsCommand.RaiseCanExecuteChanged();
            }
            if (FileOpenCommand != null)
            {
                _fileOpenCommand.RaiseCanExecuteChanged();
            }
            if (FileOpenAsCommand != null)
            {
                _fileOpenAsCommand.RaiseCanExecuteChanged();
            }
        }

        public string FileArgument { get; set; }

        /// <summary>
        /// Session callback. It activates the inactive case with this handle without storing the
        /// current active one, unlike ExecuteActivateDocument. It is ignored during a reload and
        /// for unknown handles.
        /// </summary>
        public void ActivateDocument(long handle)
        {
            //If it is at activation state, ignore along;
            if (this.ignoreActivate)
            {
                return;
            }

            InactiveDocument doc = _inactiveDocuments.FirstOrDefault(x => x.Handle == handle);
            if (doc != null)
            {
                ActivateInactiveDocument(doc);
            }
        }

        /// <summary>
        /// Adjusts the saved shell settings before the base restore. If the saved workspace is PSV+
        /// and the active case is in PSV+ mode, the Simulation workspace is swapped in as current
        /// and the session leaves equipment analysis. For a plain "Flowsheet", the palette screen
        /// is removed from the saved workspace and reopened after the restore. Navigator workspaces
        /// are applied again afterwards.
        /// </summary>
        public override void RestoreShellSettings(CommonShellSettings settings)
        {
            if (settings == null)
            {
                return;
            }

            bool activePalette = false;

            if (settings.CurrentWorkspace != null)
            {
                if (settings.CurrentWorkspace.NavigationGroupToSelect == BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.PSVPlusGroup)
                {
                    //Forcing Simulation to be the default for PSV+, after what shell does -
                    ShellWorkspace simWorkspace = settings.NavigatorGroupWorkspaces.FirstOrDefault(x => x.NavigationGroupToSelect == BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.SimulationGroup);

                    if (simWorkspace != null && _activeDocument != null && _activeDocument.ActiveMode == ProblemModes.PSVPlusMode)
                    {
                        //Switch the workspaces around to keep Simulation as the default
                        ShellWorkspace tempWorkspace = settings.CurrentWorkspace;
                        settings.CurrentWorkspace = simWorkspace;
                        // The swap keeps both workspaces: the previous current one joins the group
                        // list if it is not already there, and the Simulation entry leaves it.
                        if (!settings.NavigatorGroupWorkspaces.Contains(tempWorkspace))
                        {
                            settings.NavigatorGroupWorkspaces.Add(tempWorkspace);
                        }

                        settings.NavigatorGroupWorkspaces.Remove(simWorkspace);

                        //Leave Equipment Analysis Environment
                        if (ActiveDocument != null)
                        {
                            appSession.ToWPFActivate();
                            appSession.SendMsgToSession("Document.0:LeaveEquipmentAnalysisEnvironment");
                            appSession.ToWPFReady();
                        }
                        
                    }
                }

                // If its a flowsheet, do not restore the palette since it's not valid.
                if (appSession.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType") == "Flowsheet")
                {
                    // The screens collection is cast to List<WorkspaceScreenData> so the palette
                    // entry can be removed from it.
                    WorkspaceScreenData paletteScreen = settings.CurrentWorkspace.Screens.Where(
                        screen => screen.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.PaletteScreenFactory)
                        .FirstOrDefault();
                    if (paletteScreen != null)
                    {
                        ((List<WorkspaceScreenData>)settings.CurrentWorkspace.Screens).Remove(paletteScreen);
                        activePalette = true;
                    }
                }
            }

            base.RestoreShellSettings(settings);
            //Reset the Navigator Bar Workspaces
            RestoreNavigatorWorkspaces(settings);

            // Wait for the shell to paint first.
            if (activePalette)
            {
                // Queued on the WPF queue dispatcher, so IsPaletteOpen is set after
                // base.RestoreShellSettings has finished.
                HysHelperSignalWPFQueue.GetWPFQDispatcher().BeginInvoke(new Action(() =>
                {
                    (this.ActiveWindow as HysysShell.HysysShellWindow).IsPaletteOpen = true;
                }));
            }
        }

        /// <summary>
        /// Works around an issue in the shell code.
        /// </summary>
        /// <param name="settings"></param>
        private void RestoreNavigatorWorkspaces(CommonShellSettings settings)
        {
            // Gives each navigator group the saved workspace whose key matches, or null. A layout
            // that does not start with '<' is trimmed, so "  <Layout/>" becomes "<Layout/>"; a
            // layout already starting with '<' is kept as it is.
            HysysShell.HysysShellWindow hMainWindow = this.ActiveWindow as HysysShell.HysysShellWindow;
            if (hMainWindow == null || hMainWindow.NavigatorBar == null)
                    return;
            
            foreach (NavigatorView group in hMainWindow.NavigatorBar.NavigatorViews)
            {
                group.DefaultWorkspace = settings.NavigatorGroupWorkspaces.FirstOrDefault(x => x.NavigationGroupToSelect == group.Key);
                if (group.DefaultWorkspace != null && !string.IsNullOrEmpty(group.DefaultWorkspace.Layout)
                    && group.DefaultWorkspace.Layout.First() != '<')
                {
                    group.DefaultWorkspace.Layout = group.DefaultWorkspace.Layout.Trim();
                }
            }
        }

        #region Version Retrieval

        /// <summary>
        /// Return the internal HYSYS version (e.g. "2004.3" or "NewProject")
        /// </summary>
        public static string InternalVersionString
        {
            get
            {
                return SystemEnvironment.InternalVersionString;
            }
        }

        /// <summary>
        /// Return the external HYSYS version (e.g. "2006" or "Dunes")
        /// </summary>
        public static string ExternalVersionString
        {
            get
            {
                return SystemEnvironment.ExternalVersionString;
            }
        }

        #endregion Version Retrieval

        /// <summary>
        /// Retrieves the Common XEQ
        /// </summary>
        /// <value>Cooresponds to the shifted shift+F12 variable.</value>
        public static string CommonXeq
        {
            get
            {
                return SystemEnvironment.CommonXeq;
            }
        }

        /// <summary>
        /// Retrieves the Aspen Plus/HYSYS MMTOP Directory
        /// </summary>
        /// <value>Cooresponds to the shifted shift+F11 variable.</value>
        public static string MMTOPDir
        {
            get
            {
                return SystemEnvironment.MMTOPDir;
            }
        }

        public static int DynamicsInstalled
        {
            get
            {
                return SystemEnvironment.DynamicsInstalled;
            }
        }

        /*
         * Method that opens a file using just the file name. Does some sanity checks
         * to see if the file can't be found, then passes it off to the MRU open file method.
         */
        public bool OpenFileWithName(string strFileName, bool hidden = false)
        {
            // Checks that the file exists before opening by path. A missing file shows a warning
            // owned by the active window, unless the open is hidden, and returns false. The path
            // joins the MRU before OpenDocument runs, so it is listed even if the open then fails.
            // For a visible open, the active document's energy-analyzer init flag is reset
            // afterwards.
            if (!System.IO.File.Exists(strFileName))
            {
                //Bring up a message dialog telling the user the file could not be found, and that it should be deleted.
                if (!hidden)
                {
                    MessageBox.Show(this.ActiveWindow as Window, String.Format(BelneLia.RensaVex.Localization.Properties.Resources.FileNotFound, strFileName), null, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
               
                return false;
            }
            UpdateFileMRU(strFileName);
            HysDocFileType fot = HysHelperDocumentType.DocTypeFromFileName(strFileName);
            bool result = OpenDocument(strFileName, fot, hidden);
            if (_activeDocument != null && hidden==false) 
            {
                _activeDocument.IsEnergyAnalyzerInit = false;
            }
            return result;
        }
        
        /// <summary>
        /// Clears ActiveDocument before closing, so the change handlers run with no active case; no
        /// inactive case is activated in its place.
        /// </summary>
        public void CloseCurrentFile()
        {
            if (_activeDocument == null)
                return;
            
            IHysysDocument document = _activeDocument;
            ActiveDocument = null;
            CloseDocument(document);
        }

        /// <summary>
        /// Resolved on first use and cached in a static field shared by all instances, like
        /// IAFAMCaseMgr.
        /// </summary>
        IAfamDocument IAfamSsnDoc
        {
            get
            {
                if (_IAfamSsnDoc == null)
                {
                    _IAfamSsnDoc = Unity.UnityContainerExtensions.Resolve<IAfamDocument>(UnityContainer);
                }
                return _IAfamSsnDoc;
            }
        }

        static IAfamDocument _IAfamSsnDoc = null;

        public IAfamCaseManager IAFAMCaseMgr
        {
            get
            {
                if (_IAFAMCaseMgr == null)
                {
                    _IAFAMCaseMgr = Unity.UnityContainerExtensions.Resolve<IAfamCaseManager>(UnityContainer);
                }
                return _IAFAMCaseMgr;
            }
        }
        static IAfamCaseManager _IAFAMCaseMgr = null;

        /// <summary>
        /// The cookie is incremented before use, so the first handler gets 1; cookies are never
        /// reused within one object.
        /// </summary>
        private int _providerCookie = 0;
        /// <summary>
        /// Keyed by cookie; DoFileAction calls the providers in the dictionary's enumeration order.
        /// </summary>
        Dictionary<int, IAuxiliaryFilesProvider> _providers = new Dictionary<int, IAuxiliaryFilesProvider>();

        /// <summary>
        /// Callback registered with the session in the constructor; the integer code is cast
        /// straight to AuxFileAction.
        /// </summary>
        private void OnAuxFileAction(int code, string casefile, string recoveryfile)
        {
            this.DoFileAction((AuxFileAction)code, casefile, recoveryfile);
        }

        public int RegisterHandler(IAuxiliaryFilesProvider provider)
        {
            _providerCookie++;            
            _providers.Add(_providerCookie, provider);
            return _providerCookie;
        }

        /// <summary>
        /// An unknown cookie is ignored.
        /// </summary>
        public void Unregisterhandler(int cookie)
        {
            if (_providers.ContainsKey(cookie))
            {
                _providers.Remove(cookie);
            }
        }

        /// <summary>
        /// Passes an action to every registered provider. Create and Restore return the
        /// concatenated non-null file lists; every other action returns null.
        /// </summary>
        public object DoFileAction(AuxFileAction action, string arg1, string arg2)
        {
            switch (action)
            {
                case  AuxFileAction.CreateRecoveryFiles:
                    List<string> files = new List<string>();
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        var f = pair.Value.CreateRecoveryFiles(arg1, arg2);
                        if (f != null)
                        {
                            files.AddRange(f.ToList<string>());
                        }
                    }
                    return files;
                case  AuxFileAction.DeleteRecoveryFiles:
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        pair.Value.DeleteRecoveryFiles(arg1, arg2);
                    }
                    break;
                case  AuxFileAction.RestoreRecoveryFiles:
                    List<string> f1 = new List<string>();
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        var f = pair.Value.RestoreRecoveryFiles(arg1, arg2);
                        if (f != null)
                        {
                            f1.AddRange(f.ToList<string>());
                        }
                    }
                    return f1;

                case AuxFileAction.FileSave:
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        pair.Value.OnSave(arg1);
                    }
                    break;
                case  AuxFileAction.FileSaveAs:
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        pair.Value.OnSaveAs(arg1, arg2);
                    }
                    break;
                case AuxFileAction.FileClose: // For the purposes of PSV, this is only called at App quit time, not by FileClose.
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        pair.Value.OnQuit(arg1);
                    }
                    break;
                case AuxFileAction.CleanRecoveredFiles:
                    foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                    {
                        pair.Value.DeleteRecoveredFiles(arg1);
                    }
                    break;
                // arg2 carries the backup count: "3" calls CascadeBackups(arg1, 3) on each
                // provider, while a non-numeric, zero or negative value calls none.
                case AuxFileAction.CascadeBackups:
                    int iCasecade = 0;
                    try
                    {
                        Int32.TryParse(arg2, out iCasecade);
                    }
                    catch (ArgumentException)
                    {
                        break;
                    }
                    if (iCasecade > 0)
                    {
                        foreach (KeyValuePair<int, IAuxiliaryFilesProvider> pair in _providers)
                        {
                            pair.Value.CascadeBackups(arg1, iCasecade);
                        }
                        
                    }
                    break;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Resolved on each call; tells the column analyzer model that the case at this path is
        /// being closed or replaced.
        /// </summary>
        private void UpdateCAModelWhenUnactivateDocument(string caseFilePath)
        {
            IColumnAnalyzerModel model = Unity.UnityContainerExtensions.Resolve<IColumnAnalyzerModel>(UnityContainer);
            model.UpdateCAModelWhenDocumentClosed(caseFilePath);
        }

        /// <summary>
        /// Marker argument for FileOpenCommand: passing one starts the file picker in Path, and
        /// ExecuteFileOpenCommand may rewrite Path when the session picker is used.
        /// </summary>
        public class InitializePath
        {
            public string Path = "";
        }
    }
}
