/*
 * Coordinates the shell's navigation groups with the active document and the HYSYS session.
 * SetupForActiveMode selects the navigator group that matches the document's active mode, or
 * collapses the navigator when no document is active. OnExecuteSwitchWorkspaceCommand and
 * OnSelectedNavigationGroupChanging decide whether a switch may happen by reading session values
 * through IAppSsn, and refuse a switch by setting Cancel on the event args.
 * OnRestoringScreenLayoutFromWorkspace removes screens from a workspace before the base class
 * restores its layout, or replaces the restore entirely. Messages sent to the session are placed
 * between ToWPFActivate and ToWPFReady calls, and _changingGroups is set at the start of each
 * group change and cleared on every refused path.
 */
using BelneLia.RensaVex;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Engineering.Controls.FileMenu;
using BelneLia.EquipmentAnalysis.Infrastructure;
using BelneLia.EquipmentAnalysis.UserInterface;
using BelneLia.HtmlHelp.HelpIntegration;
using BelneLia.Visualisation.CommonShell;
using HysysShell.Infrastructure;
using Infragistics.Windows.OutlookBar;
using Infragistics.Windows.Ribbon;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
using Belnelia.EnergyAnalysis.Integration;
using BelneLia.ActivationDashboard.EconomicAnalysis;
namespace HysysShell
{
  public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
  {
    /// <summary>
    /// The method syncs the navigator, outlook bar, ribbon and menu to the active document. When
    /// Application is not a HysysApplication, all of that is skipped and only the palette refresh
    /// and the scripting-ready call at the end run.
    /// </summary>
    private void SetupForActiveMode()
    {
      var app = Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;
      if (app != null)
      {
        foreach (NavigatorView view in NavigatorBar.NavigatorViews)
        {
          view.DefaultWorkspace = null;
        }
        try
        {
          // The flag stays true for every IsSelected change made inside this try block. The
          // finally clause clears it even when a step throws.
          _suppressNavigationGroupChangedProcess = true;

          if (app.ActiveDocument == null)
          {
            // With no active document, this closes every document screen and any screen whose
            // factory key matches the dashboard key, ignoring case.
            CloseScreens((x) => x.IsDocumentScreen || string.Equals(x.ScreenFactoryKey, "DashboardScreenFactoryKey", StringComparison.InvariantCultureIgnoreCase));
            if (this.NavigatorBar.SelectedGroup != null)
            {
              this.NavigatorBar.SelectedGroup.IsSelected = false;
            }
            // FindName returns null when the template has no part of this name or the template is
            // not applied yet. In that case the navigator is neither shrunk nor collapsed.
            XamOutlookBar XamOutlookBarCtrl = this.NavigatorBar.Template.FindName("PART_OutlookBar", this.NavigatorBar) as XamOutlookBar;
            if (XamOutlookBarCtrl != null)
            {
              XamOutlookBarCtrl.Width = 0;
              this.NavigatorBar.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The resources tab is chosen only when no inactive documents remain and the ribbon is
            // expanded. First throws if no tab has this name.
            if (app.InactiveDocuments.Count == 0 && !this.xamRibbon.IsMinimized)
            {
              xamRibbon.SelectedTab = xamRibbon.Tabs.Where(x => { return x.Name == "Get_Resources"; }).First();
            }
          }
          else
          {
            // Each mode maps to one group key. The group is looked up with FirstOrDefault, and
            // IsSelected is set only when the group exists and is not already selected. Modes
            // other than these four leave the selection unchanged.
            if (app.ActiveDocument.ActiveMode == ProblemModes.Basis)
            {
              NavigatorView sessionGroup = (from view in NavigatorBar.NavigatorViews where view.Key == (NavigationGroupKeys.SimulationGroup) select view).FirstOrDefault();
              if (sessionGroup != null)
              {
                if (!sessionGroup.IsSelected)
                {
                  sessionGroup.IsSelected = true;
                }
              }
            }
            else if (app.ActiveDocument.ActiveMode == ProblemModes.Properties)
            {
              NavigatorView uiGroup = (from view in NavigatorBar.NavigatorViews where view.Key == (NavigationGroupKeys.PropertiesGroup) select view).FirstOrDefault();
              if (uiGroup != null)
              {
                if (!uiGroup.IsSelected)
                {
                  uiGroup.IsSelected = true;
                }
              }
            }
            else if (app.ActiveDocument.ActiveMode == ProblemModes.Safety)
            {
              NavigatorView psvPlusGroup = (from view in NavigatorBar.NavigatorViews where view.Key == (NavigationGroupKeys.PSVPlusGroup) select view).FirstOrDefault();
              if (psvPlusGroup != null)
              {
                if (!psvPlusGroup.IsSelected)
                {
                  psvPlusGroup.IsSelected = true;
                }
              }
            }
            else if (app.ActiveDocument.ActiveMode == ProblemModes.EnergyAnalysis)
            {
              NavigatorView energyAnalysisGroup = (from view in NavigatorBar.NavigatorViews where view.Key == (NavigationGroupKeys.EnergyAnalysisGroup) select view).FirstOrDefault();
              if (energyAnalysisGroup != null)
              {
                if (!energyAnalysisGroup.IsSelected)
                {
                  energyAnalysisGroup.IsSelected = true;
                }
              }
            }
            // The menu is updated for every mode. The outlook bar width returns to 200, which
            // reverses the zero width set when no document was active.
            UpdateMenu(app.ActiveDocument.ActiveMode);
            XamOutlookBar XamOutlookBarCtrl = this.NavigatorBar.Template.FindName("PART_OutlookBar", this.NavigatorBar) as XamOutlookBar;
            if (XamOutlookBarCtrl != null)
            {
              XamOutlookBarCtrl.Width = 200;
            }
          }
        }
        finally
        {
          _suppressNavigationGroupChangedProcess = false;
        }
      }

      // This runs whatever the application type is, so palette bindings re-query CanExecute and
      // CanPaletteOpen after every mode setup.
      if (_showPaletteCommand != null)
      {
        _showPaletteCommand.RaiseCanExecuteChanged();
        OnPropertyChanged("CanPaletteOpen");
      }
      IAppSsn.ToWPFScriptingReady();
    }

    /// <summary>
    /// The dashboard presenter's block and unblock events map directly to locking and unlocking
    /// input on the shell.
    /// </summary>
    private void dashboardPresenter_UnBlockFlowSheetUIEvent(object sender, EventArgs e)
    {
      LockForInput(false);
    }

    private void dashboardPresenter_BlockFlowSheetUIEvent(object sender, EventArgs e)
    {
      LockForInput(true);
    }

    protected override void OnRestoringScreenLayoutFromWorkspace(RestoringScreenLayoutFromWorkspaceEventArgs eventArgs)
    {
      var app = Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;
      var doc = app.ActiveDocument;

      // The comparison ignores case, because string.Compare is called with ignoreCase true.
      bool isGoingBackToPSV = string.Compare(NavigationGroupKeys.PSVPlusGroup, eventArgs.Workspace.NavigationGroupToSelect, true) == 0;

      // A PSV workspace restore is replaced outright when the group was not just changed by a
      // selection and the document is not in Safety mode. In that case all screens are closed, the
      // default layout for the current mode is built instead, and the restore is cancelled.
      if (isGoingBackToPSV
        && !_selectedNavGroupJustChanged && doc.ActiveMode != ProblemModes.Safety)
      {
        if (doc != null)
        {
          //leave equipment analysis environment
          IAppSsn.ToWPFActivate();
          // The leave message uses the forced send and sits between the activate and ready calls,
          // like the other session messages here.
          IAppSsn.SendMsgToSessionForced("Document.0:LeaveEquipmentAnalysisEnvironment");
          IAppSsn.ToWPFReady();
        }

        // The predicate accepts every non-null screen, so every open screen is closed before the
        // default layout is built.
        CloseScreens(x => x != null);
        if (doc.ActiveMode == ProblemModes.Basis)
        {
          var dataCreator = UnityContainer.Resolve<IHysysViewableCreator>();
          string strFlwsTagName;
          // The flowsheet's TagName is read from a viewable found by moniker under the root. For
          // example, a tag of "Main" produces the layout title "Flowsheet Main".
          strFlwsTagName = dataCreator.GetViewableFromMoniker(dataCreator.GetRootViewable(), "Document.0/Flowsht.301").GetTextValue("TagName");
          OnDefaultSimulationLayout("Flowsheet " + strFlwsTagName);
        }
        else if (doc.ActiveMode == ProblemModes.Properties)
        {
          OnDefaultPropertiesLayout(false);
        }
        // Setting Cancel here stops the workspace layout from being applied over the default
        // layout that was just opened.
        eventArgs.Cancel = true;

        return;
      }

      if (isGoingBackToPSV)
      {
        WorkspaceScreenDataCollection col = eventArgs.Workspace.Screens;
        // The loop walks backwards so that RemoveAt does not shift items that are still to be
        // visited. For example, with Count 3, removing index 2 leaves indexes 1 and 0 where they
        // were.
        for(int x=col.Count-1; x>=0; x--)
        {
          PSVScreenSubject subject = col[x].ScreenSubject as PSVScreenSubject;
          // PSV screens other than the pipe configuration view are dropped when their NodeKey is
          // null or no longer resolves to a node in the document's case.
          if (subject != null && subject.Id != PSVctrlIDs.PSVPipeConfigurationView)
          {
            if (subject.NodeKey == null)
            {
              col.RemoveAt(x);
              continue;
            }

            if (doc.Case.ResolveNode(subject.NodeKey) == null)
            {
              col.RemoveAt(x);
            }
          }
        }
      }

      //If we are loading a new document, don't store the screens
      if (bInNewDoc)
      {
        // Cancel is set but the method does not return here, so the palette handling and the base
        // call below still run.
        eventArgs.Cancel = true;
      }

      var needRestorePalette = false;
      // When the session reports the flowsheet type as "Flowsheet", any palette screen is taken
      // out of the workspace before the base restore and reopened afterwards.
      if(IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType") == "Flowsheet")
      {
        var palette = eventArgs.Workspace.Screens.
          Where(screen => screen.ScreenFactoryKey == ScreenFactoryKeys.PaletteScreenFactory).
          FirstOrDefault();
        if(palette != null)
        {
          eventArgs.Workspace.Screens.Remove(palette);
          needRestorePalette = true;
        }
      }

      base.OnRestoringScreenLayoutFromWorkspace(eventArgs);

      if(needRestorePalette)
      {
        // BeginInvoke at Input priority queues OpenPalette, so it runs after this restore has
        // returned rather than during it.
        Dispatcher.BeginInvoke(new Action(() => { OpenPalette(); })
          , DispatcherPriority.Input);
      }
    }    

    protected override void OnExecuteSwitchWorkspaceCommand(BelneLia.Visualisation.CommonShell.ExecuteSwitchWorkspaceEventArgs args)
    {
      // The current layout is saved into a throwaway workspace only to learn which group is
      // selected now.
      ShellWorkspace oldWorkspace = new ShellWorkspace();
      SaveScreenLayoutToWorkspace(oldWorkspace);
      string currentGroup = oldWorkspace.NavigationGroupToSelect;

      string movingToGroup = args.NewWorkspace.NavigationGroupToSelect;
      // The checks run in this order: leaving Properties, then leaving Simulation, then entering
      // PSV from another group. The first check that fails cancels the switch. Switching to the
      // same group triggers none of them.
      if (string.Equals(currentGroup, NavigationGroupKeys.PropertiesGroup, StringComparison.InvariantCultureIgnoreCase)
        && !string.Equals(movingToGroup, NavigationGroupKeys.PropertiesGroup, StringComparison.InvariantCultureIgnoreCase))
      {
        if (!IsOKToLeaveBasisEnvironment())
        {
          args.Cancel = true;
          return;
        }
      }
      if (string.Equals(currentGroup, NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase)
        && !string.Equals(movingToGroup, NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase))
      {
        if (!IsOKToLeaveSimulationEnvironment())
        {
          args.Cancel = true;
          return;
        }
      }
      if (!string.Equals(currentGroup, NavigationGroupKeys.PSVPlusGroup, StringComparison.InvariantCultureIgnoreCase)
        && string.Equals(movingToGroup, NavigationGroupKeys.PSVPlusGroup, StringComparison.InvariantCultureIgnoreCase))
      {
        if (!IsOKToEnterPSVEnvironment(((BelneLia.RensaVex.Modules.HysysApplication.HysysApplication)Application).ActiveDocument))
        {
          args.Cancel = true;
          return;
        }
      }
    }

    /// <summary>
    /// Each session value of 0 refuses the switch, and any other value allows it. Both values must
    /// be nonzero to return true.
    /// </summary>
    private bool IsOKToLeaveBasisEnvironment()
    {
      // check for LeaveBasis status; do not perform NavGroup switch if in ERROR
      if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.400") == 0)
        return false;

        // check for LeaveOil status; do not perform NavGroup switch if in ERROR
        if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.402") == 0)
        return false;

      return true;
    }

    private bool IsOKToLeaveSimulationEnvironment()
    {
      // check for LeaveFlowsheet status; do not perform NavGroup switch if in ERROR
      if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.403") == 0)
        return false;

      return true;
    }

    /// <summary>
    /// A document with no AspenDataShare gets an error message box and a refusal before the session
    /// value is read.
    /// </summary>
    internal bool IsOKToEnterPSVEnvironment(IHysysDocument document)
    {
      // Hysys Equipment Analysis
      if (document.AspenDataShare == null)
      {
        MessageBox.Show(BelneLia.EquipmentAnalysis.PSVControlResources.FormResource.AdbTopIsNull,
                        SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Error);
        return false;
      }

      // check for EqnAnalysis status; do not perform NavGroup switch if in ERROR
      if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.405") == 0) return false;
      return true;
    }

    internal void SetPSVGroupSelected(bool selected)
    {
      var navigatorViews = NavigatorBar.NavigatorViews;

      // Keys are matched here with an ordinal, case-sensitive comparison. When there are no views
      // or no PSV view, the method does nothing.
      var psvPlusGrp = navigatorViews?.FirstOrDefault(v => string.Equals(v.Key, NavigationGroupKeys.PSVPlusGroup));

      if (psvPlusGrp == null)
        return;
      psvPlusGrp.IsSelected = selected;
    }

    internal void SetSimulationGroupSelected(bool selected)
    {
      var navigatorViews = NavigatorBar.NavigatorViews;

      var simGrp = navigatorViews?.FirstOrDefault(v => string.Equals(v.Key, NavigationGroupKeys.SimulationGroup));

      if (simGrp == null)
        return;
      simGrp.IsSelected = selected;
    }

    /// <summary>
    /// The gates run in order, and each refusal sets Cancel, clears _changingGroups and returns.
    /// Only a change that passes every gate reaches the base call, with _changingGroups still true.
    /// </summary>
    protected override void OnSelectedNavigationGroupChanging(SelectedNavigationGroupChangingEventArgs eventArgs)
    {
      _changingGroups = true;
      // While the energy analysis agent is finding design changes, any switch that does not come
      // from screen synchronization is refused. A synchronized switch skips this check.
      if (!eventArgs.IsFromScreenSynchronization && UnityContainer != null && _energyAnalysis != null && _energyAnalysis.IsEnginAlive)
      {
        BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisAgent agent = UnityContainer.Resolve<BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisAgent>();
        if (agent != null)
        {
          if (agent.IsFindingDesignChanges.GetValueOrDefault(false))
          {
            eventArgs.Cancel = true;
            _changingGroups = false;
            return;
          }
        }
      }

      // When leaving Properties is refused, the simulation view is also deselected if it was
      // selected.
      if (eventArgs.CurrentGroup != null && string.Equals(eventArgs.CurrentGroup.Key, NavigationGroupKeys.PropertiesGroup, StringComparison.InvariantCultureIgnoreCase))
      {
        if (!IsOKToLeaveBasisEnvironment())
        {
          eventArgs.Cancel = true;
          NavigatorView senView = (from view in NavigatorBar.NavigatorViews where view.Key == (NavigationGroupKeys.SimulationGroup) select view).FirstOrDefault();
          if (senView != null)
          {
            if (senView.IsSelected)
            {
              senView.IsSelected = false;
            }
          }
          _changingGroups = false;
          return;
        }
      }
      else if (eventArgs.CurrentGroup != null && string.Equals(eventArgs.CurrentGroup.Key, NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase))
      {
        if (!IsOKToLeaveSimulationEnvironment())
        {
          eventArgs.Cancel = true;
          _changingGroups = false;
          return;
        }
        else
        {
          // When leaving Simulation is allowed and the document runs in dynamics, the solver is
          // put on hold before the switch.
          var doc = ((BelneLia.RensaVex.Modules.HysysApplication.HysysApplication)Application).ActiveDocument as HysysDocument;
          if (doc != null)
          {
            if (doc.IsDynamics == true)
            {
              doc.IsSolverHolding = true;
            }
          }
        }
      }
      else if (eventArgs.CurrentGroup != null && (string.Compare(NavigationGroupKeys.PSVPlusGroup, eventArgs.CurrentGroup.Key, true) == 0) && eventArgs.IsFromScreenSynchronization)
      {
        //changes group will cause pop-up of EAVDR form from ExchangerDesign form, which cause problem
        eventArgs.Cancel = true;
        _changingGroups = false;
        return;
      }

      if (eventArgs.NewGroup != null && (string.Compare(NavigationGroupKeys.EnergyAnalysisGroup, eventArgs.NewGroup.Key, true) == 0))
      {
        var doc = ((BelneLia.RensaVex.Modules.HysysApplication.HysysApplication)Application).ActiveDocument;
        // Energy analysis setup runs only when the engine is alive or activation is done.
        // Otherwise the switch continues without syncing, and the button state is left unchanged.
        if (EnergyAnalysisInstance.IsEnginAlive || UnityContainer.Resolve<BelneLia.ActivationDashboard.Infrastructure.Contracts.IEnergyAnalysisMessenger>().IsActivationDone)
        {
          if (!doc.IsEnergyAnalyzerInit)
          {
            doc.IsEnergyAnalyzerInit = true;
          }

          SyncChangesToEnergyAnalysisComponent();

          // These fields and notifications make bound ribbon buttons and commands re-read their
          // visibility and CanExecute state after the transfer.
          _isTransfered = true;
          _refreshButtonVisible = Visibility.Visible;

          // For Initial Status Regression
          OnPropertyChanged(nameof(AddSavingPotentialsButtonVisible));
          OnPropertyChanged(nameof(RefreshButtonVisible));
          OnPropertyChanged(nameof(AddScenarioCommand));
          OnPropertyChanged(nameof(EACAddProjectCommand));
          OnPropertyChanged(nameof(AddSavingPotentialsCommand));
          OnPropertyChanged(nameof(ViewCopyIndepentlyCommand));
          OnPropertyChanged(nameof(EACRemoveProjectCommand));
          OnPropertyChanged(nameof(EACCompareProjectCommand));
          OnPropertyChanged(nameof(CompareScenariosCommand));
        }
      }
      else if (eventArgs.NewGroup != null && (string.Compare(NavigationGroupKeys.PSVPlusGroup, eventArgs.NewGroup.Key, true) == 0))
      {
        var doc = ((BelneLia.RensaVex.Modules.HysysApplication.HysysApplication)Application).ActiveDocument;

        // The safety environment is initialized only once per document, before the entry check
        // reads the document's data share.
        if ((doc != null) && (!doc.IsSafetyAnalysisInitialized))
        {
          doc.InitializeSafetyEnvironment();
        }

        if (!IsOKToEnterPSVEnvironment(doc))
        {
          eventArgs.Cancel = true;
          _changingGroups = false;

          // Deselecting the PSV view after a refusal is best effort, and any exception it throws
          // is discarded.
          try
          {
            SetPSVGroupSelected(false);
          }
          catch (Exception)
          {
          }

          return;

        }
      }

      if (eventArgs.NewGroup != null)
      {
        // prevent switching into environment before econ dashboard is not loaded
        if (string.Compare(NavigationGroupKeys.PropertiesGroup, eventArgs.NewGroup.Key, true) == 0
          || string.Compare(NavigationGroupKeys.EnergyAnalysisGroup, eventArgs.NewGroup.Key, true) == 0)
        {
          if (_bEconDashboardRunning)
          {
            eventArgs.Cancel = true;
            _changingGroups = false;
            return;
          }
        }
      }

      // Leaving Properties toward a real group sends LeaveOil, then EnteringSim when the target is
      // Simulation, then LeaveBasis, in that order. This happens only when the session value
      // checked below is nonzero.
      if (eventArgs.CurrentGroup != null && string.Equals(eventArgs.CurrentGroup.Key, NavigationGroupKeys.PropertiesGroup, StringComparison.InvariantCultureIgnoreCase)
         && eventArgs.NewGroup != null)
      {
        // check for LeaveOil status; do not perform NavGroup switch if in ERROR
        if (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.402") == 0)
        {
          eventArgs.Cancel = true;
          _changingGroups = false;
          return;
        }
        else
        {
          IAppSsn.ToWPFActivate();
          IAppSsn.SendMsgToSession("Document.0:LeaveOil");
          IAppSsn.ToWPFReady();

          if (string.Equals(eventArgs.NewGroup.Key, NavigationGroupKeys.SimulationGroup, StringComparison.InvariantCultureIgnoreCase))
            IAppSsn.SendMsgToSession("Document.0:EnteringSim");

          IAppSsn.ToWPFActivate();
          IAppSsn.SendMsgToSession("Document.0:LeaveBasis");
          IAppSsn.ToWPFReady();
        }
      }

      // A change with no target group is refused. This comes after the Properties messages, and
      // those were sent only when NewGroup was non-null.
      if (eventArgs.NewGroup == null)
      {
        eventArgs.Cancel = true;
        _changingGroups = false;
        return;
      }

      // When the active screen is a calibration form, the session's environment is returned to the
      // calling flowsheet before the group is left.
      if (ActiveDocumentScreen != null && HasActiveDocument(null) && !ClosingCase && ActiveDocumentScreen.ScreenSubject is HysysFormScreenSubject)
      {
        HysysFormScreenSubject subject = ActiveDocumentScreen.ScreenSubject as HysysFormScreenSubject;
        //If the current Screen is a calibration screen, we will be closing this screen after the user leaves the navigation group.  This change is needed to prevent
        // leaving the group prior to the inforamtion being collected into the observed datagrid.
        if (subject.IsCalibration)
        {
          // The calling object's handle comes from the form arguments. Without a handle, no
          // session call is made and the switch continues.
          long? handle = subject.ShowFormArgs.Parameters["handle"] as long?;
          bool calledFromComparisonScreen = false;
          if (handle.HasValue)
          {
            var contextDataObject = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(handle.Value);
            IHysysViewable contextDoc = contextDataObject.GetAttachedObject("Document", false);
            BelneLia.RensaVex.Modules.HysysApplication.HysysApplication hysysApp = Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;

            if(hysysApp!=null && hysysApp.InactiveDocuments != null)
            {
              // A form whose owning document handle matches an inactive document is treated as
              // opened from a comparison screen, and the session steps are skipped.
              calledFromComparisonScreen = hysysApp.InactiveDocuments.FirstOrDefault(doc => (doc.Handle == contextDoc.ViewableHandle())) != null;
            }

            if (!calledFromComparisonScreen)
            {
              //Before continue, set the environment to the calling form.
              IAppSsn.ToWPFActivate();
              long currentObjectHandle = 0;
              currentObjectHandle = IAppSsn.CurrentFlowsheetObject();
              // The flowsheet environment is changed only when the handle differs from the
              // session's current flowsheet object.
              if (handle.Value != currentObjectHandle)
              {
                IAppSsn.FlowsheetSetEnvironment(handle.Value);
              }

              // Give HYSYS a chance to clean up operations like the Hypo Manager, while the current navgroup reflects the 
              // environment/form that the command executed from.
              // Otherwise, the Hypo Manager (whose parent form is a calibration form) flickers as the parent form is closed, then reopens.
              bool doneMessage = IAppSsn.SendMsgToSession("Document.0/FlowSht.301:ReturnToSimulation");
              IAppSsn.ToWPFReady();
              // If the session reports that ReturnToSimulation was not done, the group change is
              // refused.
              if (!doneMessage)
              {
                eventArgs.Cancel = true;
                _changingGroups = false;
                return;
              }
            }
          }
        }
      }

      // Reached only when every gate above has passed. _changingGroups stays true when the base
      // class is called.
      base.OnSelectedNavigationGroupChanging(eventArgs);
    }
  }
}
