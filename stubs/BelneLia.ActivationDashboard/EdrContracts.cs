// Stand-in for the dashboard's exchanger-design activation contracts (BelneLia.ActivationDashboard.Infrastructure.Contracts): the agent the host implements, the exchanger it reports and the events it raises.
using System;
using System.Collections.Generic;

namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The simulators that host the activation.</summary>
    public enum Simulator
    {
        Me,
    }

    /// <summary>The quantities whose units the activation converts.</summary>
    public enum EDRActivateQuantityType
    {
        Area,
        HeatFlux,
    }

    /// <summary>The ways an exchanger can be converted to a rigorous model.</summary>
    public enum EDRConvertOptions
    {
        EdrConvertShellTube,
        EdrConvertDesignImport,
        EdrConvertSpecialImport,
    }

    /// <summary>The host side of the exchanger-design activation.</summary>
    public partial interface IEdrActivationAgent
    {
        void ShowHelp(int topicId);
    }

    /// <summary>The installation and version settings of the exchanger-design component.</summary>
    public partial interface IEDRActivationParams
    {
        bool IsExchangerComponentInstalled { get; }

        void SetBjacVersion(string version);

        string BJacTop();
    }

    /// <summary>One exchanger as the activation reports it.</summary>
    public partial interface IEDRActivatedExchanger
    {
    }

    /// <summary>A value with its unit of measure.</summary>
    public partial class IEDRBaseLineValue
    {
        public double Value { get; set; }

        public string Uom { get; set; }
    }

    /// <summary>One conversion choice: its index and label.</summary>
    public partial class IEDRConvertOption
    {
        public int index { get; set; }

        public string label { get; set; }
    }

    /// <summary>A value of a quantity with its unit and its formatted text.</summary>
    public partial class EDRActivateVariable
    {
        public EDRActivateVariable(EDRActivateQuantityType quantityType)
        {
            QuantityType = quantityType;
        }

        public EDRActivateQuantityType QuantityType { get; private set; }

        public double Value { get; set; }

        public string Unit { get; set; }

        public string FormatedStringValue { get; set; }
    }

    public delegate void BlockAddedEvent(object sender, BlockAddedEventArgs e);

    public delegate void BlockRemovedEvent(object sender, BlockRemovedEventArgs e);

    public delegate void BlockChangedEvent(object sender, BlockChangedEventArgs e);

    public delegate void BlockRenamedEvent(object sender, BlockRenamedEventArgs e);

    public delegate void SimulationSolvedEvent(object sender, SimulationSolvedEventArgs e);

    public delegate void UnitSetChangedEvent(object sender, UnitSetChangedEventArgs e);

    public delegate void ExchangerTypeChangedEvent(object sender, ExchangerTypeChangedEventArgs e);

    public delegate void SimulatorStatusChangedEvent(object sender, SimulatorStatusChangedEventArgs e);

    /// <summary>Carries the exchanger added, under its key.</summary>
    public partial class BlockAddedEventArgs : EventArgs
    {
        public BlockAddedEventArgs(KeyValuePair<string, IEDRActivatedExchanger> exchanger)
        {
            Exchanger = exchanger;
        }

        public KeyValuePair<string, IEDRActivatedExchanger> Exchanger { get; private set; }
    }

    /// <summary>Carries the names of the exchangers removed.</summary>
    public partial class BlockRemovedEventArgs : EventArgs
    {
        public BlockRemovedEventArgs(IList<string> names)
        {
            Names = names;
        }

        public IList<string> Names { get; private set; }
    }

    /// <summary>Carries the exchanger changed, under its key.</summary>
    public partial class BlockChangedEventArgs : EventArgs
    {
        public BlockChangedEventArgs(KeyValuePair<string, IEDRActivatedExchanger> exchanger)
        {
            Exchanger = exchanger;
        }

        public KeyValuePair<string, IEDRActivatedExchanger> Exchanger { get; private set; }
    }

    /// <summary>Carries the type, old name and new name of a renamed block.</summary>
    public partial class BlockRenamedEventArgs : EventArgs
    {
        public BlockRenamedEventArgs(string objectType, string oldName, string newName)
        {
            ObjectType = objectType;
            OldName = oldName;
            NewName = newName;
        }

        public string ObjectType { get; private set; }

        public string OldName { get; private set; }

        public string NewName { get; private set; }
    }

    /// <summary>Carries the path of the flowsheet solved.</summary>
    public partial class SimulationSolvedEventArgs : EventArgs
    {
        public SimulationSolvedEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    /// <summary>Carries the old and new unit sets.</summary>
    public partial class UnitSetChangedEventArgs : EventArgs
    {
        public UnitSetChangedEventArgs(string oldUnitSet, string newUnitSet)
        {
            OldUnitSet = oldUnitSet;
            NewUnitSet = newUnitSet;
        }

        public string OldUnitSet { get; private set; }

        public string NewUnitSet { get; private set; }
    }

    /// <summary>Carries the key of the exchanger whose type changed.</summary>
    public partial class ExchangerTypeChangedEventArgs : EventArgs
    {
        public ExchangerTypeChangedEventArgs(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>Carries the simulator's status text.</summary>
    public partial class SimulatorStatusChangedEventArgs : EventArgs
    {
        public SimulatorStatusChangedEventArgs(string status, bool isError)
        {
            Status = status;
        }

        public string Status { get; private set; }

    }
}

namespace BelneLia.ActivationDashboard.Infrastructure.Converters
{
    using System.Collections.Generic;

    /// <summary>Unit names of the exchanger-design program mapped to the simulator's unit names.</summary>
    public static partial class EDRActivateUnitConverter
    {
        // The exchanger-design program reports areas and heat fluxes in SI, which the simulator names alike.
        private static readonly Dictionary<string, string> _edrSIToRensaVexMap = new Dictionary<string, string> { { "m2", "m2" }, { "W/m2", "W/m2" } };

        /// <summary>The map of the SI units the exchanger-design program reports.</summary>
        public static Dictionary<string, string> EDRSIToRensaVexMap
        {
            get { return _edrSIToRensaVexMap; }
        }
    }
}

namespace BelneLia.ActivationDashboard.EdrActivation
{
    /// <summary>
    /// The activation's texts. The texts live in the dashboard's resources, which are not part of this build, so each
    /// reads its own resource name (distinct, as the callers' keyed lists need).
    /// </summary>
    public static partial class Resource
    {
        public static string ActivationSumSubflowsheet
        {
            get { return nameof(ActivationSumSubflowsheet); }
        }

        public static string Duty
        {
            get { return nameof(Duty); }
        }

        public static string StatusPopup_DeltaTShell
        {
            get { return nameof(StatusPopup_DeltaTShell); }
        }

        public static string StatusPopup_DeltaTTube
        {
            get { return nameof(StatusPopup_DeltaTTube); }
        }

        public static string StatusPopup_ExchColdDuty
        {
            get { return nameof(StatusPopup_ExchColdDuty); }
        }

        public static string StatusPopup_Heatload
        {
            get { return nameof(StatusPopup_Heatload); }
        }

        public static string StatusPopup_LMTD
        {
            get { return nameof(StatusPopup_LMTD); }
        }

        public static string StatusPopup_MolarFlow
        {
            get { return nameof(StatusPopup_MolarFlow); }
        }

        public static string StatusPopup_PresDrop
        {
            get { return nameof(StatusPopup_PresDrop); }
        }

        public static string StatusPopup_PresDropShell
        {
            get { return nameof(StatusPopup_PresDropShell); }
        }

        public static string StatusPopup_PresDropTube
        {
            get { return nameof(StatusPopup_PresDropTube); }
        }

        public static string StatusPopup_ProcStreamDeltaP
        {
            get { return nameof(StatusPopup_ProcStreamDeltaP); }
        }

        public static string StatusPopup_ProcStreamDeltaT
        {
            get { return nameof(StatusPopup_ProcStreamDeltaT); }
        }

        public static string StatusPopup_UA
        {
            get { return nameof(StatusPopup_UA); }
        }

        public static string flyover_Plate
        {
            get { return nameof(flyover_Plate); }
        }

        public static string flyover_TitleAC
        {
            get { return nameof(flyover_TitleAC); }
        }

        public static string flyover_TitleFH
        {
            get { return nameof(flyover_TitleFH); }
        }

        public static string flyover_TitleHeat
        {
            get { return nameof(flyover_TitleHeat); }
        }

        public static string flyover_TitleLNG
        {
            get { return nameof(flyover_TitleLNG); }
        }

        public static string simpleFlyover_ColdSide
        {
            get { return nameof(simpleFlyover_ColdSide); }
        }

        public static string simpleFlyover_HotSide
        {
            get { return nameof(simpleFlyover_HotSide); }
        }
    }
}
