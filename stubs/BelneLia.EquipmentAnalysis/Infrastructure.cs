// Stand-in for the equipment analysis infrastructure (BelneLia.EquipmentAnalysis.Infrastructure): the strings and commands a simulator supplies, the host messenger and the PSV screen subject.
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.EquipmentAnalysis.Infrastructure
{
    /// <summary>All the strings and commands a simulator supplies to the PSV sizing.</summary>
    public partial interface ISimMsgDictionary
    {
        ISimPSVNavigationStrings PSVNavigationStrings { get; }

        ISimPSVPropertyStrings PSVPropertyStrings { get; }

        ISimUnitStrings UnitStrings { get; }

        ISimPSVCommands PSVCommands { get; }

        double EmptyValue { get; }
    }

    /// <summary>The simulator's names of the PSV data nodes.</summary>
    public partial interface ISimPSVNavigationStrings
    {
        string ObjectName { get; }
    }

    /// <summary>The simulator's names of the PSV properties.</summary>
    public partial interface ISimPSVPropertyStrings
    {
    }

    /// <summary>The simulator's unit names.</summary>
    public partial interface ISimUnitStrings
    {
    }

    /// <summary>The simulator's flash and scenario commands.</summary>
    public partial interface ISimPSVCommands
    {
    }

    /// <summary>Identifies one model of a PSV case.</summary>
    public partial class PsvModelKey
    {
        public long Value { get; set; }
    }

    /// <summary>What the PSV sizing asks of its host: its ribbon, the host's trees, and the PSVs added, renamed and deleted on its streams.</summary>
    public partial interface IPSVMessager
    {
        void PSVAddRibbonToHost();

        NavigatorTreeNodeCollection UnitOperationsTreeView { get; }

        NavigatorTreeNodeCollection UnattachedStreamsTreeView { get; }

        void AddPSVFromTreeView(string streamPath, string psvName);

        void RenamePSVFromTreeView(string streamPath, string oldPsvName, string newPsvName);

        void DeletePSVFromTreeView(string streamPath, string psvName);

        bool SetViewableName(string path, string name);
    }

    /// <summary>Places in-context guidance on the equipment analysis forms.</summary>
    public partial interface IEquipmentAnalysisInContextGuidanceAgent
    {
    }

    /// <summary>What the host knows of one stream: its name and its data path in the case.</summary>
    public partial class StreamInformation
    {
        public string Name { get; set; }

        public string Path { get; set; }
    }

    /// <summary>The PSV views a screen can show.</summary>
    public enum PSVctrlIDs
    {
        PSVPipeConfigurationView,
    }

    /// <summary>The subject of a PSV screen: which view, on which node.</summary>
    public partial class PSVScreenSubject : ScreenSubject
    {
        public PSVctrlIDs Id { get; set; }

        public string NodeKey { get; set; }
    }
}
