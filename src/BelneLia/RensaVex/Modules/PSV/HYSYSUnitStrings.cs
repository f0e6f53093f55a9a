/*
 * Gives the unit text for each unit that ISimUnitStrings names, using plain ASCII such as m, in,
 * cm2, C and kPa; every member returns a literal and nothing is stored.
 */
using BelneLia.EquipmentAnalysis.Infrastructure;


namespace BelneLia.RensaVex.Modules.PSV
{
    public class HYSYSUnitStrings : ISimUnitStrings
    {
        public string Length_m
        {
            get { return "m"; }
        }

        public string Length_in
        {
            get { return "in"; }
        }

        public string Area_cm2
        {
            // Exponents are written as digits, so square centimetres is cm2 and the density unit
            // writes cubic metres as m3.
            get { return "cm2"; }
        }


        /// <summary>
        /// Temperature_C
        /// </summary>
        public string Temperature_C
        {
            // Temperature is the bare letter C with no degree sign.
            get { return "C"; }
        }

        /// <summary>
        /// Pressure_kPa
        /// </summary>
        public string Pressure_kPa
        {
            get { return "kPa"; }
        }


        /// <summary>
        /// MassDensity_kg_m3
        /// </summary>
        public string MassDensity_kg_m3
        {
            get { return "kg/m3"; }
        }

        /// <summary>
        /// MassEnthalpy_kJ_kg
        /// </summary>
        public string MassEnthalpy_kJ_kg
        {
            get { return "kJ/kg"; }
        }

        /// <summary>
        /// MassHeatCapacity_kJ_kg_C
        /// </summary>
        public string MassHeatCapacity_kJ_kg_C
        {
            // Heat capacity and mass entropy return the same kJ/kg-C text, and the molar enthalpy
            // unit is spelled kgmole.
            get { return "kJ/kg-C"; }
        }

        /// <summary>
        /// MolarEnthalpy_kJ_kgmol
        /// </summary>
        public string MolarEnthalpy_kJ_kgmol
        {
            get { return "kJ/kgmole"; }
        }

        /// <summary>
        /// Viscosity_cP
        /// </summary>
        public string Viscosity_cP
        {
            get { return "cP"; }
        }

        /// <summary>
        /// MassFlow_kg_h
        /// </summary>
        public string MassFlow_kg_h
        {
            get { return "kg/h"; }
        }

        /// <summary>
        /// MassEntropy_kJ_kg_C
        /// </summary>
        public string MassEntropy_kJ_kg_C
        {
            get { return "kJ/kg-C"; }
        }

        public string SurfaceTension_dyn_cm
        {
            get { return "dyn/cm"; }
        }
    }
}
