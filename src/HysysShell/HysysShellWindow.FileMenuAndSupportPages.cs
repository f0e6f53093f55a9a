/*
 * Drives the shell's File menu at start-up, sends open and new requests to the hosting
 * application's file commands, and exposes support, training and help commands for the ribbon. At
 * start-up CheckStartDialogAtStartup opens the File menu on its open tab, but only when the
 * process was not launched to create or open a case and no start-up dialog is loaded. The support
 * commands are built on first read and cached in backing fields. Their actions end in OpenUri,
 * which publishes a ShowScreenEvent so a browser screen opens inside the shell, or in
 * OpenUriWithDefaultBrowser, which hands the address to the operating system. Session work goes
 * through IAppSsn, and application work casts Application to the HysysApplication type.
 */
using System.Windows.Controls;
using System;
using System.Linq;
using Microsoft.Win32;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using BelneLia.CommonShell.Controls.Startup;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using System.Windows.Threading;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Modules.StartPage;
using HysysApplication = BelneLia.RensaVex.Modules.HysysApplication;

namespace HysysShell
{
    public partial class HysysShellWindow
    {
        /// <summary>
        /// Tells start-up code whether the process was started to create or open a case, in which
        /// case the default File menu must not pop up over that case.
        /// </summary>
        private bool IsLaunchingToOpenCaseDirectly()
        {
            // Either launch flag is enough; the start-up menu is suppressed when either one is
            // set.
            if (SystemEnvironment.IsLaunchedByCreateNew ||
               SystemEnvironment.IsLaunchedByOpenFile)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The two guards run in order and either one ends the method, so the menu opens only on a
        /// plain launch with no start-up dialog already shown.
        /// </summary>
        private void CheckStartDialogAtStartup()
        {
            if (IsLaunchingToOpenCaseDirectly())
                return;
            if (((IShellMainWindow)this).IsStartupDialogLoaded())
                return;

            // The resources item is selected before the menu open is queued, so it is already
            // selected when the deferred open runs.
            Get_Resources.IsSelected = true;
            OpenDefaultFileMenu();
        }

        public void OpenDefaultFileMenu()
        {
            // BeginInvoke returns at once and runs the lambda at ApplicationIdle priority, after
            // the dispatcher has finished higher-priority layout, render and input work, so the
            // menu opens only once the window is ready to show it.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                menuFile.IsOpen = true;
                menuFile.SelectedTabItem = FileOpen;
            }), DispatcherPriority.ApplicationIdle);                                      
        }

        /// <summary>
        /// Clearing SelectedTabItem as well as IsOpen leaves no tab selected, so the next
        /// OpenDefaultFileMenu starts again from the open tab.
        /// </summary>
        private void CloseDefaultFileMenu()
        {
            menuFile.IsOpen = false;
            menuFile.SelectedTabItem = null;
        }

        /// <summary>
        /// Passes null instead of a path, which is how it differs from OpenFile, where the caller's
        /// path is forwarded to the same command.
        /// </summary>
        private void OpenOtherFile()
        {
            var app = Application as HysysApplication.HysysApplication;
            app.FileOpenCommand.Execute(null);
        }
        public void OpenFile(string pathName)
        {
            var app = Application as HysysApplication.HysysApplication;
            app.FileOpenCommand.Execute(pathName);
        }

        private void NewFile()
        {
            var app = Application as HysysApplication.HysysApplication;
            app.FileNewCommand.Execute("");
        }

        #region Conceptual Design Buider

        /// <summary>
        /// Does nothing while no session interface exists; otherwise the session is asked to
        /// refresh its registered types.
        /// </summary>
        private void updateExtensions()
        {
            if (IAppSsn != null)
                IAppSsn.SendMsgToSession("UpdateRegisteredTypes");
        }

        #endregion

        #region Double Click on Navigator Button

        /// <summary>
        /// Returns without change when there is no active document; otherwise, if the document is
        /// not in simulation mode, the navigator view keyed as the simulation group is selected.
        /// </summary>
        private void returnSimulation()
        {
            var doc = (Application as HysysApplication.HysysApplication).ActiveDocument;
            if (doc == null)
                return;
            if (doc.ActiveMode != ProblemModes.Simulation)
            {
                NavigatorBar.NavigatorViews.FirstOrDefault(view => view.Key == NavigationGroupKeys.SimulationGroup).IsSelected = true;
            }
        }

        #endregion

        #region Flowsheet Button

        public void RefreshModelPalette()
        {
        }

        /// <summary>
        /// A current-flowsheet handle of zero means there is nothing to show; otherwise the
        /// flowsheet's Name variable titles the screen, e.g. a name of Main gives the title
        /// "Flowsheet Main".
        /// </summary>
        public void ShowFlowsheet()
        {
            long currentFlow = IAppSsn.CurrentFlowsheetObject();
            if (currentFlow != 0)
            {
                var flowsht = new HysysTextVariable(Container, currentFlow, "Name");
                // The as cast yields null when the value is not a string, and concatenating null
                // gives the bare title "Flowsheet ".
                var flowShtName = flowsht.Value as String;
                ShowFlowsheetScreen("Flowsheet " + flowShtName);
            }
        }
        #endregion

        #region ALA Market Place Button

        private bool CanExecuteALAMarketCommand(object arg)
        {
            return true;
        }
        #endregion

        #region Support Page

        /// <summary>
        /// Gets the ShowSupportCenter command.
        /// </summary>
        /// <value>The show ALA support center.</value>
        public System.Windows.Input.ICommand ShowSupportCenterCommand
        {
            get
            {
                // The command is built on the first read and cached, so every binding to this
                // property shares one instance; later reads return it unchanged.
                if (_showSupportCenterCommand == null)
                    _showSupportCenterCommand = new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand<object>(obj => OpenUriWithDefaultBrowser("https://support.example"));
                return _showSupportCenterCommand;
            }
        }

        /// <summary>
        /// Gets the ShowRensaVexPage command.
        /// </summary>
        /// <value>The show RensaVex page command.</value>
        public System.Windows.Input.ICommand ShowRensaVexPageCommand
        {
            get
            {
                // Unlike the other support links, this one goes through OpenUri, so the page opens
                // in a browser screen inside the shell rather than in the system browser.
                if (_showRensaVexPageCommand == null)
                    _showRensaVexPageCommand = new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand<object>(obj => OpenUri("https://support.example/product"));
                return _showRensaVexPageCommand;
            }
        }

        /// <summary>
        /// Gets the ShowLiveChatPageCommand command.
        /// </summary>
        /// <value>The show live chat page command.</value>
        public System.Windows.Input.ICommand ShowLiveChatPageCommand
        {
            get
            {
                if (_showLiveChatPageCommand == null)
                    _showLiveChatPageCommand = new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand<object>(obj => OpenUriWithDefaultBrowser("https://support.example/contact"));
                return _showLiveChatPageCommand;
            }
        }

        /// <summary>
        /// Gets the ShowSendToSupport command.
        /// </summary>
        /// <value>The show send to support.</value>
        public System.Windows.Input.ICommand ShowSendToSupportCommand
        {
            get
            {
                if (_showSendToSupportCommand == null)
                    _showSendToSupportCommand = new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand<object>(obj => OpenUriWithDefaultBrowser("https://support.example/new-issue"));
                return _showSendToSupportCommand;
            }
        }

        /// <summary>
        /// Gets the ShowTrainingPage command.
        /// </summary>
        /// <value>The show ALA training page.</value>
        public System.Windows.Input.ICommand ShowTrainingPageCommand
        {
            get
            {
                if (_showTrainingPageCommand == null)
                    _showTrainingPageCommand = new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand<object>(
                        obj =>
                        {
                            // The training component is created as a COM class looked up by its
                            // CLSID and given the application's internal name and external
                            // version.
                            try
                            {
                                var t = System.Type.GetTypeFromCLSID(new Guid("09FD198B-5244-445C-AEF3-D204D0DC0E9B"));
                                var trainingApp = (BelneLia.AESTraining.AESTrainingDoc.AESTrainingDoc)System.Activator.CreateInstance(t);
                                trainingApp.OpenTraining(SystemEnvironment.ApplicationInternalName, SystemEnvironment.ExternalVersionString);
                            }
                            catch (Exception ex)
                            {
                                // Any failure, such as an unregistered class or a failed cast, is
                                // logged through ExceptionHelper and does not leave the command.
                                ExceptionHelper.Log(ex, UnityContainer, SystemEnvironment.ApplicationName, "HysysShellWindow.ShowTrainingPageCommand", true);
                            }
                        }
                    );
                return _showTrainingPageCommand;
            }
        }

        /// <summary>
        /// Publishes a ShowScreenEvent keyed to the browser screen factory, and subscribers to that
        /// event build the screen. The Uri constructor throws on a malformed or relative string
        /// before anything is published.
        /// </summary>
        public void OpenUri(string uri)
        {
            UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowScreenEvent>().Publish(
                        new ShowScreenEventArgs
                        {
                            ScreenFactoryKey = HysysShell.Infrastructure.ScreenFactoryKeys.BrowserScreenFactory,
                            ScreenSubject = new BrowserScreenSubject { Uri = new Uri(uri) }
                        });
        }

        /// <summary>
        /// Opens the URI.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="title">The title.</param>
        private void OpenUri(string uri, string title)
        {
            // Same flow as the single-argument overload, plus a title carried in the screen
            // subject.
            UnityContainer.Resolve<IEventAggregator>().GetEvent<ShowScreenEvent>().Publish(
                        new ShowScreenEventArgs
                        {
                            ScreenFactoryKey = HysysShell.Infrastructure.ScreenFactoryKeys.BrowserScreenFactory,
                            ScreenSubject = new BrowserScreenSubject { Title = title, Uri = new Uri(uri) }
                        });
        }

        /// <summary>
        /// Opens the URI with default browser.
        /// </summary>
        /// <param name="url">The URL.</param>
        public void OpenUriWithDefaultBrowser(string url)
        {
            // With UseShellExecute set, the operating system opens the address with its registered
            // handler. A failure is logged as a medium-priority exception and the user sees a
            // localized message instead of an unhandled error.
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                SystemEnvironment.Logger.Log(ex.Message, Microsoft.Practices.Composite.Logging.Category.Exception, Microsoft.Practices.Composite.Logging.Priority.Medium);
                System.Windows.MessageBox.Show(BelneLia.RensaVex.Localization.HysysShellRes.FailedToStartBrowser, SystemEnvironment.ApplicationName);
            }
        }
        #endregion

        #region Troubleshooting
        public System.Windows.Input.ICommand TroubleShootingCommand
        {
            get
            {
                // No can-execute delegate is given, so the command is always enabled.
                if (_troubleShootingCommand == null)
                    _troubleShootingCommand = new Microsoft.Practices.Composite.Presentation.Commands.DelegateCommand<object>(this.ExecuteTroubleShooting);
                return _troubleShootingCommand;
            }
        }

        private void ExecuteTroubleShooting(object arg)
        {
            // Shows the compiled help topic with this id through ShowCHMHelpById.
            ShowCHMHelpById(1219);
        }
        #endregion
    }
}
