/*
 * Supplies the property labels behind ISimPSVPropertyStrings, covering fluid state, liquid, vapour
 * and overall phase properties, heat capacity ratios, critical pressures and per-component values.
 * Most members return a fixed label. The per-component ones are format templates holding a {0}
 * slot for an index, so read directly they still contain the literal {0}. The class holds no
 * state.
 */
using System;
using BelneLia.EquipmentAnalysis.Infrastructure;

namespace BelneLia.RensaVex.Modules.PSV
{
    public class HYSYSPSVPropertyStrings : ISimPSVPropertyStrings
    {
        public string Fluid_T
        {
            get { return "Fluid Temperature"; }
        }

        public string Fluid_P
        {
            get { return "Fluid Pressure"; }
        }

        public string Fluid_SaturationP
        {
            get { return "Saturation Pressure"; }
        }

        public string Fluid_VaporFraction
        {
            get { return "Vapor Fraction"; }
        }

        public string Fluid_HeatOfVaporization
        {
            get { return "Heat of Vaporization"; }
        }

        public string Ideal_CpCvRatio
        {
            // Three separate labels cover the ideal, semi-ideal and rigorous Cp/Cv ratio, so a
            // caller picks the basis by choosing the property.
            get { return "Ideal CpCv Ratio"; }
        }

        public string SemiIdeal_CpCvRatio
        {
            get { return "Semi-Ideal CpCv Ratio"; }
        }

        public string Rigorous_CpCvRatio
        {
            get { return "Rigorous CpCv Ratio"; }
        }


        public string Critical_P
        {
            // Template with an index slot: string.Format(Critical_P, 2) gives "Component Critical
            // Pressure.Elem2".
            get { return "Component Critical Pressure.Elem{0}"; }
        }

        public string Critical_T
        {
            get { throw new NotImplementedException(); }
        }

        public string Liquid_CriticalPressure
        {
            // Liquid labels mostly carry the Combined Liquid prefix; true and pseudo critical
            // pressure are separate labels here and for the vapour and overall phases below.
            get { return "Combined Liquid True Critical Pressure"; }
        }

        public string Liquid_PseudoCriticalPressure
        {
            get { return "Combined Liquid Pseudo Critical Pressure"; }
        }

        public string Liquid_MassDensity
        {
            get { return "Combined Liquid Mass Density"; }
        }

        public string Liquid_MassEnthalpy
        {
            get { return "Combined Liquid Mass Enthalpy"; }
        }
        public string Liquid_MassEntropy
        {
            get { return "Combined Liquid Mass Entropy"; }
        }

        public string Liquid_MassHeatCapacity
        {
            get { return "Liquid Mass Heat Capacity"; }
        }

        public string Liquid_MolecularWeight
        {
            get { return "Combined Liquid Molecular Weight"; }
        }

        public string Liquid_Viscosity
        {
            get { return "Combined Liquid Viscosity"; }
        }

        public string Liquid_MassFlow
        {
            get { return "Combined Liquid Mass Flow"; }
        }

        public string Vapor_CriticalPressure
        {
            // Vapour labels use a plain Vapor prefix without Combined.
            get { return "Vapor True Critical Pressure"; }
        }

        public string Vapor_PseudoCriticalPressure
        {
            get { return "Vapor Pseudo Critical Pressure"; }
        }

        public string Vapor_MassFraction
        {
            get { return "Vapor Mass Fraction"; }
        }

        public string Vapor_MassDensity
        {
            get { return "Vapor Mass Density"; }
        }

        public string Vapor_MassEnthalpy
        {
            get { return "Vapor Mass Enthalpy"; }
        }
        public string Vapor_MassEntropy
        {
            get { return "Vapor Mass Entropy"; }
        }

        public string Vapor_MassHeatCapacity
        {
            get { return "Vapor Mass Heat Capacity"; }
        }

        public string Vapor_MolecularWeight
        {
            get { return "Vapor Molecular Weight"; }
        }

        public string Vapor_Viscosity
        {
            get { return "Vapor Viscosity"; }
        }

        public string Vapor_ZFactor
        {
            // Z factor appears only for the vapour phase; no liquid or overall counterpart exists
            // in this class.
            get { return "Vapor Z Factor"; }
        }

        public string Vapor_MassFlow
        {
            get { return "Vapor Mass Flow"; }
        }

        public string Overall_CriticalPressure
        {
            get { return "Overall True Critical Pressure"; }
        }

        public string Overall_PseudoCriticalPressure
        {
            get { return "Overall Pseudo Critical Pressure"; }
        }

        public string Overall_Density
        {
            get { return "Overall Mass Density"; }
        }

        public string Overall_MassFlow
        {
            get { return "Overall Mass Flow"; }
        }

        public string Overall_Mass_Heat_Capacity
        {
            get { return "Overall Mass Heat Capacity"; }
        }

        public string Overall_Mass_Enthalpy
        {
            get { return "Overall Mass Enthalpy"; }
        }

        public string Overall_Mass_Entropy
        {
            get { return "Overall Mass Entropy"; }
        }

        public string Overall_MolecularWeight
        {
            get { return "Overall Molecular Weight"; }
        }


        public string NumComponents
        {
            // A plain label, not a template, unlike the component entries below.
            get { return "Number of Components"; }
        }

        public string PackageName
        {
            get { return "Fluid Package Name"; }
        }

        public string StreamName
        {
            get { return "Stream Name"; }
        }

        public string Composition
        {
            // Same template as Fluid_Composition, so string.Format(Composition, 0) and
            // string.Format(Fluid_Composition, 0) both give "Component Mole Frac.Elem0".
            get { return "Component Mole Frac.Elem{0}"; }
        }

        public string HasCustomPropertySlate
        {
            get { return "Has Custom Property Slate"; }
        }

        public string ComponentListXml
        {
            // Plain label with no slot, unlike the Component Name and mole fraction entries that
            // follow.
            get { return "Component List XML"; }
        }

        public string Fluid_ComponentName
        {
            get { return "Component Name.Elem{0}"; }
        }

        public string Fluid_Composition
        {
            get { return "Component Mole Frac.Elem{0}"; }
        }

        public string Fluid_StoredComposition
        {
            // Differs from Fluid_Composition only by its Stored prefix, so the two templates give
            // separate labels for the same index.
            get { return "Stored Component Mole Frac.Elem{0}"; }
        }

        public string Liquid_SurfaceTension
        {
            get { return "Combined Liquid Surface Tension"; }
        }

        public string Component_MolecularWeight
        {
            // Last of the templates; formatting with index 4 gives "Component Molecular
            // Weight.Elem4".
            get { return "Component Molecular Weight.Elem{0}"; }
        }
    }
}
