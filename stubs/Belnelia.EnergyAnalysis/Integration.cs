// Stand-in for the energy analysis integration (Belnelia.EnergyAnalysis.Integration.*): the module and engine front the shell drives, the dashboard helper and the design generation.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using Belnelia.EnergyAnalysis.ClassLibrary;
using Belnelia.EnergyAnalysis.UserInterface;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace Belnelia.EnergyAnalysis.Integration
{
    /// <summary>The energy analysis as the host sees it.</summary>
    public partial interface IEnergyAnalysis
    {
    }

    /// <summary>
    /// The energy analysis module and its front. Initialize makes it available in the container as IEnergyAnalysis, with
    /// one case document and one set of simulator parameters, which it fills when a document is opened for the analysis,
    /// and adds the analysis navigator group. It keeps the settings and messages it is given; the analysis engine is not
    /// part of this build, so its engine is never alive and the analysis is never activated.
    /// </summary>
    public partial class StartEnergyAnalysis : IModule, IEnergyAnalysis, IAuxiliaryFilesProvider
    {
        private readonly IUnityContainer _container;
        private readonly Collection<BackDoorMessage> _backDoorMessage = new Collection<BackDoorMessage>();

        public StartEnergyAnalysis(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            if (_container != null)
            {
                _container.RegisterInstance<IEnergyAnalysis>(this, new ContainerControlledLifetimeManager());
                _container.RegisterInstance<StartEnergyAnalysis>(this, new ContainerControlledLifetimeManager());
                _container.RegisterType<CaseDocument>(new ContainerControlledLifetimeManager());
                _container.RegisterType<HYSYSParameters>(new ContainerControlledLifetimeManager());
                _container.Resolve<IEventAggregator>().GetEvent<DocumentOpenedEvent>().Subscribe(OnDocumentOpened, true);
                _container.Resolve<ICommonShellViewRegistry>().RegisterViewWithRegion(CommonShellRegions.NavigatorRegion, typeof(UINavigtorView));
            }
        }

        /// <summary>
        /// Fills the simulator parameters from the document opened: the simulator, the case file and name, and the flowsheets
        /// the engine holds for the active case, as its main flowsheet answers them (itself, holding its operations'
        /// sub-flowsheets). A newly opened document counts as a changed topology. The utilities come from the analysis' own
        /// settings, which are not part of this build, so none are set.
        /// </summary>
        private void OnDocumentOpened(DocumentOpenedArgs args)
        {
            HYSYSParameters parameters = _container.Resolve<HYSYSParameters>();
            parameters.SimulatorName = args.SimulatorName;
            parameters.HYSYSFile = args.OpenedDocumentPath;
            parameters.SimCase = Path.GetFileNameWithoutExtension(args.OpenedDocumentPath);
            parameters.topologyChanged = true;
            IHysysViewableCreator viewables = _container.Resolve<IHysysViewableCreator>();
            List<string> flowsheets = new List<string>();
            IHysysViewable main = viewables.GetViewableFromMoniker(HysysAppSession.ActiveDocumentPath + "/FlowShtObject.1");
            AddFlowsheets(XElement.Parse(main.GetOwnedObjects("FlowShtObject")), flowsheets);
            parameters.FlowsheetsName = flowsheets.ToArray();
        }

        // The case's flowsheets, each item holding those it owns.
        private static void AddFlowsheets(XElement owner, List<string> flowsheets)
        {
            foreach (XElement item in owner.Elements("item"))
            {
                flowsheets.Add((string)item.Attribute("name"));
                AddFlowsheets(item, flowsheets);
            }
        }

        /// <summary>Activation is a licence matter: this stand-in is never activated.</summary>
        public static bool IsActivated()
        {
            return false;
        }

        /// <summary>The analysis engine is not part of this build, so it is never alive.</summary>
        public bool IsEnginAlive
        {
            get { return false; }
        }

        public bool HasTopologyChanged { get; set; }

        public bool DashboardGenerate { get; set; }

        public double GlobalDeltaMinTemperature { get; set; }

        public Collection<BackDoorMessage> BackDoorMessage
        {
            get { return _backDoorMessage; }
        }

        public void SetDocumentDirty()
        {
        }

        public void DestroyStaticObjects()
        {
        }

        public void UpdateCurProject(string simulatorName, string projectName)
        {
        }

        public void CacheTemporary()
        {
        }

        public void RemoveClosedFile(string casePath)
        {
        }

        #region IAuxiliaryFilesProvider: the analysis keeps no files of its own in this build.
        public string[] CreateRecoveryFiles(string casepath, string recoverycasepath)
        {
            return null;
        }

        public void DeleteRecoveryFiles(string casepath, string recoverycasepath)
        {
        }

        public string[] RestoreRecoveryFiles(string casepath, string recoverycasepath)
        {
            return null;
        }

        public void OnSave(string casepath)
        {
        }

        public void OnSaveAs(string casepath, string newcasepath)
        {
        }

        public void OnQuit(string casepath)
        {
        }

        public void DeleteRecoveredFiles(string casepath)
        {
        }

        public void CascadeBackups(string casepath, int number_to_save)
        {
        }
        #endregion
    }
}

namespace Belnelia.EnergyAnalysis.Integration.ActivationDashboard
{
    /// <summary>Works the energy-analysis dashboard for the host's agent.</summary>
    public partial class EnergyAnalysisAgentHelper
    {
        public EnergyAnalysisAgentHelper(IUnityContainer container)
        {
        }

        /// <summary>Activation of the energy analysis is licensed: this stand-in activates nothing.</summary>
        public void Activate(bool analyze)
        {
        }

        /// <summary>No activation has run, so there is no result.</summary>
        public ActivationResult RetrieveActivationResult()
        {
            return null;
        }

        public void NavigateToViewUtilities()
        {
        }

        public void NavigateToGenerateResult(string path)
        {
        }

        /// <summary>The generation options form is part of the product's forms, which are not part of this build.</summary>
        public System.ComponentModel.IEditableObject GenerateEditOptionsContent()
        {
            return null;
        }

        /// <summary>Generation needs the engine: never possible here.</summary>
        public bool CanDoGeneration()
        {
            return false;
        }

        public void EnsureDocumentOpenedExtecuted()
        {
        }

        public void TrySaveEnergyAnalyzerResult()
        {
        }

        public void InitializeEASettings(bool launchEA)
        {
        }
    }
}

namespace Belnelia.EnergyAnalysis.Integration.Dashboard
{
    using Belnelia.EnergyAnalysis.Integration;

    /// <summary>Generates design changes from the dashboard. The generation is engine work, which is not part of this build.</summary>
    public partial class GenerateHelper
    {
        /// <summary>The step the generation is at.</summary>
        public static int nGenerateStep;

        /// <summary>Set to cancel the generation.</summary>
        public static bool bCanceled;

        public GenerateHelper(IEnergyAnalysisAgent agent, StartEnergyAnalysis analysis, IUnityContainer container, IHostApplicationInfoMessenger appInfo)
        {
        }

        /// <summary>Starts a generation: resets the step and the cancel flag. The engine does the rest.</summary>
        public void DoGenerate(int numberAddHXDesigns, int numberRelocateHXDesigns)
        {
            nGenerateStep = 0;
            bCanceled = false;
        }
    }
}
