/*
 * Connects the shell window's ribbon and tool commands to the running case session, and opens
 * screens, dialogs and energy analysis work from them. Most executors take a command string from
 * the binding and pass it to IAppSsn.SendMsgToSession, doing nothing for a null or empty argument.
 * The embedded AI commands depend on a feature toggle, session flags and an install check on files
 * and registry keys. File drag-and-drop goes to the application's open command, and modal dialogs
 * are shown on the window's dispatcher. The energy analysis project commands build a new command
 * on each get and decide availability from the factory's project count and the selected tree node
 * key, so raising their property names makes bindings pick up fresh state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Infragistics.Windows.Ribbon;
using Infragistics.Windows.Controls;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.UnityExtensions;
using Microsoft.Practices.Composite.Presentation.Commands;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using IDialogManager = BelneLia.RensaVex.Infrastructure.IDialogManager;
using HysysShell.Infrastructure;
using System.Windows.Threading;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using System.IO;
using BelneLia.HtmlHelp.HelpIntegration;
using System.Collections.ObjectModel;
using System.Reflection;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.HysysApplication;
using System.ComponentModel;
using Belnelia.EnergyAnalysis.UserInterface;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.AspenPlus.AddInContracts;
using Microsoft.Win32;
using System.Threading;
using Belnelia.EnergyAnalysis.ClassLibrary;
using Belnelia.EnergyAnalysis.Integration;
using System.Collections;
using System.Windows.Threading;
using RensaVexUnmanagedWrapper;
using System.Windows.Shell;

namespace HysysShell
{
    /// <summary>
	/// Interaction logic for HysysShellWindow.xaml
	/// </summary>
	public partial class HysysShellWindow : CommonShellWindow, IDialogManager
	{
        #region Routines

        /// <summary>
        /// Show a Hysys ODF form in an opened ODF Content
        /// </summary>
        /// <param name="header"></param>
        /// <param name="subject"></param>
        /// <param name="newtab"></param>
        public void ShowODFForm(string header, HysysFormScreenSubject subject, bool newtab = true, ShowScreenReuseOptions?reuse = null)
        {
            // Looks for an open screen whose subject has exactly the type HysysFormScreenSubject
            // (GetType equality, so a derived subject type would not match) and whose Key equals
            // the requested one; the first match is taken.
            ScreenContentControl existingScreenContainer = SelectScreens(screen =>
            {
                if (screen.ScreenSubject != null &&
                    screen.ScreenSubject.GetType() == typeof(HysysFormScreenSubject))
                {
                    HysysFormScreenSubject sbj = screen.ScreenSubject as HysysFormScreenSubject;
                    if (sbj.Key == subject.Key)
                        return true;
                }
                return false;
            }).FirstOrDefault();
            // An already open form is only brought to the front, so the newtab and reuse arguments
            // have no effect in that case.
            if (existingScreenContainer != null)
            {
                ActivateScreen(existingScreenContainer);
            }
            else
            {
                // When the active document is already a form host, the new form goes into an empty
                // screen and the caller's newtab and reuse choices are ignored; otherwise they are
                // passed through unchanged.
                if (this.ActiveDocumentScreen is HysysFormContentHost)
                {
                    ShowScreen(new ShowScreenEventArgs() { ReuseExisting = BelneLia.Visualisation.CommonShell.ShowScreenReuseOptions.EmptyScreen, ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory, ScreenSubject = subject });
                }
                else
                {
                    ShowScreen(new ShowScreenEventArgs() { ReuseExisting = reuse, CreateNewTab = newtab, ScreenFactoryKey = ScreenFactoryKeys.HysysFormContentFactory, ScreenSubject = subject });
                }
            }
        }
        #endregion

        #region mergins two versions
        /// <summary>
        /// Built once and kept in its backing field, so every binding shares the same command
        /// instance and the same can-execute delegate.
        /// </summary>
        public System.Windows.Input.ICommand UpdateCompsCommand
        {
            get
            {
                if (_updateCompsCommand == null)
                {
                    _updateCompsCommand = new DelegateCommand<object>(ExecuteUpdateCompsCommand, CanExecuteCommandWithOilEnvir);
                }
                return _updateCompsCommand;
            }
        }
        /// <summary>
        /// The binding's command parameter is the session message itself; a non-string or empty
        /// parameter makes the command do nothing, and any other string is forwarded as is.
        /// </summary>
        private void ExecuteUpdateCompsCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.SendMsgToSession(cmd);
        }
        

        public System.Windows.Input.ICommand DisplayMethodsAssistantCommand
        {
            get
            {
                if (_displayMethodsAssistantCommand == null)
                {
                    _displayMethodsAssistantCommand = new DelegateCommand<object>(ExecuteDisplayMethodsAssistantCommand);
                }
                return _displayMethodsAssistantCommand;
            }
        }
        /// <summary>
        /// Opens a help topic by its fixed numeric id; the command is created with no can-execute
        /// delegate, and the argument is not used.
        /// </summary>
        private void ExecuteDisplayMethodsAssistantCommand(object arg)
        {
            ShowCHMHelpById(5512336);
        }
        
        public System.Windows.Input.ICommand DisplayHypoMgrCommand
        {
            get
            {
                if (_displayHypoMgrCommand == null)
                {
                    _displayHypoMgrCommand = new DelegateCommand<object>(ExecuteDisplayHypoMgrCommand, CanExecuteCommandWithOilEnvir);
                }
                return _displayHypoMgrCommand;
            }
        }
        private void ExecuteDisplayHypoMgrCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.SendMsgToSession(cmd);
        }
        
        public System.Windows.Input.ICommand ConvertHypoCommand
        {
            get
            {
                if (_convertHypoCommand == null)
                {
                    _convertHypoCommand = new DelegateCommand<object>(ExecuteConvertHypoCommand, CanExecuteCommandWithOilEnvir);
                }
                return _convertHypoCommand;
            }
        }
        private void ExecuteConvertHypoCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.SendMsgToSession(cmd);
        }
        public System.Windows.Input.ICommand RemoveDuplicatesCommand
        {
            get
            {
                if (_removeDuplicatesCommand == null)
                {
                    _removeDuplicatesCommand = new DelegateCommand<object>(ExecuteRemoveDuplicatesCommand, CanExecuteCommandWithOilEnvir);
                }
                return _removeDuplicatesCommand;
            }
        }
        private void ExecuteRemoveDuplicatesCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.SendMsgToSession(cmd);
        }

        /// <summary>
        /// The can-execute check is FlareAnalysisIsEnabled, so the button's enabled state follows
        /// the unmanaged wrapper rather than the oil environment check used by the other tool
        /// commands.
        /// </summary>
        public System.Windows.Input.ICommand ShowFlareAnalysis
        {
            get
            {
                if (_showFlareAnalysis == null)
                {
                    _showFlareAnalysis = new DelegateCommand<object>(ExecuteFlareAnalysisCommand, FlareAnalysisIsEnabled);
                }
                return _showFlareAnalysis;
            }
        }
        private void ExecuteFlareAnalysisCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.SendMsgToSession(cmd);
        }

        /// <summary>
        /// Creates a new wrapper object each time the command is queried and returns its IsEnabled
        /// result; nothing is cached between queries.
        /// </summary>
        bool FlareAnalysisIsEnabled(object arg)
        {
            var help = new RensaVexUnmanagedWrapper.FlareAnalysisHelp();
            if (help == null)
            {
                return false;
            }
            return help.IsEnabled();
        }

        public System.Windows.Input.ICommand ShowDepressuring
        {
            get
            {
                if (_showDepressuring == null)
                {
                    _showDepressuring = new DelegateCommand<object>(ExecuteDepressuringCommand);
                }
                return _showDepressuring;
            }
        }
        /// <summary>
        /// Sends a fixed view message and ignores the command parameter, unlike the
        /// string-forwarding commands above.
        /// </summary>
        private void ExecuteDepressuringCommand(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/UtilViewManagerObject.501.5:ViewTabbed");
        }

        public System.Windows.Input.ICommand ShowEmissions
        {
            get
            {
                if (_showEmissions == null)
                {
                    _showEmissions = new DelegateCommand<object>(ExecuteEmissionsCommand);
                }
                return _showEmissions;
            }
        }
        /// <summary>
        /// Also sends a fixed message regardless of the parameter.
        /// </summary>
        private void ExecuteEmissionsCommand(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/EmissionsManager.300:View");
        }

        #endregion
        #region Embedded AI

        /// <summary>
        /// This property is bound to the visibility of the AI Ribbon
        /// At first use it checks the embedded AI feature toggle; if that fails, the "Document.0:Boolean.705" variable gives the visibility.
        /// </summary>
        public Visibility AIRibbonVisible
        {
            // _aiRibbonVisible holds the EMPTY sentinel until it is first computed, then keeps the
            // cached value; 1 means Visible and any other value means Collapsed.
            get
            {
                if (_aiRibbonVisible == HysysAppConstants.EMPTY)
                {
                    try
                    {
                        // The toggle lookup passes false as its fallback; if it throws, the catch
                        // block falls back to the session flag instead.
                        _aiRibbonVisible = ((BelneLia.FeatureToggle.FeatureToggle.Instance.IsEnabled("RensaVex-EmbeddedAI", false)) ? 1 : 0);
                    }
                    catch
                    {
                        // If the toggle throws and there is no session yet, the field stays EMPTY,
                        // so the next get tries again; the property reports Collapsed meanwhile.
                        if (IAppSsn != null)
                        {
                            _aiRibbonVisible = (int)IAppSsn.GetSpecValueFromSession("Document.0:Boolean.705");
                        }
                    }

                }
                return _aiRibbonVisible == 1 ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This command is invoked when AI training ribbon button is clicked
        /// </summary>
        public ICommand AITrainingCommand
        {
            get
            {
                if (_aiTrainingCommand == null)
                {
                    _aiTrainingCommand = new DelegateCommand<object>(ExecuteAITrainingCommand, CanExecuteAITrainingCommand);
                }
                return _aiTrainingCommand;
            }
        }

        /// <summary>
        /// This method is executed when AI training is clicked
        /// Here we check if AOL is installed on the user machine. If it is not installed, then we show the user a pop up message
        /// If AOL is installed then show the screen to the user
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteAITrainingCommand(object arg)
        {
            // The install check runs first; when it fails the user gets an error box and no
            // session flag is read.
            if(!HasAOLInstalled())
            {
                MessageBox.Show(HysysShellRes.EmbeddedAIErrorDesc, HysysShellRes.EmbeddedAIErrorTitle, MessageBoxButton.OK);
                return;
            }

            // Even with the component installed, the training screen event is published only when
            // the session flag equals 1; any other value makes the click do nothing visible.
            if((int)IAppSsn.GetSpecValueFromSession("Document.0:Boolean.707") == 1)
            {
                this.Container.Resolve<IEventAggregator>().GetEvent<AOLShowAITrainingScreenEvent>().Publish(new AOLShowAITrainingScreenEventArgs());
            }
        }

        /// <summary>
        /// Check if the variable "Document.0:Boolean.706" is true.
        /// If true that means AITraining can be executed based on the license - ExactTraining or Basic Training
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        private bool CanExecuteAITrainingCommand(object arg)
        {
            // The flag is read once and cached; while there is no session it stays EMPTY, the
            // method returns false, and the next query tries again.
            if (_canExecuteAITraining == HysysAppConstants.EMPTY && IAppSsn != null)
            {
                _canExecuteAITraining = (int)IAppSsn.GetSpecValueFromSession("Document.0:Boolean.706");
            }
            if (_canExecuteAITraining != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function checks if AOL is installed on the machine. If not then we display a information button
        /// to the user when he clicks on the AI Ribbon
        /// </summary>
        /// <returns></returns>
        private bool HasAOLInstalled()
        {

            // Only a positive result is cached, so a failed check is repeated on every call until
            // the files and registry entries are found.
            if (_hasAOLInstalled)
                return true;

            RegistryKey aspenPlatformKey = Registry.LocalMachine.OpenSubKey(@"Software\BelneLia\Setup");
            if (aspenPlatformKey == null)
            {
                return false;
            }

            string aspenCommonInstallRootPath;

            // An 8-byte IntPtr means a 64-bit process, which reads the 64-bit install root value;
            // a 32-bit process reads the other value name.
            if (IntPtr.Size == 8)
            {
                aspenCommonInstallRootPath = (string)aspenPlatformKey.GetValue("ASPENCOMMON64");
            }
            else
            {
                aspenCommonInstallRootPath = (string)aspenPlatformKey.GetValue("ASPENCOMMONDir");
            }

            List<string> aolFiles = new List<string>();
            aolFiles.Add(@"AOL\BelneLia.AspenOnLine.Modules.Configuration.dll");
            aolFiles.Add(@"AOL\BelneLia.AspenOnLine.AOLControls.dll");
            aolFiles.Add(@"AOL\AOLLocalization.dll");

            foreach (string file in aolFiles)
            {
                // Each file path is built as root + \Plugins\ + major.minor version + \ + relative
                // file, for example root\Plugins\<version>\AOL\AOLLocalization.dll; one missing
                // file makes the whole check fail.
                if (!System.IO.File.Exists(aspenCommonInstallRootPath + @"\Plugins\" + SystemEnvironment.MajorMinorVersionString + @"\" + file))
                {
                    return false;
                }
            }

            // The second registry check is lenient: a missing key or empty XeqDir passes, and only
            // a directory that exists in the registry but lacks the executable fails.
            string reg = @"SOFTWARE\BelneLia\Aspen OnLine\" + HysysApplication.InternalVersionString;
            var subKey = Registry.LocalMachine.OpenSubKey(reg, false);
            if (subKey != null)
            {
                string dir = (string) subKey.GetValue("XeqDir");
                if (!string.IsNullOrEmpty(dir))
                {
                    // XeqDir is joined directly to the file name, so the stored directory has to
                    // end with a path separator for this test to find the file.
                    if (!File.Exists(dir + "AspenOnLine.exe"))
                    {
                        return false;	
                    }
                }
            }

            // Set only after every check above passed.
            _hasAOLInstalled = true;
            return true;
        }

        #endregion Embedded AI

        /// <summary>
        /// Display a Form of Registering Extension Application
        /// </summary>
        public System.Windows.Input.ICommand RegisterExtensionCommand
        {
            get
            {
                if (_regExtensionCommand == null)
                {
                    _regExtensionCommand = new DelegateCommand<object>(ExecuteExtensionCommand);
                }
                return _regExtensionCommand;
            }
        }

        /// <summary>
        /// Same string-forwarding pattern as the tool commands; this command has no can-execute
        /// delegate.
        /// </summary>
        private void ExecuteExtensionCommand(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.SendMsgToSession(cmd);
        }

        /// <summary>
        /// Display the PVT Environment
        /// </summary>
		public System.Windows.Input.ICommand DisplayPVTEnvironment
        {
            get
            {
                if (_displayPVTEnvironment == null)
                {
                    _displayPVTEnvironment = new DelegateCommand<object>(ExecuteDisplayPVTEnvironment, CanExecuteCommandWithOilEnvir);
                }
                return _displayPVTEnvironment;
            }
        }

        /// <summary>
        /// Sends the parameter message first and then the PVT view message, both between
        /// ToWPFActivate and ToWPFReady so the session handles them as one activation.
        /// </summary>
        private void ExecuteDisplayPVTEnvironment(object arg)
        {
            string cmd = arg as string;
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }
            IAppSsn.ToWPFActivate();
            IAppSsn.SendMsgToSession(cmd);
            IAppSsn.SendMsgToSession("Document.0:PVTView");
            IAppSsn.ToWPFReady();
        }

		#region Drag and Drop

        /// <summary>
        /// Accepts only drops that carry FileNameW data and uses only the first file name; further
        /// names are ignored.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs dea)
        {
            try
            {
                if (dea.Data.GetDataPresent("FileNameW"))
                {
                    // While a modal dialog is open, the drop is refused and the error box is owned
                    // by the dialog on top of the stack, so it shows above that dialog.
                    if (_activeModalDilaog.Count > 0)
                    {
                        ModalHolder holder = _activeModalDilaog.Peek();
                        MessageBox.Show(holder.Window, BelneLia.RensaVex.Localization.Properties.Resources.DropErrorMsg, BelneLia.RensaVex.Localization.Properties.Resources.DropErrorCap);
                        return;
                    }
                    string[] fileNames = dea.Data.GetData("FileNameW") as string[];
                    string fileName = null;
                    if (fileNames != null && fileNames.Count() > 0)
                    {
                        fileName = fileNames[0];
                    }
                    if (!string.IsNullOrEmpty(fileName) && ((HysysApplication)Application).FileOpenCommand.CanExecute(fileName))
                    {
                        ((HysysApplication)Application).FileOpenCommand.Execute(fileName);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Cleared after every drop, whether it opened a file, was refused or threw, so the
            // next drag must pass the DragEnter check again.
            _dragSupported = false;
        }

        /// <summary>
        /// Only ever sets _dragSupported to true, when the first file maps to a known document type
        /// and the open command accepts it; resetting to false is left to OnDrop and OnDragLeave.
        /// </summary>
        private void OnDragEnter(object sender, DragEventArgs dea)
        {
            try
            {
                if (dea.Data.GetDataPresent("FileNameW"))
                {
                    string[] fileNames = dea.Data.GetData("FileNameW") as string[];
                    string fileName = null;
                    if (fileNames != null && fileNames.Count() > 0)
                    {
                        fileName = fileNames[0];
                    }
                    if (!string.IsNullOrEmpty(fileName) && HysHelperDocumentType.DocTypeFromFileName(fileName) != HysDocFileType.HysDocFileTypeNone &&
                            ((HysysApplication)Application).FileOpenCommand.CanExecute(fileName))
                    {
                        _dragSupported = true;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// For an unsupported drag the effect is set to None, and a file drag is marked handled so
        /// the routed event goes no further; supported drags keep their default effects.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs dea)
        {
            if (_dragSupported == false)
            {
                dea.Effects = DragDropEffects.None;
                try
                {
                    if (dea.Data.GetDataPresent("FileNameW"))
                    {
                        dea.Handled = true;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Resets the flag so that a later drag that never fires DragEnter again is not taken as
        /// supported.
        /// </summary>
        private void OnDragLeave(object sender, DragEventArgs dea)
        {
            _dragSupported = false;
        }
        #endregion
        
        /// <summary>
        /// A nop command
        /// </summary>
        public System.Windows.Input.ICommand NotImplemented
        {
            // Bound controls stay disabled because can-execute always returns false, and executing
            // does nothing.
            get
            {
                if (_notImplementedCommand == null)
                {
                    _notImplementedCommand = new DelegateCommand<object>(ExecuteNOpCommand, CanExecuteNOpCommand);
                }
                return _notImplementedCommand;
            }
        }
        private void ExecuteNOpCommand(object arg)
        {
        }
        private bool CanExecuteNOpCommand(object arg)
        {
            return false;
        }
        #region IDialogManager Members
        /// <summary>
        /// Calls from another thread are marshalled to the window's dispatcher with Invoke, which
        /// waits, so args.DialogResult is already set when the caller continues.
        /// </summary>
        private void OnDriveDialog(DriveDialogEventArgs args)
        {
            if (this.Dispatcher != System.Windows.Threading.Dispatcher.CurrentDispatcher)
            {
                Dispatcher.Invoke(new Action<DriveDialogEventArgs>(ShowDialog), args);
            }
            else
            {
                ShowDialog(args);
            }
        }
        /// <summary>
        /// A dialog is shown only when DialogType is set; a name alone returns early and leaves
        /// DialogResult untouched.
        /// </summary>
        public void ShowDialog(DriveDialogEventArgs args)
        {
            DisplayFormEventArgs form = new DisplayFormEventArgs();
            if (args.DialogType == null && args.DialogName == null)
            {
                return;
            }
            if (args.DialogType != null)
            {
                // Copies the title, preferred size, resize mode and every form parameter from the
                // request into the form description the modal form initializes from.
                form.FormType = args.DialogType;
                form.ShortName = args.DialogTitle;
                form.PreferredHeight = args.PreferredHeight;
                form.PreferredWidth = args.PreferredWidth;
                form.ResizeMode = args.ResizeMode;
                foreach (KeyValuePair<string, Object> item in args.FormParameters)
                {
                    form.Parameters.Add(item.Key, item.Value);
                }
            }
            else
            {
                return;
            }
			
            // If the resolved modal form rejects the document and form description, no dialog
            // appears and the caller's DialogResult is not assigned.
            HysysModalForm modal = UnityContainer.Resolve<HysysModalForm>();
            if (!modal.Initialize(args.Doc, form))
            {
                return;
            }
            // Owning the dialog by the shell's containing window keeps it above the shell while
            // ShowDialog blocks.
            modal.Owner = System.Windows.Window.GetWindow(this);
			modal.ShowDialog();
            args.DialogResult = modal.DialogResult;
        }

		
        #endregion
        #region Saving the ribbon customizations back to the user environment
        /// <summary>
        /// The base save runs first, then the application's quick access toolbar customization is
        /// copied into the environment settings and saved.
        /// </summary>
        protected override void SaveQATCustomization()
        {
            base.SaveQATCustomization();
            SystemEnvironment.RibbonQATCustomization = ((BelneLia.RensaVex.Modules.HysysApplication.HysysApplication)this.Application).RibbonQATCustomization;
            SystemEnvironment.ApplicationSettings.Save();
        }
        #endregion

        #region ODF Analysis events

        /// <summary>
        /// The begining of the event body
        ///  add project command's body
        /// </summary>
        public System.Windows.Input.ICommand EACAddProjectCommand
        {
            // Each get returns a new command instance, so raising this property's change
            // notification makes bindings fetch a command with its can-execute logic evaluated
            // again.
            get
            {
                return new DelegateCommand<object>((object arg) =>
                {
                    if (Container == null) { return; }

                    Container.Resolve<IEventAggregator>().GetEvent<UpdateTreeEvent>().Publish(new UpdateTreeEventArgs()
                    {
                        Action = OperationEnum.Add,
                        Category = FormCategory.Setup
                    });

                    // Adding a project can change whether projects can be compared, so the compare
                    // command's binding is refreshed.
                    this.OnPropertyChanged("EACCompareProjectCommand");


                }, (object arg) =>
                {
                    // Enabled only when energy analysis is installed, at least one project exists,
                    // ribbon info for "Project 1" exists and is not Invisible, and the engine is
                    // alive.
                    if (!IsEACInstalled()) return false;

                    if (EACFormFactory.ProjectCount >= 1)
                    {
                        EACFormFactory.EACTreeNodeRibbonInfo ribbonInfo = EACFormFactory.GetEACRibbonInfo("Project 1");
                        if (ribbonInfo != null && ribbonInfo.Status != EACFormFactory.EACTreeNodeRibbonStatus.Invisible &&
                            this.EnergyAnalysisInstance.IsEnginAlive)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                });
            }
        }

        /// <summary>
        /// The begining of the event body
        /// Remove Project command's body
        /// </summary>
        public System.Windows.Input.ICommand EACRemoveProjectCommand
        {
            get
            {
                return new DelegateCommand<object>((object arg) =>
                {
                    if (Container == null) { return; }
                    // Nothing is removed unless the user confirms.
                    if (!UITreeNodeHelper.ConfirmDeleteProject())
                    {
                        return;
                    }

                    // The remove request is published before selecting "Project 1.Setup", so the
                    // tree moves its selection to the first project's setup node after the
                    // removal.
                    Container.Resolve<IEventAggregator>().GetEvent<UpdateTreeEvent>().Publish(new UpdateTreeEventArgs()
                    {
                        Action = OperationEnum.Remove,
                        Category = FormCategory.Setup
                    });
                    UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdateTreeEvent>().Publish(new UpdateTreeEventArgs()
                    {
                        Action = OperationEnum.Select,
                        State = "Project 1" + ".Setup"
                    });
                    _refreshButtonVisible = System.Windows.Visibility.Visible;

                    // Raises change notifications for the visibility properties and the per-get
                    // command properties, so the ribbon rebinds to fresh commands whose
                    // availability reflects one fewer project.
                    OnPropertyChanged("AddSavingPotentialsButtonVisible");
                    OnPropertyChanged("RefreshButtonVisible");
                    OnPropertyChanged("ViewCopyIndepentlyCommand");

                    OnPropertyChanged("EACCompareProjectCommand");
                    OnPropertyChanged("EACAddProjectCommand");
                    OnPropertyChanged("AddScenarioCommand");
                    OnPropertyChanged("AddSavingPotentialsCommand");
                    OnPropertyChanged("ViewCopyIndepentlyCommand");
                    OnPropertyChanged("EACRemoveProjectCommand");
                    OnPropertyChanged("CompareScenariosCommand");
                }, (object arg) =>
                {
                    if (!IsEACInstalled()) return false;

                    // The selected node key is split on '.', for example "Project 2.Setup" gives
                    // "Project 2" and "Setup" and is allowed when more than one project exists,
                    // while "Project 1.Setup" or a bare "Project Comparison" disables removal.
                    string[] currentTreekey = _uiTreeNodekey.Split(new char[] { '.' });
                    if (currentTreekey.Length == 1)
                    {
                        if (currentTreekey[0] == "Project Comparison")
                        {
                            return false;
                        }
                    }
                    if (currentTreekey[0] == "Project 1")
                    {
                        return false;
                    }
                    return EACFormFactory.ProjectCount > 1;
                });
            }
        }

        /// <summary>
        /// The begining of the event body
        /// Compare Project command's body
        /// </summary>
        public System.Windows.Input.ICommand EACCompareProjectCommand
        {
            get
            {
                return new DelegateCommand<object>((object arg) =>
                {
                    if (Container == null) { return; }

                    Container.Resolve<IEventAggregator>().GetEvent<UpdateTreeEvent>().Publish(new UpdateTreeEventArgs()
                    {
                        Action = OperationEnum.Add,
                        Category = FormCategory.Compare
                    });

                }, (object arg) =>
                {
                    // Returns false without consulting the factory when energy analysis is not
                    // installed.
                    return this.IsEACInstalled() ? EACFormFactory.CanCompareProjects : false;
                });
            }
        }

        public System.Windows.Input.ICommand EACAddSetupCommand
        {
            get
            {
                // A new command is created on every get and stored in the field, replacing the
                // previous one.
                _addEACSetupCommand = new DelegateCommand<object>((object arg) =>
                {
                    if (Container == null) { return; }
                    Container.Resolve<IEventAggregator>().GetEvent<Belnelia.EnergyAnalysis.UserInterface.UpdateTreeEvent>().Publish(new UpdateTreeEventArgs()
                    {
                        Action = OperationEnum.Add,
                        Category = FormCategory.Layout
                    });
                }, (object arg1) =>
                {
                    if (!IsEACInstalled()) return false;
                    // Only the single-segment key "Project Comparison" disables adding a setup; a
                    // multi-segment key starting with it is still allowed.
                    string[] currentTreekey = _uiTreeNodekey.Split(new char[] { '.' });
                    if (currentTreekey.Length == 1)
                    {
                        if (currentTreekey[0] == "Project Comparison")
                        {
                            return false;
                        }
                    }
                    return true;
                });
                return _addEACSetupCommand;
            }
        }
        #endregion

		#region Energy Analysis
        /// <summary>
        /// Resolved from the container on first use and then cached; if the resolved object is not
        /// a StartEnergyAnalysis, the as cast yields null and resolution is tried again on the next
        /// get.
        /// </summary>
        private StartEnergyAnalysis EnergyAnalysisInstance
        {
            get
            {
                if (_energyAnalysis == null)
                {
                    _energyAnalysis = Container.Resolve<IEnergyAnalysis>() as StartEnergyAnalysis;
                }

                return _energyAnalysis;
            }
        }

        /// <summary>
        /// Runs the analysis for "Project 1": its constraints are prepared on the calling thread,
        /// copied into the shared instance, and the engine work is then started on a separate
        /// thread.
        /// </summary>
        public void RunEnergyAnalysis()
        {
            IEnergyAnalysisAgent dashboardManager = this.Container.Resolve<IEnergyAnalysisAgent>();

            string currentProjectKey = "Project 1";
            IList<string> processRange;
            double deltaT;
            Collection<Belnelia.EnergyAnalysis.ClassLibrary.BackDoorMessage> BackDoorMessages;
            PrepareEnergyAnalysisConstraints(currentProjectKey, out deltaT, out processRange, out BackDoorMessages);
            EnergyAnalysisInstance.GlobalDeltaMinTemperature = deltaT;
            // The instance's back-door message list is cleared before the new messages are added,
            // so messages from an earlier run are not carried over.
            EnergyAnalysisInstance.BackDoorMessage.Clear();
            foreach (Belnelia.EnergyAnalysis.ClassLibrary.BackDoorMessage m in BackDoorMessages)
            {
                EnergyAnalysisInstance.BackDoorMessage.Add(m);
            }
            // The thread body only passes its argument on to StartEACExcute.
            Thread thread = new Thread(new ParameterizedThreadStart((object arg) =>
            {
                StartEACExcute(arg);
            }));
            // The argument array is unpacked by StartEACExcute, which expects this order:
            // container, instance, process range, deltaT, project key, case file path.
            thread.Start(new object[] { this.Container, EnergyAnalysisInstance, processRange, deltaT, currentProjectKey, ((HysysApplication)Application).ActiveDocument.CaseFilePath });
            // The dashboard is shown right after the thread starts, without waiting for the
            // analysis to finish.
            dashboardManager.ShowDashboardResults();
        }
        #endregion
    }
}
