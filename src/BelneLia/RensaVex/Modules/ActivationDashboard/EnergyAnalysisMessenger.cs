/*
 * Gives the activation dashboard access to the shell: the active case's full path, locking the
 * flowsheet window for input, whether energy analysis is enabled, a DataChanged notification and
 * two completion flags. The shell window is resolved once at construction, while the application
 * is resolved on each path read.
 */
using System;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Infrastructure;
using HysysShell;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{

    public class EnergyAnalysisMessenger : IEnergyAnalysisMessenger
    {
        #region constructor
        private readonly IUnityContainer _container;
        private HysysShellWindow _shellWindow;

        private bool _isActivationDone;

        private bool _isGenerationDone;

        public EnergyAnalysisMessenger(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;
            // Resolved once here, so BlockFlowsheetUI and UnblockFlowsheetUI always act on the
            // window that existed when this messenger was built.
            _shellWindow = container.Resolve<HysysShellWindow>();
        }
        #endregion

        #region public functions

        /// <summary>
        /// CanActivate is always true until Pinch's engine itself could determine
        /// whether it is ready to run as in EDR
        /// </summary>
        public bool CanActivate { get { return true; } }

        /// <summary>
        /// Unlike ApplicationInfoMessenger.CurrentDocumentPath, this does not catch exceptions;
        /// null means there is no application, document or case.
        /// </summary>
        public string CurrentDocumentPath
        {
            get
            {
                string documentPath = null;
                IHysysApplication hysysAppManager = _container.Resolve<IHysysApplication>();

                if (hysysAppManager != null && hysysAppManager.ActiveDocument != null
                   && hysysAppManager.ActiveDocument.Case != null)
                {
                    documentPath = hysysAppManager.ActiveDocument.Case.CaseFullFilePath;
                }

                return documentPath;
            }
        }

        public void BlockFlowsheetUI()
        {
            _shellWindow.LockForInput(true);
        }

        public void UnblockFlowsheetUI()
        {
            _shellWindow.LockForInput(false);
        }

        public bool IsEAEnabled()
        {
            // A fresh unmanaged helper is created per call, so the result reflects the state at
            // call time instead of being cached.
            RensaVexUnmanagedWrapper.EnergyAnalysisHelp aEA = new RensaVexUnmanagedWrapper.EnergyAnalysisHelp();
            return aEA.IsEnabled();
        }


        public event EventHandler<EARefreshEventArgs> DataChanged;
        /// <summary>
        /// refreshView is passed through to EARefreshEventArgs; nothing is raised when no handler
        /// is attached.
        /// </summary>
        public void NotifyDataChanged(bool refreshView = false)
        {
            if (DataChanged != null)
            {
                DataChanged(this, new EARefreshEventArgs(refreshView));
            }
        }


        /// <summary>
        /// Starts false; any assignment, including false, latches it to true, and nothing in this
        /// class resets it.
        /// </summary>
        public bool IsActivationDone
        {
            get
            {
                return _isActivationDone;
            }
            set
            {
                _isActivationDone = true; // J-84256: We should leave this true for the life of the HYSYS instance.
            }
        }

        public bool IsGenerationDone
        {
            get
            {
                return _isGenerationDone;
            }
            set
            {
                _isGenerationDone = true;  // J-84256: We should leave this true for the life of the HYSYS instance.
            }
        }
        #endregion
    }
}
