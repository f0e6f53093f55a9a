// Stand-in for the palette definition text of BelneLia.RensaVex.Localization (Properties.Resources.Palette_xml) that the new palette reads: the plainest layout (one "All" category, the "Flowsheet" type, no operations).
namespace BelneLia.RensaVex.Localization.Properties
{
    public static partial class Resources
    {
        public static string Palette_xml
        {
            get
            {
                return "<PaletteModel>"
                    + "<Categories><CategoryFilter FilterName=\"All\" Priority=\"0\" /></Categories>"
                    + "<FlowsheetTypes><FlowsheetTypesFilter FilterName=\"Flowsheet\" DefaultCategory=\"All\" /></FlowsheetTypes>"
                    + "<PaletteOperations />"
                    + "</PaletteModel>";
            }
        }
    }
}
