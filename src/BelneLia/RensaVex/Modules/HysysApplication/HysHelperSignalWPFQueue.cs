/*
 * Bridges requests from the native engine onto the WPF dispatcher thread. PushTaskIntoWPFQ
 * receives an integer task code and a native pointer. Depending on the code, the pointer is read
 * as an ANSI string, as a 32-bit or 64-bit integer, or passed through unchanged. Each case then
 * runs its work at once or posts it with BeginInvoke to the dispatcher captured when the class is
 * first touched. DispatchTask pumps a registered native queue callback within a time budget set by
 * the responsiveness level, and form refreshes are coalesced through one DispatcherTimer whose
 * interval grows while updates keep arriving. Container, the queue delegate and the event
 * aggregator must be assigned before task codes arrive, because most cases resolve services from
 * Container or publish through the aggregator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Reflection;
using System.Xml;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Microsoft.Win32;
using Infragistics.Windows.DockManager;
using Odf2Xaml;
using HysysShell;
using RensaVexUnmanagedWrapper;
using BelneLia.Visualisation.CommonShell;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysFlowsheet;
using BelneLia.RensaVex.SummaryGrid.Screens;
using BelneLia.AspenPlus.AddInContracts;
using BelneLia.LanroVex.MMControls.CompositeEvents;
using BelneLia.ColumnAnalysis.UserInterfaces.Contracts;
using BelneLia.ColumnAnalysis.UserInterfaces.CADataType;
using BelneLia.ColumnAnalysis.UserInterfaces.Message;
using BelneLia.ColumnAnalysis.UserInterfaces.Screens;
using BelneLia.ASWXL.ASWWorkbookLib;
using BelneLia.RensaVex.ColumnAnalysisIntegration.Contracts;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using Microsoft.Practices.Composite.Logging;
using System.Globalization;
using BelneLia.RensaVex.Infrastructure.ModuleFramework;
namespace BelneLia.RensaVex.Modules.HysysApplication
{
    /// <summary>
    /// A static class, so every field is process-wide and shared by all callers. The first touch of
    /// any member runs the static constructor, and whichever thread makes that touch fixes the
    /// dispatcher that all posted work targets.
    /// </summary>
    public static class HysHelperSignalWPFQueue
    {
        /// <summary>
        /// Gets or sets the parent unity container
        /// </summary>
        public static IUnityContainer Container { get; set; }

        /// <summary>
        /// Every BeginInvoke and Invoke in the class goes to this dispatcher. Many cases compare it
        /// with Dispatcher.CurrentDispatcher to choose between running inline and posting.
        /// </summary>
        private static Dispatcher myWPFQTaskDispatcher;
        /// <summary>
        /// Null until SetEventAggregator is called. Cases 4, 5 and 55 and UpdateAllWPFForms check
        /// for null and then skip publishing. Other cases resolve IEventAggregator from Container
        /// each time.
        /// </summary>
        private static IEventAggregator myEventAggregator;
        /// <summary>
        /// Backing flag for IntegratorRunning. updateTimer_Tick also reads it directly to decide
        /// whether to run the weak-event cleanup.
        /// </summary>
        private static bool _integratorRunning = false;
        /// <summary>
        /// Read only by DispatchTask. When both this and IntegratorRunning are true, the native
        /// queue gets a zero time budget.
        /// </summary>
        private static bool _integratorManual = false;
        /// <summary>
        /// Set by case 67 with argument 1 and cleared with any other argument. While it is set,
        /// case 27 snapshots the default workspaces of the navigator views into _lastDefaultWS.
        /// </summary>
        private static bool _saveDefaultWS = false;
        /// <summary>
        /// Keyed by navigator view Key. Case 27 adds entries or overwrites them for views that are
        /// not selected. The restore in case 28 puts them back when a view's layout differs, and
        /// case 67 clears them on the dispatcher when saving is turned off.
        /// </summary>
        private static Dictionary<string, ShellWorkspace> _lastDefaultWS = new Dictionary<string, ShellWorkspace>();
        /// <summary>
        /// The setter acts only on a real change of state. Starting the integrator jumps the
        /// refresh interval straight to the maximum for the current responsiveness level. Stopping
        /// it only caps the interval at that maximum.
        /// </summary>
        public static bool IntegratorRunning { 
            get { return _integratorRunning; } 
            set 
            { 
                if (value != _integratorRunning) 
                { 
                    _integratorRunning = value; 
                    if (_integratorRunning) 
                    { 
                        // Example: at responsiveness level 3 the index is 2, so the interval
                        // becomes 22500000 ticks, which is 2.25 seconds as a TimeSpan.
                        updateInterval = maxRefreshTimes[Responsive - 1]; 
                    } else { 
                        // While stopped, a shorter interval is kept as it is. Only an interval
                        // above the level's ceiling is pulled down to it.
                        if (updateInterval > maxRefreshTimes[Responsive - 1]) 
                        { 
                            updateInterval = maxRefreshTimes[Responsive - 1]; 
                        } 
                    } 
                } 
            }
        }
        /// <summary>
        /// A plain flag with no side effects. Its only effect comes when DispatchTask reads it
        /// together with IntegratorRunning.
        /// </summary>
        public static bool IntegratorManual
        {
            get { return _integratorManual; }
            set { _integratorManual = value; }
        }

        /// <summary>
        /// Set by case 28 before it posts a layout restore, and cleared by the posted restore
        /// whether that restore is deferred, completes or swallows an error. While it is true, case
        /// 27 first flushes the Input-priority work so the saved layout reflects the finished
        /// restore.
        /// </summary>
        private static bool _waitOnRestoreLayout = false;

        /// <summary>
        /// Captures the current thread's dispatcher and builds the refresh timer. The timer is not
        /// started here; IfaceUpdateAllWPFForms starts it. The first interval is one fifth of the
        /// level's maximum. With the initial _response of 100 the level is 5, so 10000000 / 5 =
        /// 2000000 ticks, or 0.2 seconds.
        /// </summary>
        static HysHelperSignalWPFQueue()
        {
            myWPFQTaskDispatcher = Dispatcher.CurrentDispatcher;

            updateInterval = maxRefreshTimes[Responsive - 1] / 5;
            // The timer is created at Input priority on the same thread, so its Tick runs on the
            // captured dispatcher after render and layout work queued at higher priority.
            updateTimer = new DispatcherTimer(DispatcherPriority.Input) { Interval = new TimeSpan(updateInterval) };
            updateTimer.Tick += updateTimer_Tick;
        }
        /// <summary>
        /// Gives other components the same dispatcher this class posts to, so they can marshal work
        /// onto that thread.
        /// </summary>
        public static Dispatcher GetWPFQDispatcher()
        {
            return myWPFQTaskDispatcher;
        }

        /// <summary>
        /// Both delegates are set from outside. While myWPFQTaskRunOneTask is null, DispatchTask
        /// and task code 0 do nothing.
        /// </summary>
        static HysWPFQTaskActionDelegate myWPFQTaskRunOneTask = null;
        static HysUpdateWPFFormsTaskActionDelegate myUpdateWPFFormsTaskAction = null;

        /// <summary>
        /// Registers the native callback that DispatchTask calls to run queued engine tasks.
        /// Replacing it takes effect on the next pump.
        /// </summary>
        public static void SetWPFQTaskRunOneTask(HysWPFQTaskActionDelegate HysTask)
        {
            myWPFQTaskRunOneTask = HysTask;
        }

        /// <summary>
        /// Index spin value for FlowsheetUpdate interval in Preferences View
        /// </summary>
        public static int Responsive
        {
            // Maps _response onto levels 1 to 9 using descending thresholds, where a larger value
            // gives a lower level. Examples: 2000 or more gives 1, 500 gives 3, 100 gives 5, 300
            // gives 4, and anything below 5, including 0 or a negative value, gives 9.
            get
            {
                if (_response >= 2000)
                    return 1;
                else if (_response >= 1000)
                    return 2;
                else if (_response >= 500)
                    return 3; //Normal
                else if (_response >= 250)
                    return 4;
                else if (_response >= 100)
                    return 5;
                else if (_response >= 50)
                    return 6;
                else if (_response >= 20)
                    return 7;
                else if (_response >= 5)
                    return 8;
                else
                    return 9;
            }
            // Writes the exact threshold for each level, so reading Responsive back returns the
            // same level. Values outside 1 to 9 leave _response untouched, but the active window's
            // ResponsivenessString is still set to that value. This last step requires the active
            // window to be a HysysShellWindow.
            set
            {
                int oldValue = _response;
                switch (value)
                {
                    case 1:
                        _response = 2000;
                        break;
                    case 2:
                        _response = 1000;
                        break;
                    case 3:
                        _response = 500;
                        break;
                    case 4:
                        _response = 250;
                        break;
                    case 5:
                        _response = 100;
                        break;
                    case 6:
                        _response = 50;
                        break;
                    case 7:
                        _response = 20;
                        break;
                    case 8:
                        _response = 5;
                        break;
                    case 9:
                        _response = 1;
                        break;
                    default:
                        break;
                }
                // The engine is synchronised only when the stored value actually changed. The
                // session value is read first, truncated to an int, and compared, so a value the
                // engine already holds is not sent back.
                if (oldValue != _response)
                {
                    IHysysAppSession myAppSession = Container.Resolve<IHysysAppSession>();
                    if ((int)myAppSession.GetSpecValueFromSession(":PerformanceSlider.101") != value)
                    {
                        myAppSession.SendSpecToSession(":PerformanceSlider.101", (double)(value));
                    }

                }
                ((Container.Resolve<IShellApplication>().ActiveWindow as HysysShellWindow)).ResponsivenessString = (value).ToString();

            }
        }

        /// <summary>
        /// Method to dispatch (execute) the tasks in the Queue
        /// </summary>
        public static void DispatchTask()
        {
            // The budget passed to the native queue starts from _response. Example with _response
            // at 100: with no integrator the budget is 100; with the integrator running
            // automatically it is 200; with the integrator running manually it is 0.
            if (myWPFQTaskRunOneTask != null)
            {
                // Time for the Responsive
                int NormalCaseResponsivness = _response;
                if (IntegratorRunning == true)
                {
                    if (IntegratorManual == true)
                    {
                        // Full throttle
                        NormalCaseResponsivness = 0;
                    }
                    else
                    {
                        NormalCaseResponsivness = _response * 2;
                    }
                }
                bool do_update = false;
                bool new_trace = false;
                // The native callback runs tasks within the budget. It returns a count and reports
                // through out flags whether forms need refreshing and whether new trace messages
                // exist.
                int retNoOftasks = myWPFQTaskRunOneTask(NormalCaseResponsivness, out do_update, out new_trace);
                // When the count is below 5, pumping stops until the engine pushes task code 0
                // again. When it is 5 or more, the re-post at Input priority lets rendering and
                // other higher-priority work run between batches.
                if (retNoOftasks >= 5) // just blindly say this to get it to continue pumping the queue while there look inefficient
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { DispatchTask(); }));

                // While the main window is hidden by task code 44, the queue is still pumped, but
                // neither the form refresh nor the trace callback is triggered.
                if (_visible)
                {
                    // The refresh is not done here. IfaceUpdateAllWPFForms only starts or extends
                    // the timer, so many do_update results coalesce into one UpdateDisplayEvent
                    // per tick.
                    if (do_update)
                        IfaceUpdateAllWPFForms();
                    if (new_trace)
                        HysysShell.Modules.HysysApplication.MessagesView.TraceCallBackFunc(3, IntPtr.Zero, false, 0);
                }
            }
        }

        /// <summary>
        /// Posts workbook creation at Background priority and returns 1 at once, before the work
        /// has run. Any outcome reaches the caller only through dCallBack.
        /// </summary>
        public static int CreateASWWorkBook(string xml, string filePath, string savePath, int processId, ASWWorkbookUtilities.CallBackDelegate dCallBack)
        {
            myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                ASWWorkbookUtilities workbookUtilNative = new ASWWorkbookUtilities(dCallBack);
                workbookUtilNative.CreateHysysASW(xml, filePath, savePath, processId);
            }));
            return 1;
        }

        /// <summary>
        /// Closes every HysysFormContentHost whose subject is marked as calibration. The cast
        /// assumes such hosts always carry a HysysFormScreenSubject.
        /// </summary>
        static void CloseRefsysCalibrationScreens(HysysShellWindow wnd)
        {
            wnd.CloseScreens(x => x is HysysFormContentHost && ((HysysFormScreenSubject)x.ScreenSubject).IsCalibration);
        }

        /// <summary>
        /// Central entry point for engine requests. shellApp, wnd, mystr and myApp are shared
        /// locals that the lambdas capture, so a lambda that reassigns wnd writes to the same
        /// variable. Some cases resolve the active window now and capture it; others resolve it
        /// inside the lambda, so they use whichever window is active when the work actually runs.
        /// The return value is 0 unless a case returns its own result.
        /// </summary>
        public static int PushTaskIntoWPFQ(int taskno, IntPtr args)
        {
            IShellApplication shellApp = null;
            HysysShellWindow wnd = null;
            string mystr = null;
            HysysApplication myApp = null;

            // Codes with no case here, such as 18, 22, 42 or 59, reach default and return 0
            // without doing anything.
            switch (taskno)
            {
                // Pumps the native queue. The call stays synchronous when the engine calls from
                // the dispatcher's own thread and is posted at Input priority from any other
                // thread.
                case 0:
                    if (myWPFQTaskRunOneTask != null)
                    {
                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            DispatchTask();
                        }
                        else
                        {
                            myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { DispatchTask(); }));
                        }
                    }
                    break;
                // The '/' split is used only to test for a second field equal to "AllWindows"; the
                // whole unsplit string is passed to DisplayFlowsheet. Example: "Main/AllWindows"
                // reuses any screen, "Main" reuses the same screen, and an empty string or "/"
                // does nothing. The call runs on the calling thread.
                case 1:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    String[] split_args = mystr.Split(new Char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (split_args.Count() >= 1)
                    {
                        ShowScreenReuseOptions rent = ShowScreenReuseOptions.ReuseScreen;
                        if (split_args.Count() >= 2 && split_args[1] == "AllWindows")
                        {
                            rent = ShowScreenReuseOptions.ReuseAnyScreen;
                        }
                        wnd.DisplayFlowsheet(mystr, false, rent);
                    }
                    break;
                // The target window is captured now, and navigation is posted at Input priority
                // with the flag set to true.
                case 2:
                    string strNavPath = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    HysysShellWindow NavWnd = shellApp.ActiveWindow as HysysShellWindow;
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { NavWnd.NavigateTo(strNavPath, true); }));
                    break;
                // Same as case 1 without the "AllWindows" check, but posted at Input priority
                // rather than run inline.
                case 3:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { wnd.DisplayFlowsheet(mystr, false, ShowScreenReuseOptions.ReuseScreen); }));
                    break;
                // Nested suspend counter for UI hints. "Suspend" increments it and "Resume"
                // decrements it without going below 0, and both return the new count. Any other
                // string is posted as a requery plus an UpdateUIEvent hint, but only while the
                // count is 0. Example: Suspend, Suspend, Resume returns 1, 2, 1, and hints are
                // dropped until the count is back to 0.
                case 4:
                    mystr = Marshal.PtrToStringAnsi(args);
                    if (mystr == "Suspend")
                    {
                        _suspend++;
                        return _suspend;
                    }
                    else if (mystr == "Resume")
                    {
                        if (_suspend > 0) _suspend--;
                        return _suspend;
                    }
                    else if (_suspend == 0)
                    {
                        // This overload posts at Normal priority.
                        // CommandManager.InvalidateRequerySuggested makes WPF re-evaluate
                        // CanExecute on commands before the hint is published.
                        myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                        {
                            CommandManager.InvalidateRequerySuggested();
                            if (myEventAggregator != null)
                            {
                                myEventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs { Hint = mystr });
                            }
                        }));
                    }
                    break;
                // The pointer's 32-bit value selects one of three notifications. Other values do
                // nothing, and every value returns 0.
                case 5:
                    {
                        // Publishes ConfigurationChangedEvent on the dispatcher, if an aggregator
                        // has been set.
                        int supCase = args.ToInt32();
                        if (supCase == 0)
                        {

                            myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                            {
                                if (myEventAggregator != null)
                                {
                                    myEventAggregator.GetEvent<ConfigurationChangedEvent>().Publish(new ConfigurationChangedEventArg());
                                }
                            }));
                        }
                        else if (supCase == 1)
                        {
                            // The window is resolved inside the posted action and skipped when
                            // there is no active document or a case is closing. The
                            // column-analysis refresh runs even in that situation.
                            myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                            {
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                wnd = shellApp.ActiveWindow as HysysShellWindow;
                                if (wnd != null && wnd.HasActiveDocument(null) && !wnd.ClosingCase)
                                {
                                    wnd.UpdateAFAMDisplayUnit();
                                    wnd.UpdateEnergyDashboardView();
                                }

                                // This code was added to address TFS11142: UI Status Bar indication (oxygen enriched gas in one of the streams) will not update if a stream type is changed after a column solve.
                                // Update Column Analysis ribbon
                                try
                                {
                                    Container.Resolve<IHostColumnRibbonInvoker>().RefreshCACoponentWith(enCAOptions.Solved);
                                }
                                catch (Exception)
                                {
                                }                                                                       
                            }));                           
                        }
                        else if (supCase == 2)
                        {
                            // Posted check that aligns the active HysysDocument with the file name
                            // the engine now reports. Path, case path, title and temporary-file
                            // status change only when the file type derived from that name differs
                            // from the document's current FileOpenType.
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                            myApp = shellApp as HysysApplication;
                            myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                            {
                                if (myApp != null)
                                {
                                    if (myApp.ActiveDocument is HysysDocument)
                                    {
                                        string casename = Container.Resolve<IHysysAppSession>().GetSpecTextValueFromSession("Document.0:FullFileName.100");
                                        HysDocFileType fileType = HysHelperDocumentType.DocTypeFromFileName(casename);
                                        if ((myApp.ActiveDocument as HysysDocument).FileOpenType != fileType)
                                        {
                                            (myApp.ActiveDocument as HysysDocument).FileOpenType = fileType;
                                            (myApp.ActiveDocument as HysysDocument).CaseFilePath = casename;
                                            (myApp.ActiveDocument as HysysDocument).Case.CaseFilePath = casename;
                                            wnd.Title = SystemEnvironment.FormatAppliactionTitle(casename);
                                            wnd.UpdateTempInfoStatus();
                                        }
                                    }
                                }
                            }));
                        }
                        // Returns directly, so case 5 never reaches the shared return at the end.
                        return 0;
                    }
                // While an error box from case 66 is open, the message is read as an XML element
                // and its mode attribute is inspected. A mode of 0 drops the request. A missing
                // attribute also counts as 0, because Convert.ToInt32 of a null string returns 0.
                // A parse failure or any other mode falls through to posting the view.
                case 6:
                    mystr = Marshal.PtrToStringAnsi(args);
                    if (OdfWidget.errorBoxIsOpen && !string.IsNullOrEmpty(mystr))
                    {
                        using (XmlTextReader tr = new XmlTextReader(mystr,XmlNodeType.Element, null))
                        {
                            try
                            {
                                tr.Read();
                                int mode = Convert.ToInt32(tr.GetAttribute("mode"), CultureInfo.InvariantCulture);

                                // Leaving the switch from inside the using block still disposes
                                // the reader before the method returns 0.
                                if (mode == 0)
                                    break;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    
                    // The string travels as the dispatcher argument. The window is resolved when
                    // the posted action runs, and nothing happens if it is not a HysysShellWindow.
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, new Action<string>((param) =>
                        {
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                            if (wnd != null)
                            {
                                wnd.ViewForm(param);
                            }
                        }), mystr);
                    break;
                // Runs synchronously on the calling thread and passes the pointer's 64-bit value
                // as a document handle.
                case 7:
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        if (wnd != null)
                            wnd.DocumentClosing(args.ToInt64());
                    }
                    break;

                // Displays the flowsheet with the second flag set to true. The call runs inline
                // only when already on the dispatcher with an active document and no case closing.
                // Otherwise it is posted at Input priority so it runs after the document state
                // settles.
                case 8:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    if (myWPFQTaskDispatcher != Dispatcher.CurrentDispatcher || !wnd.HasActiveDocument(null) || wnd.ClosingCase)
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { wnd.DisplayFlowsheet(mystr, true, ShowScreenReuseOptions.ReuseScreen); }));
                    }
                    else
                    {
                        wnd.DisplayFlowsheet(mystr, true, ShowScreenReuseOptions.ReuseScreen);
                    }
                    break;
                // Argument format is "name|flag", where a flag of "1" asks for a hidden document.
                // Example: "case.hsc|1" gives name "case.hsc" and hidden true; "case.hsc" gives
                // hidden false.
                case 9:
                    mystr = Marshal.PtrToStringAnsi(args);
                    string newfilename = String.Empty;
                    bool newHidden = false;
                    if (mystr.Contains('|'))
                    {
                        var split = mystr.Split(new char[] { '|' });
                        if (split.Length > 0)
                        {
                            newfilename = split[0];
                            if (split.Length > 1)
                            {
                                newHidden = (split[1] == "1");
                            }
                        }
                        else
                        {
                            newfilename = mystr;
                        }
                    }
                    else
                    {
                        newfilename = mystr;
                    }
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myApp = shellApp as HysysApplication;
                    // A template name creates a document from that template. For any other name,
                    // an empty string is turned into null before NewDocument is called.
                    if (myApp.IsFileTemplateType(newfilename))
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { myApp.NewDocument(newfilename, true, newHidden); }));
                    }
                    else
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { myApp.NewDocument(String.IsNullOrEmpty(newfilename) ? null : newfilename, false, newHidden); }));
                    }
                    break;
                // Same "name|flag" format as case 9, where flag "1" opens without starting the
                // solver. The status text and menu change are posted first, and the open itself is
                // posted from inside that action.
                case 10:
                    mystr = Marshal.PtrToStringAnsi(args);
                    string openfilename = String.Empty;
                    bool openHidden = false;
                    if (mystr.Contains('|'))
                    {
                        var split = mystr.Split(new char[] { '|' });
                        if (split.Length > 0)
                        {
                            openfilename = split[0];
                            if (split.Length > 1)
                            {
                                // Version of open that does not perform autostart of solver
                                openHidden = (split[1] == "1");
                            }
                        }
                        else
                        {
                            openfilename = mystr;
                        }
                    }
                    else
                    {
                        openfilename = mystr;
                    }

                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myApp = shellApp as HysysApplication;
                    myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                    {
                        if (wnd != null)
                        {
                            wnd.StatusText = String.Format(BelneLia.RensaVex.Localization.Properties.Resources.OpenFileMessage, openfilename);
                            wnd.xamRibbon.ApplicationMenu2010.IsOpen = false;
                        }
                        // Input priority is below Render, so the "opening" status text and the
                        // closed menu can be drawn before the possibly long OpenFileWithName call
                        // blocks the thread.
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { myApp.OpenFileWithName(openfilename,openHidden); }));
                    }));

                    return 0;
                // Closes the current file synchronously on the calling thread. This requires the
                // shell application to be a HysysApplication.
                case 11:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myApp = shellApp as HysysApplication;
                    myApp.CloseCurrentFile();
                    break;
                // Switches the window to the problem mode whose integer value is in the string,
                // posted at Normal priority. A string that is not numeric is ignored.
                case 12:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    int iEnv;
                    if (Int32.TryParse(mystr, out iEnv))
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => { wnd.EnterEnvironment((ProblemModes)iEnv); }));
                    }
                    break;
                // On the dispatcher thread the caller gets OnCloseView's answer: 1 when the view
                // closed and 0 when it refused. From any other thread the close is posted at Send
                // priority and 1 is returned without waiting, so the caller cannot see a refusal.
                case 13:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    if (myWPFQTaskDispatcher == Dispatcher.CurrentDispatcher)
                    {
                        if (!wnd.OnCloseView(mystr))
                        {
                            return 0;
                        }
                        return 1;
                    }
                    else
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Send, (Action)(() => { wnd.OnCloseView(mystr); }));
                        return 1;
                    }

                // Sets the solver name synchronously on the calling thread and assumes an active
                // HysysShellWindow.
                case 14:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    wnd.ActiveSolver = mystr;
                    break;
                // Passes the raw pointer straight through, synchronously. Case 19 does the same
                // call, but posted and followed by a pending layout restore.
                case 15:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    myApp = shellApp as HysysApplication;
                    myApp.CaseOpenedUIVisibilityChanged(args);
                    break;
                // Posted notification after a solve. It refreshes the energy dashboard and then
                // publishes SolveCompleteEvent with empty strings followed by SimChangedEvent, in
                // that order.
                case 16:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                    {
                        wnd.UpdateEnergyDashBoard();
                        Container.Resolve<IEventAggregator>().GetEvent<SolveCompleteEvent>().Publish(new SolveCompleteEventArgs("", "", ""));
                        Container.Resolve<IEventAggregator>().GetEvent<SimChangedEvent>().Publish(new SimChangedEventArgs());
                    }));
                    break;
                // Advances the script manager. A positive integer string schedules the step at
                // Input priority; anything else, such as "0" or "abc", schedules it at Background
                // priority, after input handling.
                case 17:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    int retint = 0;
                    if (Int32.TryParse(mystr, out retint) && retint > 0)
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(() => { wnd.ScriptMgrNextCommand(); }));
                    }
                    else
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { wnd.ScriptMgrNextCommand(); }));
                    }

                    break;
                // Completes a layout restore that case 28 deferred because no document was open.
                // An exception in the restore is swallowed before _pendingRestore is cleared, so
                // the same layout is tried again on the next case 19.
                case 19:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    myApp = shellApp as HysysApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                    {
                        myApp.CaseOpenedUIVisibilityChanged(args);
                        if (!string.IsNullOrEmpty(_pendingRestore))
                        {
                            try
                            {
                                if (_visible)
                                {
                                    ShellSettingsSerializer.LoadShellSettings(shellApp, Container, _pendingRestore);
                                    wnd.CheckDashboard();
                                }
                                wnd.ReplaceRefsysPetAssays();
                                if (_visible) CloseInvisibleAndEmptyScreens(wnd);
                                _pendingRestore = null;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }));
                    break;
                // _openError collapses repeated requests into one reload. It stays true until the
                // posted ReloadActivePFDs finishes, so calls made in the meantime are ignored.
                case 20:
                    if (!_openError)
                    {
                        _openError = true;
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        myApp = shellApp as HysysApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        myWPFQTaskDispatcher.BeginInvoke((Action)(() => { wnd.ReloadActivePFDs(); _openError = false; }));
                    }
                    break;
                // Expects exactly four '|' fields, "old|new|directory|handle", with a handle that
                // parses as a 64-bit integer. Any other shape is ignored silently.
                case 21:    // from HYSYS to .NET when an opening file was renamed 
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var casename = mystr.Split(new char[] { '|' });
                        if (casename.Count() == 4)
                        {
                            Int64 ifileHandle = 0;
                            if (Int64.TryParse(casename[3], out ifileHandle))
                            {
                                string oldName = casename[0];
                                string newName = casename[1];
                                string caseDir = casename[2];
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                myApp = shellApp as HysysApplication;
                                myApp.CaseRenamedByAutomation(oldName, ifileHandle, newName, caseDir);
                            }
                        }
                    }
                    break;
                // Posted at Background priority so the modal message box opens only after pending
                // input and render work. It is owned by the window captured now.
                case 23:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    myApp = shellApp as HysysApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => { MessageBox.Show(wnd, mystr, "RensaVex", MessageBoxButton.OK, MessageBoxImage.Exclamation); }));
                    break;
                // Format is "id|handle". A missing or unparsable handle stays 0, and the close
                // runs synchronously.
                case 24:    //  from HYSYS to .NET when user closed a file in visible UIO mode
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var CloseCaseName = mystr.Split(new char[] { '|' });
                        string id;
                        Int64 filehandle = 0;
                        if (CloseCaseName.Length > 0)
                        {
                            id = CloseCaseName[0];
                            if (CloseCaseName.Length > 1)
                            {
                                Int64.TryParse(CloseCaseName[1], out filehandle);
                            }
                        }
                        else
                        {
                            id = mystr;
                        }
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        myApp = shellApp as HysysApplication;
                        myApp.VisibleUIOLECloseCase(id, filehandle);
                    }
                    break;
                // Flushes the dispatcher at a chosen priority. Pointer values 1 to 9 are cast to
                // DispatcherPriority, for example 5 is Input and 9 is Normal; any other value uses
                // DataBind. On the dispatcher thread the empty Invoke pumps the queue until it
                // runs, so work queued at higher priorities is processed first. From other threads
                // it does nothing.
                case 25:
                    {
                        System.Windows.Threading.DispatcherPriority storePriority = DispatcherPriority.DataBind;
                        int ipriority = args.ToInt32();
                        if (ipriority > 0 && ipriority < 10)
                        {
                            storePriority = (System.Windows.Threading.DispatcherPriority)ipriority;
                        }

                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            myWPFQTaskDispatcher.Invoke((Action)(() => { }), storePriority);
                        }
                    }
                    break;
                // The pointer's 64-bit value is passed as the action argument. The viewable behind
                // that handle is deleted at Input priority.
                case 26:
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action<Int64>)((Int64 handle) =>
                        {
                            IHysysViewableCreator viewableCreator = Container.Resolve<IHysysViewableCreator>();
                            viewableCreator.GetViewableFromHandle(handle).DeleteViewable();
                        }), args.ToInt64());
                    break;
                // Saves the current layout to the engine, and only on the dispatcher thread; calls
                // from other threads do nothing. When saving of defaults is on, the default
                // workspace of each navigator view that is not selected in the first main window
                // is cached first. The layout is then serialised and sent as a text spec. Failures
                // are logged, not raised.
                case 27:
                    {
                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            myApp = shellApp as HysysApplication;
                            try
                            {
                                string xml = null;
                                if (myApp.MainWindows.Count > 0 && _saveDefaultWS)
                                {
                                    foreach (NavigatorView view in ((HysysShellWindow)myApp.MainWindows[0]).NavigatorBar.NavigatorViews)
                                    {
                                        if (!view.IsSelected)
                                        {
                                            string key = view.Key;
                                            if (_lastDefaultWS.ContainsKey(key))
                                            {
                                                _lastDefaultWS[key] = view.DefaultWorkspace;
                                            }
                                            else
                                            {
                                                _lastDefaultWS.Add(key, view.DefaultWorkspace);
                                            }
                                        }
                                    }
                                }
                                if (_waitOnRestoreLayout)
                                {
                                    // Give a chance to the pending events on the restore to finish
                                    myWPFQTaskDispatcher.Invoke(DispatcherPriority.Input, new System.Threading.ThreadStart(() => { }));
                                }
                                xml = ShellSettingsSerializer.DocumentShellSettings(Container);
                                IHysysAppSession itf = Container.Resolve<IHysysAppSession>();
                                itf.SendSpecTextToSession("DesktopMgr.100/DesktopLayout.100:Layout.200", xml);
                            }
                            catch (Exception ex)
                            {
                                SystemEnvironment.Logger.Log("Error when saving last layout:" + ex.Message, Category.Exception, Priority.Low);
                            }
                        }
                        break;
                    }
                // An empty string means "no saved layout": screens are reset to defaults and the
                // splash screen is closed. A non-empty string is "flag|xml", where flag "1" marks
                // a case being activated. Any pending deferred restore is discarded first, so an
                // older layout cannot be applied later.
                case 28:
                    mystr = Marshal.PtrToStringAnsi(args);
                    _pendingRestore = null;
                    if (string.IsNullOrEmpty(mystr))
                    {
                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                            // While the window is changing groups, its screens are left open on
                            // this inline path. The posted path below closes them unconditionally.
                            if (!wnd._changingGroups)
                            {
                                wnd.CloseScreens(x => (x is HysysScreenControl) || (x is HydraulicPlotsScreen));
                            }
                            CloseRefsysCalibrationScreens(wnd);
                            wnd.ReOpenDashBoard();
                            // On the inline path the palette check is posted, so it runs after
                            // ReOpenDashBoard. The posted path below runs CheckPalette first.
                            myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                            {
                                wnd.CheckPalette();
                            }));
                            // Close the splash screen after all drawing is done
                            myWPFQTaskDispatcher.BeginInvoke(new Action(() => { ApplicationHelper.CloseSplashScreen(); }), DispatcherPriority.Loaded);
                        }
                        else
                        {
                            myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                            {
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                wnd = shellApp.ActiveWindow as HysysShellWindow;
                                wnd.CloseScreens(x => (x is HysysScreenControl) || (x is HydraulicPlotsScreen));
                                CloseRefsysCalibrationScreens(wnd);
                                wnd.CheckPalette();
                                wnd.ReOpenDashBoard();
                                // Close the splash screen after all drawing is done
                                myWPFQTaskDispatcher.BeginInvoke(new Action(() => { ApplicationHelper.CloseSplashScreen(); }), DispatcherPriority.Loaded);
                            }), DispatcherPriority.Normal);
                        }
                    }
                    else
                    {
                        // Splitting into at most two parts keeps any '|' inside the XML. Example:
                        // "1|<Layout a='x|y'/>" gives activating true and the full element. A
                        // string with no '|' leaves the XML empty.
                        var spl = mystr.Split(new char[] { '|' }, 2);
                        var isActivatingCase = false;
                        string xml = string.Empty;
                        if (spl.Length == 2)
                        {
                            isActivatingCase = (spl[0] == "1");
                            xml = spl[1];
                        }
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        // The XML may be rewritten in place before it is captured for posting.
                        wnd.LayoutRecallFixup(ref xml, isActivatingCase);
                        // Set before the post so that a layout save arriving in the meantime,
                        // through case 27, waits for this restore.
                        _waitOnRestoreLayout = true;
                        // The XML is passed as an argument. With no active document the layout is
                        // parked in _pendingRestore for case 19 and the method returns early.
                        // Otherwise it is applied now, but only while the main window is visible.
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, (Action<string>)((xmldata) =>
                        {
                            if (wnd != null)
                            {
                                CloseRefsysCalibrationScreens(wnd);
                                // Mark as the layout is loaded
                                wnd._layoutLoaded = true;
                                if (!wnd.HasActiveDocument(null))
                                {
                                    // We will restore the layout when the document is opened
                                    _pendingRestore = xmldata;
                                    _waitOnRestoreLayout = false;
                                    return;
                                }
                                else
                                {
                                    try
                                    {
                                        if (_visible)
                                        {
                                            ShellSettingsSerializer.LoadShellSettings(shellApp, Container, xmldata);
                                            if (isActivatingCase)
                                            {
                                                wnd.CheckDashboard();
                                            }
                                            // The selected view is skipped. Other views get back
                                            // the workspace cached by case 27 when they have none
                                            // or when its layout text differs.
                                            foreach (var view in wnd.NavigatorBar.NavigatorViews)
                                            {
                                                // Do not restore current one
                                                if (!view.IsSelected)
                                                {
                                                    string key = view.Key;
                                                    if (_lastDefaultWS.ContainsKey(key))
                                                    {
                                                        if (view.DefaultWorkspace == null || view.DefaultWorkspace.Layout != _lastDefaultWS[key].Layout)
                                                        {
                                                            view.DefaultWorkspace = _lastDefaultWS[key];
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        wnd.ReplaceRefsysPetAssays();
                                        if (_visible)
                                        {
                                            wnd.ConnectToPalette();
                                            CloseInvisibleAndEmptyScreens(wnd);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // Discard file setting load errors
                                    }
                                    // Cleared whether the load succeeded or its error was
                                    // swallowed, so case 27 never waits on a restore that has
                                    // already ended.
                                    _waitOnRestoreLayout = false;
                                }
                            }
                            // Close the splash screen after all drawing is done
                            myWPFQTaskDispatcher.BeginInvoke(new Action(() => { ApplicationHelper.CloseSplashScreen(); }), DispatcherPriority.Loaded);
                        }), xml);
                    }
                    break;
                // The window is resolved when the posted action runs. The preferences dialog is
                // closed through its own command only if one exists.
                case 29:
                    myWPFQTaskDispatcher.BeginInvoke(new Action(() =>
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        if (wnd.OptionDialogExist())
                        {
                            wnd.PreferencesCommand.Execute("close");
                        }
                    }));
                    break;

                // Shows a modal form chosen by name and returns 1 only when the dialog result is
                // true. The name is looked up in order: the forms catalog, then one built-in name,
                // then a ProgIdAttribute match in this assembly, then in every loaded assembly.
                // Calls from threads other than the dispatcher return 0 at once.
                case 31:
                    if (Dispatcher.CurrentDispatcher != myWPFQTaskDispatcher) return 0;

                    mystr = Marshal.PtrToStringAnsi(args);
                    if (!string.IsNullOrEmpty(mystr))
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        Type W = Container.Resolve<BelneLia.LanroVex.MMControls.MMFormsCatalog>().LookupControlType(mystr);
                        if (W == null)
                        {
                            if (mystr == "RensaVex.ShowChildWindows")
                            {
                                W = typeof(RensaVex.Modules.Dialogs.ShowChildWindowsDialog);
                            }
                        }
                        if (W == null)
                        {
                            Assembly assembly = Assembly.GetExecutingAssembly();
                            try
                            {
                                W = assembly.GetTypes().FirstOrDefault(delegate (Type t) {
                                    // The match ignores case, so "my.form" and "My.Form" find the
                                    // same type. Only attributes declared directly on the type are
                                    // checked, because inherit is false.
                                    if (t.GetCustomAttributes(typeof(ProgIdAttribute), false) != null)
                                    {
                                        return t.GetCustomAttributes(typeof(ProgIdAttribute), false).FirstOrDefault(delegate (object attr) {
                                            return (string.Compare((attr as ProgIdAttribute).Value, mystr, true) == 0);
                                        }) != null;
                                    }
                                    else
                                        return false;
                                });
                            }
                            catch (Exception)
                            {
                            }
                        }
                        if (W == null)
                        {
                            // Try to find it in the other assemblies
                            foreach (Assembly asb in AppDomain.CurrentDomain.GetAssemblies())
                            {
                                try
                                {
                                    W = asb.GetTypes().FirstOrDefault(delegate (Type t) {
                                        if (t.GetCustomAttributes(typeof(ProgIdAttribute), false) != null)
                                        {
                                            return t.GetCustomAttributes(typeof(ProgIdAttribute), false).FirstOrDefault(delegate (object attr) {
                                                return (string.Compare((attr as ProgIdAttribute).Value, mystr, true) == 0);
                                            }) != null;
                                        }
                                        else
                                            return false;
                                    });
                                    if (W != null)
                                        break;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        if (W != null)
                        {
                            // The type is built through the container so its dependencies are
                            // injected. A type that is not a Window returns 0.
                            Window frm = Container.Resolve(W) as Window;
                            if (frm != null)
                            {
                                frm.Owner = wnd;

                                bool? r = frm.ShowDialog();
                                return r.GetValueOrDefault(false) == false ? 0 : 1;
                            }
                        }
                    }
                    return 0;

                // Forwards a command string to the active macro editor. Nothing happens when no
                // editor is active or the string is not one of the listed commands. "SyncCodeBP"
                // pushes the code first and then the breakpoints.
                case 30:
                    if (Odf2Xaml.MacroEd._gActiveWPFMacroEd != null)
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        if (!string.IsNullOrEmpty(mystr))
                        {
                            if (mystr == "RunMacro")
                            {
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.HysEngRunMacro();
                            }
                            else if (mystr == "EndMacro")
                            {
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.HysEngEndMacro();
                            }
                            else if (mystr == "SyncCode")
                            {
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.SetHysMacroCode();
                            }
                            else if (mystr == "SyncCodeBP")
                            {
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.SetHysMacroCode();
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.SetHysBreakPnts();
                            }
                            else if (mystr == "SyncBPOnly")
                            {
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.SetHysBreakPnts();
                            }
                            else if (mystr == "UploadCode")
                            {
                                Odf2Xaml.MacroEd._gActiveWPFMacroEd.GetHysMacroData();
                            }
                        }
                    }
                    break;
                // The name of the root XML element selects the action. "Add" runs synchronously
                // and blocks a foreign caller through Invoke. The two equipment-analysis names
                // switch groups, and every other element is posted to DoPSVAction. Parse errors
                // and handler errors are logged at Medium priority and not rethrown.
                case 32:
                    mystr = Marshal.PtrToStringAnsi(args);
                    if (!string.IsNullOrEmpty(mystr))
                    {
                        using (XmlTextReader tr = new XmlTextReader(mystr, XmlNodeType.Element, null))
                        {
                            try
                            {
                                tr.Read();
                                if (tr.Name == "Add")
                                {
                                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                        {
                                            wnd.DoPSVAction(mystr);
                                        }
                                    }
                                    else
                                    {
                                        // Invoke waits for completion, so the engine thread does
                                        // not continue until the PSV item has been added.
                                        myWPFQTaskDispatcher.Invoke((Action<string>)((xml) =>
                                        {
                                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                                            if (wnd != null)
                                            {
                                                wnd.DoPSVAction(xml);
                                            }
                                        }), mystr);
                                    }
                                }
                                else if (tr.Name == "EnterEquipmentAnalysisEnvironment")
                                {
                                    //'EnterEquipmentAnalysisEnvironment' is not acceptable among Hysys messages. There are only 'RunLineSizingDlg', 'RunExchangerDesignDlg', 'RunAirCoolerDesignDlg' and 'RunPipeSizingDlg'.
                                    string runLineSizing = mystr.Replace("EnterEquipmentAnalysisEnvironment", "RunLineSizing");
                                    // The PSV group is selected and the action run only when the
                                    // window accepts entering that environment for the active
                                    // document. The cast requires the shell application to be a
                                    // HysysApplication.
                                    Action runLSAction = (() =>
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null && wnd.IsOKToEnterPSVEnvironment(((HysysApplication)shellApp).ActiveDocument))
                                        {
                                            wnd.SetPSVGroupSelected(true);
                                            wnd.DoPSVAction(runLineSizing);
                                        }
                                    });

                                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                                    {
                                        runLSAction();
                                    }
                                    else
                                    {
                                        myWPFQTaskDispatcher.BeginInvoke(runLSAction, DispatcherPriority.Input);
                                    }
                                }
                                else if (tr.Name == "LeaveEquipmentAnalysisEnvironment")
                                {
                                    // Leaving the environment only selects the simulation group;
                                    // no PSV action is sent.
                                    Action leaveAnalysisProc = (() =>
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                        {
                                            wnd.SetSimulationGroupSelected(true);
                                        }
                                    });

                                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                                    {
                                        leaveAnalysisProc();
                                    }
                                    else
                                    {
                                        myWPFQTaskDispatcher.BeginInvoke(leaveAnalysisProc, DispatcherPriority.Input);
                                    }
                                }
                                else    //Include "RunLineSizingDlg", "RunExchangerDesignDlg", "RunAirCoolerDesignDlg" and "RunPipeSizingDlg"
                                {
                                    // Used for the dialog-style element names. It runs inline on
                                    // the dispatcher thread and otherwise posts the XML at the
                                    // default Normal priority.
                                    Action<string> runEquipmentAnalysisProc = (xml) =>
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                        {
                                            wnd.DoPSVAction(xml);
                                        }
                                    };

                                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                                    {
                                        runEquipmentAnalysisProc(mystr);
                                    }
                                    else
                                    {
                                        myWPFQTaskDispatcher.BeginInvoke(runEquipmentAnalysisProc, mystr);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ILoggerFacade logger = Container.Resolve<ILoggerFacade>();
                                if (logger != null)
                                {
                                    logger.Log("Exception processing a PSV message: " + ex.Message, Category.Exception, Priority.Medium);
                                }
                            }
                        }
                    }
                    break;
                // A value of 1 nests one more suspension of timer refreshes. Any other value
                // releases one.
                case 33:
                    SuspendUpdate(args.ToInt32() == 1);
                    break;
                // AFAM link messages, and any message whose Synced attribute is "True", are
                // handled synchronously, blocking a foreign caller. Other messages run inline only
                // when the application's main dispatcher is current and are otherwise posted at
                // Input priority. Parse and handler errors are swallowed.
                case 34:
                    mystr = Marshal.PtrToStringAnsi(args);
                    if (!string.IsNullOrEmpty(mystr))
                    {
                        using (XmlTextReader tr = new XmlTextReader(mystr, XmlNodeType.Element, null))
                        {
                            try
                            {
                                tr.Read();
                                if (tr.Name == "AfamObjLink" || tr.GetAttribute("Synced") == "True")
                                {
                                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                            wnd.AFAMActionHandlers(mystr);
                                    }
                                    else
                                    {
                                        myWPFQTaskDispatcher.Invoke((Action<string>)((msg) =>
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                            wnd.AFAMActionHandlers(msg);
                                    }), mystr);
                                    }
                                }
                                else
                                {
                                    if (Application.Current.Dispatcher.CheckAccess())
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                            wnd.AFAMActionHandlers(mystr);
                                    }
                                    else
                                    {
                                        myWPFQTaskDispatcher.BeginInvoke((Action<string>)((msg) =>
                                    {
                                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                                        if (wnd != null)
                                            wnd.AFAMActionHandlers(msg);
                                    }), DispatcherPriority.Input, mystr);
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                    break;
                // Comma-separated overlay notifications whose first field names the event. Too few
                // fields cause an index exception that the outer catch swallows, so the message
                // has no effect.
                case 35:
                    try
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        string[] overlay_args = mystr.Split(',');
                        if (overlay_args[0] == "ViewChanged")
                        {
                            myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                            {
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                wnd = shellApp.ActiveWindow as HysysShellWindow;
                                if (wnd != null)
                                {
                                    IEnumerable<ScreenContentControl> screens = wnd.SelectScreens(x =>
                                    {
                                        return String.Equals(x.ScreenFactoryKey, HysysShell.Infrastructure.ScreenFactoryKeys.FlowsheetScreenFactory,StringComparison.InvariantCultureIgnoreCase);
                                    });
                                    if (screens != null)
                                    {
                                        foreach (ScreenContentControl screen in screens)
                                        {
                                            if (screen.IsVisible)
                                            {
                                                HysysPfdControl pfdControl = screen as HysysPfdControl;
                                                if (pfdControl != null)
                                                {
                                                    // The "Flowsheet " prefix is removed before
                                                    // comparing. Example: a PFD path of "Flowsheet Main"
                                                    // matches the argument "Main", while a path already
                                                    // equal to "Main" also matches.
                                                    string path = pfdControl.flowsheetPath;
                                                    string flowsheetName = "Flowsheet ";
                                                    if (path.StartsWith(flowsheetName))
                                                    {
                                                        path = path.Substring(flowsheetName.Length);
                                                    }
                                                    if (path == overlay_args[1])
                                                    {
                                                        Container.Resolve<IEventAggregator>().GetEvent<ViewChangedEvent>().Publish(new ViewChangedEventArgs("", "", path));
                                                        pfdControl.OnViewChanged();
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }));
                        }
                        else if (overlay_args[0] == "FSOJustCreated")
                        {
                            Int64 blockHandle;
                            if (Int64.TryParse(overlay_args[1], out blockHandle))
                            {
                                // The posted publish is recorded under the block handle, so an
                                // "FSODying" message for that block can still cancel it while
                                // pending.
                                var op = myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                                {
                                    Container.Resolve<IEventAggregator>().GetEvent<ObjectAddEvent>().Publish(new ObjectAddEventArgs("", "", "")
                                    {
                                        Handle = blockHandle
                                    });
                                }));
                                AddOverlayOperation(blockHandle, op);
                            }
                        }
                        else if (overlay_args[0] == "FSOJustRemoved")
                        {
                            // The ObjectDeleteEvent takes the second and third fields and is not
                            // tracked by handle.
                            myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                            {
                                Container.Resolve<IEventAggregator>().GetEvent<ObjectDeleteEvent>().Publish(new ObjectDeleteEventArgs(overlay_args[1], overlay_args[2], ""));
                            }));
                        }
                        else if (overlay_args[0] == "FSOJustRenamed")
                        {
                            myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                            {
                                Container.Resolve<IEventAggregator>().GetEvent<ObjectRenameEvent>().Publish(new ObjectRenameEventArgs(overlay_args[1], overlay_args[2], overlay_args[3], ""));
                            }));
                        }
                        else if (overlay_args[0] == "MethodJustChanged")
                        {
                            Int64 blockHandle;
                            if (Int64.TryParse(overlay_args[1], out blockHandle))
                            {
                                var op = myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                                {
                                    Container.Resolve<IEventAggregator>().GetEvent<MethodChangedEvent>().Publish(new MethodChangedEventArgs("", "") { Handle = blockHandle });
                                }));

                                // Tracked like FSOJustCreated, so a method change for a block that
                                // dies before dispatch is never published.
                                AddOverlayOperation(blockHandle, op);
                            }
                        }
                        else if (overlay_args[0] == "FSODying")
                        {
                            Int64 blockHandle;
                            if (Int64.TryParse(overlay_args[1], out blockHandle))
                            {
                                // Cancels still-pending add and method-change publishes for the
                                // block, then forgets the handle.
                                AbortOverlayOperations(blockHandle);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    break;
                // Sets the native editing flag from the pointer value; 1 means editing. While it
                // is set, updateTimer_Tick returns without refreshing forms.
                case 36:
                    if (args.ToInt32() == 1)
                    {
                        RensaVexUnmanagedWrapper.CHysysAppSession.EdittingValue(true);
                    }
                    else
                    {
                        RensaVexUnmanagedWrapper.CHysysAppSession.EdittingValue(false);
                    }
                    break;
                // The window is resolved when the posted action runs. The XML goes to
                // ExportTablesToExcel only if that window is a HysysShellWindow.
                case 37:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        myWPFQTaskDispatcher.BeginInvoke((Action<string>)((xml) =>
                        {
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                            if (wnd != null)
                            {
                                wnd.ExportTablesToExcel(xml);
                            }
                        }), mystr);
                    }
                    break;
                // The pointer value selects the action. 0 closes every ICSG screen and 2 refreshes
                // an open ICSG screen; both run synchronously. Any other value posts opening the
                // ICSG screen at 800 by 600 in the app workspace, and only if a document is
                // active.
                case 38:
                    {
                        Int32 supCase = args.ToInt32();
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        if (wnd != null)
                        {
                            if (supCase == 0)
                            {
                                wnd.CloseScreens(screen => screen.ScreenFactoryKey == HysysShell.Infrastructure.ScreenFactoryKeys.ICSGFactory);
                            }
                            else if (supCase == 2)
                            {
                                var screen = wnd.FindNamedPaneScreen(HysysShell.Infrastructure.ScreenFactoryKeys.ICSGFactory);
                                if (screen != null)
                                {
                                    var form = screen as EquipmentDataSummaryGridScreen;
                                    // This cast assumes the named ICSG pane always holds an
                                    // EquipmentDataSummaryGridScreen. Without a configuration a UI
                                    // hint is published; otherwise the costing status event is
                                    // published.
                                    if (!form.HasConfiguration())
                                    {
                                        screen.EventAggregator.GetEvent<UpdateUIEvent>().Publish(new UpdateUIEventArgs { Hint = "ICSG" });
                                    }
                                    else
                                    {
                                        wnd.EventAggregator.GetEvent<CostingStatusUpdatedEvent>().Publish(new EventArgs());
                                    }
                                }
                            }
                            else
                            {
                                myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                                {
                                    if (wnd.HasActiveDocument(null))
                                    {
                                        wnd.ShowScreen(new ShowScreenEventArgs()
                                        {
                                            ReuseExisting = ShowScreenReuseOptions.ReuseAnyScreen,
                                            ScreenFactoryKey = HysysShell.Infrastructure.ScreenFactoryKeys.ICSGFactory,
                                            InitialLocation = ScreenLocation.AppWorkspace,
                                            InitialSize = new Size(800, 600),
                                            PaneName = HysysShell.Infrastructure.ScreenFactoryKeys.ICSGFactory
                                        });
                                    }
                                }));
                            }
                        }
                    }
                    break;
                // Stores the pointer's 64-bit value on the application synchronously. Nothing
                // happens if the shell application is not a HysysApplication.
                case 39:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    myApp = shellApp as HysysApplication;
                    if (myApp != null)
                        myApp.CachedHandle = args.ToInt64();
                    break;
                // The splash status is updated inline or posted, depending on the thread. The
                // status bar update then uses Invoke at Input priority, so the caller waits until
                // it has been applied.
                case 40:
                    mystr = Marshal.PtrToStringAnsi(args);
                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                    {
                        ApplicationHelper.SplashScreenStatus(mystr);
                    }
                    else
                    {
                        myWPFQTaskDispatcher.BeginInvoke((Action<string>)((msg) => { ApplicationHelper.SplashScreenStatus(msg); }), mystr);
                    }
                    myWPFQTaskDispatcher.Invoke((Action<string>)((msg) =>
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        if (wnd != null)
                            wnd.UpdateSysStatus(msg);
                    }), DispatcherPriority.Input, mystr);
                    break;
                // Closes the splash screen inline on the dispatcher thread, or posts the close at
                // Normal priority from elsewhere.
                case 41:
                    if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                    {
                        ApplicationHelper.CloseSplashScreen();
                    }
                    else
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => { ApplicationHelper.CloseSplashScreen(); }));
                    }
                    break;
                // Format is "option/section/kind", where the names are encoded with char 31. A
                // kind of "Tray" pushes tray-section defaults and any other kind pushes
                // packed-section defaults. Fewer than three fields throws out of this method.
                case 43:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);

                        var splitArgs = mystr.Split(new char[] { '/' });
                        if (splitArgs[2] == "Tray")
                            return OnUpdateTraySection(TraySizeUtilityDecode(splitArgs[0]), splitArgs[1]);
                        else
                            return OnUpdatePackedSection(TraySizeUtilityDecode(splitArgs[0]), splitArgs[1]);
                    }
                // A nonzero pointer value shows the main window and zero hides it. The work runs
                // inline on the dispatcher thread or is posted from elsewhere.
                case 44:
                    {

                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            MainWindowVisibility(args.ToInt32() != 0);
                        }
                        else
                        {
                            myWPFQTaskDispatcher.BeginInvoke((Action<bool>)((visible) => { MainWindowVisibility(visible); }), args.ToInt32() != 0);
                        }
                        break;
                    }
                // Decodes "option/section" and runs the tray-section analysis synchronously. The
                // result of 1 is returned to the engine.
                case 45:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitArgs = mystr.Split(new char[] { '/' });
                        string optionKey = TraySizeUtilityDecode(splitArgs[0]);
                        string sectionKey = TraySizeUtilityDecode(splitArgs[1]);
                        return OnRunTraySectionAnalysis(optionKey, sectionKey);
                    }
                // Passes the pointer's 64-bit value as a document handle, synchronously. Nothing
                // happens without a HysysShellWindow.
                case 46:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    if (wnd != null)
                    {
                        wnd.DocumentNextActivate(args.ToInt64());
                    }
                    break;
                // Decodes "option/section" and runs the downcomer balance synchronously, returning
                // its result.
                case 47:
                    mystr = Marshal.PtrToStringAnsi(args);
                    var tvArgs = mystr.Split(new char[] { '/' });
                    string opKey = TraySizeUtilityDecode(tvArgs[0]);
                    string seKey = TraySizeUtilityDecode(tvArgs[1]);

                    return OnRunDownComerBalance(opKey, seKey);
                // The plot launch is posted. The two '/' fields are passed as received, without
                // char-31 decoding. The string argument of the lambda is ignored in favour of the
                // captured split.
                case 48:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitArgs = mystr.Split(new char[] { '/' });
                        myWPFQTaskDispatcher.BeginInvoke((Action<string>)((str) =>
                        {
                            OnRunLaunchHydaulicsPlot(splitArgs[0], splitArgs[1]);
                        }), mystr);
                        break;
                    }
                // A nonzero pointer value enables the main window and its floating and document
                // windows; zero disables them. The same thread rule as case 44 applies.
                case 49:
                    {
                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            MainWindowEnabled(args.ToInt32() != 0);
                        }
                        else
                        {
                            myWPFQTaskDispatcher.BeginInvoke((Action<bool>)((enabled) => { MainWindowEnabled(enabled); }), args.ToInt32() != 0);
                        }
                        break;
                    }
                // Hides the document whose handle is the pointer's 64-bit value, synchronously,
                // and only for a HysysApplication.
                case 50:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    myApp = shellApp as HysysApplication;
                    if (myApp != null)
                        myApp.HideDocument(args.ToInt64());
                    break;
                // Fields are passed as received, without decoding. OnCloseHydaulicsPlots posts its
                // own work, so this case returns at once.
                case 51:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitArgs = mystr.Split(new char[] { '/' });
                        OnCloseHydaulicsPlots(splitArgs[0], splitArgs[1]);
                        break;
                    }
                // Posted at Input priority. The window is resolved when the action runs, and the
                // EDR form XML is passed as the argument.
                case 52:
                    mystr = Marshal.PtrToStringAnsi(args);
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, new Action<string>((xml) =>
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        wnd = shellApp.ActiveWindow as HysysShellWindow;
                        if (wnd != null)
                        {
                            wnd.ViewEDRForm(xml);
                        }
                    }), mystr);
                    break;
                // Format is "key,handle". The handle must parse as a 64-bit integer, but only the
                // key is passed on. From a foreign thread the close is posted at Send priority,
                // the highest, so it runs ahead of other queued work.
                case 53:
                    // Close EDR forms by key
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        Int64 EDRhandle;
                        var token = mystr.Split(new char[] { ',' });

                        if (token != null && !string.IsNullOrEmpty(token[0]) && Int64.TryParse(token[1], out EDRhandle))
                        {
                            string key = token[0];
                            if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                            {
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                wnd = shellApp.ActiveWindow as HysysShellWindow;
                                if (wnd != null)
                                {
                                    wnd.CloseEDRForms(key);
                                }
                            }
                            else
                            {
                                myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Send, (Action<string>)((k) =>
                                {
                                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                                    if (wnd != null)
                                    {
                                        wnd.CloseEDRForms(k);
                                    }
                                }), key);
                            }
                        }
                    }
                    break;
                // Publishes the EDR rename synchronously on the calling thread. Four elements
                // under EDRRename give the new and old names and paths; a missing element throws,
                // and the exception is swallowed so nothing is published.
                case 54:
                    try
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(mystr);
                        Container.Resolve<IEventAggregator>().GetEvent<Belnelia.ExchangerDesign.Infrastructure.Events.RenameEvent>().Publish(new Belnelia.ExchangerDesign.Infrastructure.Events.RenameEventArgs()
                        {
                            NewName = doc.SelectSingleNode("/EDRRename/newName").InnerText,
                            NewKey = doc.SelectSingleNode("/EDRRename/newPath").InnerText,
                            OldName = doc.SelectSingleNode("/EDRRename/oldName").InnerText,
                            OldKey = doc.SelectSingleNode("/EDRRename/oldPath").InnerText
                        });
                    }
                    catch (Exception)
                    {
                    }
                    break;
                // The pointer's 32-bit value becomes the help topic, and ShowHelpEvent is
                // published on the dispatcher.
                case 55:
                    {
                        int iArg = args.ToInt32();
                        myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                        {
                            if (myEventAggregator != null)
                            {
                                myEventAggregator.GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs { Topic = iArg });
                            }
                        }));
                    }
                    break;
                // Needs at least three comma fields, with the third parsing as a handle. The first
                // field and the viewable for that handle are passed to the conversion,
                // synchronously.
                case 56:
                    {
                        // HYSYSEDR mode, ready to convert a case to use EDR streams
                        mystr = Marshal.PtrToStringAnsi(args);
                        Int64 EDRConverthandle;
                        var token = mystr.Split(new char[] { ',' });
                        if (token.Length >= 3 && Int64.TryParse(token[2], out EDRConverthandle))
                        {
                            ActivationDashboard.EDR.EDRIntegrationUtility.DoEDRConvert(Container.Resolve<IHysysViewableCreator>().GetViewableFromHandle(EDRConverthandle), token[0]);
                        }
                    }
                    break;
                // Runs the partial cost synchronously with the string as the selected unit
                // operations. It always returns 1.
                case 57:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        return OnRunPartialFlowsheetCost(mystr);
                    }
                // Posted notification. It is skipped when no document is active or a case is
                // closing.
                case 58:
                    {
                        myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                        {
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                            if (wnd != null && wnd.HasActiveDocument(null) && !wnd.ClosingCase)
                            {
                                wnd.InformEAUtilityChanged();
                            }
                        }));
                    }
                    break;
                // Resets the dashboard synchronously and assumes an active HysysShellWindow.
                case 60:
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    wnd.ResetDashboard();
                    break;
                // Shows a native open or save dialog described by an XML element. Each attribute
                // is optional: a missing one throws inside its own try and leaves that dialog
                // property at its default. Returns 1 after the chosen path has been sent to the
                // session, and 0 on cancel, on any other element name, or on an outer error.
                case 61:
                    mystr = Marshal.PtrToStringAnsi(args);
                    try
                    {
                        var doc = new XmlDocument();
                        doc.LoadXml(mystr);
                        var node = doc.FirstChild;
                        if (node.Name == "Open")
                        {
                            var dialog = new OpenFileDialog();
                            dialog.CheckFileExists = true;
                            dialog.CheckPathExists = true;
                            try
                            {
                                var val = node.Attributes["filename"].Value;
                                // Only the Open dialog HTML-decodes the file name. Example:
                                // "a&amp;b.hsc" becomes "a&b.hsc".
                                val = WebUtility.HtmlDecode(val);
                                dialog.FileName = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["title"].Value;
                                dialog.Title = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["initial"].Value;
                                dialog.InitialDirectory = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["filter"].Value;
                                // Trailing pipes are removed, because a filter ending in '|' would
                                // leave a description without a pattern. Example: "Cases
                                // (*.hsc)|*.hsc|" becomes "Cases (*.hsc)|*.hsc".
                                if (val != null && val.EndsWith("|"))
                                {
                                    val = val.TrimEnd(new char[] { '|' });
                                }
                                dialog.Filter = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["ext"].Value;
                                dialog.DefaultExt = val;
                            }
                            catch (Exception) { }

                            if (dialog.ShowDialog().GetValueOrDefault(false))
                            {
                                var ss = Container.Resolve<IHysysAppSession>();
                                ss.SetFileDialogReturn(dialog.FileName);
                                return 1;
                            }
                        }
                        else if (node.Name == "Save")
                        {
                            // Overwrite prompting stays on when the attribute is missing, turns
                            // off for any value other than "1", and stays on for "1".
                            var enabled = true;
                            try
                            {
                                enabled = (System.String.Equals(node.Attributes["promptForOverwrite"].Value, "1"));
                            }
                            catch (Exception) { }

                            var dialog = new SaveFileDialog();
                            dialog.CheckPathExists = true;
                            dialog.OverwritePrompt = enabled;
                            try
                            {
                                var val = node.Attributes["filename"].Value;
                                dialog.FileName = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["title"].Value;
                                dialog.Title = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["initial"].Value;
                                dialog.InitialDirectory = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["filter"].Value;
                                if (val != null && val.EndsWith("|"))
                                {
                                    val = val.TrimEnd(new char[] { '|' });
                                }
                                dialog.Filter = val;
                            }
                            catch (Exception) { }
                            try
                            {
                                var val = node.Attributes["ext"].Value;
                                dialog.DefaultExt = val;
                            }
                            catch (Exception) { }

                            if (dialog.ShowDialog().GetValueOrDefault(false))
                            {
                                var ss = Container.Resolve<IHysysAppSession>();
                                ss.SetFileDialogReturn(dialog.FileName);
                                return 1;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Return if we encounter an exception
                        BelneLia.RensaVex.Infrastructure.ExceptionHelper.Log(ex, Container, BelneLia.RensaVex.Infrastructure.SystemEnvironment.ApplicationName, "WPFQueue ShowFileDialog", false);
                    }
                    break;
                // Case 62 refreshes the column-analysis ribbon. The first '/' field picks the kind
                // of refresh; names are encoded with char 31 and decoded here. The kinds that carry
                // two names need three fields. "sectionForgotten" runs synchronously, and every
                // other kind is posted.
                case 62:
                    try
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var callArgs = mystr.Split(new char[] { '/' });

                        HostColumnRibbonInvoker invoker = (HostColumnRibbonInvoker)Container.Resolve<IHostColumnRibbonInvoker>();
                        enCAOptions refreshType = enCAOptions.Solved;
                        string optName = null;
                        string sectName = null;

                        if (callArgs.Length > 2 && callArgs[0] == "refreshName")
                        {
                            optName = callArgs[1];
                            optName = TraySizeUtilityDecode(optName);
                            sectName = callArgs[2];
                            sectName = TraySizeUtilityDecode(sectName);
                        }
                        else if (callArgs.Length > 1 && callArgs[0] == "PlotReordering")
                        {
                            optName = callArgs[1];
                            optName = TraySizeUtilityDecode(optName);

                            refreshType = enCAOptions.PlotReordering;
                        }
                        else if (callArgs.Length > 2 && callArgs[0] == "sectionRenamed")
                        {
                            refreshType = enCAOptions.SectionRenamed;
                            optName = callArgs[1];
                            optName = TraySizeUtilityDecode(optName);
                            sectName = callArgs[2];
                            sectName = TraySizeUtilityDecode(sectName);
                        }
                        else if (callArgs.Length > 2 && callArgs[0] == "sectionDeleted")
                        {
                            refreshType = enCAOptions.SectionDeleted;
                            optName = callArgs[1];
                            optName = TraySizeUtilityDecode(optName);
                            sectName = callArgs[2];
                            sectName = TraySizeUtilityDecode(sectName);
                        }
                        else if (callArgs.Length > 2 && callArgs[0] == "sectionForgotten")
                        {
                            refreshType = enCAOptions.SectionForgottenActive;
                            optName = callArgs[1];
                            optName = TraySizeUtilityDecode(optName);
                            sectName = callArgs[2];
                            sectName = TraySizeUtilityDecode(sectName);
                        }

                        if (refreshType == enCAOptions.SectionForgottenActive)
                        {
                            invoker.RefreshCACoponentWith(refreshType, optName, sectName);
                        }
                        else
                        {
                            myWPFQTaskDispatcher.BeginInvoke((Action)(() =>
                            {
                                invoker.RefreshCACoponentWith(refreshType, optName, sectName);
                            }));

                        }
                    }
                    catch (Exception ex)
                    {
                        string msg = ex.Message;
                    }
                    break;
                // Format is "current|new|handle". It returns 0 for a non-HysysApplication, a wrong
                // field count or a bad handle. Otherwise it saves synchronously and returns 1 only
                // if the save succeeded. Case 75 is the posted variant that returns 0 at once.
                case 63:
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        myApp = shellApp as HysysApplication;
                        if (myApp == null)
                            return 0;
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitStSr = mystr.Split(new char[] { '|' });
                        if (splitStSr.Length != 3)
                            return 0;
                        Int64 ifileH;
                        if (!Int64.TryParse(splitStSr[2], out ifileH))
                            return 0;
                        string curFileName = splitStSr[0];
                        string newFileName = splitStSr[1];
                        if (!myApp.DoAutomationFileSave(curFileName, newFileName, ifileH))
                        {
                            return 0;
                        }
                        return 1;
                    }
                // Passes "option/section" without decoding to the posted export dialog.
                case 64:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitArgs = mystr.Split(new char[] { '/' });
                        OnExportToTemplate(splitArgs[0], splitArgs[1]);
                        break;
                    }
                // Same as case 64, for the import dialog.
                case 65:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitArgs = mystr.Split(new char[] { '/' });
                        OnImportFromTemplate(splitArgs[0], splitArgs[1]);
                        break;
                    }
                // Shows an error message box described by an ErrorDialog element. Buttons, icon
                // and default button are parsed by enum name, for example "YesNo" or "Warning".
                // Any attribute that is missing or unparsable keeps its default. The result is
                // returned as the MessageBoxResult integer, for example OK is 1, Yes is 6 and No
                // is 7. Any other element name, or a parse failure, returns 0.
                case 66:
                    mystr = Marshal.PtrToStringAnsi(args);
                    try
                    {
                        var doc = new XmlDocument();
                        doc.LoadXml(mystr);
                        var node = doc.FirstChild;
                        if (node.Name == "ErrorDialog")
                        {
                            string error = string.Empty;
                            try
                            {
                                error = node.Attributes["ErrorText"].Value;
                            }
                            catch (Exception)
                            {
                            }
                            string caption = string.Empty;
                            try
                            {
                                caption = node.Attributes["Caption"].Value;
                            }
                            catch (Exception)
                            {
                            }
                            MessageBoxButton buttons = MessageBoxButton.OK;
                            try
                            {
                                var val = node.Attributes["MessageBoxButtons"].Value;
                                buttons = (MessageBoxButton)Enum.Parse(typeof(MessageBoxButton), val);
                            }
                            catch (Exception)
                            {
                            }
                            bool displayHelp = false;
                            try
                            {
                                displayHelp = (node.Attributes["DisplayHelpButton"].Value == "1") ? true : false;
                            }
                            catch (Exception)
                            {
                            }
                            MessageBoxImage icon = MessageBoxImage.None;
                            try
                            {
                                var val = node.Attributes["MessageBoxIcon"].Value;
                                icon = (MessageBoxImage)Enum.Parse(typeof(MessageBoxImage), val);
                            }
                            catch (Exception)
                            {
                            }
                            MessageBoxResult deftBtn = MessageBoxResult.None;
                            try
                            {
                                var val = node.Attributes["DefaultButton"].Value;
                                deftBtn = (MessageBoxResult)Enum.Parse(typeof(MessageBoxResult), val);
                            }
                            catch (Exception)
                            {
                            }

                            // The flag is set before the modal box opens, so view requests
                            // arriving meanwhile through case 6 can be dropped by mode. The
                            // focused widget is told first that its edit was interrupted.
                            OdfWidget.errorBoxIsOpen = true;
                            if (OdfWidget.lastFocusedWidget != null)
                            {
                                OdfWidget.lastFocusedWidget.HandleErrorBoxInterrupt();
                                OdfWidget.lastFocusedWidget = null;
                            }

                            MessageBoxResult ret = MessageBox.Show(error, caption, buttons, icon, deftBtn, MessageBoxOptions.None);

                            //Switching between Hysys dynamics and steady-state with the live and model link, but we need to disable the model link first
                            if ((ret == MessageBoxResult.Yes) && (Container != null))
                            {
                                IEventAggregator eventAggregator = Container.Resolve<IEventAggregator>();
                                eventAggregator.GetEvent<AOLHysysDynamicModeChangedEvent>().Publish(new AOLHysysDynamicModeChangedEventArgs());
                            }

                            OdfWidget.errorBoxIsOpen = false;
                            return (int)ret;
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return 0;
                // A value of 1 starts caching default workspaces during layout saves. Any other
                // value stops caching, clears the cache on the dispatcher and raises
                // CanExecuteChanged. Returns 0 either way.
                case 67: 
                    if (args.ToInt32() == 1)
                    {
                        _saveDefaultWS = true;
                    }
                    else
                    {
                        _saveDefaultWS = false;
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
                        {
                            _lastDefaultWS.Clear();
                            shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                            wnd = shellApp.ActiveWindow as HysysShellWindow;
                            // to trigger rebuild and defaults spread...
                            ((wnd.ViewConvergenceCommand as DelegateCommand<Object>)).RaiseCanExecuteChanged();
                        }));
                    }
                    return 0;
                // Posted at Input priority. The application is captured now, and the help dialog
                // receives the string.
                case 68:
                    mystr = Marshal.PtrToStringAnsi(args);
                    shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                    wnd = shellApp.ActiveWindow as HysysShellWindow;
                    myApp = shellApp as HysysApplication;
                    myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => { myApp.ViewACMHelpDlg(mystr); }));
                    break;
                // Adds the model named by the string synchronously and returns 0.
                case 69:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        HysysCompoundFile.AddACMModel(mystr);
                        return 0;
                    }
                // Publishes the ABE integration event synchronously and returns 1.
                case 70:
                    {
                        return OnRunABEIntegration();
                    }
                // Comma-separated "key,action,…". The first field becomes ObjectKey and the second
                // becomes Action when present. The event is published inline on the dispatcher
                // thread and posted from elsewhere. Returns 0.
                case 71: //Engine service core widget update
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitAr = mystr.Split(new char[] { ',' });
                        var engineArgs = new Belnelia.ExchangerDesign.Infrastructure.Events.EngineUpdateEventArgs();
                        if (splitAr.Length >= 1)
                        {
                            engineArgs.ObjectKey = splitAr[0];
                        }
                        if (splitAr.Length >= 2)
                        {
                            engineArgs.Action = splitAr[1];
                        }
                        if (splitAr.Length >= 3)
                        {
                            string[] rest = new string[splitAr.Length - 2];//skip the first two args, which are key and action
                            Array.Copy(splitAr, 2, rest, 0, splitAr.Length - 2);
                        }
                        Action A = () =>
                        {
                            Container.Resolve<IEventAggregator>().GetEvent<Belnelia.ExchangerDesign.Infrastructure.Events.EngineUpdateEvent>().Publish(engineArgs);
                        };
                        if (!myWPFQTaskDispatcher.CheckAccess())
                        {
                            myWPFQTaskDispatcher.BeginInvoke(A);
                        }
                        else
                        {
                            A.Invoke();
                        }
                        return 0;
                    }
                // Space-separated unit change. Spaces inside names arrive as char 31 and are
                // turned back into spaces. At least eight tokens are required, or nothing is
                // published. Tokens 4 to 7 hold the old name, operation, factor and offset, and
                // tokens 8 to 11 hold the new ones.
                case 72: //Custom Unit Editor
                    {
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitAr = mystr.Split(new char[] { ' ' });
                        //expected output in string format "Units {ADD|EDIT|DELETE} {[unittypedata]}+,{oldData}+{newData}+\0"
                        if (splitAr[0] == "Units" && splitAr.Length >= 8)
                        {
                            var unitArgs = new AOLHysysCustomUnitsChangedEventArgs();
                            // The action word is matched without regard to case. An unrecognised
                            // word leaves EventType at its default value.
                            if (string.Equals(splitAr[1], "Edit", StringComparison.OrdinalIgnoreCase))
                            {
                                unitArgs.EventType = HysysUnitEvents.Edited;
                            }
                            else if (string.Equals(splitAr[1], "Add", StringComparison.OrdinalIgnoreCase))
                            {
                                unitArgs.EventType = HysysUnitEvents.Added;
                            }
                            else if (string.Equals(splitAr[1], "Delete", StringComparison.OrdinalIgnoreCase))
                            {
                                unitArgs.EventType = HysysUnitEvents.Deleted;
                            }
                            int utype = 0;
                            int.TryParse(splitAr[2], out utype);
                            unitArgs.UnitType = utype;
                            string displayName = splitAr[3];
                            unitArgs.UnitTypeDisplayName = displayName.Replace('\u001f', ' ');

                            // Added units have no previous state. Numbers that fail to parse leave
                            // the default 0 in the state. The doubles are parsed with the current
                            // culture.
                            if (unitArgs.EventType != HysysUnitEvents.Added)
                            {
                                var state = new HysysUnitState();
                                var name = splitAr[4];
                                state.UnitName = name.Replace('\u001f', ' ');

                                int op = 0;
                                if (int.TryParse(splitAr[5], out op))
                                {
                                    state.Operation = op;
                                }

                                double factor = 0;
                                if (double.TryParse(splitAr[6], out factor))
                                {
                                    state.Factor = factor;
                                }

                                double offset = 0;
                                if (double.TryParse(splitAr[7], out offset))
                                {
                                    state.Offset = offset;
                                }
                                unitArgs.oldState = state;
                            }
                            //no new state is saved if user deletes a unit
                            if (unitArgs.EventType != HysysUnitEvents.Deleted)
                            {
                                // A new state is built only when all twelve tokens exist.
                                // Otherwise newState stays unset, even for an edit.
                                if (splitAr.Length >= 12)
                                {
                                    var state = new HysysUnitState();
                                    var name = splitAr[8];
                                    state.UnitName = name.Replace('\u001f', ' ');

                                    int op = 0;
                                    if (int.TryParse(splitAr[9], out op))
                                    {
                                        state.Operation = op;
                                    }

                                    double factor = 0;
                                    if (double.TryParse(splitAr[10], out factor))
                                    {
                                        state.Factor = factor;
                                    }

                                    double offset = 0;
                                    if (double.TryParse(splitAr[11], out offset))
                                    {
                                        state.Offset = offset;
                                    }
                                    unitArgs.newState = state;
                                }
                            }
                            Container.Resolve<IEventAggregator>().GetEvent<AOLHysysCustomUnitsChangedEvent>().Publish(unitArgs);
                        }
                        return 0;
                    }
                // Posts the forced shutdown at Normal priority and returns 0 at once, without
                // waiting.
                case 73:
                    {
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                            {
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                wnd = shellApp.ActiveWindow as HysysShellWindow;
                                wnd.ForceShutdown();
                            }));
                        return 0;
                    }
                // The handle is read now from the pointer's 64-bit value; the palette opens for it
                // in the posted action.
                case 74:
                    {
                        Int64 handle = args.ToInt64();
                        myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                            {
                                shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                                wnd = shellApp.ActiveWindow as HysysShellWindow;
                                wnd.OpenPaletteForHandle(handle);
                            }));
                        return 0;
                    }
                // Same parsing as case 63. The save runs inline on the dispatcher thread or is
                // posted from elsewhere, and its outcome is not reported: the result is always 0.
                case 75:
                    {
                        shellApp = Container.Resolve<IShellApplication>() as IShellApplication;
                        myApp = shellApp as HysysApplication;
                        if (myApp == null)
                        {
                            return 0;
                        }
                        mystr = Marshal.PtrToStringAnsi(args);
                        var splitStr = mystr.Split(new char[] { '|' });
                        if (splitStr.Length != 3)
                        {
                            return 0;
                        }
                        Int64 ifilehandle;
                        if (!Int64.TryParse(splitStr[2], out ifilehandle))
                        {
                            return 0;
                        }
                        string currFileName = splitStr[0];
                        string newFileName = splitStr[1];
                        Action A = () =>
                        {
                            myApp.DoAutomationFileSave(currFileName, newFileName, ifilehandle);
                        };
                        if (Dispatcher.CurrentDispatcher == myWPFQTaskDispatcher)
                        {
                            A.Invoke();
                        }
                        else
                        {
                            myWPFQTaskDispatcher.BeginInvoke(A, DispatcherPriority.Input);
                        }
                        return 0;
                    }
                // Posts a refresh of the browser extension metadata. It is skipped if the
                // container returns null for the catalog.
                case 76:
                    myWPFQTaskDispatcher.BeginInvoke(
                            DispatcherPriority.Normal,
                            (Action)(() =>
                            {
                                global::RensaVex.Modules.HysysBrowser.IHysysBrowserMetadataCatalog browserCatalog
                                    = Container.Resolve<global::RensaVex.Modules.HysysBrowser.IHysysBrowserMetadataCatalog>();
                                if (browserCatalog != null)
                                {
                                    browserCatalog.RefreshExtensionMetadata();
                                }
                            }));
                    break;
                // Decodes "option/section" and returns 1 when the column internals for that
                // section are complete, otherwise 0.
                case 77:
                    {
                        mystr = Marshal.PtrToStringAnsi(args);

                        var splitArgs2 = mystr.Split(new char[] { '/' });
                        string optionKeyUS = TraySizeUtilityDecode(splitArgs2[0]);
                        string sectionKeyUS = TraySizeUtilityDecode(splitArgs2[1]);

                        return OnCheckColumnInternalComplete(optionKeyUS, sectionKeyUS);
                    }
                default:
                    break;
            }

            // Reached by every case that breaks instead of returning, so such cases report 0.
            return 0;
        }

        /// <summary>
        /// Turns char 31 back into '/'. This lets names that contain '/' travel inside messages
        /// whose fields are split on '/'. Example: a name sent as "A", char 31, "B" decodes to
        /// "A/B". A null input throws.
        /// </summary>
        public static string TraySizeUtilityDecode(string input)
        {
            return input.Replace((char)31, '/');
        }

        /// <summary>
        /// Closes screens left behind after a layout restore: those with no content, and those
        /// whose ContentPane is not Visible. Their panes are set to be removed on close rather than
        /// hidden. The selection is copied into a list first, so closing screens does not change
        /// the sequence being walked.
        /// </summary>
        public static void CloseInvisibleAndEmptyScreens(IShellMainWindow mainWindow)
        {
            if (mainWindow == null)
            {
                throw new ArgumentNullException("mainWindow");
            }

            // Close the panels that are not visible but in a floating window and without content after the restore
            foreach (ScreenContentControl pane in mainWindow.SelectScreens(x =>
            {
                ContentPane parentPane = x.Parent as ContentPane;
                if (x.Content == null)
                {
                    if (parentPane != null)
                    {
                        //Close the empty view pane at first since app will crush when drag an overlapped plot window.
                        parentPane.CloseAction = Infragistics.Windows.DockManager.PaneCloseAction.RemovePane;
                    }
                    return true;
                }

                if (parentPane != null)
                {
                    if (parentPane.Visibility != Visibility.Visible)
                    {
                        parentPane.CloseAction = Infragistics.Windows.DockManager.PaneCloseAction.RemovePane;
                        return true;
                    }
                }

                return false;
            }).ToList())
            {
                mainWindow.CloseScreen(pane);
            }
        }

        /// <summary>
        /// Showing sets the window Visible, sets _visible and notifies the application. Hiding
        /// first closes all floating and document screens, then hides the window. _visible gates
        /// form refreshes in DispatchTask and the layout loads in cases 19 and 28. Without a
        /// HysysShellWindow nothing changes.
        /// </summary>
        public static void MainWindowVisibility(bool visible)
        {

            HysysApplication shellApp = Container.Resolve<IShellApplication>() as HysysApplication;

            HysysShellWindow wnd = shellApp.ActiveWindow as HysysShellWindow;
            if (wnd != null)
            {
                if (visible)
                {
                    wnd.Visibility = Visibility.Visible;
                    _visible = true;
                    shellApp.OnVisiblityChanged(true);
                }
                else
                {
                    // Close all floating and document screens
                    wnd.CloseScreens(x =>
                    {
                        return XamDockManager.GetPaneLocation(x) == PaneLocation.Floating || XamDockManager.GetPaneLocation(x) == PaneLocation.Document;
                    });

                    wnd.Visibility = Visibility.Hidden;
                    _visible = false;
                    shellApp.OnVisiblityChanged(false);
                }
            }
        }

        /// <summary>
        /// Floating and document screens live in their own host windows, so each host found with
        /// Window.GetWindow is toggled along with the main window.
        /// </summary>
        public static void MainWindowEnabled(bool enabled)
        {
            HysysShellWindow wnd = Container.Resolve<IShellApplication>().ActiveWindow as HysysShellWindow;
            if (wnd != null)
            {
                wnd.IsEnabled = enabled;
                foreach (var screen in wnd.SelectScreens(x =>
                    XamDockManager.GetPaneLocation(x) == PaneLocation.Floating || XamDockManager.GetPaneLocation(x) == PaneLocation.Document))
                {
                    Window floatWnd = Window.GetWindow(screen);
                    if (floatWnd != null)
                    {
                        floatWnd.IsEnabled = enabled;
                    }
                }
            }
        }

        /// <summary>
        /// Enables the aggregator-based publishes. Until this is called, UpdateAllWPFForms and
        /// several cases publish nothing.
        /// </summary>
        public static void SetEventAggregator(IEventAggregator eventAggregator)
        {
            myEventAggregator = eventAggregator;
        }

        /// <summary>
        /// Stores the forms-update delegate for later use.
        /// </summary>
        public static void SetUpdateWPFFormsTaskAction(HysUpdateWPFFormsTaskActionDelegate UpdateWPFFormsTaskAction)
        {
            myUpdateWPFFormsTaskAction = UpdateWPFFormsTaskAction;
        }

        /// <summary>
        /// Nesting counter: each SuspendUpdate(true) must be matched by a SuspendUpdate(false).
        /// Timer ticks skip refreshing while it is above 0.
        /// </summary>
        public static int _suspendUpdate = 0;
        public static void SuspendUpdate(bool suspend)
        {
            if (suspend)
                _suspendUpdate++;
            else
                _suspendUpdate--;
        }

        /// <summary>
        /// One timer handles all form refreshes and is started on demand by IfaceUpdateAllWPFForms.
        /// </summary>
        static DispatcherTimer updateTimer;
        /// <summary>
        /// Held in TimeSpan ticks of 100 nanoseconds. It moves between one fifth of the level's
        /// maximum and the maximum itself.
        /// </summary>
        static long updateInterval = 0;
        /// <summary>
        /// Set by IfaceUpdateAllWPFForms when a refresh is requested while the timer is already
        /// running, and consumed by the next tick.
        /// </summary>
        static bool continueUpdateTimer;
        /// <summary>
        /// Maximum refresh interval for each responsiveness level, indexed by level minus 1 and
        /// read as TimeSpan ticks. Level 1 allows 40000000 ticks, which is 4 seconds, and level 9
        /// allows 1000000 ticks, which is 0.1 seconds.
        /// </summary>
        static long[] maxRefreshTimes = { 40000000, 30000000, 22500000, 15000000, 10000000, 8000000, 5000000, 3000000, 1000000};
        /// <summary>
        /// While suspended or editing, the tick returns early and leaves the timer running with its
        /// interval unchanged. Otherwise it publishes one refresh and adapts the interval by one
        /// step of a fifth of the maximum. Example at level 5, with a step of 2000000 and a maximum
        /// of 10000000: busy ticks grow 2000000 to 4000000 and so on up to 10000000. A quiet tick
        /// stops the timer and shrinks the interval by one step, never below 2000000.
        /// </summary>
        public static void updateTimer_Tick(object sender, EventArgs e)
        {
            if (_suspendUpdate > 0 || RensaVexUnmanagedWrapper.CHysysAppSession.EdittingValue())
                return;
            long period_n = maxRefreshTimes[Responsive - 1] / 5;
            UpdateAllWPFForms();
            if (!continueUpdateTimer)
            {
                // With no request since the last tick, the timer stops. The next
                // IfaceUpdateAllWPFForms starts it again with the shorter interval.
                updateTimer.Stop();
                if (updateInterval > period_n)
                    updateInterval -= period_n;
                if (updateInterval < period_n)
                    updateInterval = period_n;
            }
            else
            {
                if (_integratorRunning)
                {
                    // We need to clean the deferred elements that would use more memory
                    try
                    {
                        // The cleanup method is private and static, so it is reached through
                        // reflection. A missing method, or any error, is ignored. This runs only
                        // while the integrator is running and refreshes keep arriving.
                        MethodInfo mi = typeof(System.Windows.WeakEventManager).GetMethod("Cleanup", 
                            BindingFlags.Static | BindingFlags.NonPublic);
                        if (mi != null)
                        {
                            mi.Invoke(null, null);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Reset so that the next tick sees only requests made after this one.
                continueUpdateTimer = false;
                if (updateInterval < maxRefreshTimes[Responsive - 1])
                    updateInterval += period_n;
                if (updateInterval > maxRefreshTimes[Responsive - 1])
                    updateInterval = maxRefreshTimes[Responsive - 1];
            }
            // Setting Interval on a stopped timer does not restart it; the value takes effect on
            // the next Start.
            updateTimer.Interval = new TimeSpan(updateInterval);
        }

        /// <summary>
        /// Tracks the main window's visibility as set by MainWindowVisibility. Starts true.
        /// </summary>
        static bool _visible = true;
        public static int _response = 100; //amount of time allowed when communicating with HYSYS
        /// <summary>
        /// Counter for the "Suspend" and "Resume" strings of task code 4. It is never allowed below
        /// 0.
        /// </summary>
        static int _suspend = 0;
        /// <summary>
        /// Every form refresh is one UpdateDisplayEvent. Nothing is published before
        /// SetEventAggregator.
        /// </summary>
        public static void UpdateAllWPFForms()
        {
            if (myEventAggregator != null)
            {
                myEventAggregator.GetEvent<UpdateDisplayEvent>().Publish(new UpdateDisplayEventArgs());
            }
        }
        /// <summary>
        /// Coalesces refresh requests. A stopped timer is started, so the refresh comes one
        /// interval later. If the timer is already running, the request only marks that refreshes
        /// are still arriving, which keeps the timer going and lengthens its interval.
        /// </summary>
        public static void IfaceUpdateAllWPFForms()
        {
            if (!updateTimer.IsEnabled)
            {
                continueUpdateTimer = false;
                updateTimer.Start();
            }
            else
            {
                continueUpdateTimer = true;
            }
        }

        /// <summary>
        /// Posts a costing status refresh to the active window's dispatcher. If
        /// OnRunPartialFlowsheetCost has its flag set at the time of the call, it also posts a
        /// refresh of the partial cost grid. This assumes the active window is a HysysShellWindow.
        /// </summary>
        public static void IcarusCallBackFunc()
        {
            IShellApplication shellApp = Container.Resolve<IShellApplication>();
            HysysShellWindow wnd = shellApp.ActiveWindow as HysysShellWindow;

            wnd.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => { wnd.UpdateCostingStatusNew(); }));

            if (_isRunPartialFlowsheetCost)
            {
                wnd.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() => { Container.Resolve<IEconomicAnalysisAgent>().UpdatePartialCostSummaryGrid(); }));
            }
        }

        /// <summary>
        /// Category values that are not defined in the Category enum are dropped silently; defined
        /// ones are logged at Low priority.
        /// </summary>
        public static void LogEngineInformationFunc(int category, string message)
        {
            if (!Enum.IsDefined(typeof(Category), category))
            {
                return;
            }
            SystemEnvironment.Logger.Log(message, (Category)category, Priority.Low);
        }

        /// <summary>
        /// Subscribes to the analysis events once, then pushes the model's tray defaults to the
        /// native manager as XML when there are any. The reentrance flag is reset even when that
        /// push fails. Errors are swallowed, and the result is always 1.
        /// </summary>
        static int OnUpdateTraySection(string optionKey, string section)
        {
            SubscribeToCAEvents();

            CASectionDefaultValue defVals = Container.Resolve<IColumnAnalyzerModel>().GetDefault(optionKey, section, false);

            CColumnAnalysisMgr a = new CColumnAnalysisMgr();
            if (defVals != null)
            {
                try
                {
                    string defValueXML = SimulatorCADataProvider.CreateCADefaultValuesXML(defVals);
                    a.CASetSectionDefaultData(optionKey, section, defValueXML);

                }
                catch (Exception)
                {
                }
            }

            try
            {
                a.CAResetReentranceFlag(optionKey, section);
            }
            catch (Exception)
            {
            }

            return 1;
        }

        /// <summary>
        /// Packed-section counterpart of OnUpdateTraySection: it fetches packing defaults and sends
        /// them with the packed-section call, then resets the reentrance flag.
        /// </summary>
        static int OnUpdatePackedSection(string optionKey, string section)
        {
            SubscribeToCAEvents();

            CAPackingDefault defVals = Container.Resolve<IColumnAnalyzerModel>().GetPackingDefaut(optionKey, section);

            CColumnAnalysisMgr a = new CColumnAnalysisMgr();
            if (defVals != null)
            {
                try
                {
                    string defValueXML = SimulatorCADataProvider.CreateCADefaultValuesXML(defVals);
                    a.CASetPackedSectionDefaultData(optionKey, section, defValueXML);

                }
                catch (Exception)
                {
                }
            }

            try
            {
                a.CAResetReentranceFlag(optionKey, section);
            }
            catch (Exception)
            {
            }

            return 1;
        }

        /// <summary>
        /// Subscribes first, so the results and messages raised by the run are written back to the
        /// native manager through OnAnalysisResults and OnResultMessages.
        /// </summary>
        static int OnRunTraySectionAnalysis(string optionKey, string sectionKey)
        {
            SubscribeToCAEvents();

            IColumnAnalyzerModel model = Container.Resolve<IColumnAnalyzerModel>();
            model.Run(optionKey, sectionKey, false);

            return 1;
        }

        /// <summary>
        /// Serialises tray or packed results. Any other result type sends an empty XML string.
        /// Serialisation or native errors are swallowed.
        /// </summary>
        static void OnAnalysisResults(CAResultUpdateEventArgs resultsArgs)
        {
            if (resultsArgs.CAResultData != null)
            {
                try
                {
                    string xml = "";
                    if (resultsArgs.CAResultData is TraySectionResultData)
                        xml = SimulatorCADataProvider.CreateCASectionResultsXML(resultsArgs.CAResultData as TraySectionResultData);
                    else if (resultsArgs.CAResultData is CAPackingSectionResults)
                        xml = SimulatorCADataProvider.CreateCAPackingSectionResultsXML(resultsArgs.CAResultData as CAPackingSectionResults);

                    CColumnAnalysisMgr a = new CColumnAnalysisMgr();
                    a.CASetSectionResultData(resultsArgs.ConfigOptionKey, resultsArgs.SectionKey, xml);

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sends all section messages as XML to the native manager for the option and section named
        /// in the event. Errors are swallowed.
        /// </summary>
        static void OnResultMessages(BelneLia.ColumnAnalysis.UserInterfaces.Message.CAMessageEventArgs caMsgArgs)
        {
            if (caMsgArgs.AllSectionMessages != null)
            {
                try
                {
                    var a = caMsgArgs.AllSectionMessages;
                    string xml = SimulatorCADataProvider.CreateCASectionMsgXML(caMsgArgs.AllSectionMessages);

                    CColumnAnalysisMgr mgr = new CColumnAnalysisMgr();
                    mgr.CASetSectionMessages(caMsgArgs.OptionKey, caMsgArgs.SectionKey, xml);

                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Guards SubscribeToCAEvents so that each handler is attached once, however many analyses
        /// run.
        /// </summary>
        static bool _hasCASubscribed = false;
        /// <summary>
        /// Resolves the aggregator at first use. It is therefore safe to call before every analysis
        /// entry point.
        /// </summary>
        static void SubscribeToCAEvents()
        {
            if (!_hasCASubscribed)
            {
                IEventAggregator eventAggregator = Container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<CAResultUpdateEvent>().Subscribe(OnAnalysisResults);
                eventAggregator.GetEvent<CAMessageEvent>().Subscribe(OnResultMessages);
                _hasCASubscribed = true;
            }
        }

        /// <summary>
        /// Sends balanced-downcomer input to the native manager when the model has any. Errors are
        /// swallowed, and the result is always 1.
        /// </summary>
        static int OnRunDownComerBalance(string optionKey, string sectionKey)
        {
            IColumnAnalyzerModel model = Container.Resolve<IColumnAnalyzerModel>();
            CABalancedDCInputData dcInputData = model.GetBalancedDCInputData(optionKey, sectionKey);
            if (dcInputData != null)
            {
                try
                {
                    string sectDCDataXml = SimulatorCADataProvider.CreateCABalancedDCDataXML(dcInputData);
                    CColumnAnalysisMgr a = new CColumnAnalysisMgr();
                    a.CASetSectionBalancedDCData(optionKey, sectionKey, sectDCDataXml);

                }
                catch (Exception)
                {
                }
            }

            return 1;
        }

        /// <summary>
        /// Runs on the calling thread. Any failure, including a resolved invoker of another type,
        /// is swallowed.
        /// </summary>
        static void OnRunLaunchHydaulicsPlot(string optionKey, string sectionKey)
        {
            try
            {
                HostColumnRibbonInvoker invoker = (HostColumnRibbonInvoker)Container.Resolve<IHostColumnRibbonInvoker>();
                invoker.DoHydraulicPlots(optionKey, sectionKey);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Posts a ribbon refresh with the closed-plots option for the given option and section.
        /// Only the posting sits inside the try; errors in the posted work are not caught here.
        /// </summary>
        static void OnCloseHydaulicsPlots(string optionKey, string sectionKey)
        {
            try
            {
                myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                {
                    HostColumnRibbonInvoker invoker = Container.Resolve<IHostColumnRibbonInvoker>() as HostColumnRibbonInvoker;
                    invoker.RefreshCACoponentWith(enCAOptions.HydraulicCosed, optionKey, sectionKey);

                }));
            }
            catch (Exception)
            {
            }
        }

        //
        // Summary:
        //     This method is going to export the input tray sections data into a file of a special format
        // Parameters:
        //   optKey:
        //     key of the column operation the tray sections belong to
        //   
        //   selectedSect: 
        //     Only export the input tray sections data positioned in the sectionKey
        //-----------------
        static void OnExportToTemplate(string optKey, string selectedSect)
        {
            // Posted at Normal priority. The modal dialog gets the internal version string and a
            // fixed help id when a help manager is available.
            myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                var dialog = new BelneLia.ColumnAnalysis.UserInterfaces.Template.ExportTemplateDialog(Container, optKey, SystemEnvironment.InternalVersionString, selectedSect);
                ICAHelp helpManager = Container.Resolve<ICAHelp>();
                if (helpManager != null)
                {
                    helpManager.SetHelpId(dialog, 772005);
                }
                dialog.ShowDialog();
            }));
        }

        //
        // Summary:
        //     This method is going to import tray sections configuration which is exported into a special format file
        // Parameters:
        //   optKey:
        //     key of the column operation the tray sections belong to
        //   
        //   selectedSect: 
        //     Only import the input tray sections data positioned for the sectionKey
        //-----------------
        static void OnImportFromTemplate(string optKey, string selectedSect)
        {
            // Same pattern as export, with its own help id.
            myWPFQTaskDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                var dialog = new BelneLia.ColumnAnalysis.UserInterfaces.Template.ImportTemplateDialog(Container, optKey, SystemEnvironment.InternalVersionString, selectedSect);
                ICAHelp helpManager = Container.Resolve<ICAHelp>();
                if (helpManager != null)
                {
                    helpManager.SetHelpId(dialog, 772004);
                }
                dialog.ShowDialog();
            }));
        }

        /// <summary>
        /// The flag is raised for the duration of the run, so IcarusCallBackFunc calls that arrive
        /// during it also refresh the partial cost grid. Errors are swallowed, and the result is
        /// always 1.
        /// </summary>
        static int OnRunPartialFlowsheetCost(string selectedUnitOps)
        {
            try
            {
                IEconomicAnalysisAgent acntAgent = Container.Resolve<IEconomicAnalysisAgent>();
                // Mark for event to use partial cost updates
                _isRunPartialFlowsheetCost = true;
                // Run cost analysis
                acntAgent.RunPartialFlowsheetCost(selectedUnitOps);
                // Unmark for event
                _isRunPartialFlowsheetCost = false;
            }
            catch (Exception)
            {
            }
            return 1;
        }

        /// <summary>
        /// Publishes a fixed integration request synchronously. Errors are swallowed, and the
        /// result is always 1.
        /// </summary>
        static int OnRunABEIntegration()
        {
            try
            {
                IEventAggregator eventAggregator = Container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<ABEIntegrationEvent>().Publish(new ABEIntegrationEventArgs() { Host = Sim.Hysys, Trigger = Trig.Optimizer, App = ABEApp.ABE });
            }
            catch (Exception)
            {
            }
            return 1;
        }

        /// <summary>
        /// Read by IcarusCallBackFunc and set only inside OnRunPartialFlowsheetCost.
        /// </summary>
        static bool _isRunPartialFlowsheetCost = false;
        /// <summary>
        /// Guards case 20 so that only one reload is queued at a time.
        /// </summary>
        static bool _openError = false;
        /// <summary>
        /// Layout XML deferred by case 28 until a document opens. Case 19 applies it, and a later
        /// case 28 clears it.
        /// </summary>
        static string _pendingRestore = null;

        /// <summary>
        /// Called for every tracked overlay publish. Under the lock, handles whose operations have
        /// all finished are pruned first, so the dictionary does not grow with dead blocks. The new
        /// operation is then added to the list for its handle.
        /// </summary>
        static void AddOverlayOperation(Int64 handle, DispatcherOperation operation)
        {
            lock (opsLock)
            {
                CleanOverlayOperations();
                if (overlayOperations.ContainsKey(handle))
                {
                    overlayOperations[handle].Add(operation);
                }
                else
                {
                    overlayOperations.Add(handle, new List<DispatcherOperation> { operation });
                }
            }
        }

        /// <summary>
        /// An operation counts as alive while Pending or Executing; a handle with none alive is
        /// removed. The nested lock in ClearOverlayOperations is taken again by the same thread,
        /// which Monitor allows.
        /// </summary>
        static void CleanOverlayOperations()
        {
            lock (opsLock)
            {
                ICollection<Int64> emptyKeys = new List<Int64>();

                foreach (var kvpair in overlayOperations)
                {
                    int aliveNum = kvpair.Value.Where(x=> x.Status== DispatcherOperationStatus.Pending|| x.Status == DispatcherOperationStatus.Executing).Count();
                    if (aliveNum == 0)
                    {
                        emptyKeys.Add(kvpair.Key);
                    }
                }

                foreach (var key in emptyKeys)
                {
                    ClearOverlayOperations(key);
                }
            }
        }

        /// <summary>
        /// Only operations still Pending are aborted. One that is already executing or finished
        /// runs its course. The handle entry is removed in every case.
        /// </summary>
        static void AbortOverlayOperations(Int64 handle)
        {
            if (overlayOperations.ContainsKey(handle))
            {
                foreach (var op in overlayOperations[handle])
                {
                    if (op.Status == DispatcherOperationStatus.Pending)
                        op.Abort();
                }
                ClearOverlayOperations(handle);
            }
        }

        /// <summary>
        /// Removes one handle's list under the shared lock.
        /// </summary>
        static void ClearOverlayOperations(Int64 handle)
        {
            lock (opsLock)
            {
                overlayOperations.Remove(handle);
            }
        }

        /// <summary>
        /// Converts the model's boolean answer into 1 or 0 for the native caller.
        /// </summary>
        static int OnCheckColumnInternalComplete(string optionKey, string sectionKey)
        {
            IColumnAnalyzerModel caModel = Container.Resolve<IColumnAnalyzerModel>();
            if (caModel.IsColumnInternalComplete(optionKey, sectionKey))
                return 1;
            else
                return 0;
        }

        /// <summary>
        /// Guards overlayOperations, which is written from whichever thread calls PushTaskIntoWPFQ.
        /// </summary>
        static object opsLock = new object();
        /// <summary>
        /// Maps a block handle to the dispatcher operations posted for it by the overlay messages.
        /// </summary>
        static IDictionary<Int64, ICollection<DispatcherOperation>> overlayOperations 
            = new Dictionary<Int64, ICollection<DispatcherOperation>>();
    }
}
