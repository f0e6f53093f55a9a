/*
 * Maps each name that ISimPSVNavigationStrings asks for to fixed text: the root node, the case-key
 * attribute, and the labels of relief valve, scenario and storage tank variables. Members return
 * literals, except ExtractPsvNodeKey, which hands its argument back, and ScenarioOverrideStreamID,
 * which gives null. Nothing is stored, so members may be read in any order.
 */
using System;
using BelneLia.EquipmentAnalysis.Infrastructure;

namespace BelneLia.RensaVex.Modules.PSV
{
    public class HYSYSPSVNavigationStrings : ISimPSVNavigationStrings
    {
        public string Action_SendMessage
        {
            get { throw new NotImplementedException(); }
        }

        public string TopNode
        {
            get { return "Top"; }
        }

        public string Attribute_CaseKey
        {
            get { return "case_key"; }
        }

        public string PSVKey
        {
            get { return "PSV Key"; }
        }

        public string PSVProtectedUO
        {
            get { return "Protected Unit"; }
        }

        public string PSVAssociatedStream
        {
            get { return "Associated Stream.Name with Flowsheet Tag"; }
        }

        public string PSVAttachedScenario
        {
            get { return "Emergency Scenario"; }
        }

        public string PSVStreamTemperature
        {
            // Same text as ScenarioRefStreamTemperature, so both properties name one label.
            get { return "SS Stream Temp"; }
        }

        public string ScenarioKey
        {
            // "Database Key" is also TankKey, and the Fluid, reference stream and Is Dirty labels
            // are likewise shared between scenarios and tanks.
            get { return "Database Key"; }
        }

        public string ScenarioFluid
        {
            get { return "Fluid"; }
        }

        public string ScenarioOverrideStream
        {
            get { return "Override Stream"; }
        }

        public string ScenarioOverrideStreamID
        {
            // Returns null instead of a label, unlike the label properties around it.
            get { return null; }
        }

        public string ScenarioRefStream
        {
            get { return "Reference Stream.Name with Flowsheet Tag"; }
        }

        public string StreamPress
        {
            get { return "SS Stream Pressure"; }
        }

        public string ScenarioRefStreamMassFlow
        {
            get { return "SS Stream Mass Flow"; }
        }

        public string ScenarioIsDirty
        {
            get { return "Is Dirty"; }
        }

        public string ScenarioRefStreamTemperature
        {
            get { return "SS Stream Temp"; }
        }

        public string ScenarioCalcOrificeSize
        {
            get { return "Calculated Orifice Size"; }
        }

        public string ScenarioSelOrificeSize
        {
            get { return "Selected Orifice Size"; }
        }

        public string ScenarioOrificeDesignation
        {
            get { return "Valve Designation"; }
        }

        public string ScenarioInletPipeID
        {
            get { return "Inlet Pipe ND"; }
        }

        public string ScenarioOutletPipeID
        {
            get { return "Outlet Pipe ND"; }
        }

        public string ScenarioIsSizingCase
        {
            get { return "Is Sizing Case"; }
        }

        public string ExtractPsvNodeKey(string psvNodeKey)
        {
            // Returns its argument unchanged, null included, so the node key passes through as
            // given.
            return psvNodeKey;
        }

        #region Tank
        public string TankKey
        {
            get { return "Database Key"; }
        }

        public string TankFluid
        {
            get { return "Fluid"; }
        }

        public string TankDirectory
        {
            // Begins with the Create_Tank path of the command class and ends with a dot, so text
            // appended to it follows as the next dotted segment.
            get { return "Top.appModel.Variables.PSV Sizing Manager.Storage Tanks."; }
        }

        public string TankUseRefStream
        {
            get { return "Use Reference Stream"; }
        }

        public string TankRefStream
        {
            get { return "Reference Stream.Name with Flowsheet Tag"; }
        }

        public string TankIsDirty
        {
            get { return "Is Dirty"; }
        }
        #endregion

        public string ObjectName
        {
            get { return "Object Name"; }
        }
    }
}
