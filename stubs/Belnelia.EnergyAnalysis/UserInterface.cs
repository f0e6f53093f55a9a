// Stand-in for the energy analysis user interface (Belnelia.EnergyAnalysis.UserInterface): its Prism events and their arguments, the tree operations and form categories, the form factory's ribbon state.
using System;
using System.Collections.Generic;
using Microsoft.Practices.Composite.Presentation.Events;

namespace Belnelia.EnergyAnalysis.UserInterface
{
    /// <summary>What a tree update does.</summary>
    public enum OperationEnum
    {
        Add,
        Delete,
        Open,
        RefreshSimulation,
        Remove,
        Select,
        ValidFormat,
    }

    /// <summary>The kinds of energy analysis form.</summary>
    public enum FormCategory
    {
        Compare,
        EnergyAnalysisCaseDocument,
        HeatExchanger,
        HeatExchangerII,
        HeatExchangerN,
        Layout,
        Project,
        RetrofitProperties,
        ScenarioComparisonReport,
        Setup,
        SystemAEOP,
    }

    /// <summary>The workflow controls whose state the analysis reports.</summary>
    public enum WorkflowControl
    {
        CompareScenarios,
        ProgressCommand,
        RenameArtifactTitle,
        RetrofitOperation,
        StatusReport,
        System,
        UserSpecification,
        hightlightRibbonButtonOff,
    }

    /// <summary>The levels of a status shown by the host.</summary>
    public enum StatusLevel
    {
        /// <summary>The default: no particular level.</summary>
        None,
        Updated,
        ExceptionDetected,
    }

    /// <summary>Carries the document opened and how the analysis is to take it.</summary>
    public partial class DocumentOpenedArgs : EventArgs
    {
        public string OpenedDocumentPath { get; set; }

        public bool UpdateTree { get; set; }

        public object State { get; set; }

        public string SimulatorName { get; set; }

        public bool DoNotLaunchEA { get; set; }
    }

    /// <summary>A document was opened for the analysis.</summary>
    public partial class DocumentOpenedEvent : CompositePresentationEvent<DocumentOpenedArgs>
    {
    }

    /// <summary>Carries a tree update: what to do, on which kind of form.</summary>
    public partial class UpdateTreeEventArgs : EventArgs
    {
        public OperationEnum Action { get; set; }

        public FormCategory Category { get; set; }
    }

    /// <summary>Updates the analysis tree.</summary>
    public partial class UpdateTreeEvent : CompositePresentationEvent<UpdateTreeEventArgs>
    {
    }

    /// <summary>Carries a tab that needs updating.</summary>
    public partial class EATabNeedsUpdateArgs : EventArgs
    {
    }

    /// <summary>An analysis tab needs updating.</summary>
    public partial class EATabNeedsUpdateEvent : CompositePresentationEvent<EATabNeedsUpdateArgs>
    {
    }

    /// <summary>Carries the state of a workflow control.</summary>
    public partial class WorkflowControlStateArgs : EventArgs
    {
        public WorkflowControl ControlType { get; set; }

        public object State { get; set; }
    }

    /// <summary>The state of a workflow control changed.</summary>
    public partial class WorkflowControlStateEvent : CompositePresentationEvent<WorkflowControlStateArgs>
    {
    }

    /// <summary>Carries the tree node selected and its state.</summary>
    public partial class UITreeNodeSelectionArgs : EventArgs
    {
        public string NodeKey { get; set; }

        public object State { get; set; }
    }

    /// <summary>A tree node was selected.</summary>
    public partial class UITreeNodeSelectionEvent : CompositePresentationEvent<UITreeNodeSelectionArgs>
    {
    }

    /// <summary>Carries a status text and its level.</summary>
    public partial class WindowStatusArgs : EventArgs
    {
        public string StatusText { get; set; }

        public StatusLevel StatusLevel { get; set; }
    }

    /// <summary>Carries a request to add a utility.</summary>
    public partial class EAAddNewUtilityArgs : EventArgs
    {
    }

    /// <summary>A utility is to be added.</summary>
    public partial class EAAddNewUtilityEvent : CompositePresentationEvent<EAAddNewUtilityArgs>
    {
    }

    /// <summary>The analysis changed the document.</summary>
    public partial class EASetDocumentDirtyEvent : CompositePresentationEvent<EventArgs>
    {
    }

    /// <summary>Carries a landing form to open.</summary>
    public partial class EALandingOpenArgs : EventArgs
    {
    }

    /// <summary>A landing form is to be opened.</summary>
    public partial class EALandingOpenEvent : CompositePresentationEvent<EALandingOpenArgs>
    {
    }

    /// <summary>The ribbon state of the projects of the analysis tree.</summary>
    public static partial class EACFormFactory
    {
        /// <summary>The ribbon states of a project node.</summary>
        public enum EACTreeNodeRibbonStatus
        {
            Neither,
            OnlySetup,
            HaveExcuted,
            HavePerformCalculation,
            Complete,
            Disabled,
            Invisible,
        }

        /// <summary>The ribbon information of one project.</summary>
        public partial class EACTreeNodeRibbonInfo
        {
            public EACTreeNodeRibbonStatus Status { get; set; }

            public int ScenarioCount { get; set; }
        }

        /// <summary>The projects' ribbon information, by project name; the analysis tree (the analysis engine's, not part of this build) fills it.</summary>
        private static readonly Dictionary<string, EACTreeNodeRibbonInfo> _infos = new Dictionary<string, EACTreeNodeRibbonInfo>();

        /// <summary>The ribbon information of the project named, or null.</summary>
        public static EACTreeNodeRibbonInfo GetEACRibbonInfo(string projectName)
        {
            EACTreeNodeRibbonInfo info;
            return projectName != null && _infos.TryGetValue(projectName, out info) ? info : null;
        }

        public static int ProjectCount
        {
            get { return _infos.Count; }
        }

        /// <summary>Projects can be compared when there are at least two.</summary>
        public static bool CanCompareProjects
        {
            get { return _infos.Count > 1; }
        }
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface
{
    using System.Windows;
    using BelneLia.Visualisation.CommonShell;

    /// <summary>A page of the analysis, under its identifier.</summary>
    public partial class UIPageScreen : ScreenContentControl
    {
        public string Identifier { get; set; }
    }

    /// <summary>Confirmations asked before the analysis tree deletes a node.</summary>
    public static partial class UITreeNodeHelper
    {
        /// <summary>Asks whether to delete the project.</summary>
        public static bool ConfirmDeleteProject()
        {
            return MessageBox.Show("Delete the selected project?", "Energy Analysis", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }

    /// <summary>The energy analysis document of a case.</summary>
    public partial class CaseDocument
    {
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface.ItemPages
{
    using System.ComponentModel;
    using System.Windows.Controls;
    using Unity;

    /// <summary>The project setup page.</summary>
    public partial class Project_Setup_Template : UserControl
    {
    }

    /// <summary>The sub-flowsheet selection page; the selection list it edits is the analysis' own, not part of this build.</summary>
    public partial class Project_Setup_SubflowsheetSelection : UserControl, IEditableObject
    {
        public Project_Setup_SubflowsheetSelection(IUnityContainer container)
        {
        }

        public void BeginEdit()
        {
        }

        public void CancelEdit()
        {
        }

        public void EndEdit()
        {
        }
    }
}
