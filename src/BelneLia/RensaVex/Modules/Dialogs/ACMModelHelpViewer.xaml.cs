/*
 * Shows a model's help content in an embedded browser. It opens the given package, writes its root
 * part to disk and points the browser at the written file. It first tries the folder of the active
 * case file; if no folder can be derived or that save fails, it creates a randomly named folder
 * under the local application data Temp folder and writes there. On close it clears the browser
 * source, then deletes the written file and any folder this dialog created. The fields carry this
 * cleanup state from the constructor to the close handler.
 */
using System;
using System.Windows;

using HysysShell;
using BelneLia.RensaVex.Infrastructure;
using System.IO;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Localization;
using BelneLia.CompositeDoc;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Dialog to view help files for click in model
    /// </summary>
    public partial class ACMModelHelpViewer : Window
    {
        /// <summary>
        /// Path of the file written to disk, which the close handler deletes when it is non-empty.
        /// In the fallback it is set even if the save then returns false.
        /// </summary>
        private string sExtractedFile = string.Empty;

        /// <summary>
        /// Becomes true only after the temporary folder is created, so the close handler removes
        /// only a folder made by this dialog.
        /// </summary>
        bool bfDirCreated = false;

        /// <summary>
        /// Stays null until the fallback runs, and is reset to null when creating the folder raises
        /// IOException.
        /// </summary>
        string sTempHelpDir;

        /// <summary>
        /// Active document, which supplies the case path and the container used for logging.
        /// </summary>
        private HysysDocument doc;

        /// <summary>
        /// Constructor
        /// </summary>
        public ACMModelHelpViewer(string sModelType, string sModelVersion, string sHelpFile, HysysShellWindow shell)
        {
            InitializeComponent();

            Window win = shell as Window;
            Owner = win;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Title = string.Format(HysysShellDialogsResource.ACMModelHelpDialogTitle, sModelType);
            AspenPackage openDoc = new AspenPackage();

            // Everything below, including setting the browser source, happens only when the
            // package opens; otherwise the browser stays empty and no cleanup is needed.
            if (openDoc.Open(sHelpFile, FileMode.Open) == true)
            {
                string sFileName = openDoc.RootPart.Name;

                HysysApplication.HysysApplication hysys = shell.Application as HysysApplication.HysysApplication;
                doc = hysys.ActiveDocument as HysysDocument;
                //Get hysys case file name and extract files to this path location
                string sFilepath = "";
                string sCaseFilePath = doc.CaseFilePath;
                string sCaseFileName = doc.Case.CaseFileName;
                sExtractedFile = string.Empty;

                if (!string.IsNullOrEmpty(sCaseFilePath) && !string.IsNullOrEmpty(sCaseFileName))
                {
                    // The folder is found by cutting the case path at the first occurrence of the
                    // case file name. For example, "C:\Cases\run.hsc" with name "run.hsc" gives
                    // idx 9 and folder "C:\Cases\", including its trailing separator. A result of
                    // -1 (not found) or 0 (no folder part) leaves sExtractedFile empty.
                    int idx = sCaseFilePath.IndexOf(sCaseFileName);
                    if (idx > 0)
                    {
                        sFilepath = sCaseFilePath.Remove(idx);
                        if (!string.IsNullOrEmpty(sFilepath))
                        {
                            sExtractedFile = sFilepath + sFileName;
                        }
                    }
                }

                bool bExtracted = false;
                if (!string.IsNullOrEmpty(sExtractedFile))
                {
                    try
                    {
                        // A SystemException from this save is swallowed and leaves bExtracted
                        // false, so the temporary-folder fallback runs.
                        if (openDoc.RootPart.SaveToFile(sExtractedFile) == true)
                        {
                            wBrowser.Source = new Uri(sExtractedFile);
                            bExtracted = true;
                        }
                    }
                    catch (SystemException)
                    {
                        // Silently fail and continue
                    }
                }

                if (bExtracted == false && string.IsNullOrEmpty(sTempHelpDir))
                {
                    // if hysys case path is null, eventually, we need to copy it into temp folder
                    string sFileName2 = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                    string sTempPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "Temp");
                    sTempHelpDir = Path.Combine(sTempPath, sFileName2);
                    try
                    {
                        Directory.CreateDirectory(sTempHelpDir);
                        bfDirCreated = true;
                        sExtractedFile = Path.Combine(sTempHelpDir, sFileName);
                        try
                        {
                            //save doc to disk
                            if (openDoc.RootPart.SaveToFile(sExtractedFile) == true)
                            {
                                wBrowser.Source = new Uri(sExtractedFile);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Save failures in the temporary folder are only logged; the folder is
                            // still flagged for deletion on close.
                            ExceptionHelper.Log(ex, doc?.UnityContainer, SystemEnvironment.ApplicationName, "ACMModelHelpViewer ctor()", false);
                        }
                    }
                    catch (IOException)
                    {
                        // When the folder cannot be created, bfDirCreated stays false and nothing
                        // is shown in the browser.
                        sTempHelpDir = null;
                    }
                }
                // The browser reads the file on disk, so the package can be closed once extraction
                // is done.
                openDoc.Close();
            }
        }


        /// <summary>
        /// Called when window loaded
        /// </summary>
        private void OnDialogLoaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Called when window closed
        /// </summary>
        private void OnDialogClosed(object sender, EventArgs e)
        {
            wBrowser.Source = null; // Must be done for files to get deleted!
            // Clean up any Extraced file and temp folder.
            if (string.IsNullOrEmpty(sExtractedFile) == false)
            {
                try
                {
                    // A failed delete is logged and does not stop the folder cleanup below.
                    File.Delete(sExtractedFile);
                }
                catch (Exception ex)
                {
                    ExceptionHelper.Log(ex, doc?.UnityContainer, SystemEnvironment.ApplicationName, "ACMModelHelpViewer.OnDialogClosed", false);
                }
            }
            if (bfDirCreated == true)
            {
                try
                {
                    // Without the recursive flag this removes only an empty folder, so it relies
                    // on the file delete above having succeeded; otherwise the error is logged and
                    // the folder remains.
                    Directory.Delete(sTempHelpDir);

                }
                catch (Exception ex)
                {
                    ExceptionHelper.Log(ex, doc?.UnityContainer, SystemEnvironment.ApplicationName, "ACMModelHelpViewer.OnDialogClosed", false);
                }
            }
        }
    }
}
