// Stand-in for the energy analysis members (Belnelia.EnergyAnalysis.*) that the main window's part 2 calls: simulator parameters, case document values, the navigator's project tree, its dialogs and events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace Belnelia.EnergyAnalysis.ClassLibrary
{
    public partial class HYSYSParameters
    {
        public string SimCase { get; set; }

        public string HYSYSFile { get; set; }

        public bool topologyChanged { get; set; }

        public string[] FlowsheetsName { get; set; }

        public string[] UtilityNames { get; set; }

        public double[] UtilityFactors { get; set; }

        public double[] UtilityDeltaMinTemprature { get; set; }
    }
}

namespace Belnelia.EnergyAnalysis.ClassLibrary.DataEngine
{
    /// <summary>The kinds of value the analysis case document stores.</summary>
    public enum DataMonikerType
    {
        XMLProjectTYPE,
        FLOWSHEET,
        PROJECT,
        CONTROLON,
        BENCHMARKSCALE,
        BENCHMARK,
        PROJECTMAXITERATION,
        DELTA_MIN_TEMPERATURE,
        SELECTED_SUBFLOWSHEET,
    }

    /// <summary>Builds the paths under which the case document keeps its values.</summary>
    public static partial class DataMoniker
    {
        /// <summary>The kind, then each non-empty part, joined with '/'; e.g. (PROJECT, "Project 1") gives "PROJECT/Project 1".</summary>
        public static string BuildMoniker(DataMonikerType type, string projectKey, string part1, string part2, string part3)
        {
            return string.Join("/", new[] { type.ToString(), projectKey, part1, part2, part3 }.Where(p => !string.IsNullOrEmpty(p)));
        }
    }
}

namespace Belnelia.EnergyAnalysis.Integration
{
    public partial interface IEnergyAnalysis
    {
        void LaunchEnergyAnalyzer(string simulatorName);

        void StartAnalysis(string simulatorName, string simCase, string hysysFile, object flowsheets, string[] utilityNames, double[] utilityFactors, double[] utilityDeltaMinTemperature, object projectName);
    }

    public partial class StartEnergyAnalysis : IDisposable
    {

        /// <summary>The arguments of the last analysis started, in call order.</summary>
        public object[] LastAnalysis { get; private set; }

        /// <summary>The analysis engine is not part of this build: the engine stays not alive.</summary>
        public void LaunchEnergyAnalyzer(string simulatorName)
        {
        }

        public void StartAnalysis(string simulatorName, string simCase, string hysysFile, object flowsheets, string[] utilityNames, double[] utilityFactors, double[] utilityDeltaMinTemperature, object projectName)
        {
            LastAnalysis = new object[] { simulatorName, simCase, hysysFile, flowsheets, utilityNames, utilityFactors, utilityDeltaMinTemperature, projectName };
        }

        /// <summary>Retrofit needs an analysis the engine has run, so without the engine it is never ready.</summary>
        public bool AmIRetrofitReady()
        {
            return IsEnginAlive && LastAnalysis != null;
        }

        /// <summary>A snapshot of the analysis is taken by its engine, which is not part of this build.</summary>
        public void Snapshoot()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface
{
    public partial class UpdateTreeEventArgs
    {
        public object State { get; set; }
    }

    /// <summary>The analysis case document: values stored under moniker paths by the analysis forms, which are not part of this build.</summary>
    public partial class CaseDocument
    {
        /// <summary>The values stored under a path: none are stored here, so null.</summary>
        public Dictionary<string, string> GetValue(string path, bool isResultXmlSection)
        {
            return null;
        }

        /// <summary>The values are written to the analysis working file by the analysis engine, which is not part of this build.</summary>
        public void Save(IUnityContainer container)
        {
        }
    }

    /// <summary>The global minimum temperature difference set per project by the analysis forms, which are not part of this build.</summary>
    public static partial class GlobalProjectDeltaMinTemperature
    {
        /// <summary>The value set for the project: none is set here, so null.</summary>
        public static string GetValue(string projectKey)
        {
            return null;
        }
    }

    /// <summary>The flowsheets the user selected for the analysis; null while nothing is selected.</summary>
    public static partial class FlowsheetDataSource
    {
        public static IList<string> SelectedItems { get; set; }
    }

    /// <summary>Confirmations asked from the analysis tree.</summary>
    public static partial class UITreeNodeHelper
    {
        public static bool ConfirmDeleteScenario()
        {
            return MessageBox.Show("Delete the selected scenario?", "Energy Analysis", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }
    }

    /// <summary>A node of the analysis navigator tree.</summary>
    public partial class EACTreeNode : NavigatorTreeNode
    {
        public FormCategory NodeForm { get; set; }

        /// <summary>True when any node below the given one is selected.</summary>
        public static bool HasChildNodeSelected(EACTreeNode node)
        {
            return node != null && node.Children.Any(c => c.IsSelected || (c is EACTreeNode && HasChildNodeSelected((EACTreeNode)c)));
        }
    }

    /// <summary>The analysis navigator group, under the key the shell selects it by.</summary>
    public partial class UINavigtorView : TreeNavigatorView
    {
        public UINavigtorView(UINavigatorViewModel viewModel)
        {
            Key = BelneLia.RensaVex.Infrastructure.NavigationGroupKeys.EnergyAnalysisGroup;
            Header = "Energy Analysis";
            ViewModel = viewModel;
        }
    }

    /// <summary>The analysis navigator's model: its project nodes (none until the analysis engine makes some) and the selection.</summary>
    public partial class UINavigatorViewModel : SimpleTreeNavigatorViewModel
    {
        private readonly NavigatorTreeNodeCollection _projects;

        public UINavigatorViewModel()
        {
            _projects = new NavigatorTreeNodeCollection(this);
        }

        public override NavigatorTreeNodeCollection Children
        {
            get { return _projects; }
        }

        public EACTreeNode CurrentProjectNode { get; set; }

        public NavigatorTreeNode SelectedNode { get; set; }
    }

    /// <summary>The kinds of data source of the analysis.</summary>
    public enum DataSourceTypeEnum
    {
        EAC,
    }

    public partial class DataSourceChangedEventArgs : EventArgs
    {
        public DataSourceTypeEnum SourceType { get; set; }
    }

    /// <summary>The analysis data source changed.</summary>
    public partial class DataSourceChangedEvent : CompositePresentationEvent<DataSourceChangedEventArgs>
    {
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface.ItemPages
{
    /// <summary>The project setup page: the sub-flowsheets chosen for the analysis.</summary>
    public partial class Project_Setup_Template
    {
        public IList<string> SelectedSubflowsheets { get; set; }
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface.ApplicationWrapper
{
    /// <summary>The analysis side's wrapper of the simulator.</summary>
    public partial interface IApplicationWrapper
    {
        void Start(string caseFilePath, bool launch);

        void SyncWithSimulatorUnits();

        void ResetTopologyFlaginSimulator(string caseFilePath, bool topologyChanged);
    }
}

namespace Belnelia.EnergyAnalysis.UserInterface.Dialogs
{
    /// <summary>Asks whether to open the analysis in its own instance.</summary>
    public partial class OpenFileDialog : Window
    {
        public OpenFileDialog(string applicationName)
        {
            Title = applicationName;
        }

        public bool IsNeverShowAgain { get; set; }
    }

    /// <summary>The progress dialog of an analysis run: the state the run reports.</summary>
    public partial class ProcessBarWindow : Window
    {
        public ProcessBarWindow(int maximum, IEventAggregator eventAggregator)
        {
            Width = 400;
            Height = 150;
        }

        public int SolutionNumber { get; set; }

        public int SolutionFoundStatus { get; set; }

        public string LogFile { get; set; }

        public int ProgressValue { get; set; }

        public string WindowTitle
        {
            get { return Title; }
            set { Title = value; }
        }
    }
}
