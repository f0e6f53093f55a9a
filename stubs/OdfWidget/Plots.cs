// Stand-in for the ODF plot widget of OdfWidget (Odf2Xaml.PlotWidget and its settings): keeps the font, axis, series and grid settings it is given and answers reads from them, and raises PlotWidgetDisplayEvent when loaded into a form; drawing is not rebuilt.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Odf2Xaml
{
    /// <summary>The plot elements a font can be set for.</summary>
    public enum FontObjType
    {
        Title,
        Legend,
        XAxis,
        XScale,
        YAxis,
        YScale,
        Y2Axis,
        Y2Scale,
        ZAxis,
        ZScale
    }

    [Flags]
    public enum FontDecorations
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        UnderScore = 4
    }

    /// <summary>Axis number formats, in the order of the ribbon's format list.</summary>
    public enum FormtAxes
    {
        FormatExpo = 0,
        FormatFixed = 1,
        FormatSig = 2
    }

    /// <summary>Major grid types (the ribbon passes its list index).</summary>
    public enum GridTypes
    {
    }

    /// <summary>How a data series is drawn (the ribbon passes its list index).</summary>
    public enum DataSeriesDisplayTypes
    {
    }

    public enum PlotLineStyles
    {
        LineStyleDefault = 0
    }

    public enum PlotPointSymbolsEnum
    {
        PointSymbolDefault = 0
    }

    /// <summary>What a plot print request asks for.</summary>
    public enum PrintType
    {
        Plot,
        PrintSetup
    }

    public partial class FontSetting
    {
        public string FontFamilyName { get; set; }
        public double Size { get; set; }
        public FontDecorations Decorations { get; set; }
        public Color Colour { get; set; }
    }

    public partial class XAxisSetting
    {
        public string XAnnotatorType { get; set; }
        public double LowVal { get; set; }
        public double HighVal { get; set; }
        public bool IsAutoScaleMin { get; set; }
        public bool IsAutoScaleMax { get; set; }
        public FormtAxes FormatType { get; set; }
        public int Significant { get; set; }
        public int Whole { get; set; }
        public int Decimal { get; set; }
        public bool IsZeroSign { get; set; }
        public string XUnit { get; set; }
        public string XLabel { get; set; }
    }

    /// <summary>The time (X) axis of a strip chart.</summary>
    public partial class TimeAxisSetting : XAxisSetting
    {
        public bool Visible { get; set; }
        public double TimeInterval { get; set; }
        public bool ShowAllAxis { get; set; }
    }

    /// <summary>The X axis setting of a strip chart, as the plot holds it.</summary>
    public partial class GraphXAxisSettingPack
    {
        public XAxisSetting GraphXAxisSetting { get; set; }
    }

    /// <summary>The scale and number format of a set of axes: one entry per axis in each array.</summary>
    public abstract partial class MultiAxisSetting
    {
        public double[] LowVal { get; set; }
        public double[] HighVal { get; set; }
        public bool[] IsAutoScaleMin { get; set; }
        public bool[] IsAutoScaleMax { get; set; }
        public FormtAxes[] FormatType { get; set; }
        public int[] Significant { get; set; }
        public int[] Whole { get; set; }
        public int[] Decimal { get; set; }
        public bool[] IsZeroSign { get; set; }
    }

    /// <summary>Y axes: one entry per axis in each array.</summary>
    public partial class YAxisSetting : MultiAxisSetting
    {
        public int[] YAxisId { get; set; }
        public string[] YAnnotatorType { get; set; }
    }

    /// <summary>Z axes: one entry per axis in each array.</summary>
    public partial class ZAxisSetting : MultiAxisSetting
    {
        public int[] ZAxisId { get; set; }
        public string[] ZAnnotatorType { get; set; }
    }


    public partial class DataSeriesSetting
    {
        public int Index { get; set; }
        public string LegendLabel { get; set; }
        public string LineStyle { get; set; }
        public string SymbolStyle { get; set; }
        public double LineThickness { get; set; }
        public double SymbolScale { get; set; }
        public Color LineColour { get; set; }
        public Color FillColour { get; set; }
        public Color TopFillColour { get; set; }
        public Color BottomFillColour { get; set; }
        public bool IsShowInLegend { get; set; }
        public bool Visible { get; set; }
        public DataSeriesDisplayTypes DisplayTypes { get; set; }
    }

    public partial class AxesGridLines
    {
        public GridTypes DspMajorGridType { get; set; }
        public bool IsDspMinorGridLines { get; set; }
    }

    /// <summary>Maps the ribbon's list indexes to line and symbol styles and back.</summary>
    public static partial class PlotWidgetParser
    {
        public static string MatchLineStyle(int index) { return ((PlotLineStyles)index).ToString(); }
        public static int RevertMatchLineStyle(PlotLineStyles style) { return (int)style; }
        public static string MatchSymbolStyle(int index) { return ((PlotPointSymbolsEnum)index).ToString(); }
        public static int RevertMatchSymbolStyle(PlotPointSymbolsEnum symbol) { return (int)symbol; }
    }

    /// <summary>Raised (bubbling) when a plot is shown or loses its ribbon; carries the plot or null.</summary>
    public partial class PlotWidgetDisplayEventArgs : RoutedEventArgs
    {
        public PlotWidgetDisplayEventArgs(RoutedEvent routedEvent, PlotWidget plot) : base(routedEvent)
        {
            this.plot = plot;
        }

        public PlotWidget plot { get; private set; }
    }

    /// <summary>Raised (bubbling) when a plot asks to be printed or for the printer setup.</summary>
    public partial class PlotWidgetPrintEventArgs : RoutedEventArgs
    {
        public PlotWidgetPrintEventArgs(RoutedEvent routedEvent, PrintType printType, Visual plotVisual) : base(routedEvent)
        {
            PrintType = printType;
            PlotVisual = plotVisual;
        }

        public PrintType PrintType { get; private set; }
        public Visual PlotVisual { get; private set; }
    }

    /// <summary>
    /// An ODF plot. It keeps the font, axis, data-series and grid settings submitted to it and
    /// answers reads from them; the ribbon's hooks are kept for the plot to call.
    /// </summary>
    public partial class PlotWidget : OdfWidget
    {
        public static readonly RoutedEvent PlotWidgetDisplayEvent = EventManager.RegisterRoutedEvent(
            "PlotWidgetDisplay", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PlotWidget));

        public static readonly RoutedEvent PlotWidgetPrintEvent = EventManager.RegisterRoutedEvent(
            "PlotWidgetPrint", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PlotWidget));

        private readonly Dictionary<int, FontSetting> _fonts = new Dictionary<int, FontSetting>();
        private readonly List<string> _axisNames = new List<string>();
        private readonly Dictionary<string, object> _axes = new Dictionary<string, object>();
        private readonly List<DataSeriesSetting> _series = new List<DataSeriesSetting>();
        private AxesGridLines _grid;

        /// <summary>Loaded into a form, the plot tells it (PlotWidgetDisplayEvent) so the form shows the plot ribbon.</summary>
        public PlotWidget()
        {
            Loaded += (sender, e) => RaiseEvent(new PlotWidgetDisplayEventArgs(PlotWidgetDisplayEvent, this));
        }

        /// <summary>"TwoDimPlot", "ThreeDimPlot", "StripChartPlot", ...</summary>
        public string PlotType { get; set; }

        /// <summary>The plot element selected on the chart (an axis name).</summary>
        public string ElementId { get; set; }

        /// <summary>The font target selected on the chart.</summary>
        public FontObjType FontID { get; set; }

        /// <summary>The major grid type of the chart.</summary>
        public GridTypes TypeID { get; set; }

        public double CurrentMinTime { get; set; }
        public double CurrentMaxTime { get; set; }

        /// <summary>The strip chart's X (time) axis setting, as a GraphXAxisSettingPack.</summary>
        public object SCXAxisSettingPack { get; set; }

        public List<Action> RTUpdateRibbonDataHook { get; set; }
        public Action<string, double, double> FreshAxisDataRangeHook { get; set; }
        public Func<string> GetRibbonSelectedDataSeriesLabelHook { get; set; }
        public Action RefreshRibbonYAxisSetting { get; set; }
        public Action<string> SelectCurveForPlotRibbonHook { get; set; }
        public Action<PlotWidget> RemoveRibbonHandler { get; set; }

        /// <summary>The kind of source a series is drawn from (e.g. "Bar") comes with the engine's plot data, which is not here: none.</summary>
        public static string PlotDataSourceToString(DataSeriesSetting data)
        {
            return null;
        }

        // ---- axes ----

        /// <summary>No axis element is drawn here, so none is visible.</summary>
        public bool IsAxisElementVisible(int axis, int element)
        {
            return false;
        }

        /// <summary>The kind of axes (2 and more have a second Y axis or a Z axis) comes with the engine's plot data: 0 here.</summary>
        public int GetAxesType()
        {
            return 0;
        }

        public void ReadAxesObjectList(List<string> names)
        {
            if (names != null) names.AddRange(_axisNames);
        }

        public void ReadAxesDataInfos(string axisName, ref object data)
        {
            object stored;
            if (axisName != null && _axes.TryGetValue(axisName, out stored)) data = stored;
        }

        /// <summary>Keeps an axis setting; min and max come back as the X axis limits it holds.</summary>
        public void SubmitAxesDataSetting(string axisName, object data, ref double min, ref double max)
        {
            if (axisName == null) return;
            if (!_axes.ContainsKey(axisName)) _axisNames.Add(axisName);
            _axes[axisName] = data;
            var x = data as XAxisSetting;
            if (x != null)
            {
                min = x.LowVal;
                max = x.HighVal;
            }
        }

        public void AutoScaleCurve() { }
        public void AutoScaleAllAxes() { }

        public void SubmitSCTimeAxisInterval(double interval)
        {
            var time = TimeAxis();
            if (time != null) time.TimeInterval = interval;
        }

        public void SubmitSCShowAllYAxes(bool show, bool redraw, bool notify)
        {
            var time = TimeAxis();
            if (time != null) time.ShowAllAxis = show;
        }

        public void SumitSCTimeAxisVisible(bool visible, bool redraw, bool notify)
        {
            var time = TimeAxis();
            if (time != null) time.Visible = visible;
        }

        private TimeAxisSetting TimeAxis()
        {
            var pack = SCXAxisSettingPack as GraphXAxisSettingPack;
            return pack == null ? null : pack.GraphXAxisSetting as TimeAxisSetting;
        }

        // ---- fonts and texts ----

        public void ReadFontInfos(short fontObjId, ref FontSetting data)
        {
            FontSetting stored;
            if (_fonts.TryGetValue(fontObjId, out stored)) data = stored;
        }

        public void SubmitFontSetting(short fontObjId, FontSetting data)
        {
            _fonts[fontObjId] = data;
        }

        public void NewRenderAdditionalSetting(bool redraw)
        {
        }

        /// <summary>Adds a text annotation to the plot.</summary>
        public void AddText() { }

        // ---- data series ----

        public void ReadDataSeriesSourceItems(List<string> labels)
        {
            if (labels == null) return;
            foreach (DataSeriesSetting s in _series) labels.Add(s.LegendLabel);
        }

        public void ReadDataSeriesInfos(int index, ref DataSeriesSetting data)
        {
            if (index >= 0 && index < _series.Count) data = _series[index];
        }

        /// <summary>Keeps a series setting under its label (replacing one of the same label).</summary>
        public void SubmitSeriesData(string label, DataSeriesSetting data)
        {
            if (data == null) return;
            if (label != null) data.LegendLabel = label;
            int at = _series.FindIndex(s => s.LegendLabel == data.LegendLabel);
            if (at >= 0) _series[at] = data; else _series.Add(data);
        }

        /// <summary>Line styles can be edited for a series the plot holds.</summary>
        public bool IsLineStyleEditEnabled(int index)
        {
            return index >= 0 && index < _series.Count;
        }

        /// <summary>The strip chart's selected data series: the first, as no series is selected on a chart here.</summary>
        public int GetSCSelectedDataSeriesIndex()
        {
            return 0;
        }

        // ---- grid ----

        public void ReadGridInfos(ref AxesGridLines data)
        {
            if (_grid != null) data = _grid;
        }

        public void SubmitGridSettingData(AxesGridLines data)
        {
            _grid = data;
            if (data != null) TypeID = data.DspMajorGridType;
        }
    }
}
