// Stand-in for the palette definition texts of BelneLia.RensaVex.Localization (Properties.Resources): the new palette's Palette_xml and the old palette's Column_xml, Refinery_xml, Template_xml and Extensions_xml, the plainest layouts of the operations the shell names.
using System.Linq;

namespace BelneLia.RensaVex.Localization.Properties
{
    public static partial class Resources
    {
        // The operations: id (also the key of its tooltip text), the engine's object type and the category. Each button
        // selects its type on the flowsheet (":Selection.400"), sends ":CreateAndView", and drags its type onto the flowsheet.
        private static readonly string[][] PaletteOperations =
        {
            new[] { "MaterialStream", "MaterialStreamObject", "Streams" },
            new[] { "EnergyStream", "EnergyStreamObject", "Streams" },
            new[] { "HeatExchanger", "HeatExOpObject", "HeatTransfer" },
            new[] { "AirCooler", "AirCoolerOpObject", "HeatTransfer" },
            new[] { "PlateExchanger", "PlateOpObject", "HeatTransfer" },
            new[] { "FiredHeater", "FiredHeaterOpObject", "HeatTransfer" },
            new[] { "LngExchanger", "LngOpObject", "HeatTransfer" },
            new[] { "Distillation", "DistillationObject", "Columns" },
            new[] { "ReboiledAbsorber", "ReboiledAbsorberObject", "Columns" },
            new[] { "RefluxedAbsorber", "RefluxedAbsorberObject", "Columns" },
            new[] { "ThreePhaseColumn", "ThreePhaseObject", "Columns" },
            new[] { "LiquidLiquidExtractor", "LiqLiqExtractorObject", "Columns" },
            new[] { "ShortCutColumn", "ShDistOpObject", "Columns" },
            new[] { "RateBasedColumn", "RateBasedColObject", "Columns" },
            new[] { "Fractionator", "FractOpObject", "Columns" },
            new[] { "ColumnSubFlowsheet", "ColumnOpObject", "Columns" },
            new[] { "StandardSubFlowsheet", "TemplateOpObject", "SubFlowsheets" },
            new[] { "UserUnitOp", "MLEUnitOpObject", "Custom" },
        };

        private static readonly string[] PaletteCategories = { "HeatTransfer", "Columns", "SubFlowsheets", "Custom" };

        private static string Attributes(string[] operation)
        {
            return "Name=\"" + operation[0] + "\" ID=\"" + operation[0] + "\" Target=\":Selection.400\" Message=\":CreateAndView\" StuckObject=\"" + operation[1] + "\" SupportsDrag=\"true\"";
        }

        /// <summary>The new palette (a plain flowsheet): the streams as its stream buttons, the others by category, and the extensions' category.</summary>
        public static string Palette_xml
        {
            get
            {
                return "<PaletteModel><Categories><CategoryFilter FilterName=\"All\" Priority=\"0\" />"
                    + string.Concat(PaletteCategories.Concat(new[] { "ExternalModels" }).Select((category, index) => "<CategoryFilter FilterName=\"" + category + "\" Priority=\"" + (index + 1) + "\" />"))
                    + "</Categories><FlowsheetTypes><FlowsheetTypesFilter FilterName=\"Flowsheet\" DefaultCategory=\"All\" /></FlowsheetTypes><PaletteOperations>"
                    + string.Concat(PaletteOperations.Select(operation => "<PaletteOperationModel " + Attributes(operation) + " ToolTipKey=\"" + operation[0]
                        + "\" FlowsheetFilters=\"Flowsheet\" CategoryFilters=\"" + operation[2] + "\"" + (operation[2] == "Streams" ? " SpecialControlType=\"streamControl\"" : string.Empty) + " />"))
                    + "</PaletteOperations></PaletteModel>";
            }
        }

        /// <summary>The old palette (column, refinery and template flowsheets): the streams, then a tab for each category; the extensions join "Custom".</summary>
        private static string OldPalette
        {
            get
            {
                return "<PaletteLayout><Streams>" + Buttons("Streams") + "</Streams><Categories>"
                    + string.Concat(PaletteCategories.Select(category => "<Category Name=\"" + category + "\" ID=\"" + category + "\"><Items>" + Buttons(category) + "</Items></Category>"))
                    + "</Categories></PaletteLayout>";
            }
        }

        private static string Buttons(string category)
        {
            return string.Concat(PaletteOperations.Where(operation => operation[2] == category)
                .Select(operation => "<ButtonLayout " + Attributes(operation) + " ToolTip=\"" + operation[0] + "\" Sticky=\"true\" />"));
        }

        public static string Column_xml { get { return OldPalette; } }
        public static string Refinery_xml { get { return OldPalette; } }
        public static string Template_xml { get { return OldPalette; } }

        /// <summary>The extensions the old palette always lists: none the shell names (the engine's extension types join "Custom").</summary>
        public static string Extensions_xml { get { return "<PaletteLayout><Categories><Category ID=\"Extensions\"><Items /></Category></Categories></PaletteLayout>"; } }
    }
}
