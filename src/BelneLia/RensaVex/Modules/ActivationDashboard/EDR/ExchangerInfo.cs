/*
 * Wraps one flowsheet unit operation, reached through `IHysysViewable`, and reports its activation
 * state, display values and conversion options to the dashboard. The constructor runs in one of
 * two modes. When an `IATVApp` is supplied, it fills `BaseLineValues` from the app's result
 * scalars. Otherwise it fills `SimulatorValues` from XML replies that the viewable returns for
 * each supported internal type name. Most properties query the viewable again on every read, so
 * they track the flowsheet's current state instead of a snapshot. `Convert`, `RevertExchanger` and
 * the message helpers show modal dialogs and then send command messages to the viewable.
 * `ConvertUnit` rescales values using the unit and number format currently configured on the root
 * viewable's `ConfigMgr.100` object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ATVInterfacesVB;
using BelneLia.RensaVex.Infrastructure;
using System.Windows;
using BelneLia.ActivationDashboard.EdrActivation;
using System.Xml.Linq;
using System.Globalization;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.ActivationDashboard.Infrastructure.Converters;
using BelneLia.RensaVex.Modules.Dialogs;
using BelneLia.RensaVex.Localization;

namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
    /// <summary>
    /// Only the two value dictionaries, `_app`, `_calcError` and the `_CanSized` latch hold state
    /// between calls. Every other answer comes from a fresh read of `_viewable`, so two reads of
    /// the same property can differ if the flowsheet changed in between.
    /// </summary>
    class ExchangerInfo : IEDRActivatedExchanger
    {
        /// <summary>
        /// When non-null, the constructor takes baseline values from the app's result scalars. When
        /// null, `IsRigorous` and `IsEDRDesignOK` report false. The `EDRApp` getter can later set
        /// this field to null for good.
        /// </summary>
        private IATVApp _app;
        private IHysysViewable _viewable;
        private IUnityContainer _container;
        /// <summary>
        /// Each name is looked up in `_app.ResultScalars` and yields exactly one `BaseLineValues`
        /// entry, so app mode always produces these seven keys, either with real values or with
        /// placeholders.
        /// </summary>
        private string[] _tascNames = new string[] { "HtLdTotal", "TempOutSS", "TempOutTS", "PresOperOutSS", "PresOperOutTS", "PresDropCalcSS", "PresDropCalcTS" };
        /// <summary>
        /// Filled only in app mode. In viewable mode it stays empty.
        /// </summary>
        private Dictionary<string, IEDRBaseLineValue> _baseLineValues;
        /// <summary>
        /// Filled only in viewable mode, keyed by localized resource labels. In app mode it stays
        /// empty.
        /// </summary>
        private Dictionary<string, IEDRBaseLineValue> _simValues;
        /// <summary>
        /// The position of each label becomes the `index` handed out by `ConvertOptions`, from 0
        /// for the first entry to 5 for the last, so reordering this array changes the indexes that
        /// callers receive.
        /// </summary>
        private string[] _convertOptions = new string[] {
            "Interactive Size Shell&Tube",
            "Import Shell&Tube",
            "Interactive Size AirCooled",
            "Import AirCooled", "Import Plate",
            "Go to exchanger form" };
        /// <summary>
        /// Only written through the `CalcError` setter. Nothing else in this class reads or sets
        /// it.
        /// </summary>
        private bool _calcError = false;
        /// <summary>
        /// A latch used by `CanSizeed`. Once set to true it is never reset.
        /// </summary>
        private bool _CanSized = false;
        /// <summary>
        /// Supplies the first argument to `configViewable.ConvertUnit` for the two quantity types
        /// that `ConvertUnit` can handle. A quantity type missing here raises
        /// `KeyNotFoundException`, which `ConvertUnit` catches and answers with a null result.
        /// </summary>
        private static Dictionary<EDRActivateQuantityType, string> UCTMaP = new Dictionary<EDRActivateQuantityType, string>()
                                                                            {
                                                                                { EDRActivateQuantityType.Area, "41" },
                                                                                {EDRActivateQuantityType.HeatFlux, "6"},
                                                                            };

        /// <summary>
        /// None of the three arguments is checked. In app mode `_viewable` is not touched here, but
        /// in viewable mode a null `_viewable` fails at the first `GetTextValue` call.
        /// </summary>
        public ExchangerInfo(IATVApp app, IHysysViewable viewable, IUnityContainer container)
        {
            _app = app;
            _viewable = viewable;
            _container = container;
            _baseLineValues = new Dictionary<string, IEDRBaseLineValue>();
            _simValues = new Dictionary<string, IEDRBaseLineValue>();
            // The mode is fixed at construction: a supplied app means scalar baselines, and no app
            // means values parsed from the viewable.
            if (_app != null)
            {
                #region ATV App
                foreach (string outName in _tascNames)
                {
                    // A missing scalar still produces an entry, with value 0 and unit `"<empty>"`,
                    // so consumers can rely on all seven keys being present.
                    IATVScalar outSca = _app.ResultScalars[outName];
                    if (outSca != null)
                    {
                        IEDRBaseLineValue baseval;
                        double value = 0d;
                        // Parsing uses the current culture. For example, a `szValue` of `"12.5"`
                        // stores 12.5 with the scalar's own `Uom`, while text that does not parse
                        // stores 0 with the `"<empty>"` marker instead.
                        if (double.TryParse(outSca.szValue, out value))
                        {
                            baseval = new IEDRBaseLineValue() { Value = value, Uom = outSca.Uom };
                        }
                        else
                        {
                            // The pair of 0 and `"<empty>"` is the placeholder used throughout
                            // this class for a value that could not be read. Consumers should test
                            // the unit, because 0 alone cannot be told apart from a real zero.
                            baseval = new IEDRBaseLineValue() { Value = 0d, Uom = "<empty>" };
                        }
                        // `Dictionary.Add` throws on duplicate keys. The seven names in
                        // `_tascNames` are distinct, so each Add here succeeds.
                        _baseLineValues.Add(outName, baseval);
                    }
                    else
                    {
                        IEDRBaseLineValue baseval = new IEDRBaseLineValue()
                        {
                            Value = 0d,
                            Uom = "<empty>"
                        };
                        _baseLineValues.Add(outName, baseval);
                    }
                }
                #endregion
            }
            else
            {
                #region Native Hysys
                // A single `XmlDocument` is reused for every read below. Each `LoadXml` call
                // replaces the previous contents entirely, so no state leaks between quantities.
                XmlDocument doocument = new XmlDocument();
                string viewableType = _viewable.GetTextValue("InternalTypeName");
                // Types outside `objectsOfInterest` get no values at all, and `SimulatorValues`
                // stays empty for them.
                if (EdrActivationAgent.objectsOfInterest.Contains(viewableType))
                {
                    IEDRBaseLineValue baseline = new IEDRBaseLineValue();
                    string tempValue;
                    XmlNode node;
                    double hysysValue;
                    string unit;
                    // The heat exchanger reads five quantities: delta T and pressure drop on sides
                    // 501 and 502, plus the heat flow from the performance object.
                    if (viewableType == "HeatExOpObject")
                    {
                        #region Heat Exchanger
                        // Each reply is XML whose root element holds the number in its first child
                        // and the unit in its second. For example, `<r><v>12.5</v><u>C</u></r>`
                        // stores 12.5 with unit `"C"`.
                        tempValue = _viewable.GetValue("ExchSide.501:DeltaTemp.300");
                        // An empty reply adds no entry at all, unlike an unparsable number, which
                        // adds the placeholder. Consumers must therefore handle missing keys as
                        // well as placeholder values.
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                // A parsed value of -32767 is treated the same as text that does
                                // not parse, so it is stored as the placeholder rather than as a
                                // number.
                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_DeltaTTube, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_DeltaTTube, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Malformed XML, or a root with no children (which causes a
                                // `NullReferenceException`), is logged and skips only this
                                // quantity. Each read has its own try block, so the later reads
                                // still run.
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // This follows the same pattern as the 501 read, but reads side 502 and
                        // stores the result under the shell label.
                        tempValue = _viewable.GetValue("ExchSide.502:DeltaTemp.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_DeltaTShell, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_DeltaTShell, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // Pressure drop on side 501 is stored under the tube label, matching the
                        // side-to-label pairing used for delta T above.
                        tempValue = _viewable.GetValue("ExchSide.501:PressureDrop.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_PresDropTube, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_PresDropTube, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // Pressure drop on side 502 is stored under the shell label.
                        tempValue = _viewable.GetValue("ExchSide.502:PressureDrop.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_PresDropShell, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_PresDropShell, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // The heat flow from the performance object is stored under the generic
                        // `Duty` label for this type, while the LNG branch stores the same moniker
                        // under the cold-duty label.
                        tempValue = _viewable.GetValue("ExchPerf.500:HeatFlow.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.Duty, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.Duty, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }
                        #endregion
                    }
                    else if (viewableType == "AirCoolerOpObject")
                    {
                        #region Air Cooler
                        // The air cooler contributes only two values: the process-stream pressure
                        // drop and the molar flow of its attached material stream.
                        tempValue = _viewable.GetValue(":PressureDrop.500.0");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_ProcStreamDeltaP, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_ProcStreamDeltaP, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // The monikers here address an attached material stream rather than the
                        // operation itself, but the reply is parsed in the same value-then-unit
                        // layout.
                        tempValue = _viewable.GetValue("MaterialStream.400:MolarFlow.501.0");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_MolarFlow, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_MolarFlow, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }
                        #endregion
                    }
                    else if (viewableType == "LngOpObject")
                    {
                        #region LNG
                        // The LNG branch reads three performance values: LMTD, UA and heat flow.
                        tempValue = _viewable.GetValue("ExchPerf.500:Lmtd.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_LMTD, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_LMTD, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        tempValue = _viewable.GetValue("ExchPerf.500:UA.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_UA, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_UA, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // The same heat-flow moniker used for the heat exchanger is stored here
                        // under the cold-duty label instead of `Duty`.
                        tempValue = _viewable.GetValue("ExchPerf.500:HeatFlow.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_ExchColdDuty, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_ExchColdDuty, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }
                        #endregion
                    }
                    else if (viewableType == "FiredHeaterOpObject"
                      || viewableType == "DynamicFiredHeaterOpObject")
                    {
                        #region Fired Heater
                        // The fired heater's delta T and pressure drop are not read directly. Each
                        // is derived from two numbers taken from one reply, as traced below.
                        double tempvalue;
                        XmlNode tempNode = null;
                        XmlNode node2 = null;
                        // This reply holds a list whose child 0 and child 3 each carry a number in
                        // their first child, and child 0 also carries the unit in its second
                        // child.
                        tempValue = _viewable.GetValue("SolvableObject.300.[]:Temperature.501.0");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;
                                // The `XmlNodeList` indexer returns null for an index past the
                                // end, so a reply with fewer than four entries leaves these nodes
                                // null rather than throwing.
                                tempNode = node.FirstChild.ChildNodes[0];
                                node2 = node.FirstChild.ChildNodes[3];
                                // When either node is missing, no delta-T entry is added and
                                // nothing is logged, unlike the parse-failure branches, which add
                                // the placeholder.
                                if (tempNode != null && node2 != null)
                                {
                                    if (double.TryParse(tempNode.FirstChild.InnerText, out tempvalue)
                                                            && tempvalue != -32767d)
                                    {
                                        if (double.TryParse(node2.FirstChild.InnerText, out hysysValue)
                                                                    && hysysValue != -32767d)
                                        {
                                            unit = tempNode.ChildNodes[1].InnerText;
                                            // Delta T is computed as child 3 minus child 0 and
                                            // carries child 0's unit. For example, 150 in child 0
                                            // and 320 in child 3 store 170.
                                            baseline.Value = hysysValue - tempvalue;
                                            baseline.Uom = unit;
                                            _simValues.Add(Resource.StatusPopup_ProcStreamDeltaT, baseline);
                                        }
                                        else
                                        {
                                            baseline.Value = 0d;
                                            baseline.Uom = "<empty>";
                                            _simValues.Add(Resource.StatusPopup_ProcStreamDeltaT, baseline);
                                        }
                                    }
                                    else
                                    {
                                        baseline.Value = 0d;
                                        baseline.Uom = "<empty>";
                                        _simValues.Add(Resource.StatusPopup_ProcStreamDeltaT, baseline);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                tempValue = _viewable.GetValue("SolvableObject.300.[]:Pressure.501.0");
                                doocument.LoadXml(tempValue);
                                if (!string.IsNullOrEmpty(tempValue))
                                {
                                    node = doocument.FirstChild;
                                    tempNode = node.FirstChild.ChildNodes[0];
                                    node2 = node.FirstChild.ChildNodes[3];
                                    if (tempNode != null && node2 != null)
                                    {
                                        if (double.TryParse(tempNode.FirstChild.InnerText, out tempvalue)
                                                                && tempvalue != -32767d)
                                        {
                                            if (double.TryParse(node2.FirstChild.InnerText, out hysysValue)
                                                                    && hysysValue != -32767d)
                                            {
                                                unit = tempNode.ChildNodes[1].InnerText;
                                                // The subtraction runs the opposite way from delta
                                                // T: child 0 minus child 3. For example, 500 in
                                                // child 0 and 480 in child 3 store a pressure drop
                                                // of 20 in child 0's unit.
                                                baseline.Value = tempvalue - hysysValue;
                                                baseline.Uom = unit;
                                                _simValues.Add(Resource.StatusPopup_PresDrop, baseline);
                                            }
                                            else
                                            {
                                                baseline.Value = 0d;
                                                baseline.Uom = "<empty>";
                                                _simValues.Add(Resource.StatusPopup_PresDrop, baseline);
                                            }
                                        }
                                        else
                                        {
                                            baseline.Value = 0d;
                                            baseline.Uom = "<empty>";
                                            _simValues.Add(Resource.StatusPopup_PresDrop, baseline);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // The fired heater's duty comes from the operation's own heat-flow moniker
                        // and is stored under `Duty`, the same key the heat exchanger uses.
                        tempValue = _viewable.GetValue(":HeatFlow.530");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.Duty, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.Duty, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }
                        #endregion
                    }
                    else if (viewableType == "PlateOpObject")
                    {
                        #region Plate
                        // For the plate exchanger, side 501 delta T is stored under the hot-side
                        // label and side 502 under the cold-side label, not under the tube and
                        // shell labels.
                        tempValue = _viewable.GetValue("ExchSide.501:DeltaTemp.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.simpleFlyover_HotSide, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.simpleFlyover_HotSide, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        tempValue = _viewable.GetValue("ExchSide.502:DeltaTemp.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.simpleFlyover_ColdSide, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.simpleFlyover_ColdSide, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // UA is read from the operation itself here, whereas the LNG branch reads
                        // it through the performance object.
                        tempValue = _viewable.GetValue(":UA.500");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_UA, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_UA, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }

                        // The performance heat flow is stored under the heat-load label for
                        // plates, which is a third key for the same moniker.
                        tempValue = _viewable.GetValue("ExchPerf.500:HeatFlow.300");
                        if (!string.IsNullOrEmpty(tempValue))
                        {
                            try
                            {
                                doocument.LoadXml(tempValue);
                                node = doocument.FirstChild;

                                if (double.TryParse(node.FirstChild.InnerText, out hysysValue)
                                                            && hysysValue != -32767d)
                                {
                                    unit = node.ChildNodes[1].InnerText;
                                    baseline.Value = hysysValue;
                                    baseline.Uom = unit;
                                    _simValues.Add(Resource.StatusPopup_Heatload, baseline);
                                }
                                else
                                {
                                    baseline.Value = 0d;
                                    baseline.Uom = "<empty>";
                                    _simValues.Add(Resource.StatusPopup_Heatload, baseline);
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                            }
                        }
                        #endregion
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Asks the user to confirm reverting the unit to its simple model, then sends the revert
        /// messages that match its type. `instruction` stays null for types not listed below, so
        /// those types show no dialog and nothing is sent.
        /// </summary>
        private void RevertExchanger()
        {
            bool? instruction = null;
            // This default endpoint option is changed only by the shell-and-tube dialog. The LNG
            // and fired-heater paths never read it.
            EndPointOption endpointOption = EndPointOption.EndPointWithUA;
            string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
            List<string> conatinedOpName = new List<string> { "HeatExOpObject",
                 "AirCoolerOpObject",
                "PlateOpObject" };
            // Heat exchangers, air coolers and plates share one dialog, which also lets the user
            // choose how the endpoint is set after the revert.
            if (conatinedOpName.Contains(internalTypeName))
            {
                EdrShellTubeRevertToSimple inst = new EdrShellTubeRevertToSimple(internalTypeName);
                inst.Owner = System.Windows.Application.Current.MainWindow;
                inst.ShowDialog();
                endpointOption = inst.SelectEndPointOption;
                instruction = inst.DoConvert;
            }
            else if (internalTypeName == "LngOpObject")
            {
                bool isEdr = true;
                // An empty first entry is passed ahead of the message text, and `isEdr` is true,
                // which distinguishes this revert dialog from the convert dialogs further down
                // that pass false.
                string[] messageListLng = new string[] { "", HysysShellRes.EdrConvert_PFtoSimple };
                EdrConvertInstructions dialog = new EdrConvertInstructions(_viewable.GetTextValue("Name"), messageListLng, HysysShellRes.EDR_Revert, HysysShellRes.EdrConvert_Cancel, isEdr);
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                instruction = dialog.ShowDialog();
            }
            else if (internalTypeName == "FiredHeaterOpObject"
                 || internalTypeName == "DynamicFiredHeaterOpObject")
            {
                bool isEdr = true;
                string[] messageListHeater = new string[] { "", HysysShellRes.EdrConvert_FHtoSimple };
                EdrConvertInstructions dialog = new EdrConvertInstructions(_viewable.GetTextValue("Name"), messageListHeater, HysysShellRes.EDR_Revert, HysysShellRes.EdrConvert_Cancel, isEdr);
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                instruction = dialog.ShowDialog();
            }
            // `ShowDialog` returns a nullable bool, so both a cancel (false) and the no-dialog
            // case (null) skip every message below.
            if (instruction == true)
            {
                // The revert message is sent before the endpoint step, so the endpoint settings
                // are applied after the revert.
                if (internalTypeName == "HeatExOpObject")
                {
                    this._viewable.SendMessage(null, "EDRRevertSimple");
                    if (endpointOption == EndPointOption.EndPointWithUA)
                    {
                        // `EndPointWithUA` asks the rigorous calculation object, addressed by this
                        // moniker path, to transfer its UA value.
                        this._viewable.SendMessage("ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300", "TransferUA");
                    }
                    else if (endpointOption == EndPointOption.EndPoint)
                    {
                        // `GetSimpleEndPointValue` throws `InvalidOperationException` when the
                        // option list cannot be read. That exception is not caught here, so it
                        // leaves both `RevertExchanger` and `Convert`.
                        double minsimVal = GetSimpleEndPointValue(_viewable);
                        if (minsimVal > 0)
                        {
                            // The value is written only when it is positive. A read value of 0 or
                            // less leaves the model enum unchanged.
                            this._viewable.SetRealValue("ExchPerf.500:Enum.305", minsimVal);
                        }
                    }
                }
                else if (internalTypeName == "AirCoolerOpObject")
                {
                    this._viewable.SendMessage(null, "EDRRevertSimple");
                    if (endpointOption == EndPointOption.EndPointWithUA)
                    {
                        this._viewable.SendMessage("", "TransferUA");
                    }
                    else if (endpointOption == EndPointOption.EndPoint)
                    {
                        // The air cooler takes the first option value from the enum's option list.
                        // An empty list makes `vlueList[0]` throw `ArgumentOutOfRangeException`.
                        List<string> vlueList = RetrieveRValue(":Enum.500");
                        this._viewable.SetValue(":Enum.500", vlueList[0]
                            , ViewableReqType.ProposedValue);
                    }
                }
                else if (internalTypeName == "PlateOpObject")
                {
                    // Unlike the heat exchanger and air cooler branches, no `EDRRevertSimple`
                    // message is sent for plates. Only the endpoint step runs.
                    if (endpointOption == EndPointOption.EndPointWithUA)
                    {
                        this._viewable.SendMessage("ExchPerf.500/EDRPlateCalculation.300/EDRPlateEngine.300", "TransferUA");
                    }
                    else if (endpointOption == EndPointOption.EndPoint)
                    {
                        double minsimVal = GetSimpleEndPointValue(_viewable);
                        if (minsimVal > 0)
                        {
                            this._viewable.SetRealValue("ExchPerf.500:Enum.305", minsimVal);
                        }
                    }
                }
                else
                {
                    // This branch is reached only by the LNG and fired-heater types, the only
                    // other types that can set `instruction`.
                    this._viewable.SendMessage(null, "EDRConvertBack");
                }
            }
        }

        /// <summary>
        /// Reads the model enum's option list and returns the `value` attribute of its second
        /// option. For example, options with values `"0"` and `"1"` give 1.
        /// </summary>
        private double GetSimpleEndPointValue(IHysysViewable viewable)
        {
            double minsimVal = -1;
            try
            {
                string agctractErr = this._viewable.GetOptListByMoniker("ExchPerf.500:Enum.305", "", ViewableReqType.ProposedValue);
                XmlDocument padOptionsList = new XmlDocument();
                padOptionsList.LoadXml(agctractErr);
                XmlNode options = padOptionsList.SelectSingleNode("OptList");
                // Parsing uses the current culture. A missing second option, a missing attribute
                // or unparsable text all end in the catch below, so the -1 starting value is never
                // returned.
                minsimVal = double.Parse(options.ChildNodes[1].Attributes["value"].Value);
            }
            catch
            {
                // Every failure, whatever its original type, is reported as
                // `InvalidOperationException`, and the original exception is not attached.
                throw new InvalidOperationException($@"Get Exchanger Modeol OPtion List failed!");
            }
            return minsimVal;
        }

        /// <summary>
        /// Rigorous units open their view and then switch it to a fixed page. Any other unit is
        /// sent `EDRRevertSimple` instead.
        /// </summary>
        public void NavigateToExchangerForm()
        {
            if (this.IsRigorous)
            {
                this._viewable.SendMessage(null, "View");
                // The page defaults to `"6"` and becomes `"5"` only when an app is present and its
                // name is exactly `"Fire"`.
                string formNo = "6";
                if (this._app != null && this._app.Name == "Fire")
                {
                    formNo = "5";
                }
                // The page is set as an input command after `View` has been sent, so the view
                // exists before its page is changed.
                this._viewable.SetValue(":PageNumber.0", formNo, ViewableReqType.InputCommand);
            }
            else
            {
                this._viewable.SendMessage(null, "EDRRevertSimple");
            }
        }

        /// <summary>
        /// Returns true when a dialog was shown or a command was sent, including when the user
        /// cancels a dialog, and false when no action applied. Containers always return false.
        /// </summary>
        public bool Convert(EDRConvertOptions convertIndex)
        {
            if (this.IsContainer) return false;

            // A value of -1 requests a revert to the simple model, which only applies when the
            // unit is currently rigorous.
            if ((int)convertIndex == -1)
            {
                if (!this.IsRigorous)
                {
                    return false;
                }
                this.RevertExchanger();
                return true;
            }
            else if (!this.IsRigorous)
            {
                // For non-rigorous units, the LNG, fired-heater and plate types ignore
                // `convertIndex` entirely and use their own handling.
                string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
                if (internalTypeName == "LngOpObject")
                {
                    this.ShowConvertMessageForLng();
                    return true;
                }
                else if (internalTypeName == "FiredHeaterOpObject"
                     || internalTypeName == "DynamicFiredHeaterOpObject")
                {
                    this.ShowConvertMessageForFiredHeater();
                    return true;
                }
                else if (internalTypeName == "HeatExOpObject")
                {
                    //if it is the dynamic model, first check the model and show the conver instruction
                    if (RetrieveHysysModel("ExchPerf.500:Enum.305")[0] == "0")
                    {
                        this.ShowConvertMessageForDynamic();
                        return true;
                    }
                }
                else if (internalTypeName == "PlateOpObject")
                {
                    // Plates always convert with the `EDRSpecify` command, whichever option was
                    // chosen.
                    EDRIntegrationUtility.DoEDRConvert(_viewable, "EDRSpecify");
                    return true;
                }
                // Heat exchangers that passed the dynamic check and air coolers reach this point.
                // Any option other than the three listed leaves the command empty, and the empty
                // command is still sent.
                string commandType = string.Empty;
                if (convertIndex == EDRConvertOptions.EdrConvertShellTube)
                {
                    commandType = "All";
                }
                else
                {
                    if (convertIndex == EDRConvertOptions.EdrConvertDesignImport)
                    {
                        commandType = "EDRDesign";
                    }
                    else if (convertIndex == EDRConvertOptions.EdrConvertSpecialImport)
                    {
                        commandType = "EDRSpecify";
                    }
                }
                EDRIntegrationUtility.DoEDRConvert(_viewable, commandType);
                return true;
            }
            // A rigorous unit with any option other than -1 is a no-op.
            return false;
        }



        /// <summary>
        /// Only informs the user. Nothing is sent to the viewable, and `Convert` still returns true
        /// afterwards.
        /// </summary>
        private void ShowConvertMessageForDynamic()
        {
            string messageInfo = "EDR Activation does not support conversion of Dynamic Rating Models.";
            string messageTitle = "RensaVex";
            MessageBox.Show(messageInfo, messageTitle, MessageBoxButton.OK);
        }

        /// <summary>
        /// Chooses between two four-line instruction sets based on a flag, then sends
        /// `EDRConvertBack` only if the user confirms the dialog.
        /// </summary>
        private void ShowConvertMessageForLng()
        {
            bool? instruction = true;
            // The flag is read as a real and cast to int, which truncates. For example, 0.7
            // becomes 0 and picks the first set, while 1.0 picks the generic set.
            if ((int)(this._viewable.GetRealValue(":Boolean.579")) == 0)
            {
                string[] messageListLng = new string[] {HysysShellRes.EdrConvert_LNG0,
                    HysysShellRes.EdrConvert_LNG1,
                    HysysShellRes.EdrConvert_LNG2,
                    HysysShellRes.EdrConvert_LNG3
                };
                EdrConvertInstructions dialog = new EdrConvertInstructions(_viewable.GetTextValue("Name"), messageListLng, HysysShellRes.EdrConvert_Convert, HysysShellRes.EdrConvert_Cancel, false);
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                instruction = dialog.ShowDialog();
                if (instruction == true)
                {
                    this._viewable.SendMessage(null, "EDRConvertBack");
                }
            }
            else
            {
                string[] messageListLng = new string[] {HysysShellRes.EDRConvert_LNGGen0,
                    HysysShellRes.EDRConvert_LNGGen1,
                    HysysShellRes.EDRConvert_LNGGen2,
                    HysysShellRes.EDRConvert_LNGGen3
                };
                EdrConvertInstructions dialog = new EdrConvertInstructions(_viewable.GetTextValue("Name"), messageListLng, HysysShellRes.EdrConvert_Convert, HysysShellRes.EdrConvert_Cancel, false);
                dialog.Owner = System.Windows.Application.Current.MainWindow;
                instruction = dialog.ShowDialog();
                if (instruction == true)
                {
                    this._viewable.SendMessage(null, "EDRConvertBack");
                }
            }
        }

        /// <summary>
        /// Shows the five-line fired-heater instructions and sends `EDRConvertBack` only when the
        /// dialog returns true.
        /// </summary>
        private void ShowConvertMessageForFiredHeater()
        {
            string[] messageListLng = new string[] {HysysShellRes.EdrConvert_FiredHeater0,
                HysysShellRes.EdrConvert_FiredHeater1,
                HysysShellRes.EdrConvert_FiredHeater2,
                HysysShellRes.EdrConvert_FiredHeater3,
                HysysShellRes.EdrConvert_FiredHeater4};
            EdrConvertInstructions dialog = new EdrConvertInstructions(_viewable.GetTextValue("Name"), messageListLng, HysysShellRes.EdrConvert_Convert, HysysShellRes.EdrConvert_Cancel, false);
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            bool? instruction = dialog.ShowDialog();
            if (instruction == true)
            {
                this._viewable.SendMessage(null, "EDRConvertBack");
            }
        }

        /// <summary>
        /// Returns the `value` attribute of every `Option` element under any `OptList` element, in
        /// document order. An option without that attribute throws `NullReferenceException`.
        /// </summary>
        private List<string> RetrieveRValue(string enumstring)
        {
            XDocument xdoc = XDocument.Parse(this._viewable.GetValue(enumstring, ViewableReqType.ProposedValue));
            IEnumerable<string> opList = from obj in xdoc.Descendants("OptList").Elements("Option") select obj.Attribute("value").Value;
            return opList.ToList();
        }

        /// <summary>
        /// Collects the text of the `enum` child of every `value` element, dropping missing and
        /// empty ones. For example,
        /// `&lt;r&gt;&lt;value&gt;&lt;enum&gt;0&lt;/enum&gt;&lt;/value&gt;&lt;/r&gt;` gives
        /// `["0"]`.
        /// </summary>
        private List<string> RetrieveHysysModel(string enumstring)
        {
            XDocument _xdoc = XDocument.Parse(this._viewable.GetValue(enumstring, ViewableReqType.ProposedValue));
            // The cast to string turns a missing `enum` child into null rather than throwing,
            // which is why the loop below filters nulls.
            IEnumerable<string> enumValues = from obj in _xdoc.Descendants("value") select (string)obj.Element("enum");
            List<string> result = new List<string>();
            foreach (var item in enumValues)
            {
                if (!string.IsNullOrEmpty(item))
                {
                    result.Add(item);
                }
            }
            // Callers index `[0]` without a count check, so a reply with no usable `enum` entries
            // throws `ArgumentOutOfRangeException` in them.
            return result;
        }
        #region EDR ActivatedExchanger (IEdrActivatedExchanger)
        /// <summary>
        /// Check if the exchanger is a container op
        /// </summary>
        public bool IsContainer
        {
            get
            {
                // Matching is exact and case-sensitive against seven type names. Any other name,
                // including null, means the unit is not a container.
                string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
                if (internalTypeName == "TemplateBaseOpObject" ||
                   internalTypeName == "TemplateOpObject" ||
                   internalTypeName == "SRUOpObject" ||
                   internalTypeName == "HysysEOTemplateOpObject" ||
                   internalTypeName == "EOTemplateOpObject" ||
                   internalTypeName == "DynamicTemplateOpObject" ||
                   internalTypeName == "ColumnOpObject")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Lists handle strings for every unit of interest inside this container, plus its nested
        /// templates. Returns null when the unit is not a container or the services cannot be
        /// resolved.
        /// </summary>
        public IList<string> Contains
        {
            get
            {
                if (!this.IsContainer)
                {
                    return null;
                }
                IHysysAppSession aspenSession;
                IHysysViewableCreator viewableSerivce;
                try
                {
                    aspenSession = this._container.Resolve<IHysysAppSession>();
                    viewableSerivce = this._container.Resolve<IHysysViewableCreator>();
                }
                catch (Exception ex)
                {
                    return null;
                }

                List<string> viewableHandleList = new List<string>();
                XmlDocument xmldocument = new XmlDocument();
                // Each type of interest is queried separately, and the reply is XML whose root
                // children each hold one numeric handle.
                foreach (string viewableType in EdrActivationAgent.objectsOfInterest)
                {
                    string heathandles = aspenSession.TemplateOpObjHandlesOfType(this._viewable.ViewableHandle(), viewableType);
                    xmldocument.LoadXml(heathandles);
                    XmlNode rootnode = xmldocument.FirstChild;
                    if (rootnode.HasChildNodes)
                    {
                        foreach (XmlNode curNode in rootnode.ChildNodes)
                        {
                            // The handle text is parsed with the invariant culture, so the user's
                            // locale does not affect it. Non-numeric text throws `FormatException`
                            // out of the getter.
                            string viewableHandle = viewableSerivce.GetViewableFromHandle(System.Convert.ToInt64(curNode.InnerXml, CultureInfo.InvariantCulture)).ViewableHandle().ToString();
                            // The same unit can be returned for more than one queried type, so
                            // duplicates are filtered here.
                            if (!viewableHandleList.Contains(viewableHandle))
                            {
                                viewableHandleList.Add(viewableHandle);
                            }
                        }
                    }
                }
                // Nested templates are appended after the units of interest, without the duplicate
                // check used in the loop above.
                string templateheathandles = aspenSession.TemplateOpObjHandlesOfType(this._viewable.ViewableHandle(), "TemplateBaseOpObject");
                xmldocument.LoadXml(templateheathandles);
                XmlNode templaterootnode = xmldocument.FirstChild;
                if (templaterootnode.HasChildNodes)
                {
                    foreach (XmlNode curNode in templaterootnode.ChildNodes)
                    {
                        IHysysViewable item = viewableSerivce.GetViewableFromHandle(System.Convert.ToInt64(curNode.InnerXml, CultureInfo.InvariantCulture));
                        viewableHandleList.Add(item.ViewableHandle().ToString());
                    }
                }

                return viewableHandleList;
            }
        }

        /// <summary>
        /// get the container name, empty if the exchanger sits on the main flowsheet
        /// </summary>
        public string ContainerName
        {
            // Returns the inner flowsheet's tagged name for a container, an empty string for a
            // unit on the main flowsheet, the owning flowsheet's tagged name otherwise, and null
            // when the service cannot be resolved.
            get
            {
                IHysysViewableCreator viewableSerivce;
                try
                {
                    viewableSerivce = this._container.Resolve<IHysysViewableCreator>();
                }
                catch (Exception ex)
                {
                    return null;
                }

                if (this.IsContainer)
                {
                    return viewableSerivce.GetViewableFromMoniker(this._viewable, "FlowSht.1").GetTextValue("TaggedNameForCase");
                }
                else
                {
                    // The main flowsheet is identified by handle, so the comparison below does not
                    // depend on names.
                    long flowsheethandle = viewableSerivce.GetRootViewable().GetAttachedObject("Document.0/FlowShtObject.1", false).ViewableHandle();
                    IHysysViewable selfcontainer = viewableSerivce.GetViewableFromMoniker(this._viewable, "FlowSht.0");
                    if (selfcontainer.ViewableHandle() == flowsheethandle)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return selfcontainer.GetTextValue("TaggedNameForCase");
                    }
                }
            }
        }

        /// <summary>
        /// `container` must be a numeric handle string. It is parsed with `long.Parse` under the
        /// current culture and throws `FormatException` otherwise.
        /// </summary>
        public string RelativeContainerName(string container)
        {
            string result = string.Empty;
            if (this.IsContainer)
                return result;
            IHysysViewableCreator viewableSerivce;
            try
            {
                viewableSerivce = this._container.Resolve<IHysysViewableCreator>();
            }
            catch (Exception ex)
            {
                return result;
            }

            var cointainerHandle = viewableSerivce.GetViewableFromHandle(long.Parse(container));
            // This compares the given container's inner flowsheet with the flowsheet that directly
            // holds this unit. A match means the unit sits at that level and gets an empty prefix.
            var exchangercontainerhandle = viewableSerivce.GetViewableFromMoniker(cointainerHandle, "FlowSht.1").ViewableHandle().ToString();
            var currentparenthandle = viewableSerivce.GetViewableFromMoniker(this._viewable, "FlowSht.0");
            var currentparenthandleString = currentparenthandle.ViewableHandle().ToString();
            if (exchangercontainerhandle == currentparenthandleString)
                return result;
            else
            {
                var containedobject = viewableSerivce.GetViewableFromMoniker(currentparenthandle, "MyOwnerObject");
                // When the unit sits deeper, the result is `"@"` plus the name of the object that
                // owns the unit's own flowsheet. For example, a unit inside a sub-template named
                // `T-100` gives `"@T-100"`.
                return "@" + containedobject.GetTextValue("Name");
            }
        }

        public string ExchangerName
        {
            get
            {
                return this._viewable.GetTextValue("TaggedNameForCase");
            }
        }

        /// <summary>
        /// Returns the display text of the currently selected model option. Unsupported types,
        /// empty replies and unmatched values give an empty string.
        /// </summary>
        public string ModelType
        {
            get
            {
                string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
                string ret = "";
                string enumstring = "";
                if (internalTypeName == "HeatExOpObject" || internalTypeName == "LngOpObject" || internalTypeName == "PlateOpObject")
                {
                    enumstring = this._viewable.GetValue("ExchPerf.500:Enum.305", ViewableReqType.ProposedValue);
                }
                else if (internalTypeName == "AirCoolerOpObject")
                {
                    enumstring = this._viewable.GetValue(":Enum.500", ViewableReqType.ProposedValue);
                }
                else if (internalTypeName == "FiredHeaterOpObject" || internalTypeName == "DynamicFiredHeaterOpObject")
                {
                    enumstring = this._viewable.GetValue(":Enum.595", ViewableReqType.ProposedValue);
                }
                if (!string.IsNullOrEmpty(enumstring))
                {
                    XmlDocument _xmldocument = new XmlDocument();
                    _xmldocument.LoadXml(enumstring);
                    XmlNode rootNode = _xmldocument.FirstChild;
                    // The root's first child holds the current value, and its third child holds
                    // the option list. For example, a current value of `"1"` with options
                    // `value="0"` text A and `value="1"` text B returns B.
                    string currentvalue = rootNode.FirstChild.InnerXml;
                    // A root with fewer than three children makes `ChildNodes[2]` null, and the
                    // foreach then throws `NullReferenceException`, which this getter does not
                    // catch.
                    foreach (XmlNode curNode in rootNode.ChildNodes[2])
                    {
                        if (curNode.Attributes["value"].Value == currentvalue)
                        {
                            ret = curNode.InnerText;
                            break;
                        }
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// The rigorous flag must equal exactly 1. A type without a flag moniker, an empty type
        /// name and any other value all count as not rigorous.
        /// </summary>
        private bool IsModelTypeRigorous()
        {
            string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
            if (string.IsNullOrEmpty(internalTypeName))
            {
                return false;
            }
            if (internalTypeName == "HeatExOpObject" || internalTypeName == "LngOpObject" || internalTypeName == "PlateOpObject")
            {
                return this._viewable.GetRealValue("ExchPerf.500:Boolean.306") == 1;
            }
            if (internalTypeName == "AirCoolerOpObject")
            {
                return this._viewable.GetRealValue(":Boolean.506") == 1;
            }
            if (internalTypeName == "FiredHeaterOpObject" || internalTypeName == "DynamicFiredHeaterOpObject")
            {
                return this._viewable.GetRealValue(":Boolean.516") == 1;
            }
            return false;
        }

        /// <summary>
        /// Maps each supported type to its localized title. Any other type gives an empty string.
        /// </summary>
        public string SimpleType
        {
            get
            {
                string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
                string ret = "";
                if (internalTypeName == "HeatExOpObject")
                {
                    ret = Resource.flyover_TitleHeat;
                }
                else if (internalTypeName == "LngOpObject")
                {
                    ret = Resource.flyover_TitleLNG;
                }
                else if (internalTypeName == "AirCoolerOpObject")
                {
                    ret = Resource.flyover_TitleAC;
                }
                else if (internalTypeName == "FiredHeaterOpObject" || internalTypeName == "DynamicFiredHeaterOpObject")
                {
                    ret = Resource.flyover_TitleFH;
                }
                else if (internalTypeName == "PlateOpObject")
                {
                    ret = Resource.flyover_Plate;
                }
                return ret;
            }
        }

        /// <summary>
        /// Rigorous units and containers get an empty list. Any other unit gets all six labels,
        /// with indexes 0 through 5.
        /// </summary>
        public IList<IEDRConvertOption> ConvertOptions
        {
            get
            {
                List<IEDRConvertOption> options = new List<IEDRConvertOption>();
                if (this.IsRigorous || this.IsContainer)
                {
                    return options;
                }
                for (int i = 0; i < this._convertOptions.Length; i++)
                {
                    string item = this._convertOptions[i];
                    options.Add(new IEDRConvertOption() { index = i, label = item });
                }
                return options;
            }
        }

        public bool CalcError
        {
            get
            {
                return this._calcError;
            }
            set
            {
                this._calcError = value;
            }
        }

        /// <summary>
        /// `&amp;&amp;` evaluates left to right and stops early. Without an app, `IsEDRDesignOK` is
        /// false, so the completion and status reads are skipped.
        /// </summary>
        public bool IsEDRActive
        {
            get
            {
                return this.IsEDRDesignOK && this.IsComplete && !this.IsStatusError;
            }
        }

        public bool IsStatusError
        {
            get
            {
                // A failed or missing read gives 0, so only an exact status value of 5 counts as
                // an error.
                return this.GetHysysRealValue(":Enum.1") == 5d;
            }
        }

        public bool IsComplete
        {
            get
            {
                return this.GetHysysBooleanValue(":Boolean.517");
            }
        }

        public bool IsEDRDesignOK
        {
            get
            {
                // Without an app the design is never reported as OK, whatever flags the viewable
                // holds.
                if (this._app == null)
                {
                    return false;
                }
                string internalTypeName = this._viewable.GetTextValue("InternalTypeName");
                if (internalTypeName == "HeatExOpObject")
                {
                    return this.GetHysysBooleanValue("ExchPerf.500/ExchangerDesign.300/HTFSplusCalculation.300:Boolean.901");
                }
                if (internalTypeName == "PlateOpObject")
                {
                    return this.GetHysysBooleanValue("ExchPerf.500/EDRPlateCalculation.300/EDRPlateEngine.300:Boolean.901");
                }
                if (internalTypeName == "LngOpObject")
                {
                    // For LNG units this value chooses the engine: 2 reads the plate-fin engine
                    // flag, 1 reads the coil-wound engine flag, and any other value gives false.
                    double geotype = this.GetHysysRealValue(":Boolean.578");
                    if (geotype == 2)
                    {
                        return this.GetHysysBooleanValue("ExchPerf.500/EDRPlateFinCalculationObject.300/EDRPlateFinEngine.300:Boolean.901");
                    }
                    if (geotype == 1)
                    {
                        return this.GetHysysBooleanValue("ExchPerf.500/EDRCoilWoundCalculationObject.300/EDRCoilWoundEngine.300:Boolean.901");
                    }
                    return false;
                }
                if (internalTypeName == "AirCoolerOpObject")
                {
                    return this.GetHysysBooleanValue("AirCoolerDesign.300/ACOLPlusCalculation.300:Boolean.901");
                }
                if (internalTypeName == "FiredHeaterOpObject" || internalTypeName == "DynamicFiredHeaterOpObject")
                {
                    return this.GetHysysBooleanValue("FiredHeaterCalculation.500/HTFSplusCalculation.300:Boolean.901");
                }
                return this.IsModelTypeRigorous();
            }
        }

        public bool IsRigorous
        {
            get
            {
                if (this._app == null)
                {
                    return false;
                }
                else
                {
                    // A heat exchanger whose first model enum value is `"0"` is never rigorous,
                    // whatever its flag says. This is the same check that `Convert` and `EDRApp`
                    // make.
                    if (this._viewable.GetTextValue("InternalTypeName") == "HeatExOpObject" && RetrieveHysysModel("ExchPerf.500:Enum.305")[0] == "0")
                    {
                        return false;
                    }
                    else
                    {
                        return this.IsModelTypeRigorous();
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the reply's first child parses to exactly 1. An empty reply,
        /// malformed XML, unparsable text and -32767 all give false.
        /// </summary>
        private bool GetHysysBooleanValue(string moniker)
        {
            XmlDocument xmldocument = new XmlDocument();
            string tempValue = _viewable.GetValue(moniker);
            if (!string.IsNullOrEmpty(tempValue))
            {
                try
                {
                    xmldocument.LoadXml(tempValue);
                    double dvalue;
                    if (double.TryParse(xmldocument.FirstChild.FirstChild.InnerText, out dvalue)
                            && dvalue != -32767d)
                    {
                        return dvalue == 1d;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 for every failure case, so a genuine 0 cannot be told apart from a read that
        /// failed.
        /// </summary>
        private double GetHysysRealValue(string moniker)
        {
            XmlDocument xmldocument = new XmlDocument();
            string tempValue = _viewable.GetValue(moniker);
            if (!string.IsNullOrEmpty(tempValue))
            {
                try
                {
                    xmldocument.LoadXml(tempValue);
                    double dvalue;
                    if (double.TryParse(xmldocument.FirstChild.FirstChild.InnerText, out dvalue)
                            && dvalue != -32767d)
                    {
                        return dvalue;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHelper.Log(ex, this._container, SystemEnvironment.ApplicationName, "ExchangerInfo.ctor", false);
                }
            }
            return 0d;
        }

        /// <summary>
        /// This getter has a side effect. When it sees a heat exchanger with model `"0"`, it sets
        /// `_app` to null for good, after which `IsRigorous` and `IsEDRDesignOK` return false even
        /// if the model changes back.
        /// </summary>
        public IATVApp EDRApp
        {
            get
            {
                if (this._app != null && (this._viewable.GetTextValue("InternalTypeName") == "HeatExOpObject" && RetrieveHysysModel("ExchPerf.500:Enum.305")[0] == "0"))
                {
                    this._app = null;
                    return this._app;
                }
                return this._app;
            }
        }

        public IDictionary<string, IEDRBaseLineValue> BaseLineValues
        {
            get
            {
                // Returns the field itself, so changes made by a caller change what this object
                // reports.
                return this._baseLineValues;
            }
        }

        public IDictionary<string, IEDRBaseLineValue> SimulatorValues
        {
            get
            {
                // Returns the field itself, shared with callers in the same way as
                // `BaseLineValues`.
                return this._simValues;
            }
        }

        #region Units Conversion
        /// <summary>
        /// convert between hysys unit and icon unit
        /// </summary>
        /// <param name="sourceVar"></param>
        /// <param name="convertedVar"></param>
        public void ConvertUnit(EDRActivateVariable sourceVar, out EDRActivateVariable convertedVar)
        {
            // The result stays null unless the quantity type and source unit are both known and
            // the configuration object is available.
            convertedVar = null;
            if (sourceVar != null)
            {
                //ut_UnitConverter not work, because it can not find some units, such as "bar_a"
                try
                {
                    IHysysViewable configViewable;
                    Dictionary<EDRActivateQuantityType, HYSYSUnit> currentunits = this.GetCurrentUnitDic(out configViewable);
                    // Both the current-unit dictionary and `EDRSIToRensaVexMap` must hold a
                    // matching key. Otherwise the method returns with a null result instead of
                    // throwing.
                    if (currentunits != null && configViewable != null
                        && currentunits.ContainsKey(sourceVar.QuantityType)
                        && EDRActivateUnitConverter.EDRSIToRensaVexMap.ContainsKey(sourceVar.Unit))
                    {
                        // The source unit is translated through `EDRSIToRensaVexMap`, and the
                        // target is whatever unit the configuration currently displays for this
                        // quantity.
                        string sourceUnit = EDRActivateUnitConverter.EDRSIToRensaVexMap[sourceVar.Unit];
                        string targeUnit = currentunits[sourceVar.QuantityType].Unit;
                        double targetValue = configViewable.ConvertUnit(UCTMaP[sourceVar.QuantityType], sourceVar.Value,
                                                                        targeUnit, sourceUnit);
                        convertedVar = new EDRActivateVariable(sourceVar.QuantityType);
                        convertedVar.Value = targetValue;
                        convertedVar.Unit = targeUnit;
                        // The formatted string uses the current unit's format after
                        // `ConvertFormat` rewrites it. For example, a format such as `%8.3f`
                        // becomes `f3`.
                        convertedVar.FormatedStringValue = targetValue.ToString(ConvertFormat(currentunits[sourceVar.QuantityType].Format));
                    }
                }
                catch (KeyNotFoundException ex)
                {
                }
            }
        }

        /// <summary>
        /// Builds area and heat-flow entries from the configuration object and returns that object
        /// through the out parameter. Returns null with no object when there is no container, and
        /// exceptions from `Resolve` propagate.
        /// </summary>
        private Dictionary<EDRActivateQuantityType, HYSYSUnit> GetCurrentUnitDic(out IHysysViewable configViewable)
        {
            configViewable = null;
            if (this._container == null)
            {
                return null;
            }
            IHysysViewableCreator viewablecreator = this._container.Resolve<IHysysViewableCreator>();
            IHysysViewable rootViewable = viewablecreator.GetRootViewable();
            configViewable = rootViewable.GetAttachedObject("ConfigMgr.100", false);
            Dictionary<EDRActivateQuantityType, HYSYSUnit> currentUnits = new Dictionary<EDRActivateQuantityType, HYSYSUnit>();
            // A moniker with no unit data gives empty name and format strings, and those still go
            // into the dictionary.
            var ret = GetUnitsNameAndFormat(":Area", configViewable);
            currentUnits.Add(EDRActivateQuantityType.Area, new HYSYSUnit { Unit = ret.Item1, Format = ret.Item2 });
            ret = GetUnitsNameAndFormat(":HeatFlow", configViewable);
            currentUnits.Add(EDRActivateQuantityType.HeatFlux, new HYSYSUnit { Unit = ret.Item1, Format = ret.Item2 });
            return currentUnits;
        }

        /// <summary>
        /// Only elements without attributes are considered. For example,
        /// `&lt;Name&gt;kW&lt;/Name&gt;&lt;Format&gt;%.2f&lt;/Format&gt;` gives `("kW", "%.2f")`.
        /// </summary>
        private Tuple<string, string> GetUnitsNameAndFormat(string moniker, IHysysViewable configViewable)
        {
            string xmlString = configViewable.GetCurrentUnitByMonikerType(moniker);
            if (!string.IsNullOrEmpty(xmlString))
            {
                XDocument doc = XDocument.Parse(xmlString);
                int i = 0;
                string name = string.Empty;
                string format = string.Empty;
                foreach (XElement unit in from p in doc.Root.Elements() where !p.HasAttributes select p)
                {
                    if (unit.Name.LocalName == "Name")
                    {
                        name = unit.Value;
                        i++;
                    }
                    if (unit.Name.LocalName == "Format")
                    {
                        format = unit.Value;
                        i++;
                    }

                    // The counter goes up once for Name and once for Format, and this check runs
                    // after every element. The pair is returned as soon as the count is even and
                    // not zero, so the element order in the XML decides which values come back.
                    if (i > 0 && i % 2 == 0)
                    {
                        return new Tuple<string, string>(name, format);
                    }
                }
            }
            // An empty reply, or one that never supplies both a name and a format, ends here with
            // two empty strings.
            return new Tuple<string, string>("", "");
        }

        /// <summary>
        /// Rewrites a format of the shape prefix, dot, digits, letter into a .NET numeric format
        /// string of the letter followed by the digits. A format with no dot after its first
        /// character gives an empty result.
        /// </summary>
        private string ConvertFormat(string hysysFormat)
        {
            string aspenFormat = "";
            // `hysysFormat` must be non-empty. Otherwise this index is -1 and
            // `IndexOutOfRangeException` escapes `ConvertUnit`, which only catches
            // `KeyNotFoundException`.
            char formatChar = hysysFormat[hysysFormat.Length - 1];
            int indexOfDot = hysysFormat.IndexOf('.');
            if (indexOfDot > 0)
            {
                // The digits between the dot and the final letter are kept. In `%8.3f` the dot is
                // at index 2, so `Substring(3, 1)` gives `"3"`.
                string formatNum = hysysFormat.Substring(indexOfDot + 1, hysysFormat.Length - indexOfDot - 2);
                if (formatChar == 'e')
                {
                    int ennum = -1;
                    if (int.TryParse(formatNum, out ennum) && ennum > -1)
                    {
                        // For exponent formats the digit count is reduced by one. In `%10.4e`,
                        // `"4"` becomes `"3"` and the result is `e3`.
                        formatNum = (ennum - 1).ToString();
                    }
                }
                aspenFormat = formatChar + formatNum;
            }
            return aspenFormat;
        }

        /// <summary>
        /// Heat exchangers and air coolers set the latch to true. Because it is never cleared, a
        /// true result persists even if later reads see another type.
        /// </summary>
        public bool CanSizeed
        {
            get
            {
                if (_viewable != null)
                {
                    string internalTypeName = _viewable.GetTextValue("InternalTypeName");
                    if (internalTypeName == "HeatExOpObject" ||
                        internalTypeName == "AirCoolerOpObject")
                    {
                        _CanSized = true;
                    }
                }
                return _CanSized;
            }
        }
        #endregion
        #endregion
    }
}
