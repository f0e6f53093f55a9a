/*
 * Packs and unpacks a compound project file through one shared static package object. Opening
 * extracts every part into a fresh random folder beside the file, renames the root model to match
 * the compound file name, installs bundled models and records the parts the user added. Saving or
 * editing reopens the package, replaces the root part, drops optional parts the user did not add,
 * and re-adds the associated, cost, model and zip files. Each package step goes through a wrapper
 * that swallows exceptions and does nothing when no package exists. The expected order is launch,
 * open, work on parts, close, release; DelTempCompoundDir removes the extract folder afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BelneLia.RensaVex.Infrastructure;
using System.Windows.Forms;
using BelneLia.RensaVex.Modules.Dialogs.ViewModels;
using BelneLia.RensaVex.Modules.Dialogs;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    public class HysysCompoundFile
    {
        #region Fields
        /// <summary>
        /// The one live package; null means not launched. LaunchCompositeDoc creates it only when
        /// null and ReleaseCompositeDoc drops it, so a method that launches it itself releases it
        /// again only if it did the launching.
        /// </summary>
        private static CompositeDoc.AspenPackage aspenPackage;
        /// <summary>
        /// Model names queued by AddACMModel; LoadACMModels packs them on save and then clears the
        /// list.
        /// </summary>
        static List<string> ACMModels;
        /// <summary>
        /// Folder name, with a trailing backslash, used for model files both in the package and in
        /// the extract folder; LoadACMModels matches part URIs against it as a substring.
        /// </summary>
        private const string sACMModelDir = "ACM_Models\\";
        //Files Added By User
        static List<FileToAdd> FilesAddedByUser;
        /// <summary>
        /// Random extract folder set by OpenCompoundFile; DelTempCompoundDir deletes it and resets
        /// this to null.
        /// </summary>
        private static string sTempCompoundDir;
        /// <summary>
        /// Folder of the last root file given to LoadRootFile, kept with a trailing backslash.
        /// </summary>
        private static string m_strRootDir;
        #endregion

        #region Methods -- Public Functions

        /// <summary>
        /// Adds a name only once, comparing case-insensitively, so Reactor and REACTOR count as one
        /// entry; the list is created on first use.
        /// </summary>
        public static void AddACMModel(string sModelName)
        {
            if (ACMModels == null)
            {
                ACMModels = new List<string>();
            }

            bool bFound = false;
            for (int i = 0; i < ACMModels.Count; i++)
            {
                if (string.Compare(ACMModels[i], sModelName, true) == 0)
                {
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                ACMModels.Add(sModelName);
            }
        } // AddACMModel

        /// <summary>
        /// A list that was never created is left null.
        /// </summary>
        public static void ClearACMModelList()
        {
            if (ACMModels != null)
            {
                ACMModels.Clear();
            }
        } // ClearACMModelList



        /// <summary>
        /// Launch the aspenPackage. Returns true if the launch successfully.
        /// </summary>
        static bool LaunchCompositeDoc()
        {
            // Returns true at once when the package already exists; a throwing constructor is
            // caught, a warning box is shown, and the result is false.
            bool bOk = true;
            if (aspenPackage == null)
            {
                try
                {
                    aspenPackage = new CompositeDoc.AspenPackage();
                }
                catch (Exception)
                {
                    aspenPackage = null;
                }

                if (aspenPackage == null)
                {
                    MessageBox.Show(BelneLia.RensaVex.Localization.Properties.Resources.FailedLoadCompositDoc,
                        "RensaVex", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bOk = false;
                }
            }
            return bOk;
        } // LaunchCompositeDoc

        /// <summary>
        /// Release the aspenPacke.
        /// </summary>
        static void ReleaseCompositeDoc()
        {
            if (aspenPackage != null)
            {
                // Only drops the reference; nothing is closed here, so callers close the package
                // first.
                aspenPackage = null;
            }
        } // ReleaseCompositeDoc

        public static void ClearFilesAddedByUser()
        {
            FilesAddedByUser = null;
        }

        /// <summary>
        /// The list is rebuilt from scratch on each call, so entries from a previously opened file
        /// never carry over.
        /// </summary>
        public static void CreateFilesAddedByUserList(string hsczfile, string directory)
        {
            bool bLaunch = false;
            FilesAddedByUser = new List<FileToAdd>();
            if (aspenPackage == null)
            {
                LaunchCompositeDoc();
                bLaunch = true;
            }

            try
            {
                Package_Open(hsczfile, FileMode.Open);
                if (aspenPackage != null)
                {
                    // Part properties are read by reflection. A part without an AddedByUser value
                    // of true, or lacking FilePath, Name or IsLinkOnly, is skipped rather than
                    // failing.
                    if (aspenPackage.GetParts() is Array parts)
                    {
                        foreach (var part in parts)
                        {
                            bool? bAddOnly = false;
                            var fiAddOnly = part.GetType().GetProperty("AddedByUser");
                            if (fiAddOnly != null)
                            {
                                var val = fiAddOnly.GetValue(part, null);
                                if (val != null)
                                {
                                    bAddOnly = val as bool?;
                                }
                            }
                            if (bAddOnly == true)
                            {
                                var fiPath = part.GetType().GetProperty("FilePath");
                                var fiFile = part.GetType().GetProperty("Name");
                                var fiLink = part.GetType().GetProperty("IsLinkOnly");
                                if (fiPath != null && fiFile != null && fiLink != null)
                                {
                                    var dirPath = fiPath.GetValue(part, null) as string;
                                    var isLink = fiLink.GetValue(part, null) as bool?;
                                    string sFullFileOnDisk = null;
                                    // Linked parts keep their own folder, while embedded ones were
                                    // extracted under directory. Example: directory C:\t\k3j9x2ab,
                                    // FilePath docs and Name a.pdf give C:\t\k3j9x2ab\docs\a.pdf;
                                    // a linked part with FilePath D:\ext gives D:\ext\a.pdf.
                                    if (isLink == true)
                                        sFullFileOnDisk = dirPath;
                                    else // for embedded files, they are stored in a sub directory
                                    {
                                        sFullFileOnDisk = directory;
                                        if (!string.IsNullOrWhiteSpace(dirPath))
                                            sFullFileOnDisk = sFullFileOnDisk + @"\" + dirPath;
                                    }
                                       
                                    sFullFileOnDisk = sFullFileOnDisk + @"\" + fiFile.GetValue(part, null);

                                    FileToAdd itemToAdd = new FileToAdd();
                                    itemToAdd.SetValue(sFullFileOnDisk, isLink);
                                    FilesAddedByUser.Add(itemToAdd);
                                }
                            }
                        }
                    }
                }
                // Any exception is swallowed, and the list keeps the entries added before it was
                // thrown.
                Package_Close();
            }
            catch (Exception)
            {
            }

            // Release only when this method did the launching, so a package launched by the caller
            // stays in place.
            if (bLaunch)
            {
                ReleaseCompositeDoc();
            }
        }

        /// <summary>
        /// Writes the list built by CreateFilesAddedByUserList back into a package file. Each new
        /// part is marked user-added so RemoveFile spares it. Does nothing when the list is null or
        /// empty.
        /// </summary>
        public static void AddFilesAddedByUser(string hsczfile)
        {
            if (FilesAddedByUser == null || FilesAddedByUser.Count == 0)
                return;

            bool bLaunch = false;
            if (aspenPackage == null)
            {
                LaunchCompositeDoc();
                bLaunch = true;
            }

            try
            {
                Package_Open(hsczfile, FileMode.Open);
                foreach (FileToAdd item in FilesAddedByUser)
                {
                    CompositeDoc.IPart part = null;
                    // Linked entries go through CreatePart with the full path; the others go
                    // through CreateEmbeddedPart, with the bare file name as the part name.
                    if (item.isLinked == true)
                    {
                        part = aspenPackage?.CreatePart(item.fullFilePath, "", false, true);
                    }
                    else
                    {
                        //this function needs full file path, NOT relative path
                        part = aspenPackage?.CreateEmbeddedPart(item.fullFilePath, "", false, Path.GetFileName(item.fullFilePath));
                    }
                    
                    // A null part, from a missing package or a failed create, is skipped.
                    if (part != null)
                        part.AddedByUser = true;
                }
                Package_Close();
            }
            catch (Exception)
            {
            }

            if (bLaunch)
            {
                ReleaseCompositeDoc();
            }
        }

        /// <summary>
        /// Package_Open
        /// </summary>
        static bool Package_Open(string filePath, FileMode mode)
        {
            // An open that throws is reported as false; with no package the call does nothing and
            // still reports true.
            bool bOk = true;
            try
            {
                aspenPackage?.Open(filePath, mode);
            }
            catch (Exception)
            {
                bOk = false;
            }

            return bOk;
        } // Package_Open

        /// <summary>
        /// Package_Open_2
        /// </summary>
        static bool Package_Open_2(string filePath, FileMode mode, bool checkWriteAccess)
        {
            // Same as Package_Open, but passes checkWriteAccess on to the package's Open overload;
            // EditCompoundFile relies on its false result.
            bool bOk = true;
            try
            {
                aspenPackage?.Open(filePath, mode, checkWriteAccess);
            }
            catch (Exception)
            {
                bOk = false;
            }

            return bOk;
        } // Package_Open_2

        /// <summary>
        /// Package_ShowManifest
        /// </summary>
        static bool Package_ShowManifest(IntPtr hWnd)
        {
            // Failures of the manifest call come back as false; with no package it does nothing
            // and returns true.
            bool bOk = true;
            try
            {
                aspenPackage?.ShowManifest(hWnd);
            }
            catch (Exception)
            {
                bOk = false;
            }
            return bOk;
        } // Package_ShowManifest

        /// <summary>
        /// Package_SaveToDirectory
        /// </summary>
        static bool Package_SaveToDirectory(string dirPath)
        {
            // An exception while saving to dirPath comes back as false.
            bool bOk = true;
            try
            {
                aspenPackage?.SaveToDirectory(dirPath);
            }
            catch (Exception)
            {
                bOk = false;
            }
            return bOk;
        } // Package_SaveToDirectory
    
        /// <summary>
        /// Package_RootUri
        /// </summary>
        static string Package_RootUri()
        {
            // Null when there is no package or reading the root URI throws; OpenCompoundFile
            // treats null as a failed open.
            string uriRoot = null;
            try
            {
                uriRoot = aspenPackage?.RootUri;
            }
            catch (Exception)
            {
            }
            return uriRoot;
        } // Package_RootUri

        /// <summary>
        /// Package_GetParts
        /// </summary>
        static CompositeDoc.IPart[] Package_GetParts()
        {
            // Null on a missing package or an error, which RemoveFile and LoadACMModels both treat
            // as zero parts.
            try
            {
                return aspenPackage?.GetParts();
            }
            catch (Exception)
            {
            }
            return null;
        } // Package_GetParts

        /// <summary>
        /// Package_CreatePartWithSpecifiedUri
        /// </summary>
        static object Package_CreatePartWithSpecifiedUri(string absPartUriInCompfile, string actualPathToFileOnDisk, string contentType, bool isRequired)
        {
            try
            {
                return aspenPackage?.CreatePartWithSpecifiedUri(absPartUriInCompfile, actualPathToFileOnDisk, contentType, isRequired);
            }
            catch (Exception)
            {
            }
            return null;
        } // Package_CreatePartWithSpecifiedUri

        /// <summary>
        /// Package_CreateEmbeddedPart
        /// </summary>
        static object Package_CreateEmbeddedPart(string absPathToFileOnDisk, string contentType, bool isRequired, string uriForPartInCompFile)
        {
            try
            {
                return aspenPackage?.CreateEmbeddedPart(absPathToFileOnDisk, contentType, isRequired, uriForPartInCompFile);
            }
            catch (Exception)
            {
            }
            return null;
        } // Package_CreateEmbeddedPart

        /// <summary>
        /// Package_CreateRootPartWithSpecifiedUri
        /// </summary>
        static object Package_CreateRootPartWithSpecifiedUri(string absPartUriInCompfile, string actualPathToFileOnDisk, string contentType)
        {
            // A null return, from a missing package or an exception, is how LoadRootFile detects
            // that the new root part was not created.
            try
            {
                return aspenPackage?.CreateRootPartWithSpecifiedUri(absPartUriInCompfile, actualPathToFileOnDisk, contentType);
            }
            catch (Exception)
            {
            }
            return null;
        } // Package_CreateRootPartWithSpecifiedUri

        /// <summary>
        /// Package_DeletePart
        /// </summary>
        static bool Package_DeletePart(string part)
        {
            bool bCanDel = true;
            try
            {
                // False when no package exists, through the null fallback, or when the delete
                // throws.
                bCanDel = aspenPackage?.DeletePart(part) ?? false;
            }
            catch (Exception)
            {
                bCanDel = false;
            }
            return bCanDel;
        } // Package_DeletePart

        /// <summary>
        /// Package_Close
        /// </summary>
        static bool Package_Close()
        {
            bool bResult = true;
            try
            {
                // False when there is nothing to close, or when Close throws.
                if (aspenPackage != null)
                {
                    aspenPackage?.Close();
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception)
            {
                bResult = false;
            }
            return bResult;
        } // Package_Close

        /// <summary>
        /// Part_Required
        /// </summary>
        static bool? Part_Required(CompositeDoc.IPart part)
        {
            // Null when the part is null or the property throws. Callers test for an explicit
            // false or true, so a null answer leaves the part untouched.
            bool? bRequired = null;
            try
            {
                bRequired = part?.IsRequired;
            }
            catch (Exception)
            {
            }
            return bRequired;
        } // Part_Required

        /// <summary>
        /// Part_AddedByUser //this is not for OOTB parts
        /// </summary>
        static bool? Part_AddedByUser(CompositeDoc.IPart part)
        {
            bool? bRequired = null;
            try
            {
                bRequired = part?.AddedByUser;
            }
            catch (Exception)
            {
            }
            return bRequired;
        } // Part_AddedByUser


        /// <summary>
        /// Part_GetUri
        /// </summary>
        static string Part_GetUri(CompositeDoc.IPart part)
        {
            // The URI is returned straight from inside the try; the null local is reached only
            // after an exception.
            string uri = null;
            try
            {
                return part?.Uri;
            }
            catch (Exception)
            {
            }
            return uri;
        } // Part_GetUri

        /// <summary>
        /// Part_IsRoot
        /// </summary>
        static bool? Part_IsRoot(CompositeDoc.IPart part)
        {
            bool? bRoot = null;
            try
            {
                bRoot = part?.IsRoot;
            }
            catch (Exception)
            {
            }
            return bRoot;
        } // Part_isRoot

        /// <summary>
        /// Extracts hsczfile into a fresh random folder under directory and returns the root model
        /// path there; on success directory is replaced by that folder. Example: C:\work with
        /// random name k3j9x2ab gives C:\work\k3j9x2ab. On the early returns directory keeps its
        /// original value and rootfile is null.
        /// </summary>
        public static bool OpenCompoundFile(IUnityContainer UnityContainer, string hsczfile, out string rootfile, ref string directory)
        {
            bool bOk = true;
            string curdir = directory;
            string uriRoot = string.Empty;
            // Launch CompositeDoc
            if (!LaunchCompositeDoc())
            {
                rootfile = null;
                directory = curdir;
                return false;
            }

            // Create Sub Folder
            if (CreateSubFolder(ref curdir))
            {
                // Read CompositeDoc
                try
                {
                    // Open, full extraction and close happen in one pass; only the root URI is
                    // kept from the package.
                    Package_Open(hsczfile, FileMode.Open);
                    Package_SaveToDirectory(curdir);
                    uriRoot = Package_RootUri();
                    Package_Close();
                }
                catch (Exception)
                {
                    bOk = false;
                }
            }
            else
            {
                // Reached when no extract folder could be created under directory; nothing is read
                // from the package.
                MessageBox.Show(BelneLia.RensaVex.Localization.Properties.Resources.NoWriteAccess + " " + directory + ".  " + BelneLia.RensaVex.Localization.Properties.Resources.MoveFile + " " + hsczfile + " " + BelneLia.RensaVex.Localization.Properties.Resources.ThenOpen, "RensaVex", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                bOk = false;

            }

            // Install ACM Model
            if (bOk)
                InstallACMModels(false, curdir, UnityContainer);

            // Release CompositeDoc
            ReleaseCompositeDoc();

            // The package was already released, so returning here leaves nothing alive.
            if (uriRoot == null)
            {
                rootfile = null;
                return false;
            }

            // Base names are compared case-sensitively. Example: Plant.hscz whose root part is
            // Base.hsc gets Base.hsc moved to Plant.hsc, with Base.mdb, Base.hch, Base.xml and the
            // matching folder renamed alongside.
            if (!Path.GetFileNameWithoutExtension(uriRoot).Equals(Path.GetFileNameWithoutExtension(hsczfile)))
            {
                string tempRootFile = Path.Combine(curdir, Path.GetFileName(uriRoot));
                string rootWithMdb = Path.ChangeExtension(tempRootFile, ".mdb");
                string rootWithHch = Path.ChangeExtension(tempRootFile, ".hch");
                string rootWithXml = Path.ChangeExtension(tempRootFile, ".xml");
                // Changing to an empty extension drops the text after the last dot, giving the
                // path checked as the folder that goes with the root file.
                string rootWithScenarios = Path.ChangeExtension(tempRootFile, Path.GetExtension(""));

                string newMdb = Path.Combine(curdir, Path.ChangeExtension(Path.GetFileName(hsczfile), ".mdb"));
                string newHsc = Path.Combine(curdir, Path.ChangeExtension(Path.GetFileName(hsczfile), ".hsc"));
                string newHch = Path.ChangeExtension(newHsc, ".hch");
                string newXml = Path.ChangeExtension(newHsc, ".xml");
                string newScenarios = Path.ChangeExtension(newHsc, Path.GetExtension(""));

                // Renaming happens only when the extracted root exists and none of the target
                // names are taken, so no extracted file is overwritten; otherwise the root keeps
                // its packaged name.
                bool fileExist = File.Exists(tempRootFile) && !File.Exists(newHsc);
                bool mdbExist = File.Exists(newMdb);
                bool hchExist = File.Exists(newHch);
                bool xmlExist = File.Exists(newXml);
                bool scenariosExist = Directory.Exists(newScenarios);

                if (fileExist && !mdbExist && !hchExist && !xmlExist && !scenariosExist)
                {
                    File.Move(tempRootFile, newHsc);

                    if (File.Exists(rootWithMdb))
                        File.Move(rootWithMdb, newMdb);

                    if (File.Exists(rootWithHch))
                        File.Move(rootWithHch, newHch);

                    if (File.Exists(rootWithXml))
                        File.Move(rootWithXml, newXml);

                    if (Directory.Exists(rootWithScenarios))
                        Directory.Move(rootWithScenarios, newScenarios);

                    rootfile = newHsc;
                }
                else
                {
                    rootfile = Path.Combine(curdir, Path.GetFileName(uriRoot));
                }

            }
            else
            {
                rootfile = Path.Combine(curdir, Path.GetFileName(uriRoot));
            }

            directory = curdir;
            // Recorded so that DelTempCompoundDir can remove this folder later.
            sTempCompoundDir = curdir;

            // Built while the extract folder is known, so embedded user files resolve inside it.
            if (bOk)
                CreateFilesAddedByUserList(hsczfile, directory);

            return bOk;
        } // OpenCompoundFile

        /// <summary>
        /// subDir is replaced by the new path even when creation fails, so callers must check the
        /// result before using it.
        /// </summary>
        static bool CreateSubFolder(ref string subDir)
        {
            // GetRandomFileName yields an 8.3 name such as k3j9x2ab.q1w, twelve characters long;
            // cutting the last four leaves the eight-character stem. New names are drawn until one
            // is unused under subDir.
            string subfolder = Path.GetRandomFileName();
            subfolder = subfolder.Substring(0, subfolder.Length - 4);
            var numberPat = Path.Combine(subDir, subfolder);

            bool folderCreated = false;
            try
            {
                while (Directory.Exists(numberPat))
                {
                    subfolder = Path.GetRandomFileName();
                    subfolder = subfolder.Substring(0, subfolder.Length - 4);
                    numberPat = Path.Combine(subDir, subfolder);
                }

                folderCreated = Directory.CreateDirectory(numberPat).Exists;
            }
            catch
            {
                folderCreated = false;
            }

            subDir = numberPat;

            return folderCreated;
        } // CreateSubFolder


        /// <summary>
        /// Delete temporary compound directory.
        /// </summary>
        public static void DelTempCompoundDir()
        {
            if (!string.IsNullOrEmpty(sTempCompoundDir))
            {
                // delete sub directory
                DirectoryInfo subdir = new DirectoryInfo(sTempCompoundDir);
                if (subdir.Exists)
                {
                    // The working directory moves to the parent first because Windows refuses to
                    // delete a folder that is the process's current directory. Errors are ignored,
                    // and the field is cleared either way.
                    try
                    {
                        // Sets the process working directory to the parent of the folder about to be deleted.
                        Environment.CurrentDirectory = subdir.Parent.FullName;
                        subdir.Delete(true);
                    }
                    catch (Exception)
                    { }
                }
                sTempCompoundDir = null;
            }
        }

        /// <summary>
        /// Rewrites an existing compound file in place. RemoveFile runs after the new root part is
        /// in and before the associated, cost, model and zip parts are re-added, so those fresh
        /// parts are not deleted again. Every failing step closes and releases the package before
        /// returning false.
        /// </summary>
        public static bool SaveCompoundFile(string hsczfile, string rootfile, string temprootfile, bool icarusrunning, 
            string costScenarioName, string tempizpFileName, string AOLzipFileName)
        {
            // Launch CompositeDoc
            if (!LaunchCompositeDoc())
            {
                return false;
            }

            //If file is ReadOnly: Prompt user with MessageBox and return.
            if (!CheckWriteAccesibility(hsczfile))
            {
                // The package was launched but not yet opened, so only a release is needed.
                ReleaseCompositeDoc();
                return false;
            }

            // Open CompositeDoc
            Package_Open(hsczfile, FileMode.Open);

            // Load Root File
            if (!LoadRootFile(rootfile, temprootfile))
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Remove Files
            RemoveFile();

            // Load Associated File
            if (!LoadAssociatedFile(rootfile, temprootfile))
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Load Icarus Files
            if (!LoadIcarusFiles(hsczfile, rootfile, icarusrunning, costScenarioName, tempizpFileName))
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Load ACM Models
            if (!LoadACMModels(hsczfile))
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            if (!LoadAOLFiles(hsczfile, rootfile, AOLzipFileName))
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            Package_Close();

            // Release CompositeDoc
            ReleaseCompositeDoc();

            return true;
        } // SaveCompoundFile

        /// <summary>
        /// Follows the same steps as SaveCompoundFile on apwzfile, but opens with a write-access
        /// check. Once every part is in place, it shows the package manifest dialog owned by hWnd
        /// before closing.
        /// </summary>
        public static bool EditCompoundFile(string apwzfile, string rootfile, string temprootfile, IntPtr hWnd, bool icarusrunning, 
            string costScenarioName, string tempizpFileName, string AOLzipFileName)
        {
            bool bOk = true;
            // Launch CompositeDoc
            if (!LaunchCompositeDoc())
            {
                return false;
            }

            // Create Path
            string curPath;
            if (apwzfile != null)
            {
                curPath = apwzfile;
            }
            else
            {
                return false;
            }

            //Check write access (also checking if file is corrupt or not)
            bOk = CheckWriteAccesibility(apwzfile);
            if (!bOk)
            {
                ReleaseCompositeDoc();
                return false;
            }
            //Open Package to access its content
            bOk = Package_Open_2(curPath, FileMode.Open, true);
            if (!bOk)
            {
                ReleaseCompositeDoc();
                return false;
            }

            // Load Root File
            bOk = LoadRootFile(rootfile, temprootfile);
            if (!bOk)
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Remove Files
            RemoveFile();

            // Load Associated File
            bOk = LoadAssociatedFile(rootfile, temprootfile);
            if (!bOk)
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Load Icarus Files
            bOk = LoadIcarusFiles(apwzfile, rootfile, icarusrunning, costScenarioName, tempizpFileName);
            if (!bOk)
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Load ACM Models
            bOk = LoadACMModels(apwzfile);
            bOk = LoadAOLFiles(apwzfile, rootfile, AOLzipFileName);
            if (!bOk)
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            // Show the Package Manifest dialog
            bOk = Package_ShowManifest(hWnd); 
            if (!bOk)
            {
                Package_Close();
                ReleaseCompositeDoc();
                return false;
            }

            Package_Close();

            // Release CompositeDoc
            ReleaseCompositeDoc();

            return bOk;
        } // EditCompoundFile

        /// <summary>
        /// isRequired follows icarusrunning. Example: rootfile C:\w\Plant.hsc with no scenario name
        /// gives C:\w\Plant\Scenario1\Scenario1.izp on disk and the part name
        /// Plant\Scenario1\Scenario1.izp. A tempizpFileName, when given, replaces only the disk
        /// path.
        /// </summary>
        static bool LoadIcarusFiles(string apwzfile, string rootfile, bool icarusrunning, string costScenarioName, string tempizpFileName)
        {
            bool bOk = true;

            bool isRequired = false;
            if (icarusrunning)
            {
                isRequired = true;
            }

            string izpScenarioName = costScenarioName;
            if (izpScenarioName == null)
            {
                izpScenarioName = "Scenario1";
            }

            string izpFileName = Path.GetDirectoryName(rootfile) + "\\" + Path.GetFileNameWithoutExtension(rootfile) + "\\" + izpScenarioName
                + "\\" + izpScenarioName + ".izp";

            string tempIzpName;

            if (tempizpFileName == null)
            {
                tempIzpName = izpFileName;
            }
            else
            {
                tempIzpName = tempizpFileName;
            }

            // When the file is missing, the old part is deleted instead, named from the compound
            // file's base name rather than the root's.
            if (File.Exists(tempIzpName))
            {
                string partName = Path.GetFileNameWithoutExtension(rootfile) + "\\" + izpScenarioName + "\\" + izpScenarioName + ".izp";
                Package_CreateEmbeddedPart(tempIzpName, "", isRequired, partName);
            }
            else
            {
                Package_DeletePart(Path.GetFileNameWithoutExtension(apwzfile) + "\\" + izpScenarioName + "\\" + izpScenarioName + ".izp");
            }

            // The .szp companion is looked for beside whichever .izp path was chosen, and is
            // handled the same way.
            tempIzpName = Path.ChangeExtension(tempIzpName, "szp");
            if (File.Exists(tempIzpName))
            {
                string partName = Path.GetFileNameWithoutExtension(rootfile) + "\\" + izpScenarioName + "\\" + izpScenarioName + ".szp";
                Package_CreateEmbeddedPart(tempIzpName, "", isRequired, partName);
            }
            else
            {
                Package_DeletePart(Path.GetFileNameWithoutExtension(apwzfile) + "\\" + izpScenarioName + "\\" + izpScenarioName + ".szp");
            }
            return bOk;
        } // LoadIcarusFiles

        /// <summary>
        /// Only an empty string returns early; a missing zip adds nothing either. A zip that exists
        /// is packed through AssociatedFileList as a required part named after the root, such as
        /// Plant.zip for Plant.hsc.
        /// </summary>
        static bool LoadAOLFiles(string hsczfile, string rootfile, string AOLzipFileName)
        {
            bool bOk = true;

            if (AOLzipFileName == "")
            {
                bOk = true;
                return bOk;
            }

            if (File.Exists(AOLzipFileName))
            {
                AssociatedFileList(rootfile, AOLzipFileName, "zip");
            }

            return bOk;
        } // LoadAOLFiles

        /// <summary>
        /// Works on the currently open package and deletes only parts that report not required, not
        /// user-added and not root. A null answer from any Part_ wrapper keeps the part.
        /// </summary>
        public static void RemoveFile()
        {
            CompositeDoc.IPart[] parts = Package_GetParts();

            long size = 0;
            if (parts != null)
            {
                size = parts.Length;
            }

            for (long ii = 0; ii < size; ii++)
            {
                CompositeDoc.IPart part = parts[ii];
                if (part != null)
                {
                    string uri = Part_GetUri(part);
                    bool? required = Part_Required(part);

                    bool? bAddByUser = Part_AddedByUser(part);
                    if (required == false && bAddByUser == false )
                    {
                        bool? bIsRoot = Part_IsRoot(part);
                        if (bIsRoot == false)
                        {
                            Package_DeletePart(uri);
                        }
                    }
                }
            }
        } // RemoveFile

        /// <summary>
        /// Opens with OpenOrCreate, so a missing file is created empty rather than reported; a file
        /// that cannot be opened for read and write throws and yields false.
        /// </summary>
        static bool CheckWriteAccesibility(string fname)
        {
            try
            {
                System.IO.FileStream fs = System.IO.File.Open(fname, FileMode.OpenOrCreate, FileAccess.ReadWrite);
                if (fs != null)
                {
                    fs.Close();
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }

        } // CheckWriteAccesibility

        /// <summary>
        /// Swaps the package root: the current root part is deleted, then a new one is made from
        /// temprootfile. Example: rootfile C:\w\k3j9x2ab\Plant.hsc gives the part name Plant.hsc.
        /// Returns false when the new root part comes back null.
        /// </summary>
        static bool LoadRootFile(string rootfile, string temprootfile)
        {
            // RootFile folder
            m_strRootDir = Path.GetDirectoryName(rootfile) + "\\";

            // Create rootfile
            string m_strRootFile = Path.ChangeExtension(rootfile, ".hsc");

            // temprootfile
            string m_strSrcRoot = temprootfile;

            // Remove rootfile
            try
            {
                var uriRoot = Package_RootUri();
                if (uriRoot != null)
                {
                    Package_DeletePart(uriRoot);
                }
            }
            catch
            {
                return false;
            }

            // Update root file from temprootfile
            try
            {
                string targetRootFile = Path.GetFileName(m_strRootFile);
                string srcRoot = m_strSrcRoot;
                if (Package_CreateRootPartWithSpecifiedUri(targetRootFile, srcRoot, "") == null)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        } // LoadRootFile

        static bool LoadAssociatedFile(string rootfile, string temprootfile)
        {
            // Update .hch file
            AssociatedFileList(rootfile, temprootfile, ".hch");

            // Update .xml file
            AssociatedFileList(rootfile, temprootfile, ".xml");

            return true;
        } // LoadAssociatedFile

        /// <summary>
        /// For .hch and .xml, the temp root's sibling is preferred and the root file's sibling is
        /// the fallback; for any other ext, temprootfile is taken as the file itself. Example: temp
        /// root C:\t\r.tmp with ext .hch tries C:\t\r.hch, then C:\w\Plant.hch.
        /// </summary>
        static void AssociatedFileList(string rootfile, string temprootfile, string ext)
        {
            bool isAdd = false;
            if (string.Compare(ext, ".hch", true) == 0 || string.Compare(ext, ".xml", true) == 0)
                isAdd = true;

            string associatedFile = null;
            if (isAdd)
            {
                associatedFile = Path.ChangeExtension(temprootfile, ext);
            }
            else
            {
                associatedFile = temprootfile;
            }

            if ( associatedFile != null)
            {
                if (!File.Exists(associatedFile) & isAdd)
                {
                    associatedFile = Path.ChangeExtension(rootfile, ext);
                }

                if (File.Exists(associatedFile))
                {
                    // The part is named after the root file with ext applied and is marked
                    // required. With ext zip, ChangeExtension supplies the dot, so Plant.hsc
                    // becomes Plant.zip.
                    string part = Path.ChangeExtension(Path.GetFileName(rootfile), ext);
                    try
                    {
                        Package_CreatePartWithSpecifiedUri(part, associatedFile, "", true);
                    }
                    catch
                    {
                    }
                }
            }
        } // AssociatedFileList

        /// <summary>
        /// First deletes every required part whose URI contains the ACM_Models folder, so models no
        /// longer queued do not linger. Each queued name found in the library is then saved as a
        /// .atmlz file in a scratch folder beside hsczfile and packed as ACM_Models\name.atmlz. The
        /// scratch folder is deleted and the queue cleared at the end.
        /// </summary>
        static bool LoadACMModels(string hsczfile)
        {
            // Remove or Add ACM Models
            CompositeDoc.IPart[] parts = Package_GetParts();
            long size = parts != null ? parts.Length : 0;
            for (long ii = 0; ii < size; ii++)
            {
                CompositeDoc.IPart part = parts[ii];
                if (part != null)
                {
                    string sUri = Part_GetUri(part);
                    var required = Part_Required(part);
                    if (required != null
                        && (bool)required)
                    {
                        // Case-sensitive substring match, for example ACM_Models\Reactor.atmlz.
                        if (sUri.IndexOf(sACMModelDir) >= 0)
                        {
                            Package_DeletePart(sUri);
                        }
                    }
                }
            }

            if (ACMModels == null || ACMModels.Count <= 0)
            {
                return true;
            }

            // Choose ACM Model save dir
            string sHscCurDir = Path.GetDirectoryName(hsczfile);

            // If no random folder can be made, the ACM_Models folder beside hsczfile is used
            // instead. Whichever folder is chosen is deleted recursively at the end.
            if (!CreateSubFolder(ref sHscCurDir))
            {
                sHscCurDir = Path.Combine(Path.GetDirectoryName(hsczfile), sACMModelDir);
            }

            for (int i = 0; i < ACMModels.Count; i++)
            {
                // A name is tried as a model first, then as a reaction; a name found as neither is
                // skipped.
                object ACM_Model = ACMModelLibraryHelper.ACM_FindModel(ACMModels[i]);
                if (ACM_Model == null)
                {
                    ACM_Model = ACMModelLibraryHelper.ACM_FindReaction(ACMModels[i]);
                }

                if (ACM_Model != null)
                {
                    string sModelPathName = Path.Combine(sHscCurDir, ACMModels[i]) + ".atmlz";
                    ACMModelLibraryHelper.ACM_ModelSaveTo(ACM_Model, sModelPathName, true);

                    if (File.Exists(sModelPathName))
                    {
                        Package_CreatePartWithSpecifiedUri(Path.Combine(sACMModelDir, ACMModels[i]) + ".atmlz",
                            sModelPathName, string.Empty, true);
                    }
                }
            }

            try
            {
                Directory.Delete(sHscCurDir, true);
            }
            catch
            { }

            // After clearing, a second save packs no models unless AddACMModel is called again.
            ACMModels.Clear();

            return true;
        }

        /// <summary>
        /// Installs each .atmlz found directly in the ACM_Models folder under sWorkDir. Names
        /// absent from the library are installed outright, and entries whose version and revision
        /// id both match are skipped. The rest are collected as conflicts: interactive runs let the
        /// user choose in a dialog, while with bAutomation each conflict is installed when the
        /// library copy sorts older.
        /// </summary>
        static bool InstallACMModels(bool bAutomation, string sWorkDir, IUnityContainer UnityContainer)
        {
            // Choose ACM Model save dir
            string sHscCurDir = Path.Combine(sWorkDir, sACMModelDir);

            List<string> existedModels = new List<string>();
            List<bool> installFlags = new List<bool>();
            string sModelsInfo = string.Empty;

            try
            {
                // The trailing backslash is trimmed only for the existence test; GetFiles then
                // lists the top level only.
                if (Directory.Exists(sHscCurDir.TrimEnd(new char[] { '\\' })))
                {
                    string[] files = Directory.GetFiles(sHscCurDir, "*.atmlz", SearchOption.TopDirectoryOnly);
                    foreach (string file in files)
                    {
                        string filename = Path.GetFileNameWithoutExtension(file);

                        object ACM_Model = ACMModelLibraryHelper.ACM_FindModel(filename);
                        if (ACM_Model == null)
                        {
                            ACM_Model = ACMModelLibraryHelper.ACM_FindReaction(filename);
                        }

                        if (ACM_Model == null)
                        {
                            ACMModelLibraryHelper.ACM_InstallModel(file, true);
                        }
                        else
                        {
                            object ACM_Model_File = ACMModelLibraryHelper.ACM_OpenModelFile(file);
                            string sModelFileVers = ACMModelLibraryHelper.ACM_GetModelProperty(ACM_Model_File, "Version");
                            string sModelLibVers = ACMModelLibraryHelper.ACM_GetModelProperty(ACM_Model, "Version");

                            // Versions and timestamps are compared as case-insensitive strings,
                            // not numbers, so 1.10 sorts before 1.9.
                            int iCompVers = string.Compare(sModelLibVers, sModelFileVers, true);
                            if (iCompVers == 0)
                            {
                                string sModelFileGuid = ACMModelLibraryHelper.ACM_GetModelProperty(ACM_Model_File, "RevisionGuid");
                                string sModelLibGuid = ACMModelLibraryHelper.ACM_GetModelProperty(ACM_Model, "RevisionGuid");
                                if (string.Compare(sModelLibGuid, sModelFileGuid, true) == 0)
                                {
                                    continue;
                                }
                            }

                            string sModelFileTimestamp = ACMModelLibraryHelper.ACM_GetModelProperty(ACM_Model_File, "Timestamp");
                            string sModelLibTimestamp = ACMModelLibraryHelper.ACM_GetModelProperty(ACM_Model, "Timestamp");

                            // The conflict text holds one record per model, joined by |, each in
                            // the form name,libVersion,libTimestamp,fileVersion,fileTimestamp,Yes
                            // or No, for example Reactor,1.0,T1,1.1,T2,Yes.
                            if (!string.IsNullOrEmpty(sModelsInfo))
                            {
                                sModelsInfo += "|";
                            }

                            sModelsInfo += filename;
                            sModelsInfo += ",";
                            sModelsInfo += sModelLibVers;
                            sModelsInfo += ",";
                            sModelsInfo += sModelLibTimestamp;
                            sModelsInfo += ",";
                            sModelsInfo += sModelFileVers;
                            sModelsInfo += ",";
                            sModelsInfo += sModelFileTimestamp;
                            sModelsInfo += ",";

                            int iCompTimestamp = string.Compare(sModelLibTimestamp, sModelFileTimestamp, true);
                            // Yes when the library version sorts lower, or the versions match and
                            // the library timestamp sorts lower; library 1.0 against file 1.1
                            // gives Yes.
                            if (iCompVers < 0 || (iCompVers == 0 && iCompTimestamp < 0))
                            {
                                sModelsInfo += "Yes";
                            }
                            else
                            {
                                sModelsInfo += "No";
                            }

                            // existedModels and installFlags grow in step, so flag i refers to
                            // file i.
                            existedModels.Add(file);

                            if (bAutomation)
                            {
                                bool bInstall = (iCompVers < 0 || (iCompVers == 0 && iCompTimestamp < 0));
                                installFlags.Add(bInstall);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure mid-scan is logged, and the conflicts gathered before it are still
                // handled below.
                ExceptionHelper.Log(e, UnityContainer, SystemEnvironment.ApplicationName, "HysysCompoundFile.InstallACMModels", false);
            }

            if (existedModels.Count <= 0)
            {
                return true;
            }

            if (!bAutomation)
            {
                ACMModelConflictsDlg dlg = new ACMModelConflictsDlg(sModelsInfo, UnityContainer);
                bool? result = dlg.ShowDialog();
                // Without a true result installFlags stays empty, so no conflicting model is
                // installed; the dialog's flags are read by index against existedModels.
                if (result == true)
                {
                    installFlags = dlg.ModelInstallFlags;
                }
            }

            for (int i = 0; i < installFlags.Count; i++)
            {
                if (installFlags[i])
                {
                    ACMModelLibraryHelper.ACM_InstallModel(existedModels[i], true);
                }
            }

            return true;
        } // InstallACMModels

        #endregion

        /// <summary>
        /// One user-added file: its full path on disk and whether it was a linked rather than
        /// embedded part, as read by CreateFilesAddedByUserList and replayed by
        /// AddFilesAddedByUser.
        /// </summary>
        public class FileToAdd
        {
            public string fullFilePath;
            public bool? isLinked;
            public void SetValue(string nm, bool? isl)
            {
                fullFilePath = nm;
                isLinked = isl;
            }
        }
    }

}
