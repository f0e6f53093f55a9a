// Stand-in for the add-in contracts (BelneLia.AspenPlus.AddInContracts): the contracts the shell implements for add-ins and the events it publishes to them.
using BelneLia.RensaVex.Infrastructure;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.AspenPlus.AddInContracts
{
    /// <summary>An add-in that shows a screen: its caption and its content.</summary>
    public partial interface IScreenContract
    {
        string Header { get; }
        object GenerateAddInContent();
    }

    /// <summary>An add-in screen with a search window and a configuration step.</summary>
    public partial interface IAceScreenContract : IScreenContract
    {
        void OpenSearchWindow(object parameter);
        void Configure(object parameter);
    }

    /// <summary>What the host offers the online add-in.</summary>
    public partial interface IAOLContract
    {
    }

    /// <summary>What the host offers the ABE add-in.</summary>
    public partial interface IABEIntegration
    {
    }

    /// <summary>What the host offers add-ins about the simulation case.</summary>
    public partial interface ISimulationServices
    {
    }

    /// <summary>A surrogate (AI) model an add-in can train and deploy.</summary>
    public partial interface IAIModel
    {
    }

    /// <summary>The training run behind an AI model.</summary>
    public partial interface ITrainModel
    {
    }

    /// <summary>One measurement the online add-in asks the host to put into a measurement block.</summary>
    public partial class MeasurementInfo
    {
    }

    public partial class AOLCloseEventArgs { }
    public partial class AOLCloseEvent : CompositePresentationEvent<AOLCloseEventArgs> { }

    public partial class AOLExitEventArgs { }
    public partial class AOLExitEvent : CompositePresentationEvent<AOLExitEventArgs> { }

    public partial class AOLUpdatePlantDataNodeEventArgs { }
    public partial class AOLUpdatePlantDataNodeEvent : CompositePresentationEvent<AOLUpdatePlantDataNodeEventArgs> { }

    public partial class AOLShowAITrainingScreenEventArgs { }
    public partial class AOLShowAITrainingScreenEvent : CompositePresentationEvent<AOLShowAITrainingScreenEventArgs> { }

    public partial class AOLHysysDynamicModeChangedEventArgs { }
    public partial class AOLHysysDynamicModeChangedEvent : CompositePresentationEvent<AOLHysysDynamicModeChangedEventArgs> { }

    /// <summary>A case was saved under this path.</summary>
    public partial class AOLSaveEventArgs
    {
        public AOLSaveEventArgs(string filePath) { FilePath = filePath; }
        public string FilePath { get; private set; }
    }
    public partial class AOLSaveEvent : CompositePresentationEvent<AOLSaveEventArgs> { }

    /// <summary>A case is saved under a new path; a subscriber sets SharedFolder to stop the save.</summary>
    public partial class AOLSaveAsEventArgs
    {
        public AOLSaveAsEventArgs(string filePath) { FilePath = filePath; }
        public string FilePath { get; private set; }
        public bool SharedFolder { get; set; }
    }
    public partial class AOLSaveAsEvent : CompositePresentationEvent<AOLSaveAsEventArgs> { }

    /// <summary>A compound file is about to be written; subscribers answer with the zip to embed, or stop it.</summary>
    public partial class AOLBeforeSaveCompoundFileEventArgs
    {
        public string FileFullName { get; set; }
        public bool SharedFolder { get; set; }
        public string AOLZipFileFullName { get; set; }
    }
    public partial class AOLBeforeSaveCompoundFileEvent : CompositePresentationEvent<AOLBeforeSaveCompoundFileEventArgs> { }

    public partial class AOLAfterSaveCompoundFileEventArgs
    {
        public string FileFullName { get; set; }
    }
    public partial class AOLAfterSaveCompoundFileEvent : CompositePresentationEvent<AOLAfterSaveCompoundFileEventArgs> { }

    public partial class AOLBeforeOpenCompoundFileEventArgs
    {
        public string FileFullName { get; set; }
    }
    public partial class AOLBeforeOpenCompoundFileEvent : CompositePresentationEvent<AOLBeforeOpenCompoundFileEventArgs> { }

    /// <summary>A compound file was opened and extracted into this folder.</summary>
    public partial class AOLAfterOpenCompoundFileEventArgs
    {
        public string FileFullName { get; set; }
        public string ExtractedDirectoryPathForHysys { get; set; }
    }
    public partial class AOLAfterOpenCompoundFileEvent : CompositePresentationEvent<AOLAfterOpenCompoundFileEventArgs> { }

    /// <summary>The active case changed from OldCase to NewCase (either may be null).</summary>
    public partial class AOLActiveDocumentChangedEventArgs
    {
        public HysysCaseInfo OldCase { get; set; }
        public HysysCaseInfo NewCase { get; set; }
    }
    public partial class AOLActiveDocumentChangedEvent : CompositePresentationEvent<AOLActiveDocumentChangedEventArgs> { }

    /// <summary>What happened to a user unit; 0 is no known change.</summary>
    public enum HysysUnitEvents
    {
        Edited = 1,
        Added = 2,
        Deleted = 3,
    }

    /// <summary>A user unit: its name and its conversion (operation, factor, offset).</summary>
    public partial class HysysUnitState
    {
        public string UnitName { get; set; }
        public int Operation { get; set; }
        public double Factor { get; set; }
        public double Offset { get; set; }
    }

    public partial class AOLHysysCustomUnitsChangedEventArgs
    {
        public HysysUnitEvents EventType { get; set; }
        public int UnitType { get; set; }
        public string UnitTypeDisplayName { get; set; }
        public HysysUnitState oldState { get; set; }
        public HysysUnitState newState { get; set; }
    }
    public partial class AOLHysysCustomUnitsChangedEvent : CompositePresentationEvent<AOLHysysCustomUnitsChangedEventArgs> { }

    /// <summary>The hosts, triggers and applications of an ABE integration request.</summary>
    public enum Sim { Hysys }
    public enum Trig { Optimizer }
    public enum ABEApp { ABE }

    public partial class ABEIntegrationEventArgs
    {
        public Sim Host { get; set; }
        public Trig Trigger { get; set; }
        public ABEApp App { get; set; }
    }
    public partial class ABEIntegrationEvent : CompositePresentationEvent<ABEIntegrationEventArgs> { }

    /// <summary>Asks whether ABE is installed and ready; a subscriber sets IsABEReady.</summary>
    public partial class IsABEReadyRetrieveEventArgs
    {
        public bool IsABEReady { get; set; }
    }
    public partial class IsABEReadyRetrieveEvent : CompositePresentationEvent<IsABEReadyRetrieveEventArgs> { }
}
