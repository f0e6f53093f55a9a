/*
 * Sits between the activation dashboard and the host's energy analysis engine. The constructor
 * registers the instance in the parent container, resolves the engine, application, info messenger
 * and helper, and hooks the engine to the application; most dashboard operations are then passed
 * on to EnergyAnalysisAgentHelper. Analysis runs through StartAnalyze, which queues Activate on
 * the dispatcher and reports the outcome through AnalysisCompleteEvent. Generation runs through
 * DoGeneration, and OnGenerateProgress records a solution count for each step. The remaining
 * members raise events for the dashboard UI, or ask subscribers questions (auto run, busy) through
 * mutable event args.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belnelia.EnergyAnalysis.Integration;
using Belnelia.EnergyAnalysis.Integration.ActivationDashboard;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using HysysShell;
using Microsoft.Practices.Composite.Events;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    /// <summary>
    /// This class is intended to act as an middleware to connect to HYSYS's EAC
    /// </summary>
    public class EnergyAnalysisAgent : IEnergyAnalysisAgent
    {
        #region members

        /// <summary>
        /// Unmanaged helper queried by IsReady and IsInstalled; one instance lives for the agent's
        /// lifetime.
        /// </summary>
        private readonly RensaVexUnmanagedWrapper.EnergyAnalysisHelp _eaHelp = new RensaVexUnmanagedWrapper.EnergyAnalysisHelp();
        //definition of const double MILLION_VALUE
        public const double MILLION_VALUE = 1000000;
        /// <summary>
        /// The IUnityContainer that's used to resolver
        /// all the objects required in this class
        /// </summary>
        private readonly IUnityContainer _container;

        private readonly StartEnergyAnalysis _eac;

        private readonly HysysApplication.HysysApplication _app;


        private readonly IHostApplicationInfoMessenger _appInfo;

        private static int instanceCount = 0;

        /// <summary>
        /// Static, so the skip-save flag is shared by every agent instance. Setting NeedSaveClose
        /// to false skips the save in the next OnDashboardClosed or SaveAndCloseEAFiles on any
        /// instance, which then sets it back to true.
        /// </summary>
        private static bool bNeedSaveClose = true;

        private readonly EnergyAnalysisAgentHelper _agentHelper;

        /// <summary>
        /// Guards StartAnalyze against re-entry; it stays true from the call until the queued work
        /// finishes, including while that work waits in the dispatcher queue.
        /// </summary>
        private bool isAnalyzing;
        /// <summary>
        /// When true, the next AutoRun suppresses the automatic analysis and then clears this flag.
        /// </summary>
        private bool isReloading;

        /// <summary>
        /// Slots 0 to 2 hold the solution count for each generation step; SetGenerateUpperLimit
        /// seeds them and OnGenerateProgress overwrites them.
        /// </summary>
        private readonly int[] nSolutionCount = new int[3];

        /// <summary>
        /// Index of the next slot OnGenerateProgress fills; DoGeneration and ResetGenerateStep set
        /// it back to 0.
        /// </summary>
        private int nStep;

        private int _lastOpenedTabIndex = -1;

        private bool _isUtilitiesWarning;

        private bool _isExchangerWarning;

        /// <summary>
        /// Set when UpdateDashboardStatus receives Warning mode, and cleared after a queued
        /// analysis has called Activate.
        /// </summary>
        private bool _needsEARun;

        private bool _isEnergyAnalysisStillRunning;

        /// <summary>
        /// Design counts handed to GenerateHelper.DoGenerate; both default to 5 and change through
        /// SetGenerateUpperLimit or the NumberAddHXDesigns and NumberRelocateHXDesigns setters.
        /// </summary>
        private int myNumberAddHXDesigns = 5;

        private int myNumberRelocateHXDesigns = 5;
        #endregion

        #region constructor

        public EnergyAnalysisAgent(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            _container = container;

            //HACK: Register to parent container so the activation 
            //dashboard could resolve this object
            if (_container != null && _container.Parent != null)
            {
                // The parent container hands out this same instance for IEnergyAnalysisAgent, but
                // the external lifetime manager means it does not own or dispose it.
                _container.Parent.RegisterInstance<IEnergyAnalysisAgent>(
                        this, new ExternallyControlledLifetimeManager());
            }

            _eac = _container.Resolve<IEnergyAnalysis>() as StartEnergyAnalysis;
            _appInfo = _container.Resolve<IHostApplicationInfoMessenger>();

            // RegisterHandler receives the engine resolved above, so _eac must be assigned before
            // this line.
            _app = _container.Resolve<IHysysApplication>() as HysysApplication.HysysApplication;
            _app.RegisterHandler(_eac);

            _agentHelper = _container.Resolve<EnergyAnalysisAgentHelper>();
        }
        #endregion

        /// <summary>
        /// Returns at once while a previous analysis is still pending. Otherwise it shows the wait
        /// cursor and raises StartLoadingAnalysisEvent synchronously, then defers the real work.
        /// The completion event is raised only when the active window is a HysysShellWindow; with
        /// any other window the cursor and guard are simply reset.
        /// </summary>
        public void StartAnalyze(bool runSimulationIfNecessary, bool bAutoRun = false)
        {
            if (isAnalyzing)
            {
                return;
            }

            isAnalyzing = true;

            //Use Mouse to indicate status
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            //Start UI effect
            StartLoadingAnalysis();

            //Put the activation task in the dispatcher queue and
            //ensure other tasks e.g. refreshing begin in progress indicator are executed first
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Input, (Action) (() =>
                                     {
                                         try
                                         {
                                             if (_app != null && _app.ActiveWindow is HysysShellWindow)
                                             {
                                                 // Activate() is needed here even while HYSYS is
                                                 // executing (J-87182).
                                                 Activate();

                                                 _needsEARun = false;
                                                 // Automatically run activation
                                                 if (!bAutoRun)
                                                 {
                                                     // bAutoRun only selects which operation code
                                                     // subscribers receive: eaAutoRun for an automatic
                                                     // run, eaActivateCompleted otherwise.
                                                     RaiseAnalysisComplete(EAOperations.eaActivateCompleted);
                                                 }
                                                 else
                                                 {
                                                     RaiseAnalysisComplete(EAOperations.eaAutoRun);
                                                 }
                                             }
                                         }
                                         finally
                                         {
                                             // Runs even when Activate throws, so the cursor and
                                             // the re-entry guard cannot stay stuck; the exception
                                             // itself still propagates.
                                             Mouse.OverrideCursor = null;
                                             isAnalyzing = false;
                                         }
                                     }));
        }


        public event EventHandler ShowDashboardResultsEvent;
        /// <summary>
        /// Like the other raise-style methods below, this only forwards to subscribers and does
        /// nothing when none are attached.
        /// </summary>
        public void ShowDashboardResults()
        {
            if (ShowDashboardResultsEvent != null)
                ShowDashboardResultsEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// True only when the unmanaged helper reports energy analysis enabled and the current
        /// document is a .hsc or .hscz case; the extension check is skipped when the first test is
        /// false.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return _eaHelp.IsEnabled() && CheckValidExtensionsForEA();
            }
        }

        /// <summary>
        /// Compares the extension case-insensitively: "Plant.HSCZ" gives true, while
        /// "plant.hsc.bak" has extension ".bak" and gives false. A null or empty path, or any
        /// exception while reading it, gives false.
        /// </summary>
        private bool CheckValidExtensionsForEA()
        {
            bool isValid = false;


            try
            {
                string documentPath = _appInfo.CurrentDocumentPath;

                if (string.IsNullOrEmpty(documentPath))
                {
                    return false;
                }

                if (String.Compare(System.IO.Path.GetExtension(documentPath), ".hscz", StringComparison.CurrentCultureIgnoreCase) == 0
                    ||
                    String.Compare(System.IO.Path.GetExtension(documentPath), ".hsc", StringComparison.CurrentCultureIgnoreCase) == 0)
                {
                    isValid = true;
                }
            }
            catch (Exception)
            {
                isValid = false;
            }

            return isValid;
        }

        public bool IsInstalled
        {
            get
            {
                return _eaHelp.IsInstalled();
            }
        }

        /// <summary>
        /// Does nothing when the helper was not resolved.
        /// </summary>
        public void ShowMoreExchangerDetails()
        {
            if (_agentHelper != null)
            {
                _agentHelper.NavigateToViewUtilities();
            }
        }

        public void OnEAGenerateStateReported(EAGenerateStateEventArgs args)
        {
            if (EAGenerateStateReported != null)
                EAGenerateStateReported(this, args);
        }

        /// <summary>
        /// Always clears the engine's DashboardGenerate flag, but sets the shared cancel flag only
        /// while GenerateHelper.nGenerateStep is 0 or 1, and then returns true. From step 2 on it
        /// returns false and leaves the cancel flag alone.
        /// </summary>
        public bool CancelGenerate()
        {
            _eac.DashboardGenerate = false;
            if (Belnelia.EnergyAnalysis.Integration.Dashboard.GenerateHelper.nGenerateStep < 2)    // To skip the first 2 steps.
            {
                Belnelia.EnergyAnalysis.Integration.Dashboard.GenerateHelper.bCanceled = true;
                return true;
            }
            return false;
        }
         
        /// <summary>
        /// Stores the first three reported counts in slots 0, 1 and 2, truncating the double (4.7
        /// becomes 4); later reports are ignored until nStep is reset.
        /// </summary>
        public void OnGenerateProgress(double state, double solutionCount)
        {
            if (nStep < 3)
            {
                nSolutionCount[nStep] = (int)solutionCount;
                nStep++;
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name; valid indexes are 0 to 2, and anything
        /// else throws IndexOutOfRangeException.
        /// </summary>
        public int GetSolutionCount(int nStep)
        {
            return nSolutionCount[nStep];
        }

        /// <summary>
        /// Seeds the slots as 1, nAddHX, nRelocateHX so GetSolutionCount has limits before progress
        /// arrives, and stores the counts DoGeneration will request. Example: (5, 3) gives slots
        /// {1, 5, 3}.
        /// </summary>
        public void SetGenerateUpperLimit(int nAddHX, int nRelocateHX)
        {
            nSolutionCount[0] = 1;
            nSolutionCount[1] = nAddHX;
            nSolutionCount[2] = nRelocateHX;
            myNumberAddHXDesigns = nAddHX;
            myNumberRelocateHXDesigns = nRelocateHX;
        }

        public int GenerateStep => nStep;

        public void ResetGenerateStep()
        {
            nStep = 0;
        }

        public event EventHandler<EAGenerateStateEventArgs> EAGenerateStateReported;

        public void Activate(bool analyze = true)
        {
            _agentHelper.Activate(analyze);
        }

        public ActivationResult RetrieveActivationResult()
        {
            return _agentHelper.RetrieveActivationResult();
        }

        public void NavigateToViewUtilities()
        {
            _agentHelper.NavigateToViewUtilities();
        }

        public IEditableObject GenerateEditOptionsContent()
        {
            return _agentHelper.GenerateEditOptionsContent();
        }

        public bool CanDoGeneration()
        {
            return _agentHelper.CanDoGeneration();
        }
        
        /// <summary>
        /// Makes sure the document is opened and resets nStep so the next three progress reports
        /// fill slots 0 to 2 again. It then switches the MM view model container to background and
        /// passes the current design counts to a new GenerateHelper, which reports back through
        /// this agent.
        /// </summary>
        public void DoGeneration()
        {
            _agentHelper.EnsureDocumentOpenedExtecuted();
            nStep = 0;
            PrismPractiseMMControls.MMViewModelContainer.bIsBackground = true;
            var generateHelper = new Belnelia.EnergyAnalysis.Integration.Dashboard.GenerateHelper(this, _eac, _container, _appInfo);
            generateHelper.DoGenerate(myNumberAddHXDesigns, myNumberRelocateHXDesigns);
        }

        public void NavigateToGenerateResult(string path)
        {
            _agentHelper.NavigateToGenerateResult(path);
        }

        /// <summary>
        /// Saves the analyzer result and destroys the engine's static objects, unless NeedSaveClose
        /// was set to false; in that case this call only rearms the flag.
        /// </summary>
        public void OnDashboardClosed()
        {
            //Save Result
            if (bNeedSaveClose)
            {
                _agentHelper.TrySaveEnergyAnalyzerResult();

                _eac.DestroyStaticObjects();
            }
            else
            {
                bNeedSaveClose = true;
            }
        }

        /// <summary>
        /// Same as OnDashboardClosed, but it also marks the document dirty before destroying the
        /// static objects. It always raises an eaRefresh completion, even when the save was
        /// skipped.
        /// </summary>
        public void SaveAndCloseEAFiles()
        {
            //Save Result
            if (bNeedSaveClose)
            {
                _agentHelper.TrySaveEnergyAnalyzerResult();

                _eac.SetDocumentDirty();

                _eac.DestroyStaticObjects();
            }
            else
            {
                bNeedSaveClose = true;
            }

            RaiseAnalysisComplete(EAOperations.eaRefresh);
        }

        public void InitializeEASettings(bool launchEA = true)
        {
            _agentHelper.InitializeEASettings(launchEA);
        }

        /// <summary>
        /// All subscribers share one args object that starts at false, so with several handlers the
        /// last assignment wins; with no subscriber the answer is false.
        /// </summary>
        public bool IsAutoRun()
        {
            AutoRunEventArgs args = new AutoRunEventArgs { IsAutoRun = false };
            if (AutoRunEvent != null)
            {
                AutoRunEvent(this, args);
                return args.IsAutoRun;
            }
            return false;
        }

        /// <summary>
        /// Starts an automatic analysis when a subscriber answers yes and no reload is in progress.
        /// A pending reload swallows exactly one auto run, because the flag is cleared afterward.
        /// With no subscriber nothing happens and IsReloading keeps its value.
        /// </summary>
        public void AutoRun()
        {
            AutoRunEventArgs args = new AutoRunEventArgs { IsAutoRun = false };
            if (AutoRunEvent != null)
            {
                AutoRunEvent(this, args);
                if ( args.IsAutoRun && !IsReloading )
                {
                    StartAnalyze(false, bAutoRun: true);
                }

                if ( IsReloading )
                {
                    IsReloading = false;
                }
            }
        }

        /// <summary>
        /// Resets per-document UI state, so the next document starts with no warnings and no
        /// remembered tab (-1).
        /// </summary>
        public void OnDocumentClose()
        {
            IsUtilitiesWarning = false;
            IsExchangerWarning = false;
            LastOpenedTabIndex = -1;
        }

        public event EventHandler AnalysisCompleteEvent;

        public void RaiseAnalysisComplete(EAOperations eaopt)
        {
            if (AnalysisCompleteEvent != null)
                AnalysisCompleteEvent(this, new EAUpdateEventArgs { opt = eaopt });
        }

        public int LastOpenedTabIndex
        {
            get { return _lastOpenedTabIndex; }
            set { _lastOpenedTabIndex = value; }
        }

        public int NumberAddHXDesigns
        {
            get { return myNumberAddHXDesigns; }
            set { myNumberAddHXDesigns = value; }
        }

        public int NumberRelocateHXDesigns
        {
            get { return myNumberRelocateHXDesigns; }
            set { myNumberRelocateHXDesigns = value; }
        }

        public bool NeedSaveClose
        {
            get { return bNeedSaveClose; }
            set { bNeedSaveClose = value; }
        }

        public bool IsReloading
        {
            get { return isReloading; }
            set { isReloading = value; }
        }

        public event EventHandler<WarningTypeArgs> ShowWarningFormEvent;
        public void ShowWarningForm(WarningType type)
        {
            if (ShowWarningFormEvent != null)
            {
                ShowWarningFormEvent(this, new WarningTypeArgs { Type = type });
            }
        }

        public bool IsUtilitiesWarning
        {
            get { return _isUtilitiesWarning; }
            set { _isUtilitiesWarning = value; }
        }

        public bool IsExchangerWarning
        {
            get { return _isExchangerWarning; }
            set { _isExchangerWarning = value; }
        }

        public bool NeedsEARerun
        {
            get { return _needsEARun; }
            set { _needsEARun = value; }
        }

        public event EventHandler<AutoRunEventArgs> AutoRunEvent;
        public event EventHandler<IsAnalysisButtonEnabledEventArgs> RefreshIsAnalysisButtonEnabledEvent;
        public void RefreshIsAnalysisButtonEnabled(bool isEnabled)
        {
            if (RefreshIsAnalysisButtonEnabledEvent != null)
            {
                RefreshIsAnalysisButtonEnabledEvent(this, new IsAnalysisButtonEnabledEventArgs { IsEnabled = isEnabled});
            }
        }


        /// <summary>
        /// Resolves the event aggregator on each call and publishes the topic id to ShowHelpEvent
        /// subscribers.
        /// </summary>
        public void OnShowHelpHtml(int topicId)
        {            
            var eventAggregator = _container.Resolve<IEventAggregator>();
            var eventPublisher = eventAggregator.GetEvent<ShowHelpEvent>();
            eventPublisher.Publish(new ShowHelpEventArgs { Topic = topicId });
        }

        public event EventHandler<UpdateLandingFormsEnabledStateArgs> UpdateLandingFormsEnabledStateEvent;
        public event EventHandler StartRunningSimulationEvent;
        public event EventHandler EndRunningSimulationEvent;
        public event EventHandler StartLoadingAnalysisEvent;
        public event EventHandler EndLoadingAnalysisEvent;
        public event EventHandler StartExtractingDashboardResultsEvent;
        public event EventHandler TurnOnAutoRunModeEvent;
        public event EventHandler ResetDashboardEvent;
        public event EventHandler<UpdateDashboardStatusArgs> UpdateDashboardStatusEvent;
        public void StartLoadingAnalysis()
        {
            if (StartLoadingAnalysisEvent != null)
            {
                StartLoadingAnalysisEvent( this, EventArgs.Empty);
            }
        }

        public void EndLoadingAnalysis()
        {
            if ( EndLoadingAnalysisEvent != null )
            {
                EndLoadingAnalysisEvent( this, EventArgs.Empty );
            }
        }

        public void StartExtractingDashboardResults()
        {
            if (StartExtractingDashboardResultsEvent != null)
            {
                StartExtractingDashboardResultsEvent(this, EventArgs.Empty);
            }
        }

        public void TurnOnAutoRunMode()
        {
            if (TurnOnAutoRunModeEvent != null)
            {
                TurnOnAutoRunModeEvent(this, EventArgs.Empty);
            }
        }

        public void UpdateLandingFormsEnabledState(UpdateLandingFormsEnabledStateArgs args)
        {
            if (UpdateLandingFormsEnabledStateEvent != null)
            {
                UpdateLandingFormsEnabledStateEvent( this, args );
            }
        }



        public void StartRunningSimulation()
        {
            if (StartRunningSimulationEvent != null)
            {
                StartRunningSimulationEvent(this, EventArgs.Empty);
            }
        }

        public void EndRunningSimulation()
        {
            if (EndRunningSimulationEvent != null)
            {
                EndRunningSimulationEvent(this, EventArgs.Empty);
            }
        }

        public void ResetDashboard()
        {
            if (ResetDashboardEvent != null)
            {
                ResetDashboardEvent(this, EventArgs.Empty);
            }
        }

        public void ClearActivationResults()
        {
        }

        /// <summary>
        /// The event is raised even for null args. Only non-null args in Warning mode set
        /// NeedsEARerun, and nothing in this method clears it.
        /// </summary>
        public void UpdateDashboardStatus(UpdateDashboardStatusArgs args)
        {

            if (UpdateDashboardStatusEvent != null )
            {
                UpdateDashboardStatusEvent( this, args );
            }
            if (args != null && args.Mode == BelneLia.ActivationDashboard.Infrastructure.Controls.StatusControlDisplayMode.Warning)
            {
                _needsEARun = true;
            }
            
        }

        public bool IsInputComplete { get { return true; } }

        public bool IsEnergyAnalysisStillRunning
        {
            get
            {
                return _isEnergyAnalysisStillRunning;
            }
            set
            {
                _isEnergyAnalysisStillRunning = value;
            }
        }

        /// <summary>
        /// Follows the same question pattern as IsAutoRun: the answer is false unless a
        /// CheckIfBusyEvent handler sets IsBusy.
        /// </summary>
        public bool IsBusy()
        {
            IsBusyEventArgs args = new IsBusyEventArgs { IsBusy = false };
            if (CheckIfBusyEvent != null)
            {
                CheckIfBusyEvent(this, args);
                return args.IsBusy;
            }
            return false;
        }

        /// <summary>
        /// Makes the shell window the message box's owner when it is the active window; otherwise
        /// the box is shown without an owner.
        /// </summary>
        public void ShowEEIsBusyMessage()
        {
            var owner = _app.ActiveWindow as HysysShellWindow;
            if (owner == null)
            {
                MessageBox.Show(
                    BelneLia.RensaVex.Localization.HysysShellRes.EE_IsBusy,
                    SystemEnvironment.ApplicationName,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }
            MessageBox.Show(
                owner,
                BelneLia.RensaVex.Localization.HysysShellRes.EE_IsBusy,
                SystemEnvironment.ApplicationName,
                MessageBoxButton.OK,
                MessageBoxImage.Exclamation);
        }

        public event EventHandler<IsBusyEventArgs> CheckIfBusyEvent;

        /// <summary>
        /// Explicit implementation, reachable only through IEnergyAnalysisAgent; the value is null
        /// until first set.
        /// </summary>
        bool? IEnergyAnalysisAgent.IsFindingDesignChanges
        {
            get { return _isFindingDesignChanges; }
            set { _isFindingDesignChanges = value; }
        }

        private bool? _isFindingDesignChanges = null;
    }
}
