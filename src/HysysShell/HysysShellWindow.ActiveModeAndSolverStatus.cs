/*
 * Keeps the shell window's navigator, ribbon and status bar in step with the active problem mode
 * and the session's solver state. OnActiveModeChanged selects the navigator group and ribbon tab
 * for the new mode. OnUpdateUI reacts to update hints by calling UpdateStatus, which reads spec
 * values from IAppSsn to build the status text and background brush. ActiveSolver and
 * IntegratorRunning are properties that UpdateStatus both reads and sets. The fields
 * _activeFlowsheet, _finishedGlobalUpdate and IsGlobalUpdateOkay are shared between these methods,
 * so the order in which the update hints arrive changes which message is shown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Localization;
using Localization = BelneLia.RensaVex.Localization;
using Microsoft.Practices.Composite.Events;
using System.Windows.Controls;

namespace HysysShell
{
	/// <summary>
	/// Interaction logic for HysysShellWindow.xaml
	/// </summary>
	public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
	{
		/// <summary>
		/// Each of the four handled modes selects its navigator view only when that view is not
		/// already selected. Modes not listed here skip the selection step but still reach
		/// UpdateMenu.
		/// </summary>
		private void OnActiveModeChanged(ActiveModeChangedEventArg arg)
		{
			if (arg.NewMode == ProblemModes.Properties)
			{
				var navView = NavigatorBar.NavigatorViews.FirstOrDefault(view => view.Key == NavigationGroupKeys.PropertiesGroup);
				if (navView != null)
				{
					if (!navView.IsSelected)
					{
						navView.IsSelected = true;
					}
					// Update REFSYStreamAssayViewScreen if it was opened in any mode other than property environment.
					ReplaceRefsysPetAssays();
				}
			}
			else if (arg.NewMode == ProblemModes.Simulation)
			{
				var navView = this.NavigatorBar.NavigatorViews.FirstOrDefault(view => view.Key == NavigationGroupKeys.SimulationGroup);
				if (navView != null && !navView.IsSelected)
				{
					navView.IsSelected = true;
				}

				SyncEADashboard();
			}
			else if (arg.NewMode == ProblemModes.EnergyAnalysis)
			{
				var navView = this.NavigatorBar.NavigatorViews.FirstOrDefault(view => view.Key == NavigationGroupKeys.EnergyAnalysisGroup);
				if (navView != null && !navView.IsSelected)
				{
					navView.IsSelected = true;
				}

				// The Energy Analysis home tab is selected through a queued Normal-priority call
				// on the calling thread's dispatcher, so it runs after the current handler and the
				// navigator selection have finished.
				Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate()
				{
					if (!EnergyAnalysisHome.IsSelected)
					{
						EnergyAnalysisHome.IsSelected = true;
					}
				}));
			}
            else if(arg.NewMode == ProblemModes.PSVPlus)
            {
                var navView = this.NavigatorBar.NavigatorViews.FirstOrDefault(view => view.Key == NavigationGroupKeys.PSVPlusGroup);
				if (navView != null && !navView.IsSelected)
				{
					navView.IsSelected = true;
				}

                var tab = xamRibbon.Tabs.FirstOrDefault(t=> t.Name.Equals("PSVHome"));
				if (tab != null && !tab.IsSelected)
				{
                    tab.IsSelected = true;
				}
            }

			// Runs for every mode, including modes that matched none of the branches above.
			UpdateMenu(arg.NewMode);
		}

		/// <summary>
		/// A null or non-bool NewValue fails both checks, so the handler does nothing. Showing the
		/// Home tab moves the selection from Properties to Home. Hiding it while one of four named
		/// tabs is selected queues a switch to Properties.
		/// </summary>
		private void HomeTab_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// If Home tab is about to be shown, ensure that Home tab is selected instead.
			var token = e.NewValue as bool?;
			if (token != null && token.Value && (xamRibbon.SelectedTab).Name == "Properties")
			{
				xamRibbon.SelectedTab = xamRibbon.Tabs.Where(x => x.Name == "Home").First();
			}
			else if (token != null && !token.Value)
			{
				// If any tabs that are about to be hidden are currently selected, switch focus to the Properties Home tab.
				if ((xamRibbon.SelectedTab).Name == "Home"
					|| (xamRibbon.SelectedTab).Name == "Economics"
					|| (xamRibbon.SelectedTab).Name == "Dynamics"
					|| (xamRibbon.SelectedTab).Name == "Equation_Oriented")
				{
					// The switch is queued rather than done inline, so it runs after the
					// visibility change has completed.
					Dispatcher.BeginInvoke((Action)(SelectPropertiesHome));
				}
			}
		}

		/// <summary>
		/// Requires a ribbon tab named exactly "Properties", because First throws
		/// InvalidOperationException when no tab matches.
		/// </summary>
		private void SelectPropertiesHome()
		{
			xamRibbon.SelectedTab = xamRibbon.Tabs.Where(x => x.Name == "Properties").First();
		}

		/// <summary>
		/// Only these two hint strings are handled; any other hint is ignored.
		/// </summary>
		private void OnUpdateUI(UpdateUIEventArgs arg)
		{
			if (arg.Hint == "StatusChanged")
			{
				UpdateStatus();
				UpdateCAScreens();
			}
			else if (arg.Hint == "DoneWaitingForGlobalUpdateTask")
			{
				((HysysApplication)Application).RefreshCommands();
				_ShowExamplesCommand.RaiseCanExecuteChanged();
				// This flag is set before IsGlobalUpdateOkay, so when the update is not okay
				// UpdateStatus reports GlobalUpdateFailed instead of WaitingForGlobalUpdate.
				_finishedGlobalUpdate = true;
				// True only when the session value is exactly 1; any other value, including 0,
				// counts as not okay.
				IsGlobalUpdateOkay = IAppSsn.GetSpecValueFromSession(":Boolean.178") == 1;
			}
		}

		/// <summary>
		/// Closes the listed screens only when the active document is a HysysDocument whose
		/// IsDynamics has the value true. A null document, or IsDynamics null or false, leaves
		/// every screen open.
		/// </summary>
		private void UpdateCAScreens()
		{
			var doc = ((HysysApplication)Application).ActiveDocument as HysysDocument;
			if (doc != null)
			{
				if (doc.IsDynamics.HasValue)
				{
					if (doc.IsDynamics.Value)
					{
						try
						{
							//Dpweb Hydraulic view
							base.CloseScreens(x => string.Equals(x.ScreenFactoryKey, "HydraulicPlotsScreenFactoryKey", StringComparison.InvariantCultureIgnoreCase));

							//Native Dpweb Column Analysis
							base.CloseScreens(x => x is HysysNativeForm && (x as HysysNativeForm).Matches("ColumnAnalysisManagerObject"));
							// Each object key is matched twice, once for HysysNativeForm hosts and
							// once for HysysFormContentHost hosts, so screens of either host type
							// are closed.
							base.CloseScreens(x => x is HysysFormContentHost && (x as HysysFormContentHost).Matches("ColumnAnalysisManagerObject"));

							//TP Sizing
							base.CloseScreens(x => x is HysysNativeForm && (x as HysysNativeForm).Matches("TPSARTraySizingUtilityObject"));
							base.CloseScreens(x => x is HysysFormContentHost && (x as HysysFormContentHost).Matches("TPSARTraySizingUtilityObject"));

							//TP Sizing PSR
							base.CloseScreens(x => x is HysysNativeForm && (x as HysysNativeForm).Matches("TPSRSectionViewObject"));
							base.CloseScreens(x => x is HysysFormContentHost && (x as HysysFormContentHost).Matches("TPSRSectionViewObject"));
						}
						catch (Exception) { }
					}
				}
			}
		}

		#region Solver & Integrator

		/// <summary>
		/// The setter acts only when the value changes. Setting the value to "Integrator" updates
		/// the field but queues no status text.
		/// </summary>
		public string ActiveSolver
		{
			get { return _activeSolver; }
			set
			{
				if (_activeSolver != value)
				{
					_activeSolver = value;

					if (_activeSolver != ("Integrator"))
					{
						// The new value is passed to the queued delegate as activeSolver, but the
						// null check inside reads the field when the delegate runs. So if the
						// field is set to null before then, the SolverActive text is skipped.
						Dispatcher.BeginInvoke(new Action<string>((activeSolver) =>
							{
								Boolean isCalibration = false;
								if (base.ActiveDocumentScreen != null && base.ActiveDocumentScreen.ScreenSubject is HysysFormScreenSubject)
								{
									isCalibration = (base.ActiveDocumentScreen.ScreenSubject as HysysFormScreenSubject).IsCalibration;
								}

								// When a calibration screen is active, the calibration message
								// takes priority over the solver message.
								if (isCalibration)
								{
									base.StatusText = StatusTextPrefix +
											string.Format(Localization.Properties.Resources.CalibrationRunning, _activeFlowsheet);
								}
								else
								{
									if (_activeSolver != null)
									{
										base.StatusText = StatusTextPrefix +
											string.Format(Localization.Properties.Resources.SolverActive, _activeFlowsheet, activeSolver);
									}
								}
							}),
							_activeSolver);
					}
				}
			}
		}

		/// <summary>
		/// Acts only on a change. The new value is copied to HysHelperSignalWPFQueue, the manual
		/// flag is read again from the session only when switching on, and the convergence command
		/// always re-evaluates CanExecute.
		/// </summary>
		internal bool IntegratorRunning
		{
			get { return _integratorRunning; }
			set
			{
				if (value != _integratorRunning)
				{
					_integratorRunning = value;
					HysHelperSignalWPFQueue.IntegratorRunning = value;
					if (_integratorRunning)
					{
						HysHelperSignalWPFQueue.IntegratorManual = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.120") == 1;
					}
					_viewConvergenceCommand.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// ActivateSolver and HoldSolver only set IsSolverHolding on a HysysDocument; with no such
		/// active document they do nothing.
		/// </summary>
		private void ActivateSolver(object sender, RoutedEventArgs e)
		{
			var doc = ((HysysApplication)Application).ActiveDocument as HysysDocument;
			if (doc != null)
			{
				doc.IsSolverHolding = false;
			}
		}

		private void HoldSolver(object sender, RoutedEventArgs e)
		{
			var doc = ((HysysApplication)Application).ActiveDocument as HysysDocument;
			if (doc != null)
			{
				doc.IsSolverHolding = true;
			}
		}

		/// <summary>
		/// Builds the status message and the background brush from session specs, then publishes
		/// the result. If the integrator is running, the method returns early and skips the
		/// global-update check, the status assignment and the SolverUpdateEvent.
		/// </summary>
		private void UpdateStatus()
		{
			if (dofButton != null)
			{
				((dofButton.Content as Button)).Visibility = Visibility.Collapsed;
			}
			string solverStatus = "";
			// Set to false first on every call. If the integrator is still running, it is set back
			// to true below, so the setter fires twice and the manual flag is read again.
			IntegratorRunning = false;
			// Despite its name, this brush is later assigned to StatusTextBackground; Transparent
			// is the default when there is no error.
			System.Windows.Media.Brush foreground = System.Windows.Media.Brushes.Transparent;
			int overspec = 0;
			int numOverspecUnderspecData = 0;
			if (IAppSsn != null)
			{
				if (IsSimulationEnvironment())
				{
					if ((int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.301") == 0)
					{
						var flowsheetType = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType");

						if (flowsheetType == "Column")
						{
							_activeFlowsheet = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301/MyOwner:Name");

							// A session value of exactly 1 selects ColumnRunning; any other value
							// selects ColumnStopped.
							if ((int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301:Attribute.500.2") == 1)
							{
								solverStatus = string.Format(Localization.Properties.Resources.ColumnRunning, _activeFlowsheet);
							}
							else
							{
								solverStatus = string.Format(Localization.Properties.Resources.ColumnStopped, _activeFlowsheet);
							}
						}
						else if (flowsheetType == "DynamicFlowsheet")
						{
							_activeFlowsheet = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:Name");

							if ((int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.102") == 1)
							{
								IntegratorRunning = true;
								UpdateIntegratorTime();
								return;
							}

							solverStatus = Localization.Properties.Resources.IntegratorStopped;
						}
						else
						{
							// if calibration manager is running.
							Boolean isCalibration = false;
							if (base.ActiveDocumentScreen != null && base.ActiveDocumentScreen.ScreenSubject is HysysFormScreenSubject)
							{
								isCalibration = (base.ActiveDocumentScreen.ScreenSubject as HysysFormScreenSubject).IsCalibration;
							}

							string strSpec = null;
							int solverCurrValue;
							// Hydraulics, Blowdown and EO flowsheets read their name and solver
							// value from the Solver.300 path, while other flowsheets use the
							// FlowSht.301 path.
							if (flowsheetType == "Hydraulics"
								|| flowsheetType == "BlowdownFlowsheet")
							{
								_activeFlowsheet = IAppSsn.GetSpecTextValueFromSession("Document.0/Solver.300/MyOwner:Name");
								solverCurrValue = (int)IAppSsn.GetSpecValueFromSession("Document.0/Solver.300:Attribute.300");
							}
							else if (flowsheetType == "HysysEOFlowsheet")
							{
								_activeFlowsheet = IAppSsn.GetSpecTextValueFromSession("Document.0/Solver.300/MyOwner:Name");
								solverCurrValue = (int)IAppSsn.GetSpecValueFromSession("Document.0/Solver.300:Attribute.300");
								overspec = (int)IAppSsn.GetSpecValueFromSession("Document.0/Solver.300:ExtraData.400");
								numOverspecUnderspecData = (int)IAppSsn.GetSpecValueFromSession("Document.0/Solver.300:Enum.401");
								// The DOF button and a specification message are produced only
								// when overspec is neither EMPTY nor 0 and the data kind is 0 or
								// 3. A negative overspec is reported as its absolute value, so -2
								// is shown as 2.
								if ((overspec != BelneLia.RensaVex.Infrastructure.HysysAppConstants.EMPTY && overspec != 0) &&
										(numOverspecUnderspecData == 0 || numOverspecUnderspecData == 3))
								{
									if (dofButton != null)
									{
										((dofButton.Content as Button)).Visibility = Visibility.Visible;
									}
									//Display OverSpec and UnderSpec to show on status bar
									if (overspec < 0)
									{
										int nExtraData = (int)IAppSsn.GetSpecValueFromSession("Document.0/Solver.300:ExtraData.401");
										// Example with overspec -2: nExtraData EMPTY gives
										// Overspecified with 2; nExtraData 0 gives Unassigned with
										// 2 (UnassignedOne when overspec is -1); nExtraData -3
										// gives Overspecified with 3.
										if (nExtraData == overspec || nExtraData == BelneLia.RensaVex.Infrastructure.HysysAppConstants.EMPTY) // no over-spec or under-spec present
										{
											strSpec = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.Overspecified, _activeFlowsheet, -1 * overspec);
										}
										else if (nExtraData == 0)
										{
											if ((-1 * overspec) == 1)
											{
												strSpec = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.UnassignedOne, _activeFlowsheet, -1 * overspec);
											}
											else
											{
												strSpec = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.Unassigned, _activeFlowsheet, -1 * overspec);
											}
										}
										else // under-spec present
										{
											strSpec = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.Overspecified, _activeFlowsheet, -1 * nExtraData);
										}

										foreground = System.Windows.Media.Brushes.Red;
									}
									else
									{
										// A positive overspec is reported unchanged; for example,
										// 4 gives Underspecified with 4.
										strSpec = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.Underspecified, _activeFlowsheet, overspec);
										foreground = System.Windows.Media.Brushes.Red;
									}
								}
							}
							else
							{
								_activeFlowsheet = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:Name");
								solverCurrValue = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Attribute.300");
							}

							// Only values 0, 2 and 1 are handled; any other value leaves
							// solverStatus empty, so the status bar shows just the prefix. Under 0
							// the priority is calibration, then strSpec, then inactive, then
							// active.
							if (solverCurrValue == 0)
							{
								if (isCalibration)
								{
									if (string.IsNullOrEmpty(ActiveSolver))
									{
										solverStatus = string.Format(Localization.Properties.Resources.CalibrationReady, _activeFlowsheet);
									}
									else
									{
										solverStatus = string.Format(Localization.Properties.Resources.CalibrationRunning, _activeFlowsheet);
									}
								}
								else if (strSpec != null)
								{
									solverStatus = strSpec;
								}
								else if (string.IsNullOrEmpty(ActiveSolver))
								{
									solverStatus = string.Format(Localization.Properties.Resources.SolverInactive, _activeFlowsheet);
								}
								else
								{
									string strCurrentSolvingObject = IAppSsn.GetSpecTextValueFromSession("Document.0/Solver.300:MyCurrentSolvingObjectName");

									// When no object is currently being solved, the shorter
									// SolverActive message is used.
									if (string.IsNullOrEmpty(strCurrentSolvingObject))
									{
										solverStatus = string.Format(Localization.Properties.Resources.SolverActive, _activeFlowsheet, ActiveSolver);
									}
									else
									{
										solverStatus = string.Format(Localization.Properties.Resources.SolverActiveAndSolvingObject, _activeFlowsheet, ActiveSolver, strCurrentSolvingObject);
									}
								}
							}
							else if (solverCurrValue == 2)
							{
								if (string.IsNullOrEmpty(ActiveSolver))
								{
									solverStatus = string.Format(Localization.Properties.Resources.SolverInactive, _activeFlowsheet);
								}
								else
								{
									solverStatus = string.Format(Localization.Properties.Resources.SolverActive, _activeFlowsheet, ActiveSolver);
								}
							}
							else if (solverCurrValue == 1)
							{
								// Example: overspec -2 gives OverspecifiedHolding with 2, and
								// overspec 3 gives UnderspecifiedHolding with 3. Outside EO
								// flowsheets overspec stays 0, so the default holding message
								// applies.
								if (overspec < 0 && overspec != BelneLia.RensaVex.Infrastructure.HysysAppConstants.EMPTY &&
										(numOverspecUnderspecData == 0 || numOverspecUnderspecData == 3)) // If case is over-specified status bar should display message showing number of over-specifications
								{
									solverStatus = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.OverspecifiedHolding, _activeFlowsheet, -1 * overspec);
								}
								else if (overspec > 0 && overspec != BelneLia.RensaVex.Infrastructure.HysysAppConstants.EMPTY &&
										(numOverspecUnderspecData == 0 || numOverspecUnderspecData == 3)) // If case is underspecified status bar should display message showing number of underspecifications
								{
									solverStatus = string.Format(BelneLia.RensaVex.Localization.HysysShellRes.UnderspecifiedHolding, _activeFlowsheet, overspec);
								}
								else // default message
								{
									solverStatus = string.Format(Localization.Properties.Resources.SolverHolding, _activeFlowsheet);
								}
							}
						}
					}
					else // the document is currently simulating with the integrator
					{
						if ((int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.102") == 1)
						{
							IntegratorRunning = true;
							UpdateIntegratorTime();
							return;
						}

						solverStatus = Localization.Properties.Resources.IntegratorStopped;
					}
				}
				else if (IsPropertyEnvironment() && (int)IAppSsn.GetSpecValueFromSession("Document.0/FluidPkgMgr.300:Boolean.420") == 0)
				{
					//Update status bar with message that APDF services are not available
					solverStatus = HysysShellRes.APPDFFailure;

					foreground = System.Windows.Media.Brushes.Red;
				}
				var threadingFeatureValue = (int)IAppSsn.GetSpecValueFromSession("Document.0:Index.500");
				// The global-update messages replace whatever solverStatus was computed above, but
				// the chosen brush is kept.
				if (!this.IsGlobalUpdateOkay)
				{
					if (!_finishedGlobalUpdate)
					{
						solverStatus = HysysShellRes.WaitingForGlobalUpdate;
					}
					else
					{
						solverStatus = HysysShellRes.GlobalUpdateFailed;
					}
				}
				else if (threadingFeatureValue == 2)
				{
					// The spec is written back to 0 before ShowFlowsheet, so the next UpdateStatus
					// call does not show the flowsheet again.
					IAppSsn.SendSpecToSession("Document.0:Index.500", 0);
					ShowFlowsheet();
				}
			}

			var statusText = StatusTextPrefix + solverStatus;
			// Brushes and text are applied only when the text changes, so a new brush with
			// identical text is not applied. Foreground is always black.
			if (statusText != base.StatusText)
			{
				base.StatusTextForeground = System.Windows.Media.Brushes.Black;
				base.StatusTextBackground = foreground;
				base.StatusText = statusText;
			}
			// Published on every call that reaches this point, even when the status text is
			// unchanged.
			UnityContainer.Resolve<IEventAggregator>().GetEvent<SolverUpdateEvent>().Publish(new SolverUpdateEventArgs(statusText));

			//Part of handling Solver Status bar, just for including solver information in in-context status.
			if (String.IsNullOrWhiteSpace(InContextGuidanceId))
			{
				// Raised only when InContextGuidanceId is null or whitespace.
				OnPropertyChanged("InContextGuidanceId");
			}
		}

		/// <summary>
		/// Does nothing unless _integratorRunning is set. It writes StatusText without comparing it
		/// first and leaves the background unchanged.
		/// </summary>
		private void UpdateIntegratorTime()
		{
			if (_integratorRunning)
			{
				// The session value is divided by 60 before formatting; for example, 150 is shown
				// as 2.5.
				double time = IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Time.100") / 60;

				// the flowsheet integrator is running
				base.StatusTextForeground = System.Windows.Media.Brushes.Black;
				base.StatusText = StatusTextPrefix +
					string.Format(Localization.Properties.Resources.IntegratorRunning, time);
			}
		}

		#endregion
	}
}
