/*
 * Adds to the shell window a ribbon command that uploads the open case file to a multi-case web
 * service and opens the new project in the browser, plus an input lock that swallows mouse clicks
 * except on a fixed set of help and navigation controls. The NotCreatingMulticaseProject flag ties
 * the multi-case parts together: it gates the command, the background upload clears it and sets it
 * again through the dispatcher, and it drives a timer that animates the ribbon image while an
 * upload runs. LockForInput changes cursors and flowsheet screens once per change of state, and
 * the preview mouse overrides read the same lock field to swallow clicks. The rest wraps session
 * messages and logging toggles in lazily built commands, and routes feedstock assay manager
 * requests to pane closing and a command switch.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using BelneLia.Visualisation.CommonShell;

using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.HysysFlowsheet;





using Infragistics.Windows.Ribbon;




using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using System.Threading.Tasks;
using BelneLia.AspenFeedstockAssayManager.HysysHostWrapper;

using RensaVexUnmanagedWrapper;

namespace HysysShell
{
    /// <summary>
    /// Interaction logic for HysysShellWindow.xaml
    /// </summary>
    public partial class HysysShellWindow : BelneLia.Visualisation.CommonShell.CommonShellWindow, IDialogManager, INotifyPropertyChanged 
    {
        #region Multi-Case Support
        /// <summary>
        /// Built on first read and then reused, so every binding and every RaiseCanExecuteChanged
        /// call in this file works with the same command instance.
        /// </summary>
        public System.Windows.Input.ICommand MultiCaseNewProjectCommand
        {
            get
            {
                if (this._multiCaseNewProjectCommand == null)
                {
                    this._multiCaseNewProjectCommand = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(this.ExecuteMultiCaseNewProjectCommand, this.CanExecuteMultiCaseNewProjectCommand);
                }
                return _multiCaseNewProjectCommand;
            }
        }


        /// <summary>
        /// True while no multi-case upload runs. CanExecuteMultiCaseNewProjectCommand requires it,
        /// ExecuteMultiCaseNewProjectCommand returns at once without it, and CreateMulticaseProject
        /// clears it for the length of the upload. As a dependency property it is set on the UI
        /// thread, which is why the worker thread goes through the dispatcher.
        /// </summary>
        public bool NotCreatingMulticaseProject
        {
            get { return (bool)GetValue(NotCreatingMulticaseProjectProperty); }
            set { SetValue(NotCreatingMulticaseProjectProperty, value); }
        }

        private static void OnCreatingMulticaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HysysShellWindow hysysShellWindow = d as HysysShellWindow;
            // A new value that is not a boxed true, null included, is treated as false, which
            // starts the busy animation.
            bool notCreatingMulticaseProject = ((e.NewValue as Nullable<bool>).HasValue && (e.NewValue as Nullable<bool>).Value);
            hysysShellWindow.SetImageStatus(notCreatingMulticaseProject);            
        }

        private void SetImageStatus(bool notCreatingMulticaseProject)
        {
            // False means an upload is in progress: TimeCycle is attached and the timer ticks
            // every 25 ms to step the image.
            if (!notCreatingMulticaseProject)
            {
                MultiCaseCheckUpdatetimer.Tick += TimeCycle;
                MultiCaseCheckUpdatetimer.Interval = new TimeSpan(0, 0, 0, 0, 25);
                MultiCaseCheckUpdatetimer.Start();
            }
            else
            {                             
                // The timer is stopped and TimeCycle detached before the static image is restored,
                // so no further tick replaces it.
                MultiCaseCheckUpdatetimer.Stop();
                MultiCaseCheckUpdatetimer.Tick -= TimeCycle;
                MultiCaseImage = Images.ImageResources.MultiCase;
            }
        }

        /// <summary>
        /// Image shown on the multi-case button; in this file only SetImageStatus and TimeCycle
        /// write it.
        /// </summary>
        public System.Windows.Media.ImageSource MultiCaseImage
        {
            get { return (ImageSource)GetValue(MultiCaseImageProperty); }
            set { SetValue(MultiCaseImageProperty, value); }
        }

        /// <summary>
        /// Steps through four frames with the shared index counter. From index 0 the ticks give 1,
        /// 2, 3 and 4, showing frames 1 to 3 and then frame 4, where index is reset to 0 so the
        /// next tick starts again at frame 1. At 25 ms per tick one full cycle takes about 100 ms.
        /// </summary>
        public void TimeCycle(object sender, EventArgs e)
        {
            ++index;
            int mod = index % 4;
            if (mod == 1)
                MultiCaseImage = Images.ImageResources.DynamicPic1;
            else if (mod == 2)
                MultiCaseImage = Images.ImageResources.DynamicPic2;
            else if (mod == 3)
                MultiCaseImage = Images.ImageResources.DynamicPic3;
            else if (mod == 0)
            {
                MultiCaseImage = Images.ImageResources.DynamicPic4;
                index = 0;
            }

        }


        /// <summary>
        /// Combines three conditions: the status endpoint answers 200 OK, the active document
        /// passes the case checks, and no upload is running. The HTTP request is synchronous on the
        /// calling thread, and any exception, such as no connection or the WebException that
        /// GetResponse throws for an error status, counts as the service being unavailable.
        /// </summary>
        private bool CanExecuteMultiCaseNewProjectCommand(object arg)
        {
            bool status = false;
            try
            {

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(multicase_urlroot + "api/MultiCaseProjectAction/GetStatus");
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The status code is read before Close: a closed response throws when it is read.
                    HttpStatusCode code = response.StatusCode;
                    response.Close();
                    if (code == HttpStatusCode.OK)
                        status = true;
                    else
                        status = false;
                }
            }
            catch (System.Exception ex)
            {
                status = false;
            }

            // The document checks run in order and stop at the first failure, each leaving its own
            // tooltip. A missing or empty case path passes here; ExecuteMultiCaseNewProjectCommand
            // rejects it with a message box instead.
            bool canExecute = true;
            HysysApplication aApp = Application as HysysApplication;
            if (null != aApp)
            {
                var doc = aApp.ActiveDocument as HysysDocument;
                if (null != doc)
                {
                    string casePath = doc.CaseFilePath;
                    // Only an existing file whose extension is .hsc or .hscz, compared without
                    // regard to case, is accepted; for example Plant.HSC passes and Plant.xml
                    // disables the command.
                    if (!string.IsNullOrEmpty(casePath) && File.Exists(casePath) && string.Compare(Path.GetExtension(casePath), ".hscz", StringComparison.CurrentCultureIgnoreCase) != 0 && string.Compare(Path.GetExtension(casePath), ".hsc", StringComparison.CurrentCultureIgnoreCase) != 0)
                    {
                        canExecute = false;
                        newMultiCaseProject.ToolTip = new XamRibbonScreenTip() { Header = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseKey, Content = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseTypeError };
                    }
                    if (canExecute)
                    {
                        // A document whose IsDynamics is null counts as not dynamic.
                        canExecute = !(doc.IsDynamics.HasValue && doc.IsDynamics.Value);
                        if (!canExecute)
                            newMultiCaseProject.ToolTip = new XamRibbonScreenTip() { Header = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseKey, Content = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseNoDynamicError };
                    }
                    if (canExecute)
                    {
                        // A session spec value of 1 disables the command; any other value leaves
                        // it enabled.
                        canExecute = !(IAppSsn.GetSpecValueFromSession("Document.0:Boolean.801") == 1);
                        if (!canExecute)
                            newMultiCaseProject.ToolTip = new XamRibbonScreenTip() { Header = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseKey, Content = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseNoEOError };
                    }
                }
            }
            // Tooltips are assigned in rising priority and the last match wins: a running upload
            // beats an unreachable service, which beats a document error or the plain description.
            // For example, with the service down and a dynamics case open, the tooltip shows the
            // service error.
            if (canExecute)
                newMultiCaseProject.ToolTip = new XamRibbonScreenTip() { Header = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseKey, Content = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseDes };
            if (!status)
                newMultiCaseProject.ToolTip = new XamRibbonScreenTip() { Header = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseKey, Content = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseServiceNotAvailableError };
            if (!NotCreatingMulticaseProject)
                newMultiCaseProject.ToolTip = new XamRibbonScreenTip() { Header = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseKey, Content = BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseWrongStateError};          
            return status && canExecute && NotCreatingMulticaseProject;
        }

        /// <summary>
        /// Runs on the UI thread. Once the guards pass, the upload starts on a new thread and the
        /// information box is shown afterwards; the box is modal, but the worker keeps running
        /// while it is open.
        /// </summary>
        private void ExecuteMultiCaseNewProjectCommand(object arg)
        {
            if (!NotCreatingMulticaseProject)
                return;
            HysysApplication aApp = Application as HysysApplication;
            bool ret = false;
            if (aApp == null)
                return;
            // When SaveDirtyDocuments returns true the command stops here and nothing is uploaded.
            ret = aApp.SaveDirtyDocuments(false);
            if (ret)
                return;
            IHysysDocument doc = aApp.ActiveDocument;
            if (doc == null)
                return;
            string currentOpenedFile = doc.CaseFilePath;
            // Unlike CanExecuteMultiCaseNewProjectCommand, a missing or empty path is rejected
            // here, and the user is told with a message box.
            if (string.IsNullOrEmpty(currentOpenedFile) || !File.Exists(currentOpenedFile))
            {
                System.Windows.MessageBox.Show(BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseNoFilerror, BelneLia.RensaVex.Localization.HysysShellRes.MultiCase, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }
            if (string.Compare(Path.GetExtension(currentOpenedFile), ".hscz", StringComparison.CurrentCultureIgnoreCase) != 0 && string.Compare(Path.GetExtension(currentOpenedFile), ".hsc", StringComparison.CurrentCultureIgnoreCase) != 0)
            {
                System.Windows.MessageBox.Show(BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseTypeError, BelneLia.RensaVex.Localization.HysysShellRes.MultiCase, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // The button state is refreshed so the type error tooltip set by
                // CanExecuteMultiCaseNewProjectCommand appears.
                _multiCaseNewProjectCommand.RaiseCanExecuteChanged();
                return;
            }

            // A plain thread, given the file path as its start argument, keeps the blocking upload
            // off the UI thread.
            Thread t = new Thread(CreateMulticaseProject);
            t.Start(currentOpenedFile);
            System.Windows.MessageBox.Show(BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseRunningInfo, BelneLia.RensaVex.Localization.HysysShellRes.MultiCase, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        /// <summary>
        /// Worker thread body. The flag is cleared and later set again through BeginInvoke at Input
        /// priority, because the dependency property belongs to the UI thread.
        /// </summary>
        private void CreateMulticaseProject(object currentOpenedFile)
        {
            this.Dispatcher.BeginInvoke((Action)(() => NotCreatingMulticaseProject = false), System.Windows.Threading.DispatcherPriority.Input, null);

            string requestUriNewProject = multicase_urlroot + "api/MultiCaseProjectAction/CreateNewProject";

            // The whole case file is read into memory and sent as a multipart form field named
            // file that carries the file's own name.
            var content = new ByteArrayContent(File.ReadAllBytes((string)currentOpenedFile));
            var form = new MultipartFormDataContent
                        {
                            { content, "file", Path.GetFileName((string)currentOpenedFile) }
                        };

            string text = "";
            bool isError = false;
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // An infinite timeout lets a long project creation finish. The blocking Result
                    // calls wrap failures in AggregateException, which the second catch handles.
                    httpClient.Timeout = Timeout.InfiniteTimeSpan;
                    var result = httpClient.PostAsync(requestUriNewProject, form).Result;
                    text = result.Content.ReadAsStringAsync().Result;
                }
            }
            catch (WebException wex)
            {
                text = wex.Message;
                isError = true;
            }
            catch (AggregateException aex)
            {
                text = aex.Message;
                isError = true;
            }

            Guid projectID;
            // The flag is restored before the reply is examined, whether the request succeeded or
            // failed.
            this.Dispatcher.BeginInvoke((Action)(() => NotCreatingMulticaseProject = true), System.Windows.Threading.DispatcherPriority.Input, null);
            // After a failure, text holds the exception message, which does not parse as a GUID
            // and so ends in the error box; an empty text is an error too.
            if (!string.IsNullOrEmpty(text))
            {
                bool parsedResult = Guid.TryParse(text, out projectID);
                if (!parsedResult)
                {
                    // The reply is either a bare GUID or a JSON object that starts with this
                    // prefix. In the second case the next 36 characters are taken, which is the
                    // length of a hyphenated GUID (8-4-4-4-12 plus four hyphens). A shorter reply
                    // is an error.
                    var ptn = "{\"result\":\"";
                    if (text.StartsWith(ptn) && text.Length >= ptn.Length + 36)
                    {
                        text = text.Substring(ptn.Length, 36);
                        parsedResult = Guid.TryParse(text, out projectID);
                    }
                }
                if (parsedResult)
                {
                    // The project id follows a colon as the last path part, written by
                    // Guid.ToString as 32 lowercase hex digits in hyphenated groups.
                    var url = multicase_urlroot + "app/multicase/project/:" + projectID.ToString();
                    OpenUriWithDefaultBrowser(url);
                }
                else
                    isError = true;
            }
            else
                isError = true;
            if (isError)
                System.Windows.MessageBox.Show(BelneLia.RensaVex.Localization.HysysShellRes.MultiCaseNewError, BelneLia.RensaVex.Localization.HysysShellRes.MultiCase, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        /// <summary>
        /// With forceDisable the flag is cleared only while CanExecuteChanged is raised and is then
        /// set to true, so listeners that query CanExecute during the raise see the command as
        /// unavailable. Without it, the raise alone makes listeners query the current state.
        /// </summary>
        public void UpdateMultiCaseProjectButton(bool forceDisable)
        {
            if (forceDisable)
                NotCreatingMulticaseProject = false;
            _multiCaseNewProjectCommand.RaiseCanExecuteChanged();
            if (forceDisable)
                NotCreatingMulticaseProject = true;
        }
        #endregion


        /// <summary>
        /// Acts only on a change of state: locking a locked window or unlocking an unlocked one
        /// does nothing. Locking gives the window, the quick access toolbar and the ribbon tab
        /// content a wait cursor, while the ribbon, the dashboard and the help buttons get an arrow
        /// to mark what still takes clicks. Unlocking sets each cursor back to null so it is
        /// inherited again.
        /// </summary>
        internal void LockForInput(bool locked)
        {
            if (!locked && _lockedForInput)
            {
                _lockedForInput = false;

                this.Cursor = null;
                this.xamRibbon.Cursor = null;
                this.xamRibbon.QuickAccessToolbar.Cursor = null;
                // The tab content panel is reached through the ribbon and tab control templates;
                // if either template part is not found, this step is skipped.
                var tabSite = this.xamRibbon.Template.FindName("PART_RibbonTabControlSite", this.xamRibbon) as ContentControl;
                if (tabSite != null)
                {
                    var ribbonTabControl = tabSite.Content as Infragistics.Windows.Controls.XamTabControl;
                    if (ribbonTabControl != null)
                    {
                        var contentPanel = ribbonTabControl.Template.FindName("ContentPanel", ribbonTabControl) as FrameworkElement;
                        if (contentPanel != null)
                        {
                            contentPanel.Cursor = null;
                        }
                    }
                }

                var dashboard = ActiveDashboardScreen;
                if (dashboard != null)
                {
                    dashboard.Cursor = null;
                }

                buttonWhatsNew.Cursor = null;
                buttonRibbonMapping.Cursor = null;
                buttonSupport.Cursor = null;
                buttonRensaVexHomePage.Cursor = null;
                buttonLiveChat.Cursor = null;
                buttonSendToSupport.Cursor = null;
                buttonTraining.Cursor = null;
                buttonTroubleshooting.Cursor = null;
                buttonReadme.Cursor = null;
                toggleDashboard.Cursor = null;

                // Each flowsheet screen keeps its own lock and is switched along with the window.
                foreach (var flowsheetScreen in SelectScreens(screen => screen.ScreenFactoryKey == Infrastructure.ScreenFactoryKeys.FlowsheetScreenFactory))
                    (flowsheetScreen as HysysPfdControl).LockForInput(false);
            }
            else if (locked && !_lockedForInput)
            {
                _lockedForInput = true;

                this.Cursor = Cursors.Wait;
                this.xamRibbon.Cursor = Cursors.Arrow;
                this.xamRibbon.QuickAccessToolbar.Cursor = Cursors.Wait;
                var tabSite = this.xamRibbon.Template.FindName("PART_RibbonTabControlSite", this.xamRibbon) as ContentControl;
                if (tabSite != null)
                {
                    var ribbonTabControl = tabSite.Content as Infragistics.Windows.Controls.XamTabControl;
                    if (ribbonTabControl != null)
                    {
                        var contentPanel = ribbonTabControl.Template.FindName("ContentPanel", ribbonTabControl) as FrameworkElement;
                        if (contentPanel != null)
                        {
                            contentPanel.Cursor = Cursors.Wait;
                        }
                    }
                }

                var dashboard = ActiveDashboardScreen;
                if (dashboard != null)
                {
                    dashboard.Cursor = Cursors.Arrow;
                }

                buttonWhatsNew.Cursor = Cursors.Arrow;
                buttonRibbonMapping.Cursor = Cursors.Arrow;
                buttonSupport.Cursor = Cursors.Arrow;
                buttonRensaVexHomePage.Cursor = Cursors.Arrow;
                buttonLiveChat.Cursor = Cursors.Arrow;
                buttonSendToSupport.Cursor = Cursors.Arrow;
                buttonTraining.Cursor = Cursors.Arrow;
                buttonTroubleshooting.Cursor = Cursors.Arrow;
                buttonReadme.Cursor = Cursors.Arrow;
                toggleDashboard.Cursor = Cursors.Arrow;

                foreach (var flowsheetScreen in SelectScreens(screen => screen.ScreenFactoryKey == Infrastructure.ScreenFactoryKeys.FlowsheetScreenFactory))
                    (flowsheetScreen as HysysPfdControl).LockForInput(true);
            }
        }

        /// <summary>
        /// Preview events tunnel from the window downwards, so marking them handled here keeps a
        /// click from reaching any control while locked, except those IsUnlockedControl allows.
        /// Down and up are both filtered, so no control sees half a click.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (_lockedForInput)
                e.Handled = !IsUnlockedControl(e);
            base.OnPreviewMouseDown(e);
        }
        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            if (_lockedForInput)
                e.Handled = !IsUnlockedControl(e);
            base.OnPreviewMouseUp(e);
        }

        /// <summary>
        /// Compares the exact runtime type of the event source, so subclasses of these ribbon tools
        /// are not let through. Allowed are the listed buttons by id, the dashboard toggle, ribbon
        /// tab headers, the ribbon itself, and clicks inside a dashboard screen; most of these ids
        /// match the buttons that LockForInput gives an arrow cursor.
        /// </summary>
        private bool IsUnlockedControl(MouseButtonEventArgs e)
        {
            if (e.Source.GetType() == typeof(ButtonTool))
            {
                var buttonTool = e.Source as ButtonTool;
                if (buttonTool.Id == "WhatsNew" ||
                    buttonTool.Id == "RibbonMapping" ||
                    buttonTool.Id == "AesSearch" ||
                    buttonTool.Id == "Support" ||
                    buttonTool.Id == "RensaVexHomePage" ||
                    buttonTool.Id == "LiveChat" ||
                    buttonTool.Id == "SendToSupport" ||
                    buttonTool.Id == "Training" ||
                    buttonTool.Id == "Troubleshooting" ||
                    buttonTool.Id == "Readme")
                    return true;
            }
            else if (e.Source.GetType() == typeof(ToggleButtonTool))
            {
                if ((e.Source as ToggleButtonTool).Id == "Dashboard")
                    return true;
            }
            else if (e.Source.GetType() == typeof(RibbonTabItem))
                return true;
            else if (e.Source == xamRibbon)
                return true;
            else if (e.Source == ScreenManager)
            {
                // For clicks on the screen manager, the original source is walked up to its
                // enclosing ScreenContentControl to find which screen the click landed in.
                var mainIDockableControl = Infragistics.Windows.Utilities.GetAncestorFromType(e.OriginalSource as DependencyObject, typeof(ScreenContentControl), true) as ScreenContentControl;
                if (null != mainIDockableControl && mainIDockableControl.ScreenFactoryKey == "DashboardScreenFactoryKey")
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Switches the active document to the given mode only when it differs, then refreshes the
        /// menu for the mode read back from the document.
        /// </summary>
        public void EnterEnvironment(ProblemModes iNewMode)
        {
            HysysApplication iApp = Application as HysysApplication;
            IHysysDocument iDoc = iApp.ActiveDocument;            
            if ((null != iDoc) && iDoc.ActiveMode != iNewMode)
            {
                iDoc.ActiveMode = iNewMode;
                UpdateMenu(iApp.ActiveDocument.ActiveMode);                
            }
        }

        /// <summary>
        /// Built once on first read and kept for later bindings; it sends the old-view message to
        /// the session.
        /// </summary>
        public System.Windows.Input.ICommand ShowOldPreferencesCommand
        {
            get
            {
                if (_showOldPreferencesCommand == null)
                    _showOldPreferencesCommand = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(ShowOldPreferences);
                return _showOldPreferencesCommand;
            }
            
        }

        public void ShowOldPreferences(object arg)
        {
            IAppSsn.SendMsgToSession("ConfigMgr.100:OldView");
        }
        
        /// <summary>
        /// This and the two toggle commands below follow the same lazy pattern and are created
        /// without a CanExecute delegate, so they stay enabled.
        /// </summary>
        public System.Windows.Input.ICommand ToggleHighPrecisionLog
        {
            get
            {
                if (_toggleHighPrecisionLog == null)
                    _toggleHighPrecisionLog = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(DoToggleHighPrecisionLog);
                return _toggleHighPrecisionLog;
            }

        }

        private void DoToggleHighPrecisionLog(object arg)
        {
            SystemEnvironment.ToggleHighPrecisionLog();
        }

        public System.Windows.Input.ICommand ToggleTaskTracking
        {
            get
            {
                if (_toggleTaskTracking == null)
                    _toggleTaskTracking = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(DoToggleTaskTracking);
                return _toggleTaskTracking;
            }

        }

        /// <summary>
        /// Unlike the two logging toggles, which call SystemEnvironment, task tracking is toggled
        /// by a message to the session.
        /// </summary>
        private void DoToggleTaskTracking(object arg)
        {
            IAppSsn.SendMsgToSession("ToggleTaskTracking");
        }

        public System.Windows.Input.ICommand ToggleLogging
        {
            get
            {
                if (_toggleLogging == null)
                    _toggleLogging = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(DoToggleLogging);
                return _toggleLogging;
            }

        }

        private void DoToggleLogging(object arg)
        {
            SystemEnvironment.ToggleLogging();
        }


        private void AFAM_CloseScreens(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCloseScreensEventArgs args)
        {
            // Pane names are copied into an array first, so the loop walks a fixed list while the
            // panes close.
            string[] paneNames = System.Linq.Enumerable.ToArray(args.PaneNames);
            foreach (var paneName in paneNames)
            {
                this.CloseNamedPane(paneName);
            }
        }
        public void CloseAllAfamForms()
        {
            // The match uses is, so screens of types derived from AFAMBasicScreen close as well.
            base.CloseScreens(x =>  x is BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMBasicScreen);
        }

        public CRefsysAssayMgr RefsysAssayMgr { get { return this.myRefsysAssayMgr; } }

        public IHysysPropertyTableHelper AFAMFpHelper { get { return this.myAFAMFpHelper; } }

        public IHysysObjectLinkSupport AFAMObjLinkHelper { get { return this.myAFAMObjLinkHelper; } }

        /// <summary>
        /// Does nothing when the command name is empty or no current assay case exists.
        /// ImportCrudeSuite is the only command handled, and it launches with the case's default
        /// file only when that value is not the empty string; other names fall through. Exceptions
        /// are swallowed, and after the try block the cursor saved on entry is put back if it
        /// changed.
        /// </summary>
        public void RunAfamCommand(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMRunCommandEventArgs args)
        {
            var cursor = this.Cursor;
            try
            {
                if (string.IsNullOrEmpty(args.CommandName) || _IAfamSsnDoc == null || _IAfamSsnDoc.GetCurrentCase() == null)
                    return;
                var afamCase = Container.Resolve<IAfamDocument>().GetCurrentCase();

                ParallelOptions parallelOptions = new ParallelOptions();
                parallelOptions.MaxDegreeOfParallelism = Environment.ProcessorCount;

                switch (args.CommandName)
                {
                    case "ImportCrudeSuite":
                        if (afamCase.DefaultRefsysFP != "")
                        {
                            RefsysAssayMgr.AFAMLaunchSpiral(afamCase.DefaultRefsysFP);
                        }
                        break;                                     
                }

            }
            catch (Exception)
            {
            }
            if (this.Cursor != cursor)
                this.Cursor = cursor;
        }

    }
}
