/*
 * Implements the AOL add-in contract for the HYSYS shell mostly with fixed answers. Temp paths and
 * project names are empty strings whose setters ignore the value, measurement blocks are never
 * created, run-time mode is always valid and backup recovery is never requested. Only help display
 * and case modification do work, both by resolving services from the Unity container at call time.
 */
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.AspenPlus.AddInContracts;
using Microsoft.Practices.Composite.Events;
using System.Collections.Generic;

namespace BelneLia.RensaVex.Modules.AddInContracts
{
    public class HysysAOLIntegration : IAOLContract
    {
        private readonly IUnityContainer _container;

        public HysysAOLIntegration(IUnityContainer container)
        {
            _container = container;
        }

        #region IAOLContract Members
        public string GetTempFileFullNameWOExtension()
        {
            return "";
        }

        public void SetIsRunFromPlantData(bool isRunFromPlantData)
        {
        }

        public void ShowHtmlHelp(int helpId)
        {
            try
            {
                // Help is requested by publishing ShowHelpEvent with the id as its topic; any
                // exception from resolving or publishing is swallowed, so the caller never sees a
                // failure.
                var eventAggregator = _container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs { Topic = helpId });
            }
            catch
            { }
        }

        public bool CreateMeasurementBlock(List<MeasurementInfo> measurements, string measurementName)
        {
            return false;
        }

        public bool IsRunTimeModeValid()
        {
            return true;
        }

        public string AOLTempFolderPath
        {
            get
            {
                return "";
            }
            set
            {
            }
        }
        public System.Boolean ShouldRecoverFromBackup 
        {
            get
            {
                return false;
            }
        }

        public void ModifiedCase()
        {
            // event for determining if the case is modified or not
            // if a transfer occurs, the model is updated, so the case is set as dirty
            var service = _container.Resolve<IHysysAppSession>();
            // The spec string and the value 1 are passed to the session unchanged;
            // IHysysAppSession must be registered in the container, since the resolved service is
            // used directly.
            service.SendSpecToSession("Document.0:Boolean.314", 1);
        }

        public string AOLTempProjectName
        {
            get
            {
                return "";
            }
            set
            {
            }
        }

        #endregion
    }
}
