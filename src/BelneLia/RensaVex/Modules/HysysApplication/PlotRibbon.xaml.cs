/*
 * Drives a ribbon tab group that edits the formatting of the current plot widget: text fonts,
 * axes, data series and grid lines. When a plot arrives through the plot-changed event, the plot
 * property setter installs callbacks on the plot and then fills each control group from the plot's
 * stored settings through the ResetData… methods. User edits come back through selection, key,
 * focus and check handlers into the SetChage… and Set… methods, which rebuild a complete setting
 * object from the controls and submit it to the plot. The _bResetPlotSuccess flag is cleared while
 * controls are being filled, so the change events this raises return early instead of writing
 * half-loaded values back. Text boxes copy their text when they gain focus, and an entry that does
 * not parse or is out of range is restored from that copy.
 */
namespace BelneLia.RensaVex.Modules.HysysApplication
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using BelneLia.RensaVex.Infrastructure;
    using Infragistics.Controls.Editors;
    using Infragistics.Windows.Editors;
    using Infragistics.Windows.Ribbon;

    /// <summary>
    /// PlotRibbon class
    /// </summary>
    public partial class PlotRibbon : ContextualTabGroup
    {
        /// <summary>
        /// Font size min
        /// </summary>
        private const int ifontSizeMin6 = 6;

        /// <summary>
        /// Font size max
        /// </summary>
        private const int ifontSizeMax30 = 30;

        /// <summary>
        /// Indicates whether "AutoMax" has just been unchecked
        /// </summary>
        private bool IsAutoMaxCheckChanged;

        /// <summary>
        /// Indicates whether "AutoMin" has just been unchecked
        /// </summary>
        private bool IsAutoMinCheckChanged;

        /// <summary>
        /// Bak data
        /// </summary>
        private string XAxisMinTextEditBak = string.Empty;
        /// <summary>
        /// With the min field above, this holds the last accepted text of the two range boxes. The
        /// GotFocus handlers and RefreshTimeAxisDataRanges refresh it, and SetChageAxesScaleRange
        /// and CheckStripChartMaxScaleVaild put it back when an entry is rejected. The same two
        /// boxes show the X, Y or Z range, whichever axis is selected, so these backups follow that
        /// axis too.
        /// </summary>
        private string XAxisMaxTextEditBak = string.Empty;

        /// <summary>
        /// Backups for the three digit boxes. Each GotFocus handler captures one, and
        /// SetAxisLabelFormatRange or SetAxisLabelFormatSignificant restores it when a value does
        /// not parse or falls outside 0 to 9.
        /// </summary>
        private string WholeDgtTextEditBak = string.Empty;
        private string DecimalDgtTextEditBak = string.Empty;
        private string SignificantDgtTextEditBak = string.Empty;

        /// <summary>
        /// Last accepted time interval. SetChageTimeAxisInterval also updates it after each
        /// successful submit, so a later rejected entry returns to the value the plot was given.
        /// </summary>
        private string TimeAxisIntervalBak = string.Empty;

        /// <summary>
        /// Line width and symbol scale backups. They are captured on focus and restored by
        /// SetDataSeriesScaleWidth when a value does not parse or leaves the 0 to 5 range.
        /// </summary>
        private string LineWidthEditBak = string.Empty;
        private string SymbolScaleEditBak = string.Empty;

        /// <summary>
        /// The unity container
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        /// <summary>
        /// Reset plot success
        /// </summary>
        private bool _bResetPlotSuccess = false;

        /// <summary>
        /// Current plot instance
        /// </summary>
        private static Odf2Xaml.PlotWidget _plot = null;

        /// <summary>
        /// Initialize a new instance of <see cref="PlotRibbon"/> class
        /// </summary>
        /// <param name="unityContainer">The unity container</param>
        public PlotRibbon(IUnityContainer unityContainer)
        {
            // A missing container is rejected at once, because the last step below resolves the
            // event aggregator from it.
            if (unityContainer == null)
            {
                throw new ArgumentNullException("unityContainer");
            }

            _unityContainer = unityContainer;

            // InitializeComponent must run first, because the Initialize… calls below set items
            // and selections on controls that it creates.
            this.InitializeComponent();

            // The font and axis combos are given default string lists here. Later code casts their
            // ItemsSource to a string list, and these defaults mean that list already exists
            // before any plot is set.
            InitializeRGFontConstInfo();
            InitializeRGAxesConstInfo();
            InitializeRGDataSeriesConstInfo();
            InitializeRGGridConstInfo();

            // After construction, every PlotChangedEvent published through the aggregator reaches
            // OnPlotChanged, which passes the new plot to the plot property setter.
            _unityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<PlotChangedEvent>().Subscribe(OnPlotChanged);
        }

        /// <summary>
        /// Initialize font group constant information
        /// </summary>
        private void InitializeRGFontConstInfo()
        {
            // These defaults only last until a plot is set; ResetDataForFontObj then replaces them
            // with the plot's own font for the selected object.
            InitializeFontList("Segoe UI");
            InitializedSizeList("11");
        }

        /// <summary>
        /// Initialize font list
        /// </summary>
        private void InitializeFontList(string sfont)
        {
            // The Source name of every installed font family is collected and sorted, so the combo
            // lists them alphabetically. The items are plain strings, which is what
            // SetChageForFontUnselectedGroup reads back through Value and what ResetDataForFontObj
            // selects by family name.
            System.Collections.Generic.List<string> fontlist = new System.Collections.Generic.List<string>();

            foreach (var fmaly in Fonts.SystemFontFamilies)
            {
                fontlist.Add(fmaly.Source);
            }

            fontlist.Sort();

            FontListComboU.ItemsSource = fontlist;
            FontListComboU.SelectedItem = sfont;
        }

        /// <summary>
        /// Initialize size list
        /// </summary>
        private void InitializedSizeList(string ssize)
        {
            System.Collections.Generic.List<string> sizelist = new System.Collections.Generic.List<string>();
            // Sizes run from ifontSizeMin6 to ifontSizeMax30 inclusive, giving 25 string entries,
            // "6" through "30". ResetDataForFontObj selects among them using the string form of
            // the plot's font size.
            for (int s = ifontSizeMin6; s <= ifontSizeMax30; s++)
            {
                sizelist.Add(s.ToString());
            }

            FontSizeComboU.ItemsSource = sizelist;
            FontSizeComboU.SelectedItem = ssize;
        }

        /// <summary>
        /// Initialize font style list
        /// </summary>
        private void InitializeFontStyleList(string sstyle)
        {
            // Fills the style combo with one face name per typeface of the family currently
            // selected in the font combo, keeping only names whose language matches the current UI
            // culture.
            System.Collections.Generic.List<string> stylelist = new System.Collections.Generic.List<string>();

            // The culture name is lower-cased before it is compared with each face name's language
            // key; for example "en-US" becomes "en-us".
            string currentCultureName = Thread.CurrentThread.CurrentUICulture.Name.ToLower();

            foreach (var fmaly in Fonts.SystemFontFamilies)
            {
                // Only the family selected in the font combo is scanned, and the outer loop stops
                // as soon as that family has been handled.
                if (fmaly.Source == FontListComboU.SelectedItem as string)
                {
                    foreach (var tptit in fmaly.GetTypefaces())
                    {
                        foreach (var lang in tptit.FaceNames)
                        {
                            // At most one name is taken per typeface: the first one whose language
                            // matches. A typeface with no matching language adds nothing.
                            if (lang.Key.ToString() == currentCultureName)
                            {
                                stylelist.Add(lang.Value);
                                break;
                            }
                        }
                    }

                    break;
                }
            }

            FontStyleComboU.ItemsSource = stylelist;

            // An empty style argument selects the first entry; any other value is selected by its
            // text.
            if (sstyle != string.Empty)
            {
                FontStyleComboU.SelectedItem = sstyle;
            }
            else
            {
                FontStyleComboU.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Reset font object
        /// </summary>
        /// <param name="fontobjId">Font object id</param>
        private void ResetDataForFontObj(short fontobjId)
        {
            // Fills the font group for one text object of the current plot. Plot types other than
            // TwoDimPlot and ThreeDimPlot get fixed defaults with the controls locked. For those
            // two types, the object's stored FontSetting is read and shown. fontobjId is the
            // FontObjType number that InitObjListComboU stored as the combo value.
            if (_plot == null)
            {
                return;
            }

            // Any other plot type shows Segoe UI at size 12 in black, neither bold nor italic, and
            // the controls cannot be edited. The AddText button stays visible.
            if (_plot.PlotType != "TwoDimPlot" && _plot.PlotType != "ThreeDimPlot")
            {
                ObjListComboU.IsReadOnly = true;
                FontListComboU.SelectedItem = "Segoe UI";
                FontListComboU.IsReadOnly = true;

                FontSizeComboU.SelectedItem = "12";
                FontSizeComboU.IsReadOnly = true;

                FontBoldU.IsChecked = false;
                FontBoldU.IsEnabled = false;
                FontItalicU.IsChecked = false;
                FontItalicU.IsEnabled = false;
                FontUnderScoreU.IsEnabled = false;

                FontColorPickerU.SelectedColor = System.Windows.Media.Colors.Black;
                FontColorPickerU.IsEnabled = false;

                this.AddText.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                ObjListComboU.IsReadOnly = false;
                FontListComboU.IsReadOnly = false;
                FontSizeComboU.IsReadOnly = false;

                FontBoldU.IsEnabled = true;
                FontItalicU.IsEnabled = true;
                FontUnderScoreU.IsEnabled = true;

                FontColorPickerU.IsEnabled = true;

                // Among editable plots, the add-text button is hidden only for three-dimensional
                // plots.
                if (_plot.PlotType == "ThreeDimPlot")
                {
                    this.AddText.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    this.AddText.Visibility = System.Windows.Visibility.Visible;
                }

                // Object ids 3 through 8 do not allow a size change. For example, id 5 disables
                // the size combo and id 2 enables it.
                if (fontobjId >= 3 && fontobjId <= 8)
                {
                    FontSizeComboU.IsEnabled = false;
                }
                else
                {
                    FontSizeComboU.IsEnabled = true;
                }

                // Underline is allowed only for ids 0 through 4, so ids 3 and 4 allow underline
                // but not a size change.
                if (fontobjId == 0 || (fontobjId >= 1 && fontobjId <= 4))
                {
                    FontUnderScoreU.IsEnabled = true;
                }
                else
                {
                    FontUnderScoreU.IsEnabled = false;
                }

                // ReadFontInfos fills data through the ref argument. If the result is null, the
                // controls keep whatever they showed before.
                Odf2Xaml.FontSetting data = null;
                _plot.ReadFontInfos(fontobjId, ref data);

                // The flag is cleared while the controls are set, so their change handlers return
                // early instead of sending partial settings back through
                // SetChageForFontUnselectedGroup.
                _bResetPlotSuccess = false;

                if (data != null)
                {
                    FontColorPickerU.SelectedColor = data.Colour;

                    // Each decoration is a bit in a flags value. For example, a stored Bold|Italic
                    // checks those two buttons and leaves underline clear.
                    FontBoldU.IsChecked = (data.Decorations & Odf2Xaml.FontDecorations.Bold) > 0;
                    FontItalicU.IsChecked = (data.Decorations & Odf2Xaml.FontDecorations.Italic) > 0;
                    FontUnderScoreU.IsChecked = (data.Decorations & Odf2Xaml.FontDecorations.UnderScore) > 0;

                    FontListComboU.SelectedItem = data.FontFamilyName;
                    // The size is formatted with "##" so it matches the plain integer strings in
                    // the size list; for example, 12 becomes "12".
                    FontSizeComboU.SelectedItem = data.Size.ToString("##");
                }

                // The flag is set again whether or not any data came back.
                _bResetPlotSuccess = true;
            }
        }

        /// <summary>
        /// Font object list combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ObjListComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Selection changes raised while the ribbon is filling itself are ignored; otherwise
            // reloading the font group would restart the fill.
            if (!_bResetPlotSuccess)
            {
                return;
            }

            short value = 0;

            // The combo's Value is the FontObjType number stored by InitObjListComboU. A value
            // that does not parse as a short leaves the group unchanged.
            string selectedID = ObjListComboU.Value.ToString();

            if (ConvertToInt16(selectedID, out value))
            {
                ResetDataForFontObj(value);
            }
        }

        /// <summary>
        /// Font list combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void FontListComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // A change to any one font control resubmits the full font setting for the selected
            // object, not just the property that changed.
            SetChageForFontUnselectedGroup();
        }

        /// <summary>
        /// Font size combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void FontSizeComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Size changes go through the same full resubmit, which reads the size from the
            // combo's display text.
            SetChageForFontUnselectedGroup();
        }

        /// <summary>
        /// Font style combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void FontStyleComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Style changes only trigger the resubmit; the style itself is not part of the
            // FontSetting that SetChageForFontUnselectedGroup builds.
            SetChageForFontUnselectedGroup();
        }

        /// <summary>
        /// Font Color Picker event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void FontColorPickerU_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // A colour change resubmits the whole setting, using the picker's colour or black if
            // the picker has none.
            SetChageForFontUnselectedGroup();
        }

        /// <summary>
        /// Add text click event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AddText_Click(object sender, RoutedEventArgs e)
        {
            // Adding a text object needs a loaded plot and must not happen while a fill is in
            // progress.
            if (!_bResetPlotSuccess || (_plot == null))
            {
                return;
            }

            _plot.AddText();
        }

        /// <summary>
        /// Font toggle button event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void FontToggleButton_Click(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // The bold, italic and underline buttons share this handler. The current state of all
            // three is read in SetChageForFontUnselectedGroup, so it does not matter which one was
            // clicked.
            SetChageForFontUnselectedGroup();
        }

        /// <summary>
        /// Set change for font unselected group
        /// </summary>
        private void SetChageForFontUnselectedGroup()
        {
            // Collects every font control into a new FontSetting for the selected text object,
            // submits it, and asks the plot to redraw. Nothing is submitted if the object id or
            // the size cannot be parsed.
            if (_plot == null)
            {
                return;
            }

            var data = new Odf2Xaml.FontSetting();

            short value = 0;

            // The target object comes from ObjListComboU's Value, which is a FontObjType number.
            // If that is not numeric, the method stops.
            string selectedID = ObjListComboU.Value.ToString();

            if (!ConvertToInt16(selectedID, out value))
            {
                return;
            }

            data.FontFamilyName = FontListComboU.Value.ToString();

            // The size is read from DisplayText and must be an integer. A typed value such as
            // "11.5" does not parse, so the submit is skipped.
            string fsize = FontSizeComboU.DisplayText;
            int isize;
            if (!ConvertToInt32(fsize, out isize))
            {
                return;
            }

            data.Size = isize;

            // Decorations start at Normal, and each checked button adds its flag. An indeterminate
            // (null) state counts as unchecked.
            data.Decorations = Odf2Xaml.FontDecorations.Normal;
            if (FontBoldU.IsChecked.HasValue)
            {
                if (FontBoldU.IsChecked.Value)
                {
                    data.Decorations |= Odf2Xaml.FontDecorations.Bold;
                }
            }

            if (FontItalicU.IsChecked.HasValue)
            {
                if (FontItalicU.IsChecked.Value)
                {
                    data.Decorations |= Odf2Xaml.FontDecorations.Italic;
                }
            }

            if (FontUnderScoreU.IsChecked.HasValue)
            {
                if (FontUnderScoreU.IsChecked.Value)
                {
                    data.Decorations |= Odf2Xaml.FontDecorations.UnderScore;
                }
            }

            // Black is used when the picker has no selected colour.
            data.Colour = Colors.Black;
            if (FontColorPickerU.SelectedColor.HasValue)
            {
                data.Colour = FontColorPickerU.SelectedColor.Value;
            }

            // The setting is stored first, and then the plot is asked to redraw its additional
            // elements, so the change becomes visible.
            _plot.SubmitFontSetting(value, data);

            _plot.NewRenderAdditionalSetting(true);
        }

        /// <summary>
        /// Update axes list
        /// </summary>
        private void UpdateAxesList()
        {
            // Replaces the axis combo's list with the plot's axis names only when the set of names
            // has changed, and then selects the first entry.
            if (_plot == null)
            {
                return;
            }

            System.Collections.Generic.List<string> strlist = new System.Collections.Generic.List<string>();

            // The plot fills strlist with its axis names. An empty result leaves the current list
            // and selection untouched.
            _plot.ReadAxesObjectList(strlist);

            if (strlist.Count > 0)
            {
                // In this class ItemsSource is only ever set to a string list, first by
                // InitAxesObject in the constructor, so this cast finds a list.
                string[] oldstrlist = (AxesObjComboU.ItemsSource as System.Collections.Generic.List<string>).ToArray();

                string[] newstrlist = strlist.ToArray();

                // Order is ignored because the lists are compared after sorting. For example,
                // {"YAxis","XAxis"} against {"XAxis","YAxis"} counts as equal and keeps the
                // current selection.
                if (this.CampareStringArray(oldstrlist, newstrlist) == 0)
                {
                    return;
                }

                AxesObjComboU.ItemsSource = strlist;

                // When the list has changed, the selection returns to the first axis. The plot
                // setter then chooses the final entry.
                AxesObjComboU.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Called by the plot through FreshAxisDataRangeHook with the visible range of one axis.
        /// Only strip charts are updated, and only when the reported axis is the one shown: X at
        /// combo index 0 with two decimals, or Y at index 1 with four. The backups are updated as
        /// well, so a later rejected edit reverts to this range. For example, a min of 12.34567
        /// shows as "12.35" for X and as "12.3457" for Y.
        /// </summary>
        void RefreshTimeAxisDataRanges(string AxisName, double max, double min)
        {
            if (_plot != null)
            {
                if (_plot.PlotType == "StripChartPlot")
                {
                    if (AxesObjComboU.SelectedIndex == 0 && AxisName == "XAxis")
                    {
                        XAxisMinTextEditBoxU.Text = min.ToString("f2");
                        XAxisMinTextEditBak = min.ToString("f2");
                        XAxisMaxTextEditBoxU.Text = max.ToString("f2");
                        XAxisMaxTextEditBak = max.ToString("f2");
                    }
                    else if (AxesObjComboU.SelectedIndex == 1 && AxisName == "YAxis")
                    {
                        XAxisMinTextEditBoxU.Text = min.ToString("f4");
                        XAxisMinTextEditBak = min.ToString("f4");
                        XAxisMaxTextEditBoxU.Text = max.ToString("f4");
                        XAxisMaxTextEditBak = max.ToString("f4");
                    }
                }
            }
        }

        /// <summary>
        /// Called by the plot through RefreshRibbonYAxisSetting. On a strip chart with the second
        /// axis entry selected, it reloads the axis group from the plot; in every other case it
        /// does nothing.
        /// </summary>
        void RefreshSCYAxisSetting()
        {
            if (_plot != null)
            {
                if (_plot.PlotType == "StripChartPlot")
                {
                    if (AxesObjComboU.SelectedIndex == 1)
                    {
                        this.ResetDataForAxesObj((short)AxesObjComboU.SelectedIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Reset axes object
        /// </summary>
        /// <param name="axesobjId">Axes object id</param>
        private void ResetDataForAxesObj(short axesobjId)
        {
            // Fills the axis group for one entry of the axis combo. It chooses the control layout
            // by plot type, reads the X, Y or Z setting named by that entry, and finally locks the
            // range boxes for bounds that are auto-scaled. The fill flag is cleared for the
            // duration.
            if (_plot == null)
            {
                return;
            }

            _bResetPlotSuccess = false;

            object data = null;

            // The id is a position in the axis combo's string list, not an axis number. It must
            // lie within that list, or ElementAt throws. The name found there, such as "YAxis2",
            // decides which setting type is read.
            var axisName = ((AxesObjComboU.ItemsSource as System.Collections.Generic.List<string>)).ElementAt(axesobjId);

            _plot.ReadAxesDataInfos(axisName, ref data);

            // Strip charts show the time controls: the first entry uses layout 1 and the second
            // uses layout 2. Digit format editing is locked for strip charts. Any later entry
            // keeps whatever layout was shown before.
            if (_plot.PlotType == "StripChartPlot")
            {
                if (axesobjId == 0)
                {
                    ChangeToTimeAxisControl(1);
                }
                else if (axesobjId == 1)
                {
                    ChangeToTimeAxisControl(2);
                }

                disabledigitalformat(true);
            }
            else
            {
                // All other plots use the ordinary layout with digit format editable.
                ChangeToTimeAxisControl(0);

                disabledigitalformat(false);
            }

            // Names are matched with Contains, so any name that contains "XAxis" is treated as an
            // X axis. The Y and Z tests below only run when this one fails.
            if (axisName.Contains("XAxis"))
            {
                Odf2Xaml.XAxisSetting xdata = data as Odf2Xaml.XAxisSetting;
                if (xdata != null)
                {
                    // Scale index 0 means Linear; any other annotator type shows as index 1.
                    AxesScaleComboU.SelectedIndex = xdata.XAnnotatorType == "Linear" ? 0 : 1;
                    XAxisMinTextEditBoxU.Text = xdata.LowVal.ToString();
                    XAxisMaxTextEditBoxU.Text = xdata.HighVal.ToString();
                    AutoScaleMax.IsChecked = xdata.IsAutoScaleMax;
                    AutoScaleMin.IsChecked = xdata.IsAutoScaleMin;
                    // The enum's numeric value is used directly as the format combo index. The
                    // enum order must therefore match the combo order that BuildAxisLabelFormatStr
                    // reads back: 0 for exponent, 1 for fixed, and any other index for significant
                    // figures.
                    AxesFormatComboU.SelectedIndex = (short)xdata.FormatType;
                    SignificantDgtTextEditBoxU.Text = xdata.Significant.ToString();
                    WholeDgtTextEditBoxU.Text = xdata.Whole.ToString();
                    DecimalDgtTextEditBoxU.Text = xdata.Decimal.ToString();
                    DspZeroSign.IsChecked = xdata.IsZeroSign;

                    // On a strip chart, when the same setting object is also a TimeAxisSetting,
                    // min and max are shown again with two decimals and the time controls are
                    // filled from it.
                    if (_plot.PlotType == "StripChartPlot")
                    {
                        Odf2Xaml.TimeAxisSetting tdata = data as Odf2Xaml.TimeAxisSetting;
                        if (tdata != null)
                        {
                           XAxisMinTextEditBoxU.Text = xdata.LowVal.ToString("f2");
                           XAxisMaxTextEditBoxU.Text = xdata.HighVal.ToString("f2");

                            ShowTimeAxis.IsChecked = tdata.Visible;
                            TimeAxisIntervalTextEditBoxU.Text = tdata.TimeInterval.ToString();
                            // Unit names are turned into combo indexes by
                            // GetTimeAxisSelectedUnitId; for example, "Minutes" becomes 1.
                            TimeAxisUnitsComboU.SelectedIndex = GetTimeAxisSelectedUnitId(tdata.XUnit);
                        }
                    }
                }
            }
            else if (axisName.Contains("YAxis"))
            {
                // -32767 is kept only when the name is exactly five characters, as in "YAxis".
                // With a suffix, the text after the first five characters is parsed: "YAxis3"
                // gives 3. A suffix that does not parse gives 0, because TryParse writes 0 when it
                // fails.
                int nYAxisId = -32767;

                if (axisName.Length > 5)
                {
                    string valuestr = axisName.Substring(5, axisName.Length - 5);

                    ConvertToInt32(valuestr, out nYAxisId);
                }

                Odf2Xaml.YAxisSetting ydata = data as Odf2Xaml.YAxisSetting;

                // Without Y settings, the flag is restored and nothing else is filled, including
                // the read-only state of the range boxes.
                if (ydata == null)
                {
                    this._bResetPlotSuccess = true;
                    return;
                }

                // index selects the array slot whose YAxisId equals the parsed id, and stays at
                // slot 0 when no id matches. For example, ids {1,3} with "YAxis3" give slot 1.
                int index = 0;

                if (ydata != null)
                {
                    if (ydata.YAxisId != null)
                    {
                        for (int i = 0; i < ydata.YAxisId.Length; i++)
                        {
                            if (ydata.YAxisId[i] == nYAxisId)
                            {
                                index = i;
                                break;
                            }
                        }
                    }
                }

                // Every per-axis array read below must have at least index + 1 entries; the arrays
                // are indexed without a length check.
                AxesScaleComboU.SelectedIndex = ydata.YAnnotatorType[index] == "Linear" ? 0 : 1;
                XAxisMinTextEditBoxU.Text = ydata.LowVal[index].ToString();
                XAxisMaxTextEditBoxU.Text = ydata.HighVal[index].ToString();

                AutoScaleMin.IsChecked = ydata.IsAutoScaleMin[index];
                AutoScaleMax.IsChecked = ydata.IsAutoScaleMax[index];
                AxesFormatComboU.SelectedIndex = (short)ydata.FormatType[index];
                // Only the digit boxes that belong to the stored format are refreshed; the other
                // boxes keep the text they already had.
                if (ydata.FormatType[index] == Odf2Xaml.FormtAxes.FormatExpo)
                {
                    SignificantDgtTextEditBoxU.Text = ydata.Significant[index].ToString();
                }
                else if (ydata.FormatType[index] == Odf2Xaml.FormtAxes.FormatFixed)
                {
                    WholeDgtTextEditBoxU.Text = ydata.Whole[index].ToString();
                    DecimalDgtTextEditBoxU.Text = ydata.Decimal[index].ToString();
                    DspZeroSign.IsChecked = ydata.IsZeroSign[index];
                }
                else
                {
                    SignificantDgtTextEditBoxU.Text = ydata.Significant[index].ToString();
                }

                if (ydata != null)
                {
                    if (ydata.YAxisId != null)
                    {
                        // With more than two Y axes, the scale type cannot be changed from the
                        // ribbon.
                        if (ydata.YAxisId.Length > 2)
                        {
                            AxesScaleComboU.IsEnabled = false;
                        }
                        else
                        {
                            AxesScaleComboU.IsEnabled = true;
                        }
                    }
                }

                // On strip charts, the Show all axes box reflects the time axis setting held in
                // the plot's SCXAxisSettingPack, which is cast to GraphXAxisSettingPack.
                if (_plot.PlotType == "StripChartPlot")
                {
                    Odf2Xaml.TimeAxisSetting tdata = ((Odf2Xaml.GraphXAxisSettingPack)_plot.SCXAxisSettingPack).GraphXAxisSetting as Odf2Xaml.TimeAxisSetting;
                    if (tdata != null)
                    {
                        ShowAllAxes.IsChecked = tdata.ShowAllAxis;
                    }
                }
            }
            else if (axisName.Contains("ZAxis"))
            {
                // Z settings always use slot 0; no id is parsed from the name, unlike the Y
                // branch.
                Odf2Xaml.ZAxisSetting zdata = data as Odf2Xaml.ZAxisSetting;
                if (zdata == null)
                {
                    this._bResetPlotSuccess = true;
                    return;
                }

                int index = 0;

                AxesScaleComboU.SelectedIndex = zdata.ZAnnotatorType[index] == "Linear" ? 0 : 1;
                XAxisMinTextEditBoxU.Text = zdata.LowVal[index].ToString();
                XAxisMaxTextEditBoxU.Text = zdata.HighVal[index].ToString();

                AutoScaleMin.IsChecked = zdata.IsAutoScaleMin[index];
                AutoScaleMax.IsChecked = zdata.IsAutoScaleMax[index];
                AxesFormatComboU.SelectedIndex = (short)zdata.FormatType[index];
                if (zdata.FormatType[index] == Odf2Xaml.FormtAxes.FormatExpo)
                {
                    SignificantDgtTextEditBoxU.Text = zdata.Significant[index].ToString();
                }
                else if (zdata.FormatType[index] == Odf2Xaml.FormtAxes.FormatFixed)
                {
                    WholeDgtTextEditBoxU.Text = zdata.Whole[index].ToString();
                    DecimalDgtTextEditBoxU.Text = zdata.Decimal[index].ToString();
                    DspZeroSign.IsChecked = zdata.IsZeroSign[index];
                }
                else
                {
                    SignificantDgtTextEditBoxU.Text = zdata.Significant[index].ToString();
                }
            }

            // Whichever axis was loaded, an auto-scaled bound makes its box read-only, so the user
            // can only type bounds that the plot does not compute.
            if (AutoScaleMax.IsChecked.HasValue && AutoScaleMax.IsChecked.Value)
            {
                XAxisMaxTextEditBoxU.IsReadOnly = true;
            }
            else
            {
                XAxisMaxTextEditBoxU.IsReadOnly = false;
            }

            if (AutoScaleMin.IsChecked.HasValue && AutoScaleMin.IsChecked.Value)
            {
                XAxisMinTextEditBoxU.IsReadOnly = true;
            }
            else
            {
                XAxisMinTextEditBoxU.IsReadOnly = false;
            }

            _bResetPlotSuccess = true;
        }

        /// <summary>
        /// Maps a unit name to the index in the time unit combo: Seconds 0, Minutes 1, Hours 2,
        /// Formatted 3. Any other name, including null, gives 0.
        /// </summary>
        private int GetTimeAxisSelectedUnitId(string unit)
        {
            if (unit == "Seconds")
            {
                return 0;
            }
            else if (unit == "Minutes")
            {
                return 1;
            }
            else if (unit == "Hours")
            {
                return 2;
            }
            else if (unit == "Formatted")
            {
                return 3;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// The inverse of GetTimeAxisSelectedUnitId. Indexes 0 to 3 map back to the names, and any
        /// other index, including -1 for no selection, gives "Seconds". For example, "Hours" goes
        /// to 2 and comes back as "Hours".
        /// </summary>
        private string GetTimeAxisSelectedUnitName(int id)
        {
            if (id == 0)
            {
                return "Seconds";
            }
            else if (id == 1)
            {
                return "Minutes";
            }
            else if (id == 2)
            {
                return "Hours";
            }
            else if (id == 3)
            {
                return "Formatted";
            }
            else
            {
                return "Seconds";
            }
        }

        /// <summary>
        /// Locks (true) or unlocks (false) the zero-sign box, the three digit boxes and the format
        /// combo together. ResetDataForAxesObj locks them for strip charts and unlocks them for
        /// every other plot type.
        /// </summary>
        private void disabledigitalformat(bool disable)
        {
            if (disable)
            {
                this.DspZeroSign.IsEnabled = false;
                this.WholeDgtTextEditBoxU.IsReadOnly = true;
                this.DecimalDgtTextEditBoxU.IsReadOnly = true;
                this.SignificantDgtTextEditBoxU.IsReadOnly = true;
                this.AxesFormatComboU.IsReadOnly = true;
            }
            else
            {
                this.DspZeroSign.IsEnabled = true;
                this.WholeDgtTextEditBoxU.IsReadOnly = false;
                this.DecimalDgtTextEditBoxU.IsReadOnly = false;
                this.SignificantDgtTextEditBoxU.IsReadOnly = false;
                this.AxesFormatComboU.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Switches the axis group between three layouts. Layout 0 shows the auto-scale boxes and
        /// the scale combo and hides all time controls. Layout 1 shows only the time controls
        /// (units, interval, show time axis). Layout 2 shows the time controls plus the auto-scale
        /// buttons and Show all axes. Any other id leaves visibility unchanged.
        /// </summary>
        private void ChangeToTimeAxisControl(int id)
        {
            switch (id)
            {
                case 0:
                    AutoScaleMin.Visibility = System.Windows.Visibility.Visible;
                    AutoScaleMax.Visibility = System.Windows.Visibility.Visible;
                    AxesScaleComboU.Visibility = System.Windows.Visibility.Visible;
                    lblXYAxisScaleU.Visibility = System.Windows.Visibility.Visible;	
                    AutoScaleAllAxes.Visibility = System.Windows.Visibility.Hidden;
                    AutoScaleAxis.Visibility = System.Windows.Visibility.Hidden;
                    ShowAllAxes.Visibility = System.Windows.Visibility.Hidden;

                    TimeAxisUnitsComboU.Visibility = System.Windows.Visibility.Hidden;
                    lblTimeAxisUnits.Visibility = System.Windows.Visibility.Hidden;
                    lblTimeAxisInterval.Visibility = System.Windows.Visibility.Hidden;
                    TimeAxisIntervalTextEditBoxU.Visibility = System.Windows.Visibility.Hidden;
                    ShowTimeAxis.Visibility = System.Windows.Visibility.Hidden;
                    break;
                case 1:
                    AutoScaleMin.Visibility = System.Windows.Visibility.Hidden;
                    AutoScaleMax.Visibility = System.Windows.Visibility.Hidden;
                    AxesScaleComboU.Visibility = System.Windows.Visibility.Hidden;
                    lblXYAxisScaleU.Visibility = System.Windows.Visibility.Hidden;
                    AutoScaleAllAxes.Visibility = System.Windows.Visibility.Hidden;
                    AutoScaleAxis.Visibility = System.Windows.Visibility.Hidden;
                    ShowAllAxes.Visibility = System.Windows.Visibility.Hidden;

                    TimeAxisUnitsComboU.Visibility = System.Windows.Visibility.Visible;
                    lblTimeAxisUnits.Visibility = System.Windows.Visibility.Visible;
                    lblTimeAxisInterval.Visibility = System.Windows.Visibility.Visible;
                    TimeAxisIntervalTextEditBoxU.Visibility = System.Windows.Visibility.Visible;
                    ShowTimeAxis.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 2:
                    AutoScaleMin.Visibility = System.Windows.Visibility.Hidden;
                    AutoScaleMax.Visibility = System.Windows.Visibility.Hidden;
                    AxesScaleComboU.Visibility = System.Windows.Visibility.Hidden;
                    lblXYAxisScaleU.Visibility = System.Windows.Visibility.Hidden;
                    AutoScaleAllAxes.Visibility = System.Windows.Visibility.Visible;
                    AutoScaleAxis.Visibility = System.Windows.Visibility.Visible;
                    ShowAllAxes.Visibility = System.Windows.Visibility.Visible;

                    TimeAxisUnitsComboU.Visibility = System.Windows.Visibility.Visible;
                    lblTimeAxisUnits.Visibility = System.Windows.Visibility.Visible;
                    lblTimeAxisInterval.Visibility = System.Windows.Visibility.Visible;
                    TimeAxisIntervalTextEditBoxU.Visibility = System.Windows.Visibility.Visible;
                    ShowTimeAxis.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        private void InitializeRGAxesConstInfo()
        {
            // The axis combo starts on the generic X entry until a plot supplies its own axis
            // names.
            InitAxesObject("XAxis");
        }

        private void InitAxesObject(string axis)
        {
            // Seeds the axis combo with three generic names so its ItemsSource is a string list
            // before any plot exists; UpdateAxesList later replaces it with the plot's own names.
            System.Collections.Generic.List<string> axislist = new System.Collections.Generic.List<string>();
            axislist.Add("XAxis");
            axislist.Add("YAxis");
            axislist.Add("ZAxis");

            AxesObjComboU.ItemsSource = axislist;

            AxesObjComboU.SelectedItem = axis;
        }

        /// <summary>
        /// Set axis label format range
        /// </summary>
        private void SetAxisLabelFormatRange()
        {
            // Validates the whole and decimal digit boxes and submits a fixed format built from
            // them. Each value must parse as a number and lie between 0 and 9 inclusive.
            double value1 = 0;
            double value2 = 0;

            string wholestr = WholeDgtTextEditBoxU.DisplayText;
            string decimalstr = DecimalDgtTextEditBoxU.DisplayText;

            // A box that does not parse is restored from its backup, and nothing is submitted. The
            // whole box is checked first, so a bad decimal box is only restored once the whole box
            // parses.
            if (!ConvertToDouble(wholestr, out value1))
            {
                WholeDgtTextEditBoxU.Text = WholeDgtTextEditBak;
                return;
            }

            if (!ConvertToDouble(decimalstr, out value2))
            {
                DecimalDgtTextEditBoxU.Text = DecimalDgtTextEditBak;
                return;
            }

            // When both values are in range, for example whole 3 and decimal 2, the string "3.2
            // fixed" is passed on, and SetChageForAxesUnselectedGroup maps it to FormatFixed.
            if (!(value1 > 9.0F) && !(value1 < 0.0F) && !(value2 > 9.0F) && !(value2 < 0.0F))
            {
                this.SetChageForAxesUnselectedGroup(WholeDgtTextEditBoxU.Text.ToString() + "." + DecimalDgtTextEditBoxU.Text.ToString() + " fixed");

                return;
            }

            // Only the box that is out of range is restored. For example, whole 12 with decimal 2
            // reverts just the whole box, and then one warning is shown.
            if (value1 > 9.0F || value1 < 0.0F)
            {
                WholeDgtTextEditBoxU.Text = WholeDgtTextEditBak;
            }
            
            if (value2 > 9.0F || value2 < 0.0F)
            {
                DecimalDgtTextEditBoxU.Text = DecimalDgtTextEditBak;
            }

            MessageBox.Show(PlotRibbonResources.AxisLabelFormatInputRangeError, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Set axis label format significant digital 
        /// </summary>
        private void SetAxisLabelFormatSignificant()
        {
            // Validates the significant digit box against the range 0 to 9. At format index 0 it
            // is submitted as exponent format ("N dig E"); at any other index it is submitted as
            // significant figures ("N sig fig").
            double value = 0;

            string wholestr = SignificantDgtTextEditBoxU.DisplayText;
            if (!ConvertToDouble(wholestr, out value))
            {
                // Text that does not parse reverts the box silently; only out-of-range numbers
                // show the warning below.
                SignificantDgtTextEditBoxU.Text = SignificantDgtTextEditBak;
                return;
            }

            if (!(value > 9.0F) && !(value < 0.0F))
            {
                if (AxesFormatComboU.SelectedIndex == 0)
                {
                    SetChageForAxesUnselectedGroup(SignificantDgtTextEditBoxU.Text.ToString() + " dig E");
                }
                else
                {
                    SetChageForAxesUnselectedGroup(SignificantDgtTextEditBoxU.Text.ToString() + " sig fig");
                }

                return;
            }

            // An out-of-range value, such as 10 or -1, restores the backup and warns.
            SignificantDgtTextEditBoxU.Text = SignificantDgtTextEditBak;

            MessageBox.Show(PlotRibbonResources.AxisLabelFormatInputRangeError, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Build axis label format string
        /// </summary>
        /// <returns>The axis label format string</returns>
        private string BuildAxisLabelFormatStr()
        {
            // Builds the label format string from the current controls. Only its suffix is used by
            // SetChageForAxesUnselectedGroup, to choose the format type. For example, index 1 with
            // whole 4 and decimal 1 gives "4.1 fixed".
            string result = string.Empty;

            if (AxesFormatComboU.SelectedIndex == 0)
            {
                result = SignificantDgtTextEditBoxU.Text.ToString() + " dig E";
            }
            else if (AxesFormatComboU.SelectedIndex == 1)
            {
                result = WholeDgtTextEditBoxU.Text.ToString() + "." + DecimalDgtTextEditBoxU.Text.ToString() + " fixed";
            }
            else
            {
                result = SignificantDgtTextEditBoxU.Text.ToString() + " sig fig";
            }

            return result;
        }

        /// <summary>
        /// Set all selected axes settings 
        /// </summary>
        /// <param name="axisvalFormat">The axis value format</param>
        public void SetChageForAxesUnselectedGroup(string axisvalFormat = "" )
        {
            // Collects the axis group controls into an X, Y or Z setting, chosen by the axis name
            // shown in the combo, and submits it to the plot. The axisvalFormat argument only
            // supplies the suffix that decides the format type; the digit counts are always read
            // again from the boxes. The plot returns a range through two ref values, which are
            // then written into the min and max boxes.
            if (_plot == null)
            {
                return;
            }

            // The same display text is used as the key passed to the plot and as the name tested
            // below.
            string keyvalue = AxesObjComboU.DisplayText;
            double dblXAxisMin = 0;
            double dblXAxisMax = 0;

            string selectedID = AxesObjComboU.DisplayText;

            if (selectedID.Contains("XAxis"))
            {
                var data = new Odf2Xaml.XAxisSetting();

                data.XAnnotatorType = AxesScaleComboU.SelectedIndex == 0 ? "Linear" : "Logarithmic";

                data.IsAutoScaleMax = AutoScaleMax.IsChecked.HasValue && AutoScaleMax.IsChecked.Value;
                data.IsAutoScaleMin = AutoScaleMin.IsChecked.HasValue && AutoScaleMin.IsChecked.Value;

                // An auto-scaled bound is left unset here. A manual bound is parsed from its box,
                // or becomes 0 if it does not parse. While the matching Unchecked handler is
                // running, its flag sends NaN instead of the box text.
                if (data.IsAutoScaleMax == false)
                {
                    if (!IsAutoMaxCheckChanged)
                    {
                        double max;
                        ConvertToDouble(this.XAxisMaxTextEditBoxU.Text, out max);
                        data.HighVal = max;
                    }
                    else
                    {
                        data.HighVal = double.NaN;
                    }
                }
                
                if (data.IsAutoScaleMin == false)
                {
                    if (!IsAutoMinCheckChanged)
                    {
                        double min;
                        ConvertToDouble(this.XAxisMinTextEditBoxU.Text, out min);
                        data.LowVal = min;
                    }
                    else
                    {
                        data.LowVal = double.NaN;
                    }
                }

                // An empty argument, which is the default, falls back to the format currently
                // chosen in the ribbon.
                if (axisvalFormat == "")
                {
                    axisvalFormat = BuildAxisLabelFormatStr();
                }

                // Only the suffix matters. "…fixed" sends whole, decimal and zero sign; "…dig E"
                // sends exponent format with significant digits; anything else sends significant
                // figures.
                if (axisvalFormat.EndsWith("fixed"))
                {
                    data.FormatType = Odf2Xaml.FormtAxes.FormatFixed;

                    int tmpval1;
                    // Digit counts are read as integers, and text that does not parse sends 0.
                    ConvertToInt32(WholeDgtTextEditBoxU.DisplayText, out tmpval1);
                    int tmpval2;
                    ConvertToInt32(DecimalDgtTextEditBoxU.DisplayText, out tmpval2);

                    data.Whole = tmpval1;
                    data.Decimal = tmpval2;
                    data.IsZeroSign = DspZeroSign.IsChecked.HasValue && DspZeroSign.IsChecked.Value;
                }
                else if (axisvalFormat.EndsWith("dig E"))
                {
                    data.FormatType = Odf2Xaml.FormtAxes.FormatExpo;

                    int tmpNum;
                    ConvertToInt32(SignificantDgtTextEditBoxU.DisplayText, out tmpNum);
                    data.Significant = tmpNum;
                }
                else
                {
                    data.FormatType = Odf2Xaml.FormtAxes.FormatSig;

                    int tmpNum;
                    ConvertToInt32(SignificantDgtTextEditBoxU.DisplayText, out tmpNum);
                    data.Significant = tmpNum;
                }

                // Strip chart X axes also carry the time unit. The Formatted unit gets the label
                // "HHH:MM:SS.S"; every other unit uses its own name as the label.
                if (_plot.PlotType == "StripChartPlot")
                {
                    data.XUnit = GetTimeAxisSelectedUnitName(TimeAxisUnitsComboU.SelectedIndex);
                    data.XLabel = data.XUnit == "Formatted" ? "HHH:MM:SS.S" : data.XUnit;
                }

                _plot.SubmitAxesDataSetting(keyvalue, data, ref dblXAxisMin, ref dblXAxisMax);
            }
            else if (selectedID.Contains("YAxis"))
            {
                // Y settings hold arrays indexed by axis. Here each array has exactly one slot,
                // describing only the selected axis.
                var data = new Odf2Xaml.YAxisSetting();

                data.YAxisId = new int[1];
                data.YAnnotatorType = new string[1];
                data.IsAutoScaleMin = new bool[1];
                data.IsAutoScaleMax = new bool[1];
                data.LowVal = new double[1];
                data.HighVal = new double[1];
                data.FormatType = new Odf2Xaml.FormtAxes[1];
                data.Whole = new int[1];
                data.Decimal = new int[1];
                data.IsZeroSign = new bool[1];
                data.Significant = new int[1];
                data.YAxisId[0] = -32767;

                // The axis id comes from the name suffix, as in ResetDataForAxesObj: "YAxis" keeps
                // -32767, "YAxis2" gives 2, and a suffix that does not parse gives 0.
                if (selectedID.Length > 5)
                {
                    string valuestr = selectedID.Substring(5, selectedID.Length - 5);

                    ConvertToInt32(valuestr, out data.YAxisId[0]);
                }

                data.YAnnotatorType[0] = AxesScaleComboU.SelectedIndex == 0 ? "Linear" : "Logarithmic";

                data.IsAutoScaleMax[0] = AutoScaleMax.IsChecked.HasValue && AutoScaleMax.IsChecked.Value;
                data.IsAutoScaleMin[0] = AutoScaleMin.IsChecked.HasValue && AutoScaleMin.IsChecked.Value;

                // The same bound rules as the X branch apply to slot 0.
                if (data.IsAutoScaleMax[0] == false)
                {
                    if (!IsAutoMaxCheckChanged)
                    {
                        double max;
                        ConvertToDouble(this.XAxisMaxTextEditBoxU.Text, out max);
                        data.HighVal[0] = max;
                    }
                    else
                    {
                        data.HighVal[0] = double.NaN;
                    }
                }

                if (data.IsAutoScaleMin[0] == false)
                {
                    if (!IsAutoMinCheckChanged)
                    {
                        double min;
                        ConvertToDouble(this.XAxisMinTextEditBoxU.Text, out min);
                        data.LowVal[0] = min;
                    }
                    else
                    {
                        data.LowVal[0] = double.NaN;
                    }
                }

                if (axisvalFormat == "")
                {
                    axisvalFormat = BuildAxisLabelFormatStr();
                }

                if (axisvalFormat.EndsWith("fixed"))
                {
                    data.FormatType[0] = Odf2Xaml.FormtAxes.FormatFixed;

                    int tmpval1;
                    ConvertToInt32(WholeDgtTextEditBoxU.DisplayText, out tmpval1);
                    int tmpval2;
                    ConvertToInt32(DecimalDgtTextEditBoxU.DisplayText, out tmpval2);

                    data.Whole[0] = tmpval1;
                    data.Decimal[0] = tmpval2;
                    data.IsZeroSign[0] = DspZeroSign.IsChecked.HasValue && DspZeroSign.IsChecked.Value;
                }
                else if (axisvalFormat.EndsWith("dig E"))
                {
                    data.FormatType[0] = Odf2Xaml.FormtAxes.FormatExpo;

                    int tmpNum;
                    ConvertToInt32(SignificantDgtTextEditBoxU.DisplayText, out tmpNum);
                    data.Significant[0] = tmpNum;
                }
                else
                {
                    data.FormatType[0] = Odf2Xaml.FormtAxes.FormatSig;

                    int tmpNum;
                    ConvertToInt32(SignificantDgtTextEditBoxU.DisplayText, out tmpNum);
                    data.Significant[0] = tmpNum;
                }

                _plot.SubmitAxesDataSetting(keyvalue, data, ref dblXAxisMin, ref dblXAxisMax);
            }
            else if (selectedID.Contains("ZAxis"))
            {
                // Z settings use the same one-slot array layout as the Y branch.
                var data = new Odf2Xaml.ZAxisSetting();

                data.ZAxisId = new int[1];
                data.ZAnnotatorType = new string[1];
                data.IsAutoScaleMin = new bool[1];
                data.IsAutoScaleMax = new bool[1];
                data.LowVal = new double[1];
                data.HighVal = new double[1];
                data.FormatType = new Odf2Xaml.FormtAxes[1];
                data.Whole = new int[1];
                data.Decimal = new int[1];
                data.IsZeroSign = new bool[1];
                data.Significant = new int[1];
                // Unlike Y, the Z id is always -32767; no suffix is read from the name.
                data.ZAxisId[0] = -32767;

                data.ZAnnotatorType[0] = AxesScaleComboU.SelectedIndex == 0 ? "Linear" : "Logarithmic";

                data.IsAutoScaleMax[0] = AutoScaleMax.IsChecked.HasValue && AutoScaleMax.IsChecked.Value;
                data.IsAutoScaleMin[0] = AutoScaleMin.IsChecked.HasValue && AutoScaleMin.IsChecked.Value;

                if (data.IsAutoScaleMax[0] == false)
                {
                    if (!IsAutoMaxCheckChanged)
                    {
                        double max;
                        ConvertToDouble(this.XAxisMaxTextEditBoxU.Text, out max);
                        data.HighVal[0] = max;
                    }
                    else
                    {
                        data.HighVal[0] = double.NaN;
                    }
                }

                if (data.IsAutoScaleMin[0] == false)
                {

                    if (!IsAutoMinCheckChanged)
                    {
                        double min;
                        ConvertToDouble(this.XAxisMinTextEditBoxU.Text, out min);
                        data.LowVal[0] = min;
                    }
                    else
                    {
                        data.LowVal[0] = double.NaN;
                    }
                }

                if (axisvalFormat == "")
                {
                    axisvalFormat = BuildAxisLabelFormatStr();
                }

                if (axisvalFormat.EndsWith("fixed"))
                {
                    data.FormatType[0] = Odf2Xaml.FormtAxes.FormatFixed;

                    int tmpval1;
                    ConvertToInt32(WholeDgtTextEditBoxU.DisplayText, out tmpval1);
                    int tmpval2;
                    ConvertToInt32(DecimalDgtTextEditBoxU.DisplayText, out tmpval2);
                    data.Whole[0] = tmpval1;
                    data.Decimal[0] = tmpval2;
                    data.IsZeroSign[0] = DspZeroSign.IsChecked.HasValue && DspZeroSign.IsChecked.Value;
                }
                else if (axisvalFormat.EndsWith("dig E"))
                {
                    data.FormatType[0] = Odf2Xaml.FormtAxes.FormatExpo;

                    int tmpNum;
                    ConvertToInt32(SignificantDgtTextEditBoxU.DisplayText, out tmpNum);
                    data.Significant[0] = tmpNum;
                }
                else
                {
                    data.FormatType[0] = Odf2Xaml.FormtAxes.FormatSig;

                    int tmpNum;
                    ConvertToInt32(SignificantDgtTextEditBoxU.DisplayText, out tmpNum);
                    data.Significant[0] = tmpNum;
                }

                _plot.SubmitAxesDataSetting(keyvalue, data, ref dblXAxisMin, ref dblXAxisMax);
            }

            // Both ref values start at 0 and receive whatever the plot leaves in them. If the
            // display text names none of the three axes, nothing is submitted and both boxes show
            // "0".
            XAxisMinTextEditBoxU.Text = dblXAxisMin.ToString();
            XAxisMaxTextEditBoxU.Text = dblXAxisMax.ToString();
        }

        /// <summary>
        /// Set axes scale range
        /// </summary>
        /// <param name="cureditmax">Indicates whether is current edit max value</param>
        private void SetChageAxesScaleRange(bool cureditmax = true)
        {
            // Validates the min and max boxes and submits the axis group only when max >= min.
            // cureditmax says which box the user has just edited, so only that box is reverted
            // after a range error.
            double max = 0;
            double min = 0;

            string minstr = XAxisMinTextEditBoxU.DisplayText;
            string maxstr = XAxisMaxTextEditBoxU.DisplayText;

            // Text that does not parse reverts that box and stops, without showing a message.
            if (!ConvertToDouble(minstr, out min))
            {
                XAxisMinTextEditBoxU.Text = XAxisMinTextEditBak;
                return;
            }

            if (!ConvertToDouble(maxstr, out max))
            {
                XAxisMaxTextEditBoxU.Text = XAxisMaxTextEditBak;
                return;
            }

            // Equal bounds are accepted. For example, min 5 and max 5 are submitted, while min 5
            // and max 3 entered in the max box restores the max backup and shows the range
            // warning.
            if (max >= min)
            {
                SetChageForAxesUnselectedGroup();
            }
            else
            {
                if (cureditmax)
                {
                    XAxisMaxTextEditBoxU.Text = XAxisMaxTextEditBak;
                }
                else
                {
                    XAxisMinTextEditBoxU.Text = XAxisMinTextEditBak;
                }

                MessageBox.Show(PlotRibbonResources.InvalidMaxMinValueRange, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }
        }

        /// <summary>
        /// Checks a typed strip chart maximum against the time range the plot currently holds. A
        /// value above CurrentMaxTime is clamped to it, in both the box and the backup, and still
        /// counts as valid. A value below CurrentMinTime is reverted with a warning and returns
        /// false. For example, with times 10 to 100, 150 becomes 100, 5 is rejected and 50 passes
        /// unchanged.
        /// </summary>
        private bool CheckStripChartMaxScaleVaild()
        {
            if (_plot == null)
                return false;
            double max = 0;
            string maxstr = XAxisMaxTextEditBoxU.DisplayText;
            // Text that does not parse restores the backup and returns false, without a message.
            if (!ConvertToDouble(maxstr, out max))
            {
                XAxisMaxTextEditBoxU.Text = XAxisMaxTextEditBak;
                return false;
            }

            if (max > _plot.CurrentMaxTime)
            {
                XAxisMaxTextEditBoxU.Text = _plot.CurrentMaxTime.ToString();
                XAxisMaxTextEditBak = _plot.CurrentMaxTime.ToString();
            }
            else if (max < _plot.CurrentMinTime)
            {
                XAxisMaxTextEditBoxU.Text = XAxisMaxTextEditBak;
                MessageBox.Show(PlotRibbonResources.InvalidTimeAxisRange, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set time axis interval
        /// </summary>
        private void SetChageTimeAxisInterval()
        {
            // Submits a strictly positive interval to the plot and keeps it as the new backup.
            // Zero or a negative value restores the previous value with a warning; text that does
            // not parse restores it silently.
            if (_plot == null)
            {
                return;
            }

            double v = 0;

            string minstr = TimeAxisIntervalTextEditBoxU.DisplayText;

            if (!ConvertToDouble(minstr, out v))
            {
                TimeAxisIntervalTextEditBoxU.Text = TimeAxisIntervalBak;
                return;
            }

            if (v > 0)
            {
                _plot.SubmitSCTimeAxisInterval(v);

                TimeAxisIntervalBak = v.ToString();
            }
            else
            {
                TimeAxisIntervalTextEditBoxU.Text = TimeAxisIntervalBak;

                MessageBox.Show(PlotRibbonResources.InvalidTimeAxisRange, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// Auto scale axis button event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AutpScaleAxis_Click(object sender, RoutedEventArgs e)
        {
            if (_plot == null)
            {
                return;
            }

            // Auto-scaling needs only a loaded plot; this handler does not check the fill flag.
            _plot.AutoScaleCurve();
        }

        /// <summary>
        /// Auto scale all axes button event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AutoScaleAllAxes_Click(object sender, RoutedEventArgs e)
         {
            if (_plot == null)
            {
                return;
            }

            // Same as the single-axis button, but the plot rescales all of its axes.
            _plot.AutoScaleAllAxes();
        }

        /// <summary>
        /// Show all axes checked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ShowAllAxes_Checked(object sender, RoutedEventArgs e)
        {
            if (_plot == null)
            {
                return;
            }

            // The new state of the check box is sent straight to the plot. The two trailing
            // arguments are passed as they stand.
            _plot.SubmitSCShowAllYAxes(true, true, true);
        }

        /// <summary>
        /// Show all axes unchecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ShowAllAxes_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_plot == null)
            {
                return;
            }
            // The unchecked handler sends false with the same trailing arguments as the checked
            // one.
            _plot.SubmitSCShowAllYAxes(false, true, true);
        }

        /// <summary>
        /// Show time axis checked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ShowTimeAxis_Checked(object sender, RoutedEventArgs e)
        {
            if (_plot == null)
            {
                return;
            }

            // Time axis visibility is sent to the plot as soon as the box changes, with the same
            // argument pattern as Show all axes.
            _plot.SumitSCTimeAxisVisible(true, true, true);
        }

        /// <summary>
        /// Show time axis unchecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ShowTimeAxis_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_plot == null)
            {
                return;
            }

            _plot.SumitSCTimeAxisVisible(false, true, true);
        }

        /// <summary>
        /// Time axis units combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void TimeAxisUnitsComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!this._bResetPlotSuccess)
            {
                return;
            }

            // A unit change resubmits the whole axis group, and GetTimeAxisSelectedUnitName turns
            // the combo index into the unit name.
            SetChageForAxesUnselectedGroup();
        }

        /// <summary>
        /// Axes object list combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AxesObjComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // The selected index is passed on as the list position that ResetDataForAxesObj
            // expects.
            ResetDataForAxesObj((short)AxesObjComboU.SelectedIndex);
        }

        /// <summary>
        /// Axes scale combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AxesScaleComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Changing the scale resubmits the group with the format built from the current
            // controls.
            SetChageForAxesUnselectedGroup();
        }

        /// <summary>
        /// Axes format combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AxesFormatComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // This handler can run before every named control has been connected, so it returns
            // while any of them is still null.
            if (DspZeroSign == null || WholeDgtU == null || WholeDgtTextEditBoxU == null || DecimalDgtU == null  || DecimalDgtTextEditBoxU == null || SignificantDgtU == null || SignificantDgtTextEditBoxU == null)
            {
                return;
            }

            // Index 0 (exponent) and every index above 1 (significant figures) show the
            // significant digit box. Index 1 (fixed) shows the whole and decimal boxes and zero
            // sign.
            if (AxesFormatComboU.SelectedIndex == 0)
            {
                DspZeroSign.Visibility = System.Windows.Visibility.Hidden;

                WholeDgtU.Visibility = System.Windows.Visibility.Hidden;
                WholeDgtTextEditBoxU.Visibility = System.Windows.Visibility.Hidden;
                DecimalDgtU.Visibility = System.Windows.Visibility.Hidden;
                DecimalDgtTextEditBoxU.Visibility = System.Windows.Visibility.Hidden;
                SignificantDgtU.Visibility = System.Windows.Visibility.Visible;
                SignificantDgtTextEditBoxU.Visibility = System.Windows.Visibility.Visible;
            }
            else if (AxesFormatComboU.SelectedIndex == 1)
            {
                DspZeroSign.Visibility = System.Windows.Visibility.Visible;

                WholeDgtU.Visibility = System.Windows.Visibility.Visible;
                WholeDgtTextEditBoxU.Visibility = System.Windows.Visibility.Visible;
                DecimalDgtU.Visibility = System.Windows.Visibility.Visible;
                DecimalDgtTextEditBoxU.Visibility = System.Windows.Visibility.Visible;
                SignificantDgtU.Visibility = System.Windows.Visibility.Hidden;
                SignificantDgtTextEditBoxU.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                DspZeroSign.Visibility = System.Windows.Visibility.Hidden;

                WholeDgtU.Visibility = System.Windows.Visibility.Hidden;
                WholeDgtTextEditBoxU.Visibility = System.Windows.Visibility.Hidden;
                DecimalDgtU.Visibility = System.Windows.Visibility.Hidden;
                DecimalDgtTextEditBoxU.Visibility = System.Windows.Visibility.Hidden;
                SignificantDgtU.Visibility = System.Windows.Visibility.Visible;
                SignificantDgtTextEditBoxU.Visibility = System.Windows.Visibility.Visible;
            }

            // Visibility follows the combo even during a fill; only the submit waits for the flag.
            if (!_bResetPlotSuccess)
            {
                return;
            }

            UpdateFormatRibbonItemsVisiabilty();
        }

        /// <summary>
        /// Update format ribbon items visiabilty
        /// </summary>
        private void UpdateFormatRibbonItemsVisiabilty()
        {
            // Submits the axis group with the format string for the chosen index. These are the
            // same strings BuildAxisLabelFormatStr produces.
            if (AxesFormatComboU.SelectedIndex == 0)
            {
                this.SetChageForAxesUnselectedGroup(SignificantDgtTextEditBoxU.Text.ToString() + " dig E");
            }
            else if (AxesFormatComboU.SelectedIndex == 1)
            {
                this.SetChageForAxesUnselectedGroup(WholeDgtTextEditBoxU.Text.ToString() + "." + DecimalDgtTextEditBoxU.Text.ToString() + " fixed");
            }
            else
            {
                this.SetChageForAxesUnselectedGroup(SignificantDgtTextEditBoxU.Text.ToString() + " sig fig");
            }
        }

        /// <summary>
        /// X axis min TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void XAxisMinTextEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Enter commits the minimum. Marking the key handled stops it from reaching other
            // handlers. The false argument tells SetChageAxesScaleRange that the min box is the
            // one to revert.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                this.SetChageAxesScaleRange(false);
            }
        }

        /// <summary>
        /// X axis max TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void XAxisMaxTextEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess || (_plot == null))
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;
                // For strip charts the maximum is first checked against the plot's time range. A
                // rejected value stops here; a clamped value goes on to the max >= min check.
                if ((_plot.PlotType == "StripChartPlot" && !CheckStripChartMaxScaleVaild()))
                    return;
               
                this.SetChageAxesScaleRange();
            }
        }

        /// <summary>
        /// X axis max TextEditBox gotout focus  event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void XAxisMaxTextEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            // The backup is taken on focus, so a rejected edit returns to the text that was shown
            // when editing began.
            XAxisMaxTextEditBak = XAxisMaxTextEditBoxU.DisplayText;
        }

        /// <summary>
        /// X axis min TextEditBox gotout focus  event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void XAxisMinTextEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            XAxisMinTextEditBak = XAxisMinTextEditBoxU.DisplayText;
        }

        /// <summary>
        /// Time axis interval TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void TimeAxisIntervalTextEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                // Enter commits the interval; leaving the box commits it as well.
                SetChageTimeAxisInterval();
            }
        }

        /// <summary>
        /// Whole digital TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void WholeDgtTextEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                // The whole and decimal boxes share one check, which validates both values
                // together.
                SetAxisLabelFormatRange();
            }
        }

        /// <summary>
        /// Decimal digital TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DecimalDgtTextEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                SetAxisLabelFormatRange();
            }
        }

        /// <summary>
        /// Significant digital TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SignificantDgtTextEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                // Enter commits the significant digit count through the same check used when focus
                // is lost.
                SetAxisLabelFormatSignificant();
            }
        }

        /// <summary>
        /// Time axis interval got focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void TimeAxisIntervalTextEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            TimeAxisIntervalBak = this.TimeAxisIntervalTextEditBoxU.DisplayText;
        }

        /// <summary>
        /// Whole digital got focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void WholeDgtTextEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            WholeDgtTextEditBak = this.WholeDgtTextEditBoxU.DisplayText;
        }

        /// <summary>
        /// Decimal digital got focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DecimalDgtTextEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            DecimalDgtTextEditBak = this.DecimalDgtTextEditBoxU.DisplayText;
        }

        /// <summary>
        /// Significant digital got focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SignificantDgtTextEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            SignificantDgtTextEditBak = this.SignificantDgtTextEditBoxU.DisplayText;
        }

        /// <summary>
        /// Time axis interval lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void TimeAxisIntervalTextEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // LostFocus bubbles up from the editor's inner parts. The value is only committed once
            // focus has left the whole box, not when it moves inside it.
            if (!this.TimeAxisIntervalTextEditBoxU.IsFocusWithin)
            {
                SetChageTimeAxisInterval();
            }
        }

        /// <summary>
        /// X axis min lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void XAxisMinTextEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (!this.XAxisMinTextEditBoxU.IsFocusWithin)
            {
                // The false argument marks the min box as the one being edited.
                this.SetChageAxesScaleRange(false);
            }
        }

        /// <summary>
        /// X axis max lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void XAxisMaxTextEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess || (_plot == null))
            {
                return;
            }

            if (!this.XAxisMaxTextEditBoxU.IsFocusWithin)
            {
                // The same strip chart time check runs here as on Enter.
                if ((_plot.PlotType == "StripChartPlot" && !CheckStripChartMaxScaleVaild()))
                    return;
                this.SetChageAxesScaleRange();
            }
        }

        /// <summary>
        /// Whole digital lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void WholeDgtTextEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (!this.WholeDgtTextEditBoxU.IsFocusWithin)
            {
                // Leaving either digit box validates both values, just as Enter does.
                SetAxisLabelFormatRange();
            }
        }

        /// <summary>
        /// Decimal digital lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DecimalDgtTextEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (!this.DecimalDgtTextEditBoxU.IsFocusWithin)
            {
                SetAxisLabelFormatRange();
            }
        }

        /// <summary>
        /// Significant digital lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SignificantDgtTextEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (!this.SignificantDgtTextEditBoxU.IsFocusWithin)
            {
                SetAxisLabelFormatSignificant();
            }
        }

        /// <summary>
        /// Auto max checked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AutoScaleMax_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }
            if (!AutoScaleMax.IsChecked.HasValue)
            {
                return;
            }
            // Ticking auto max locks the max box and resubmits; the submitted setting then leaves
            // HighVal unset.
            XAxisMaxTextEditBoxU.IsReadOnly = true;
            SetChageForAxesUnselectedGroup();
        }

        /// <summary>
        /// Auto max unchecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AutoScaleMax_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }
            if (!AutoScaleMax.IsChecked.HasValue)
            {
                return;
            }
            XAxisMaxTextEditBoxU.IsReadOnly = false;

            // This flag makes SetChageForAxesUnselectedGroup send NaN as the max bound instead of
            // the box text. It is cleared straight after, so later submits read the box again.
            IsAutoMaxCheckChanged = true;
            SetChageForAxesUnselectedGroup();
            IsAutoMaxCheckChanged = false;
        }

        /// <summary>
        /// Auto min checked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AutoScaleMin_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }
            if (!AutoScaleMax.IsChecked.HasValue)
            {
                return;
            }
            // Ticking auto min locks the min box and resubmits without a LowVal.
            XAxisMinTextEditBoxU.IsReadOnly = true;
            SetChageForAxesUnselectedGroup();
        }

        /// <summary>
        /// Auto min unchecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void AutoScaleMin_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }
            if (!AutoScaleMax.IsChecked.HasValue)
            {
                return;
            }
            XAxisMinTextEditBoxU.IsReadOnly = false;

            // As with the max box, NaN is sent for the min bound during this one submit only.
            IsAutoMinCheckChanged = true;
            SetChageForAxesUnselectedGroup();
            IsAutoMinCheckChanged = false;
        }

        /// <summary>
        /// Display zero sign checkbox UIChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DspZeroSign_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Toggling zero sign resubmits through SetAxisLabelFormatRange, which always sends a
            // fixed format. The box is only shown while the fixed format is selected.
            SetAxisLabelFormatRange();
        }

        /// <summary>
        /// Display zero sign checkbox UIUnChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DspZeroSign_UnChecked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetAxisLabelFormatRange();
        }

        /// <summary>
        /// Campare string array
        /// </summary>
        /// <param name="oldlist">The old list</param>
        /// <param name="newlist">The new list</param>
        /// <returns>0 if equal, 2 if same length but different, 1 if the new list is longer, -1 otherwise</returns>
        private int CampareStringArray(string[] oldlist, string[] newlist)
        {
            // Order is ignored by sorting copies, so the callers' arrays are left as they were.
            // For example, {"B","A"} against {"A","B"} gives 0; {"A","B"} against {"A","C"} gives
            // 2; two entries against three gives 1; three against two gives -1.
            if (oldlist.Length == newlist.Length)
            {
                var newlist1 = newlist.ToList();
                var oldlist1 = oldlist.ToList();
                newlist1.Sort();
                oldlist1.Sort();

                int i = 0;

                for (i = 0; i < oldlist1.Count; i++)
                {
                    if (newlist1[i] != oldlist1[i])
                    {
                        break;
                    }
                }

                // The loop only reaches the end when every sorted pair matches.
                if (i == oldlist1.Count)
                {
                    return 0;
                }

                return 2;
            }
            else if (oldlist.Length < newlist.Length)
            {
                return 1;
            }

            return -1;
        }

        /// <summary>
        /// Returns the position in newlist of its first entry that oldlist does not contain, or -1
        /// when every entry is present. For example, old {A,B} and new {A,C,B,D} give 1, for C.
        /// </summary>
        private int CampareToFindLastMemberIndex(string[] oldlist, string[] newlist)
        {
            for (int i = 0; i < newlist.Length; i++)
            {
                int j = 0;

                for (j = 0; j < oldlist.Length; j++)
                {
                    if (newlist[i] == oldlist[j])
                    {
                        break;
                    }
                }

                if (j == oldlist.Length)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Given to the plot as GetRibbonSelectedDataSeriesLabelHook. It returns the selected
        /// series label, or null when the selection is not a string.
        /// </summary>
        private string GetSCSelectedDataSeriesLabl()
        {
            return DataSeriesObjComboU.SelectedItem as string;
        }

        /// <summary>
        /// Runs from the plot's RTUpdateRibbonDataHook list to keep the series combo in step with
        /// the plot's series. It compares the old and new labels with CampareStringArray, picks a
        /// selection for each case, and then enables or disables the line controls according to the
        /// plot's answer for the resulting index.
        /// </summary>
        private void UpdateDatasourceList()
        {
            if (_plot == null)
            {
                return;
            }

            System.Collections.Generic.List<string> strlist = new System.Collections.Generic.List<string>();

            _plot.ReadDataSeriesSourceItems(strlist);

            int index = -1;

            // ItemsSource is cast to a string list. The plot setter loads it through
            // ResetDataSeriesObj before this hook is added.
            string[] oldstrlist = (DataSeriesObjComboU.ItemsSource as System.Collections.Generic.List<string>).ToArray();

            string[] newstrlist = strlist.ToArray();

            int campareret = CampareStringArray(oldstrlist, newstrlist);

            // More entries (result 1): the first label the old list lacks is selected. For
            // example, old {A,B} and new {A,B,C} select C. If the old list was empty, the axis
            // group is reloaded as well.
            if (campareret > 0)
            {
                if (campareret != 2)
                {
                    index = CampareToFindLastMemberIndex(oldstrlist, newstrlist);

                    DataSeriesObjComboU.ItemsSource = strlist;

                    if (index >= 0)
                    {
                        DataSeriesObjComboU.SelectedItem = newstrlist[index];

                        if (oldstrlist.Length == 0)
                        {
                            ResetDataForAxesObj((short)AxesObjComboU.SelectedIndex);
                        }
                    }
                }
                else
                {
                    // Same count but different labels (result 2): the list is replaced and its
                    // first entry is selected.
                    DataSeriesObjComboU.ItemsSource = strlist;

                    if (newstrlist.Length == 0)
                    {
                        ResetDataForAxesObj((short)AxesObjComboU.SelectedIndex);
                    }
                    else
                    {
                        index = 0;
                        DataSeriesObjComboU.SelectedItem = newstrlist[index];
                    }
                }
            }
            else if (campareret < 0)
            {
                // Fewer entries (result -1): the last remaining label is selected, so new {A}
                // selects A. An empty list reloads the axis group instead.
                DataSeriesObjComboU.ItemsSource = strlist;

                if (newstrlist.Length == 0)
                {
                    ResetDataForAxesObj((short)AxesObjComboU.SelectedIndex);
                }
                else
                {
                    index = newstrlist.Length - 1;
                    DataSeriesObjComboU.SelectedItem = newstrlist[index];
                }
            }
            else
            {
                // When the lists are equal (result 0), the selection is kept and only its position
                // is looked up.
                index = strlist.IndexOf(DataSeriesObjComboU.SelectedItem as string);
            }

            // When the lists match, index is the selected series in the plot's list (-1 when none
            // is selected). The plot decides whether line editing is allowed for that index.
            if (_plot.IsLineStyleEditEnabled(index))
            {
                LineStyleComboU.IsEnabled = true;
                DisplayListComboU.IsEnabled = true;
                LineWidthEditBoxU.IsEnabled = true;
            }
            else
            {
                LineStyleComboU.IsEnabled = false;
                DisplayListComboU.IsEnabled = false;
                LineWidthEditBoxU.IsEnabled = false;
            }
        }

        /// <summary>
        /// Strip charts start on the series that the plot reports as selected. Every other plot
        /// type, and the case with no plot, start on index 0.
        /// </summary>
        private int GetDefualtDataSeriesIndex()
        {
            if (_plot == null)
            {
                return 0;
            }
            else if (_plot.PlotType == "StripChartPlot")
            {
                return _plot.GetSCSelectedDataSeriesIndex();
            }

            return 0;
        }

        /// <summary>
        /// Given to the plot as SelectCurveForPlotRibbonHook, so that a curve chosen in a strip
        /// chart becomes the ribbon's selected series. It does nothing when that curve is already
        /// selected or no string list is loaded; otherwise it selects the first label equal to
        /// curvename.
        /// </summary>
        private void SelectCurve(string curvename)
        {
            if (_plot != null)
            {
                if (_plot.PlotType == "StripChartPlot")
                {
                    if ((DataSeriesObjComboU.SelectedItem as string != curvename) && (DataSeriesObjComboU.ItemsSource != null) && (DataSeriesObjComboU.ItemsSource as System.Collections.Generic.List<string>) != null)
                    {
                        System.Collections.Generic.List<string> strlist = (DataSeriesObjComboU.ItemsSource as System.Collections.Generic.List<string>);

                        for (int i = 0; i < strlist.Count; i++)
                        {
                            if (strlist[i] == curvename)
                            {
                                DataSeriesObjComboU.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reset data series object
        /// </summary>
        /// <param name="index">Data series index, negative to reload the data series list</param>
        private void ResetDataSeriesObj(int index = -1)
        {
            // Fills the data series group from the plot. index chooses the series, and a negative
            // index reloads the label list first. The fill flag is cleared while the controls are
            // set.
            if (_plot == null)
            {
                return;
            }

            _bResetPlotSuccess = false;

            // A negative index reloads the labels and selects the default series. Settings are
            // then read for GetDefualtDataSeriesIndex, not for the negative value.
            if (index < 0)
            {
                System.Collections.Generic.List<string> strlist = new System.Collections.Generic.List<string>();

                _plot.ReadDataSeriesSourceItems(strlist);

                DataSeriesObjComboU.ItemsSource = strlist;

                DataSeriesObjComboU.SelectedIndex = GetDefualtDataSeriesIndex();
            }

            // With no series, nothing is filled, and execution falls through to restoring the
            // flag.
            if (DataSeriesObjComboU.ItemsSource != null && (DataSeriesObjComboU.ItemsSource as System.Collections.Generic.List<string>).Count > 0)
            {
                Odf2Xaml.DataSeriesSetting data = null;

                if (index < 0)
                {
                    _plot.ReadDataSeriesInfos(GetDefualtDataSeriesIndex(), ref data);
                }
                else
                {
                    _plot.ReadDataSeriesInfos(index, ref data);
                }

                if (data == null)
                {
                    return;
                }

                LineColourPickerBoxU.SelectedColor = data.LineColour;
                FillColourPickerU.SelectedColor = data.FillColour;

                // For three-dimensional plots the two pickers show the top and bottom fill colours
                // instead of the line and fill colours.
                if (_plot.PlotType == "ThreeDimPlot")
                {
                    LineColourPickerBoxU. SelectedColor = data.TopFillColour;
                    FillColourPickerU.SelectedColor = data.BottomFillColour;
                }

                // An empty style is replaced with the default enum name, so Enum.Parse receives a
                // valid name. Any other stored text must be a PlotLineStyles name, or Enum.Parse
                // throws.
                if (string.IsNullOrEmpty(data.LineStyle))
                {
                    data.LineStyle = Odf2Xaml.PlotLineStyles.LineStyleDefault.ToString();
                }

                // RevertMatchLineStyle turns the enum into the number the style combo uses as its
                // Value; SetDataSeriesUnselectedGroup maps that number back with MatchLineStyle.
                LineStyleComboU.Value = Odf2Xaml.PlotWidgetParser.RevertMatchLineStyle((Odf2Xaml.PlotLineStyles)Enum.Parse(typeof(Odf2Xaml.PlotLineStyles), data.LineStyle)).ToString();

                if (string.IsNullOrEmpty(data.SymbolStyle))
                {
                    // Symbol styles follow the same default-and-parse rule, using
                    // PlotPointSymbolsEnum.
                    data.SymbolStyle = Odf2Xaml.PlotPointSymbolsEnum.PointSymbolDefault.ToString();
                }

                SymbolStyleComboU.Value = Odf2Xaml.PlotWidgetParser.RevertMatchSymbolStyle((Odf2Xaml.PlotPointSymbolsEnum)Enum.Parse(typeof(Odf2Xaml.PlotPointSymbolsEnum), data.SymbolStyle)).ToString();

                // Width and scale are shown with one decimal; for example, 2 shows as "2.0".
                LineWidthEditBoxU.Text = data.LineThickness.ToString("f1");
                SymbolScaleEditBoxU.Text = data.SymbolScale.ToString("f1");
                ShowInLegend.IsChecked = data.IsShowInLegend;
                // DisplayTypes is shown as its numeric value, which SetDataSeriesUnselectedGroup
                // parses back.
                DisplayListComboU.Value = ((short)data.DisplayTypes).ToString();

                DataseriesVisible.IsChecked = data.Visible;

                // What can be edited depends on the plot. Strip charts allow line style, width,
                // line colour and visibility. Three-dimensional plots allow only the top and
                // bottom colours and the legend. Bar series allow fill colour, line style and
                // visibility. All other series allow everything except the fill colour.
                if (_plot.PlotType == "StripChartPlot")
                {
                    SymbolScaleEditBoxU.IsReadOnly = true;
                    SymbolStyleComboU.IsReadOnly = true;

                    FillColourPickerU.IsEnabled = false;
                    this.ShowInLegend.IsEnabled = false;

                    DisplayListComboU.IsReadOnly = true;
                    DataseriesVisible.IsEnabled = true;

                    LineStyleComboU.IsReadOnly = false;
                    LineWidthEditBoxU.IsReadOnly = false;

                    LineColourPickerBoxU.IsEnabled = true;

                    DataSeriesColourU.Content = PlotRibbonResources.PlotFormatRibbon_DataSeriesColour;
                    FillColourU.Content = PlotRibbonResources.PlotFormatRibbon_FillColour;

                    (LineColourPickerBoxU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_LineColourPickerU_Tip;
                    (FillColourPickerU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_FillColourPickerU_Tip;
                }
                else if (_plot.PlotType == "ThreeDimPlot")
                {
                    SymbolScaleEditBoxU.IsReadOnly = true;
                    SymbolStyleComboU.IsReadOnly = true;

                    FillColourPickerU.IsEnabled = true;
                    this.ShowInLegend.IsEnabled = true;

                    DisplayListComboU.IsReadOnly = true;
                    DataseriesVisible.IsEnabled = false;

                    LineStyleComboU.IsReadOnly = true;
                    LineWidthEditBoxU.IsReadOnly = true;

                    LineColourPickerBoxU.IsEnabled = true;

                    DataSeriesColourU.Content = PlotRibbonResources.PlotFormatRibbon_ThreeDimTopFillColour;
                    FillColourU.Content = PlotRibbonResources.PlotFormatRibbon_ThreeDimBottomFillColour;

                    (LineColourPickerBoxU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_ThreeDimTopFillColour_Tip;
                    (FillColourPickerU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_ThreeDimBottomFillColour_Tip;
                }
                else if (Odf2Xaml.PlotWidget.PlotDataSourceToString(data) == "Bar")
                {
                    // This branch applies to series whose data source the plot reports as "Bar";
                    // the test only runs for plots that are neither strip charts nor
                    // three-dimensional.
                    SymbolScaleEditBoxU.IsReadOnly = true;
                    SymbolStyleComboU.IsReadOnly = true;

                    FillColourPickerU.IsEnabled = true;
                    this.ShowInLegend.IsEnabled = false;

                    DisplayListComboU.IsReadOnly = true;
                    DataseriesVisible.IsEnabled = true;

                    LineStyleComboU.IsReadOnly = false;
                    LineWidthEditBoxU.IsReadOnly = true;

                    LineColourPickerBoxU.IsEnabled = false;
                    DataSeriesColourU.Content = PlotRibbonResources.PlotFormatRibbon_DataSeriesColour;
                    FillColourU.Content = PlotRibbonResources.PlotFormatRibbon_FillColour;

                    (LineColourPickerBoxU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_LineColourPickerU_Tip;
                    (FillColourPickerU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_FillColourPickerU_Tip;
                }
                else
                {
                    // The general case: every symbol, line, display and legend control is
                    // editable, and only the fill colour picker is disabled.
                    SymbolScaleEditBoxU.IsReadOnly = false;
                    SymbolStyleComboU.IsReadOnly = false;

                    FillColourPickerU.IsEnabled = false;
                    this.ShowInLegend.IsEnabled = true;

                    DisplayListComboU.IsReadOnly = false;
                    DataseriesVisible.IsEnabled = true;

                    LineStyleComboU.IsReadOnly = false;
                    LineWidthEditBoxU.IsReadOnly = false;

                    LineColourPickerBoxU.IsEnabled = true;
                    DataSeriesColourU.Content = PlotRibbonResources.PlotFormatRibbon_DataSeriesColour;
                    FillColourU.Content = PlotRibbonResources.PlotFormatRibbon_FillColour;

                    (LineColourPickerBoxU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_LineColourPickerU_Tip;
                    (FillColourPickerU.ToolTip as XamRibbonScreenTip).Content = PlotRibbonResources.PlotFormatRibbon_FillColourPickerU_Tip;
                }
            }

            _bResetPlotSuccess = true;
        }

        /// <summary>
        /// Set data series line width and symbol scale
        /// </summary>
        private void SetDataSeriesScaleWidth()
        {
            // Validates line width and symbol scale, each between 0 and 5 inclusive, and submits
            // the series when both pass.
            double value1 = 0;
            double value2 = 0;

            string wholestr = LineWidthEditBoxU.DisplayText;
            string decimalstr = SymbolScaleEditBoxU.DisplayText;

            if (!ConvertToDouble(wholestr, out value1))
            {
                this.LineWidthEditBoxU.Text = LineWidthEditBak;
                return;
            }
            // The width is truncated to a whole number and shown again before the scale is
            // checked. For example, 2.7 becomes "2.0", and -0.5 becomes "0.0", which then passes
            // the range test.
            value1 = (int)value1;
            LineWidthEditBoxU.Text= value1.ToString("f1");
            
            if (!ConvertToDouble(decimalstr, out value2))
            {
                SymbolScaleEditBoxU.Text = SymbolScaleEditBak;
                return;
            }

            // When both values are in range, the full series setting is submitted.
            if (!(value1 > 5.0F) && !(value1 < 0.0F) && !(value2 > 5.0F) && !(value2 < 0.0F))
            {
                this.SetDataSeriesUnselectedGroup();

                return;
            }

            // Only the out-of-range box is restored, and then one warning is shown.
            if (value1 > 5.0F || value1 < 0.0F)
            {
                LineWidthEditBoxU.Text = LineWidthEditBak;
            }

            if (value2 > 5.0F || value2 < 0.0F)
            {
                SymbolScaleEditBoxU.Text = SymbolScaleEditBak;
            }

            MessageBox.Show(PlotRibbonResources.InvalidLineSymbolScaleValue, SystemEnvironment.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Set all selected data series settings 
        /// </summary>
        private void SetDataSeriesUnselectedGroup()
        {
            // Builds a complete DataSeriesSetting from every series control and submits it for the
            // selected label. The style combos' Values must be integer text, because int.Parse
            // throws otherwise.
            var data = new Odf2Xaml.DataSeriesSetting();
            data.Index = DataSeriesObjComboU.SelectedIndex;

            data.LineStyle = Odf2Xaml.PlotWidgetParser.MatchLineStyle(int.Parse(LineStyleComboU.Value.ToString()));
            data.SymbolStyle = Odf2Xaml.PlotWidgetParser.MatchSymbolStyle(int.Parse(SymbolStyleComboU.Value.ToString()));

            double itmpvalue1;
            // Width and scale are taken from the boxes' Text; text that does not parse sends 0.
            ConvertToDouble(LineWidthEditBoxU.Text, out itmpvalue1);

            double itmpvalue2;
            ConvertToDouble(SymbolScaleEditBoxU.Text, out itmpvalue2);

            data.LineThickness = itmpvalue1;
            data.SymbolScale = itmpvalue2;

            // A black line and a red fill are used when a picker has no colour.
            Color lineColour = Colors.Black;
            Color fillColour = Colors.Red;
            if (LineColourPickerBoxU.SelectedColor.HasValue)
            {
                lineColour = LineColourPickerBoxU.SelectedColor.Value;
            }

            if (FillColourPickerU.SelectedColor.HasValue)
            {
                fillColour = FillColourPickerU.SelectedColor.Value;
            }

            data.LineColour = lineColour;
            data.FillColour = fillColour;

            // In three-dimensional plots the same two colours also become the top and bottom fill,
            // matching the way ResetDataSeriesObj loads them.
            if (_plot.PlotType == "ThreeDimPlot")
            {
                data.TopFillColour = lineColour;
                data.BottomFillColour = fillColour;
            }

            // An indeterminate legend or visibility box is sent as false.
            bool bisChecked = false;
            if (ShowInLegend.IsChecked.HasValue)
            {
                bisChecked = ShowInLegend.IsChecked.Value;
            }

            data.IsShowInLegend = bisChecked;

            bool bvis = false;
            if (DataseriesVisible.IsChecked.HasValue)
            {
                bvis = DataseriesVisible.IsChecked.Value;
            }

            data.Visible = bvis;

            short value = 0;

            string selectedID = DisplayListComboU.Value.ToString();

            // A display value that does not parse sends 0 as the display type.
            ConvertToInt16(selectedID, out value);

            data.DisplayTypes = (Odf2Xaml.DataSeriesDisplayTypes)((int)value);

            data.LegendLabel = DataSeriesObjComboU.SelectedItem as string;

            if (_plot != null)
            {
                // The selected label is both the submit key and the LegendLabel.
                _plot.SubmitSeriesData(DataSeriesObjComboU.SelectedItem as string, data);
            }
        }

        /// <summary>
        /// Initialize data series group constant information
        /// </summary>
        private void InitializeRGDataSeriesConstInfo()
        {
        }

        /// <summary>
        /// Data series object list combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DataSeriesObjComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            ResetDataSeriesObj(DataSeriesObjComboU.SelectedIndex);
        }

        /// <summary>
        /// Display combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DisplayListComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Line style combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void LineStyleComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Line color picker event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void LineColourPickerBoxU_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Line width TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void LineWidthEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                SetDataSeriesScaleWidth();
            }
        }

        /// <summary>
        /// Line width TextEditBox gotout focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void LineWidthEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            LineWidthEditBak = LineWidthEditBoxU.DisplayText;
        }

        /// <summary>
        /// Symbol scale TextEditBox gotout focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SymbolScaleEditBoxU_GotFocus(object sender, RoutedEventArgs e)
        {
            SymbolScaleEditBak = SymbolScaleEditBoxU.DisplayText;
        }

        /// <summary>
        /// Line width TextEditBox lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void LineWidthEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (!this.LineWidthEditBoxU.IsFocusWithin)
            {
                this.SetDataSeriesScaleWidth();
            }
        }

        /// <summary>
        /// Symbol style combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SymbolStyleComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Symbol color picker event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SymbolColourPickerU_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Symbol scale TextEditBox lost focus event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SymbolScaleEditBoxU_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (!this.SymbolScaleEditBoxU.IsFocusWithin)
            {
                this.SetDataSeriesScaleWidth();
            }
        }

        /// <summary>
        /// Symbol scale TextEditBox UIKeyDown event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void SymbolScaleEditBoxU_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            if (e.Key == System.Windows.Input.Key.Return)
            {
                e.Handled = true;

                this.SetDataSeriesScaleWidth();
            }
        }

        /// <summary>
        /// Show in legend checkbox UIChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ShowInLegend_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            this.SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Show in legend checkbox UIUnChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void ShowInLegend_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            this.SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Dataseries visible checkbox UIChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DataseriesVisible_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            this.SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Dataseries visible checkbox UIUnChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DataseriesVisible_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            this.SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Fill color picker event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void FillColourPickerU_SelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetDataSeriesUnselectedGroup();
        }

        /// <summary>
        /// Reset grid object
        /// </summary>
        /// <param name="gridtypeId">Grid object id</param>
        private void ResetDataForGridTypeObj(short gridtypeId)
        {
            if ((_plot == null))
            {
                return;
            }

            // The grid group is collapsed for three-dimensional plots, but it is still filled
            // below.
            if (_plot.PlotType == "ThreeDimPlot")
            {
                this.GridUGroup.Visibility = System.Windows.Visibility.Collapsed ;
            }
            else
            {
                this.GridUGroup.Visibility = System.Windows.Visibility.Visible;
            }
            _bResetPlotSuccess = false;

            // Settings come back through the ref argument. A null result leaves the controls as
            // they were.
            Odf2Xaml.AxesGridLines data = null;
            _plot.ReadGridInfos(ref data);

            if (data != null)
            {
                DspMonitorGridLines.IsChecked = data.IsDspMinorGridLines;
                // The numeric value of the major grid type is used as the combo index.
                TypeListComboU.SelectedIndex = (short)data.DspMajorGridType;
            }

            _bResetPlotSuccess = true;
        }

        /// <summary>
        /// Set all selected grid settings
        /// </summary>
        private void SetChageGridUnselectedGroup()
        {
            if (_plot == null)
            {
                return;
            }

            short value = 0;

            // The type combo's Value is parsed as a short and cast to GridTypes; text that does
            // not parse sends 0.
            string selectedID = TypeListComboU.Value.ToString();

            ConvertToInt16(selectedID, out value);

            var data = new Odf2Xaml.AxesGridLines();
            data.DspMajorGridType = (Odf2Xaml.GridTypes)((int)value);
            data.IsDspMinorGridLines = DspMonitorGridLines.IsChecked.Value;

            // Both grid values are always sent together, whichever control changed.
            _plot.SubmitGridSettingData(data);
        }

        /// <summary>
        /// Initialize grid group constant information
        /// </summary>
        private void InitializeRGGridConstInfo()
        {
        }

        /// <summary>
        /// Grid type combo selection change event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void TypeListComboU_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Type changes and minor grid changes each resubmit both grid values.
            SetChageGridUnselectedGroup();
        }

        /// <summary>
        /// Display minor grid lines checkbox UIChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DspMonitorGridLines_Checked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            // Ticking or clearing the minor grid box sends the full grid setting again.
            SetChageGridUnselectedGroup();
        }

        /// <summary>
        /// Display minor grid lines checkbox UIUnChecked event handler
        /// </summary>
        /// <param name="sender">The event sender</param>
        /// <param name="e">The event arguments</param>
        private void DspMonitorGridLines_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!_bResetPlotSuccess)
            {
                return;
            }

            SetChageGridUnselectedGroup();
        }

        /// <summary>
        /// Gets or sets the plot
        /// </summary>
        public Odf2Xaml.PlotWidget plot
        {
            get
            {
                return _plot;
            }

            set
            {
                // The flag stays false through the whole setup, so the selection changes made here
                // do not write back into the plot. Each ResetData… call sets it true on exit,
                // which is why it is cleared again after each one.
                _bResetPlotSuccess = false;

                // A null value is ignored, and the current plot stays in place.
                if (value != null)
                {
                    _plot = value;
                    // A new hook list replaces any list the plot already had. UpdateDatasourceList
                    // is added to it only after the series group has been loaded.
                    _plot.RTUpdateRibbonDataHook = new System.Collections.Generic.List<System.Action>();

                    // The plot calls back into the ribbon through these delegates: the range
                    // refresh, the series label query, the Y axis reload and curve selection.
                    _plot.FreshAxisDataRangeHook = RefreshTimeAxisDataRanges;
                    _plot.GetRibbonSelectedDataSeriesLabelHook = GetSCSelectedDataSeriesLabl;
					 _plot.RefreshRibbonYAxisSetting = RefreshSCYAxisSetting;
                    _plot.SelectCurveForPlotRibbonHook = SelectCurve;

                    // The text object list is rebuilt for this plot's visible axes before the font
                    // group is loaded for whichever object it selected.
                    InitObjListComboU(_plot);

                    ResetDataForFontObj((short)ObjListComboU.SelectedIndex);

                    _bResetPlotSuccess = false;

                    // The axis list is refreshed while the flag is false, so changing the
                    // selection here does not trigger a reload.
                    UpdateAxesList();

                    // The axis entry named by the plot's ElementId is selected, or the first entry
                    // when no entry has that name.
                    int index = ((AxesObjComboU.ItemsSource as System.Collections.Generic.List<string>).IndexOf(_plot.ElementId));
                    AxesObjComboU.SelectedIndex = index == -1 ? 0 : index;
                    ResetDataForAxesObj((short)AxesObjComboU.SelectedIndex);

                    _bResetPlotSuccess = false;

                    // TypeID is used as the grid type index.
                    TypeListComboU.SelectedIndex = (short)_plot.TypeID;
                    ResetDataForGridTypeObj((short)TypeListComboU.SelectedIndex);

                    _bResetPlotSuccess = false;

                    ResetDataSeriesObj();

                    _bResetPlotSuccess = false;

                    // The hook is registered only now, so real-time updates never run against a
                    // series group that is still empty.
                    _plot.RTUpdateRibbonDataHook.Add(UpdateDatasourceList);

                    // The default series is selected again after the list has loaded; with the
                    // flag false, this does not trigger a reload.
                    if (DataSeriesObjComboU.ItemsSource != null && (DataSeriesObjComboU.ItemsSource as System.Collections.Generic.List<string>).Count > 0)
                    {
                        DataSeriesObjComboU.SelectedIndex = GetDefualtDataSeriesIndex();
                    }

                    _bResetPlotSuccess = true;
                }
            }
        }

        /// <summary>
        /// Initialize object list combo ItemsProvider
        /// </summary>
        /// <param name="plot">The plot instance</param>
        private void InitObjListComboU(Odf2Xaml.PlotWidget plot)
        {
            if (plot == null)
            {
                return;
            }

            // Builds the text object list: Title and Legend always, then label and scale entries
            // for each axis the plot reports as visible. The numeric arguments to
            // IsAxisElementVisible are passed to the plot as they stand. Each entry's Value is the
            // FontObjType number that ObjListComboU_SelectedItemChanged and
            // SetChageForFontUnselectedGroup parse back.
            ComboBoxItemsProvider ip = new ComboBoxItemsProvider();
            ComboBoxDataItem di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_Title, Value = (int)Odf2Xaml.FontObjType.Title };
            ip.Items.Add(di);

            di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_Legend, Value = (int)Odf2Xaml.FontObjType.Legend };
            ip.Items.Add(di);

            if (plot.IsAxisElementVisible(1, 32))
            {
                di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_XLabel, Value = (int)Odf2Xaml.FontObjType.XAxis };
                ip.Items.Add(di);
            }

            if (plot.IsAxisElementVisible(1, 16))
            {
                di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_XScale, Value = (int)Odf2Xaml.FontObjType.XScale };
                ip.Items.Add(di);
            }

            if (plot.IsAxisElementVisible(4, 32))
            {
                di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_YLabel, Value = (int)Odf2Xaml.FontObjType.YAxis };
                ip.Items.Add(di);
            }

            if (plot.IsAxisElementVisible(4, 16))
            {
                di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_YScale, Value = (int)Odf2Xaml.FontObjType.YScale };
                ip.Items.Add(di);
            }

            // Axes type 2 adds the second Y entries, and type 7 adds the Z entries; any other type
            // adds neither.
            int nAxesType = plot.GetAxesType();
            if (nAxesType == 2)
            {
                if (plot.IsAxisElementVisible(8, 32))
                {
                    di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_Y2Label, Value = (int)Odf2Xaml.FontObjType.Y2Axis };
                    ip.Items.Add(di);
                }

                if (plot.IsAxisElementVisible(8, 16))
                {
                    di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_Y2Scale, Value = (int)Odf2Xaml.FontObjType.Y2Scale };
                    ip.Items.Add(di);
                }
            }
            else if (nAxesType == 7)
            {
                if (plot.IsAxisElementVisible(16, 32))
                {
                    di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_ZLabel, Value = (int)Odf2Xaml.FontObjType.ZAxis };
                    ip.Items.Add(di);
                }

                if (plot.IsAxisElementVisible(16, 16))
                {
                    di = new ComboBoxDataItem { DisplayText = PlotRibbonResources.PlotFormatRibbon_ComboItem_ZScale, Value = (int)Odf2Xaml.FontObjType.ZScale };
                    ip.Items.Add(di);
                }
            }

            // The provider is assigned before the selection is made, so the entries exist when
            // they are selected.
            this.ObjListComboU.ItemsProvider = ip;

            // The entry whose value equals the plot's FontID is selected; if none does, the first
            // entry, Title, is selected.
            foreach (ComboBoxDataItem item in ip.Items)
            {
                if ((int)item.Value == (int)plot.FontID)
                {
                    ObjListComboU.SelectedItem = item;
                    return;
                }
            }

            ObjListComboU.SelectedIndex = 0;
        }

        /// <summary>
        /// Convert string to Int16 value
        /// </summary>
        /// <param name="str">The string to convert</param>
        /// <param name="value">The converted value</param>
        /// <returns>True if the conversion succeeded</returns>
        private bool ConvertToInt16(string str, out short value)
        {
            // TryParse sets value to 0 when it fails; several callers ignore the result and rely
            // on that 0 as their fallback.
            return Int16.TryParse(str, out value);
        }

        /// <summary>
        /// Convert to Int32 value
        /// </summary>
        /// <param name="str">The string to convert</param>
        /// <param name="value">The converted value</param>
        /// <returns>True if the conversion succeeded</returns>
        private bool ConvertToInt32(string str, out int value)
        {
            // The same contract for Int32: it returns false and sets 0 on text such as "11.5" or
            // an empty string.
            return Int32.TryParse(str, out value);
        }

        /// <summary>
        /// Convert to Int64 value
        /// </summary>
        /// <param name="str">The string to convert</param>
        /// <param name="value">The converted value</param>
        /// <returns>True if the conversion succeeded</returns>
        private bool ConvertToInt64(string str, out Int64 value)
        {
            // The same contract for Int64.
            return Int64.TryParse(str, out value);
        }

        /// <summary>
        /// Convert to double value
        /// </summary>
        /// <param name="str">The string to convert</param>
        /// <param name="value">The converted value</param>
        /// <returns>True if the conversion succeeded</returns>
        private bool ConvertToDouble(string str, out double value)
        {
            // Parsing uses the current culture's number format, as do the plain ToString calls
            // that fill the boxes, so text written by the ribbon parses back to the same value.
            return double.TryParse(str, out value);
        }

        private void PlotFormat_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the ribbon group makes the plot focusable and moves keyboard focus to it.
            if (_plot != null)
            {
                _plot.Focusable = true;
                _plot.Focus();
            }
        }

        private void PlotFormat_LostFocus(object sender, RoutedEventArgs e)
        {
            // Keyboard focus is cleared when the PlotFormat element is collapsed as it loses
            // focus.
            if (PlotFormat.Visibility == System.Windows.Visibility.Collapsed )
            {
                Keyboard.ClearFocus();
            }
        }

        private void OnPlotChanged(PlotChangedEventArg args)
        {
            // The event payload is passed to the plot setter, which reloads every control group
            // from the new plot.
            this.plot = args.plot;
        }
    }
}
