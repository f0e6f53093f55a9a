// Stand-in for the texts of BelneLia.RensaVex.Localization (HysysPaletteResource): a plain reading of each name the shell reads.
using System.Globalization;
using System.Resources;

namespace BelneLia.RensaVex.Localization
{
    public static partial class HysysPaletteResource
    {
        /// <summary>
        /// The manager returns the property with the asked name and ignores the culture passed. No
        /// text reads Culture, so texts never vary by culture, unlike a generated resource class,
        /// which looks each text up for the culture set.
        /// </summary>
        private static readonly ResourceManager _resourceManager = new BelneLia.RensaVex.Localization.PlainTextResourceManager(typeof(HysysPaletteResource));
        /// <summary>Looks up the texts below by name; a name that is not here gives null.</summary>
        public static ResourceManager ResourceManager { get { return _resourceManager; } }
        public static CultureInfo Culture { get; set; }

        public static string HeatTransfer { get { return "Heat transfer"; } }
        public static string Columns { get { return "Columns"; } }
        public static string SubFlowsheets { get { return "Sub flowsheets"; } }
        public static string Custom { get { return "Custom"; } }
        public static string MaterialStream { get { return "Material stream"; } }
        public static string EnergyStream { get { return "Energy stream"; } }
        public static string HeatExchanger { get { return "Heat exchanger"; } }
        public static string AirCooler { get { return "Air cooler"; } }
        public static string PlateExchanger { get { return "Plate exchanger"; } }
        public static string FiredHeater { get { return "Fired heater"; } }
        public static string LngExchanger { get { return "Lng exchanger"; } }
        public static string Distillation { get { return "Distillation"; } }
        public static string ReboiledAbsorber { get { return "Reboiled absorber"; } }
        public static string RefluxedAbsorber { get { return "Refluxed absorber"; } }
        public static string ThreePhaseColumn { get { return "Three phase column"; } }
        public static string LiquidLiquidExtractor { get { return "Liquid liquid extractor"; } }
        public static string ShortCutColumn { get { return "Short cut column"; } }
        public static string RateBasedColumn { get { return "Rate based column"; } }
        public static string Fractionator { get { return "Fractionator"; } }
        public static string ColumnSubFlowsheet { get { return "Column sub flowsheet"; } }
        public static string StandardSubFlowsheet { get { return "Standard sub flowsheet"; } }
        public static string UserUnitOp { get { return "User unit op"; } }
    }
}
