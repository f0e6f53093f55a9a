using BelneLia.RensaVex.Infrastructure;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.Visualisation.CommonShell;
using BelneLia.AspenCxs;



namespace BelneLia.RensaVex.Modules.AddInContracts
{
    /// <summary>
    /// Exposes the active simulation case to add-ins, and re-reads the shell's active document on
    /// every call so that results follow the currently open case.
    /// </summary>
    public class HysysSimulationServices : ISimulationServices
    {
        private IUnityContainer _container;
        private IHysysDocument _currentCase = null;
        private CxsCase _cxsCase = null;
        #region "Constructor"

        public HysysSimulationServices(IUnityContainer container)
        {
            _container = container;
            // Captures the case that is active when the service is built; every public member
            // refreshes this again before use.
            initializeService();
        }
        #endregion
        #region "Private Methods"
        /// <summary>
        /// Fields are cleared first and only set again when an active document exists, so after
        /// the last case closes no case stays in place.
        /// </summary>
        private void initializeService()
        {
            _currentCase = null;
            _cxsCase = null;
            IShellApplication shell = _container.Resolve<IShellApplication>();
            IHysysApplication simshell;
            if (shell != null)
            {
                simshell = shell as IHysysApplication;
                if (simshell != null && simshell.ActiveDocument != null)
                {
                    _currentCase = simshell.ActiveDocument;
                    _cxsCase = simshell.ActiveDocument.Case;


                }
            }
        }
        #endregion
        #region Implementation of ISimulationServices

        /// <summary>
        /// Gets the plant description of the current simulation case.
        /// </summary>
        /// <returns>Returns the plant description as an XML string.</returns>
        public string GetCurrentModelDefinition()
        {
            string strContent = string.Empty;
            // Refreshes first so the XML comes from the document that is active now, not the one
            // seen at construction.
            initializeService();
            if (_cxsCase != null)
            {
                string path = "Top.appModel";
                // Calls ToString on the returned object, so a null from BatchGet throws here
                // rather than giving an empty result.
                strContent = _cxsCase.BatchGet(path, "PlantViewXMLContent").ToString();

            }
            return strContent;
        }
        /// <summary>
        /// Gets the associated information of current open document plant description.
        /// </summary>
        /// <returns>Returns the plant description as an XML string.</returns>
        public string GetCurrentAssociatedInformation()
        {
            string strContent = string.Empty;
            initializeService();
            if (_currentCase != null)
            {
                strContent = _currentCase.GetXMLContent4ACE();
            }
            return strContent;
        }
        /// <summary>
        /// Sets the associated information of current open document plant description
        /// </summary>
        /// <returns>Returns true if the information was saved or there is no open document.</returns>
        /// <param name="sVal"></param>
        public bool SetCurrentAssociatedInformation(string sVal)
        {
            // Starts as true, so having no open document counts as success.
            bool bResult = true;
            initializeService();
            if (_currentCase != null)
            {
                bResult = _currentCase.SaveXMLContent4ACE(sVal);
            }
            return bResult;
        }
        /// <summary>
        /// Getter method for the property FileName
        /// </summary>
        public string FileName
        {
            get
            {
                initializeService();
                if (_cxsCase == null)
                {
                    // Returns an empty string, never null, when no case is available.
                    return "";
                }
                return _cxsCase.CaseFullFilePath;

            }
        }
        #endregion Implementation of ISimulationServices
    }
}
