/*
 * Supplies PSV command text: each flash builder joins a fixed keyword and its numeric arguments
 * with single spaces, scenario commands add a key's Value text, and the status members build or
 * clear status messages. The members keep no state, so they may be called in any order.
 */
using System;
using System.Collections;
using System.Globalization;
using BelneLia.EquipmentAnalysis.Infrastructure;


namespace BelneLia.RensaVex.Modules.PSV
{
    public class HYSYSPSVCommands : ISimPSVCommands
    {
        public string Flash_ConstH(double P)
        {
            // Numbers are written with the invariant culture, so the decimal separator is always a
            // point whatever the machine's locale; for example P = 101.325 gives "IsenthalpicFlash
            // 101.325" and not "101,325" under a comma locale.
            return "IsenthalpicFlash " + P.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_ConstS(double P)
        {
            return "IsentropicFlash " + P.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_PVf(double P, double Vf)
        {
            // Arguments keep the order of the parameters, so Flash_PVf(500, 0.25) yields "PVFlash
            // 500 0.25"; the PH and PS flashes follow the same pressure-first pattern.
            return "PVFlash " + P.ToString(CultureInfo.InvariantCulture) + " " + Vf.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_PH(double P, double H)
        {
            return "PHFlash " + P.ToString(CultureInfo.InvariantCulture) + " " + H.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_PS(double P, double S)
        {
            return "PSFlash " + P.ToString(CultureInfo.InvariantCulture) + " " + S.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_TP(double T, double P)
        {
            // Temperature comes first here and in TVFlash; TPFlashFire differs from TPFlash only
            // in its keyword.
            return "TPFlash " + T.ToString(CultureInfo.InvariantCulture) + " " + P.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_TP_Fire(double T, double P)
        {
            return "TPFlashFire " + T.ToString(CultureInfo.InvariantCulture) + " " + P.ToString(CultureInfo.InvariantCulture);
        }

        public string Flash_TVf(double T, double Vf)
        {
            return "TVFlash " + T.ToString(CultureInfo.InvariantCulture) + " " + Vf.ToString(CultureInfo.InvariantCulture);
        }

        public string Create_PSV
        {
            get { throw new NotImplementedException(); }
        }

        public string Delete_PSV
        {
            get { throw new NotImplementedException(); }
        }

        public string PSVCreate_Scenario(string name)
        {
            return "CreateEmergencyScenario";
        }

        public string PSVDelete_Scenario(PsvModelKey Key)
        {
            // The key is rendered through Value.ToString(), so its text is that type's default
            // formatting; the duplicate command below uses the same form.
            return "DeleteEmergencyScenario " + Key.Value.ToString();
        }

        public string PSVDuplicate_Scenario(PsvModelKey Key)
        {
            return "DuplicateEmergencyScenario " + Key.Value.ToString();
        }

        public string PSVAddStatus(string level, int count, string message)
        {
            // The word View is fixed between the count and the message, and the message goes last
            // after every fixed field; for example ("Warning", 2, "Low flow") gives "AddStatus
            // Warning 2 View Low flow". A null level or message concatenates as empty text.
            return "AddStatus " + level + " " + count.ToString() + " View " + message;
        }

        public string PSVClearStatus
        {
            get { return "ClearStatuses"; }
        }

        public string Create_Tank
        {
            // Same text as TankDirectory in the navigation strings, up to that path's ".Storage
            // Tanks." suffix.
            get { return "Top.appModel.Variables.PSV Sizing Manager"; }
        }

        public string Delete_Tank(int Key)
        {
            throw new NotImplementedException();
        }

        public void WaitForScenarioConstruction(object prdModel)
        {
        }

        public void DeletePSVFromCaseAndWait(string cxsPath, string psvName, IList modelContainer)
        {
            throw new NotImplementedException();
        }
    }
}
