/*
 * Supplies the plot ribbon's fixed English texts, each from a read-only static property that keeps
 * no state: input error messages, the format combo's item captions, and colour captions and tips
 * for flat and surface plots.
 */
namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// The texts of the plot ribbon: its combo items, captions, tips and input errors.
    /// </summary>
    internal static class PlotRibbonResources
    {
        /// <summary>
        /// Error text giving an inclusive range of 0 to 9 digits for axis label formats.
        /// </summary>
        internal static string AxisLabelFormatInputRangeError { get { return "The number of digits must be between 0 and 9."; } }
        /// <summary>
        /// One message covers both line width and symbol scale, with the same bounds of 0 and 5.
        /// </summary>
        internal static string InvalidLineSymbolScaleValue { get { return "The line width and symbol scale must be between 0 and 5."; } }
        /// <summary>
        /// The wording asks for a strictly greater maximum, so equal maximum and minimum values
        /// count as invalid.
        /// </summary>
        internal static string InvalidMaxMinValueRange { get { return "The maximum value must be greater than the minimum value."; } }
        internal static string InvalidTimeAxisRange { get { return "The time axis value is outside the time range of the plot."; } }

        /// <summary>
        /// After Title and Legend, the captions come in label and scale pairs for each axis: X, Y,
        /// Y2 and Z.
        /// </summary>
        internal static string PlotFormatRibbon_ComboItem_Title { get { return "Title"; } }
        internal static string PlotFormatRibbon_ComboItem_Legend { get { return "Legend"; } }
        internal static string PlotFormatRibbon_ComboItem_XLabel { get { return "X Label"; } }
        internal static string PlotFormatRibbon_ComboItem_XScale { get { return "X Scale"; } }
        internal static string PlotFormatRibbon_ComboItem_YLabel { get { return "Y Label"; } }
        internal static string PlotFormatRibbon_ComboItem_YScale { get { return "Y Scale"; } }
        internal static string PlotFormatRibbon_ComboItem_Y2Label { get { return "Y2 Label"; } }
        internal static string PlotFormatRibbon_ComboItem_Y2Scale { get { return "Y2 Scale"; } }
        internal static string PlotFormatRibbon_ComboItem_ZLabel { get { return "Z Label"; } }
        internal static string PlotFormatRibbon_ComboItem_ZScale { get { return "Z Scale"; } }

        /// <summary>
        /// Captions and tips for series colours; each Tip property is the hover text of the
        /// matching colour picker.
        /// </summary>
        internal static string PlotFormatRibbon_DataSeriesColour { get { return "Line Colour"; } }
        internal static string PlotFormatRibbon_FillColour { get { return "Fill Colour"; } }
        internal static string PlotFormatRibbon_LineColourPickerU_Tip { get { return "Line colour of the data series"; } }
        internal static string PlotFormatRibbon_FillColourPickerU_Tip { get { return "Fill colour of the data series"; } }
        /// <summary>
        /// Top and bottom fill colours are for the two sides of a three-dimensional surface.
        /// </summary>
        internal static string PlotFormatRibbon_ThreeDimTopFillColour { get { return "Top Fill Colour"; } }
        internal static string PlotFormatRibbon_ThreeDimBottomFillColour { get { return "Bottom Fill Colour"; } }
        internal static string PlotFormatRibbon_ThreeDimTopFillColour_Tip { get { return "Fill colour of the top of the surface"; } }
        internal static string PlotFormatRibbon_ThreeDimBottomFillColour_Tip { get { return "Fill colour of the bottom of the surface"; } }
    }
}
