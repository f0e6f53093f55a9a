/*
 * Drives the energy-analysis and retrofit part of the shell window: it starts or restarts the
 * analyzer, exposes the ribbon commands for refreshing, adding saving potentials, adding, removing
 * and comparing scenarios, and adding, relocating or modifying heat exchangers, and shows a
 * progress window. Each command's execute action talks to the rest of the application only by
 * publishing Prism events through the container's event aggregator. Each command's can-execute
 * test reads the selected tree node key and shared flags such as _scenarioCounter,
 * _isScenarioNodeSelected, _disableModifyHeatExchanger and _disableRetrofitOpers. Every command
 * property builds a new DelegateCommand on each read. RefreshEACRetrofitButtonsStatus raises
 * PropertyChanged for those properties, so bindings pick up commands whose tests see the current
 * flag values.
 */
namespace HysysShell
{
    using System;
    using System.Globalization;
    using System.Windows;
    using BelneLia.Visualisation.CommonShell;
    using BelneLia.RensaVex.Infrastructure;
    using Belnelia.EnergyAnalysis.UserInterface;
    using Belnelia.EnergyAnalysis.UserInterface.Dialogs;
    using Microsoft.Practices.Composite.Events;
    using Microsoft.Practices.Composite.Presentation.Events;
    using Belnelia.EnergyAnalysis.ClassLibrary;
    using Belnelia.EnergyAnalysis.Integration;
    using MessageBox = System.Windows.MessageBox;
    using System.Windows.Threading;
    using System.ComponentModel;
    using Microsoft.Practices.Composite.Presentation.Commands;
    using System.Text.RegularExpressions;

    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Starts an analysis run. The argument is an object array: the container holding the
        /// simulator parameters, the analysis object, an optional flowsheet name override and a
        /// further value passed through to StartAnalysis, plus the serial number used to reset the
        /// topology flag.
        /// </summary>
        private void StartEACExcute(object arg)
        {
            // Anything that is not an object array of at least three elements is ignored, so a
            // null argument returns here without effect.
            if (!(arg is object[] args) || args.Length < 3)
            {
                return;
            }

            try
            {
                // The parameters are resolved from the container passed in the argument, not from
                // this window's own container.
                HYSYSParameters param = UnityContainerExtensions.Resolve<HYSYSParameters>(args[0] as IUnityContainer);
                string serialNumber = (string)args[5];

                IEnergyAnalysis ea = args[1] as IEnergyAnalysis;
                // If the analysis engine is not running, it is launched first and the topology is
                // marked as changed. The fresh engine therefore rebuilds its view of the
                // flowsheet. A live engine takes the simulator's own topology flag instead.
                if (!(ea as StartEnergyAnalysis).IsEnginAlive)
                {
                    ea.LaunchEnergyAnalyzer(param.SimulatorName);
                    (ea as StartEnergyAnalysis).HasTopologyChanged = true;
                }
                else
                {
                    (ea as StartEnergyAnalysis).HasTopologyChanged = param.topologyChanged;
                }

                // A non-null third element replaces the flowsheet names from the parameters.
                // Otherwise param.FlowsheetsName is used.
                ea.StartAnalysis(param.SimulatorName, param.SimCase, param.HYSYSFile, args[2] != null ? args[2] : param.FlowsheetsName, param.UtilityNames, param.UtilityFactors, param.UtilityDeltaMinTemprature, args[4]);

                //reset topoly change signal
                ResetTopologyFlagInSimWrapper(serialNumber);
            }
            catch 
            {                
                //do nothing;
            }
        }

        /// <summary>
        /// Ribbon command that pushes pending model changes to the analysis component and then runs
        /// the start command.
        /// </summary>
        public System.Windows.Input.ICommand EACRefreshCommand
        {
            get
            {
                _refreshEACCommand = new DelegateCommand<object>(arg =>
                {
                    // Changes are synced before the start command runs, so the analysis works on
                    // the current model rather than the previous one.
                    SyncChangesToEnergyAnalysisComponent();
                    StartEACCommand.Execute(null);
                    // Marks the dashboard's data source as changed once the restart has been
                    // requested.
                    _isEnergyDashboardDataSourceChanged = true;
                },
                 arg =>
                 {
                     RensaVexUnmanagedWrapper.EnergyAnalysisHelp energyAnalysisHelp = new RensaVexUnmanagedWrapper.EnergyAnalysisHelp();
                     if (energyAnalysisHelp is null)
                     {
                         return false;
                     }

                     // Refresh needs the component to be installed and the unmanaged help object
                     // to report it as enabled.
                     if (!IsEACInstalled() || !energyAnalysisHelp.IsEnabled())
                     {
                         return false;
                     }

                     string[] pathArray = _uiTreeNodekey.Split('.');

                     // Only the bare "Project Comparison" root node is excluded here. A key such
                     // as "Project Comparison.A" splits into two parts and passes this check.
                     if (pathArray.Length == 1 && pathArray[0] == "Project Comparison")
                     {
                         return false;
                     }

                     // At least one project must be registered with the form factory.
                     return EACFormFactory.ProjectCount>0;
                 });

                return _refreshEACCommand;
            }
        }

        /// <summary>
        /// Backing visibility for the refresh button. Setting it raises no change notification.
        /// </summary>
        public Visibility RefreshButtonVisible
        {
            get { return _refreshButtonVisible; }
            set { _refreshButtonVisible = value; }
        }

        /// <summary>
        /// Opens the energy-analysis case document, where saving potentials are entered.
        /// </summary>
        public System.Windows.Input.ICommand AddSavingPotentialsCommand
        {
            get
            {
                _addSavingPotentialsCommand = new DelegateCommand<object>(arg =>
                    {
                        if (Container is null)
                        {
                            return;
                        }

                        //prompt the user to enter the saving potentials component
                        UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                            new UpdateTreeEventArgs
                            {
                                //Used to select the FormCategory instance which was created by the event aggregator
                                Action = OperationEnum.Open,
                                Category = FormCategory.EnergyAnalysisCaseDocument
                            });
                        return;

                    },
                     arg =>
                     {
                         if (!IsEACInstalled())
                         {
                             return false;
                         }

                         // StartsWith rejects the root and every child key under "Project
                         // Comparison", which also covers the split check below.
                         if (_uiTreeNodekey.StartsWith("Project Comparison"))
                         {
                             return false;
                         }

                         string[] pathArray = _uiTreeNodekey.Split('.');

                         if (pathArray.Length == 1 && pathArray[0] == "Project Comparison")
                         {
                             return false;
                         }
                         // Finally enabled only when the transfer flag is set.
                         return _isTransfered;
                     });

                return _addSavingPotentialsCommand;
            }
        }

        /// <summary>
        /// Shows the saving-potentials button only when the refresh button is collapsed. For
        /// example, Hidden for refresh gives Collapsed here, and Collapsed for refresh gives
        /// Visible.
        /// </summary>
        public Visibility AddSavingPotentialsButtonVisible
        {
            get
            {
                return _refreshButtonVisible != Visibility.Collapsed ? Visibility.Collapsed : Visibility.Visible;

            }
        }

        /// <summary>
        /// Adds a retrofit scenario under the current project node and switches the toolbar into
        /// scenario editing.
        /// </summary>
        public System.Windows.Input.ICommand AddScenarioCommand
        {
            get
            {
                _addScenarioCommand = new DelegateCommand<object>(arg =>
                {
                    if (Container is null)
                    {
                        return;
                    }

                    // If the engine is not ready for retrofit, a warning is shown and nothing else
                    // changes, including the scenario count.
                    if (!EnergyAnalysisInstance.AmIRetrofitReady())
                    {
                        MessageBox.Show(BelneLia.RensaVex.Localization.Properties.Resources.EnergyAnalysis_forbiddenAddScenario, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }

                    if (!string.IsNullOrEmpty(_uiTreeNodekey))
                    {
                        string[] pathArray = _uiTreeNodekey.Split('.');

                        // The ribbon scenario count is bumped only for keys with at least two
                        // dot-separated parts. For "Proj1.Scenario(2)", the count on the "Proj1"
                        // ribbon info goes up by one.
                        if (pathArray.Length > 1)
                        {
                            EACFormFactory.EACTreeNodeRibbonInfo info = EACFormFactory.GetEACRibbonInfo(pathArray[0]);
                            if (info != null)
                            {
                                info.ScenarioCount = info.ScenarioCount + 1;
                            }
                        }
                    }

                    //prompt the user to select scenario
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                        new UpdateTreeEventArgs
                        {
                            //Used to select the FormCategory instance which was created by the event aggregator
                            Action = OperationEnum.Open,
                            Category = FormCategory.RetrofitProperties
                        });
                    
                    // The current node is re-selected with state { true } after the properties
                    // form is opened.
                    UITreeNodeSelectionEvent uiTreeEvent = UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UITreeNodeSelectionEvent>();
                    uiTreeEvent.Publish(new UITreeNodeSelectionArgs { NodeKey = _uiTreeNodekey, State = new object[] { true } });

                    //update tool bars accordingly, allow the user to modify heat exchangers
                    if (_scenarioCounter <= 0)
                        UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                            new WorkflowControlStateArgs
                            {
                                State = 3,
                                ControlType = WorkflowControl.RetrofitOperation,
                            });
                    else
                        UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                          new WorkflowControlStateArgs
                          {
                              State = 5,
                              ControlType = WorkflowControl.RetrofitOperation,
                          });

                    _scenarioCounter++;

                    // Selecting the new scenario clears both disable flags, which makes the add,
                    // relocate and modify commands eligible. The refresh call then republishes
                    // them so their tests are evaluated again.
                    _isScenarioNodeSelected = true;

                    _disableModifyHeatExchanger = false;
                    _disableRetrofitOpers = false;

                    RefreshEACRetrofitButtonsStatus();

                },
                arg =>
                {
                    if (!IsEACInstalled())
                    {
                        return false;
                    }

                    // Adding a scenario needs a running engine, not just an installed component.
                    if (!EnergyAnalysisInstance.IsEnginAlive)
                    {
                        return false;
                    }

                    string[] pathArray = _uiTreeNodekey.Split('.');
                    // The first key segment selects the ribbon info. A missing entry or a Disabled
                    // status turns the command off.
                    EACFormFactory.EACTreeNodeRibbonInfo info = EACFormFactory.GetEACRibbonInfo(pathArray[0]);
                    if (info != null && info.Status != EACFormFactory.EACTreeNodeRibbonStatus.Disabled)
                    {
                        if (pathArray.Length == 1 && pathArray[0] == "Project Comparison")
                        {
                            return false;
                        }
                        return true;
                    }
                    return false;
                });

                return _addScenarioCommand;
            }
        }

        /// <summary>
        /// Opens an energy-analysis case file by publishing a document-opened event for the hysys
        /// simulator. Tree updating and launching the analyzer are left to the event's subscribers,
        /// with this window's container passed as state.
        /// </summary>
        public void LoadEAFile(string CaseFilePath)
        {
            UnityContainerExtensions.Resolve<IEventAggregator>(UnityContainer).GetEvent<DocumentOpenedEvent>().Publish(
                new DocumentOpenedArgs()
                {

                    OpenedDocumentPath = CaseFilePath,
                    UpdateTree = true,
                    State = UnityContainer,
                    SimulatorName = "hysys",
                    DoNotLaunchEA = false,
                });

            return;
        }

        /// <summary>
        /// Raises PropertyChanged for the five scenario and heat-exchanger commands. Their getters
        /// then build new commands whose can-execute tests read the current flags.
        /// </summary>
        private void RefreshEACRetrofitButtonsStatus()
        {
            OnPropertyChanged(nameof(this.RemoveScenarioCommand));
            OnPropertyChanged(nameof(this.CompareScenariosCommand));
            OnPropertyChanged(nameof(this.ModifyXchangerCommand));
            OnPropertyChanged(nameof(this.RelocateXchangerCommand));
            OnPropertyChanged(nameof(this.AddXchangerCommand));
        }

        /// <summary>
        /// Deletes the selected retrofit scenario after the user confirms, and returns the toolbar
        /// to the base-case state.
        /// </summary>
        public System.Windows.Input.ICommand RemoveScenarioCommand
        {
            get

            {
                _deleteScenarioCommand = new DelegateCommand<object>(arg =>
                {
                    if (Container is null)
                    {
                        return;
                    }

                    if (!UITreeNodeHelper.ConfirmDeleteScenario())
                    {
                        return;
                    }

                    // Mirrors the increment in AddScenarioCommand: the ribbon count for the first
                    // key segment drops by one when the key has two or more parts.
                    if (!string.IsNullOrEmpty(_uiTreeNodekey))
                    {
                        string[] pathArray = _uiTreeNodekey.Split('.');

                        if (pathArray.Length > 1)
                        {
                            EACFormFactory.EACTreeNodeRibbonInfo info = EACFormFactory.GetEACRibbonInfo(pathArray[0]);
                            if (info != null)
                            {
                                info.ScenarioCount = info.ScenarioCount - 1;
                            }
                        }
                    }

                    //delete scenario by removing the selcted retro scenario from tree
                    UITreeNodeSelectionEvent uiTreeEvent = UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UITreeNodeSelectionEvent>();
                    // The node is selected with a Delete operation in its state before the rename
                    // and tree-delete events are published.
                    uiTreeEvent.Publish(new UITreeNodeSelectionArgs { NodeKey = _uiTreeNodekey, State = new object[] { true, OperationEnum.Delete } });

                    // Builds the artifact title from the trailing "Scenario(n)" of the key. For
                    // "Proj1.Scenario(2)" this gives "Scenario(2) Scenario". With no match the
                    // group value is empty and the result is " Scenario".
                    var artifactName = new Regex(@"(Scenario\(\d+\))$").Match(_uiTreeNodekey).Groups[1].Value + " " + "Scenario";
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                                          new WorkflowControlStateArgs
                                          {
                                              ControlType = WorkflowControl.RenameArtifactTitle,
                                              State = new object[] { artifactName, FormCategory.RetrofitProperties, -1 }
                                          });

                    //refresh at last
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                            new UpdateTreeEventArgs
                            {
                                //Used to delete the selected node
                                Action = OperationEnum.Delete,
                                Category = FormCategory.RetrofitProperties
                            });

                    //update tool bars accordingly, allow the user to modify heat exchanger by default(base case)
                    _isScenarioNodeSelected = false;
                    // After deletion no scenario is selected, so both flags disable heat-exchanger
                    // editing and the other retrofit operations until another scenario is
                    // selected.
                    _disableModifyHeatExchanger = true;
                    _disableRetrofitOpers = true;

                    RefreshEACRetrofitButtonsStatus();
                    return;
                },

                arg =>
                {

                    if (!IsEACInstalled())
                    {
                        return false;
                    }
                    // Enabled only when at least one scenario has been added, the key ends in
                    // "Scenario(n)" and the network is loaded.
                    return _scenarioCounter > 0 && new Regex(@"Scenario\(\d+\)$").IsMatch(_uiTreeNodekey) && _isLoadedReadyForHXNet;
                });

                return _deleteScenarioCommand;
            }
        }

        /// <summary>
        /// Opens the scenario comparison report and sets the retrofit toolbar to state 7.
        /// </summary>
        public System.Windows.Input.ICommand CompareScenariosCommand
        {
            get
            {
                _compareScenairosCommand = new DelegateCommand<object>(arg =>
                {
                    //activate SC report
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                       new UpdateTreeEventArgs
                       {

                           //Used to select the FormCategory instance which was created by the event aggregator
                           Action = OperationEnum.Open,
                           Category = FormCategory.ScenarioComparisonReport
                       });

                    //update tool bars accordingly
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                                          new WorkflowControlStateArgs
                                          {
                                              State = 7,
                                              ControlType = WorkflowControl.RetrofitOperation,
                                          });
                    return;

                },
                    e =>
                    {
                        if (!IsEACInstalled())
                        {
                            return false;
                        }
                        string[] pathArray = _uiTreeNodekey.Split('.');
                        if (pathArray.Length == 1 && pathArray[0] == "Project Comparison")
                        {
                            return false;
                        }
                        // Needs at least one scenario added in this session, as counted by
                        // _scenarioCounter.
                        return _scenarioCounter > 0;
                    });

                return _compareScenairosCommand;
            }
        }

        /// <summary>
        /// Opens the form for adding a heat exchanger to the selected scenario and shows a progress
        /// window.
        /// </summary>
        public System.Windows.Input.ICommand AddXchangerCommand
        {
            get
            {
                _addModifyXchangerCommand = new DelegateCommand<object>(arg =>
                {
                    if (Container is null)
                    {
                        return;
                    }

                    // Modify is disabled while an exchanger is being added, and its property is
                    // notified at once so the bound control greys out.
                    _disableModifyHeatExchanger = true;
                    OnPropertyChanged(nameof(this.ModifyXchangerCommand));
                    // Dashboard generation is turned off before the form opens.
                    EnergyAnalysisInstance.DashboardGenerate = false;

                    //prompt the user to modify the heat exchanger
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                        new UpdateTreeEventArgs
                        {
                            //Used to select the FormCategory instance which was created by the event aggregator
                            Action = OperationEnum.Open,
                            Category = FormCategory.HeatExchangerII
                        });

                    UITreeNodeSelectionEvent uiTreeEvent = UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UITreeNodeSelectionEvent>();
                    uiTreeEvent.Publish(new UITreeNodeSelectionArgs { NodeKey = _uiTreeNodekey, State = new object[] { true } });

                    // Toolbar state 6 is used once more than one scenario has been added,
                    // otherwise 4. Relocate and modify use the same rule.
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                          new WorkflowControlStateArgs
                          {
                              State = _scenarioCounter > 1 ? 6 : 4,
                              ControlType = WorkflowControl.RetrofitOperation,
                          });
                    // This name makes ShowProcessProgress drop any earlier progress window and
                    // open a new modal one titled with it.
                    ShowProcessProgress("heatexchanger2");

                },
                e =>
                {
                    if (!IsEACInstalled())
                    {
                        return false;
                    }
                    // Needs a selected scenario node, a loaded network and retrofit operations
                    // that are not disabled.
                    return _isScenarioNodeSelected && _isLoadedReadyForHXNet && !_disableRetrofitOpers;
                });

                return _addModifyXchangerCommand;
            }
        }

        /// <summary>
        /// Opens the heat-exchanger relocation form. It follows the same sequence as
        /// AddXchangerCommand but with a different form category and progress title.
        /// </summary>
        public System.Windows.Input.ICommand RelocateXchangerCommand
        {
            get
            {
                _relocateXchangerCommand = new DelegateCommand<object>(arg =>
                {
                    if (Container is null)
                    {
                        return;
                    }

                    _disableModifyHeatExchanger = true;
                    OnPropertyChanged(nameof(this.ModifyXchangerCommand));
                    EnergyAnalysisInstance.DashboardGenerate = false;

                    //prompt the user to modify the heat exchanger
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                        new UpdateTreeEventArgs
                        {
                            //Used to relocate the heat exchanger
                            Action = OperationEnum.Open,
                            Category = FormCategory.HeatExchanger
                        });

                    UITreeNodeSelectionEvent uiTreeEvent = UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UITreeNodeSelectionEvent>();
                    uiTreeEvent.Publish(new UITreeNodeSelectionArgs { NodeKey = _uiTreeNodekey, State = new object[] { true } });

                    //update tool bars accordingly
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                                          new WorkflowControlStateArgs
                                          {
                                              State = _scenarioCounter > 1 ? 6 : 4,
                                              ControlType = WorkflowControl.RetrofitOperation,
                                          });

                    ShowProcessProgress("heatexchanger3");

                },
                 e =>
                 {
                     if (!IsEACInstalled())
                     {
                         return false;
                     }
                     return _isScenarioNodeSelected && _isLoadedReadyForHXNet && !_disableRetrofitOpers;
                 });

                return _relocateXchangerCommand;
            }
        }

        /// <summary>
        /// Opens the form for modifying the selected heat exchanger. Unlike add and relocate, it
        /// leaves _disableModifyHeatExchanger unchanged.
        /// </summary>
        public System.Windows.Input.ICommand ModifyXchangerCommand
        {
            get
            {
                _modifyXchangerCommand = new DelegateCommand<object>(arg =>
                {
                    if (Container is null)
                    {
                        return;
                    }

                    EnergyAnalysisInstance.DashboardGenerate = false;

                    //prompt the user to modify the heat exchanger
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                        new UpdateTreeEventArgs
                        {
                            //Used to modify the selected heat exchanger
                            Action = OperationEnum.Open,
                            Category = FormCategory.HeatExchangerN
                        });

                    UITreeNodeSelectionEvent uiTreeEvent = UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UITreeNodeSelectionEvent>();
                    uiTreeEvent.Publish(new UITreeNodeSelectionArgs { NodeKey = _uiTreeNodekey, State = new object[] { true } });

                    //update tool bars accordingly
                    UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                                          new WorkflowControlStateArgs
                                          {
                                              State = _scenarioCounter > 1 ? 6 : 4,
                                              ControlType = WorkflowControl.RetrofitOperation,
                                          });

                    ShowProcessProgress("heatexchanger1");

                    return;
                },
          e =>
          {
              if (!IsEACInstalled())
              {
                  return false;
              }
              // On top of the add and relocate conditions, this also needs
              // _disableModifyHeatExchanger to be false. That flag is set by add, relocate and
              // scenario deletion, and cleared by adding a scenario.
              return _isScenarioNodeSelected && !_disableModifyHeatExchanger && _isLoadedReadyForHXNet && !_disableRetrofitOpers;
          });

                return _modifyXchangerCommand;
            }
        }

        /// <summary>
        /// Works in two modes. A plain value such as a window title opens the progress window
        /// modally. An object array whose first element is "Message" updates the existing window
        /// with a status code, a solution number, a log file and a progress value.
        /// </summary>
        private void ShowProcessProgress(object arg)
        {
            // For the four known title strings, any existing window is discarded so a new one is
            // built below. Any other plain value reuses the current window.
            if (null != _progress && arg != null && !(arg is object[]))
            {
                if (string.Compare(arg.ToString(), "analyzer", true) == 0
                    || string.Compare(arg.ToString(), "heatexchanger1", true) == 0
                    || string.Compare(arg.ToString(), "heatexchanger2", true) == 0
                    || string.Compare(arg.ToString(), "heatexchanger3", true) == 0)
                {
                    _progress = null;
                }
            }

            if (null == _progress)
            {
                // Created on demand, so a "Message" update that arrives with no window also builds
                // one before applying the values.
                _progress = new ProcessBarWindow(60, UnityContainerExtensions.Resolve<IEventAggregator>(Container));
            }

            var list = arg as object[];
            // An array whose first element is not "Message" does nothing at all.
            if (list != null && list.Length > 1)
            {
                if (string.Compare(list[0].ToString(), "Message", true) == 0)
                {
                    // The status must parse as an integer, otherwise int.Parse throws. A missing
                    // or null solution number becomes 0, and a missing or null log file becomes an
                    // empty string.
                    var state = int.Parse(list[1].ToString());
                    _progress.SolutionNumber = list.Length > 2 ? int.Parse((list[2] ?? 0).ToString()) : 0;
                    _progress.SolutionFoundStatus = state;
                    _progress.LogFile = list.Length > 3 ? (list[3] ?? string.Empty).ToString() : string.Empty;

                    // For these three codes, a five-second dispatcher timer publishes a close
                    // request to the status report. The timer stops itself on its first tick, so
                    // the request is sent once.
                    if (state == 28 || state == 7 || state == 31)
                    {
                        DispatcherTimer timer = new DispatcherTimer()
                        {
                            Interval = new TimeSpan(0, 0, 5),
                        };
                        timer.Tick += (sender, e) =>
                        {
                            if (sender is DispatcherTimer innerTimer)
                            {
                                innerTimer.Stop();
                            }

                            UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<WorkflowControlStateEvent>().Publish(
                                new WorkflowControlStateArgs
                                {
                                    State = "close",
                                    ControlType = WorkflowControl.StatusReport,
                                });
                        };
                        timer.Start();
                    }
                    else if (state == 36)
                    {

                    }
                    else if (state == 37)
                    {
                        //update progress percentage
                        if (list.Length > 4 && list[4] != null && double.TryParse(Convert.ToString(list[4], CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                        {
                            // The value is multiplied by 100 before the int cast, so 1 shows as
                            // 100. Only a value that parses as a number is applied.
                            _progress.ProgressValue = (int)(value * 100);
                            return;
                        }
                    }
                    else
                    {
                        // Any other status code publishes a tree Delete for the current node key.
                        UnityContainerExtensions.Resolve<IEventAggregator>(Container).GetEvent<UpdateTreeEvent>().Publish(
                           new UpdateTreeEventArgs
                           {
                               Action = OperationEnum.Delete,
                               State = _uiTreeNodekey,
                           });
                    }
                }
            }
            else
            {
                if (null != arg)
                {
                    // The plain argument becomes the window title, for example "heatexchanger1".
                    _progress.WindowTitle = arg.ToString();
                }

                // Centres the window over this one. With Left 100, ActualWidth 800 and a progress
                // width of 400, Left becomes 100 + (800 − 400) / 2 = 300.
                _progress.Left = this.Left + (this.ActualWidth - _progress.Width) / 2;
                _progress.Top = this.Top + (this.ActualHeight - _progress.Height) / 2;
                // ShowDialog is modal and blocks the calling command until the progress window
                // closes.
                _progress.ShowDialog();
            }
        }
    }
}
