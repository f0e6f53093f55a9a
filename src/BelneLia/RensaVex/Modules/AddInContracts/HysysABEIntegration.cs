/*
 * Exposes the active HYSYS case to the ABE add-in contract. Each query resolves the shell
 * application from the Unity container and takes its active document if the application is an
 * IHysysApplication. It then answers from that case, or returns null or false when there is no
 * case.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.Visualisation.CommonShell;
using System.IO;
using BelneLia.Adb.Interfaces;
using BelneLia.Adb.Acs;

namespace BelneLia.RensaVex.Modules.AddInContracts
{
    public class HysysABEIntegration: IABEIntegration
    {
        private IUnityContainer _container;

        public HysysABEIntegration(IUnityContainer container) 
        {
            _container = container;
        }

        /// <summary>
        /// Re-resolved on every access, so each read inside a method looks up the active document
        /// again. Null when the shell application is missing, is not an IHysysApplication, or has
        /// no active document.
        /// </summary>
        private IHysysDocument CurrentCase
        {
            get
            {
                var application = _container.Resolve<IShellApplication>();
                if (application != null)
                {
                    var hysysApp = application as IHysysApplication;
                    if (hysysApp != null && hysysApp.ActiveDocument != null)
                    {
                        return hysysApp.ActiveDocument;
                    }
                }
                return null;
            }
        }

        public bool IsSimulationRunUpToDate()
        {
            return (CurrentCase != null && !CurrentCase.IsSolverPending());
        }

        public string[] GetSelectedObjects()
        {
            if (CurrentCase != null)
            {
                return CurrentCase.GetSelectedObjects();
            }
            return null;
        }

        public string GetSimulationName()
        {
            // When there is no case, the null-conditional chain passes null to
            // Path.GetFileNameWithoutExtension, which returns null; a case file "plant.hsc" yields
            // "plant".
            return Path.GetFileNameWithoutExtension(CurrentCase?.Case?.CaseFileName);
        }

        public IAdbTop GetAdbTop()
        {
            if (CurrentCase != null)
            {
                return CurrentCase.AspenDataShare;
            }
            return null;
        }

        public bool IsRunTimeModeValid()
        {
            return true;
        }

        public bool IsInSafetyEnvironment()
        {
            return CurrentCase != null && CurrentCase.InEquipmentAnalysis;
        }

        /// <summary>
        /// Reads the transfer flag that matches the current environment: AbeSeTransfer inside
        /// equipment analysis, AbeSimTransfer otherwise. Returns false when there is no case or the
        /// case has no data share.
        /// </summary>
        public bool IsABEMappingDone()
        {
           bool ifdo = false;
           if (CurrentCase != null && CurrentCase.AspenDataShare != null)
           {
                AcsTopRecord minirecord = new AcsTopRecord(CurrentCase.AspenDataShare);
                if (this.CurrentCase.InEquipmentAnalysis)
                {
                    ifdo = minirecord.AbeSeTransfer;
                }
                else
                {
                    ifdo = minirecord.AbeSimTransfer;
                }
                minirecord = null;
            }
           return ifdo;
        }
    }
}
