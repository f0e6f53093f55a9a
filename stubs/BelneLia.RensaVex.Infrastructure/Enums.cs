// Stand-in for the engine's shared enumerations and constants (BelneLia.RensaVex.Infrastructure).
namespace BelneLia.RensaVex.Infrastructure
{
    /// <summary>
    /// The kind of case file. Names that stand for one file type have one value, so the file-type
    /// mapping and its callers agree: .hsc SimulationCase/HyCase, .hscz ArchivedSimCase/CompoundDoc/
    /// HysDocFileTypeComponent, .tpl Template/HysDocFileTypeTpl/HYSYS_TEMPLATE, .col Column/HysDocFileTypeCol,
    /// .cat Catalogue/Reformer/HysDocFileTypeRef, .hcr Reactor/Hydrocracker/HysDocFileTypeHRF,
    /// .fcc FCC/HysDocFileTypeFCC, .ped Pedigree/Petroleum/HysDocFileTypePTL, .hfl PackagedFlowsheet/HFLBasis,
    /// .dyn DynamicsSimcase/Dynamic/HysDocFileTypeDyn, .sru SRU/HysDocFileTypeSRU,
    /// .rhp ModelPalette/ResidHydrocracker/HysDocFileTypeRHP. -1 is no (or an unrecognised) type.
    /// </summary>
    public enum HysDocFileType
    {
        Unknown = -1,
        HysDocFileTypeNone = Unknown,

        SimulationCase = 0,
        HyCase = SimulationCase,

        ArchivedSimCase = 1,
        CompoundDoc = ArchivedSimCase,
        HysDocFileTypeComponent = ArchivedSimCase,

        Template = 2,
        HysDocFileTypeTpl = Template,
        HYSYS_TEMPLATE = Template,

        Column = 3,
        HysDocFileTypeCol = Column,

        Catalogue = 4,
        Reformer = Catalogue,
        HysDocFileTypeRef = Catalogue,

        Reactor = 5,
        Hydrocracker = Reactor,
        HysDocFileTypeHRF = Reactor,

        FCC = 6,
        HysDocFileTypeFCC = FCC,

        Pedigree = 7,
        Petroleum = Pedigree,
        HysDocFileTypePTL = Pedigree,

        PackagedFlowsheet = 8,
        HFLBasis = PackagedFlowsheet,

        DynamicsSimcase = 9,
        Dynamic = DynamicsSimcase,
        HysDocFileTypeDyn = DynamicsSimcase,

        SRU = 10,
        HysDocFileTypeSRU = SRU,

        ModelPalette = 11,
        ResidHydrocracker = ModelPalette,
        HysDocFileTypeRHP = ModelPalette,

        // Template formats the engine writes besides the plain .tpl.
        HYSYS_TEMPLATE_LIGHT = 12,
        HYSYS_TEMP_BINARY = 13,
        HYSYS_TEMP_BINARY_LIGHT = 14,
        PLEASE_NO_DEVIATE_TPL = 15,
        PLEASE_NO_DEVIATE_TPL_LIGHT = 16,
        PLEASE_NO_DEVIATE_TPL_BINARY = 17,
        PLEASE_NO_DEVIATE_TPL_BINARY_LIGHT = 18,
    }

    /// <summary>
    /// The environment a case is in. Names for one environment share a value: the simulation
    /// (Process/Simulation/Sim/Flowsheet/Build), the properties basis (Basis/Properties/PropertyEnv)
    /// and the safety/PSV environment (PSVPlus/PSVPlusMode/PsvCase/Safety/PSV).
    /// </summary>
    public enum ProblemModes
    {
        Unknown = 0,

        Process = 1,
        Simulation = Process,
        Sim = Process,
        Flowsheet = Process,
        Build = Process,

        Basis = 2,
        Properties = Basis,
        PropertyEnv = Basis,

        PSVPlus = 3,
        PSVPlusMode = PSVPlus,
        PsvCase = PSVPlus,
        Safety = PSVPlus,
        PSV = PSVPlus,

        EnergyAnalysis = 4,
        EquipmentAnalysis = 5,
        Measurement = 6,
        Workbook = 7,
        HYT_MODELDOC = 8,
        HYT_DATABOOK = 9,
        HYT_HTPACK = 10,
    }

    /// <summary>Which navigator nodes are shown.</summary>
    public enum ViewsFilterOption
    {
        None = 0,
        Objects = 1,
        ResultsOnly = 2,
        Status = 3,
        TaskOnly = 4,
    }

    /// <summary>How the palette lists its models.</summary>
    public enum ViewType
    {
        Grid = 0,
        List = 1,
    }

    /// <summary>How the dashboard starts.</summary>
    public enum FileOptionDashboardState
    {
        Off = 0,
        Collapsed = 1,
        Small = 2,
        Large = 3,
        Expaned = 4,
    }

    /// <summary>Keys of the shell's navigation groups (environments).</summary>
    public static partial class NavigationGroupKeys
    {
        public const string SimulationGroup = "Simulation";
        public const string PropertiesGroup = "Properties";
        public const string EnergyAnalysisGroup = "EnergyAnalysis";
        public const string PSVPlusGroup = "PSVPlus";
    }

    /// <summary>The engine's "no value" markers.</summary>
    public static partial class HysysAppConstants
    {
        public const int EMPTY = -32767;
        public const double FEMPTY = -32767.0;
    }

    /// <summary>Win32 declarations the shell uses.</summary>
    public static partial class NativeMethods
    {
        public enum Win32Constants
        {
            GWL_STYLE = -16,
            WS_MAXIMIZEBOX = 0x00010000,
            WS_MINIMIZEBOX = 0x00020000,
        }
    }
}
