/*
 * Answers the activation dashboard's questions about the host: a fixed application type, the
 * product name from SystemEnvironment, and two paths taken from the active document.
 * IHysysApplication is resolved from the container on every read, so the paths follow whichever
 * document is active at that moment, not the one open at construction.
 */
using System;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    public class ApplicationInfoMessenger : IHostApplicationInfoMessenger
    {
        #region constructor

        /// <summary>
        /// Held only to resolve IHysysApplication lazily; a null container is rejected up front so
        /// later reads cannot fail on it.
        /// </summary>
        private readonly IUnityContainer _container;

        public ApplicationInfoMessenger(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            _container = container;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Get the Application Type
        /// </summary>
        public ApplicationType HostApplicationType => ApplicationType.Hysys;

        public string HostProductName => SystemEnvironment.ApplicationName;

        public string CompoundDocRootFile => GetCompoundRootFile();

        public string CurrentDocumentPath
        {
            get
            {
                string documentPath = null;
                // Any exception from resolving the application or walking the document chain is
                // swallowed and returned as null, the same result as having no open case.
                try
                {
                    IHysysApplication hysysAppManager = _container.Resolve<IHysysApplication>();
                    if (hysysAppManager != null && hysysAppManager.ActiveDocument != null
                        && hysysAppManager.ActiveDocument.Case != null)
                    {
                        documentPath = hysysAppManager.ActiveDocument.Case.CaseFullFilePath;
                    }
                }
                catch (System.Exception)
                {
                    return null;
                }

                return documentPath;
            }
        }

        #endregion

        #region private functions

        /// <summary>
        /// Prefers a non-empty CompoundDocRootFile when the active document is a HysysDocument,
        /// otherwise falls back to the case's CaseFilePath (not CaseFullFilePath), and returns null
        /// without a document or case. Unlike CurrentDocumentPath, errors here are not caught.
        /// </summary>
        private string GetCompoundRootFile()
        {
            IHysysApplication hysysApp = _container.Resolve<IHysysApplication>();

            if (hysysApp != null && hysysApp.ActiveDocument != null)
            {
                HysysDocument hysysDoc = hysysApp.ActiveDocument as HysysDocument;

                if (hysysDoc != null && !string.IsNullOrEmpty(hysysDoc.CompoundDocRootFile))
                    return hysysDoc.CompoundDocRootFile;
                
                if (hysysApp.ActiveDocument.Case != null)
                    return hysysApp.ActiveDocument.Case.CaseFilePath;
            }

            return null;
        }

        #endregion

    }
}
