/*
 * Holds the calibration ribbon control and a provider that keeps each case's economic data folder
 * in step with saves, crash-recovery copies and numbered backups. That folder sits beside the case
 * file and is named after it without its extension, so C:\p\case.hsc pairs with C:\p\case. The
 * provider registers itself with the auxiliary file manager once, at construction. On each save,
 * recovery or quit call it resolves the HYSYS document from the Unity container; save, recovery
 * and quit return early when that document can't be obtained. Recovery copies the case folder
 * beside the recovery file, and restore copies it back. Cleanup goes through RemoveEmerCostDir,
 * which deletes only scenario files, optionally lock files, and folders left empty.
 */
namespace BelneLia.RensaVex.Modules.HysysApplication
{
    using Infragistics.Windows.Ribbon;

    /// <summary>
    /// Interaction logic for CalibrationRibbon.xaml
    /// </summary>
    public partial class CalibrationRibbon : XamRibbon
    {
        public CalibrationRibbon()
        {
            // Builds the ribbon content declared in the paired XAML.
            this.InitializeComponent();
        }
    }
}
namespace BelneLia.RensaVex.Modules.HysysApplication
{
    using System;
    using System.IO;


    using BelneLia.RensaVex.Infrastructure;
    using BelneLia.ActivationDashboard.Infrastructure.Contracts;

    public class EconomicAuxiliaryFilesProvider : IAuxiliaryFilesProvider
    {
        private IUnityContainer _UnityContainer;
        public IUnityContainer UnityContainer
        {
            get
            {
                return _UnityContainer;
            }
            set
            {
                _UnityContainer = value;
            }
        }

        /// <summary>
        /// The container is stored before registration so that later calls can resolve from it even
        /// if registration throws. Any exception from resolving the manager or registering is
        /// swallowed, so construction itself never fails on it.
        /// </summary>
        public EconomicAuxiliaryFilesProvider(IUnityContainer container)
        {
            UnityContainer = container;
            try
            {
                container.Resolve<IAuxiliaryFileManager>().RegisterHandler(this);
            }
            catch (Exception)
            {
            }
        }
        #region private_members
        /// <summary>
        /// Assigned by CreateRecoveryFiles to the recovery subfolder it last produced.
        /// </summary>
        string EconomicFilesRecoveryDirectory;
        #endregion

        /// <summary>
        /// Returns null when no HysysDocument can be resolved; otherwise returns a one-element
        /// array holding the recovery subfolder path. For recoverycasepath C:\r\case.hsc that is
        /// C:\r\case.
        /// </summary>
        public String[] CreateRecoveryFiles(string casepath, string recoverycasepath)
        {
            HysysDocument hysysDoc = null;

            try
            {
                hysysDoc = UnityContainer.Resolve<IHysysDocument>() as HysysDocument;
                if (hysysDoc == null)
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
            

            string IzpFilename = recoverycasepath;
            string SubDirectory = System.IO.Path.GetDirectoryName(recoverycasepath) + @"\" +
                                  System.IO.Path.GetFileNameWithoutExtension(recoverycasepath);
            // Old .IZP and .SZP files are cleared from an existing recovery subfolder before the
            // fresh copy lands on it; lock files are kept because removelck is false.
            if (Directory.Exists(SubDirectory))
            {
                RemoveEmerCostDir(SubDirectory, false);
            }

            // Copy the folder with all econ data
            string CaseSubDirectory = System.IO.Path.GetDirectoryName(casepath) + @"\" +
                                      System.IO.Path.GetFileNameWithoutExtension(casepath);
            if (Directory.Exists(CaseSubDirectory))
            {
                try
                {
                    // A failed copy is ignored, so the econ files are still restored and the
                    // scenario still saved to the recovery path.
                    HysysDocument.DirectoryCopy(CaseSubDirectory, SubDirectory, true);
                }
                catch
                {
                }
            }
                

            // create the iz* files
            hysysDoc.RestoreAllEconFiles(IzpFilename);

            // The scenario is written to the recovery path only while IcarusIsRunning reports
            // true.
            if (hysysDoc.IcarusIsRunning())
                hysysDoc.SaveScenarioAs(IzpFilename);

            EconomicFilesRecoveryDirectory = SubDirectory;
            return new string[] { SubDirectory };
         }
        #region IDeleteTemporaryFile Members

        /// <summary>
        /// Works depth first, so every subfolder is cleaned, and removed if empty, before the
        /// parent's emptiness is checked. Extensions and names are matched case-insensitively via
        /// ToUpper, and read-only files are skipped. Example: a folder holding a.izp and notes.log
        /// loses a.izp but keeps notes.log, so the folder stays.
        /// </summary>
        static bool RemoveEmerCostDir(String rootPath, Boolean removelck)
        {
            DirectoryInfo dir = new DirectoryInfo(rootPath);
            // Process subdirectories and Directory
            DirectoryInfo[] dirs = dir.GetDirectories();
            foreach (DirectoryInfo subdir in dirs)
            {
                // The recursive result is ignored, so a failure inside a subfolder does not stop
                // the parent's cleanup.
                RemoveEmerCostDir(subdir.FullName, removelck);
            }

            // Process Files
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {

                if (!file.IsReadOnly)
                {
                    if (file.Extension.ToUpper().Equals(".IZP") || file.Extension.ToUpper().Equals(".SZP") ||
                        (removelck && file.Name.ToUpper().Equals("PROJECT.LCK")))
                    {
                        try
                        {
                            File.Delete(file.FullName);
                        }
                        catch
                        {
                            // The first failed delete abandons the remaining files in this folder
                            // and skips the empty-folder check.
                            return false;
                        }
                    }
                }
            }

            // Process Directory
            // remove only empty subdirectories
            if (Directory.GetDirectories(rootPath, "*", SearchOption.AllDirectories).Length == 0 && Directory.GetFiles(rootPath).Length == 0)
            {
                try
                {
                    // The delete is non-recursive, which is why the emptiness check above runs
                    // first.
                    Directory.Delete(rootPath, false);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// casepath is not used; only the folder beside the recovery file is cleaned, and its lock
        /// files are kept because removelck is false.
        /// </summary>
        public void DeleteRecoveryFiles(string casepath, string recoverycasepath)
        {
            // Delete the folder with the econ recovery data. DO NOT delete any .log files
            string SubDirectory = System.IO.Path.GetDirectoryName(recoverycasepath) +
                                  "\\" + System.IO.Path.GetFileNameWithoutExtension(recoverycasepath);
            // Just to be safe. Don't want to leave a stray database lock in folder
            if (Directory.Exists(SubDirectory))
            {
                try
                {
                    RemoveEmerCostDir(SubDirectory, false);
                }
                catch (Exception)
                {
                }
            }

        }

        /// <summary>
        /// Clears scenario and lock files from the case folder, copies the recovery folder over it,
        /// then clears the recovery folder. An exception skips the remaining steps silently. The
        /// case folder path is returned whether or not anything was copied.
        /// </summary>
        public String[] RestoreRecoveryFiles(string casepath, string recoverycasepath)
        {
            // Copy the recovery files to the project folder
            string CaseSubDirectory = System.IO.Path.GetDirectoryName(casepath) + "\\" +
                                      System.IO.Path.GetFileNameWithoutExtension(casepath);

            string RecoverySubDirectory = System.IO.Path.GetDirectoryName(recoverycasepath) +
                                          "\\" + System.IO.Path.GetFileNameWithoutExtension(recoverycasepath);

            if (RecoverySubDirectory != null && Directory.Exists(RecoverySubDirectory))
            {
                try
                {
                    if (Directory.Exists(CaseSubDirectory))
                        RemoveEmerCostDir(CaseSubDirectory, true);

                    HysysDocument.DirectoryCopy(RecoverySubDirectory, CaseSubDirectory, true);

                    RemoveEmerCostDir(RecoverySubDirectory, true);
                }
                catch (Exception)
                {
                }
            }

            return new String[] { CaseSubDirectory };
        }

        #endregion

        #region ISaveDocumentEconomics Members

        /// <summary>
        /// For a path not ending in ".tmp" (the check is case-sensitive), econ files are first
        /// restored to that path. With IcarusIsRunning true, a ".tmp" path saves the scenario next
        /// to the temp econ files, and any other path saves it to casepath itself.
        /// </summary>
        public void OnSave(String casepath)
        {
            HysysDocument hysysDoc = null;
            try
            {
                hysysDoc = UnityContainer.Resolve<IHysysDocument>() as HysysDocument;
                if (hysysDoc == null)
                    return;
            }
            catch (Exception)
            {
                return;
            }

            if (Path.GetExtension(casepath) != ".tmp")
                hysysDoc.RestoreAllEconFiles(casepath);
            if (!hysysDoc.IcarusIsRunning())
                return;
            #region Backup
            if (Path.GetExtension(casepath) == ".tmp")
            {
                string fullcasename=hysysDoc.GetTempEconFileName();
                if (fullcasename == null)
                {
                    hysysDoc.SaveTempEconFiles();
                    return;
                }
                // Climbs three levels from the temp econ file name. For C:\a\Proj\x\y\z.izp that
                // gives C:\a\Proj, then the last segment Proj yields C:\a\Proj\ProjCost.hsc.
                fullcasename = Directory.GetParent(Directory.GetParent(Directory.GetParent(fullcasename).FullName).FullName).FullName;
                int LastIndex=fullcasename.LastIndexOf(@"\");
                string Case=fullcasename.Substring(LastIndex + 1);
                fullcasename = fullcasename + @"\" + Case + "Cost.hsc";
                hysysDoc.SaveScenarioAs(fullcasename);
            }
            else
                hysysDoc.SaveScenarioAs(casepath);
            #endregion Backup
        }

        /// <summary>
        /// The old path is ignored; saving under the new path is identical to OnSave.
        /// </summary>
        public void OnSaveAs(String casepath, String newcasepath)
        {
            OnSave(newcasepath);
        }

        #endregion

        /// <summary>
        /// Sends 0 for the session spec named below, only while IcarusIsRunning reports true; every
        /// exception is swallowed.
        /// </summary>
        public void OnQuit(String casepath)
        {
            try
            {
                HysysDocument hysysDoc = UnityContainer.Resolve<IHysysDocument>() as HysysDocument;

                if (hysysDoc == null || !hysysDoc.IcarusIsRunning())
                    return;

                hysysDoc.IAppSsn.SendSpecToSession("Document.0:Boolean.200", 0);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Passes null for casepath, which DeleteRecoveryFiles never reads.
        /// </summary>
        public void DeleteRecoveredFiles(string casepath)
        {
            DeleteRecoveryFiles(null, casepath);
        }

        #region COUNTER

        /// <summary>
        /// Copies recursively, creating the destination as needed and overwriting same-named files;
        /// extra files already in the destination stay.
        /// </summary>
        private static void CopyDirectory(string sourcePath, string destPath)
        {
            if (!Directory.Exists(destPath))
            {
                Directory.CreateDirectory(destPath);
            }

            foreach (string file in Directory.GetFiles(sourcePath))
            {
                string dest = System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(file));
                File.Copy(file, dest, true);
            }

            foreach (string folder in Directory.GetDirectories(sourcePath))
            {
                string dest = System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(folder));
                CopyDirectory(folder, dest);
            }
        }

        /// <summary>
        /// Cascade the maintained backups
        /// </summary>
        /// <param name="casepath"></param>
        /// <param name="number_to_save"></param>
        public void CascadeBackups(string casepath, int number_to_save)
        {
            //cascade the other docs.
            for (int i = number_to_save; i > 1; --i)
            {
                // Runs from the highest slot down, so each target is emptied before it is
                // refilled. With number_to_save 3: i=3 moves case.1 to case.2, then i=2 moves
                // case.0 to case.1, dropping the old case.2.
                string sourceFolder = System.IO.Path.GetDirectoryName(casepath) + @"\" +
                      System.IO.Path.GetFileNameWithoutExtension(casepath) + "." + String.Format("{0}", i - 1);
                string destFolder = System.IO.Path.GetDirectoryName(casepath) + @"\" +
                      System.IO.Path.GetFileNameWithoutExtension(casepath) + "." + String.Format("{0}", i - 2);
                if (Directory.Exists(destFolder))
                {
                    try
                    {
                        // The target is cleaned and then deleted recursively, because
                        // Directory.Move throws when the target already exists.
                        if (Directory.Exists(sourceFolder))
                            RemoveEmerCostDir(sourceFolder, true);
                        if (Directory.Exists(sourceFolder))
                            Directory.Delete(sourceFolder, true);

                        Directory.Move(destFolder, sourceFolder);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Zero or a negative count does nothing; 1 skips the cascade and only copies into .0,
            // overwriting same-named files there.
            if (number_to_save > 0)
            {
                // copy casefolder to casefolder.0
                string destFolder = System.IO.Path.GetDirectoryName(casepath) + @"\" +
                      System.IO.Path.GetFileNameWithoutExtension(casepath) + ".0";
                string sourceFolder = System.IO.Path.GetDirectoryName(casepath) + @"\" +
                      System.IO.Path.GetFileNameWithoutExtension(casepath);
                if (Directory.Exists(sourceFolder))
                {
                    try
                    {
                        CopyDirectory(sourceFolder, destFolder);
                        // The lock file sits under the costing scenario name read from the
                        // session. It is deleted so the backup copy is not left holding a database
                        // lock. Any failure in this block is swallowed.
                        string costingScenarioName = UnityContainer.Resolve<IHysysAppSession>().GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
                        // Remove DataBase Locks
                        string strLockFile = destFolder + @"\" + costingScenarioName + @"\" + "PROJECT.LCK";
                        if (File.Exists(strLockFile))
                            File.Delete(strLockFile);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion

    }
}
