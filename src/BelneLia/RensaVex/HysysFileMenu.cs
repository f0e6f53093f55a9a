/*
 * Builds the data trees behind the application's file-menu pages: open, new, export, tools, print
 * and open cases. Each page is a tree of FileMenuItemData nodes whose Type selects how the node is
 * laid out. Most nodes get their Command through a one-way binding to a property path on the shell
 * window, with a DisableCommandFallback used whenever that path can't be resolved. The
 * recent-files tab comes from the application's most-recently-used list, which is filtered to
 * existing files and deduplicated. The Examples and Training tabs are filled later and
 * asynchronously from CfsClient content, and are removed when nothing comes back. The methods keep
 * no state between calls, so each call builds a fresh tree.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using System.IO;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Microsoft.Practices.Composite.Presentation.Commands;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.HysysApplication;
using HysysShell;
using BelneLia.RensaVex.Modules.InContextGuidance;
using BelneLia.InContextGuidance.CfsNet;
using BelneLia.InContextGuidance.ExchangeIntegration;
using BelneLia.Engineering.Controls.FileMenu;
using BelneLia.LanroVex.MMControls;
using Images = HysysShell.Images;

namespace BelneLia.RensaVex
{
    public class HysysFileMenu
    {
        /// <summary>
        /// Platform-invoke declaration of the Win32 ShellExecute function in shell32.dll; the
        /// parameters map in order onto the native signature, and the returned IntPtr carries the
        /// native result, where values greater than 32 mean success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("shell32.dll", EntryPoint = "ShellExecute")]

        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
        /// <summary>
        /// Creates the open menu item control.
        /// </summary>
        /// <param name="shellWindow">The shell window.</param>
        /// <returns></returns>
        public static List<FileMenuItemData> CreateOpenMenuItemControl(HysysShellWindow shellWindow)
        {
            // Gets two top-level nodes: a Category node holding the open buttons, and a TabControl
            // node holding the recent-files and template tabs. Unlike the other builders, this one
            // returns the raw list instead of a FileMenuControl, so the caller decides how to host
            // it.
            List<FileMenuItemData> items = new List<FileMenuItemData>();

            // Top-level Category node; the two buttons below are added as its children, not to
            // items directly.
            FileMenuItemData fileData = new FileMenuItemData { Type = FileMenuItemType.Category, Title = "HL", Description = "", Uid = "HorizontalList" };
            items.Add(fileData);

            FileMenuItemData openCaseLeft = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.OpenCase, Uid = "OpenCase", TooltipTitle = HysysShellRes.OpenCase, Tooltip = HysysShellRes.OpenSavedCase };
            // The path is resolved against shellWindow, first through its Application property and
            // then FileOpenCommand; if any step is null, WPF uses the fallback command instead.
            openCaseLeft.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileOpenCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            fileData.Children.Add(openCaseLeft);

            FileMenuItemData openOasisLeft = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.OpenLocalExample, Uid = "OpenLocalExample", TooltipTitle = HysysShellRes.OpenLocalExample, Tooltip = HysysShellRes.TooltipOpenLocalExample };
            // This path is bound directly on the shell window, not through Application, so it
            // keeps working while Application is unset.
            openOasisLeft.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("ShowExamplesCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            fileData.Children.Add(openOasisLeft);

            // AddExampleItems and AddTrainingItems take a tab-control node of this kind and later
            // add or remove their own tabs on it.
            FileMenuItemData tabcontrolRight = new FileMenuItemData { Type = FileMenuItemType.TabControl, Uid = "OpenCaseTabControl" };
            items.Add(tabcontrolRight);

            FileMenuItemData caseList = new FileMenuItemData { Type = FileMenuItemType.SideItems, Title = HysysShellRes.RecentModels, Tooltip = HysysShellRes.TooltipRecent, Uid = "RecentModels", Width = 200 };

            // GetRecentCases is a lazy iterator, so the MRU list is read and filtered only when
            // the foreach below enumerates it.
            var fileList = GetRecentCases();
            // Holds the paths already shown so duplicates are skipped case-insensitively; for
            // example, "C:\Plant\A.hsc" followed by "c:\plant\a.HSC" keeps only the first.
            List<string> uniqueList = new List<string>();

            foreach (RecentFileItem item in fileList)
            {
                // The existence check is repeated here because the file could disappear between
                // the iterator's check and this point; Contains with a comparer is the LINQ
                // overload and scans the list linearly.
                if (System.IO.File.Exists(item.FilePath) && !uniqueList.Contains(item.FilePath, StringComparer.OrdinalIgnoreCase))
                {
                    uniqueList.Add(item.FilePath);
                    // The title puts the file name and modified time on two lines,
                    // CommandParameter passes the full path to FileOpenCommand, and Description
                    // shows the containing folder.
                    FileMenuItemData menuItem = new FileMenuItemData { Type = FileMenuItemType.SideMenu, Title = item.FileName + Environment.NewLine + item.ModifiedTime, Image = GetFileIcon256(item.FilePath), CommandParameter = item.FilePath, Description = Path.GetDirectoryName(item.FilePath) };
                    menuItem.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileOpenCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                    caseList.Children.Add(menuItem);
                }
            }

            // The recent tab is added even when no file survived the filter, so it then appears
            // with no entries.
            tabcontrolRight.Children.Add(caseList);

            FileMenuItemData templateList = new FileMenuItemData { Type = FileMenuItemType.SideItems, Title = HysysShellRes.OpenFromTemplate, Tooltip = HysysShellRes.TooltipOpenFromTemplate, Uid = "OpenFromTemplate", Width = 200 };

            // Three lookups share the same keys; the loop walks dicditle, so every key in it must
            // also exist in dicDescription and dicImage, or the indexer throws
            // KeyNotFoundException.
            Dictionary<string, string> dicditle = new Dictionary<string, string>();
            dicditle.Add("TPL", HysysShellRes.OpenTemplate);
            dicditle.Add("COL", HysysShellRes.Column);
            dicditle.Add("Reformer", HysysShellRes.Reformer);
            dicditle.Add("HCR", HysysShellRes.Hydrocracker);
            dicditle.Add("RHP", HysysShellRes.ResidHydroprocessor);
            dicditle.Add("FCC", HysysShellRes.CatCracker);
            dicditle.Add("SRU", HysysShellRes.SRU);
            dicditle.Add("dyn", HysysShellRes.DynAnalysis);
            dicditle.Add("hfl", HysysShellRes.CutCopyPaste);

            Dictionary<string, string> dicDescription = new Dictionary<string, string>();
            dicDescription.Add("TPL", HysysShellRes.OpenSavedTemp);
            dicDescription.Add("COL", HysysShellRes.OpenSavedColTemp);
            dicDescription.Add("Reformer", HysysShellRes.OpenSavedRefTemp);
            dicDescription.Add("HCR", HysysShellRes.OpenSavedHydTemp);
            dicDescription.Add("RHP", HysysShellRes.OpenSavedResidHydTemp);
            dicDescription.Add("FCC", HysysShellRes.OpenSavedFCCTemp);
            dicDescription.Add("SRU", HysysShellRes.OpenSavedSRUTemp);
            dicDescription.Add("dyn", HysysShellRes.OpenSavedDYNTemp);
            dicDescription.Add("hfl", HysysShellRes.ImportHFLFile);

            Dictionary<string, ImageSource> dicImage = new Dictionary<string, ImageSource>();
            dicImage.Add("TPL", Images.ImageResources.TemplateFolder);
            dicImage.Add("COL", Images.ImageResources.TemplateColumn);
            dicImage.Add("Reformer", Images.ImageResources.TemplateReformer);
            dicImage.Add("HCR", Images.ImageResources.TemplateHydrocracker);
            dicImage.Add("RHP", Images.ImageResources.ResidHydroProcessor);
            dicImage.Add("FCC", Images.ImageResources.TemplateFCC);
            dicImage.Add("SRU", Images.ImageResources.TemplateSulfurRecoveryUnit);
            dicImage.Add("dyn", Images.ImageResources.TemplateCompressorSurge);
            dicImage.Add("hfl", Images.ImageResources.TemplateFolder);

            foreach (var item in dicditle)
            {
                // The key itself, for example "COL", becomes the CommandParameter, so
                // FileOpenAsCommand receives a template key rather than a file path.
                FileMenuItemData menuItem = new FileMenuItemData { Type = FileMenuItemType.SideMenu, Title = item.Value, Description = dicDescription[item.Key], Image = dicImage[item.Key], CommandParameter = item.Key };
                menuItem.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileOpenAsCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                templateList.Children.Add(menuItem);
            }

           
            tabcontrolRight.Children.Add(templateList);

            return items;
        }
        /// <summary>
        /// Adds the example items.
        /// </summary>
        /// <param name="tabcontrol">The tab control.</param>
        /// <returns></returns>
        public static async Task AddExampleItems(FileMenuItemData tabcontrol)
        {
            // GetExamplesItems returns an empty list on any failure, so a failed download and an
            // empty result both lead to the removal branch; because there is no
            // ConfigureAwait(false), code after the await resumes on the caller's synchronization
            // context.
            List<FileMenuItemData> items = await GetExamplesItems();
            if (items.Count > 0)
            {
                FileMenuItemData examples = new FileMenuItemData { Type = FileMenuItemType.SideItems, Title = HysysShellRes.NewFromExamples, Tooltip = HysysShellRes.TooltipWebExample, Uid = "Examples", Width = 200 };
                foreach (FileMenuItemData item in items)
                {
                    examples.Children.Add(item);
                }
                // Update receives a freshly built Examples tab node holding all downloaded
                // entries.
                tabcontrol.Update(new List<FileMenuItemData>() { examples });
            }
            else
            {
                // Remove is given a newly built node with the same Uid and title as the tab to
                // drop, not the tab instance itself.
                FileMenuItemData examples = new FileMenuItemData { Type = FileMenuItemType.SideItems, Title = HysysShellRes.NewFromExamples, Uid = "Examples" };
                tabcontrol.Remove(new List<FileMenuItemData>() { examples });
            }
        }

        /// <summary>
        /// Tasks the add training items.
        /// </summary>
        /// <param name="tabcontrol">The tab control.</param>
        /// <returns></returns>
        public static async Task AddTrainingItems(FileMenuItemData tabcontrol)
        {
            // Follows the same pattern as AddExampleItems, with the content list from
            // GetTrainingItems and the Uid "Training".
            List<FileMenuItemData> items = await GetTrainingItems();
            if (items.Count > 0)
            {
                FileMenuItemData training = new FileMenuItemData { Type = FileMenuItemType.SideItems, Title = HysysShellRes.Training, Tooltip = HysysShellRes.TooltipTraining, Uid = "Training", Width = 200 };
                foreach (FileMenuItemData item in items)
                {
                    training.Children.Add(item);
                }
                tabcontrol.Update(new List<FileMenuItemData>() { training });
            }
            else
            {
                // The node passed to Remove identifies the Training tab by the same Uid, title and
                // tooltip used when adding it.
                FileMenuItemData training = new FileMenuItemData { Type = FileMenuItemType.SideItems, Title = HysysShellRes.Training, Tooltip = HysysShellRes.TooltipTraining, Uid = "Training" };
                tabcontrol.Remove(new List<FileMenuItemData>() { training });
            }
        }

        /// <summary>
        /// Gets the most recent files from application settings
        /// </summary>
        /// <returns>Most recent cases</returns>
        private static IEnumerable<RecentFileItem> GetRecentCases()
        {
            // A null MRU list yields an empty sequence rather than throwing; each existing path
            // yields a RecentFileItem built with its 32-pixel icon.
            if (SystemEnvironment.MostRecentlyUsedFiles != null)
            {
                foreach (string filePath in SystemEnvironment.MostRecentlyUsedFiles)
                {
                    if (File.Exists(filePath))
                    {
                        yield return new RecentFileItem(filePath,  GetFileIcon(filePath));
                    }

                }
            }
        }

        private static ImageSource GetFileIcon256(string filePath)
        {
            // The extension is upper-cased so the match ignores case; for example, "plant.Hscz"
            // gives ".HSCZ" and the compound icon, while any other extension, or none, gets the
            // HFL icon.
            switch (Path.GetExtension(filePath).ToUpper())
            {
                case ".HSC":
                    return Images.ImageResources.HysysCase256;
                
                case ".XML":
                    return Images.ImageResources.HysysXML256;
                case ".HSCZ":
                    return Images.ImageResources.HysysCompound256;
                default:
                    return Images.ImageResources.HysysHFL256;
            }
        }



        private static ImageSource GetFileIcon(string filePath)
        {
            // Uses the same extension matching as GetFileIcon256 but picks the 32-pixel images,
            // and unknown extensions fall back to the case icon.
            switch (Path.GetExtension(filePath).ToUpper())
            {
                case ".HSC":
                    return Images.ImageResources.AspenHysyCase32;
                 
                case ".XML":
                    return Images.ImageResources.AspenHysyXMLCase32;
                case ".HSCZ":
                    return Images.ImageResources.RensaVexCompound32;
                default:
                    return Images.ImageResources.AspenHysyCase32;
            }
        }

        /// <summary>
        /// Creates the new menu item control.
        /// </summary>
        /// <param name="shellWindow">The shell window.</param>
        /// <returns></returns>
        public static FileMenuControl CreateNewMenuItemControl(HysysShellWindow shellWindow)
        {
            // Builds the new page as two entries: a plain new-case command, and a
            // MenuWithSelectSideItems node whose children are the template choices.
            FileMenuControl menuItem = new FileMenuControl();
            List<FileMenuItemData> items = new List<FileMenuItemData>();

            FileMenuItemData newCaseLeft = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.TextCreateNewCase, Uid = "CreateNewCase" };
            newCaseLeft.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileNewCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(newCaseLeft);

            FileMenuItemData newTemplateLeft = new FileMenuItemData { Type = FileMenuItemType.MenuWithSelectSideItems, Title = HysysShellRes.NewCaseFromTemplate, Uid = "NewCaseFromTemplate" };
            // Has the same keys and images as the open page's template list, except that there is
            // no "hfl" entry; the three lookups must share their keys for the same reason as
            // there.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("TPL", HysysShellRes.NewTemp);
            dic.Add("COL", HysysShellRes.Column);
            dic.Add("Reformer", HysysShellRes.Reformer);
            dic.Add("HCR", HysysShellRes.Hydrocracker);
            dic.Add("RHP", HysysShellRes.ResidHydroprocessor);
            dic.Add("FCC", HysysShellRes.CatCracker);
            dic.Add("SRU", HysysShellRes.SRU);
            dic.Add("dyn", HysysShellRes.DynAnalysis);

            Dictionary<string, string> dicDescription = new Dictionary<string, string>();
            dicDescription.Add("TPL", HysysShellRes.CreateTemp);
            dicDescription.Add("COL", HysysShellRes.CreateColTemp);
            dicDescription.Add("Reformer", HysysShellRes.CreateRefTemp);
            dicDescription.Add("HCR", HysysShellRes.CreateHydTemp);
            dicDescription.Add("RHP", HysysShellRes.CreateResidHydTemp);
            dicDescription.Add("FCC", HysysShellRes.CreateFCCTemp);
            dicDescription.Add("SRU", HysysShellRes.CreateSRUTemp);
            dicDescription.Add("dyn", HysysShellRes.CreateDynTemp);

            Dictionary<string, ImageSource> dicImage = new Dictionary<string, ImageSource>();
            dicImage.Add("TPL", Images.ImageResources.TemplateFolder);
            dicImage.Add("COL", Images.ImageResources.TemplateColumn);
            dicImage.Add("Reformer", Images.ImageResources.TemplateReformer);
            dicImage.Add("HCR", Images.ImageResources.TemplateHydrocracker);
            dicImage.Add("RHP", Images.ImageResources.ResidHydroProcessor);
            dicImage.Add("FCC", Images.ImageResources.TemplateFCC);
            dicImage.Add("SRU", Images.ImageResources.TemplateSulfurRecoveryUnit);
            dicImage.Add("dyn", Images.ImageResources.TemplateCompressorSurge);

            foreach (var item in dic)
            {
                // As on the open page, the key is passed as CommandParameter, here to
                // FileNewAsCommand.
                FileMenuItemData templateItem = new FileMenuItemData { Type = FileMenuItemType.SideMenu, Title = item.Value, Description = dicDescription[item.Key], Image = dicImage[item.Key], CommandParameter = item.Key };
                templateItem.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileNewAsCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                newTemplateLeft.Children.Add(templateItem);
            }
            items.Add(newTemplateLeft);

            menuItem.SetData(items);
            return menuItem;
        }

        public static async Task<List<FileMenuItemData>> GetExamplesItems()
        {
            // The list is filled item by item, so if an exception is caught partway through, the
            // entries built before it are still returned.
            List<FileMenuItemData> items = new List<FileMenuItemData>();
            try
            {
                // Builds a guidance context id from the numeric argument, then asks CfsClient for
                // the content indexed under that id for the product and version given; a null Data
                // value leaves the list empty.
                string inContextID = InContextGuidanceManager.GenerateInContextId(new InContextGuidanceContextIdGenerationArgs(49700));
                IndexedContent ic = (await CfsClient.GetIndexedContentAsync(CfsProductName.HYSYS, CfsProductVersion.V80, inContextID)).Data;
                if (ic != null)
                {
                    foreach (IndexedContentItem iitem in ic.ContextItems)
                    {
                        // Each entry gets its own command, which opens the URL it is given through
                        // ExchangeAdapter; exceptions from the browser launch are caught inside
                        // the command, so they never leave Execute.
                        DelegateCommand<string> command = new DelegateCommand<string>((url) =>
                        {
                            try
                            {
                                ExchangeAdapter.Default.OpenBrowser(url);
                            }
                            catch (Exception ex)
                            {
                            }

                        }
                        );
                        // The content item's URL becomes the CommandParameter, and that is the url
                        // the command's delegate receives.
                        var menuItem = new FileMenuItemData { Type = FileMenuItemType.SideMenu, Title = iitem.Title, Description = iitem.Description, Command = command, CommandParameter = iitem.URL };
                        // The image is bound to the content item's LargeIcon property through WPF
                        // binding instead of being read once into Image.
                        menuItem.SetBinding(FileMenuItemData.ImageProperty, new Binding { Source = iitem, Path = new PropertyPath("LargeIcon") });
                        items.Add(menuItem);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return items;
        }

        public static async Task<List<FileMenuItemData>> GetTrainingItems()
        {
            List<FileMenuItemData> items = new List<FileMenuItemData>();
            try
            {
                // Same as GetExamplesItems, except that a different numeric argument selects a
                // different content set.
                string inContextID = InContextGuidanceManager.GenerateInContextId(new InContextGuidanceContextIdGenerationArgs(49701));
                IndexedContent ic = (await CfsClient.GetIndexedContentAsync(CfsProductName.HYSYS, CfsProductVersion.V80, inContextID)).Data;
                if (ic != null)
                {
                    foreach (IndexedContentItem iitem in ic.ContextItems)
                    {
                        // Like the examples command, this opens the passed URL and keeps
                        // exceptions from the browser call inside the delegate.
                        DelegateCommand<string> command = new DelegateCommand<string>((url) =>
                        {
                            try
                            {
                                ExchangeAdapter.Default.OpenBrowser(url);
                            }
                            catch (Exception ex)
                            {
                            }

                        }
                        );
                        // The URL again becomes the CommandParameter, and the title and
                        // description come straight from the content item.
                        var menuItem = new FileMenuItemData { Type = FileMenuItemType.SideMenu, Title = iitem.Title, Description = iitem.Description, Command = command, CommandParameter = iitem.URL };
                        menuItem.SetBinding(FileMenuItemData.ImageProperty, new Binding { Source = iitem, Path = new PropertyPath("LargeIcon") });
                        items.Add(menuItem);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return items;
        }
        /// <summary>
        /// Creates the export menu item control.
        /// </summary>
        /// <param name="shellWindow">The shell window.</param>
        /// <returns></returns>
        public static FileMenuControl CreateExportMenuItemControl(HysysShellWindow shellWindow, string workbookfilepath)
        {
            // Builds one MenuWithHeaderSideItems node. The first header always holds a Workbook
            // Explorer entry, followed by one entry per workbook file found. The second header,
            // holding the export-to-file reports, is added only when workbookfilepath is not
            // empty.
            FileMenuControl menuItem = new FileMenuControl();
            List<FileMenuItemData> items = new List<FileMenuItemData>();

            FileMenuItemData exportdata = new FileMenuItemData();
            exportdata.Type = FileMenuItemType.MenuWithHeaderSideItems;
            exportdata.Title = HysysShellRes.ExportKey;

            FileMenuItemData exportToExcel = new FileMenuItemData();
            exportToExcel.Type = FileMenuItemType.MenuOnlyHeader;
            exportToExcel.Title = HysysShellRes.SpreadSheetReport;

            FileMenuItemData workbookExplorer = new FileMenuItemData { Type = FileMenuItemType.HeaderSideMenu, Title = HysysShellRes.WorkbookExplorer, Tooltip = HysysShellRes.UseWEToExport, TooltipTitle = HysysShellRes.WorkbookExplorer, Image = Visualisation.CommonImages.CommonImages.Instance.ExportToExcel_32 };
            // This entry has no CommandParameter, so ExcelReport runs with a null parameter,
            // unlike the per-file entries below.
            workbookExplorer.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.ActiveDocument.ExcelReport"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            exportToExcel.Children.Add(workbookExplorer);

            exportdata.Children.Add(exportToExcel);

            string filesPath = workbookfilepath;
            if (!string.IsNullOrEmpty(filesPath))
            {
                // A path that isn't an existing directory is treated as relative to the executable
                // folder; for example, "Workbooks" becomes HysysExecutablePath\Workbooks, and
                // because Path.Combine returns the second part unchanged when it is absolute, an
                // absolute path stays as it is.
                if (!Directory.Exists(filesPath))
                {
                    filesPath = Path.Combine(SystemEnvironment.HysysExecutablePath, filesPath);
                }
                DirectoryInfo dirInfo = new DirectoryInfo(filesPath);
                // GetFiles throws DirectoryNotFoundException if the combined path doesn't exist
                // either; with a three-letter extension pattern, Windows matching can also return
                // files whose extension merely starts with "wrk".
                FileInfo[] files = dirInfo.GetFiles("*.wrk");
                foreach (FileInfo file in files)
                {
                    string title = Path.GetFileNameWithoutExtension(file.Name);
                    string tooltiptitle = string.Format(Localization.Properties.Resources.ExcelReport, title);
                    workbookExplorer = new FileMenuItemData
                    {
                        Type = FileMenuItemType.HeaderSideMenu,
                        Title = title,
                        Image = Visualisation.CommonImages.CommonImages.Instance.ExportToExcel_32,
                        TooltipTitle = tooltiptitle,
                        Tooltip = file.FullName,
                        CommandParameter = "\"" + title + "\"" + " " + "\"" + file.FullName + "\""
                    };
                    workbookExplorer.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.ActiveDocument.ExcelReport"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                    exportToExcel.Children.Add(workbookExplorer);
                }


                // The variable is reused for the second header; the first header is already a
                // child of exportdata, so reassigning the variable leaves it in place.
                exportToExcel = new FileMenuItemData { Type = FileMenuItemType.MenuOnlyHeader, Title = HysysShellRes.ExportToFile };

                // Keyed by localized display strings, which are also the entry titles; if two of
                // these resources ever had the same text, Add would throw ArgumentException. Each
                // value is the command binding path for that report.
                Dictionary<string, string> reportlist = new Dictionary<string, string>();
                reportlist.Add(HysysShellRes.FullReport, "Application.ActiveDocument.ExportFullReport");
                reportlist.Add(HysysShellRes.StreamsReport, "Application.ActiveDocument.ExportStreamsReport");
                reportlist.Add(HysysShellRes.ColumnProfilesReport, "Application.ActiveDocument.ExportColumnProfiles");
                reportlist.Add(HysysShellRes.HeatProReport, "Application.ActiveDocument.ExportHeatProfiles");

                Dictionary<string, string> dicreporttitle = new Dictionary<string, string>();
                dicreporttitle.Add(HysysShellRes.FullReport, HysysShellRes.FullCaseReport);
                dicreporttitle.Add(HysysShellRes.StreamsReport, HysysShellRes.StreamsReport);
                dicreporttitle.Add(HysysShellRes.ColumnProfilesReport, HysysShellRes.ColumnProfilesReport);
                dicreporttitle.Add(HysysShellRes.HeatProReport, HysysShellRes.HeatProReport);

                Dictionary<string, string> dicreportdescription = new Dictionary<string, string>();
                dicreportdescription.Add(HysysShellRes.FullReport, HysysShellRes.ExportFullCaseReport);
                dicreportdescription.Add(HysysShellRes.StreamsReport, HysysShellRes.ExportStreamsReport);
                dicreportdescription.Add(HysysShellRes.ColumnProfilesReport, HysysShellRes.ExportColProReport);
                dicreportdescription.Add(HysysShellRes.HeatProReport, HysysShellRes.ExportHeatProReport);

                foreach (KeyValuePair<string, string> reportobj in reportlist)
                {

                    // The localized key is used as the visible title, and the tooltip text and
                    // tooltip title are looked up from the other two maps under the same key.
                    workbookExplorer = new FileMenuItemData { Type = FileMenuItemType.HeaderSideMenu, Title = reportobj.Key,Image= Visualisation.CommonImages.CommonImages.Instance.FileExportFile_32, Tooltip = dicreportdescription[reportobj.Key] , TooltipTitle = dicreporttitle[reportobj.Key] };
                    // Each report's command comes from its own path, for example the full report
                    // binds Application.ActiveDocument.ExportFullReport; with no active document,
                    // the fallback command is used.
                    workbookExplorer.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath(reportobj.Value), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                    exportToExcel.Children.Add(workbookExplorer);
                }
                exportdata.Children.Add(exportToExcel);
            }

            items.Add(exportdata);

            menuItem.SetData(items);
            return menuItem;
        }


        public static FileMenuControl CreateToolMenuItemControl(HysysShellWindow shellWindow)
        {
            // Three flat Menu entries, each bound to a command property directly on the shell
            // window.
            List<FileMenuItemData> items = new List<FileMenuItemData>();

            FileMenuItemData versioncompareContent = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = BelneLia.RensaVex.Localization.HysysShellRes.VersionCompare, Description = BelneLia.RensaVex.Localization.HysysShellRes.VersionCompareContent, Uid = "VersionCompareContent" };
            versioncompareContent.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("VersionCompareCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(versioncompareContent);

            FileMenuItemData editCompound = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = BelneLia.RensaVex.Localization.HysysShellRes.EditCompoundFile, Description = BelneLia.RensaVex.Localization.HysysShellRes.EditCompoundFileContent, Uid = "EditCompoundFileContent" };
            editCompound.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("EditCompoundFileCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(editCompound);

            FileMenuItemData scriptManager = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = BelneLia.RensaVex.Localization.HysysShellRes.ScriptManager, Description = BelneLia.RensaVex.Localization.HysysShellRes.OpenScriptManager, Uid = "OpenScriptManager" };
            scriptManager.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("ShowScriptMgrCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(scriptManager);

            FileMenuControl menuItem = new FileMenuControl();
            menuItem.SetData(items);
            return menuItem;
        }

        /// <summary>
        /// Creates the print menu item control.
        /// </summary>
        /// <param name="shellWindow">The shell window.</param>
        /// <returns></returns>
        public static FileMenuControl CreatePrintMenuItemControl(HysysShellWindow shellWindow)
        {
            // The print page holds three flat entries; only the last goes through
            // ActiveDocumentScreen, so it uses the fallback whenever no screen is active.
            List<FileMenuItemData> items = new List<FileMenuItemData>();

            FileMenuItemData printsetupGraphicLeft = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.PrintSetupGraphic, Uid = "PrintSetupGraphic" };
            printsetupGraphicLeft.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("PrintSetupGraphicCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(printsetupGraphicLeft);

            FileMenuItemData printSetup = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.PrintSetupReport, Uid = "PrintSetupReport" };
            printSetup.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("PrintSetupReportCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(printSetup);

            FileMenuItemData printLeft = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.PrintCurrentView, Uid = "PrintCurrentView" };
            // Binding through ActiveDocumentScreen lets this entry follow whichever document
            // screen the shell window exposes.
            printLeft.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("ActiveDocumentScreen.PrintCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(printLeft);

            FileMenuControl menuItem = new FileMenuControl();
            menuItem.SetData(items);
            return menuItem;
        }

        internal static FileMenuControl CreateCasesMenuItemControl(HysysShellWindow shellWindow, IHysysDocument currentdoc, ObservableCollection<InactiveDocument> list)
        {
            FileMenuControl menuItem = new FileMenuControl();
            // Close-all is always present; the opened-cases group is built only when there is a
            // current document.
            List<FileMenuItemData> items = new List<FileMenuItemData>();

            FileMenuItemData closeAllLeft = new FileMenuItemData { Type = FileMenuItemType.Menu, Title = HysysShellRes.CloseAllCases, Uid = "CloseAllCases" };
            closeAllLeft.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileCloseAllCases"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
            items.Add(closeAllLeft);

            if (currentdoc != null)
            {
                FileMenuItemData activeMenu = new FileMenuItemData { Type = FileMenuItemType.MenuWithSelectSideItems, Title = HysysShellRes.OpenedCases, Uid = "OpenedCases" };              
                string modifytime = string.Empty;                
                string name = HysysShellRes.UnititledCase;

                // For a HysysDocument, an untitled case keeps the untitled label and no time, a
                // set compound file name wins over the case path, and otherwise the case path is
                // used; any other document type always uses CaseFilePath.
                if (currentdoc is HysysDocument)
                {
                    string compoundfile = (currentdoc as HysysDocument).CompoundDocFileName;
                    if (!(currentdoc as HysysDocument).IsUntitled)
                    {
                        if (string.IsNullOrEmpty(compoundfile))
                        {
                            name = Path.GetFileName(currentdoc.CaseFilePath);
                            modifytime = GetModifyTime(currentdoc.CaseFilePath);
                        }
                        else
                        {
                            name = Path.GetFileName(compoundfile);
                            modifytime = GetModifyTime(compoundfile);
                        }
                    }
                }
                else
                {
                    name = Path.GetFileName(currentdoc.CaseFilePath);
                    modifytime = GetModifyTime(currentdoc.CaseFilePath);
                }
                // A missing time leaves a one-line title; otherwise the title has the name and the
                // time on two lines.
                string title = name;
                if (!String.IsNullOrEmpty(modifytime))
                {
                    title = title + Environment.NewLine + modifytime;
                }

                // The icon is chosen from the displayed name's extension, so a name without a
                // known extension, such as the untitled label, gets the default icon.
                FileMenuItemData document = new FileMenuItemData { Type = FileMenuItemType.CurrentSideMenu, Title = title, Image = GetFileIcon256(name) };

                // The current document itself is passed as CommandParameter, so FileCloseCase
                // receives which case to close.
                FileMenuItemData closeMenu = new FileMenuItemData { Type = FileMenuItemType.SideMenuMin, Title = HysysShellRes.Close, CommandParameter = currentdoc, FontSize=20 };
                closeMenu.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.FileCloseCase"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                document.Children.Add(closeMenu);

                activeMenu.Children.Add(document);

                // Enumerable.Reverse yields the collection's items from last to first without
                // changing the ObservableCollection, so the last inactive document is listed
                // first.
                foreach (var doc in list.Reverse())
                {
                    if (doc.Document != null)
                    {
                        // The name is chosen in this order: untitled label, then the compound file
                        // name when IsCompoundDoc is set, then the case file name; this tests the
                        // flag where the current-document branch tests for an empty compound name.
                        name = doc.Document.IsUntitled ? HysysShellRes.UnititledCase : doc.Document.IsCompoundDoc ? Path.GetFileName(doc.Document.CompoundDocFileName) : Path.GetFileName(doc.Document.CaseFilePath);
                        modifytime = string.Empty;
                        if (!doc.Document.IsUntitled)
                        {
                            string tempname = doc.Document.IsCompoundDoc ? doc.Document.CompoundDocFileName : doc.Document.CaseFilePath;
                            if (File.Exists(tempname))
                            {
                                modifytime = GetModifyTime(tempname);
                            }
                        }

                        title = name;
                        if (!String.IsNullOrEmpty(modifytime))
                        {
                            title = title + Environment.NewLine + modifytime;
                        }
                        document = new FileMenuItemData { Type = FileMenuItemType.SideMenuWithButton, Title = title, Image = GetFileIcon256(name) };
              
                        // The InactiveDocument wrapper, not its inner Document, is passed to
                        // ActivateDocumentCommand.
                        FileMenuItemData activeSideMenu = new FileMenuItemData { Type = FileMenuItemType.SideMenuMin, Title = HysysShellRes.Activate, CommandParameter =doc, FontSize = 20  };
                        activeSideMenu.SetBinding(FileMenuItemData.CommandProperty, new Binding { Source = shellWindow, Path = new PropertyPath("Application.ActivateDocumentCommand"), Mode = BindingMode.OneWay, FallbackValue = new DisableCommandFallback() });
                        document.Children.Add(activeSideMenu);
                        activeMenu.Children.Add(document);
                    }

                }
                items.Add(activeMenu);
            }

           

            menuItem.SetData(items);
            return menuItem;
        }

        /// <summary>
        /// Returns the file's last write time in local time, formatted by DateTime.ToString with
        /// the current culture, or an empty string when the file doesn't exist; callers use the
        /// empty string to leave out the title's second line.
        /// </summary>
        private static string GetModifyTime(string filepath)
        {
            string datetime = string.Empty;
            if (File.Exists(filepath))
            {
                DateTime? time = (DateTime?)File.GetLastWriteTime(filepath);
                if (time.HasValue)
                {
                    datetime = time.ToString();
                }
            }
            return datetime;
        }
    }
}
