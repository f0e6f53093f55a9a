/*
 * Keeps the shell window in step with the active case and rebuilds the application (File) menu.
 * hysysApp_ActiveDocumentChanged refreshes the enabled state of every cached ribbon command, reads
 * per-document flags from the session, rebuilds the Cases submenu and queues SetupForActiveMode.
 * DocumentClosing works the other way: it raises ClosingCase, clears calibration flags, closes
 * document-bound screens, lets the dispatcher settle and then tears down the energy analysis
 * state. InitializingMenu and UpdateMenu switch the ribbon between its no-document and
 * active-document layouts. ApplicationMenu_Loaded recreates each File menu section from
 * HysysFileMenu, and Undo is routed to whichever form host sits in the active dock pane.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using BelneLia.AspenCxs.CxsViewModel;
using BelneLia.AspenCxs.ExportToExcel;
using BelneLia.RensaVex;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization.Properties;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.ColumnAnalysis.UserInterfaces;
using BelneLia.CommonShell.Controls.Startup;
using BelneLia.Engineering.Controls.FileMenu;
using BelneLia.Engineering.FlowsheetOverlay;
using BelneLia.EquipmentAnalysis.Infrastructure;
using BelneLia.EquipmentAnalysis.UserInterface;
using BelneLia.Visualisation.CommonImages;
using BelneLia.Visualisation.CommonShell;
using HysysShell.Modules.HysysApplication;
using EnergyAnalysisHelp = RensaVexUnmanagedWrapper.EnergyAnalysisHelp;
using FileMenuControl = BelneLia.Engineering.Controls.FileMenu.FileMenuControl;
using Belnelia.EnergyAnalysis.Integration;
using BelneLia.ActivationDashboard.EconomicAnalysis;
using BelneLia.EconomicsAnalysis.Overlays;
using Belnelia.EnergyAnalysis.UserInterface;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DockManager;
using Infragistics.Windows.Ribbon;
using HysysShell.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using Application = System.Windows.Application;
using MenuItem = System.Windows.Controls.MenuItem;
using System.IO.IsolatedStorage;
using Microsoft.Win32;
using Keys = System.Windows.Forms.Keys;
using Point = System.Windows.Point;
using ToolTip = System.Windows.Controls.ToolTip;
using Window = System.Windows.Window;

namespace HysysShell
{
	/// <summary>
	/// Interaction logic for HysysShellWindow.xaml
	/// </summary>
	public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
	{
		/// <summary>
		/// Runs before the focused element sees the key. F10, either Alt key, or Key.System (which
		/// WPF reports while Alt is held) sets _isAccessKeyMode. Escape closes the File menu if it
		/// is open.
		/// </summary>
		private void _shellWindow_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.F10 || e.Key == Key.LeftAlt
				|| e.Key == Key.RightAlt || e.Key == Key.System)
			{
				_isAccessKeyMode = true;
			}

			// close the Case menu when pressing Esc.
			if (e.Key == Key.Escape)
			{
				if (menuFile.IsOpen)
				{
					menuFile.IsOpen = false;
				}

				// e.Handled is not set, so Escape still reaches the other handlers after the menu
				// closes.
				return;
			}
		}


		#region CanExecuteRoutedEvent Handlers

		/// <summary>
		/// Executed handler for the Undo command.
		/// </summary>
		/// <param name="sender">Object sending the event.</param>
		/// <param name="arg">Event arguments.</param>
		private void Undo_Executed(object sender, ExecutedRoutedEventArgs arg)
		{
			// Undo works on the form in the active dock pane, not on the window; with no such form
			// the command does nothing.
			var activeForm = GetActiveForm();
			if (activeForm != null)
			{
				activeForm.Undo_Executed(sender, arg);
			}
		}


		/// <summary>
		/// With no active form, arg.CanExecute keeps its WPF default of false, so Undo shows as
		/// disabled.
		/// </summary>
		private void Undo_CanExecute(object sender, CanExecuteRoutedEventArgs arg)
		{
			var activeForm = GetActiveForm();
			if (activeForm != null)
			{
				activeForm.Undo_CanExecute(sender, arg);
			}
		}



		/// <summary>
		/// Finds the first XamDockManager under the window, then the first HysysFormContentHost
		/// inside its active pane. Returns null when there is no dock manager, no active pane, or
		/// the pane holds no form host.
		/// </summary>
		private HysysFormContentHost GetActiveForm()
		{
			var xamDockManager =
				Infragistics.Windows.Utilities.GetDescendantFromType(this, typeof(XamDockManager), true) as XamDockManager;
			if (xamDockManager == null || xamDockManager.ActivePane == null)
			{
				return null;
			}

			var activeForm =
				Infragistics.Windows.Utilities.GetDescendantFromType(xamDockManager.ActivePane, typeof(HysysFormContentHost), true) as HysysFormContentHost;
			return activeForm;
		}
		#endregion

		#region Private methods

		private void TaskDispatchHelper_Tick(object sender, EventArgs e)
		{
			// invoke the task
			IAppSsn.InvokeTask();
		}

		/// <summary>
		/// Handler for application title changed event.
		/// </summary>
		/// <param name="sender">Sender of the event.</param>
		/// <param name="e">Empty.</param>
		private void HysysShellWindow_ApplicationTitleChanged(object sender, EventArgs e)
		{
			// Requires Application to be a HysysApplication; with any other type the as-cast
			// yields null and reading ApplicationTitle throws.
			Title = (Application as HysysApplication).ApplicationTitle;
		}

		#endregion

		/// <summary>
		/// The setter publishes HysysCloseCaseChangedEvent only when the value actually changes,
		/// carrying the new value. Publishing comes before the field is assigned, so a handler that
		/// runs synchronously inside Publish still reads the old ClosingCase.
		/// </summary>
		internal bool ClosingCase
		{
			get { return _ClosingCase; }
			set
			{
				if (_ClosingCase != value)
				{
					Belnelia.ExchangerDesign.Infrastructure.Events.HysysCloseCaseChangedArgs args = new Belnelia.ExchangerDesign.Infrastructure.Events.HysysCloseCaseChangedArgs(value);
					this.UnityContainer.Resolve<IEventAggregator>().
						GetEvent<Belnelia.ExchangerDesign.Infrastructure.Events.HysysCloseCaseChangedEvent>().Publish(args);
				}
				_ClosingCase = value;
			}
		}
		/// <summary>
		/// When true, DocumentNextActivate skips activation even for a non-zero handle.
		/// </summary>
		internal bool NoActivate { get; set; }
		public bool IsEACInstalled()
		{
			EnergyAnalysisHelp eanew = new EnergyAnalysisHelp();
			if (null == eanew)
			{
				return false;
			}
			// True only when the energy analysis component reports itself installed and the active
			// case file has an accepted extension.
			return eanew.IsInstalled() && this.CheckValidExtensionsForEA();
		}

		/// <summary>
		/// Returns false when there is no HysysApplication, no active document or an empty case
		/// path. Otherwise the extension is compared case-insensitively: "Plant.HSCZ" gives ".HSCZ"
		/// and passes, while "Plant.hsc.bak" gives ".bak" and fails.
		/// </summary>
		private bool CheckValidExtensionsForEA()
		{
			bool bRet = false;
			var hysysApp = this.Application as HysysApplication;
			if (null == hysysApp)
			{
				return false;
			}
			var activeDoc = hysysApp.ActiveDocument;
			if (null == activeDoc)
			{
				return false;
			}
			var caseFileName = activeDoc.CaseFilePath;
			if (string.IsNullOrEmpty(caseFileName))
			{
				return false;
			}
			if (string.Compare(Path.GetExtension(caseFileName), ".hscz", StringComparison.CurrentCultureIgnoreCase) == 0 ||
				string.Compare(Path.GetExtension(caseFileName), ".hsc", StringComparison.CurrentCultureIgnoreCase) == 0)
			{
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// A handle of 0 means there is nothing to activate. The wait cursor stays up while
		/// ActivateDocument runs through Dispatcher.Invoke, which blocks until activation
		/// completes, and the previous cursor is then restored.
		/// </summary>
		public void DocumentNextActivate(long newHandle)
		{
			if(newHandle != 0 && !this.NoActivate)
			{
				System.Windows.Input.Cursor currentCursor = this.Cursor;
				this.Cursor = Cursors.Wait;
				Dispatcher.Invoke(new Action(() => (Application as HysysApplication).ActivateDocument(newHandle)));
				this.Cursor = currentCursor;
			}
		}

		/// <summary>
		/// Passed to ForEachScreen; only screens whose subject is a HysysFormScreenSubject in
		/// calibration mode are changed.
		/// </summary>
		static void DisableCalibrationScreens(ScreenContentControl screenControl)
		{
			var hostContent = screenControl.ScreenSubject as HysysFormScreenSubject;
			if (hostContent != null && hostContent.IsCalibration)
			{
				hostContent.IsCalibration = false;
			}
		}

		/// <summary>
		/// Order matters. ClosingCase is raised first so subscribers know a close is under way.
		/// Calibration flags are cleared before the screens close. The empty Invoke at Loaded
		/// priority blocks until queued work at higher priorities has run, so screen teardown
		/// settles before energy analysis cleanup. ClosingCase is reset to false again in
		/// hysysApp_ActiveDocumentChanged.
		/// </summary>
		public void DocumentClosing(long newHandle)
		{
			System.Windows.Input.Cursor currentCursor = this.Cursor;
			this.Cursor = Cursors.Wait;
			this.ClosingCase = true;
			this.ForEachScreen(DisableCalibrationScreens);
			// Closes document screens, the dashboard (key matched case-insensitively) and both
			// palette factories; other screens stay open.
			this.CloseScreens(x => x.IsDocumentScreen || string.Equals(x.ScreenFactoryKey, "DashboardScreenFactoryKey", StringComparison.InvariantCultureIgnoreCase) || x.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.PaletteScreenFactory || x.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.NewPaletteScreenFactory);
			Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Loaded);
			CleanEnergyAnalysisEnvironment(true);
			this.Cursor = currentCursor;
		}

		private void CleanEconomicsEvaluationEnvironment()
		{
		}

		/// <summary>
		/// With closing false, the energy analysis instance caches its temporary state; with
		/// closing true, the active case path is removed from its file list. Either way its static
		/// objects are destroyed. The ribbon reset runs even when no instance exists.
		/// </summary>
		public void CleanEnergyAnalysisEnvironment(bool closing)
		{
			var eainst = EnergyAnalysisInstance;
			if (eainst != null)
			{
				if (!closing)
				{
					eainst.CacheTemporary();
				}
				else
				{
					var hysysApp = this.Application as HysysApplication;
					if (null != hysysApp)
					{
						var activeDoc = hysysApp.ActiveDocument;
						if (null != activeDoc)
						{
							eainst.RemoveClosedFile(activeDoc.CaseFilePath);
						}
					}
				}
				eainst.DestroyStaticObjects();
			}
			this.ResetRibbonButtonsInEnergyAnalysisEnvironment();
		}

		/// <summary>
		/// Returns the energy analysis ribbon flags to their defaults (no solver success, nothing
		/// transferred, zero scenarios, no scenario selected, refresh hidden) before notifying the
		/// bindings.
		/// </summary>
		private void ResetRibbonButtonsInEnergyAnalysisEnvironment()
		{
			this._isSolverSuccess = false;
			this._isTransfered = false;
			this._scenarioCounter = 0;
			this._isScenarioNodeSelected = false;
			this._refreshButtonVisible = Visibility.Collapsed;
			this.RefreshRibbonButtonsInEnergyAnalysisEnvironment();
		}

		/// <summary>
		/// Bindings refresh by property name string, so each name here must match its property
		/// exactly; a renamed property would silently stop updating.
		/// </summary>
		private void RefreshRibbonButtonsInEnergyAnalysisEnvironment()
		{
			OnPropertyChanged("AddSavingPotentialsButtonVisible");
			OnPropertyChanged("RefreshButtonVisible");
			OnPropertyChanged("StartEACCommand");
			OnPropertyChanged("EACAddSetupCommand");
			OnPropertyChanged("EACRefreshCommand");
			OnPropertyChanged("AddSavingPotentialsCommand");
			OnPropertyChanged("AddScenarioCommand");
			OnPropertyChanged("EACAddProjectCommand");
			OnPropertyChanged("EACRemoveProjectCommand");
			OnPropertyChanged("EACCompareProjectCommand");
			OnPropertyChanged("RemoveScenarioCommand");
			OnPropertyChanged("CompareScenariosCommand");
            OnPropertyChanged("AddXchangerCommand");
			OnPropertyChanged("RelocateXchangerCommand");
			OnPropertyChanged("ModifyXchangerCommand");
			OnPropertyChanged("AddSavingPotentialsButtonVisible");
			OnPropertyChanged("RefreshButtonVisible");
			OnPropertyChanged("ViewCopyIndepentlyCommand");
		}

		private void hysysApp_ActiveDocumentChanged(object sender, EventArgs e)
		{
			UpdateDashboardApplicable();

			// Setting this to false publishes the change event if a close had set it to true.
			ClosingCase = false;
			var hysysApp = this.Application as HysysApplication;
			if (null != hysysApp)
			{
				// Queued rather than called directly, so SetupForActiveMode runs after this
				// handler and the current dispatcher work have finished.
				Dispatcher.BeginInvoke(new Action(this.SetupForActiveMode));
			}

			// Each command is null-checked because it may not have been created yet;
			// RaiseCanExecuteChanged makes the ribbon re-query whether it applies to the new
			// document.
			if (_showFlowsheetCommand != null)
			{
				_showFlowsheetCommand.RaiseCanExecuteChanged();
			}

            if (null != _navigateToCommand)
            {
                _navigateToCommand.RaiseCanExecuteChanged();
            }

			if(null != _showCaseNotes)
			{
				_showCaseNotes.RaiseCanExecuteChanged();
			}

			if (null != _showAssayProperties)
			{
				_showAssayProperties.RaiseCanExecuteChanged();
			}

			if (null != _showDefaultFluidPackage)
			{
				_showDefaultFluidPackage.RaiseCanExecuteChanged();
			}


			if (null != _showCaseCollaboration)
			{
				_showCaseCollaboration.RaiseCanExecuteChanged();
			}

			if (null != _showOnlineConnectivity)
			{
				_showOnlineConnectivity.RaiseCanExecuteChanged();
			}

			if (null != _showManageACMLibraries)
			{
				_showManageACMLibraries.RaiseCanExecuteChanged();
			}

			if (null != _convertToRefSYSCommand)
			{
				_convertToRefSYSCommand.RaiseCanExecuteChanged();
			}

			if(null != _showAssayOptions)
			{
				_showAssayOptions.RaiseCanExecuteChanged();
			}

			if (null != _showAFAMPropertyLibrary)
			{
				_showAFAMPropertyLibrary.RaiseCanExecuteChanged();
			}

			if (null != _showAFAMComponentLibrary)
			{
				_showAFAMComponentLibrary.RaiseCanExecuteChanged();
			}
			if (_aiTrainingCommand != null)
			{
				_aiTrainingCommand.RaiseCanExecuteChanged();
			}
			if (null != _multiCaseNewProjectCommand)
			{
				_multiCaseNewProjectCommand.RaiseCanExecuteChanged();
			}

			// The SRU check result is cached in the field, then announced so bindings read the new
			// value.
			_allowedInSRU = AllowedInSRUCase(null);
			OnPropertyChanged("AllowedInSRU");
			OnPropertyChanged("UnitsSets");

			// Session values are read through fixed spec keys and converted with
			// Convert.ToBoolean, so a stored 1 becomes true and 0 becomes false. The Cases submenu
			// is rebuilt from the active and inactive documents, and it is disabled when no
			// document is active.
			if (HasActiveDocument(null))
			{
				IsEconomicsAnalysisActivatedNew = Convert.ToBoolean(IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200"));
				IsAutoEvaluateOnNew = Convert.ToBoolean(IAppSsn.GetSpecValueFromSession("Document.0:Boolean.207"));
				IsOverlaysDisplayChecked = Convert.ToBoolean(IAppSsn.GetSpecValueFromSession("Document.0:Boolean.209"));
				FileMenuControl control = HysysFileMenu.CreateCasesMenuItemControl(this, hysysApp.ActiveDocument, hysysApp.InactiveDocuments);
				menuActivateContent.Children.Clear();
				menuActivateContent.Children.Add(control);
				menuCases.IsEnabled = true;
			}
			else
			{
				menuCases.IsEnabled = false;
			}

            UpdateCostingStatusNew();

			UpdateTempInfoStatus();
            // Tells the messages view the active file changed; no handle or index goes with it.
            HysysShell.Modules.HysysApplication.MessagesView.TraceCallBackFunc(MessagesActions.ActiveFileChanged, IntPtr.Zero, false, 0);
        }

		/// <summary>
		/// Puts the ribbon in its no-document layout. First throws if no tab named Get_Resources
		/// exists. The property notifications make option controls re-read their values.
		/// </summary>
		private void InitializingMenu()
		{
			NavigatorBar.Visibility = Visibility.Collapsed;
			IsActiveDocument = false;
			xamRibbon.SelectedTab = xamRibbon.Tabs.Where(x => x.Name == "Get_Resources").First();
			OnPropertyChanged("HCNumberOfIntervals");
			OnPropertyChanged("ColumnUseInputExperts");
			OnPropertyChanged("ExpandTraySections");
			OnPropertyChanged("NewColumnSplitAllFeedStreams");
			OnPropertyChanged("AreaTolerance");
			OnPropertyChanged("NFPDiameterFactor");
			OnPropertyChanged("TrayTypes");
			OnPropertyChanged("SelectedTrayType");
			OnPropertyChanged("DynamicStreamSpecificationsBackground");
			OnPropertyChanged("DynamicQuickChecks");
			OnPropertyChanged("DynamicSaveSS");
			OnPropertyChanged("IgnoreConvergenceFailures");
			OnPropertyChanged("TraceControllerAlarm");
			OnPropertyChanged("AssayBulkProperties");
			OnPropertyChanged("AssayDataType");
			OnPropertyChanged("UnitsSets");
			OnPropertyChanged("ShowEquationSummaryCommand");
			// A configured path that is not an existing directory is treated as relative to the
			// executable folder, e.g. "Workbooks" becomes that folder plus "Workbooks".
			string filepath = IAppSsn.GetConfigString("WorkBookFilePath");
			if (!string.IsNullOrEmpty(filepath))
			{
				if (!Directory.Exists(filepath))
				{
					filepath = Path.Combine(SystemEnvironment.HysysExecutablePath, filepath);
				}
				DirectoryInfo directory = new DirectoryInfo(filepath);
				Grid treegrid = new Grid();
				treegrid.Margin = new Thickness(20, 0, 0, 0);
				treegrid.ColumnDefinitions.Add(new ColumnDefinition()
				{
					Width = new GridLength(1, GridUnitType.Auto)
				});

				// The grid gets one auto-height row per .wrk file before the buttons are created,
				// so each button k can be placed in row k.
				var count = directory.GetFiles("*.wrk").Count();

				for (var i = 0; i < count; i++)
				{
					treegrid.RowDefinitions.Add(new RowDefinition()
					{
						Height = new GridLength(1, GridUnitType.Auto)
					});
				}
				int k = 0;
				foreach (var item in directory.GetFiles("*.wrk"))
				{
					// Drops the four-character ".wrk" extension, so "Summary.wrk" becomes caption
					// and parameter "Summary".
					var name = item.Name.Substring(0, item.Name.Length - 4);

					ButtonTool excelexportbutton = new ButtonTool()
					{
						Caption = name,
						CommandParameter = name,
						LargeImage = CommonImages.Instance.ExportToExcel_32,
						SmallImage = CommonImages.Instance.ExportToExcel_32,
						Uid = name,
						Margin = new Thickness(0, 5, 0, 0)
					};
					RibbonGroup.SetMaximumSize(excelexportbutton, RibbonToolSizingMode.ImageAndTextLarge);
					// The command comes from the active document's ExcelReport. When that path
					// can't be resolved, e.g. with no active document, the DisableMe resource is
					// used instead.
					Binding excelbinding = new Binding("Application.ActiveDocument.ExcelReport")
					{
						Source = this,
						Mode = BindingMode.OneWay,
						FallbackValue = FindResource("DisableMe")
					};
					BindingOperations.SetBinding(excelexportbutton, System.Windows.Controls.Primitives.ButtonBase.CommandProperty, excelbinding);

					excelexportbutton.ToolTip = new XamRibbonScreenTip()
					{
						Header = string.Format(BelneLia.RensaVex.Localization.Properties.Resources.ExcelReport, name),
						Content = item.FullName
					};

					treegrid.Children.Add(excelexportbutton);
					Grid.SetRow(excelexportbutton, k);
					Grid.SetColumn(excelexportbutton, 0);
					k++;
				}
			}
		}

		/// <summary>
		/// Puts the ribbon in its active-document layout for the given problem mode. Tabs are
		/// selected only when the ribbon is not minimized.
		/// </summary>
		private void UpdateMenu(BelneLia.RensaVex.Infrastructure.ProblemModes iMenuNewMode)
		{
			NavigatorBar.Visibility = Visibility.Visible;
			IsActiveDocument = true;
			// The session value is cast straight to int, so it must come back as a boxed int.
			if ((int)IAppSsn.GetSpecValueFromSession("Document.0:Boolean.389") == 1)
			{
				// Removing indices 3, 2 and then 0 keeps each index valid: [A,B,C,D] becomes
				// [A,B,C], then [A,B], then [B]. The count check keeps this from running again
				// once views are gone.
				if (NavigatorBar.NavigatorViews.Count == 4)
				{
					NavigatorBar.NavigatorViews.Remove(NavigatorBar.NavigatorViews[3]);
					NavigatorBar.NavigatorViews.Remove(NavigatorBar.NavigatorViews[2]);
					NavigatorBar.NavigatorViews.Remove(NavigatorBar.NavigatorViews[0]);
				}
			}
			if (iMenuNewMode == BelneLia.RensaVex.Infrastructure.ProblemModes.HYT_MODELDOC)
			{
				if (!xamRibbon.IsMinimized)
				{
					xamRibbon.SelectedTab = xamRibbon.Tabs.Where(x => x.Name == "Home").First();
				}
				Customize.Visibility = Visibility.Visible;
				grpAITraing.Visibility = AIRibbonVisible;
			}
			else if (iMenuNewMode == BelneLia.RensaVex.Infrastructure.ProblemModes.HYT_DATABOOK)
			{
				var eacTab = xamRibbon.Tabs.Where(x => x.Name == "Properties").First();
				if (!xamRibbon.IsMinimized)
				{
					xamRibbon.SelectedTab = eacTab;
				}
				Customize.Visibility = Visibility.Visible;

			}
			else if (iMenuNewMode == BelneLia.RensaVex.Infrastructure.ProblemModes.HYT_HTPACK)
			{
				if (!xamRibbon.IsMinimized)
				{
					xamRibbon.SelectedTab = xamRibbon.Tabs.Where(x => x.Name == "EnergyAnalysisHome").First();
				}
				Customize.Visibility = Visibility.Collapsed;
				// In energy analysis mode the solver-success flag follows
				// IsEnergyDashboardInstalled, and the related commands and visibilities are
				// re-announced.
				this._isSolverSuccess = this.IsEnergyDashboardInstalled();
				OnPropertyChanged("AddSavingPotentialsButtonVisible");
				OnPropertyChanged("RefreshButtonVisible");
				OnPropertyChanged("StartEACCommand");
				OnPropertyChanged("EACAddSetupCommand");
				OnPropertyChanged("EACRefreshCommand");
				OnPropertyChanged("AddSavingPotentialsButtonVisible");
				OnPropertyChanged("RefreshButtonVisible");
				OnPropertyChanged("AddScenarioCommand");
				OnPropertyChanged("EACAddProjectCommand");
				OnPropertyChanged("AddSavingPotentialsCommand");
				OnPropertyChanged("ViewCopyIndepentlyCommand");
				OnPropertyChanged("EACRemoveProjectCommand");
				OnPropertyChanged("EACCompareProjectCommand");
				OnPropertyChanged("CompareScenariosCommand");
			}
			else if (iMenuNewMode == BelneLia.RensaVex.Infrastructure.ProblemModes.PSV)
			{
				Customize.Visibility = Visibility.Collapsed;
				// Unlike the other modes, a missing PSVHome tab yields null here rather than an
				// exception.
				var psvTab = xamRibbon.Tabs.FirstOrDefault(x => x.Name == "PSVHome");
				if (!xamRibbon.IsMinimized)
				{
					xamRibbon.SelectedTab = psvTab;
				}
			}
			OnPropertyChanged("ActiveMode");
			OnPropertyChanged("HasMessagePaneDisplayed");
			OnPropertyChanged("CanPaletteOpen");
			OnPropertyChanged("CanShowFlowsheet");
			if (_showFlowsheetCommand != null)
			{
				_showFlowsheetCommand.RaiseCanExecuteChanged();
			}
			var tab = xamRibbon.SelectedTab;
			if (tab != null)
			{
				// Re-marks the selected tab as selected once input-priority work runs. The lambda
				// ignores its parameter and uses the captured tab.
				Dispatcher.BeginInvoke(new Action<RibbonTabItem>(t => tab.IsSelected = true), DispatcherPriority.Input, xamRibbon.SelectedTab);
			}

			if (xamRibbon.SelectedTab == null && xamRibbon.IsMinimized)
			{
				menuFile.IsOpen = false;
			}
		}

		/// <summary>
		/// Each File menu section is rebuilt in its own try block, so a failure in one section does
		/// not stop the others. Existing FileMenuControls are cleared before their grid is emptied.
		/// </summary>
		private void ApplicationMenu_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (gridNew.Children.Count > 0)
				{
					foreach (UIElement element in gridNew.Children)
					{
						FileMenuControl control = element as FileMenuControl;
						if (null != control)
						{
							control.Clear();
						}
					}

					gridNew.Children.Clear();
				}

				CreateNewMenuItemControl();
			}
			catch (Exception)
			{
			}

			try
			{
				if (gridOpen.Children.Count > 0)
				{
					foreach (UIElement element in gridOpen.Children)
					{
						FileMenuControl control = element as FileMenuControl;
						if (null != control)
						{
							control.Clear();
						}
					}

					gridOpen.Children.Clear();
				}

				CreateOpenMenuItemControl();
			}
			catch (Exception)
			{
			}

			// If Application is not a HysysApplication, the null dereference here is swallowed and
			// the Cases submenu stays as it was.
			try
			{
				var hysysApp = this.Application as HysysApplication;
				FileMenuControl control = HysysFileMenu.CreateCasesMenuItemControl(this, hysysApp.ActiveDocument, hysysApp.InactiveDocuments);
				menuActivateContent.Children.Clear();
				menuActivateContent.Children.Add(control);
			}
			catch (Exception)
			{
			}

			try
			{
				if (gridExport.Children.Count > 0)
				{
					foreach (UIElement element in gridExport.Children)
					{
						FileMenuControl control = element as FileMenuControl;
						if (null != control)
						{
							control.Clear();
						}
					}
					gridExport.Children.Clear();
				}
				CreateExportMenuItemControl();
			}
			catch (Exception)
			{
			}

			try
			{
				if (_gridTool.Children.Count > 0)
				{
					foreach (UIElement element in _gridTool.Children)
					{
						FileMenuControl control = element as FileMenuControl;
						control?.Clear();
					}
					_gridTool.Children.Clear();
				}
				CreateToolMenuItemControl();
			}
			catch (Exception)
			{
			}

			try
			{
				// Unlike the other sections, the print section is built only once, while its grid
				// is still empty.
				if (_gridPrint.Children.Count == 0)
				{
					CreatePrintMenuItemControl();
				}
			}
			catch (Exception)
			{
			}
		}

		private void CreatePrintMenuItemControl()
		{
			FileMenuControl control = HysysFileMenu.CreatePrintMenuItemControl(this);
			_gridPrint.Children.Add(control);
		}

		private void CreateToolMenuItemControl()
		{
			FileMenuControl control = HysysFileMenu.CreateToolMenuItemControl(this);
			_gridTool.Children.Add(control);
		}

		private void CreateExportMenuItemControl()
		{
			FileMenuControl control = HysysFileMenu.CreateExportMenuItemControl(this, WorkBookFilePath);

			gridExport.Children.Add(control);
		}

		private void CreateNewMenuItemControl()
		{
			FileMenuControl control = HysysFileMenu.CreateNewMenuItemControl(this);
			gridNew.Children.Add(control);
		}

		/// <summary>
		/// Being async void, the caller does not wait for it. Awaiting BeginInvoke waits only until
		/// the background lambda starts; the lambda is async and returns at its first await, so the
		/// control joins gridOpen before the example and training items finish loading. Exceptions
		/// after the first await are not caught by the caller's try block.
		/// </summary>
		private async void CreateOpenMenuItemControl()
		{
			FileMenuControl control = new FileMenuControl();
			var data = HysysFileMenu.CreateOpenMenuItemControl(this);

			control.SetData(data);
			foreach (FileMenuItemData item in data)
			{
				// Example and training entries go only into the item with Uid
				// "OpenCaseTabControl".
				if (string.Equals(item.Uid, "OpenCaseTabControl"))
				{
					await this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
													  (Action)(async () =>
														  {
															  await HysysFileMenu.AddExampleItems(item);
															  await HysysFileMenu.AddTrainingItems(item);
														  }));
				}
			}
			gridOpen.Children.Add(control);
		}

		private void RecentCase_Clicked(object sender, RoutedEventArgs e)
		{
			// The file path is carried in the button's ToolTip. A missing file shows a warning and
			// stops. A null path skips the existence check and is passed to FileOpenCommand as is.
			string fileName = (sender as ButtonTool).ToolTip as string;
			var application = this.Application as HysysApplication;
			if (fileName != null && !System.IO.File.Exists(fileName))
			{
				MessageBox.Show(this,
								string.Format(BelneLia.RensaVex.Localization.Properties.Resources.FileNotFound, fileName), null,
								System.Windows.MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return;
			}

			if (application != null && application.FileOpenCommand.CanExecute(null))
			{
				application.FileOpenCommand.Execute(fileName);
			}
		}
	}


}
