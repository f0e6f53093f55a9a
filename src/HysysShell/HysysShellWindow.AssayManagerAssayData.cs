/*
 * Handles assay data requests that arrive as XML message nodes, and assay-manager change events,
 * passing values between the object-link helper, the current assay case and RefsysAssayMgr. Setter
 * handlers parse the cut bounds and other attributes with the en-US culture and put
 * HysysAppConstants.FEMPTY in place of unparsable numbers. They call the helper only when the
 * final value parses. Getter handlers act only on a non-zero numeric Handle attribute, compute a
 * value or list, and store it back under that handle as real data or as "!"-joined text.
 * AFAMPublishAssayChanged dispatches on the change type: it gathers characterization data in
 * parallel under a lock, sends it one assay at a time, and follows the sends with queued
 * NotifyEngineInputChangeByExtModule calls on the dispatcher. The remaining members resolve
 * viewables by handle, translate help ids and forward FCC readiness requests.
 */
using BelneLia.AspenFeedstockAssayManager.HysysHostWrapper;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;

namespace HysysShell
{
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Parses a distillation-cut write request from the message attributes and forwards it to
        /// the object-link helper. CutIBP, CutFBP, Yield, CurveType and DistTemp must exist on the
        /// node: for a missing attribute the indexer returns null, and .InnerXml then throws. Only
        /// Basis may be absent. Numbers are parsed with the en-US culture and NumberStyles.Number,
        /// so "1,200.5" reads as 1200.5 on any machine locale. Text that fails to parse leaves the
        /// field at HysysAppConstants.FEMPTY.
        /// </summary>
        private void AfamSetAssayDistillationCutPropertyValue(XmlNode MsgRoot, Guid assayGuid)
        {
            double dCutIBP = HysysAppConstants.FEMPTY;
            double parsedCutIBP;
            if (double.TryParse(MsgRoot.Attributes["CutIBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutIBP))
            {
                dCutIBP = parsedCutIBP;
            }

            double dCutFBP = HysysAppConstants.FEMPTY;
            double parsedCutFBP;
            if (double.TryParse(MsgRoot.Attributes["CutFBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutFBP))
            {
                dCutFBP = parsedCutFBP;
            }

            // Yield follows the same rule: an empty or unparsable value is still sent, as FEMPTY,
            // and does not stop the call.
            double dYield = HysysAppConstants.FEMPTY;
            double parsedYield;
            if (double.TryParse(MsgRoot.Attributes["Yield"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedYield))
            {
                dYield = parsedYield;
            }

            // Basis is the one optional attribute here. When it is missing or is not an integer,
            // the call goes out with basis 0.
            int iBasis = 0;
            XmlAttribute basisAttribute = MsgRoot.Attributes["Basis"];
            int result;
            if (basisAttribute != null && int.TryParse(basisAttribute.InnerXml, out result))
            {
                iBasis = result;
            }

            int iCurveType = 0;
            int result2;
            // CurveType uses int.TryParse without a culture, so it is read with the current thread
            // culture. A decimal such as "1.0" fails and leaves 0.
            if (int.TryParse(MsgRoot.Attributes["CurveType"].InnerXml, out result2))
            {
                iCurveType = result2;
            }

            double dValue = HysysAppConstants.FEMPTY;
            double parsedDistTemp;
            // DistTemp gates the whole write. The helper is called only when it parses, so a blank
            // or malformed temperature makes this request a no-op even if every other attribute
            // was valid.
            if (double.TryParse(MsgRoot.Attributes["DistTemp"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedDistTemp))
            {
                dValue = parsedDistTemp;
                myAFAMObjLinkHelper.SetAssayDistillationCutPropertyValue(assayGuid, dCutIBP, dCutFBP, dYield, iBasis, iCurveType, dValue);
            }
        }

        /// <summary>
        /// Follows the parsing pattern of the distillation setter, but the cut is identified by a
        /// component name instead of yield and curve type. CompName and PropValue must be present.
        /// CompName is passed as the raw attribute text, with no trimming or checking.
        /// </summary>
        private void AfamSetAssayPureComponentCutPropertyValue(XmlNode MsgRoot, Guid assayGuid)
        {
            double dCutIBP = HysysAppConstants.FEMPTY;
            double parsedCutIBP;
            if (double.TryParse(MsgRoot.Attributes["CutIBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutIBP))
            {
                dCutIBP = parsedCutIBP;
            }

            double dCutFBP = HysysAppConstants.FEMPTY;
            double parsedCutFBP;
            if (double.TryParse(MsgRoot.Attributes["CutFBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutFBP))
            {
                dCutFBP = parsedCutFBP;
            }

            string strCompName = MsgRoot.Attributes["CompName"].InnerXml;
            int iBasis = 0;
            XmlAttribute basisAttribute = MsgRoot.Attributes["Basis"];
            int result;
            if (basisAttribute != null && int.TryParse(basisAttribute.InnerXml, out result))
            {
                iBasis = result;
            }

            double dValue = HysysAppConstants.FEMPTY;
            double parsedPropValue;
            // As above, the helper is reached only when PropValue parses; otherwise nothing is
            // written for this cut.
            if (double.TryParse(MsgRoot.Attributes["PropValue"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedPropValue))
            {
                dValue = parsedPropValue;
                myAFAMObjLinkHelper.SetAssayPureComponentCutPropertyValue(assayGuid, dCutIBP, dCutFBP, strCompName, iBasis, dValue);
            }
        }

        /// <summary>
        /// Writes a user-input property for a cut identified by its IBP/FBP bounds and a property
        /// name. PropName and PropValue are required attributes. The parameter value and its unit
        /// are optional and default to FEMPTY and an empty string, so a property with no ParamValue
        /// attribute is sent with those defaults.
        /// </summary>
        private void AfamSetAssayInputCutPropertyValue(XmlNode MsgRoot, Guid assayGuid)
        {
            double dCutIBP = HysysAppConstants.FEMPTY;
            double parsedCutIBP;
            if (double.TryParse(MsgRoot.Attributes["CutIBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutIBP))
            {
                dCutIBP = parsedCutIBP;
            }

            double dCutFBP = HysysAppConstants.FEMPTY;
            double parsedCutFBP;
            if (double.TryParse(MsgRoot.Attributes["CutFBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutFBP))
            {
                dCutFBP = parsedCutFBP;
            }

            string strPropName = MsgRoot.Attributes["PropName"].InnerXml;
            double dParamValue = HysysAppConstants.FEMPTY;
            XmlAttribute xmlAttribute = MsgRoot.Attributes["ParamValue"];
            double result;
            if (xmlAttribute != null && double.TryParse(xmlAttribute.InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out result))
            {
                dParamValue = result;
            }

            // The variable named empty holds the ParamUnit text when that attribute exists, so it
            // is not always empty.
            string empty = string.Empty;
            XmlAttribute xmlAttribute2 = MsgRoot.Attributes["ParamUnit"];
            if (xmlAttribute2 != null)
            {
                empty = xmlAttribute2.InnerXml;
            }

            double dValue = HysysAppConstants.FEMPTY;
            double parsedPropValue;
            // The helper call sits inside this branch, so an unparsable PropValue drops the whole
            // request.
            if (double.TryParse(MsgRoot.Attributes["PropValue"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedPropValue))
            {
                dValue = parsedPropValue;
                myAFAMObjLinkHelper.SetAssayInputCutPropertyValue(assayGuid, dCutIBP, dCutFBP, strPropName, dParamValue, empty, dValue);
            }
        }

        /// <summary>
        /// Reads one distillation-cut value and stores it against the caller-supplied Handle
        /// through AFAMSetAssayTempRealData. Nothing happens unless Handle parses as a non-zero
        /// long. For example, Handle="0" or Handle="abc" returns without touching the assay
        /// manager.
        /// </summary>
        private void AfamGetAssayDistillationCutPropertyValue(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                // IsInput is true only for the exact text "True"; "true" or "1" select the
                // non-input side. Every getter below uses the same comparison.
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                double dCutIBP = HysysAppConstants.FEMPTY;
                double parsedCutIBP;
                if (double.TryParse(MsgRoot.Attributes["CutIBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutIBP))
                {
                    dCutIBP = parsedCutIBP;
                }

                double dCutFBP = HysysAppConstants.FEMPTY;
                double parsedCutFBP;
                if (double.TryParse(MsgRoot.Attributes["CutFBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutFBP))
                {
                    dCutFBP = parsedCutFBP;
                }

                double dYield = HysysAppConstants.FEMPTY;
                double parsedYield;
                if (double.TryParse(MsgRoot.Attributes["Yield"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedYield))
                {
                    dYield = parsedYield;
                }

                int iCurveType = 0;
                int result2;
                if (int.TryParse(MsgRoot.Attributes["CurveType"].InnerXml, out result2))
                {
                    iCurveType = result2;
                }

                int iBasis = 0;
                XmlAttribute basisAttribute = MsgRoot.Attributes["Basis"];
                int result3;
                if (basisAttribute != null && int.TryParse(basisAttribute.InnerXml, out result3))
                {
                    iBasis = result3;
                }

                // The helper's getter takes curve type before basis, the reverse of the order in
                // the matching setter, so the argument positions must stay as written.
                double assayDistillationCutPropertyValue = myAFAMObjLinkHelper.GetAssayDistillationCutPropertyValue(assayGuid, isInput, dCutIBP, dCutFBP, dYield, iCurveType, iBasis);
                // A NaN result is mapped to FEMPTY, so the value stored under the handle is never
                // NaN. Any other value, zero included, passes through unchanged.
                if (double.IsNaN(assayDistillationCutPropertyValue))
                {
                    assayDistillationCutPropertyValue = HysysAppConstants.FEMPTY;
                }

                // The key is the long parsed from the Handle attribute, which ties the result to
                // the slot the requester reads from.
                RefsysAssayMgr.AFAMSetAssayTempRealData(result, assayDistillationCutPropertyValue);
            }
        }

        /// <summary>
        /// Reads one pure-component cut value, with the same handle, IsInput and bound parsing as
        /// the distillation getter; CompName identifies the component. The result is stored as real
        /// data under the handle after any NaN is replaced by FEMPTY.
        /// </summary>
        private void AfamGetAssayPureComponentCutPropertyValue(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                double dCutIBP = HysysAppConstants.FEMPTY;
                double parsedCutIBP;
                if (double.TryParse(MsgRoot.Attributes["CutIBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutIBP))
                {
                    dCutIBP = parsedCutIBP;
                }

                double dCutFBP = HysysAppConstants.FEMPTY;
                double parsedCutFBP;
                if (double.TryParse(MsgRoot.Attributes["CutFBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutFBP))
                {
                    dCutFBP = parsedCutFBP;
                }

                string strCompName = MsgRoot.Attributes["CompName"].InnerXml;
                int iBasis = 0;
                XmlAttribute basisAttribute = MsgRoot.Attributes["Basis"];
                int result2;
                if (basisAttribute != null && int.TryParse(basisAttribute.InnerXml, out result2))
                {
                    iBasis = result2;
                }

                double cutValue = myAFAMObjLinkHelper.GetAssayPureComponentCutPropertyValue(assayGuid, isInput, dCutIBP, dCutFBP, strCompName, iBasis);
                if (double.IsNaN(cutValue))
                {
                    cutValue = HysysAppConstants.FEMPTY;
                }

                RefsysAssayMgr.AFAMSetAssayTempRealData(result, cutValue);
            }
        }

        /// <summary>
        /// Reads one input or result property value for a cut. ParamValue, ParamUnit and Method are
        /// optional and default to FEMPTY, an empty string and an empty string. The helper's last
        /// argument is always an empty string.
        /// </summary>
        private void AfamGetAssayInputOrResultCutPropertyValue(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                double dCutIBP = HysysAppConstants.FEMPTY;
                double parsedCutIBP;
                if (double.TryParse(MsgRoot.Attributes["CutIBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutIBP))
                {
                    dCutIBP = parsedCutIBP;
                }

                double dCutFBP = HysysAppConstants.FEMPTY;
                double parsedCutFBP;
                if (double.TryParse(MsgRoot.Attributes["CutFBP"].InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out parsedCutFBP))
                {
                    dCutFBP = parsedCutFBP;
                }

                string strPropName = MsgRoot.Attributes["PropName"].InnerXml;
                double dValue = HysysAppConstants.FEMPTY;
                XmlAttribute xmlAttribute = MsgRoot.Attributes["ParamValue"];
                double result2;
                if (xmlAttribute != null && double.TryParse(xmlAttribute.InnerXml, NumberStyles.Number, CultureInfo.CreateSpecificCulture("en-US"), out result2))
                {
                    dValue = result2;
                }

                string empty = string.Empty;
                XmlAttribute xmlAttribute2 = MsgRoot.Attributes["ParamUnit"];
                if (xmlAttribute2 != null)
                {
                    empty = xmlAttribute2.InnerXml;
                }

                string empty2 = string.Empty;
                XmlAttribute xmlAttribute3 = MsgRoot.Attributes["Method"];
                if (xmlAttribute3 != null)
                {
                    empty2 = xmlAttribute3.InnerXml;
                }

                // On NaN the stored value becomes FEMPTY, as in the other real-valued getters.
                double cutValue = myAFAMObjLinkHelper.GetAssayInputOrResultCutPropertyValue(assayGuid, isInput, dCutIBP, dCutFBP, strPropName, dValue, empty, empty2, string.Empty);
                if (double.IsNaN(cutValue))
                {
                    cutValue = HysysAppConstants.FEMPTY;
                }

                RefsysAssayMgr.AFAMSetAssayTempRealData(result, cutValue);
            }
        }

        /// <summary>
        /// Stores the distillation table's property instances under the handle as one "!"-separated
        /// text; for instances ["A","B","C"] the stored text is "A!B!C". A null or empty list
        /// returns early, so no text is written and the handle keeps whatever it held before.
        /// </summary>
        private void AfamGetAssayDistillationTablePropertyInstances(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                List<string> assayDistillationTablePropertyInstances = myAFAMObjLinkHelper.GetAssayDistillationTablePropertyInstances(assayGuid, isInput);
                if (assayDistillationTablePropertyInstances == null || assayDistillationTablePropertyInstances.Count == 0)
                {
                    return;
                }

                string value = string.Join("!", assayDistillationTablePropertyInstances.ToArray());
                RefsysAssayMgr.AFAMSetAssayTempTextData(result, value);
            }
        }

        /// <summary>
        /// Works like the distillation version for the pure-component table; an empty list returns
        /// without writing any text.
        /// </summary>
        private void AfamGetAssayPureComponentTablePropertyInstances(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                List<string> assayPureComponentTablePropertyInstances = myAFAMObjLinkHelper.GetAssayPureComponentTablePropertyInstances(assayGuid, isInput);
                if (assayPureComponentTablePropertyInstances.Count == 0)
                {
                    return;
                }

                string value = string.Join("!", assayPureComponentTablePropertyInstances.ToArray());
                RefsysAssayMgr.AFAMSetAssayTempTextData(result, value);
            }
        }

        private void AfamGetAssayInputOrResultTablePropertyInstances(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                // The guid must identify an assay in the current case, because the looked-up assay
                // is dereferenced directly below.
                IAfamCase currentCase = this.Container.Resolve<IAfamDocument>().GetCurrentCase();
                IAfamAssay iAfamAssayByUUID = GetIAfamAssayByUUID(currentCase, assayGuid);
                List<string> list = new List<string>();
                IAfamPropertiesForCutsTable afamPropertiesForCutsTable = null;
                if (isInput)
                {
                    afamPropertiesForCutsTable = iAfamAssayByUUID.MergedRawData;
                }
                else
                {
                    afamPropertiesForCutsTable = iAfamAssayByUUID.Characterization;
                }

                foreach (IAfamPropertyInstance propertyInstance in afamPropertiesForCutsTable.Properties.PropertyInstances)
                {
                    string text = "";
                    text += propertyInstance.Property.Name;
                    if (propertyInstance.UnitValue != null)
                    {
                        text = text + "(" + propertyInstance.UnitValue.Name + ")";
                    }

                    text += "@";
                    // The parameter segment is filled only when a parameter exists and its VType
                    // is not AfamValNoData. With no parameter unit, the SI value is appended; with
                    // one, the value in current units, a space and the unit name follow. For
                    // example, Density in kg/m3 at a parameter of 15 in unit C, with no method,
                    // gives "Density(kg/m3)@15 C@".
                    if (propertyInstance.Parameter != null && propertyInstance.Parameter.VType != AfamValueType.AfamValNoData)
                    {
                        if (propertyInstance.ParameterUnitValue == null)
                        {
                            text += propertyInstance.Parameter.ValueSI;
                        }
                        else
                        {
                            text += propertyInstance.Parameter.ValueInCurrentUnits;
                            text += " ";
                            text += propertyInstance.ParameterUnitValue.Name;
                        }
                    }

                    text += "@";
                    // The method is appended by string concatenation, so it contributes its
                    // ToString() text.
                    if (propertyInstance.Method != null)
                    {
                        text += propertyInstance.Method;
                    }

                    list.Add(text);
                }

                // An empty table stores nothing, as with the helper-based getters.
                if (list.Count == 0)
                {
                    return;
                }

                // Entries are joined with "!" in the order the table lists its property instances.
                string value = string.Join("!", list.ToArray());
                RefsysAssayMgr.AFAMSetAssayTempTextData(result, value);
            }
        }

        /// <summary>
        /// Stores the distillation table's cut list under the handle as "!"-joined text; an empty
        /// list writes nothing.
        /// </summary>
        private void AfamGetAssayDistillationTableCuts(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                List<string> assayDistillationTableCuts = myAFAMObjLinkHelper.GetAssayDistillationTableCuts(assayGuid, isInput);
                if (assayDistillationTableCuts.Count == 0)
                {
                    return;
                }

                string value = string.Join("!", assayDistillationTableCuts.ToArray());
                RefsysAssayMgr.AFAMSetAssayTempTextData(result, value);
            }
        }

        /// <summary>
        /// Stores the pure-component table's cut list the same way; a null or empty list writes
        /// nothing.
        /// </summary>
        private void AfamGetAssayPureComponentTableCuts(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                List<string> assayPureComponentTableCuts = myAFAMObjLinkHelper.GetAssayPureComponentTableCuts(assayGuid, isInput);
                if (assayPureComponentTableCuts == null || assayPureComponentTableCuts.Count == 0)
                {
                    return;
                }

                string value = string.Join("!", assayPureComponentTableCuts.ToArray());
                RefsysAssayMgr.AFAMSetAssayTempTextData(result, value);
            }
        }

        /// <summary>
        /// Stores the input or result table's cut list the same way; a null or empty list returns
        /// without writing.
        /// </summary>
        private void AfamGetAssayInputOrResultTableCuts(XmlNode MsgRoot, Guid assayGuid)
        {
            string innerXml = MsgRoot.Attributes["Handle"].InnerXml;
            long result;
            if (long.TryParse(innerXml, out result) && result != 0L)
            {
                bool isInput = MsgRoot.Attributes["IsInput"].InnerXml == "True";
                List<string> assayInputOrResultTableCuts = myAFAMObjLinkHelper.GetAssayInputOrResultTableCuts(assayGuid, isInput);
                if (assayInputOrResultTableCuts == null || assayInputOrResultTableCuts.Count == 0)
                {
                    return;
                }

                string value = string.Join("!", assayInputOrResultTableCuts.ToArray());
                RefsysAssayMgr.AFAMSetAssayTempTextData(result, value);
            }
        }

        /// <summary>
        /// Looks up a user property by the Name attribute and opens it for editing through the
        /// fluid-package helper. The edit call receives whatever Find returns, including null when
        /// no property matches. The add-property event is published only for a found property,
        /// keyed by its uuid.
        /// </summary>
        private void AfamEditUserProperty(XmlNode MsgRoot)
        {
            string innerXml = MsgRoot.Attributes["Name"].InnerXml;
            IAfamPropertyList iAfamPropertyList = this.Container.Resolve<IAfamPropertyList>();
            IAfamProperty afamProperty = iAfamPropertyList.Find(innerXml);
            myAFAMFpHelper.EditUserProperty(afamProperty);
            if (afamProperty != null)
            {
                myAFAMFpHelper.PublishEventForAddingProperty(afamProperty.uuid);
            }
        }

        /// <summary>
        /// Converts a textual handle to a viewable. Unparsable text and "0" both yield null, so a
        /// bad handle gives the caller null, not an exception.
        /// </summary>
        private IHysysViewable GetHysysViewableFromHandle(string strViewableHandle)
        {
            long result;
            if (long.TryParse(strViewableHandle, out result) && result != 0L)
            {
                return GetHysysViewableFromHandle(result);
            }

            return null;
        }

        /// <summary>
        /// A zero handle yields null without resolving anything. Otherwise the viewable creator is
        /// resolved from the Unity container on each call, asked for the viewable behind the
        /// handle, and its result is returned as is.
        /// </summary>
        private IHysysViewable GetHysysViewableFromHandle(long iViewableHandle)
        {
            IHysysViewable result = null;
            if (iViewableHandle != 0L)
            {
                IHysysViewableCreator iHysysViewableCreator = base.UnityContainer.Resolve<IHysysViewableCreator>();
                result = iHysysViewableCreator.GetViewableFromHandle(iViewableHandle);
            }

            return result;
        }

        /// <summary>
        /// Queues, rather than runs, a notice to the simulation session that engine input changed.
        /// BeginInvoke returns at once, and at the default Background priority the work runs after
        /// higher-priority dispatcher work. A loop that calls this for five assays therefore queues
        /// five separate message-and-erase pairs. The two session calls always run together, in
        /// this order, inside one dispatcher item.
        /// </summary>
        public void NotifyEngineInputChangeByExtModule(DispatcherPriority TaskPriority = DispatcherPriority.Background)
        {
            Dispatcher.BeginInvoke(new Action(delegate
            {
                IAppSsn.SendMsgToSession("Document.0:DummyMessage");
                IAppSsn.WPFEraseLoggedScriptCommand();
            }), TaskPriority);
        }

        /// <summary>
        /// Reacts to an assay-manager change event by pushing the affected assays into the assay
        /// manager and queuing engine notifications. The wait cursor set here is restored in the
        /// finally block on every path, including the early returns. Work happens only when the
        /// application is a HysysApplication whose active document has an assay case with the uuid
        /// args.CaseId; events for any other case are ignored. An exception in any branch ends
        /// handling, and assays not yet reached are left unsent.
        /// </summary>
        public void AFAMPublishAssayChanged(AFAMAssayChangeEventArgs args)
        {
            Cursor overrideCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (!(base.Application is HysysApplication))
                {
                    return;
                }

                HysysApplication hysysApplication = (HysysApplication)base.Application;
                HysysDocument hysysDocument = hysysApplication.ActiveDocument as HysysDocument;
                if (hysysDocument == null || hysysDocument.IMyAFAMCase == null || !(hysysDocument.IMyAFAMCase.uuid == args.CaseId))
                {
                    return;
                }

                // Every branch uses this case to map each guid in args.AssaysID to its assay. A
                // guid not found in the case yields null and is skipped wherever that is checked.
                IAfamCase AFAMCase = this.Container.Resolve<IAfamDocument>().GetCurrentCase();
                // The parallel loops below are capped at one worker per logical processor, so with
                // 8 processors at most 8 characterization reads run at once.
                ParallelOptions po = new ParallelOptions
                {
                    MaxDegreeOfParallelism = Environment.ProcessorCount
                };
                switch (args.ChangedType)
                {
                    // Characterization data is fetched in parallel for assays whose status is
                    // characterized, then sent to the assay manager one assay at a time on the
                    // calling thread. Dictionary is not thread-safe, so every insert from the
                    // parallel body takes the lock. The later loop runs after Parallel.ForEach has
                    // returned and needs no lock. Send order follows the dictionary's enumeration,
                    // not the order of args.AssaysID.
                    case AFAMAssayChangedType.SaveCharacterization:
                        {
                            Dictionary<IAfamAssay, string> dictionary = new Dictionary<IAfamAssay, string>();
                            System.Threading.Tasks.Parallel.ForEach(args.AssaysID, po, delegate (Guid assayGuid)
                            {
                                IAfamAssay iAfamAssayByUUID = GetIAfamAssayByUUID(AFAMCase, assayGuid);
                                if (iAfamAssayByUUID != null && iAfamAssayByUUID.Description.Status == AfamAssayStatus.afamAssayCharacterized)
                                {
                                    string characterizeData = AFAMFpHelper.GetCharacterizeData(assayGuid);
                                    if (!string.IsNullOrEmpty(characterizeData))
                                    {
                                        lock (dictionary)
                                        {
                                            dictionary.Add(iAfamAssayByUUID, characterizeData);
                                        }
                                    }
                                }
                            });
                            if (dictionary.Count > 0)
                            {
                                foreach (IAfamAssay key in dictionary.Keys)
                                {
                                    // Assays outside the RefSYS simulation environment are
                                    // addressed by name. Those inside it are addressed by uuid
                                    // text and go to the in-stream call.
                                    if (!key.IsRefSYSSimEnv)
                                    {
                                        RefsysAssayMgr.AFAMSetAssayProperties(key.Name, dictionary[key]);
                                    }
                                    else
                                    {
                                        string assayUUID = key.uuid.ToString();
                                        RefsysAssayMgr.AFAMSetAssayPropertiesInStream(assayUUID, dictionary[key]);
                                    }

                                    NotifyEngineInputChangeByExtModule();
                                }
                            }

                            break;
                        }

                    // Renames only assays that exist in the case and are outside the RefSYS
                    // environment, each identified by its current name and uuid text. One
                    // notification is queued per renamed assay.
                    case AFAMAssayChangedType.RenameCase:
                        foreach (Guid assayGuid in args.AssaysID)
                        {
                            IAfamAssay iAfamAssayByUUID2 = GetIAfamAssayByUUID(AFAMCase, assayGuid);
                            if (iAfamAssayByUUID2 != null && !iAfamAssayByUUID2.IsRefSYSSimEnv)
                            {
                                string assayUUID2 = assayGuid.ToString();
                                RefsysAssayMgr.AFAMRenameAssay(iAfamAssayByUUID2.Name, assayUUID2);
                                NotifyEngineInputChangeByExtModule();
                            }
                        }

                        break;
                    // For each found assay, the input change is flagged first and a notification
                    // is queued. Then, if the assay is characterized and has non-empty
                    // characterization data, its properties are resent. The notification is only
                    // queued, so it runs on the dispatcher after this loop, not between these
                    // calls. IsRefSYSSimEnv chooses the in-stream calls keyed by uuid; otherwise
                    // the name-keyed calls are used.
                    case AFAMAssayChangedType.SaveInput:
                        {
                            foreach (Guid assayGuid in args.AssaysID)
                            {
                                IAfamAssay iAfamAssayByUUID3 = GetIAfamAssayByUUID(AFAMCase, assayGuid);
                                if (iAfamAssayByUUID3 == null)
                                {
                                    continue;
                                }

                                string assayUUID = assayGuid.ToString();
                                if (!iAfamAssayByUUID3.IsRefSYSSimEnv)
                                {
                                    RefsysAssayMgr.AFAMAssayInputChgd(assayUUID);
                                }
                                else
                                {
                                    RefsysAssayMgr.AFAMSetAssayChangedInStream(assayUUID, iAfamAssayByUUID3.IsAutoCharacterize);
                                }

                                NotifyEngineInputChangeByExtModule();
                                if (iAfamAssayByUUID3.Description.Status == AfamAssayStatus.afamAssayCharacterized)
                                {
                                    string characterizeData2 = AFAMFpHelper.GetCharacterizeData(assayGuid);
                                    if (!string.IsNullOrEmpty(characterizeData2))
                                    {
                                        if (iAfamAssayByUUID3.IsRefSYSSimEnv)
                                        {
                                            RefsysAssayMgr.AFAMSetAssayPropertiesInStream(assayUUID, characterizeData2);
                                        }
                                        else
                                        {
                                            RefsysAssayMgr.AFAMSetAssayProperties(iAfamAssayByUUID3.Name, characterizeData2);
                                        }
                                    }
                                }
                            }

                            break;
                        }

                    // Deletion does not look assays up in the case. Every non-empty guid is sent
                    // for deletion whether or not the case still holds it, and each deletion
                    // queues its own notification.
                    case AFAMAssayChangedType.RemoveCharacterization:
                        {
                            foreach (Guid assayGuid in args.AssaysID)
                            {
                                if (!(assayGuid == Guid.Empty))
                                {
                                    string assayUUID3 = assayGuid.ToString();
                                    RefsysAssayMgr.AFAMAssayDelete(assayUUID3);
                                    NotifyEngineInputChangeByExtModule();
                                }
                            }

                            break;
                        }

                    // The agent customizes data for the new assays whenever it exists, even when
                    // the event restores RefSYS assays. The creation steps below run only when
                    // RestoreRefSysAssay is false.
                    case AFAMAssayChangedType.AddNewCase:
                        if (afamAgentInHysys != null)
                        {
                            afamAgentInHysys.CustomizeHysysDataForNewAddViewModel(args.AssaysID);
                        }

                        if (!args.RestoreRefSysAssay)
                        {
                            List<Guid> list = new List<Guid>();
                            // Phase one creates each found non-RefSYS assay, switches its fluid
                            // package when a name is set, records it if characterized, and updates
                            // its source characterization method. The notification sits outside
                            // the assay check, so one is queued for every guid in args.AssaysID,
                            // including skipped ones.
                            foreach (Guid assayGuid in args.AssaysID)
                            {
                                IAfamAssay iAfamAssayByUUID4 = GetIAfamAssayByUUID(AFAMCase, assayGuid);
                                if (iAfamAssayByUUID4 != null && !iAfamAssayByUUID4.IsRefSYSSimEnv)
                                {
                                    string assayGuidStr = assayGuid.ToString();
                                    RefsysAssayMgr.AFAMCreateNewAssay(iAfamAssayByUUID4.Name, assayGuidStr);
                                    if (!string.IsNullOrEmpty(iAfamAssayByUUID4.FluidPackageName))
                                    {
                                        RefsysAssayMgr.AFAMAssaySwitchFP(assayGuidStr, iAfamAssayByUUID4.FluidPackageName);
                                    }

                                    if (iAfamAssayByUUID4.Description.Status == AfamAssayStatus.afamAssayCharacterized)
                                    {
                                        list.Add(assayGuid);
                                    }

                                    AFAMUpdateAssaySrcCharMethod(iAfamAssayByUUID4, assayGuidStr, null);
                                }

                                NotifyEngineInputChangeByExtModule();
                            }

                            // Phase two gathers characterization data in parallel for the recorded
                            // assays, then sends it by assay name. The dictionary is keyed by
                            // name, so inserts take the lock, and Add throws on a repeated name.
                            if (list.Count > 0)
                            {
                                Dictionary<string, string> propDataDic = new Dictionary<string, string>();
                                System.Threading.Tasks.Parallel.ForEach(list, po, delegate (Guid assayGuid)
                                {
                                    IAfamAssay iAfamAssayByUUID5 = GetIAfamAssayByUUID(AFAMCase, assayGuid);
                                    if (iAfamAssayByUUID5 != null && !iAfamAssayByUUID5.IsRefSYSSimEnv)
                                    {
                                        string characterizeData3 = AFAMFpHelper.GetCharacterizeData(assayGuid);
                                        if (!string.IsNullOrEmpty(characterizeData3))
                                        {
                                            lock (propDataDic)
                                            {
                                                propDataDic.Add(iAfamAssayByUUID5.Name, characterizeData3);
                                            }
                                        }
                                    }
                                });
                                if (propDataDic.Count > 0)
                                {
                                    foreach (KeyValuePair<string, string> assayData in propDataDic)
                                    {
                                        RefsysAssayMgr.AFAMSetAssayProperties(assayData.Key, assayData.Value);
                                        NotifyEngineInputChangeByExtModule();
                                    }
                                }
                            }

                            Mouse.OverrideCursor = overrideCursor;
                        }

                        break;
                    // When only the fluid package was renamed, nothing is sent. Otherwise each
                    // found non-RefSYS assay is switched to its current FluidPackageName, and its
                    // characterization properties are resent if it is characterized and data
                    // exists. One notification is queued per switched assay.
                    case AFAMAssayChangedType.SwitchFluidpackage:
                        {
                            if (args.RenameFPOnly)
                            {
                                break;
                            }

                            foreach (Guid assayGuid in args.AssaysID)
                            {
                                IAfamAssay iAfamAssayByUUID6 = GetIAfamAssayByUUID(AFAMCase, assayGuid);
                                if (iAfamAssayByUUID6 != null && !iAfamAssayByUUID6.IsRefSYSSimEnv)
                                {
                                    string assayUUID = assayGuid.ToString();
                                    string fluidPackageName = iAfamAssayByUUID6.FluidPackageName;
                                    RefsysAssayMgr.AFAMAssaySwitchFP(assayUUID, fluidPackageName);
                                    if (iAfamAssayByUUID6.Description.Status == AfamAssayStatus.afamAssayCharacterized)
                                    {
                                        string characterizeData4 = AFAMFpHelper.GetCharacterizeData(assayGuid);
                                        if (!string.IsNullOrEmpty(characterizeData4))
                                        {
                                            RefsysAssayMgr.AFAMSetAssayProperties(iAfamAssayByUUID6.Name, characterizeData4);
                                        }
                                    }

                                    NotifyEngineInputChangeByExtModule();
                                }
                            }

                            break;
                        }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Mouse.OverrideCursor = overrideCursor;
            }
        }

        /// <summary>
        /// Maps a help id from the assay manager to the host's help id through afamHelpIdMapper. An
        /// id with no entry maps to 0; for example, an unmapped 42 returns 0.
        /// </summary>
        public static int FindHysysHelpIdFromAfamHelpId(int afamHelpId)
        {
            if (afamHelpIdMapper.ContainsKey(afamHelpId))
            {
                return afamHelpIdMapper[afamHelpId];
            }

            return 0;
        }

        /// <summary>
        /// Publishes a ShowHelpEvent only when args.HelpId parses as an integer in the current
        /// culture; otherwise no help is shown. A numeric id missing from the map is still
        /// published, with topic 0.
        /// </summary>
        public void AFAMExtHostHelpDispatch(AFAMExtHostHelpEventArgs args)
        {
            if (int.TryParse(args.HelpId, out var result))
            {
                UnityContainer.Resolve<Microsoft.Practices.Composite.Events.IEventAggregator>().GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs
                {
                    Topic = FindHysysHelpIdFromAfamHelpId(result)
                });
            }
        }

        /// <summary>
        /// Forwards the FCC-ready request for the target assay by its uuid text. A null assay, or
        /// one with an empty uuid, is ignored.
        /// </summary>
        public void AFAMMakeFCCReady(HysysMakeFCCReadyEventArgs args)
        {
            IAfamAssay targetAssay = args.TargetAssay;
            if (targetAssay != null && !(targetAssay.uuid == Guid.Empty))
            {
                string assayUUID = targetAssay.uuid.ToString();
                RefsysAssayMgr.AFAMMakeFCCReady(assayUUID);
            }
        }
    }
}
