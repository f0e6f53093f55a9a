/*
 * Tries to register itself with the auxiliary file manager when constructed, then handles the PSV
 * database that sits beside a case: the case or recovery path with its extension changed to mdb.
 * Creating recovery files returns a single empty string. Deleting removes the recovery database if
 * it exists. Restoring copies the recovery database over the case's and then removes the recovery
 * copy. Save, quit and backup hooks do nothing, and OnSaveAs only forwards the new path to OnSave.
 */
using System;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using System.Collections.Generic;
using System.IO;

namespace BelneLia.RensaVex.Modules.PSV
{
    public class PSVAuxiliaryFilesProvider : IAuxiliaryFilesProvider
    {

        private IUnityContainer _UnityContainer;
        public IUnityContainer UnityContainer
        {
            get { return _UnityContainer; }
            set { _UnityContainer = value; }
        }

        private List<string> RecoveryFiles = new List<string>();
        public PSVAuxiliaryFilesProvider(IUnityContainer container)
        {
            this.UnityContainer = container;

            // Any failure to resolve the file manager or to register is swallowed, so the provider
            // is still built but may never receive file callbacks.
            try
            {
                UnityContainer.Resolve<IAuxiliaryFileManager>().RegisterHandler(this);
            }
            catch (Exception)
            {
            }
        }

        public string[] CreateRecoveryFiles(string casepath, string recoverycasepath)
        {
            return new string[]{""};
        }

        public void DeleteRecoveryFiles(string casepath, string recoverycasepath)
        {
            // Example: "cases/run1.rec" becomes "cases/run1.mdb". Path.ChangeExtension accepts the
            // extension with or without its dot, so ".mdb" here and "mdb" in RestoreRecoveryFiles
            // give the same path.
            string psvmdb = Path.ChangeExtension(recoverycasepath, ".mdb");
            if (!File.Exists(psvmdb))
                return;
            try
            {
                File.Delete(psvmdb); // Delete the recovery file
            }
            catch (Exception)
            {
            }
        }

        public string[] RestoreRecoveryFiles(string casepath, string recoverycasepath)
        {
            string psvmdb = Path.ChangeExtension(recoverycasepath, "mdb");
            string casemdb = Path.ChangeExtension(casepath, "mdb");
            if (File.Exists(psvmdb))
            {
                try
                {
                    // The copy overwrites the case's database, which is kept when the copy fails.
                    // Any I/O error is ignored; the case database path is returned whether or not
                    // the copy succeeded.
                    File.Copy(psvmdb, casemdb, true);
                    // This line runs only when the copy succeeds, because a failed copy throws
                    // before it, so the recovery database is never lost without first being
                    // copied.
                    File.Delete(psvmdb);
                }
                catch (Exception)
                {
                }
            }
            return new string[] {casemdb};
        }

        public void OnSave(string casepath)
        {
        }

        public void OnSaveAs(string casepath, string newcasepath)
        {
            OnSave(newcasepath);
        }

        public void OnQuit(string casepath)
        {
        }

        public void DeleteRecoveredFiles(string casepath)
        {
            // The given path is used as the recovery path, and casepath is ignored by
            // DeleteRecoveryFiles, so passing null there is harmless.
            DeleteRecoveryFiles(null, casepath);
        }

        public void CascadeBackups(string casepath, int number_to_save)
        {
        }
    }
}
