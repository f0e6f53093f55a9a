/*
 * Ties one HYSYS simulation case to the WPF shell. Each open, new, reload or attach path wraps the
 * session's COM case pointer, hands it to a CxsCase, and then reads session state into dependency
 * properties through UpdateCxsViewModel and UpdateSolverStatus. User changes to those properties
 * run static change callbacks that write monikers or messages back to the session and publish
 * UpdateUIEvent. The _inUpdate flag and the null property defaults keep values read back from the
 * session from being written again. Save paths cover plain and compound .hscz files, temporary
 * economic files tracked in TempEconFileNames, and AOL events around each step, while ribbon
 * commands are created lazily and re-evaluated in UpdateRibbonData.
 */
using BelneLia.Adb.Interfaces;
using BelneLia.AspenCxs;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Modules.AddInContracts;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.EquipmentAnalysis.Infrastructure;
using BelneLia.EquipmentAnalysis.Infrastructure.Common;
using BelneLia.EquipmentAnalysis.Infrastructure.Events;
using BelneLia.EquipmentAnalysis.UserInterface;
using BelneLia.Visualisation.CommonShell;
using Belnelia.EnergyAnalysis.Integration;
using HysysShell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml;
using Properties = BelneLia.RensaVex.Localization.Properties;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// Derives from DependencyObject so the solver toggles can be dependency properties with change
    /// callbacks. It also implements INotifyPropertyChanged for computed properties such as IsSM,
    /// IsEO, RunMode and ResetEOTooltip, which have no backing dependency property and are
    /// re-announced by hand.
    /// </summary>
    public sealed class HysysDocument : DependencyObject, IHysysDocument, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Taken from the application's active window in the constructor, so that window must
        /// already exist and be a UIElement when a document is built.
        /// </summary>
        private Dispatcher _dispatcher;
        /// <summary>
        /// Raw interface pointer filled by the session's OpenCase, NewCase, ReloadCase or
        /// GetCaseInterface. Each successful path wraps it with Marshal.GetObjectForIUnknown, hands
        /// it back through the session's ReleaseInterface, and resets it to IntPtr.Zero.
        /// </summary>
        private IntPtr mySimCaseDispatchIF;
        private IUnityContainer _unityContainer;
        private IHysysApplication _hysysApplication;
        /// <summary>
        /// Data-share root fetched from the session after a case is attached. OpenDocument and
        /// NewDocument skip the fetch for hidden documents. It is passed to PSV case creation and
        /// to the safety-data query, and Dispose nulls it.
        /// </summary>
        private IAdbTop myAdbTop;
        /// <summary>
        /// Written directly by UpdateCxsViewModel when the mode is read from the session, which
        /// skips the session messages and events in the ActiveMode setter; user-driven changes go
        /// through the setter instead.
        /// </summary>
        private ProblemModes _activeMode;
        private CxsCase _case;
        /// <summary>
        /// Key of the PSV case created in InitializeSafetyEnvironment; it stays null until then,
        /// and Activate, ReloadDocument and the dirty-flag methods pass it to PSVApplication as it
        /// stands.
        /// </summary>
        private string _psvCaseKey;
        private string _caseFilePath;
        /// <summary>
        /// Stays Unknown until an open or new path records the type the case was loaded with;
        /// DoFileSaveAsCommand uses it to pick the dialog's filter and starting folder.
        /// </summary>
        private HysDocFileType _fileOpenType = HysDocFileType.Unknown;
        /// <summary>
        /// Node name handed to CxsCase.InvokeAction by EnterEnvironment.
        /// </summary>
        private string strEnvWorkNode = "Top.appModel";
        #region Compound relate
        /// <summary>
        /// Full paths of temporary .izp economic files, laid out as
        /// &lt;folder&gt;\&lt;case&gt;Cost\&lt;scenario&gt;\&lt;scenario&gt;.izp. Every lookup
        /// matches a costing scenario name against the file name without extension and stops at the
        /// first hit, so only the first entry per scenario name is used.
        /// </summary>
        public List<string> TempEconFileNames = new List<string>();
        #endregion

        /// <summary>
        /// Created in the constructor and registered in the container as ISimulationServices, so
        /// other modules resolve this document's instance.
        /// </summary>
        private HysysSimulationServices _hysysSimulationServices;
        private HysysABEIntegration _hysysABEIntegration;
        private IAfamCase _myAFAMCase = null;

        /// <summary>
        /// Plain pass-through to _myAFAMCase; nothing else in this class reads or writes that
        /// field.
        /// </summary>
        public IAfamCase IMyAFAMCase
        {
            get { return _myAFAMCase; }
            set { _myAFAMCase = value; }
        }
        /// <summary>
        /// True only while UpdateSolverStatus runs. OnIsSolverHoldingPropertyChanged reads it
        /// directly and OnDynFSSolverHoldingPropertyChanged reads it through UpdatingSolverStatus,
        /// so values copied from the session are not sent back to it.
        /// </summary>
        private bool _inUpdate;
        #region Dynamic Analysis Manager Related Properties

        /// <summary>
        /// Engine variable written by the DynFSSolverHolding callback with the inverted value; its
        /// getter builds it on first use.
        /// </summary>
        private HysysBooleanVariable _dynFSSolverHoldingEngineBoolean;
        private HysysSessionMessageCommand _dynFSViewInputSummary;
        private HysysSessionMessageCommand _displayDynResults;
        /// <summary>
        /// Unlike its neighbours this is a DelegateCommand, so its enabled state comes from
        /// CanExecuteViewDynAnalysisMgr rather than an enabled moniker.
        /// </summary>
        private DelegateCommand<object> _viewDynAnalysisMgr;
        private HysysSessionMessageCommand _viewColumnDynAnalysisMgr;
        /// <summary>
        /// The scenario, selected-scenario, real-time and leave variables below are refreshed by
        /// UpdateRibbonData only when the dynamics tab is not visible; each stays null until its
        /// property is first read.
        /// </summary>
        private HysysIntegerVariable _dynFSScenarios;
        private HysysTextVariable _dynFSSelectedScenario;
        private HysysBooleanVariable _dynFSRealTime;
        private HysysSessionMessageCommand _dynFSSolverReset;
        private HysysSessionMessageCommand _leaveDynAnalysisFS;
        #endregion
        #region Toggle Button Related Properties
        private DelegateCommand<object> _toggleSolverCommand;
        /// <summary>
        /// The DynamicSolverReset getter drops this back to null when a session flag is set, so it
        /// can be rebuilt later.
        /// </summary>
        private HysysSessionMessageCommand _dynamicSolverReset;
        /// <summary>
        /// ReloadDocument nulls this so the DynamicsRealTime getter binds a fresh variable to the
        /// reloaded case's root viewable.
        /// </summary>
        private HysysBooleanVariable _dynamicsRealTime;
        /// <summary>
        /// The command's only job is to flip IsDynamics; the session write happens in
        /// OnIsDynamicsPropertyChanged.
        /// </summary>
        private DelegateCommand<object> _toggleDynamicsCommand;
        #endregion

        #region Dependency properties
        /// <summary>
        /// The default is null, meaning the status has not been read yet. The callback ignores any
        /// change whose old value is null, so the first assignment from UpdateSolverStatus only
        /// initialises the value and sends nothing to the session.
        /// </summary>
        public static readonly DependencyProperty IsSolverHoldingProperty = DependencyProperty.RegisterAttached(nameof(IsSolverHolding), typeof(bool?), typeof(HysysDocument), new PropertyMetadata(null, OnIsSolverHoldingPropertyChanged));
        /// <summary>
        /// Defaults to true, not null, and its callback does not check the old value, so the first
        /// change away from true is already pushed to the engine variable unless UpdateSolverStatus
        /// is running.
        /// </summary>
        public static readonly DependencyProperty DynFSSolverHoldingProperty = DependencyProperty.RegisterAttached(nameof(DynFSSolverHolding), typeof(bool?), typeof(HysysDocument), new PropertyMetadata(true, OnDynFSSolverHoldingPropertyChanged));
        /// <summary>
        /// The null default plays the same role as for IsSolverHolding: OnIsDynamicsPropertyChanged
        /// skips the first assignment.
        /// </summary>
        public static readonly DependencyProperty IsDynamicsProperty = DependencyProperty.RegisterAttached(nameof(IsDynamics), typeof(bool?), typeof(HysysDocument), new PropertyMetadata(null, OnIsDynamicsPropertyChanged));
        /// <summary>
        /// Run and stop captions are set by UpdateSolverStatus to match the current flowsheet type;
        /// they have no change callback.
        /// </summary>
        public static readonly DependencyProperty SolverRunPromptProperty = DependencyProperty.Register(nameof(SolverRunPrompt), typeof(string), typeof(HysysDocument), new PropertyMetadata(null));
        public static readonly DependencyProperty SolverStopPromptProperty = DependencyProperty.Register(nameof(SolverStopPrompt), typeof(string), typeof(HysysDocument), new PropertyMetadata(null));
        #endregion Dependency properties

        #region Dependency properties callback functions
        #region IsSolverHolding
        /// <summary>
        /// Turns a user hold or run request into a session write. It picks the target by the
        /// solver-active flag and the flowsheet type, then tells the other documents to refresh.
        /// Casts NewValue to bool, so setting the property to null after it has held a value would
        /// throw here.
        /// </summary>
        private static void OnIsSolverHoldingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            HysysDocument hysysDoc = d as HysysDocument;
            // A null old value marks the first initialisation, and _inUpdate marks a read-back; in
            // both cases the session already holds this state, so nothing is sent.
            if (args.OldValue != null && !hysysDoc._inUpdate)
            {
                // This is the same flag UpdateSolverStatus reads to choose between the integrator
                // branch and the per-flowsheet branches. The double returned by the session is
                // cast to int, so only exact 0 and 1 take the two branches below.
                int isSolverActive = (int)hysysDoc.IAppSsn.GetSpecValueFromSession(
                                    "Document.0/FlowSht.301/Solver.400:Boolean.301"); 

                // While this session flag reads 1, any change is reverted by forcing the property
                // back to true. The nested set re-enters this callback, which sees the flag again
                // and sets true once more; that second set changes nothing and raises no callback,
                // so the recursion ends and nothing is sent or published.
                if ((int)hysysDoc.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.389") == 1)
                {
                    hysysDoc.IsSolverHolding = true;
                    return;
                }

                // The text comparisons below are ordinal and case-sensitive; a type that matches
                // none of them falls through to the generic Solver.400 branch.
                var flowsheetType = hysysDoc.IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType");
                if (isSolverActive == 0)
                {
                    if (flowsheetType == "Column")
                    {
                        // The Column encoding is the inverse of the others: holding writes 0 and
                        // running writes 1. UpdateSolverStatus reads 0 or 2 as holding and 1 as
                        // running, so the two stay consistent.
                        if ((bool)args.NewValue)
                        {
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.301:Attribute.500.2", 0);
                        }
                        else
                        {
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.301:Attribute.500.2", 1);
                        }
                    }
                    else if (flowsheetType == "Hydraulics" || flowsheetType == "BlowdownFlowsheet")
                    {
                        // Hydraulics and blowdown flowsheets use Solver.300 directly under the
                        // document rather than under FlowSht.301; 1 means holding, matching the
                        // read in UpdateSolverStatus.
                        if ((bool)args.NewValue)
                        {
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/Solver.300:Attribute.300", 1D);
                        }
                        else
                        {
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/Solver.300:Attribute.300", 0D);
                        }
                    }
                    else if (flowsheetType == "DynamicFlowsheet")
                    {
                        // Dynamic flowsheets are driven by messages rather than values, so the
                        // change takes effect through the session's own Stop or RunDynamics
                        // handling.
                        if ((bool)args.NewValue)
                        {
                            hysysDoc.IAppSsn.SendMsgToSession("Document.0/FlowSht.301:Stop"); // hold
                        }
                        else
                        {
                            hysysDoc.IAppSsn.SendMsgToSession("Document.0/FlowSht.301:RunDynamics"); // run
                        }
                    }
                    else
                    {
                        // Any other flowsheet type uses the flowsheet solver's Attribute.300 with
                        // 1 for holding, mirrored by the final branch of UpdateSolverStatus.
                        if ((bool)args.NewValue)
                        {
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.301/Solver.400:Attribute.300", 1);
                        }
                        else
                        {
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.301/Solver.400:Attribute.300", 0);
                        }
                    }
                }
                else // active == 1
                {
                    //      Dynamics or Other Flowsheets
                    if (flowsheetType == "DynamicFlowsheet")
                    {
                        // With the solver active, dynamic flowsheets still use the Stop and
                        // RunDynamics messages, the same as in the inactive branch.
                        if ((bool)args.NewValue)
                        {
                            hysysDoc.IAppSsn.SendMsgToSession("Document.0/FlowSht.301:Stop"); // hold
                        }
                        else
                        {
                            hysysDoc.IAppSsn.SendMsgToSession("Document.0/FlowSht.301:RunDynamics"); // run
                        }
                    }
                    else
                    {
                        // Other active flowsheets drive the integrator flag, where 1 means
                        // running. UpdateSolverStatus maps 1 to IsSolverHolding false, so this
                        // write and that read agree.
                        if ((bool)args.NewValue)
                        {
                            //      hold
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.102", 0);
                        }
                        else
                        {
                            //      run
                            hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.102", 1);
                        }
                    }
                }
                // Sender is this document, so its own OnUpdateUIEvent ignores the event and does
                // not re-read the status it just wrote; every other subscriber refreshes.
                hysysDoc.EventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs
                {
                    Hint = "StatusChanged",
                    Sender = hysysDoc
                });
            }
        }
        #endregion

        #region DynFSSolverHolding
        /// <summary>
        /// Pushes the inverse of the new value to the engine boolean, so holding true writes false.
        /// The _inUpdate check stops the assignment UpdateSolverStatus makes from writing back.
        /// </summary>
        private static void OnDynFSSolverHoldingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            HysysDocument hysysDoc = d as HysysDocument;
            if (!hysysDoc.UpdatingSolverStatus)
            {
                // The unboxing cast requires a non-null value; setting DynFSSolverHolding to null
                // would throw here.
                hysysDoc.DynFSSolverHoldingEngineBoolean.Value = !(bool)args.NewValue;
            }
        }
        #endregion

        #region IsDynamics
        /// <summary>
        /// Switches between steady state and dynamics by writing the solver's Boolean.301, the flag
        /// UpdateSolverStatus reads as isSolverActive. This callback does not consult _inUpdate, so
        /// a later change made by UpdateSolverStatus also sends the value it just read back to the
        /// session.
        /// </summary>
        private static void OnIsDynamicsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // Skips the first assignment, which only copies the session's state into the property.
            if (args.OldValue != null)
            {
                HysysDocument hysysDoc = d as HysysDocument;
                //      dynamic / other flowsheet
                var flowsheetType = hysysDoc.IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType");
                // Hydraulics and blowdown flowsheets keep the flag on Solver.300; every other type
                // writes the flowsheet solver's flag.
                if (flowsheetType == "Hydraulics" || flowsheetType == "BlowdownFlowsheet")
                {
                    if ((bool)args.NewValue)
                    {
                        hysysDoc.IAppSsn.SendSpecToSession("Document.0/Solver.300:Boolean.301", 1D);
                    }
                    else
                    {
                        hysysDoc.IAppSsn.SendSpecToSession("Document.0/Solver.300:Boolean.301", 0D);
                    }
                }
                else
                {
                    if ((bool)args.NewValue)
                    {
                        hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.301/Solver.400:Boolean.301", 1D);
                    }
                    else
                    {
                        hysysDoc.IAppSsn.SendSpecToSession("Document.0/FlowSht.301/Solver.400:Boolean.301", 0D);
                    }
                }
                // No Sender is set, so this document's own OnUpdateUIEvent also runs and calls
                // UpdateSolverStatus. That re-reads the holding state and prompts, which depend on
                // the mode just switched.
                hysysDoc.EventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs
                {
                    Hint = "StatusChanged"
                });
                // The multi-case project button is refreshed only when the active window is a
                // HysysShellWindow; any other window type is left alone.
                HysysShellWindow window = (hysysDoc.Application as IShellApplication).ActiveWindow as HysysShellWindow;
                if (window != null)
                {
                    window.UpdateMultiCaseProjectButton(false);
                }

            }
        }
        #endregion

        #endregion Dependency properties
        #region IHysysDocument Members
        public HysDocFileType FileOpenType
        {
            get
            {
                return this._fileOpenType;
            }
            set
            {
                this._fileOpenType = value;
            }

        }
        #region Compound relative
        #region Save
        /// <summary>
        /// Saves the current costing scenario to a temporary folder and records the .izp path it is
        /// expected to produce. It reuses the folder already recorded for this scenario, or creates
        /// a fresh one under the system temp path. Example: folder C:\Tmp\ab12 and scenario S save
        /// C:\Tmp\ab12\ab12Cost.hsc and record C:\Tmp\ab12\ab12Cost\S\S.izp.
        /// </summary>
        public void SaveTempEconFiles()
        {
            string icwd = null;
            string icaseName = null;
            // Read once; every recorded file is matched against this name with ordinal,
            // case-sensitive equality.
            string scenarioName = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");

            foreach (var newICFileName in this.TempEconFileNames)
            {
                if (scenarioName == Path.GetFileNameWithoutExtension(newICFileName))
                {
                    // Three levels up from <folder>\<case>Cost\<scenario>\<scenario>.izp is
                    // <folder>, so a scenario saved again reuses its folder.
                    icwd = Directory.GetParent(Directory.GetParent(Directory.GetParent(newICFileName).FullName).FullName).FullName;
                    break;
                }
            }
            if (icwd == null)
            {
                // Only a new folder needs a name; the random file name minus its extension serves
                // as both folder and case name. Path.GetTempPath ends with a separator, so plain
                // concatenation gives a valid path.
                icaseName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
                icwd = Path.GetTempPath() + icaseName;
                Directory.CreateDirectory(icwd);
            }
            if (icaseName == null)
            {
                // For a reused folder the case name is its last path segment, so the <case>Cost
                // layout matches what was recorded before.
                var index = icwd.LastIndexOf("\\");
                icaseName = icwd.Substring(index + 1);
            }
            // The .hsc path and the .izp path below are both built from the same folder and case
            // name, which is what lets the three GetParent calls above find the folder again.
            var tempFilePath = icwd + "\\" + icaseName + "Cost.hsc";
            IAppSsn.SendMsgToSession("Document.0:SaveScenarioAs " + tempFilePath);

            var newFileToAdd = icwd + "\\" + icaseName + "Cost\\" + scenarioName + "\\" + scenarioName + ".izp";
            // Saving the same scenario again produces the same path, and this check keeps it from
            // being listed twice.
            if (!this.TempEconFileNames.Contains(newFileToAdd))
            {
                this.TempEconFileNames.Add(newFileToAdd);
            }
        }

        /// <summary>
        /// Removes the first recorded file for the given scenario from disk and from the list; a
        /// null name or a name with no match does nothing.
        /// </summary>
        public void DeleteScenarioTempEconFiles(string scenarioName)
        {
            if (scenarioName != null)
            {
                foreach (var file in TempEconFileNames)
                {
                    if (scenarioName == Path.GetFileNameWithoutExtension(file))
                    {
                        // Deletes the .izp, its .szp sibling and any folders left empty before the
                        // entry is dropped from the list.
                        DeleteATempEconFile(file);
                        // The list is not changed by the delete, so this check passes and the
                        // entry is removed next.
                        if (!TempEconFileNames.Contains(file))
                        {
                            break;
                        }
                        // Removing from a List<T> inside its foreach invalidates the enumerator,
                        // so the break right after is required; continuing would throw
                        // InvalidOperationException on the next step.
                        TempEconFileNames.Remove(file);
                        break;
                    }
                }
            }
        }

        //delete a temp economic files, as well as the corresponding folder if it becomes empty
        private void DeleteATempEconFile(string fname)
        {
            // Best effort: the empty catch swallows every IO error, so a locked file simply stays
            // behind and callers go on as if it were gone.
            try
            {
                if (File.Exists(fname))
                {
                    File.Delete(fname);
                }

                // ChangeExtension adds the dot itself, so S.izp becomes S.szp in the same folder.
                string spreadsheetfile = System.IO.Path.ChangeExtension(fname, "szp");
                if (File.Exists(spreadsheetfile))
                {
                    File.Delete(spreadsheetfile);
                }

                string dir = Path.GetDirectoryName(fname);
                // GetFiles counts only files, not subfolders. A folder holding only subfolders
                // passes this test, but the non-recursive Directory.Delete then throws and the
                // catch ends the walk up.
                if (Directory.Exists(dir) && Directory.GetFiles(dir).Length == 0)
                {
                    Directory.Delete(dir);

                    //delete the [case_name]Cost, if it becomes empty
                    string parent = Directory.GetParent(dir).FullName;
                    // Walks up at most three levels, matching the <folder>\<case>Cost\<scenario>
                    // layout, and stops at the first level that still holds files.
                    if (Directory.Exists(parent) && Directory.GetFiles(parent).Length == 0)
                    {
                        Directory.Delete(parent);

                        //delete the [temp_folder], if it becomes empty
                        string grandparent = Directory.GetParent(parent).FullName;
                        if (Directory.Exists(grandparent) && Directory.GetFiles(grandparent).Length == 0)
                        {
                            Directory.Delete(grandparent);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies a folder's files, and with copySubDirs its whole tree, into a destination that is
        /// created if needed. Existing destination files are not overwritten, so CopyTo throws
        /// IOException on the first name that already exists.
        /// </summary>
        static public void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                // The comparison is ordinal and case-sensitive, so only a file named exactly
                // PROJECT.LCK is left out.
                if (!file.Name.Equals("PROJECT.LCK"))
                {
                    string temppath = Path.Combine(destDirName, file.Name);
                    file.CopyTo(temppath, false);
                }
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    // copySubDirs is passed on unchanged, so true copies every level below the
                    // source.
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// Copies every recorded economic file that still exists next to the given case. Example:
        /// case C:\Work\Plant.hsc and a temp file ...\T\T.izp give C:\Work\Plant\T\T.izp, with
        /// T.szp beside it. Each file has its own try, so one failure does not stop the rest.
        /// </summary>
        public void RestoreAllEconFiles(string filepath)
        {
            // Only the folder part of this path is used: two levels up from
            // C:\Work\Plant\<scenario>\<scenario>.izp is C:\Work\Plant, and the current scenario
            // name is discarded.
            var icFile = GetICFileName(filepath);

            foreach (var fileName in this.TempEconFileNames)
            {
                try
                {
                    if (File.Exists(fileName))
                    {
                        string icDir = Directory.GetParent(Path.GetDirectoryName(icFile)).FullName;
                        icDir = icDir + "\\" + Path.GetFileNameWithoutExtension(fileName);
                        if (!Directory.Exists(icDir))
                        {
                            Directory.CreateDirectory(icDir);
                        }

                        string newIcFile = icDir + "\\" + Path.GetFileNameWithoutExtension(fileName) + ".izp";
                        // File.Copy without overwrite throws when the target exists, so an older
                        // copy is deleted first.
                        if (File.Exists(newIcFile))
                        {
                            File.Delete(newIcFile);
                        }
                        File.Copy(fileName, newIcFile);

                        string spreadsheetfilesource = System.IO.Path.ChangeExtension(fileName, "szp");
                        newIcFile = Path.ChangeExtension(newIcFile, "szp");
                        if (File.Exists(newIcFile))
                        {
                            File.Delete(newIcFile);
                        }
                        // If the .szp source does not exist this copy throws, the catch swallows
                        // it, and the .izp copy made above is kept.
                        File.Copy(spreadsheetfilesource, newIcFile);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Deletes every recorded economic file with its sibling and empty folders, then empties
        /// the list; ReloadDocument calls it after the session reloads the case.
        /// </summary>
        public void CleanUpTempEconFileStuff()
        {
            //if nothing, early exit
            if (this.TempEconFileNames.Count == 0)
            {
                // With nothing recorded there is nothing on disk to delete.
                return;
            }

            foreach (var fileName in this.TempEconFileNames)
            {
                //delete a temp economic file, as well as the corresponding folder if it becomes empty
                DeleteATempEconFile(fileName);
            }
            // The list is cleared even if some deletes failed silently, so those files are no
            // longer tracked.
            this.TempEconFileNames.Clear();
        }
        #endregion

        #region Open
        //get the corresponding temp economic file with respect to the current value of Document.0:CostingScenarioName.300
        //if the file with that name doesn't exist in the list, return null
        public string GetTempEconFileName()
        {
            var scenarioName = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
            foreach (var fileName in this.TempEconFileNames)
            {
                // Ordinal, case-sensitive match: a scenario named Base does not match base.izp.
                if (scenarioName == Path.GetFileNameWithoutExtension(fileName))
                {
                    return fileName;
                }
            }
            return null;
        }

        private string GetICFileName(string filepath)
        {
            // Builds <case folder>\<case name>\<scenario>\<scenario>.izp; for example
            // C:\Work\Plant.hsc with scenario S gives C:\Work\Plant\S\S.izp. The path is only
            // computed, and nothing on disk is checked or created here.
            var scenarioName = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
            var workingDir = Path.GetDirectoryName(filepath) + "\\"
                    + Path.GetFileNameWithoutExtension(filepath) + "\\" + scenarioName;
            var icFile = workingDir + "\\" + scenarioName + ".izp";
            return icFile;
        }
        //restore the most current economic files next to the given case file.
        //if no case file path is given, nothing is copied and the temporary
        //working directory of the economic files is returned instead.
        public string RestoreEconFiles(string filepath)
        {
            string newCaseWorkingDirectory = null;

            // Null when no economic file is recorded for the current scenario, in which case
            // nothing is copied and null is returned.
            string newICFileName = GetTempEconFileName();

            if (newICFileName != null)
            {
                if (filepath == null)
                {
                    // Three GetParent calls turn <folder>\<case>Cost\<scenario>\<scenario>.izp
                    // into <folder>, and a trailing backslash is added.
                    newCaseWorkingDirectory = Directory.GetParent(Directory.GetParent(Directory.GetParent(newICFileName).FullName).FullName).FullName;

                    //put this back in top working directory
                    newCaseWorkingDirectory = newCaseWorkingDirectory + "\\";
                }
                else
                {
                    var icFile = GetICFileName(filepath);
                    try
                    {
                        // Copies only when the temporary .izp still exists; otherwise the case
                        // folder is left as it is.
                        if (File.Exists(newICFileName))
                        {
                            string newIcDir = Path.GetDirectoryName(icFile);
                            if (!Directory.Exists(newIcDir))
                            {
                                Directory.CreateDirectory(newIcDir);
                            }

                            // File.Copy does not overwrite, so an existing target is deleted
                            // first; the .szp sibling gets the same treatment below.
                            if (File.Exists(icFile))
                            {
                                File.Delete(icFile);
                            }
                            File.Copy(newICFileName, icFile);

                            string spreadsheetfilesource = System.IO.Path.ChangeExtension(newICFileName, "szp");
                            icFile = Path.ChangeExtension(icFile, "szp");
                            if (File.Exists(icFile))
                            {
                                File.Delete(icFile);
                            }
                            File.Copy(spreadsheetfilesource, icFile);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Returns a folder only in the null-path case with a recorded file; every other call
            // returns null.
            return newCaseWorkingDirectory;
        }
        #endregion

        #endregion

        /// <summary>
        /// The setter brackets each session message with ToWPFActivate and ToWPFReady. EnterBasis
        /// is sent before ActiveModeChangedEvent is published; LeaveBasis is sent after it, and for
        /// any new mode other than Basis, so Process to EquipmentAnalysis also sends LeaveBasis.
        /// </summary>
        public ProblemModes ActiveMode
        {
            get
            {
                return this._activeMode;
            }
            set
            {
                // Setting the current value again sends no messages, publishes no event and raises
                // no notifications; only InEquipmentAnalysis below is still recomputed.
                if (this._activeMode != value)
                {
                    this._activeMode = value;

                    if (_activeMode == ProblemModes.Basis)
                    {
                        IAppSsn.ToWPFActivate();
                        IAppSsn.SendMsgToSession("Document.0:EnterBasis");
                        IAppSsn.ToWPFReady();
                    }


                    // Subscribers see the new mode after EnterBasis has reached the session but
                    // before LeaveBasis is sent.
                    this.EventAggregator.GetEvent<ActiveModeChangedEvent>().Publish(new ActiveModeChangedEventArg { NewMode = this._activeMode });

                    if (_activeMode != ProblemModes.Basis)
                    {
                        IAppSsn.ToWPFActivate();
                        IAppSsn.SendMsgToSession("Document.0:LeaveBasis");
                        IAppSsn.ToWPFReady();
                    }

                    // After the notification, the commands whose CanExecute depends on the mode
                    // are re-evaluated: the window's ViewConvergenceCommand and ExcelReport, which
                    // allows only Process.
                    this.FirePropertyChangedEvent("ActiveMode");

                    HysysShellWindow hysWindow = ((((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow) as HysysShellWindow);
                    if (hysWindow != null)
                    {
                        ((DelegateCommand<object>)hysWindow.ViewConvergenceCommand).RaiseCanExecuteChanged();
                    }
                    // ExcelReport is created lazily, so a null field means nothing is bound to it
                    // yet.
                    if (this._excelReport != null)
                    {
                        this._excelReport.RaiseCanExecuteChanged();
                    }
                }
                // Outside the if, so this flag follows the mode even when the value did not
                // change.
                this.InEquipmentAnalysis = _activeMode == ProblemModes.EquipmentAnalysis;
            }
        }

        /// <summary>
        /// Has a public setter, but ActiveMode and UpdateCxsViewModel overwrite it whenever they
        /// run.
        /// </summary>
        public bool InEquipmentAnalysis { get; set; }
        public IHysysApplication Application
        {
            get
            {
                return this._hysysApplication;
            }
            private set
            {
                this._hysysApplication = value;
            }
        }

        /// <summary>
        /// Becomes null after Dispose; DocumentHidden without a new case leaves it pointing at a
        /// disposed instance.
        /// </summary>
        public CxsCase Case
        {
            get
            {
                return _case;
            }
        }

        public IUnityContainer UnityContainer
        {
            get { return _unityContainer; }
            private set { _unityContainer = value; }
        }
        public IEventAggregator EventAggregator { get; private set; }

        /// <summary>
        /// Set false in the constructor and true by each successful open, new, reload or hook-up
        /// path.
        /// </summary>
        public bool IsOpen { get; private set; }
        /// <summary>
        /// Tests only for the null case left by Dispose; a case disposed by DocumentHidden is still
        /// reported as open.
        /// </summary>
        public bool IsClosed
        {
            get
            {
                return this._case == null;
            }
        }

        /// <summary>
        /// Starts true. Open, hook-up, a new case with a path, and DoFileSaveAsCommand clear it,
        /// and RenameByAutomation can set it again. ExecuteFileSaveCommand uses it to choose
        /// between save and save-as.
        /// </summary>
        public bool IsUntitled { get; private set; }

        public object GetHierarchyContent()
        {
            throw new NotImplementedException();
        }

        public bool ShowHierarchyScreen(string fullPath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These three forward to the session unchanged.
        /// </summary>
        public string GetXMLContent()
        {
            return IAppSsn.ProvideCaseXML();
        }

        public string GetXMLContent4ACE()
        {
            return IAppSsn.ProvideCaseXML4ACE();
        }

        public bool SaveXMLContent4ACE(string sVal)
        {
            return IAppSsn.SaveCaseXML4ACE(sVal);
        }

        /// <summary>
        /// Mirrors IsDynamics, so it is null until UpdateSolverStatus has read the solver flag
        /// once.
        /// </summary>
        public bool? IsDynamicMode
        {
            get { return this.IsDynamics; }
        }

        public IAdbTop AspenDataShare
        {
            get { return myAdbTop; }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposes and drops the case, which makes IsClosed true and AttachDocument return false.
        /// A second call would hit the null _case and throw, so it must run once.
        /// </summary>
        public void Dispose()
        {
            myAdbTop = null;
            _case.Dispose();
            _case = null;
        }
        #endregion

        #region Public and protected methods
        /// <summary>
        /// Static, so one session object is shared by every HysysDocument in the process. It is
        /// resolved from the container of whichever instance first reads IAppSsn and never resolved
        /// again.
        /// </summary>
        private static IHysysAppSession _IHysysAppSsn = null;
        public IHysysAppSession IAppSsn
        {
            get
            {
                if (_IHysysAppSsn == null)
                {
                    _IHysysAppSsn = UnityContainer.Resolve<IHysysAppSession>();
                }
                return _IHysysAppSsn;
            }
        }

        public bool IsEnergyAnalyzerInit { get; set; }

        public bool IsSafetyAnalysisInitialized { get; set; }

        public void InitializeSafetyEnvironment()
        {
            // Idempotent after the first success; a failed attempt leaves the flag false, so the
            // next call tries again.
            if (this.IsSafetyAnalysisInitialized)
            {
                return;
            }

            PSVApplication psv = this.UnityContainer.Resolve<PSVApplication>();
            // Format "N" gives 32 hex digits without hyphens. The stored key is the one the active
            // case reports, which can differ from the one requested.
            string caseKey = Guid.NewGuid().ToString("N");
            if (psv.OpenNewPSVCase(myAdbTop, caseKey, null))
            {
                this._psvCaseKey = psv.ActiveCase.CaseKey;
                this.IsSafetyAnalysisInitialized = true;
            }
        }

        public bool SafetyEnvironmentDataExist()
        {
            // True when the data share lists at least one safety analysis case; it needs myAdbTop,
            // which hidden opens do not set.
            return AdbTopEnums.AcsSafetyAnalysisCases(myAdbTop).Any();
        }

        public void EnterSafetyEnvironment()
        {
            // Resolved before the check so the failure branch can call ExitSafetyEnvironment on
            // it.
            PSVApplication psv = this.UnityContainer.Resolve<PSVApplication>();
            if (!this.IsSafetyAnalysisInitialized)
            {
                // A failed initialisation exits the safety environment and returns before the mode
                // changes, so the document stays in its previous mode.
                this.InitializeSafetyEnvironment();
                if (!this.IsSafetyAnalysisInitialized)
                {
                    psv.ExitSafetyEnvironment();
                    return;
                }
            }
            else
            {
                // Already initialised: the existing PSV tree is refreshed instead of building a
                // new case.
                this.UnityContainer.Resolve<IEventAggregator>().GetEvent<UpdatePSVTreeViewEvent>().Publish(new UpdatePSVTreeViewEventArgs { Operation = TreeViewOperation.Refresh });
            }

            // The PSV side is entered before the forced environment message, and ActiveMode is set
            // last. ActiveModeChangedEvent therefore fires only after both sides have switched.
            IAppSsn.ToWPFActivate();
            psv.EnterSafetyEnvironment(this._psvCaseKey, null);
            IAppSsn.SendMsgToSessionForced("Document.0:EnterEquipmentAnalysisEnvironment");
            IAppSsn.WPFEraseLoggedScriptCommand();
            IAppSsn.ToWPFReady();
            this.ActiveMode = ProblemModes.EquipmentAnalysis;
        }

        public bool PsvDocumentIsDirty()
        {
            // The key is passed even when no PSV case exists yet, unlike ClearPsvDocumentIsDirty,
            // which guards against null or empty keys.
            return this.UnityContainer.Resolve<PSVApplication>().PsvDocumentIsDirty(this._psvCaseKey);
        }

        public void ClearPsvDocumentIsDirty()
        {
            if (!string.IsNullOrEmpty(this._psvCaseKey))
            {
                this.UnityContainer.Resolve<PSVApplication>().ClearPsvDocumentIsDirty(this._psvCaseKey);
            }
        }

        public void ClosePSVCase()
        {
            // PSV screens are closed only when this is the active document, since the main window
            // shows the active document's screens; the PSV document itself is closed either way.
            if (object.ReferenceEquals(this, this.Application.ActiveDocument))
            {
                IShellMainWindow mainWindow = ((CommonShellApplication)this.Application).ActiveWindow;
                if (mainWindow != null)
                {
                    // Closes only screens whose subject is a PSVScreenSubject and that are not
                    // already closed.
                    foreach (ScreenContentControl screen in mainWindow.SelectScreens(x => x.ScreenSubject is PSVScreenSubject && !x.IsClosed))
                    {
                        mainWindow.CloseScreen(screen);
                    }
                }
            }

            this.UnityContainer.Resolve<PSVApplication>().CloseDocument(this._psvCaseKey);
        }

        public string CaseFilePath
        {
            get { return _caseFilePath; }
            set { _caseFilePath = value; }
        }

        /// <summary>
        /// Set by DoFileSaveAsCommand to the path the user chose, for example the .hscz name, while
        /// CaseFilePath can hold the extracted .hsc root.
        /// </summary>
        public string RealFilePath { get; set; }
        #endregion

        /// <summary>
        /// Registers this document, its empty CxsCase and the two service objects in the container
        /// with ExternallyControlledLifetimeManager, so the container does not dispose them. Each
        /// registration replaces the previous one of the same type, so the newest document is what
        /// the container resolves until Activate registers another.
        /// </summary>
        public HysysDocument(IUnityContainer container, IEventAggregator eventAggregator, HysysApplication application)
        {
            this.UnityContainer = container;
            this.Application = application;
            this.EventAggregator = eventAggregator;
            this.IsEnergyAnalyzerInit = false;
            this.IsOpen = false;
            this.IsUntitled = true;

            this._case = new CxsCase();
            container.RegisterInstance<IHysysDocument>(this, new ExternallyControlledLifetimeManager());
            container.RegisterInstance<CxsCase>(this._case, new ExternallyControlledLifetimeManager());

            this._hysysSimulationServices = new HysysSimulationServices(container);
            container.RegisterInstance<ISimulationServices>(this._hysysSimulationServices, new ExternallyControlledLifetimeManager());

            this._hysysABEIntegration = new HysysABEIntegration(container);
            container.RegisterInstance<IABEIntegration>(this._hysysABEIntegration, new ExternallyControlledLifetimeManager());

            // Requires the application's active window to be a UIElement; otherwise the as-cast
            // yields null and reading Dispatcher throws.
            this._dispatcher = (application.ActiveWindow as UIElement).Dispatcher;

            // Both subscriptions exist for the document's whole life. UpdateUIEvent refreshes the
            // solver status, and UpdateDisplayEvent refreshes the ribbon.
            eventAggregator.GetEvent<UpdateUIEvent>().Subscribe(OnUpdateUIEvent);
            eventAggregator.GetEvent<UpdateDisplayEvent>().Subscribe(OnUpdateDisplayEvent);

            this.IsSafetyAnalysisInitialized = false;
        }

        /// <summary>
        /// Makes this document current when switching to it. It re-registers this document and its
        /// case, points PSV at this document's key, and rebuilds or clears the compound file's
        /// user-added list. ReloadDocument calls it both with the fresh case and when it puts the
        /// old case back.
        /// </summary>
        internal void Activate()
        {
            this.UnityContainer.RegisterInstance<IHysysDocument>(this, new ExternallyControlledLifetimeManager());
            this.UnityContainer.RegisterInstance<CxsCase>(this._case, new ExternallyControlledLifetimeManager());

            if (this.UnityContainer.Resolve<PSVApplication>() != null)
            {
                this.UnityContainer.Resolve<PSVApplication>().SetActiveCase(this._psvCaseKey);
            }

            // Compound documents rebuild the list of user-added files from the .hscz and its
            // extraction folder; plain documents clear any list left by another document.
            if (this.IsCompoundDoc)
            {
                HysysCompoundFile.CreateFilesAddedByUserList(CompoundDocFileName, CompoundDocWorkingDirectory);
            }
            else
            {
                HysysCompoundFile.ClearFilesAddedByUser();
            }
        }

        internal void ActivatePSV()
        {
            // Re-enters the PSV environment only when the session says PSV sizing is active and a
            // PSV case key exists; the mode then goes through the setter, with its messages and
            // events.
            if (this.ShouldEnterSafetyEnvironment())
            {
                if (!string.IsNullOrEmpty(_psvCaseKey))
                {
                    this.UnityContainer.Resolve<PSVApplication>().EnterSafetyEnvironment(this._psvCaseKey, null);
                    this.ActiveMode = ProblemModes.EquipmentAnalysis;
                }
            }
        }

        internal void ActivateEnergy()
        {
            // Re-runs the energy setup only for documents already in energy-analysis mode, so a
            // dead energy engine is restarted when the document is shown again.
            if (this.ActiveMode == ProblemModes.EnergyAnalysis)
            {
                this.InitializeEnergyEnvironment();
            }
        }

        internal void DocumentHidden(bool registerEmptyCase)
        {
            // The case is disposed but not nulled, so without registerEmptyCase _case still
            // references the disposed object and IsClosed stays false.
            _case.Dispose();

            if (registerEmptyCase)
            {
                this._case = new CxsCase();
                this.UnityContainer.RegisterInstance<CxsCase>(this._case, new ExternallyControlledLifetimeManager());
            }
        }

        internal bool AttachDocument(Int64 handle)
        {
            // Returns false without touching the session for a disposed case or one already
            // attached.
            if (this._case == null)
            {
                return false;
            }

            if (this._case.IsConnected)
            {
                return false;
            }

            // Wraps the raw pointer in a runtime-callable wrapper, hands the raw pointer back to
            // the session and clears it; the wrapper keeps its own reference, so the object stays
            // alive for AttachToRunningCase.
            IAppSsn.GetCaseInterface(handle, out mySimCaseDispatchIF);

            object ComObj = Marshal.GetObjectForIUnknown(mySimCaseDispatchIF);

            IAppSsn.ReleaseInterface(mySimCaseDispatchIF);
            mySimCaseDispatchIF = IntPtr.Zero;

            // Unlike OpenDocument and NewDocument, this path fetches the data share without regard
            // to hidden documents.
            myAdbTop = IAppSsn.GetActiveDocAdbTop();

            _case.ApplicationRequirement = "Hysys";
            _case.AttachToRunningCase(ComObj);

            // Releases this method's wrapper reference after attaching, so CxsCase must hold its
            // own reference to the case object.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(ComObj);

            // The file path is read from the viewable for this handle rather than from Document.0.
            // This path leaves FileOpenType, IsOpen and IsUntitled as they were.
            IHysysViewable rootObject = this.UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(handle);
            CaseFilePath = rootObject.GetTextValue(":FullFileName.100");
            // Only usemoniker is set here; the other attach paths also set suppress_notify.
            _case.BatchSet("Top", "usemoniker", "true");
            _case.CaseFilePath = CaseFilePath;
            _case.CaseWorkingDirectory = Path.GetDirectoryName(CaseFilePath);

            // The mode and solver status are read only after a successful attach, since both query
            // the session.
            if (_case.IsConnected)
            {
                this.UpdateCxsViewModel();
                UpdateSolverStatus();
            }

            return _case.IsConnected;
        }

        /// <summary>
        /// Extracted .hsc that the session actually opens for a compound document; null for plain
        /// documents.
        /// </summary>
        public string CompoundDocRootFile { get; set; }

        /// <summary>
        /// Folder the .hscz was extracted into; ExtractCompoundFile replaces it and deletes the old
        /// one.
        /// </summary>
        public string CompoundDocWorkingDirectory { get; set; }

        /// <summary>
        /// Path of the .hscz itself, used for every compound save and re-extraction.
        /// </summary>
        public string CompoundDocFileName { get; set; }

        public bool IsCompoundDoc { get; set; }

        internal bool OpenDocument(string casePath, HysDocFileType fileOpenType, bool hidden = false, bool is64bitAccessdriverPresent = true)
        {
            // Compound state is reset first so a plain open never carries over another file's
            // compound paths.
            CompoundDocRootFile = null;
            CompoundDocWorkingDirectory = null;
            IsCompoundDoc = false;
            CompoundDocFileName = null;

            string realCasePath;

            if (fileOpenType == HysDocFileType.CompoundDoc)
            {
                IsCompoundDoc = true;
                CompoundDocFileName = casePath;
                // Seeds the extraction folder with the .hscz's own folder; OpenCompoundFile gets
                // it by ref and returns the folder it actually used.
                string temppath = Path.GetDirectoryName(casePath);
                AOLBeforeOpenCompoundFileEventArgs be = new AOLBeforeOpenCompoundFileEventArgs() { FileFullName = casePath };
                this.EventAggregator.GetEvent<AOLBeforeOpenCompoundFileEvent>().Publish(be);
                bool opened = HysysCompoundFile.OpenCompoundFile(this.UnityContainer, casePath, out realCasePath, ref temppath);
                AOLAfterOpenCompoundFileEventArgs ce = new AOLAfterOpenCompoundFileEventArgs() { FileFullName = casePath, ExtractedDirectoryPathForHysys = temppath };
                // The after-open event is published even when extraction failed, so handlers of
                // the before-open event always see a matching after event.
                this.EventAggregator.GetEvent<AOLAfterOpenCompoundFileEvent>().Publish(ce);
                if (!opened)
                {
                    // A failed extraction returns before the session is touched, leaving _case and
                    // the file type unchanged.
                    return false;
                }
                CompoundDocRootFile = realCasePath;
                CompoundDocWorkingDirectory = temppath;
            }
            else
            {
                realCasePath = casePath;
                HysysCompoundFile.ClearFilesAddedByUser();
            }

            var app = this.UnityContainer.Resolve<IHysysAppSession>();

            // Cleared before OpenCase runs, so it stays false even if the open then fails.
            IsUntitled = false;
            // This flag is sent on every open, before the case is loaded.
            app.SendSpecToSession(":Boolean.201", is64bitAccessdriverPresent ? 1 : 0);

            // The third argument is false here; LoadAsNewDocument passes true.
            if (app.OpenCase(realCasePath,
                             fileOpenType,
                             false,
                             out this.mySimCaseDispatchIF,
                             hidden,
                             CompoundDocFileName))
            {
                // Hidden opens skip the data-share fetch and address the session's Document.999
                // further down instead of Document.0.
                if (!hidden)
                {
                    myAdbTop = app.GetActiveDocAdbTop();
                }

                this.CaseFilePath = realCasePath;

                // Same wrap, release and reset order as in AttachDocument.
                object ComObj = Marshal.GetObjectForIUnknown(this.mySimCaseDispatchIF);

                app.ReleaseInterface(mySimCaseDispatchIF);
                mySimCaseDispatchIF = IntPtr.Zero;

                this._case.CaseFilePath = realCasePath;
                this._case.CaseWorkingDirectory = Path.GetDirectoryName(realCasePath);
                this._case.ApplicationRequirement = "Hysys";
                this._case.AttachToRunningCase(ComObj);

                System.Runtime.InteropServices.Marshal.ReleaseComObject(ComObj);

                this._case.BatchSet("Top", "usemoniker", "true");
                // Also sets suppress_notify, which AttachDocument and HookupDocumentWithOpenedCase
                // leave unset.
                this._case.BatchSet("Top", "suppress_notify", "true");
                this.FileOpenType = fileOpenType;
                this.IsOpen = true;

                // The extraction folder is written to the visible or hidden document slot; for
                // plain files CompoundDocWorkingDirectory was reset to null above.
                if (!hidden)
                {
                    app.SendSpecTextToSession("Document.0:CompoundFileDir.300", CompoundDocWorkingDirectory);
                }
                else
                {
                    app.SendSpecTextToSession("Document.999:CompoundFileDir.300", CompoundDocWorkingDirectory);
                }

                app.WPFEraseLoggedScriptCommand();
            }

            // PSV's active case is cleared whether or not the open succeeded; the document's own
            // PSV case is selected again when Activate runs.
            if (this.UnityContainer.Resolve<PSVApplication>() != null)
            {
                this.UnityContainer.Resolve<PSVApplication>().ClearActiveCase();
            }

            if (_case.IsConnected)
            {
                this.UpdateCxsViewModel();
                this.UpdateSolverStatus();
            }

            // Reports the case's connection state rather than OpenCase's own result.
            return this._case.IsConnected;
        }

        /// <summary>
        /// Attaches to a case the session has already opened. The pointer passed in is wrapped and
        /// the wrapper released, but it is not handed to ReleaseInterface here.
        /// </summary>
        internal bool HookupDocumentWithOpenedCase(IntPtr iSimCaseDispatchIF)
        {
            IsUntitled = false;

            myAdbTop = this.IAppSsn.GetActiveDocAdbTop();

            var ComObj = Marshal.GetObjectForIUnknown(iSimCaseDispatchIF);

            _case.ApplicationRequirement = "Hysys";
            _case.AttachToRunningCase(ComObj);

            System.Runtime.InteropServices.Marshal.ReleaseComObject(ComObj);

            _case.BatchSet("Top", "usemoniker", "true");

            // Reads the path from the visible document slot, and the file type is recorded as
            // HyCase whatever the file is.
            CaseFilePath = IAppSsn.GetSpecTextValueFromSession("Document.0:FullFileName.100");
            _case.CaseFilePath = CaseFilePath;

            _case.CaseWorkingDirectory = Path.GetDirectoryName(CaseFilePath);
            this.FileOpenType = HysDocFileType.HyCase;
            this.IsOpen = true;

            if (this._case.IsConnected)
            {
                this.UpdateCxsViewModel();
                UpdateSolverStatus();
            }

            return this._case.IsConnected;
        }

        /// <summary>
        /// Opens a file as a new document: the third OpenCase argument is true, and the case's path
        /// is then read back from the session instead of taken from casePath.
        /// </summary>
        internal bool LoadAsNewDocument(string casePath, HysDocFileType fileOpenType, bool hidden = false)
        {
            if (this.IAppSsn.OpenCase(casePath,
                                       fileOpenType,
                                       true,
                                       out this.mySimCaseDispatchIF,
                                       hidden,
                                       null))
            {
                // Fetched even for hidden documents, unlike OpenDocument and NewDocument.
                myAdbTop = this.IAppSsn.GetActiveDocAdbTop();

                var ComObj = Marshal.GetObjectForIUnknown(this.mySimCaseDispatchIF);

                IAppSsn.ReleaseInterface(mySimCaseDispatchIF);
                mySimCaseDispatchIF = IntPtr.Zero;
                _case.ApplicationRequirement = "Hysys";
                _case.AttachToRunningCase(ComObj);

                System.Runtime.InteropServices.Marshal.ReleaseComObject(ComObj);

                _case.BatchSet("Top", "usemoniker", "true");
                _case.BatchSet("Top", "suppress_notify", "true");

                // Hidden documents are read from the Document.999 slot, visible ones from
                // Document.0.
                if (!hidden)
                {
                    this.CaseFilePath = this.IAppSsn.GetSpecTextValueFromSession("Document.0:FullFileName.100");
                }
                else
                {
                    this.CaseFilePath = this.IAppSsn.GetSpecTextValueFromSession("Document.999:FullFileName.100");
                }
                this._case.CaseFilePath = this.CaseFilePath;
                this._case.CaseWorkingDirectory = Path.GetDirectoryName(CaseFilePath);
                this.FileOpenType = fileOpenType;
                this.IsOpen = true;
            }

            if (this._case.IsConnected)
            {
                // The PSV case is reloaded under the existing key, and its result becomes the
                // safety-initialised flag, so a failed reload makes the next
                // EnterSafetyEnvironment start over.
                var psv = UnityContainer.Resolve<PSVApplication>();
                this.IsSafetyAnalysisInitialized = psv.ReloadPSVCaseAsNew(this._psvCaseKey);
                this.UpdateCxsViewModel();
                UpdateSolverStatus();
            }

            return _case.IsConnected;
        }

        internal bool NewDocument(string casePath, HysDocFileType fileOpenType, bool hidden = false)
        {
            // A new case with a given path is titled; without one, IsUntitled stays true and the
            // name is taken from the session below.
            if (!string.IsNullOrEmpty(casePath))
            {
                IsUntitled = false;
            }

            if (this.IAppSsn.NewCase(casePath,
                                     fileOpenType,
                                     out this.mySimCaseDispatchIF,
                                     hidden))
            {
                // Without a path, the name the session gave the new case is read from the visible
                // or hidden slot, so CaseFilePath and the working directory are never empty.
                if (string.IsNullOrEmpty(casePath))
                {
                    if (!hidden)
                    {
                        casePath = this.IAppSsn.GetSpecTextValueFromSession("Document.0:FullFileName.100");
                    }
                    else
                    {
                        casePath = this.IAppSsn.GetSpecTextValueFromSession("Document.999:FullFileName.100");
                    }
                }

                if (!hidden)
                {
                    myAdbTop = this.IAppSsn.GetActiveDocAdbTop();
                }

                this.CaseFilePath = casePath;

                var ComObj = Marshal.GetObjectForIUnknown(this.mySimCaseDispatchIF);

                IAppSsn.ReleaseInterface(mySimCaseDispatchIF);
                mySimCaseDispatchIF = IntPtr.Zero;

                this._case.CaseFilePath = casePath;
                this._case.CaseWorkingDirectory = Path.GetDirectoryName(casePath);
                this._case.ApplicationRequirement = "Hysys";
                this._case.AttachToRunningCase(ComObj);

                Marshal.ReleaseComObject(ComObj);

                this._case.BatchSet("Top", "usemoniker", "true");
                this._case.BatchSet("Top", "suppress_notify", "true");

                this.FileOpenType = fileOpenType;
                this.IsOpen = true;
            }

            // Hidden new documents skip the mode and status read, which query the visible
            // Document.0 slot.
            if (this._case.IsConnected && !hidden)
            {
                this.UpdateCxsViewModel();
                UpdateSolverStatus();
            }

            return this._case.IsConnected;
        }

        /// <summary>
        /// Reloads the file behind the given handle into a fresh CxsCase and keeps the old one
        /// until the reload and the PSV reload both succeed. If either fails, the old case is
        /// registered and PSV is re-entered, so the document is back where it started. Returns true
        /// only when both succeed.
        /// </summary>
        internal bool ReloadDocument(Int64 handle)
        {
            this._dynamicsRealTime = null;
            bool retVal = false;
            CxsCase oldCase = this._case;

            // The new case is registered through Activate before the reload, so anything resolving
            // CxsCase during the reload gets the new, still unconnected case.
            this._case = new CxsCase();
            this.Activate();

            var window = ((((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow) as HysysShellWindow);
            if (window != null)
            {
                window.NoActivate = true;
            }

            // Listeners of AOLCloseEvent are told the current case is going away before the
            // session reloads it.
            this.UnityContainer.Resolve<IEventAggregator>().GetEvent<AOLCloseEvent>().Publish(new AOLCloseEventArgs());

            if (this.IAppSsn.ReloadCase(handle, out mySimCaseDispatchIF))
            {
                // Economic files recorded for the old case are deleted once the session has
                // reloaded.
                this.CleanUpTempEconFileStuff();

                if (UnityContainer.Resolve<PSVApplication>().ReloadPSVCaseFile(this._psvCaseKey))
                {
                    // Reset so the next EnterSafetyEnvironment builds the PSV case afresh for the
                    // reloaded file.
                    this.IsSafetyAnalysisInitialized = false;

                    myAdbTop = this.IAppSsn.GetActiveDocAdbTop();

                    var ComObj = Marshal.GetObjectForIUnknown(this.mySimCaseDispatchIF);

                    IAppSsn.ReleaseInterface(mySimCaseDispatchIF);
                    mySimCaseDispatchIF = IntPtr.Zero;

                    // The old case is disposed only after the reload succeeded, so the failure
                    // branches can still restore it.
                    oldCase.Dispose();

                    // The reload keeps the same file, so the existing CaseFilePath is reused
                    // rather than read from the session.
                    this._case.CaseFilePath = CaseFilePath;
                    this._case.CaseWorkingDirectory = Path.GetDirectoryName(CaseFilePath);
                    this._case.ApplicationRequirement = "Hysys";
                    this._case.AttachToRunningCase(ComObj);

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(ComObj);

                    this._case.BatchSet("Top", "usemoniker", "true");
                    this._case.BatchSet("Top", "suppress_notify", "true");

                    this.IsOpen = true;

                    this.UpdateCxsViewModel();
                    this.UpdateSolverStatus();

                    retVal = true;
                }
                else
                {
                    // The PSV reload failed: the session's pointer is released unused and the old
                    // case becomes current again.
                    IAppSsn.ReleaseInterface(mySimCaseDispatchIF);
                    mySimCaseDispatchIF = IntPtr.Zero;
                    this._case = oldCase;
                    this.Activate();
                    this.ActivatePSV();
                }
            }
            else
            {
                this._case = oldCase;
                this.Activate();
                this.ActivatePSV();
                retVal = false;
                return retVal;
            }

            if (window != null)
            {
                window.NoActivate = false;
            }

            return retVal;
        }

        /// <summary>
        /// Updates the compound state and paths after the session renamed the case. The extension
        /// check is case-insensitive, so .HSCZ counts as compound; for compound files newEngName is
        /// the extracted root and becomes the case path.
        /// </summary>
        public void RenameByAutomation(string newName, string newEngName)
        {
            if (string.Compare(Path.GetExtension(newName), ".hscz", StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                IsCompoundDoc = true;
                CompoundDocFileName = newName;
                CompoundDocRootFile = newEngName;
                this.CaseFilePath = newEngName;
                this.Case.CaseFilePath = newEngName;
                this.Case.CaseWorkingDirectory = Path.GetDirectoryName(newEngName);
            }
            else
            {
                IsCompoundDoc = false;
                CompoundDocFileName = null;
                CompoundDocRootFile = null;
                this.CaseFilePath = newName;
                this.Case.CaseFilePath = newName;
                this.Case.CaseWorkingDirectory = Path.GetDirectoryName(newName);
            }

            // Marks untitled only for .hsc names starting with NoName, case-sensitive:
            // C:\x\NoName3.hsc sets it, noname.hsc does not. Nothing here sets the flag back to
            // false.
            if (string.Compare(Path.GetExtension(newName), ".hsc", StringComparison.CurrentCultureIgnoreCase) == 0 &&
                    Path.GetFileNameWithoutExtension(newName).StartsWith("NoName"))
            {
                IsUntitled = true;
            }

        }

        public bool UpdatingSolverStatus
        {
            get
            {
                return this._inUpdate;
            }
        }

        /// <summary>
        /// Copies the session's solver state into IsDynamics, IsSolverHolding, the run and stop
        /// prompts, DynFSSolverHolding and IsEOFlowsheet. Each property is assigned only when it
        /// differs, which avoids needless change notifications. _inUpdate is set around the whole
        /// read so the holding callbacks do not write back.
        /// </summary>
        public void UpdateSolverStatus()
        {
            _inUpdate = true;

            // The same flag OnIsSolverHoldingPropertyChanged reads. A value other than 0 or 1
            // leaves IsDynamics unchanged and takes the per-flowsheet branch below.
            int isSolverActive = (int)IAppSsn.GetSpecValueFromSession(
                                "Document.0/FlowSht.301/Solver.400:Boolean.301");

            if (isSolverActive == 1 && this.IsDynamics != true)
            {
                this.IsDynamics = true;
            }
            else if (isSolverActive == 0 && this.IsDynamics != false)
            {
                this.IsDynamics = false;
            }

            var flowsheetType = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:FlowsheetType");
            if (isSolverActive == 1)
            {
                // In this reading 1 means running, so 1 gives IsSolverHolding false and 0 gives
                // true; any other value leaves the property as it was.
                int isIntegratorActive = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.102"); //Holding = 1, running = 0

                if (isIntegratorActive == 1 && this.IsSolverHolding != false)
                    IsSolverHolding = false;
                else if (isIntegratorActive == 0 && this.IsSolverHolding != true)
                    IsSolverHolding = true;

                SolverRunPrompt = Properties.Resources.StartIntegrator;
                SolverStopPrompt = Properties.Resources.StopIntegrator;
            }
            else
            {
                if (flowsheetType == "Column")
                {
                    var columnName = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301/MyOwner:Name");
                    var isSolverIdle = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301:Attribute.500.2");

                    // Column encoding: 0 or 2 reads as holding and 1 as running, matching the
                    // inverted write in OnIsSolverHoldingPropertyChanged; other values change
                    // nothing.
                    if (isSolverIdle == 0 || isSolverIdle == 2)
                    {
                        if (this.IsSolverHolding != true)
                            this.IsSolverHolding = true;
                    }
                    else if (isSolverIdle == 1)
                    {
                        if (this.IsSolverHolding != false)
                            this.IsSolverHolding = false;
                    }

                    // The prompts name the column owning this sub-flowsheet, for example a
                    // StartColumn format filled with the column's name.
                    SolverRunPrompt = string.Format(Properties.Resources.StartColumn, columnName);
                    SolverStopPrompt = string.Format(Properties.Resources.StopColumn, columnName);
                }
                else if (flowsheetType == "Hydraulics" || flowsheetType == "BlowdownFlowsheet")
                {
                    var solverName = IAppSsn.GetSpecTextValueFromSession("Document.0/Solver.300/MyOwner:Name");
                    var isSolverIdle = (int)IAppSsn.GetSpecValueFromSession("Document.0/Solver.300:Attribute.300");

                    // For hydraulics, blowdown and the generic branch below, 1 means holding and 0
                    // running, which is the opposite of the column encoding.
                    if (isSolverIdle == 1)
                    {
                        if (this.IsSolverHolding != true)
                            this.IsSolverHolding = true;
                    }
                    else if (isSolverIdle == 0)
                    {
                        if (this.IsSolverHolding != false)
                            this.IsSolverHolding = false;
                    }

                    SolverRunPrompt = string.Format(Properties.Resources.ActivateSolver, solverName);
                    SolverStopPrompt = string.Format(Properties.Resources.HoldSolver, solverName);
                }
                else if (flowsheetType == "DynamicFlowsheet")
                {
                    // Reads the same integrator flag as the active branch, so inactive dynamic
                    // flowsheets report holding the same way.
                    int isIntegratorActive = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.102"); //Holding = 1, running = 0
                    if (isIntegratorActive == 1 && this.IsSolverHolding != false)
                        IsSolverHolding = false;
                    else if (isIntegratorActive == 0 && this.IsSolverHolding != true)
                        IsSolverHolding = true;
                    SolverRunPrompt = Properties.Resources.StartIntegrator;
                    SolverStopPrompt = Properties.Resources.StopIntegrator;
                }
                else
                {
                    var solverName = IAppSsn.GetSpecTextValueFromSession("Document.0/Flowsht.301:Name");
                    var isSolverIdle = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Attribute.300");

                    if (isSolverIdle == 1)
                    {
                        if (this.IsSolverHolding != true)
                            this.IsSolverHolding = true;
                    }
                    else if (isSolverIdle == 0)
                    {
                        if (this.IsSolverHolding != false)
                            this.IsSolverHolding = false;
                    }

                    SolverRunPrompt = string.Format(Properties.Resources.ActivateSolver, solverName);
                    SolverStopPrompt = string.Format(Properties.Resources.HoldSolver, solverName);
                }
            }
            // Holding is the inverse of Boolean.330 == 1; it is assigned while _inUpdate is true,
            // so the DynFS callback does not write it back to the engine.
            if (flowsheetType == "DynamicFlowsheet")
            {
                this.DynFSSolverHolding = !((int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.330") == 1);
            }

            // Only the exact type HysysEOFlowsheet counts. The change callback of IsEOFlowsheet
            // raises IsSM and IsEO, and the EO commands' CanExecute depends on it.
            if(flowsheetType == "HysysEOFlowsheet")
            {
                IsEOFlowsheet = true;

            }
            else
            {
                IsEOFlowsheet = false;
            }


            // Cleared last, so a user change made after this point is pushed to the session again.
            _inUpdate = false;
        }

        public void OnUpdateUIEvent(UpdateUIEventArgs arg)
        {
            // Events this document published itself are skipped, since it already knows the state
            // it wrote.
            if (arg.Sender != this)
            {
                if (arg.Hint == "StatusChanged")
                {
                    this.UpdateSolverStatus();
                }
            }
        }

        public void UpdateAllForms(UpdateAllEventArgs args, object sender)
        {
            // Republishes as UpdateDisplayEvent with the caller's sender; this document's own
            // subscription then runs UpdateRibbonData.
            this.EventAggregator.GetEvent<UpdateDisplayEvent>().Publish(new UpdateDisplayEventArgs { Sender = sender });
        }

        #region Dynamic Analysis Manager Related Methods

        /// <summary>
        /// Refreshes the variable bindings and re-evaluates every ribbon command that exists. The
        /// null checks skip commands not created yet, so this does not force their creation.
        /// DynamicsRealTime is read through its property, which builds it on first use when the
        /// document is open.
        /// </summary>
        private void UpdateRibbonData()
        {
            if (this.IsOpen)
            {
                if (this.DynamicsRealTime != null)
                    this.DynamicsRealTime.Refresh();
            }

            if (this._exportFullReport != null)
            {
                this._exportFullReport.RaiseCanExecuteChanged();
            }            
            if (this._exportHeatProfiles != null)
            {
                this._exportHeatProfiles.RaiseCanExecuteChanged();
            }
            if (this._exportColumnProfiles != null)
            {
                this._exportColumnProfiles.RaiseCanExecuteChanged();
            }
            if (this._exportStreamsReport != null)
            {
                this._exportStreamsReport.RaiseCanExecuteChanged();
            }


            // Requires the active window to be a HysysShellWindow; the result of the as-cast is
            // used without a check.
            var window2 = (this.Application as IShellApplication).ActiveWindow as HysysShellWindow;

            // The dynamic-analysis variables are refreshed only while the dynamics tab is not
            // visible.
            if (window2.DynamicsTabVisible != Visibility.Visible)
            {
                if (this._dynFSScenarios != null)
                {
                    this._dynFSScenarios.Refresh();
                    if (this._dynFSSelectedScenario != null)
                    {
                        this._dynFSSelectedScenario.Refresh();
                    }
                }
                if (this._dynFSRealTime != null)
                {
                    this._dynFSRealTime.Refresh();
                }
                if (this._leaveDynAnalysisFS != null)
                {
                    this._leaveDynAnalysisFS.RaiseCanExecuteChanged();
                }
            }


            // IsSM, IsEO and ResetEOTooltip have no stored value; announcing them makes bindings
            // call their getters, which query the session again.
            this.FirePropertyChangedEvent("IsSM");
            this.FirePropertyChangedEvent("IsEO");
            this.FirePropertyChangedEvent("ResetEOTooltip");
            if (this._resetEO != null)
            {
                this._resetEO.RaiseCanExecuteChanged();
            }
            if (this._controlPanelEO != null)
            {
                this._controlPanelEO.RaiseCanExecuteChanged();
            }
            if (this._eoSynchronize != null)
            {
                this._eoSynchronize.RaiseCanExecuteChanged();
            }
            if (this._eoRun != null)
            {
                this._eoRun.RaiseCanExecuteChanged();
            }
            if (this._stopEORun != null)
            {
                this._stopEORun.RaiseCanExecuteChanged();
            }
            if (this._closeResiduals != null)
            {
                this._closeResiduals.RaiseCanExecuteChanged();
            }
            if (this._noCreep != null)
            {
                this._noCreep.RaiseCanExecuteChanged();
            }

            // Announces RunMode, then reloads the objective list and current objective from the
            // session before the EO view commands are re-evaluated.
            FirePropertyChangedEvent(nameof(RunMode));

            UpdateObjectives();

            if (this._showSolverSettings != null)
            {
                this._showSolverSettings.RaiseCanExecuteChanged();
            }
            if(this._viewEOOptions != null)
            {
                this._viewEOOptions.RaiseCanExecuteChanged();
            }
            if (this._viewObjectives != null)
            {
                this._viewObjectives.RaiseCanExecuteChanged();
            }
            if (this._viewSpecGroups != null)
            {
                this._viewSpecGroups.RaiseCanExecuteChanged();
            }
            if (this._viewLocalScripts != null)
            {
                this._viewLocalScripts.RaiseCanExecuteChanged();
            }
            if (this._viewGlobalScripts != null)
            {
                this._viewGlobalScripts.RaiseCanExecuteChanged();
            }
            if (this._viewAssignScripts != null)
            {
                this._viewAssignScripts.RaiseCanExecuteChanged();
            }
            if (this._viewEOInputManager != null)
            {
                this._viewEOInputManager.RaiseCanExecuteChanged();
            }
            if (this._viewMeasurements != null)
            {
                this._viewMeasurements.RaiseCanExecuteChanged();
            }
            if (this._viewConnections != null)
            {
                this._viewConnections.RaiseCanExecuteChanged();
            }
            if (this._viewEOVariables != null)
            {
                this._viewEOVariables.RaiseCanExecuteChanged();
            }
            if (this._viewEOAlias != null)
            {
                this._viewEOAlias.RaiseCanExecuteChanged();
            }
            if (this._eoImportVariables != null)
            {
                this._eoImportVariables.RaiseCanExecuteChanged();
            }
            if (this._eoExportVariables != null)
            {
                this._eoExportVariables.RaiseCanExecuteChanged();
            }
            if (this._printEOReport != null)
            {
                this._printEOReport.RaiseCanExecuteChanged();
            }
            if (this._viewSensitivities != null)
            {
                this._viewSensitivities.RaiseCanExecuteChanged();
            }
        }

        private void OnUpdateDisplayEvent(UpdateDisplayEventArgs e)
        {
            UpdateRibbonData();
        }

#endregion

        /// <summary>
        /// Reads the document's mode from session flags and stores it in _activeMode directly,
        /// which bypasses the setter's Basis messages, ActiveModeChangedEvent and PropertyChanged.
        /// Order of checks: PSV first, then energy, then Process versus Basis. EquipmentAnalysis is
        /// never chosen here, so InEquipmentAnalysis always ends false.
        /// </summary>
        private void UpdateCxsViewModel()
        {
            // PSV setup is independent of the mode chosen below; it only creates the PSV case if
            // the session has PSV sizing on.
            if (this.IAppSsn.GetSpecValueFromSession("Document.0/PSVSizingManager.300:Boolean.500") == 1D)
            {
                InitializeSafetyEnvironment();
            }

            if (this.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.208") == 1D)
            {
                this._activeMode = ProblemModes.EnergyAnalysis;
                InitializeEnergyEnvironment();
            }
            else if (this.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.401") != 1D)
            {
                this._activeMode = ProblemModes.Process;
            }
            else
            {
                this._activeMode = ProblemModes.Basis;
            }

            InEquipmentAnalysis = ActiveMode == ProblemModes.EquipmentAnalysis;
        }

        private bool ShouldEnterSafetyEnvironment()
        {
            // Same flag UpdateCxsViewModel uses to decide on PSV initialisation.
            return this.IAppSsn.GetSpecValueFromSession("Document.0/PSVSizingManager.300:Boolean.500") == 1D;
        }

        public void InitializeEnergyEnvironment()
        {
            // Assumes the application is a HysysApplication and the active window a
            // HysysShellWindow; both casts are used unchecked.
            HysysApplication app = this.Application as HysysApplication;
            // Reloads the energy-analysis file on first use or when the energy engine is no longer
            // alive, so a crashed engine is restarted with the case's file.
            if (!this.IsEnergyAnalyzerInit || !app.ActiveWindow.Container.Resolve<StartEnergyAnalysis>().IsEnginAlive)
            {
                ((this.Application as IShellApplication).ActiveWindow as HysysShellWindow).LoadEAFile(this.CaseFilePath);
                this.IsEnergyAnalyzerInit = true;
            }

            // Sent on every call, even when the file did not need loading.
            IAppSsn.SendMsgToSession("Document.0:EnterEnergyAnalysisEnvironment");
        }

        public void EnterEnvironment(HysEnvironmentId iNewEnv)
        {
            // Without a connected case there is nothing to invoke, so the request is dropped
            // silently.
            if (!this._case.IsConnected)
            {
                return;
            }

            this._case.InvokeAction(strEnvWorkNode, "SendMessage", new object[] { "EnterEnvironment", iNewEnv });
        }

        public bool IsSolverComplete()
        {
            return IAppSsn.SolverComplete();
        }

        public bool IsSolverPending()
        {
            // Only an exact 1 counts as pending.
            return (int)IAppSsn.GetSpecValueFromSession("Document.0:Boolean.407") == 1;
        }

        public string GetADSFilePath()
        {
            return IAppSsn.ADSFilePath();
        }

        public string[] GetSelectedObjects()
        {
            // Wraps the session's fragment in an <Items> root so several sibling elements parse as
            // one document. Example: <a>X</a><a>Y</a> gives X and Y.
            string selectedObjects = IAppSsn.SelectedObjects();
            string itemsXml = "<Items>\n" + selectedObjects + "</Items>";
            XmlDocument itemsDocument = new XmlDocument();
            try
            {
                itemsDocument.LoadXml(itemsXml);
                // Every child node of the root becomes one entry with its InnerText, so a bare
                // text fragment gives a single entry.
                string[] names = new string[itemsDocument.ChildNodes[0].ChildNodes.Count];
                int index = 0;
                foreach (XmlNode itemNode in itemsDocument.ChildNodes[0].ChildNodes)
                {
                    names[index] = itemNode.InnerText;
                    index++;
                }
                return names;
            }
            catch (XmlException)
            {
                // Text that does not parse yields an empty array instead of an exception.
                return new string[0];
            }
        }

        #region Properties

        #region Solver Related Properties

        public bool? IsSolverHolding
        {
            get { return (bool?)GetValue(IsSolverHoldingProperty); }
            set { SetValue(IsSolverHoldingProperty, value); }
        }

        public bool? DynFSSolverHolding
        {
            get { return (bool?)GetValue(DynFSSolverHoldingProperty); }
            set { SetValue(DynFSSolverHoldingProperty, value); }
        }

        /// <summary>
        /// Built on first read against the root viewable's handle at that moment; ReloadDocument
        /// does not clear it.
        /// </summary>
        public HysysVariable DynFSSolverHoldingEngineBoolean
        {
            get
            {
                if (this._dynFSSolverHoldingEngineBoolean == null)
                {
                    var frameDocpRoot = this._unityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    this._dynFSSolverHoldingEngineBoolean = new HysysBooleanVariable(this._unityContainer, frameDocpRoot.ViewableHandle(), @"Document.0/FlowSht.301/MyOwner:Boolean.101");
                }
                return this._dynFSSolverHoldingEngineBoolean;
            }
        }

        public ICommand DynFSViewInputSummary
        {
            get
            {
                if (this._dynFSViewInputSummary == null)
                {
                    // The message-command properties below each build one
                    // HysysSessionMessageCommand on first read that sends its message to the
                    // session; where an EnabledMoniker is set, that moniker drives the enabled
                    // state.
                    this._dynFSViewInputSummary = new HysysSessionMessageCommand(this.UnityContainer, @"Document.0/FlowSht.301/MyOwner:View DefaultView");
                }
                return this._dynFSViewInputSummary;
            }
        }

        public ICommand DisplayDynResults
        {
            get
            {
                if (this._displayDynResults == null)
                {
                    this._displayDynResults = new HysysSessionMessageCommand(this.UnityContainer, @"Document.0/FlowSht.301/MyOwner:DisplayAllResultForms");
                }
                return this._displayDynResults;
            }
        }

        public ICommand ViewDynAnalysisMgr
        {
            get
            {
                if (this._viewDynAnalysisMgr == null)
                {
                    this._viewDynAnalysisMgr = new DelegateCommand<object>(ViewDynAnalysisMgr_Executed, CanExecuteViewDynAnalysisMgr);
                }
                return this._viewDynAnalysisMgr;
            }
        }

        private void ViewDynAnalysisMgr_Executed(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/PFDMgr.400:CreateAnalysisOrViewMgr");
        }

        private bool CanExecuteViewDynAnalysisMgr(object arg)
        {
            // Disabled only when the session value is exactly 0; any other value enables the
            // command.
            if (IAppSsn.GetSpecValueFromSession("ExtraData.101") == 0D)
            {
                return false;
            }
            return true;
        }

        public ICommand ViewColumnDynAnalysisMgr
        {
            get
            {
                if (this._viewColumnDynAnalysisMgr == null)
                {
                    this._viewColumnDynAnalysisMgr = new HysysSessionMessageCommand(this.UnityContainer, @"Document.0/FlowSht.301/PFDMgr.400:CreateColumnAnalysisOrViewMgr");
                }
                return this._viewColumnDynAnalysisMgr;
            }
        }

        public HysysVariable DynFSScenarios
        {
            get
            {
                if (this._dynFSScenarios == null)
                {
                    var frameDocpRoot = this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    var scenarios = new HysysIntegerVariable(this.UnityContainer, frameDocpRoot.ViewableHandle(), @"Document.0/FlowSht.301/MyOwner:Enum.801");
                    // The enabled state follows a separate session flag rather than the scenario
                    // value itself.
                    scenarios.EnabledMoniker = "Document.0/FlowSht.301/MyOwner:Boolean.571";
                    this._dynFSScenarios = scenarios;
                }
                return this._dynFSScenarios;
            }
        }

        public HysysVariable DynFSSelectedScenario
        {
            get
            {
                if (this._dynFSSelectedScenario == null)
                {
                    var frameDocpRoot = this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    this._dynFSSelectedScenario = new HysysTextVariable(this.UnityContainer, frameDocpRoot.ViewableHandle(), @"Document.0/FlowSht.301/MyOwner:Scenario.801");
                }
                return this._dynFSSelectedScenario;
            }
        }

        public HysysVariable DynFSRealTime
        {
            get
            {
                if (this._dynFSRealTime == null)
                {
                    var frameDocpRoot = this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    this._dynFSRealTime = new HysysBooleanVariable(this.UnityContainer, frameDocpRoot.ViewableHandle(), @"Document.0/FlowSht.301/MyOwner:Boolean.100");
                }
                return this._dynFSRealTime;
            }
        }

        public ICommand DynFSSolverReset
        {
            get
            {
                if (this._dynFSSolverReset == null)
                {
                    this._dynFSSolverReset = new HysysSessionMessageCommand(this.UnityContainer, @"Document.0/FlowSht.301/MyOwner:Reset");
                }
                return this._dynFSSolverReset;
            }
        }

        public ICommand LeaveDynAnalysisFS
        {
            get
            {
                if (this._leaveDynAnalysisFS == null)
                {
                    this._leaveDynAnalysisFS = new HysysSessionMessageCommand(this.UnityContainer, @"Document.0/Flowsht.301/MyOwner/MyOwner:EnterBuild");
                    // Enabled by a document-level flag, while the message goes to the owner of the
                    // dynamics flowsheet's owner.
                    this._leaveDynAnalysisFS.EnabledMoniker = "Document.0:Boolean.301";
                }
                return this._leaveDynAnalysisFS;
            }
        }

        // Ribbon button commands

        /// <summary>
        /// Gets the toggle solver command
        /// </summary>
        /// <remarks>
        /// this is a command bound to the solver status toggle button, it toggle the solver status
        /// </remarks>
        public ICommand ToggleSolverCommand
        {
            get
            {
                if (this._toggleSolverCommand == null)
                {
                    // No CanExecute is given, so the button is always enabled and the decisions
                    // are made in ToggleSolver_Executed.
                    this._toggleSolverCommand = new DelegateCommand<object>(ToggleSolver_Executed);
                }
                return this._toggleSolverCommand;
            }
        }

        /// <summary>
        /// Handles the toggle solver command's executed event
        /// </summary>
        /// <param name="arg">the event arguments</param>
        private void ToggleSolver_Executed(object arg)
        {
            // In EO mode the toggle starts an EO run when EORun allows it, and the holding flag is
            // not touched.
            if (IsEO)
            {
                if (CanExecuteEORun(arg))
                {
                    ExecuteEORun(arg);
                }
            }
            else if (this.IsSolverHolding != null)
            {
                // Before the first status read the value is null and the click is ignored;
                // otherwise flipping it runs OnIsSolverHoldingPropertyChanged, which writes the
                // session.
                this.IsSolverHolding = !this.IsSolverHolding;
            }
        }
        #endregion Solver Related Properties

        #region Integrator Related Properties

        /// <summary>
        /// Gets the dynamic solver reset command
        /// </summary>
        /// <remarks>
        /// This is a command bound to the solver reset button, it calls AskAndReset
        /// </remarks>
        public ICommand DynamicSolverReset
        {
            get
            {
                // While this flag reads 1 the cached command is discarded, so the next read after
                // the flag clears builds a new one; the same flag makes
                // OnIsSolverHoldingPropertyChanged force holding.
                if ((int)IAppSsn.GetSpecValueFromSession("Document.0:Boolean.389") == 1)
                {
                    //returning null disables the button
                    this._dynamicSolverReset = null;
                }
                else if (this._dynamicSolverReset == null)
                {
                    this._dynamicSolverReset = new HysysSessionMessageCommand(this._unityContainer, @"Document.0/FlowSht.1/Solver.400/Integrator.300:AskAndReset");
                }
                return this._dynamicSolverReset;
            }
        }

        public bool? IsDynamics
        {
            get { return (bool?)GetValue(IsDynamicsProperty); }
            set { SetValue(IsDynamicsProperty, value); }
        }

        /// <summary>
        /// Gets the toggle dynamics command
        /// </summary>
        /// <remarks>
        /// This is a command bound to the dynamics toggle button, it toggle the IsDynamics property, which in
        /// turn toggle the solver status
        /// </remarks>
        public ICommand ToggleDynamicsCommand
        {
            get
            {
                if (this._toggleDynamicsCommand == null)
                {
                    this._toggleDynamicsCommand = new DelegateCommand<object>(ToggleDynamics_Executed);
                }
                return this._toggleDynamicsCommand;
            }
        }

        /// <summary>
        /// Handles the toggle dynamics command's executed event
        /// </summary>
        /// <param name="arg">the event arguments</param>
        private void ToggleDynamics_Executed(object arg)
        {
            // Ignored before the first status read and while in Basis or EquipmentAnalysis mode;
            // otherwise flipping IsDynamics runs its callback, which switches the session.
            if (this.IsDynamics.HasValue && ActiveMode != ProblemModes.Basis && ActiveMode != ProblemModes.EquipmentAnalysis)
            {
                this.IsDynamics = !this.IsDynamics;
            }
        }

        public HysysVariable DynamicsRealTime
        {
            get
            {
                if (this._dynamicsRealTime == null)
                {
                    var frameDocpRoot = this._unityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
                    // Bound to the integrator flag under FlowSht.1 rather than FlowSht.301, as
                    // written.
                    this._dynamicsRealTime = new HysysBooleanVariable(this._unityContainer, frameDocpRoot.ViewableHandle(), "Document.0/FlowSht.1/Solver.400/Integrator.300:Boolean.104");
                }
                return this._dynamicsRealTime;
            }
        }

        public string SolverRunPrompt
        {
            get { return (string)GetValue(SolverRunPromptProperty); }
            set { SetValue(SolverRunPromptProperty, value); }
        }

        public string SolverStopPrompt
        {
            get { return (string)GetValue(SolverStopPromptProperty); }
            set { SetValue(SolverStopPromptProperty, value); }
        }

        #endregion Integrator Related Properties

        #region Enter/LeaveBasis Related Properties
        private DelegateCommand<object> _enterBasisCommand;
        private DelegateCommand<object> _leaveBasisCommand;
        private DelegateCommand<object> _showOldPetroleumAssaysView;
        public ICommand EnterBasisCommand
        {
            get
            {
                if (this._enterBasisCommand == null)
                {
                    this._enterBasisCommand = new DelegateCommand<object>(EnterBasis_Executed, EnterBasis_CanExecute);
                }
                return this._enterBasisCommand;
            }
        }

        private void EnterBasis_Executed(object arg)
        {
            // Goes through the ActiveMode setter, so EnterBasis is sent and the mode event is
            // published.
            this.ActiveMode = ProblemModes.Basis;
        }

        private bool EnterBasis_CanExecute(object arg)
        {
            // Basis can be entered only from Process, not directly from energy or equipment
            // analysis.
            return this.ActiveMode == ProblemModes.Process;
        }

        public ICommand LeaveBasisCommand
        {
            get
            {
                if (this._leaveBasisCommand == null)
                {
                    this._leaveBasisCommand = new DelegateCommand<object>(LeaveBasis_Executed, LeaveBasis_CanExecute);
                }
                return this._leaveBasisCommand;
            }
        }

        private void LeaveBasis_Executed(object arg)
        {
            // When this session flag reads exactly 0 the command does nothing, so the document
            // stays in Basis.
            if (this.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.400") == 0D)
                return;
            this.ActiveMode = ProblemModes.Process;
        }

        private bool LeaveBasis_CanExecute(object arg)
        {
            // LeaveBasis is offered only while in Basis.
            return this.ActiveMode == ProblemModes.Basis;
        }
        #endregion Enter/LeaveBasis Related Properties


        #region ShowOldPetroleumAssaysView Related Properties

        /// <summary>
        /// Gets the command which invokes ShowOldPetroleumAssaysView.
        /// </summary>
        public ICommand ShowOldPetroleumAssaysView
        {
            get
            {
                if (this._showOldPetroleumAssaysView == null)
                {
                    this._showOldPetroleumAssaysView = new DelegateCommand<object>(this.ShowOldPetroleumAssaysView_Executed, this.ShowOldPetroleumAssaysView_CanExecute);
                }
                return this._showOldPetroleumAssaysView;
            }
        }

        /// <summary>
        /// Executes the ShowOldPetroleumAssaysView command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ShowOldPetroleumAssaysView_Executed(object arg)
        {
            // Sends a single view message to the session; it is enabled only in Basis mode.
            IAppSsn.SendMsgToSession("Document.0/FluidPkgMgr.300/PetAssMgr.399:View");
        }

        /// <summary>
        /// Returns whether the ShowOldPetroleumAssaysView command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ShowOldPetroleumAssaysView command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool ShowOldPetroleumAssaysView_CanExecute(object arg)
        {
            return this.ActiveMode == ProblemModes.Basis;
        }

        #endregion ShowOldPetroleumAssaysView Related Properties

        #region SaveCaseFile Related Properties


        /// <summary>
        /// Get the command used to execute the command file save.
        /// </summary>
        private DelegateCommand<object> _fileSaveCommand;
        public ICommand FileSaveCommand
        {
            get
            {
                if (this._fileSaveCommand == null)
                {
                    // Save and Save As share the same rule: enabled only while a case exists and
                    // is connected.
                    this._fileSaveCommand = new DelegateCommand<object>(ExecuteFileSaveCommand, CanExecuteFileSaveCommand);
                }
                return this._fileSaveCommand;
            }
        }

        private bool CanExecuteFileSaveCommand(object arg)
        {
            if (this._case == null || !this._case.IsConnected)
            {
                return false;
            }

            return true;
        }

        public void SaveScenarioAs(string path)
        {
            // The path is appended after a space with no quoting, so the session receives it as
            // written.
            IAppSsn.SendMsgToSession("Document.0:SaveScenarioAs " + path);
        }
        public bool IcarusIsRunning()
        {
            // Any non-zero value counts as running.
            return (IAppSsn.GetSpecValueFromSession("Document.0:Boolean.201") != 0);
        }

        /// <summary>
        /// Execute the file save command
        /// </summary>
        public void ExecuteFileSaveCommand(object arg)
        {
            // An untitled case has no path to save to, so Save becomes Save As with the same
            // argument.
            if (IsUntitled)
            {
                ExecuteFileSaveAsCommand(arg);
            }
            else
            {
                if (this.UnityContainer != null)
                {
                    // AOLSaveEvent is published with the current case path before any file is
                    // written.
                    this.UnityContainer.Resolve<IEventAggregator>().GetEvent<AOLSaveEvent>().Publish(new AOLSaveEventArgs(CaseFilePath));
                }

                if (IsCompoundDoc)
                {
                    // The case is first saved to a unique temporary file in the .hscz's folder,
                    // which is then packed into the compound file.
                    var newTempFile = GetTempRootFileName(CompoundDocFileName);

                    var oldFilePath = this._case.CaseFilePath;

                    this._case.SaveAs(newTempFile);

                    double saveEconFile = IAppSsn.GetSpecValueFromSession("Boolean.114");

                    // SaveAs can retarget the case path, so the earlier path is restored and the
                    // case keeps pointing at the extracted root instead of the temporary file.
                    this._case.CaseFilePath = oldFilePath;

                    var tempEconFileName = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
                    var NewTempEconFileName = GetTempEconFileName();
                    // The compound file is rewritten only when Boolean.114 reads exactly 1;
                    // otherwise the temporary file is just deleted below.
                    if (saveEconFile == 1)
                    {
                        AOLBeforeSaveCompoundFileEventArgs ae = new AOLBeforeSaveCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
                        this.EventAggregator.GetEvent<AOLBeforeSaveCompoundFileEvent>().Publish(ae);
                        // A handler marking the folder as shared aborts the save: the temporary
                        // file and its energy siblings are removed and the method returns before
                        // re-extraction and the window refresh.
                        if (ae.SharedFolder)
                        {
                            File.Delete(newTempFile);
                            this.DeleteEnergyAnalysisFile(newTempFile);
                            return;
                        }
                        string _aolZip = ae.AOLZipFileFullName;
                        HysysCompoundFile.SaveCompoundFile(CompoundDocFileName, CompoundDocRootFile, newTempFile, IcarusIsRunning(), tempEconFileName, NewTempEconFileName, _aolZip);
                        AOLAfterSaveCompoundFileEventArgs afeventargs = new AOLAfterSaveCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
                        this.EventAggregator.GetEvent<AOLAfterSaveCompoundFileEvent>().Publish(afeventargs);
                        this.ClearPsvDocumentIsDirty();
                    }

                    // The temporary file and its energy siblings are deleted whether or not
                    // packing ran.
                    if (File.Exists(newTempFile))
                    {
                        File.Delete(newTempFile);
                    }

                    this.DeleteEnergyAnalysisFile(newTempFile);

                    // Re-extracts the saved .hscz into a fresh folder and deletes the previous
                    // extraction folder.
                    this.ExtractCompoundFile();
                }
                else
                {
                    // For .xml targets (case-insensitive) the user confirms each kind of content
                    // that the XML format warns about; any No aborts the whole save without
                    // writing.
                    if (this._case.CaseFilePath.EndsWith(".xml", true, System.Globalization.CultureInfo.InvariantCulture))
                    {
                        if (this.IsDynamics == true)
                        {
                            StringBuilder body = new StringBuilder();
                            body.Append(HysysApplicationResources.SaveDynamicsToXML);

                            if (MessageBox.Show(body.ToString(), HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                            {
                                return;
                            }
                        }

                        if (this.CaseContainsEOFlowsheet)
                        {
                            if (MessageBox.Show(HysysApplicationResources.SaveEquationOrientedToXML, HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                            {
                                return;
                            }
                        }

                        if (this.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.704") != 0)
                        {
                            if (MessageBox.Show(HysysApplicationResources.SaveAspenPropertiesToXML, HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                            {
                                return;
                            }
                        }
                    }

                    // When costing is not running, the temporary economic files are copied next to
                    // the case; otherwise the compound fields are cleared and the session saves
                    // the costing scenario at the case path.
                    if (!IcarusIsRunning())
                    {
                        this.RestoreEconFiles(this._case.CaseFilePath);
                    }
                    else
                    {
                        this.CompoundDocFileName = null;
                        this.CompoundDocRootFile = null;
                        this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("Document.0", false);

                        this.IAppSsn.SendMsgToSession("SaveScenarioAs " + this._case.CaseFilePath);
                    }
                    // After the case is written, the PSV dirty flag is cleared, so PSV edits count
                    // as saved together with the case.
                    this._case.Save();
                    this.ClearPsvDocumentIsDirty();
                }
            }

            // Reached after every completed save; the early returns above skip the button refresh.
            HysysShellWindow shellWindow = ((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow as HysysShellWindow;
            if (shellWindow != null)
            {
                shellWindow.UpdateMultiCaseProjectButton(false);
            }
        }

        /// <summary>
        /// Get the command used to saveAs the case file.
        /// </summary>
        private DelegateCommand<object> _fileSaveAsCommand;



        public ICommand FileSaveAsCommand
        {
            get
            {
                if (this._fileSaveAsCommand == null)
                {
                    this._fileSaveAsCommand = new DelegateCommand<object>(ExecuteFileSaveAsCommand, CanExecuteFileSaveAsCommand);
                }
                return this._fileSaveAsCommand;
            }
        }

        private bool CanExecuteFileSaveAsCommand(object arg)
        {
            if (this._case == null || !this._case.IsConnected)
                return false;

            return true;
        }

        /// <summary>
        /// Execute the saveAs command.
        /// </summary>
        private void ExecuteFileSaveAsCommand(object arg)
        {
            // Runs DoFileSaveAsCommand with session flag :Boolean.112 set to 1 and puts it back to
            // 0 afterwards. A string argument is used as the target path; anything else opens the
            // dialog.
            HysysShellWindow window = ((((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow) as HysysShellWindow);
            if (window != null)
            {
                window.ClearChords();
            }

            string strFilePathName = arg as string;

            IHysysViewable docRoot = this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("Document.0", false);

            var conSaveAsDialog = ":Boolean.112";

            IAppSsn.SendSpecToSession(conSaveAsDialog, 1);
            this.DoFileSaveAsCommand(strFilePathName, docRoot, null, false);
            IAppSsn.SendSpecToSession(conSaveAsDialog, 0);

            // Assumes the active window is a HysysShellWindow; the null check above guards only
            // ClearChords.
            window.UpdateMultiCaseProjectButton(false);
        }

        /// <summary>
        /// Show the save file dialog.
        /// </summary>
        public bool DoFileSaveAsCommand(string strFilePathName, IHysysViewable docViewable, string defaultFileName, bool overWriteExisting = false)
        {
            // Never set to true; the method returns true only when the save dialog is dismissed,
            // and every declined prompt, shared-folder abort or finished save returns false.
            bool isCancel = false;
            if (strFilePathName == null)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string initialDirectory = string.Empty;

                // Case and compound files start in the configured document folder unless
                // IgnoreDefaultPath is 1. A configured value of exactly Cases means the session's
                // example-cases folder.
                if (FileOpenType == HysDocFileType.HyCase || FileOpenType == HysDocFileType.CompoundDoc)
                {
                    if (this.IAppSsn.GetConfigData("IgnoreDefaultPath") != 1D)
                    {
                        initialDirectory = this.IAppSsn.GetConfigString("DocumentFilePath");
                        if (!string.IsNullOrEmpty(initialDirectory) && Directory.Exists(initialDirectory) && !initialDirectory.Equals("Cases"))
                        {
                            saveFileDialog.InitialDirectory = initialDirectory;
                        }
                        //Change to FS Example fls, save as set it to examples path
                        else if (!string.IsNullOrEmpty(initialDirectory) && initialDirectory.Equals("Cases"))
                        {
                            string examplePath = this.IAppSsn.GetSpecTextValueFromSession(":ExampleCasesFilePath.200");
                            saveFileDialog.InitialDirectory = examplePath;
                        }
                    }
                }
                else
                {
                    // Every other type starts in the configured template folder, falling back to
                    // <EntryDir>\Template when it is empty, missing or exactly Template.
                    initialDirectory = this.IAppSsn.GetConfigString("TemplateFilePath");
                    if (string.IsNullOrEmpty(initialDirectory) || !Directory.Exists(initialDirectory) || initialDirectory.Equals("Template"))
                    {
                        initialDirectory = SystemEnvironment.EntryDir + "\\Template";
                    }
                    saveFileDialog.InitialDirectory = initialDirectory;
                }

                // Each file type offers only its own extension; the default branch, which includes
                // HyCase and CompoundDoc, offers the case formats.
                switch (FileOpenType)
                {
                    case HysDocFileType.Template:
                        saveFileDialog.DefaultExt = ".tpl";
                        saveFileDialog.Filter = Properties.Resources.TemplateFilter + "|*.tpl";
                        break;
                    case HysDocFileType.Column:
                        saveFileDialog.DefaultExt = ".col";
                        saveFileDialog.Filter = Properties.Resources.ColumnFilter + "|*.col";
                        break;
                    case HysDocFileType.Reformer:
                        saveFileDialog.DefaultExt = ".cat";
                        saveFileDialog.Filter = Properties.Resources.ReformerFilter + "|*.cat";
                        break;
                    case HysDocFileType.Hydrocracker:
                        saveFileDialog.DefaultExt = ".hcr";
                        saveFileDialog.Filter = Properties.Resources.HydrocrackerFilter + "|*.hcr";
                        break;
                    case HysDocFileType.FCC:
                        saveFileDialog.DefaultExt = ".fcc";
                        saveFileDialog.Filter = Properties.Resources.FCCFilter + "|*.fcc";
                        break;
                    case HysDocFileType.Petroleum:
                        saveFileDialog.DefaultExt = ".ped";
                        saveFileDialog.Filter = Properties.Resources.PetroleumFilter + "|*.ped";
                        break;
                    case HysDocFileType.HFLBasis:
                        saveFileDialog.DefaultExt = ".hfl";
                        saveFileDialog.Filter = Properties.Resources.HFLFilter + "|*.hfl";
                        break;
                    case HysDocFileType.Dynamic:
                        saveFileDialog.DefaultExt = ".dyn";
                        saveFileDialog.Filter = Properties.Resources.DYNFilter + "|*.dyn";
                        break;
                    case HysDocFileType.SRU:
                        saveFileDialog.DefaultExt = ".sru";
                        saveFileDialog.Filter = Properties.Resources.SRUFilter + "|*.sru";
                        break;
                    case HysDocFileType.ResidHydrocracker:
                        saveFileDialog.DefaultExt = ".rhp";
                        saveFileDialog.Filter = Properties.Resources.ResidHydrocrackerFilter + "|*.rhp";
                        break;
                    default:
                        saveFileDialog.Filter = Properties.Resources.HSCFilter + "|*.hsc|"
                            + Properties.Resources.HSCZFilter + "|*.hscz";

                        if (((HysysApplication)this.Application).UseHSCDefault)
                        {
                            saveFileDialog.DefaultExt = ".hsc";
                        }
                        else
                        {
                            saveFileDialog.DefaultExt = ".hscz";
                            // FilterIndex is one-based, and .hsc is listed first and .hscz second,
                            // so 2 preselects .hscz.
                            saveFileDialog.FilterIndex = 2; //The hscz filter is the 2nd filter
                        }

                        // The XML filter is offered unless this session flag reads exactly 1.
                        if (this.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.700") != 1)
                        {
                            saveFileDialog.Filter += "|" + Properties.Resources.XMLFilter + "|*.xml";
                        }
                        

                        saveFileDialog.Filter += "|" + Properties.Resources.HSPFilter + "|*.hsp|"
                            + Properties.Resources.HFLFilter + "|*.hfl";
                        break;
                }

                if (defaultFileName != null)
                {
                    // Only the base name is used; the dialog adds its default extension.
                    saveFileDialog.FileName = Path.GetFileNameWithoutExtension(defaultFileName);
                }
                else if (!IsUntitled)
                {
                    saveFileDialog.FileName = Path.GetFileNameWithoutExtension(_case.CaseFilePath);
                }

                // For saved documents the case's own folder wins over the defaults; for compound
                // documents that is the extraction folder, so its parent is used. Untitled
                // documents keep the default folder.
                var currentdir = Path.GetDirectoryName(_case.CaseFilePath);
                if (FileOpenType == HysDocFileType.CompoundDoc)
                {
                    currentdir = Directory.GetParent(currentdir).FullName;
                }
                if (!IsUntitled && !string.IsNullOrEmpty(currentdir) && Directory.Exists(currentdir))
                {
                    saveFileDialog.InitialDirectory = currentdir;
                }

                // A relative folder that exists relative to the current directory is made absolute
                // under EntryDir before the dialog opens.
                if (!System.IO.Path.IsPathRooted(saveFileDialog.InitialDirectory) &&
                            !string.IsNullOrEmpty(saveFileDialog.InitialDirectory) &&
                            Directory.Exists(saveFileDialog.InitialDirectory))
                {
                    saveFileDialog.InitialDirectory = System.IO.Path.Combine(SystemEnvironment.EntryDir, saveFileDialog.InitialDirectory);
                }

                bool? result = saveFileDialog.ShowDialog();
                if (result.HasValue && result.Value)
                {
                    strFilePathName = saveFileDialog.FileName;
                }
                else
                {
                    return true;
                }
            }
            else if (File.Exists(strFilePathName) && !overWriteExisting)
            {
                StringBuilder body = new StringBuilder();
                body.Append(string.Format(HysysApplicationResources.ReplaceQuestion, strFilePathName));

                if (MessageBox.Show(body.ToString(), HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return isCancel;
                }
            }

            if (this.UnityContainer != null)
            {
                AOLSaveAsEventArgs args = new AOLSaveAsEventArgs(strFilePathName);
                // AOLSaveAsEvent goes out twice: here, where a handler can veto by setting
                // SharedFolder, and again after the save with a new argument object.
                this.UnityContainer.Resolve<IEventAggregator>().GetEvent<AOLSaveAsEvent>().Publish(args);
                if (args.SharedFolder)
                {
                    return false;
                }
            }

            // Reset before looking at the extension, so saving a compound document as anything but
            // .hscz turns it into a plain document.
            IsCompoundDoc = false;
            if (strFilePathName != null)
            {
                RealFilePath = strFilePathName;
                string tmpFilePathName;

                if (strFilePathName.EndsWith(".hscz", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    IsCompoundDoc = true;
                    CompoundDocFileName = strFilePathName;

                    tmpFilePathName = GetTempRootFileName(strFilePathName);
                    // An untitled case gets an .hsc root with the same name, for example
                    // D:\P\A.hscz gives D:\P\A.hsc; a titled case keeps its existing path as the
                    // root.
                    if (IsUntitled || CaseFilePath == null)
                    {
                        CaseFilePath = Path.ChangeExtension(strFilePathName, ".hsc");
                    }
                    CompoundDocRootFile = CaseFilePath;
                }
                else if (strFilePathName.EndsWith(".xml", true, System.Globalization.CultureInfo.InvariantCulture))
                {
                    if (this.IsDynamics == true)
                    {
                        StringBuilder body = new StringBuilder();
                        body.Append(HysysApplicationResources.SaveDynamicsToXML);

                        if (MessageBox.Show(body.ToString(), HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return isCancel;
                        }
                    }

                    if (this.CaseContainsEOFlowsheet)
                    {
                        if (MessageBox.Show(HysysApplicationResources.SaveEquationOrientedToXML, HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return isCancel;
                        }
                    }

                    if (this.IAppSsn.GetSpecValueFromSession("Document.0:Boolean.704") != 0)
                    {
                        if (MessageBox.Show(HysysApplicationResources.SaveAspenPropertiesToXML, HysysApplicationResources.SaveAs, MessageBoxButton.YesNo) == MessageBoxResult.No)
                        {
                            return isCancel;
                        }
                    }

                    // XML saves write straight to the chosen path after the confirmations, without
                    // economic files.
                    tmpFilePathName = strFilePathName;
                    CaseFilePath = strFilePathName;
                }
                else
                {
                    tmpFilePathName = strFilePathName;
                    CaseFilePath = strFilePathName;

                    //Econ is not running
                    if (docViewable.GetRealValue("Boolean.201") == 0)
                    {
                        //this is where the temporary econ files are restored when Icarus is not active
                        this.RestoreEconFiles(CaseFilePath);
                    }
                }



                // For compound saves this writes the temporary file; the case path is then set
                // back to the root, so the case never points at the temporary name.
                this._case.SaveAs(tmpFilePathName);
                this._case.CaseFilePath = CaseFilePath;
                this.ClearPsvDocumentIsDirty();

                this.UnityContainer.Resolve<IEventAggregator>().GetEvent<AOLSaveAsEvent>().Publish(new AOLSaveAsEventArgs(strFilePathName));
                // Plain result: the compound name is cleared in the session, the costing scenario
                // is saved under the new path, and the old extraction folder is deleted.
                if (!IsCompoundDoc)
                {
                    CompoundDocFileName = null;
                    CompoundDocRootFile = null;

                    docViewable.SetTextValue("CompoundFileName.300", string.Empty);

                    IAppSsn.WPFEraseLoggedScriptCommand();
                    this.IAppSsn.SendMsgToSession("SaveScenarioAs " + tmpFilePathName);


                    HysysCompoundFile.ClearFilesAddedByUser();

                    // Paths of 8 characters or fewer, such as a drive root, are never deleted;
                    // other failures are swallowed.
                    if (CompoundDocWorkingDirectory != null && CompoundDocWorkingDirectory.Length > 8)
                    {
                        if (Directory.Exists(CompoundDocWorkingDirectory))
                        {
                            try
                            {
                                DirectoryInfo diPath = new DirectoryInfo(CompoundDocWorkingDirectory);
                                diPath.Delete(true);
                            }
                            catch { }
                        }
                    }
                    _case.CaseWorkingDirectory = Path.GetDirectoryName(CaseFilePath);
                }
                else
                {
                    docViewable.SetTextValue("CompoundFileName.300", CompoundDocFileName);

                    IAppSsn.WPFEraseLoggedScriptCommand();
                    // Read after the compound name is set; it decides whether SaveCompoundFile
                    // includes the costing files.
                    bool saveIcarusFile = (docViewable.GetRealValue("Boolean.201") != 0);

                    var nameIfFileIsRenamed = docViewable.GetTextValue("CostingScenarioName.300");
                    var NewTempEconFileName = GetTempEconFileName();


                    #region File with (ex-)Ecolve data

                    AOLBeforeSaveCompoundFileEventArgs be = new AOLBeforeSaveCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
                    this.EventAggregator.GetEvent<AOLBeforeSaveCompoundFileEvent>().Publish(be);
                    // A shared-folder veto deletes the temporary file and its energy siblings and
                    // returns false; the name already set in the session is not reset.
                    if (be.SharedFolder)
                    {
                        File.Delete(tmpFilePathName);
                        this.DeleteEnergyAnalysisFile(tmpFilePathName);
                        return false;
                    }
                    string _aolZip = be.AOLZipFileFullName;

                    #endregion

                    HysysCompoundFile.SaveCompoundFile(
                        CompoundDocFileName, CaseFilePath, tmpFilePathName,
                        saveIcarusFile, nameIfFileIsRenamed, NewTempEconFileName, _aolZip);

                    AOLAfterSaveCompoundFileEventArgs afeventargs = new AOLAfterSaveCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
                    this.EventAggregator.GetEvent<AOLAfterSaveCompoundFileEvent>().Publish(afeventargs);

                    if (File.Exists(tmpFilePathName))
                    {
                        File.Delete(tmpFilePathName);
                    }
                    

                    this.DeleteEnergyAnalysisFile(tmpFilePathName);

                    // Records the files the user added to the .hscz, then re-extracts it so the
                    // session works from the fresh folder.
                    HysysCompoundFile.AddFilesAddedByUser(CompoundDocFileName);
                    this.ExtractCompoundFile();

                }

                this.IsUntitled = false;
                ((HysysApplication)this.Application).ApplicationTitle = GetAppTitle();
            }

            // The MRU list gets the path the user chose, for example the .hscz rather than its
            // root.
            var app = this.Application as HysysApplication;
            if (app != null)
            {
                app.UpdateFileMRU(strFilePathName);
            }

            return isCancel;
        }

        public static string GetTempRootFileName(string filepathname)
        {
            string filepath;
            // Borrows only the name of a new system temp file and places it in the target's
            // folder, retrying until the name is free there. For example, C:\Cases\A.hscz gives
            // C:\Cases\tmpAB12.tmp. GetTempFileName creates an empty file in the system temp
            // folder on each call, and that file is left there.
            var dir = Path.GetDirectoryName(filepathname);
            filepath = Path.Combine(dir, Path.GetFileName(Path.GetTempFileName()));
            while (File.Exists(filepath))
            {
                filepath = Path.Combine(dir, Path.GetFileName(Path.GetTempFileName()));
            }
            return filepath;
        }

        public void DeleteEnergyAnalysisFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // Targets are the .hch and .xml siblings of the given path; for a path that already
            // ends in .xml the second target is the file itself.
            string energyFile = Path.ChangeExtension(filePath, "hch");
            string energyEADFile = Path.ChangeExtension(filePath, "xml");

            // Deletion failures are swallowed, so leftovers do not stop a save.
            try
            {
                if (File.Exists(energyFile))
                {
                    File.Delete(energyFile);
                }
                if (File.Exists(energyEADFile))
                {
                    File.Delete(energyEADFile);
                }
            }
            catch { }
        }

        /// <summary>
        /// Gets the app title from case file path
        /// </summary>
        /// <returns></returns>
        public string GetAppTitle()
        {
            // Untitled wins over compound, and compound shows the .hscz name rather than the
            // extracted root. Assumes the active window is a HysysShellWindow, since it casts
            // directly to raise the compound-file commands' CanExecute.
            string appTitle = null;

            if (IsUntitled)
                appTitle = SystemEnvironment.FormatAppliactionTitle("Untitled");
            else if (IsCompoundDoc)
                appTitle = SystemEnvironment.FormatAppliactionTitle(CompoundDocFileName);
            else
                appTitle = SystemEnvironment.FormatAppliactionTitle(Case.CaseFilePath);

            ((HysysShellWindow)((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow).RaiseCanExecuteCompoundDocFile();
            return appTitle;
        }

        public bool EditCompoundFile()
        {

            // Returned as true unless a shared-folder veto ends the edit with false.
            bool isCancel = true;
            WindowInteropHelper wih = new WindowInteropHelper((HysysShellWindow)((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow);


            // As in the save path, the case goes to a unique temporary file beside the .hscz.
            var newTempFile = GetTempRootFileName(CompoundDocFileName);
            this._case.SaveAs(newTempFile);

            double saveEconFile = IAppSsn.GetSpecValueFromSession("Boolean.114");

            // The compound editor runs only when Boolean.114 reads exactly 1; otherwise the
            // temporary file is just removed and the compound file re-extracted.
            if (saveEconFile == 1)
            {
                var nameIfFileIsRenamed = IAppSsn.GetSpecTextValueFromSession("Document.0:CostingScenarioName.300");
                var NewTempEconFileName = GetTempEconFileName();

                AOLSaveAsEventArgs saveArgs = new AOLSaveAsEventArgs(CompoundDocFileName);
                this.EventAggregator.GetEvent<AOLSaveAsEvent>().Publish(saveArgs);

                #region File with (ex-)Ecolve data

                AOLBeforeSaveCompoundFileEventArgs be = new AOLBeforeSaveCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
                this.EventAggregator.GetEvent<AOLBeforeSaveCompoundFileEvent>().Publish(be);
                if (be.SharedFolder)
                {
                    if (File.Exists(newTempFile))
                    {
                        try
                        {
                            File.Delete(newTempFile);
                        }
                        catch { }
                    }
                    // The case path is restored before returning, since SaveAs may have moved it
                    // to the temporary file.
                    this._case.CaseFilePath = CaseFilePath;
                    this.DeleteEnergyAnalysisFile(newTempFile);
                    return false;
                }
                string _aolZip = be.AOLZipFileFullName;

                #endregion

                // The main window's handle is passed so the compound editor has an owner window.
                HysysCompoundFile.EditCompoundFile(
                    CompoundDocFileName, CaseFilePath, newTempFile,
                    wih.Handle, //Handle of the window
                    IcarusIsRunning(), nameIfFileIsRenamed, NewTempEconFileName, _aolZip);

                AOLAfterSaveCompoundFileEventArgs afeventargs = new AOLAfterSaveCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
                this.EventAggregator.GetEvent<AOLAfterSaveCompoundFileEvent>().Publish(afeventargs);
            }

            if (File.Exists(newTempFile))
            {
                try
                {
                    File.Delete(newTempFile);
                }
                catch { }
            }

            // Restores the case path, clears temporary files, re-extracts the .hscz and rebuilds
            // the user-added list from the new extraction folder.
            this._case.CaseFilePath = CaseFilePath;
            this.DeleteEnergyAnalysisFile(newTempFile);
            this.ExtractCompoundFile();
            HysysCompoundFile.CreateFilesAddedByUserList(CompoundDocFileName, CompoundDocWorkingDirectory);

            return isCancel;
        }

        public bool ExtractCompoundFile()
        {
            // Returns false for plain documents; when extraction fails it also returns false, and
            // all paths keep pointing at the old folder.
            if (!IsCompoundDoc)
            {
                return false;
            }

            var oldCompoundDocWorkingDirectory = CompoundDocWorkingDirectory;
            string extractedCompoundFileName;
            // The extraction starts from the .hscz's own folder; OpenCompoundFile returns the
            // folder it used by ref.
            string tmpCompoundDocWorkingDirectory = Path.GetDirectoryName(CompoundDocFileName);

            AOLBeforeOpenCompoundFileEventArgs be = new AOLBeforeOpenCompoundFileEventArgs() { FileFullName = CompoundDocFileName };
            this.EventAggregator.GetEvent<AOLBeforeOpenCompoundFileEvent>().Publish(be);

            bool opened = HysysCompoundFile.OpenCompoundFile(this.UnityContainer, CompoundDocFileName,
                out extractedCompoundFileName, ref tmpCompoundDocWorkingDirectory);
            AOLAfterOpenCompoundFileEventArgs ee = new AOLAfterOpenCompoundFileEventArgs() { FileFullName = CompoundDocFileName, ExtractedDirectoryPathForHysys = tmpCompoundDocWorkingDirectory };
            this.EventAggregator.GetEvent<AOLAfterOpenCompoundFileEvent>().Publish(ee);
            if (!opened)
            {
                return false;
            }

            CompoundDocRootFile = extractedCompoundFileName;
            CompoundDocWorkingDirectory = tmpCompoundDocWorkingDirectory;
            this.CaseFilePath = extractedCompoundFileName;
            this._case.CaseFilePath = extractedCompoundFileName;
            this._case.CaseWorkingDirectory = tmpCompoundDocWorkingDirectory;
            this.FileOpenType = HysDocFileType.CompoundDoc;
            // The previous folder is deleted only after the new one exists, and never when its
            // path is 8 characters or fewer.
            if (oldCompoundDocWorkingDirectory != null && oldCompoundDocWorkingDirectory.Length > 8)
            {
                if (Directory.Exists(oldCompoundDocWorkingDirectory))
                {
                    try
                    {
                        DirectoryInfo diPath = new DirectoryInfo(oldCompoundDocWorkingDirectory);
                        diPath.Delete(true);
                    }
                    catch { }
                }
            }

            // The session document receives the new folder and root name so it works from the
            // fresh extraction.
            var docRoot = this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable().GetAttachedObject("Document.0", false);
            docRoot.SetTextValue("Document.0:CompoundFileDir.300", CompoundDocWorkingDirectory);
            docRoot.SetTextValue("Document.0:DocumentName.300", CompoundDocRootFile);

            return true;
        }

        #endregion

        #region ExportFullReport
        private HysysSessionMessageCommand _exportFullReport;
        public ICommand ExportFullReport
        {
            get
            {
                if (this._exportFullReport == null)
                {
                    _exportFullReport = new HysysSessionMessageCommand(this.UnityContainer, "Document.0:GenerateCompleteReport");
                    // The four export commands share this enabled moniker and are re-evaluated
                    // together in UpdateRibbonData.
                    _exportFullReport.EnabledMoniker = "Document.0:Boolean.303";
                }
                return this._exportFullReport;
            }
        }
        #endregion

        #region ExportStreamsReport
        private HysysSessionMessageCommand _exportStreamsReport;
        public ICommand ExportStreamsReport
        {
            get
            {
                if (this._exportStreamsReport == null)
                {
                    _exportStreamsReport = new HysysSessionMessageCommand(this.UnityContainer, "Document.0:GenerateStreamsReport");
                    _exportStreamsReport.EnabledMoniker = "Document.0:Boolean.303";
                }
                return this._exportStreamsReport;
            }
        }
        #endregion

        #region ExportColumnProfiles
        private HysysSessionMessageCommand _exportColumnProfiles;
        public ICommand ExportColumnProfiles
        {
            get
            {
                if (this._exportColumnProfiles == null)
                {
                    _exportColumnProfiles = new HysysSessionMessageCommand(this.UnityContainer, "Document.0:GenerateColumnReport");
                    _exportColumnProfiles.EnabledMoniker = "Document.0:Boolean.303";
                }
                return this._exportColumnProfiles;
            }
        }
        #endregion

        #region ExportHeatProfiles
        private HysysSessionMessageCommand _exportHeatProfiles;
        public ICommand ExportHeatProfiles
        {
            get
            {
                if (this._exportHeatProfiles == null)
                {
                    _exportHeatProfiles = new HysysSessionMessageCommand(this.UnityContainer, "Document.0:GenerateHeatProfReport");
                    _exportHeatProfiles.EnabledMoniker = "Document.0:Boolean.303";
                }
                return this._exportHeatProfiles;
            }
        }
        #endregion

        #region ExcelReport
        private DelegateCommand<String> _excelReport;
        public ICommand ExcelReport
        {
            get
            {
                if (this._excelReport == null)
                {
                    this._excelReport = new DelegateCommand<String>(this.ExecuteExcelReport, this.CanExecuteExcelReport);
                }
                return this._excelReport;
            }
        }
        private void ExecuteExcelReport(string arg)
        {
            // Queued on the current thread's dispatcher, so Execute returns before the session
            // message is sent.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                // Without an argument the bare message is sent; otherwise the argument is appended
                // after a space.
                if (string.IsNullOrEmpty(arg))
                {
                    IAppSsn.SendMsgToSession("Document.0:GenerateExcelReport");
                }
                else
                {
                    IAppSsn.SendMsgToSession("Document.0:GenerateExcelReport " + arg);
                }
            }));
        }
        private bool CanExecuteExcelReport(string arg)
        {
            // Process only; the ActiveMode setter raises CanExecuteChanged for this command.
            return this._activeMode == ProblemModes.Process;
        }
        #endregion

        #region Show case file security UI
        private HysysSessionMessageCommand _showCaseSecurity;
        public ICommand ShowCaseSecurity
        {
            get
            {
                if (this._showCaseSecurity == null)
                {
                    _showCaseSecurity = new HysysSessionMessageCommand(
                        this.UnityContainer,
                        @"Document.0/LockTight.200:AbraCadabra");
                    // Enabled by the session's own flag for this view rather than by the
                    // document's mode.
                    _showCaseSecurity.EnabledMoniker = "Document.0/LockTight.200:Boolean.204";
                }
                return this._showCaseSecurity;
            }
        }
        #endregion

        #region Show flowsheet lock UI
        private DelegateCommand<object> _showFlowsheetLock;
        public ICommand ShowFlowsheetLock
        {
            get
            {
                if (this._showFlowsheetLock == null)
                {
                    // No CanExecute is given, so the command is always enabled.
                    this._showFlowsheetLock = new DelegateCommand<object>(this.ExecuteShowFlowsheetLock);
                }
                return this._showFlowsheetLock;
            }
        }
        private void ExecuteShowFlowsheetLock(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0:View FlowsheetLockView");
        }
        #endregion

        #region Equation Oriented Toggle Related
        /// <summary>
        /// Called when [equation oriented toggle property changed].
        /// The IsSM/IsEO combined with StateBool can be used to identify the current simulation mode.
        /// Sim Mode: IsSM = True
        /// Eq Mode: IsEO = True, StateBool = False
        /// Opt Mode: IsEo = True, StateBool = True, corresponding to "is converged" flag = (ExtraData.400 == 0)
        /// Est Mode: IsEo = True, StateBool = True, corresponding to "is converged" flag = (ExtraData.400 == 1)
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="args">the args</param>
        private static void OnIsEOFlowsheetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            (d as HysysDocument).FirePropertyChangedEvent("IsSM");
            (d as HysysDocument).FirePropertyChangedEvent("IsEO");
        }

        public bool? IsEOFlowsheet
        {
            // Set by UpdateSolverStatus from the flowsheet type; the EO commands' CanExecute
            // methods and the IsSM and IsEO getters read it.
            get { return (bool?)GetValue(IsEOFlowsheetProperty); }
            set { SetValue(IsEOFlowsheetProperty, value); }
        }

        /// <summary>
        /// Defaults to false, so IsSM reads true and IsEO false until the first status read.
        /// </summary>
        public static readonly DependencyProperty IsEOFlowsheetProperty =
            DependencyProperty.RegisterAttached(nameof(IsEOFlowsheet), typeof(bool?), typeof(HysysDocument), new PropertyMetadata(false, OnIsEOFlowsheetPropertyChanged));

        /// <summary>
        /// Gets the toggle EO mode command
        /// </summary>
        /// <remarks>
        /// this is a command bound to the toggleEO status toggle button, it toggle the EO status.
        /// </remarks>
        private DelegateCommand<object> _toggleEOMode;
        public ICommand ToggleEOMode
        {
            get
            {
                if (this._toggleEOMode == null)
                {
                    // Offered only on an EO flowsheet.
                    this._toggleEOMode = new DelegateCommand<object>(this.ExecuteToggleEO, CanExecuteToggleEO);
                }
                return this._toggleEOMode;
            }
        }

        /// <summary>
        /// Handles the toggle EO command's executed event
        /// </summary>
        /// <param name="arg">the event arguments</param>
        private void ExecuteToggleEO(object arg)
        {
            // IsSM and IsEO are announced right after the message; their getters read the session
            // again, so bindings show the new mode once the session has switched.
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/Solver.400:ToggleSMEO");
            this.FirePropertyChangedEvent("IsSM");
            this.FirePropertyChangedEvent("IsEO");
            HysysShellWindow window = ((((BelneLia.Visualisation.CommonShell.IShellApplication)this.Application).ActiveWindow) as HysysShellWindow);
            if (window != null)
            {
                ((DelegateCommand<object>)window.ViewConvergenceCommand).RaiseCanExecuteChanged();
            }
        }

        private bool CanExecuteToggleEO(object arg)
        {
            return (this.IsEOFlowsheet == true);
        }

        public bool IsSM
        {
            get
            {
                // True for any flowsheet that is not EO, and for an EO flowsheet whose Enum.400
                // reads 0.
                int isNotEOFlowsheetOrInSMMode = (!(this.IsEOFlowsheet == true) || IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Enum.400") == 0) ? 1 : 0;
                return isNotEOFlowsheetOrInSMMode == 1;
            }
            set
            {
                // The setter toggles only when the requested state differs from the one read from
                // the session.
                if (value && !this.IsSM)
                {
                    this.ToggleEOMode.Execute(null);
                }
                else if (!value && this.IsSM)
                {
                    this.ToggleEOMode.Execute(null);
                }
            }
        }

        public bool IsEO
        {
            get
            {
                // True only for an EO flowsheet whose Enum.400 reads 1. Any other value on an EO
                // flowsheet makes both IsSM and IsEO false.
                int isEOFlowsheetInEOMode = ((this.IsEOFlowsheet == true) && IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Enum.400") == 1) ? 1 : 0;
                return isEOFlowsheetInEOMode == 1;
            }
            set
            {
                if (value && !this.IsEO)
                {
                    this.ToggleEOMode.Execute(null);
                }
                else if (!value && this.IsEO)
                {
                    this.ToggleEOMode.Execute(null);
                }
            }
        }

        public bool CaseContainsEOFlowsheet
        {
            get
            {
                // Document-wide flag, unlike IsEOFlowsheet, which follows the current flowsheet;
                // the XML save warnings use it.
                return IAppSsn.GetSpecValueFromSession("Document.0:Boolean.373.300") == 1;
            }
        }

        /// <summary>
        /// Get the command used to reset EO
        /// </summary>
        private DelegateCommand<object> _resetEO;
        public ICommand ResetEO
        {
            get
            {
                if (this._resetEO == null)
                {
                    this._resetEO = new DelegateCommand<object>(this.ExecuteResetEO, this.CanExecuteResetEO);
                }

                return this._resetEO;
            }
        }

        private void ExecuteResetEO(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/Solver.400:ResetEO");
        }

        private bool CanExecuteResetEO(object arg)
        {
            // Needs an EO flowsheet but not EO mode, so reset is also offered in SM mode, where
            // ResetEOTooltip shows the SM text.
            if (!(bool)(this.IsEOFlowsheet == true))
            {
                return false;
            }

            int isExtDataErrorActive = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.400");
            int isConverged = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.302");

            // Both solver flags must be non-zero.
            return (isExtDataErrorActive != 0) && (isConverged != 0);
        }

        /// <summary>
        /// Get the Tooltip for Reset EO Mode
        /// </summary>
        public string ResetEOTooltip
        {
            get
            {
                // The F7 text covers EO mode and flowsheets that are not EO; the SM text is shown
                // only for an EO flowsheet in SM mode.
                if (this.IsEO || this.IsEOFlowsheet != true)
                {
                    return HysysFlowsheetResource.ResetEquationOrientedF7Content;
                }
                else
                {
                    return HysysFlowsheetResource.ResetEquationOrientedSM;
                }
            }
        }

        /// <summary>
        /// Get the command used to control panel in EO
        /// </summary>
        private DelegateCommand<object> _controlPanelEO;
        public ICommand ControlPanelEO
        {
            get
            {
                if (this._controlPanelEO == null)
                {
                    this._controlPanelEO = new DelegateCommand<object>(this.ExecuteControlPanelEO, this.CanExecuteControlPanelEO);
                }

                return this._controlPanelEO;
            }
        }

        private void ExecuteControlPanelEO(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:View ControlPanelView");
        }

        private bool CanExecuteControlPanelEO(object arg)
        {
            // The explicit == true maps a null IsEOFlowsheet to false.
            return (bool)(this.IsEOFlowsheet == true);
        }

        /// <summary>
        /// Get the command used to sync block model to equation model
        /// </summary>
        private DelegateCommand<object> _eoSynchronize;
        public ICommand EOSynchronize
        {
            get
            {
                if (this._eoSynchronize == null)
                {
                    this._eoSynchronize = new DelegateCommand<object>(this.ExecuteEOSynchronize, this.CanExecuteEOSynchronize);
                }

                return this._eoSynchronize;
            }
        }

        private void ExecuteEOSynchronize(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:ApplyEOChanges");
        }

        private bool CanExecuteEOSynchronize(object arg)
        {
            // Synchronising needs EO mode, not just an EO flowsheet.
            return this.IsEO;
        }

        /// <summary>
        /// Get the command used to execute EO calculation
        /// </summary>
        private DelegateCommand<object> _eoRun;
        public ICommand EORun
        {
            get
            {
                if (this._eoRun == null)
                {
                    this._eoRun = new DelegateCommand<object>(this.ExecuteEORun, this.CanExecuteEORun);
                }

                return this._eoRun;
            }
        }

        private void ExecuteEORun(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:ExecuteEORun");
        }

        private bool CanExecuteEORun(object arg)
        {
            // A run needs an EO flowsheet in EO mode; ToggleSolver_Executed uses this check too.
            bool retVal = this.IsEOFlowsheet == true && this.IsEO;

            if(retVal)
            {
                int hasError = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:ExtraData.400");

                var mode = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Enum.401");

                var empty = HysysAppConstants.FEMPTY;
                // Blocked when ExtraData.400 reads neither FEMPTY nor 0 and Enum.401 is 0 or 3,
                // the indexes RunMode maps to the first and fourth run modes. Example: error value
                // 1 with mode 1 is not blocked here.
                if(hasError != empty && hasError != 0 && (mode == 0 || mode == 3))
                {
                    retVal = false;
                }
                int isConverged = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.302");
                // Boolean.302 reading 0 blocks a run. StopEORun needs it to read 0, so Run and
                // Stop are never enabled together.
                if(isConverged == (int)0)
                {
                    retVal = false;
                }

            }

            return retVal;
        }

        /// <summary>
        /// Get the command used to stop EO calculation
        /// </summary>
        private DelegateCommand<object> _stopEORun;
        public ICommand StopEORun
        {
            get
            {
                if (this._stopEORun == null)
                {
                    this._stopEORun = new DelegateCommand<object>(this.ExecuteStopEORun, this.CanExecuteStopEORun);
                }

                return this._stopEORun;
            }
        }

        private void ExecuteStopEORun(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:oomfTriggerCancel 1");
        }

        private bool CanExecuteStopEORun(object arg)
        {
            // Stop is offered only in EO mode while Boolean.302 reads 0.
            bool retVal = this.IsEO;

            if (retVal && this.IsEO)
            {
                int isConverged = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.302");

                if (isConverged != (int)0)
                {
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Get the command used to close residuals
        /// </summary>
        private DelegateCommand<object> _closeResiduals;
        public ICommand CloseResiduals
        {
            get
            {
                if (this._closeResiduals == null)
                {
                    this._closeResiduals = new DelegateCommand<object>(this.ExecuteCloseResiduals, this.CanExecuteCloseResiduals);
                }

                return this._closeResiduals;
            }
        }

        /// <summary>
        /// Checks the active run mode before executing; closing residuals is only available
        /// while a run is in progress in a mode other than simulation or reconciliation.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns> whether this button should be available or not</returns>
        private bool CanExecuteCloseResiduals(object arg)
        {
            bool retVal = this.IsEO;

            if (retVal && this.IsEO)
            {
                int isNotConverged = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Boolean.302");
                int activeMode = (int)IAppSsn.GetSpecValueFromSession("Document.0/FlowSht.301/Solver.400:Enum.401");

                // Needs Boolean.302 to read 0 and Enum.401 to be neither 0 nor 3, so with four
                // modes only indexes 1 and 2 allow it.
                if (isNotConverged != 0 || activeMode == 0 || activeMode == 3)
                {
                    retVal = false;
                }

            }

            return retVal;
        }

        /// <summary>
        /// Execute the Close residuals event.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteCloseResiduals(object arg)
        {
            // The three trigger commands differ only in the argument: 1 from StopEORun, 2 here and
            // 3 from NoCreep.
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:oomfTriggerCancel 2");
        }

        /// <summary>
        /// Get the command used to creep NoCreep cycle
        /// </summary>
        private DelegateCommand<object> _noCreep;
        public ICommand NoCreep
        {
            get
            {
                if (this._noCreep == null)
                {
                    // Offered under exactly the same conditions as StopEORun.
                    this._noCreep = new DelegateCommand<object>(this.ExecuteNoCreep, this.CanExecuteStopEORun); //shares the same CanExecute as EO stop
                }

                return this._noCreep;
            }
        }

        /// <summary>
        /// Execute the NO creep for the currently running EO cycle.
        /// </summary>
        /// <param name="arg"></param>
        private void ExecuteNoCreep(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:oomfTriggerCancel 3");
        }

        /// <summary>
        /// Static and filled once when the type initialises, so the four resource strings are fixed
        /// for the process. Index i stands for session value i of Enum.401 in both the RunMode
        /// getter and setter.
        /// </summary>
        private static List<string> _runModes = new List<string> { HysysShellRes.EORunModeSim, HysysShellRes.EORunModeOpt, HysysShellRes.EORunModeData, HysysShellRes.EORunModeEstim };
        public List<string> RunModes
        {
            get { return _runModes; }
        }

        public string RunMode
        {
            get
            {
                // A flowsheet that is not EO always reports the first mode without asking the
                // session.
                if (!(this.IsEOFlowsheet == true)) //not eo -> sim mode
                {
                    return _runModes[0];
                }
                // Convert.ToInt32 rounds the session's double, for example 2.0 to 2. Values
                // outside 0 to 3 fall back to the first mode.
                int runModeInt = Convert.ToInt32(IAppSsn.GetSpecValueFromSession(@"Document.0/FlowSht.301/Solver.400:Enum.401"));
                if (runModeInt >= 0 && runModeInt < _runModes.Count)
                {
                    return _runModes[runModeInt];
                }
                return _runModes[0];
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // Strings not in the list give -1 and are ignored; the upper bound 4 equals
                    // the list's count.
                    var indexOfModeString = _runModes.FindIndex(s => { return s == value; });
                    if (indexOfModeString >= 0 && indexOfModeString < 4)
                    {
                        IAppSsn.SendSpecToSession(@"Document.0/FlowSht.301/Solver.400:Enum.401", indexOfModeString);
                    }
                }
            }
        }

        /// <summary>
        /// Always starts with the None entry; UpdateObjectives adds the session's options after it.
        /// </summary>
        ObservableCollection<string> _objectives = new ObservableCollection<string>() { HysysShellRes.NoneObjective };
        public ObservableCollection<string> Objectives
        {
            get
            {
                // Every read queries the session; the list is rebuilt only when the session's
                // option XML has changed.
                UpdateObjectives();
                return _objectives;
            }
        }

        private IHysysViewable GetFlowSheetViewable()
        {
            var frameDocpRoot = this.UnityContainer.Resolve<IHysysViewableCreator>().GetRootViewable();
            // Returns the attached viewable of the top flowsheet; the objective settings are read
            // and written through it.
            var flowsheet = frameDocpRoot.GetAttachedObject("Document.0/FlowSht.301", false);
            return flowsheet;
        }

        public string _currentObjective = HysysShellRes.NoneObjective; //Must be initialized to make the UI response to the object list.

        /// <summary>
        /// Currently selected objective function.
        /// </summary>
        public string CurrentObjective
        {
            get { return _currentObjective; }
            set
            {
                // Equal values do nothing, so reassigning the current objective neither notifies
                // nor writes.
                if (value != _currentObjective)
                {
                    _currentObjective = value;
                    this.FirePropertyChangedEvent(nameof(CurrentObjective));

                    // Writes to the flowsheet only for user changes; UpdateObjectives sets
                    // _inUpdateObjective while copying the session's value. None is sent as an
                    // empty string.
                    if (!_inUpdateObjective)
                    {
                        var optString = _currentObjective;
                        if (_currentObjective == HysysShellRes.NoneObjective)
                        {
                            optString = "";
                        }
                        this.GetFlowSheetViewable().SetValue("Solver.400:EOObjectiveFunction.402", optString, ViewableReqType.OPT_SET, ViewableDisableBoundsCheck.Check, null, null, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Guard for CurrentObjective writes; _lastObjectiveList caches the option XML so unchanged
        /// lists are not rebuilt.
        /// </summary>
        bool _inUpdateObjective = false;
        string _lastObjectiveList = null;

        /// <summary>
        /// Collects the objective list options from Hysys.  Updates the CurrentObjective property with the objective function group's name.
        /// </summary>
        private void UpdateObjectives()
        {
            // Flowsheets that are not EO show None, and the session is not asked for options.
            if (!(this.IsEOFlowsheet == true))
            {
                this.CurrentObjective = HysysShellRes.NoneObjective;
                return;
            }

            var flowsheet = this.GetFlowSheetViewable();

            string objListString = flowsheet.GetOptListByMoniker("Solver.400:EOObjectiveFunction.402", null, ViewableReqType.OPT_SET);
            // Rebuilding only on changed text keeps repeated reads from clearing the bound
            // collection. A parse failure leaves just None after the clear.
            if (objListString != _lastObjectiveList)
            {
                //update the property.
                _lastObjectiveList = objListString;
                XmlDocument objListXML = new XmlDocument();
                _objectives.Clear();
                _objectives.Add(HysysShellRes.NoneObjective);
                try
                {
                    objListXML.LoadXml(objListString);
                    // Selects Option children of the root element; for example
                    // <r><Option>A</Option><Option>B</Option></r> gives None, A, B.
                    var optionNodes = objListXML.SelectNodes("*/Option");

                    foreach (XmlNode optionNode in optionNodes)
                    {
                        _objectives.Add(optionNode.InnerText);
                    }
                }
                catch (Exception)
                {
                    //Setting the objectives failed for some reason, shouldn't fail.
                }
            }
            // The current name is taken from the /value/text node of the returned XML; no text or
            // an empty name shows None.
            string currentObjective = flowsheet.GetValue("Solver.400/EOObjectiveFunction.402:Name", ViewableReqType.OPT_GET, null, null, null, null, null, false);
            string currentObjectiveName = null;
            if (!string.IsNullOrEmpty(currentObjective))
            {
                var currentObjectiveXML = new XmlDocument();
                currentObjectiveXML.LoadXml(currentObjective);
                var node = currentObjectiveXML.SelectSingleNode("/value/text");
                if (node != null)
                {
                    currentObjectiveName = node.InnerText;
                }
            }
            if (string.IsNullOrEmpty(currentObjectiveName))
            {
                currentObjectiveName = HysysShellRes.NoneObjective;
            }
            // Copies the session's choice in with the guard set, so the setter does not write it
            // back.
            _inUpdateObjective = true;
            this.CurrentObjective = currentObjectiveName;
            _inUpdateObjective = false;
        }

        /// <summary>
        /// Gets the command which invokes ShowSolverSettings.
        /// </summary>
        private DelegateCommand<object> _showSolverSettings;
        public ICommand ShowSolverSettings
        {
            get
            {
                if (this._showSolverSettings == null)
                {
                    // The EO view commands below each send one view or action message to the
                    // session and are enabled only on an EO flowsheet, except where noted.
                    this._showSolverSettings = new DelegateCommand<object>(this.ExecuteShowSolverSettings, this.CanExecuteSolverSettings);
                }
                return this._showSolverSettings;
            }
        }

        /// <summary>
        /// Executes the ShowSolverSettings command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteShowSolverSettings(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/HysysEOSolverData.600:View");
        }

        /// <summary>
        /// Returns whether the ShowSolverSettings command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ShowSolverSettings command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteSolverSettings(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewEOOptions.
        /// </summary>
        /// <remarks>
        /// This method on the HysysDocument to show the EO Options view.
        /// </remarks>
        private DelegateCommand<object> _viewEOOptions;
        public ICommand ViewEOOptions
        {
            get
            {
                if (this._viewEOOptions == null)
                {
                    this._viewEOOptions = new DelegateCommand<object>(this.ExecuteViewEOOptions, this.CanExecuteViewEOOptions);
                }
                return this._viewEOOptions;
            }
        }

        /// <summary>
        /// Executes the ViewEOOptions command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewEOOptions(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:View EOOptionsView");
        }

        /// <summary>
        /// Returns whether the ViewEOOptions command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewEOOptions command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewEOOptions(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewObjectives.
        /// </summary>
        private DelegateCommand<object> _viewObjectives;
        public ICommand ViewObjectives
        {
            get
            {
                if (this._viewObjectives == null)
                {
                    this._viewObjectives = new DelegateCommand<object>(this.ExecuteViewObjectives, this.CanExecuteViewObjectives);
                }
                return this._viewObjectives;
            }
        }

        /// <summary>
        /// Executes the ViewObjectives command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewObjectives(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOObjectiveManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewObjectives command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewObjectives command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewObjectives(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewSpecGroups.
        /// </summary>
        private DelegateCommand<object> _viewSpecGroups;
        public ICommand ViewSpecGroups
        {
            get
            {
                if (this._viewSpecGroups == null)
                {
                    this._viewSpecGroups = new DelegateCommand<object>(this.ExecuteViewSpecGroups, this.CanExecuteViewSpecGroups);
                }
                return this._viewSpecGroups;
            }
        }

        /// <summary>
        /// Executes the ViewSpecGroups command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewSpecGroups(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOSpecGroupManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewSpecGroups command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewSpecGroups command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewSpecGroups(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewLocalScripts.
        /// </summary>
        private DelegateCommand<object> _viewLocalScripts;
        public ICommand ViewLocalScripts
        {
            get
            {
                if (this._viewLocalScripts == null)
                {
                    this._viewLocalScripts = new DelegateCommand<object>(this.ExecuteViewLocalScripts, this.CanExecuteViewLocalScripts);
                }
                return this._viewLocalScripts;
            }
        }

        /// <summary>
        /// Executes the ViewLocalScripts command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewLocalScripts(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOScriptManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewLocalScripts command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewLocalScripts command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewLocalScripts(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewGlobalScripts.
        /// </summary>
        private DelegateCommand<object> _viewGlobalScripts;
        public ICommand ViewGlobalScripts
        {
            get
            {
                if (this._viewGlobalScripts == null)
                {
                    this._viewGlobalScripts = new DelegateCommand<object>(this.ExecuteViewGlobalScripts, this.CanExecuteViewGlobalScripts);
                }
                return this._viewGlobalScripts;
            }
        }

        /// <summary>
        /// Executes the ViewGlobalScripts command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewGlobalScripts(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOScriptManager.601:View GlobalScriptView");
        }

        /// <summary>
        /// Returns whether the ViewGlobalScripts command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewGlobalScripts command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewGlobalScripts(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewAssignScripts.
        /// </summary>
        private DelegateCommand<object> _viewAssignScripts;
        public ICommand ViewAssignScripts
        {
            get
            {
                if (this._viewAssignScripts == null)
                {
                    this._viewAssignScripts = new DelegateCommand<object>(this.ExecuteViewAssignScripts, this.CanExecuteViewAssignScripts);
                }
                return this._viewAssignScripts;
            }
        }

        /// <summary>
        /// Executes the ViewAssignScripts command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewAssignScripts(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301:View ScriptMethodsView");
        }

        /// <summary>
        /// Returns whether the ViewAssignScripts command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewAssignScripts command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewAssignScripts(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewEOInput.
        /// </summary>
        private DelegateCommand<object> _viewEOInputManager;
        public ICommand ViewEOInput
        {
            get
            {
                if (this._viewEOInputManager == null)
                {
                    this._viewEOInputManager = new DelegateCommand<object>(this.ExecuteViewEOInputManager, this.CanExecuteViewEOInputManager);
                }
                return this._viewEOInputManager;
            }
        }

        /// <summary>
        /// Executes the ViewEOInput command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewEOInputManager(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOInputManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewEOInput command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewEOInput command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewEOInputManager(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewMeasurements.
        /// </summary>
        private DelegateCommand<object> _viewMeasurements;
        public ICommand ViewMeasurements
        {
            get
            {
                if (this._viewMeasurements == null)
                {
                    this._viewMeasurements = new DelegateCommand<object>(this.ExecuteViewMeasurements, this.CanExecuteViewMeasurements);
                }
                return this._viewMeasurements;
            }
        }

        /// <summary>
        /// Executes the ViewMeasurements command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewMeasurements(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOMeasurementManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewMeasurements command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewMeasurements command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewMeasurements(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewConnections.
        /// </summary>
        private DelegateCommand<object> _viewConnections;
        public ICommand ViewEOConnections
        {
            get
            {
                if (this._viewConnections == null)
                {
                    this._viewConnections = new DelegateCommand<object>(this.ExecuteViewConnections, this.CanExecuteViewConnections);
                }
                return this._viewConnections;
            }
        }

        /// <summary>
        /// Executes the ViewConnections command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewConnections(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOConnectionsManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewConnections command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewConnections command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewConnections(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewEOAlias.
        /// </summary>
        private DelegateCommand<object> _viewEOAlias;
        public ICommand ViewEOAlias
        {
            get
            {
                if (this._viewEOAlias == null)
                {
                    this._viewEOAlias = new DelegateCommand<object>(this.ExecuteViewEOAlias, this.CanExecuteViewEOAlias);
                }
                return this._viewEOAlias;
            }
        }

        /// <summary>
        /// Executes the ViewEOAlias command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewEOAlias(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOAliasManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewEOAlias command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewEOAlias command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanExecuteViewEOAlias(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes ViewEOVariables.
        /// </summary>
        private DelegateCommand<object> _viewEOVariables;
        public ICommand ViewEOVariables
        {
            get
            {
                if (this._viewEOVariables == null)
                {
                    this._viewEOVariables = new DelegateCommand<object>(this.ExecuteViewEOVariables, this.CanViewEOVariables);
                }
                return this._viewEOVariables;
            }
        }

        /// <summary>
        /// Executes the ViewEOVariables command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewEOVariables(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:View EOVariableGridView");
        }

        /// <summary>
        /// Returns whether the ViewEOVariables command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewEOVariables command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanViewEOVariables(object arg)
        {
            return this.IsEOFlowsheet == true;
        }

        /// <summary>
        /// Gets the command which invokes EOImportVariables.
        /// </summary>
        private DelegateCommand<object> _eoImportVariables;
        public ICommand EOImportVariables
        {
            get
            {
                if (this._eoImportVariables == null)
                {
                    this._eoImportVariables = new DelegateCommand<object>(this.ExecuteEOImportVariables, this.CanEOImportVariables);
                }
                return this._eoImportVariables;
            }
        }

        /// <summary>
        /// Executes the EOImportVariables command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteEOImportVariables(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:EOVarImport");
        }

        /// <summary>
        /// Returns whether the EOImportVariables command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the EOImportVariables command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanEOImportVariables(object arg)
        {
            // Import and export need EO mode, not just an EO flowsheet.
            return this.IsEO;
        }

        /// <summary>
        /// Gets the command which invokes EOExportVariables.
        /// </summary>
        private DelegateCommand<object> _eoExportVariables;
        public ICommand EOExportVariables
        {
            get
            {
                if (this._eoExportVariables == null)
                {
                    this._eoExportVariables = new DelegateCommand<object>(this.ExecuteEOExportVariables, this.CanEOExportVariables);
                }
                return this._eoExportVariables;
            }
        }

        /// <summary>
        /// Executes the EOExportVariables command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteEOExportVariables(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:EOVarExport");
        }

        /// <summary>
        /// Returns whether the EOExportVariables command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the EOExportVariables command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanEOExportVariables(object arg)
        {
            return this.IsEO;
        }

        /// <summary>
        /// Gets the command which invokes PrintEOReport.
        /// </summary>
        private DelegateCommand<object> _printEOReport;
        public ICommand PrintEOReport
        {
            get
            {
                if (this._printEOReport == null)
                {
                    this._printEOReport = new DelegateCommand<object>(this.ExecutePrintEOReport, this.CanPrintEOReport);
                }
                return this._printEOReport;
            }
        }

        /// <summary>
        /// Executes the PrintEOReport command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecutePrintEOReport(object arg)
        {
            // The command parameter picks the report; null or an unknown name sends nothing.
            if (arg != null)
            {
                var param = arg.ToString();
                if (param == "Constraints")
                {
                    IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:PrintActiveConstraints");
                }
                else if (param == "DOF")
                {
                    IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:PrintDOFAnalysis");
                }
                else if (param == "BlockStats")
                {
                    IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:PrintBlockStats");
                }
                else if (param == "ModelStats")
                {
                    IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:PrintModelStats");
                }
                else if (param == "SolverReport")
                {
                    IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:PrintSolverReport");
                }
                else if (param == "ActiveBounds")
                {
                    IAppSsn.SendMsgToSession("Document.0/FlowSht.301/:PrintActiveBounds");
                }
            }
        }

        /// <summary>
        /// Returns whether the PrintEOReport command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the PrintEOReport command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanPrintEOReport(object arg)
        {
            // All reports need EO mode. SolverReport and ActiveBounds also need their session
            // flags to read exactly 1; the others are always allowed in EO mode.
            if (!this.IsEO)
            {
                return false;
            }
            if (arg != null)
            {
                var param = arg.ToString();
                if (param == "SolverReport")
                {
                    return (IAppSsn.GetSpecValueFromSession(@"Document.0/FlowSht.301:Boolean.602") == 1);
                }
                else if (param == "ActiveBounds")
                {
                    return (IAppSsn.GetSpecValueFromSession(@"Document.0/FlowSht.301:Boolean.603") == 1);
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the command which invokes ViewSensitivities.
        /// </summary>
        private DelegateCommand<object> _viewSensitivities;
        public ICommand ViewSensitivities
        {
            get
            {
                if (this._viewSensitivities == null)
                {
                    this._viewSensitivities = new DelegateCommand<object>(this.ExecuteViewSensitivities, this.CanViewSensitivities);
                }
                return this._viewSensitivities;
            }
        }

        /// <summary>
        /// Executes the ViewSensitivities command.
        /// </summary>
        /// <param name="arg"> the argument</param>
        private void ExecuteViewSensitivities(object arg)
        {
            IAppSsn.SendMsgToSession("Document.0/FlowSht.301/EOSensitivityManager.600:View");
        }

        /// <summary>
        /// Returns whether the ViewSensitivities command can execute.
        /// </summary>
        /// <param name="arg">the argument</param>
        /// <returns>
        /// <c>True</c> if the ViewSensitivities command can execute; otherwise <c>false</c>.
        /// </returns>
        private bool CanViewSensitivities(object arg)
        {
            return this.IsEOFlowsheet == true;
        }
        #endregion

        #endregion Properties


        #region Property Changed members

        public event PropertyChangedEventHandler PropertyChanged;

        private void FirePropertyChangedEvent(string propName)
        {
            // Raised on the caller's thread, and nothing happens without subscribers.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion Property Changed members

    }
}
