/*
 * Builds the command that starts an energy analysis run from the shell window. Its execute action
 * gathers constraints for the selected project, copies them into EnergyAnalysisInstance, and hands
 * them to StartEACExcute on a new thread. The calling thread does not wait for that work. It
 * publishes tree, workflow and data-source events through the container's event aggregator and
 * moves the project's ribbon status forward. Its can-execute test requires an installed analyzer,
 * complete user values, a successful solver, and a selected node other than the comparison root.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Belnelia.EnergyAnalysis.UserInterface;
using Belnelia.EnergyAnalysis.ClassLibrary;

namespace HysysShell
{
    /// <summary>
    /// Interaction logic for the HysysShellWindow.
    /// </summary>
    public partial class HysysShellWindow : CommonShellWindow, INotifyPropertyChanged, IDialogManager
    {
        public ICommand StartEACCommand
        {
            // Each read builds a new DelegateCommand and stores it in _startEACCommand, so a
            // binding that re-reads the property gets a fresh can-execute evaluation.
            get
            {
                _startEACCommand = new DelegateCommand<object>(obj =>
                    {
                        // The project is the first dot-separated segment of the tree key:
                        // "Alpha.Scenario 1" gives "Alpha", while a null or empty key falls back
                        // to "Project 1".
                        var m_project_name = string.IsNullOrEmpty(_uiTreeNodekey) ? "Project 1" : _uiTreeNodekey.Split('.')[0];
                        double globalMin;
                        IList<string> simNameLists;
                        Collection<BackDoorMessage> myBackDoorMessages;
                        PrepareEnergyAnalysisConstraints(m_project_name, out globalMin, out simNameLists,
                            out myBackDoorMessages);
                        EnergyAnalysisInstance.GlobalDeltaMinTemperature = globalMin;

                        // Clearing before adding keeps messages from a previous run out of the
                        // shared instance.
                        EnergyAnalysisInstance.BackDoorMessage.Clear();
                        foreach (var msg in myBackDoorMessages)
                        {
                            EnergyAnalysisInstance.BackDoorMessage.Add(msg);
                        }

                        var app = Application as HysysApplication;
                        //start a thread to execute eac logic.
                        var pThread = new Thread((arg) =>
                          {
                              StartEACExcute(arg);
                          });
                        // All inputs travel in one object array, which StartEACExcute receives as
                        // its single argument. The thread is not joined, so every step below runs
                        // while the analysis may still be in progress.
                        pThread.Start(new object[] { Container, EnergyAnalysisInstance, simNameLists, globalMin, m_project_name, app.ActiveDocument.CaseFilePath });

                        var events = Container.Resolve<IEventAggregator>();

                        var updateArgs = new UpdateTreeEventArgs()
                        {
                            Action = OperationEnum.ValidFormat,
                            Category = FormCategory.SystemAEOP,
                        };

                        events.GetEvent<UpdateTreeEvent>().Publish(updateArgs);

                        EACFormFactory.EACTreeNodeRibbonInfo info;
                        //查看是否是子节点。
                        string[] names = (_uiTreeNodekey ?? string.Empty).Split('.');
                        // Only a scenario key such as "Alpha.Scenario 1" has more than one
                        // segment, and then its parent "Alpha" is marked as executed. A null key
                        // becomes "", which splits to one empty segment and skips this.
                        if (names.Length > 1)
                        {
                            info = EACFormFactory.GetEACRibbonInfo(names[0]);
                            if (info != null)
                            {
                                info.Status = EACFormFactory.EACTreeNodeRibbonStatus.HaveExcuted;
                            }
                        }

                        _refreshButtonVisible = System.Windows.Visibility.Visible;
                        OnPropertyChanged("AddSavingPotentialsButtonVisible");
                        OnPropertyChanged("RefreshButtonVisible");

                        // Raising these names makes bindings re-read the command properties after
                        // the transfer flag changes.
                        _isTransfered = true;
                        OnPropertyChanged("EACAddProjectCommand");
                        OnPropertyChanged("AddScenarioCommand");
                        OnPropertyChanged("AddSavingPotentialsCommand");
                        OnPropertyChanged("ViewCopyIndepentlyCommand");
                        OnPropertyChanged("EACRemoveProjectCommand");
                        OnPropertyChanged("EACCompareProjectCommand");
                        OnPropertyChanged("CompareScenariosCommand");

                        WorkflowControlStateArgs workflowControlStateArgs = new WorkflowControlStateArgs()
                        {
                            State = 2,
                            ControlType = WorkflowControl.System
                        };
                        events.GetEvent<WorkflowControlStateEvent>().Publish(workflowControlStateArgs);
                        ShowProcessProgress("analyzer");

                        DataSourceChangedEventArgs dese = new DataSourceChangedEventArgs()
                        {
                            SourceType = DataSourceTypeEnum.EAC
                        };
                        events.GetEvent<DataSourceChangedEvent>().Publish(dese);

                        // The lookup uses the derived project name, so for "Alpha.Scenario 1" the
                        // entry marked above now moves on to HavePerformCalculation. If no entry
                        // is found, the status stays as it is and no command notifications are
                        // raised.
                        info = EACFormFactory.GetEACRibbonInfo(m_project_name); 
                        if (info != null)
                        {
                            info.Status = EACFormFactory.EACTreeNodeRibbonStatus.HavePerformCalculation;
                            OnPropertyChanged("EACAddProjectCommand");
                            OnPropertyChanged("AddScenarioCommand");
                            OnPropertyChanged("AddSavingPotentialsCommand");
                            OnPropertyChanged("ViewCopyIndepentlyCommand");
                            OnPropertyChanged("EACRemoveProjectCommand");
                            OnPropertyChanged("EACCompareProjectCommand");
                            OnPropertyChanged("CompareScenariosCommand");
                        }
                    }, obj =>
                    {
                        if (!IsEACInstalled())
                        {
                            return false;
                        }

                        if (_isUserSpecifyValueCompletely && _isSolverSuccess)
                        {
                            var names = (_uiTreeNodekey ?? string.Empty).Split('.');
                            // The comparison root is excluded only by exact match on a one-segment
                            // key; "Project Comparison.X" has two segments and still enables the
                            // command.
                            if (names.Length == 1 && names[0] == "Project Comparison")
                            {
                                return false;
                            }

                            return true;
                        }
                        return false;
                    });
                return _startEACCommand;
            }
        }
    }
}
