/*
 * Keeps the unit set chosen in the shell in step with an integer setting held by the simulation
 * session, and supplies the ribbon launcher commands that open managers, views and forms.
 * UnitsSetsSelection reads the session value and maps it to an entry of _unitsSets, while
 * comboUnitSet_Update writes the user's combo choice back; both publish SelectedUnitsChangedEvent
 * so other listeners learn of the change. Most launchers return early unless
 * IsSimulationEnvironment holds, then send a text message to the session through IAppSsn or open a
 * form with ShowODFForm. UpdateTempInfoStatus uses the active document's file type to decide which
 * of the two template buttons is visible.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using HysysShell.Infrastructure;
using Infragistics.Windows.Editors;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Unity;
using BelneLia.RensaVex.Localization;
using System.Windows;
using HysysApplication = BelneLia.RensaVex.Modules.HysysApplication;

namespace HysysShell
{
    public partial class HysysShellWindow
    {
        #region Unit Sets

        /// <summary>
        /// Reading this property has a side effect: when the session's value maps to an option
        /// other than the cached one, the cache is updated and SelectedUnitsChangedEvent is
        /// published. Repeated reads with no change publish nothing.
        /// </summary>
        public string UnitsSetsSelection
        {
            get
            {
                // The session variable is bound lazily, on the first read after _unitsSets exists.
                // Until the session has started, the getter returns null and binding is retried on
                // the next read.
                if (_unitsSets != null && _unitsSetsSelection == null)
                {
                    if (!IAppSsn.SessionStarted())
                        return null;
                    // The variable sits on the configuration manager object attached to the root
                    // viewable, and it is addressed through that object's handle.
                    var rootViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    var hysysViewableConfigmgr = rootViewable.GetAttachedObject("ConfigMgr.100", false);
                    _unitsSetsSelection = new HysysIntegerVariable(UnityContainer, hysysViewableConfigmgr.ViewableHandle(), "Enum.102");
                }

                if (_unitsSetsSelection == null)
                    return null;

                // A missing or non-integer value becomes -1, which the range check below turns
                // into a null result.
                var idx = ((_unitsSetsSelection.Value) as Int32? ?? -1);
                // A raw value found in OptionValues is replaced by its position; otherwise the raw
                // value is used directly as an index. For example, with OptionValues [3, 7, 9], a
                // value of 7 gives index 1, while a value of 1 is not listed and also stays index
                // 1.
                if (_unitsSets.OptionValues.Contains(idx))
                    idx = _unitsSets.OptionValues.IndexOf(idx);
                // An index outside Options, e.g. 5 when there are three options, gives null rather
                // than an exception.
                if (idx < 0 || idx >= _unitsSets.Options.Count)
                    return null;

                // Only a real change updates the cache and raises the event, so listeners are not
                // told again about the same unit set.
                if (_curSelectedUnit != _unitsSets.Options[idx])
                {
                    var oldUnit = _curSelectedUnit;
                    _curSelectedUnit = _unitsSets.Options[idx];
                    UnityContainer.Resolve<IEventAggregator>().GetEvent<SelectedUnitsChangedEvent>().Publish(new SelectedUnitsChangedEventArgs(oldUnit, _curSelectedUnit));
                }
                return _curSelectedUnit;
            }
        }

        /// <summary>
        /// Key-up and drop-down close both go through the same update, so a choice made with the
        /// keyboard or with the mouse reaches the session the same way.
        /// </summary>
        private void comboUnitSet_KeyUp(object sender, KeyEventArgs e)
        {
            comboUnitSet_Update();
        }

        private void comboUnitSet_DropDownClosed(object sender, RoutedEventArgs e)
        {
            comboUnitSet_Update();
        }

        /// <summary>
        /// This is the inverse of the UnitsSetsSelection mapping: the combo's index selects the
        /// option and the value that is stored. With OptionValues [3, 7, 9], picking index 2 writes
        /// 9 to the session.
        /// </summary>
        private void comboUnitSet_Update()
        {
            if (comboUnitSet == null)
                return;

            var selItemIdx = comboUnitSet.SelectedIndex;
            // No selection (-1), or an index past the end of Options, leaves the session and the
            // cache untouched and publishes nothing.
            if (selItemIdx != -1 && _unitsSets.Options.Count > selItemIdx)
            {
                var selUnit = _unitsSets.Options[selItemIdx];
                var oldUnit = _curSelectedUnit;
                // The cache is updated only when the session variable is bound; the event below is
                // still published either way, with the previously cached unit as the old value.
                if (_unitsSetsSelection != null)
                {
                    _unitsSetsSelection.Value = _unitsSets.OptionValues[selItemIdx];
                    _curSelectedUnit = selUnit;
                }

                UnityContainer.Resolve<IEventAggregator>().GetEvent<SelectedUnitsChangedEvent>().Publish(new SelectedUnitsChangedEventArgs(oldUnit, selUnit));
            }
        }

        #endregion

        #region Launcher commands, properties and events

        /// <summary>
        /// The command properties in this region create their DelegateCommand on first read and
        /// cache it in a backing field, so bindings share one instance. Those given a second
        /// delegate are enabled only while that delegate returns true.
        /// </summary>
        public ICommand UnitSetShortcut
        {
            get
            {
                if (_UnitSetShortcut == null)
                    _UnitSetShortcut = new DelegateCommand<object>(ExecuteLaunchUnitSet);
                return _UnitSetShortcut;
            }
        }

        /// <summary>
        /// Outside the simulation environment the command does nothing; inside it, the preferences
        /// handler opens the named unit-set view.
        /// </summary>
        private void ExecuteLaunchUnitSet(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            Preferences_Executed("NewUnitSetView");
        }

        public ICommand ShowProcessUtilityManager
        {
            get
            {
                if (_showProcessUtilityManager == null)
                    _showProcessUtilityManager = new DelegateCommand<object>(ExecuteShowProcessUtilityManager);
                return _showProcessUtilityManager;
            }
        }
        /// <summary>
        /// Opens a form through ShowODFForm, addressed by its variable path, with the localized
        /// title stripped of underscores and no third argument.
        /// </summary>
        private void ExecuteShowProcessUtilityManager(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            ShowODFForm("Top.appModel.Variables.Process Utility Manager", BelneLia.RensaVex.Localization.Properties.Resources.ProcessUtilitiesManager.Replace("_", ""), null);
        }

        public ICommand ShowAdjustManager
        {
            get
            {
                if (_showAdjustManager == null)
                    _showAdjustManager = new DelegateCommand<object>(ExecuteShowAdjustManager);
                return _showAdjustManager;
            }
        }
        /// <summary>
        /// Opens the adjust manager by sending its message to the session document; the call does
        /// not wait for a result.
        /// </summary>
        private void ExecuteShowAdjustManager(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0:SimAdjMan");
        }

        public ICommand ShowCaseUserVaraibles
        {
            get
            {
                if (_showCaseUserVaraibles == null)
                    _showCaseUserVaraibles = new DelegateCommand<object>(ExecuteShowCaseUserVaraibles);
                return _showCaseUserVaraibles;
            }
        }
        /// <summary>
        /// Unlike the other ShowODFForm launchers here, this one passes a third argument,
        /// "SimcaseUserVars", along with the path and title.
        /// </summary>
        private void ExecuteShowCaseUserVaraibles(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            ShowODFForm("Top.appModel.Variables.Case User Variables Manager", BelneLia.RensaVex.Localization.Properties.Resources.CaseUserVariables.Replace("_", ""), "SimcaseUserVars");
        }

        public ICommand ShowFlowShtUserVaraibles
        {
            get
            {
                if (_showFlowShtUserVaraibles == null)
                    _showFlowShtUserVaraibles = new DelegateCommand<object>(ExecuteShowFlowShtUserVaraibles);
                return _showFlowShtUserVaraibles;
            }
        }
        /// <summary>
        /// The message targets a flowsheet object inside the session document instead of the
        /// document itself.
        /// </summary>
        private void ExecuteShowFlowShtUserVaraibles(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0/Flowsht.301:View FlowsheetUserVars");
        }

        public ICommand ImportCaseUserVaraibles
        {
            get
            {
                if (_importCaseUserVaraibles == null)
                    _importCaseUserVaraibles = new DelegateCommand<object>(ExecuteImportCaseUserVaraibles);
                return _importCaseUserVaraibles;
            }
        }
        private void ExecuteImportCaseUserVaraibles(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0/UserVarManager.300:ExportUserVariables");
        }
        
        public ICommand ShowCalculationLevels
        {
            get
            {
                if (_showCalculationLevels == null)
                    _showCalculationLevels = new DelegateCommand<object>(ExecuteShowCalculationLevels);
                return _showCalculationLevels;
            }
        }

        /// <summary>
        /// Like most launchers, it is ignored outside the simulation environment and otherwise
        /// sends a fixed view message to the session.
        /// </summary>
        private void ExecuteShowCalculationLevels(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0:View CalcLevelsView");
        }

        public ICommand ShowAssayProperties
        {
            get
            {
                // Enablement comes from AllowedInSRUCase, which queries the session each time the
                // command system asks CanExecute.
                if (_showAssayProperties == null)
                    _showAssayProperties = new DelegateCommand<object>(ExecuteShowAssayProperties, AllowedInSRUCase);
                return _showAssayProperties;
            }
        }

        public ICommand ShowDefaultFluidPackage
        {
            get
            {
                if (_showDefaultFluidPackage == null)
                    _showDefaultFluidPackage = new DelegateCommand<object>(ExecuteShowDefaultFluidPackage);
                return _showDefaultFluidPackage;
            }
        }

        /// <summary>
        /// Reads a session setting and unboxes it as an int: zero disables the assay command, and
        /// any other value enables it.
        /// </summary>
        private bool AllowedInSRUCase(object arg)
        {
            var isSRUProc = IAppSsn.GetSpecValueFromSession("Document.0/FluidPkgMgr.300/UIFluidPkgManager.300:Enum.600");
            if ((int)isSRUProc == 0)
                return false;
            else
                return true; 
        }

        public bool AllowedInSRU
        {
            get { return _allowedInSRU; }
            private set { _allowedInSRU = value; }
        }

        private void ExecuteShowAssayProperties(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0:View AssayPropertiesView");
        }  

        private void ExecuteShowDefaultFluidPackage(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0:View DefaultFluidPackageView");
        }  
        
        public ICommand ShowCorrelationManager
        {
            get
            {
                if (_showCorrelationManager == null)
                    _showCorrelationManager = new DelegateCommand<object>(ExecuteShowCorrelationManager);
                return _showCorrelationManager;
            }
        }
        /// <summary>
        /// Same form-opening pattern as the process utility manager, with its own path and
        /// localized title.
        /// </summary>
        private void ExecuteShowCorrelationManager(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            ShowODFForm("Top.appModel.Variables.Correlation Manager", BelneLia.RensaVex.Localization.Properties.Resources.CorrelationManager.Replace("_", ""), null);
        }

        public ICommand DisplayFluidPkgAssociation
        {
            get
            {
                if (_displayFluidPkgAssociation == null)
                    _displayFluidPkgAssociation = new DelegateCommand<object>(ExecuteFluidPkgAssociation);
                return _displayFluidPkgAssociation;
            }
        }

        /// <summary>
        /// The command parameter is itself the session message, so each binding supplies its own
        /// text, which is forwarded unchanged.
        /// </summary>
        private void ExecuteFluidPkgAssociation(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            // A parameter that is not a string, or is empty, is ignored and nothing is sent.
            var fplCommand = arg as string;
            if (string.IsNullOrEmpty(fplCommand))
                return;

            IAppSsn.SendMsgToSession(fplCommand);
        }

        public ICommand ShowCaseCollaboration
        {
            get
            {
                // The case-related launchers below share CanExecuteCaseRelatedCommand, so they are
                // disabled while no document is active.
                if (_showCaseCollaboration == null)
                    _showCaseCollaboration = new DelegateCommand<object>(ExecuteShowCaseCollaboration, CanExecuteCaseRelatedCommand);
                return _showCaseCollaboration;
            }
        }
        private void ExecuteShowCaseCollaboration(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            ShowODFForm("Top.appModel.Variables.Case Collaboration", BelneLia.RensaVex.Localization.Properties.Resources.CaseCollaboration.Replace("_", ""), null);
        }
        
        public ICommand ShowOnlineConnectivity
        {
            get
            {
                if (_showOnlineConnectivity == null)
                    _showOnlineConnectivity = new DelegateCommand<object>(ExecuteShowOnlineConnectivity, CanExecuteCaseRelatedCommand);
                return _showOnlineConnectivity;
            }
        }
        private void ExecuteShowOnlineConnectivity(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0/OnlineConnectivityManager.300:View");
        }
        
        public ICommand ShowManageACMLibraries
        {
            get
            {
                if (_showManageACMLibraries == null)
                    _showManageACMLibraries = new DelegateCommand<object>(ExecuteShowManageACMLibraries, CanExecuteCaseRelatedCommand);
                return _showManageACMLibraries;
            }
        }
        /// <summary>
        /// Starts an external library manager found through the registry rather than through the
        /// session.
        /// </summary>
        private void ExecuteShowManageACMLibraries(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            try
            {
                // Reads the default value of a key under HKEY_CLASSES_ROOT. If the key is missing,
                // OpenSubKey returns null and the chained call throws, which lands in the catch
                // below.
                object objACMMPath = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("BelneLia.Modeler.LibraryManager\\exe").GetValue("");
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = objACMMPath.ToString();
                p.Start();
            }
            catch
            {
                // Any failure, whether a missing key, a null value or a failed process start,
                // shows the same warning, formatted with the expected executable file name.
                var item = "AspenCustomModelManager.exe";
                System.Windows.MessageBox.Show(string.Format(HysysShellRes.AspenCustomModelManager, item), "RensaVex", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
            }
        }

        public ICommand ShowCaseNotes
        {
            get
            {
                if (_showCaseNotes == null)
                    _showCaseNotes = new DelegateCommand<object>(ExecuteShowCaseNotes, CanExecuteCaseRelatedCommand);
                return _showCaseNotes;
            }
        }

        private void ExecuteShowCaseNotes(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0:View CaseNotesView");
        }

        public ICommand CaseNameAndTagProperties
        {
            get
            {
                if (_CaseNameAndTagProperties == null)
                    _CaseNameAndTagProperties = new DelegateCommand<object>(ExecuteEditCaseNameAndTagProperties, CanExecuteCaseRelatedCommand);
                return _CaseNameAndTagProperties;
            }
        }
        private void ExecuteEditCaseNameAndTagProperties(object arg)
        {
            if (!IsSimulationEnvironment())
                return;

            IAppSsn.SendMsgToSession("Document.0:View CaseNameAndTagProperties");
        }

        /// <summary>
        /// Enabled exactly while HasActiveDocument is true.
        /// </summary>
        private bool CanExecuteCaseRelatedCommand(object arg)
        {
            if(HasActiveDocument())
                return true;

            return false;
        }

        /// <summary>
        /// The setter only stores the value. Bound views learn of changes when UpdateTempInfoStatus
        /// raises PropertyChanged for this name.
        /// </summary>
        public Visibility ConvertTplBtnVisible
        {
            get
            {
                return _convertTplBtnVisible;
            }
            set
            {
                _convertTplBtnVisible = value;
            }
        }

        public Visibility TplPropBtnVisible
        {
            get
            {
                return _tplPropBtnVisible;
            }
            set
            {
                _tplPropBtnVisible = value;
            }
        }

        /// <summary>
        /// Three outcomes are possible: with no active document both buttons are collapsed; with a
        /// document of any of the eight listed template file types, only the template-properties
        /// button shows; with any other document, only the convert button shows.
        /// </summary>
        public void UpdateTempInfoStatus()
        {
            
            // Application is assumed here to be the HysysApplication type; its active document is
            // downcast to HysysDocument to read the file type.
            var fileMenu = Application as HysysApplication.HysysApplication;
            if (fileMenu.ActiveDocument != null)
            {
                var doc = fileMenu.ActiveDocument as HysysApplication.HysysDocument;

                if (doc.FileOpenType == HysDocFileType.HYSYS_TEMPLATE ||
                    doc.FileOpenType == HysDocFileType.HYSYS_TEMPLATE_LIGHT ||
                    doc.FileOpenType == HysDocFileType.HYSYS_TEMP_BINARY ||
                    doc.FileOpenType == HysDocFileType.HYSYS_TEMP_BINARY_LIGHT ||
                    doc.FileOpenType == HysDocFileType.PLEASE_NO_DEVIATE_TPL || 
                    doc.FileOpenType == HysDocFileType.PLEASE_NO_DEVIATE_TPL_LIGHT ||
                    doc.FileOpenType == HysDocFileType.PLEASE_NO_DEVIATE_TPL_BINARY_LIGHT||
                    doc.FileOpenType == HysDocFileType.PLEASE_NO_DEVIATE_TPL_BINARY)
                {
                    _convertTplBtnVisible = Visibility.Collapsed;
                    _tplPropBtnVisible = Visibility.Visible;
                }
                else
                {
                    _convertTplBtnVisible = Visibility.Visible;
                    _tplPropBtnVisible = Visibility.Collapsed;
                }
            }
            else
            {
                _convertTplBtnVisible = Visibility.Collapsed;
                _tplPropBtnVisible = Visibility.Collapsed;
            }
            // The strings must match the property names exactly, or bound buttons keep their old
            // visibility.
            OnPropertyChanged("ConvertTplBtnVisible");
            OnPropertyChanged("TplPropBtnVisible");
            
        }

        public ICommand ShowTemplateProp
        {
            get
            {
                if (_showTemplateProp == null)
                    _showTemplateProp = new DelegateCommand<object>(ExecuteShowTemplateProp);
                return _showTemplateProp;
            }
        }
        /// <summary>
        /// Opens template properties through the session; it is ignored outside the simulation
        /// environment.
        /// </summary>
        private void ExecuteShowTemplateProp(object arg)
        {
            if (!IsSimulationEnvironment())
                return;
            IAppSsn.SendMsgToSession("Document.0:View TemplatePropertiesView");
        }

        public ICommand ConvertToTemplate
        {
            get
            {
                if (_convertToTemplate == null)
                    _convertToTemplate = new DelegateCommand<object>(ExecuteConvertToTemplate);
                return _convertToTemplate;
            }
        }
        /// <summary>
        /// Gated only on an active document, not on the simulation environment, before the session
        /// is asked for template information.
        /// </summary>
        private void ExecuteConvertToTemplate(object arg)
        {
            if (!HasActiveDocument())
                return;
            IAppSsn.SendMsgToSession("Document.0:TemplateInfo");
        }


        /// <summary>
        /// Shows the compiled help topic with id 1216.
        /// </summary>
        public ICommand ShowWhatsNewCommand
        {
            get
            {
                if (_ShowWhatsNewCommand == null)
                    _ShowWhatsNewCommand = new DelegateCommand<object>(ExecuteShowWhatsNew);
                return _ShowWhatsNewCommand;
            }
        }

        private void ExecuteShowWhatsNew(object arg)
        {
            ShowCHMHelpById(1216);
        }
        
        /// <summary>
        /// Shows the compiled help topic with id 1218.
        /// </summary>
        public ICommand ShowRibbonMappingCommand
        {
            get
            {
                if (_ShowRibbonMappingCommand == null)
                    _ShowRibbonMappingCommand = new DelegateCommand<object>(ExecuteShowRibbonMapping);
                return _ShowRibbonMappingCommand;
            }
        }

        private void ExecuteShowRibbonMapping(object arg)
        {
            ShowCHMHelpById(1218);
        }
        
        public ICommand ShowExamplesCommand
        {
            get
            {
                if (_ShowExamplesCommand == null)
                    _ShowExamplesCommand = new DelegateCommand<object>(ExecuteShowExamples, CanExecuteShowExamplesCommand);
                return _ShowExamplesCommand;
            }
        }

        /// <summary>
        /// Mirrors the availability of the application's FileOpenCommand, and is false when
        /// Application is not the HysysApplication type.
        /// </summary>
        private bool CanExecuteShowExamplesCommand(object arg)
        {
            var app = Application as HysysApplication.HysysApplication;

            return app != null && app.FileOpenCommand.CanExecute(null);
        }

        /// <summary>
        /// The example folder path comes from the session as text, and nothing happens when that
        /// folder does not exist; Directory.Exists also returns false for a null or empty path.
        /// </summary>
        private void ExecuteShowExamples(object arg)
        {
            string examplePath = IAppSsn.GetSpecTextValueFromSession(":ExampleCasesFilePath.200");
            if (System.IO.Directory.Exists(examplePath))
            {
                var app = Application as HysysApplication.HysysApplication;
                // The folder is wrapped in an InitializePath object instead of being passed as the
                // bare string that OpenFile sends.
                app.FileOpenCommand.Execute(new HysysApplication.HysysApplication.InitializePath() { Path = examplePath });
            }
        }

        public ICommand ShowCDUCommand
        {
            get
            {
                if (_ShowCDUCommand == null)
                    _ShowCDUCommand = new DelegateCommand<object>(ExecuteShowCDU, CanExecuteShowCDUCommand);
                return _ShowCDUCommand;
            }
        }

        /// <summary>
        /// The command is enabled only when the shell is hosting the HysysApplication type.
        /// </summary>
        private bool CanExecuteShowCDUCommand(object arg)
        {
            if (this.Application is HysysApplication.HysysApplication)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Without a session interface the command silently does nothing.
        /// </summary>
        private void ExecuteShowCDU(object arg)
        {
            if (IAppSsn != null)
                IAppSsn.SendMsgToSession("ActivateConceptualDesignBuiler");
        }

        #endregion
    }

}
