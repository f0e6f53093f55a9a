namespace HysysShell
{
  using System;
  using System.Collections.Specialized;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Interop;
  using System.Windows.Media;
  using System.Windows.Threading;
  using System.IO;
  using Microsoft.Practices.Composite.Presentation.Events;
  using Microsoft.Practices.Unity;
  using BelneLia.RensaVex;
  using BelneLia.RensaVex.Infrastructure;
  using BelneLia.RensaVex.Localization;
  using BelneLia.RensaVex.Modules.HysysApplication;
  using BelneLia.RensaVex.Modules.InContextGuidance;
  using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
  using BelneLia.Visualisation.CommonShell;
  using BelneLia.HtmlHelp.HelpIntegration;
  using Microsoft.Practices.Composite.Logging;
  using Microsoft.Practices.Composite.Presentation.Commands;
  using Infragistics.Windows.Ribbon;
  using Infragistics.Windows.DockManager;
  using Infragistics.Windows.Controls;
  using System.Security.Principal;
  using System.Security.AccessControl;
  using System.Threading;
  using Microsoft.Win32;
  using System.ComponentModel;
  using System.Windows.Input;
  using System.Net.Http;
  using System.Net.Http.Headers;
  using Odf2XamlParser;
  using System.Windows.Data;
  using System.Runtime.InteropServices;


  using System.Security.Cryptography;

  using Microsoft.Practices.Composite.Presentation.Commands;
  using BelneLia.RensaVex.Infrastructure;
  using System.Windows.Controls.Primitives;
  using System.Windows.Interop;
  using Infragistics.Windows.Ribbon;
  using System.IO;
  using Microsoft.Win32;
  using Microsoft.Practices.Composite.Logging;
  using BelneLia.EquipmentAnalysis.Infrastructure;
  using System.Threading;

  /// <summary>
  /// Window hosting functionality of the entire Hysys application.
  /// </summary>
  public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
  {
    void HysysShellWindow_Loaded(object sender, RoutedEventArgs e)
    {
      SystemEnvironment.Logger.Log("HYSYS Shell Loaded", Category.Info, Priority.High);
      // The application is set after the window is built: the ribbon tools bound to its and its
      // active case's commands read it again now.
      OnPropertyChanged("Application");

      //this will add the required resource dlls to the dictionary for odf file before opening any new odf file
      OdfParser.LoadResourceDll();

      // Want to do event registration only once.
      if (Application is HysysApplication)
      {
        // If we are turbo staring, we will do this after the main window is turned off. 
        // The other thread is waiting for it. Then this window will be turned on.
        if (!ApplicationHelper._amITurboStart)
        {
          SystemEnvironment.Logger.Log("HYSYS Shell: setting up task manager", Category.Info, Priority.High);
          // DispatcherTimer setup
          myTaskDispatchHelper = new DispatcherTimer(DispatcherPriority.Background, HysHelperSignalWPFQueue.GetWPFQDispatcher());
          myTaskDispatchHelper.Tick += TaskDispatchHelper_Tick;
          // TimeSpan ticks are 100 ns, so 100000 ticks = 10 ms between task dispatch passes.
          myTaskDispatchHelper.Interval = new TimeSpan(100000);
          myTaskDispatchHelper.Start();

          HysysApplication hysysApp = Application as HysysApplication;
          Title = hysysApp.ApplicationTitle;

          hysysApp.ApplicationTitleChanged += new EventHandler(HysysShellWindow_ApplicationTitleChanged);
          hysysApp.ActiveDocumentChanged += hysysApp_ActiveDocumentChanged;

          // After all set up, initializing menu
          InitializingMenu();
          hysysApp.InactiveDocuments.CollectionChanged += InactiveDocuments_CollectionChanged;


          // Listen to the AFAM events
          EventAggregator.GetEvent<AFAMCloseScreensEvent>().Subscribe(AFAM_CloseScreens);
        }
      }

      string hhHelpPath = GetHtmlHelpPath();
      if (!String.IsNullOrEmpty(hhHelpPath))
      {
        htmlHelpSeltExtractor = GetHtmlHelpExtractor();
        uriHtmlHelpSite = hhHelpPath;
        if (htmlHelpHelper == null)
        {
          htmlHelpHelper = Container.Resolve<IHtmlHelpHelper>();
          htmlHelpHelper.InitHtmlHelpSystem(SystemEnvironment.ApplicationName, SystemEnvironment.ExternalVersionString, SystemEnvironment.InternalVersionString, uriHtmlHelpSite, string.Empty, htmlHelpSeltExtractor, !ApplicationHelper._isSplashVisible);
        }
      }

      // The ribbon hooks are set up for the first shell window only.
      if (_shellWindow == null)
      {
        SystemEnvironment.Logger.Log("HYSYS Shell: setting up ribbon hooks", Category.Info, Priority.High);
        Infragistics.Windows.Ribbon.ButtonTool undoToolbutton = this.xamRibbon.GetToolById("Undo") as Infragistics.Windows.Ribbon.ButtonTool;
        Infragistics.Windows.DockManager.XamDockManager dockManager = Infragistics.Windows.Utilities.GetDescendantFromType(this, typeof(XamDockManager), true) as XamDockManager;
        // Undo is bound on the dock manager, and the ribbon Undo button targets it. The command
        // therefore routes through the docked content rather than through the ribbon, which does
        // not hold focus.
        dockManager.CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, Undo_Executed, Undo_CanExecute));

        undoToolbutton.CommandTarget = dockManager;

        this.xamRibbon.PreviewGotKeyboardFocus += xamRibbon_PreviewGotKeyboardFocus;
        this.xamRibbon.PreviewLostKeyboardFocus += xamRibbon_PreviewLostKeyboardFocus;

        _shellWindow = sender as Window;

        UnityContainer.RegisterInstance(typeof(HysysShellWindow), _shellWindow);

        _shellWindow.PreviewKeyDown += _shellWindow_PreviewKeyDown;

        // The HwndSource exists only once the window is loaded, which is why this hook is added
        // here and not in the constructor.
        HwndSource src = PresentationSource.FromVisual(_shellWindow) as HwndSource;

        src.AddHook(new HwndSourceHook(FilterClickOnRibbon));

        // Prevent popups (dialog boxes) from stealing the focus if a preceeding popup lost the focus.
        Keyboard.DefaultRestoreFocusMode = RestoreFocusMode.None;

        // Prevent ribbon from getting focus when popup window restored focus
        HwndSource.DefaultAcquireHwndFocusInMenuMode = true;
      }

      // Move PSV ribbon toolbar to HYSYS ribbon bar
      SystemEnvironment.Logger.Log("HYSYS Shell: setting up psv hooks", Category.Info, Priority.High);
      UnityContainer.Resolve<IPSVMessager>().PSVAddRibbonToHost();

      // The wait runs on a separate thread so Loaded can return and the UI thread stays responsive
      // while the turbo instance sits idle.
      if (ApplicationHelper._amITurboStart)
      {
        SynchronizationContext uiContext = SynchronizationContext.Current;
        // Turbo Hysys App waiting the thread to close
        Thread turboThread = new Thread(new ParameterizedThreadStart(this.SetAsTurboAppFunc));
        turboThread.Start(uiContext);
      } else if (ApplicationHelper._isSplashVisible && SystemEnvironment.ShouldShowWhatsNewOnStartup())
      {
        ShowHelpByIdDelayed(1216);
      }

      BuildStatusBarAddIns();

      OnPropertyChanged("InContextGuidanceId");

      SystemEnvironment.Logger.Log("HYSYS Shell Loaded complete", Category.Info, Priority.High);
    }

    /// <summary>
    /// With no StatusBar, none of the DOF, convergence or responsiveness items are created, and
    /// dofButton stays unassigned.
    /// </summary>
    private void BuildStatusBarAddIns()
    {
      if (this.StatusBar == null)
      {
        return;
      }
      dofButton = BuildDOFButton();
      StatusBar.Items.Add(dofButton);
      StatusBar.Items.Add(BuildConvergenceButton());
      StatusBarItem responsivenessButton = BuildResponsivenessButton();
      StatusBar.Items.Add(responsivenessButton);
      BuildResponsivenessPopup(responsivenessButton);
      StatusBarItem statusTextItem = new StatusBarItem();
      statusTextItem.SetBinding(ContentControl.ContentProperty, new Binding("StatusText") { Source = this });
      StatusBar.Items.Add(statusTextItem);
    }

    public ICommand ViewConvergenceCommand
    {
      get
      {
        if (_viewConvergenceCommand == null)
        {
          _viewConvergenceCommand = new DelegateCommand<object>(this.ExecuteViewConvergence, this.CanExecuteViewConvergence);
        }

        return _viewConvergenceCommand;
      }
    }

    /// <summary>
    /// The convergence button is enabled only in the simulation environment, and only when the
    /// active document is not EO and the integrator is not running.
    /// </summary>
    private bool CanExecuteViewConvergence(object arg)
    {
      if (!IsSimulationEnvironment(null))
      {
        return false;
      }
      bool isEO = false;
      HysysApplication hysysApp = Application as HysysApplication;
      if (hysysApp != null && hysysApp.ActiveDocument != null && hysysApp.ActiveDocument is HysysDocument)
      {
        isEO = ((HysysDocument)hysysApp.ActiveDocument).IsEO;
      }

      bool iter = _integratorRunning;

      return !isEO && !iter;
    }

    /// <summary>
    /// This command opens the convergence page of the integrator/iteration group 
    /// </summary>
    /// <param name="arg"></param>
    private void ExecuteViewConvergence(object arg)
    {
      // The session message opens page 28 of the active document.
      IAppSsn.SendMsgToSession("Document.0:OpenToPage 28");
    }


    private StatusBarItem BuildConvergenceButton()
    {
      Button convergenceButton = new Button() { Content = HysysShellRes.ViewConvergence, ToolTip = HysysShellRes.ConvergenceButtonToolTip };

      Binding visibility = new Binding()
      {
        Mode = BindingMode.OneWay,
        Source = this,
        Path = new System.Windows.PropertyPath("Application.ActiveDocument.ActiveMode"),
        FallbackValue = Visibility.Collapsed,
        Converter = new ActiveModeToVisibilityConverter()
      };
      convergenceButton.SetBinding(Button.VisibilityProperty, visibility);
      convergenceButton.Command = this.ViewConvergenceCommand;

      return new StatusBarItem() { Content = convergenceButton, };
    }

    private StatusBarItem BuildDOFButton()
    {
      // The button starts collapsed. Nothing shown here makes it visible.
      Button dofButton = new Button() { Content = HysysFlowsheetResource.DOF, ToolTip = HysysFlowsheetResource.DOFDescription, Visibility = Visibility.Collapsed };


      Binding dofButtonBinding = new Binding();
      dofButtonBinding.Path = new System.Windows.PropertyPath("Application.ActiveDocument.PrintEOReport");
      dofButtonBinding.Mode = BindingMode.OneWay;
      dofButtonBinding.Source = this;

      // The command comes from the active document's PrintEOReport, with "DOF" as the parameter.
      // If there is no active document, the binding yields no command.
      dofButton.SetBinding(Button.CommandProperty, dofButtonBinding);
      dofButton.CommandParameter = "DOF";
      return new StatusBarItem() { Content = dofButton, };

    }

    public string ResponsivenessString
    {
      get { return (string)GetValue(ResponsivenessStringProperty); }
      // The setter formats the value through the resource string before storing it. A caller that
      // reads the property back gets the formatted text, not the raw value.
      set
      {
        string responseString = String.Format(HysysShellRes.Responsiveness, value);
        SetValue(ResponsivenessStringProperty, responseString);
      }
    }

    private StatusBarItem BuildResponsivenessButton()
    {
      ToggleButton responsiveness = new ToggleButton();
      Binding responsivenessValue = new Binding()
      {
        Mode = BindingMode.OneWay,
        Source = this,
        Path = new System.Windows.PropertyPath("ResponsivenessString")
      };
      responsiveness.SetBinding(ToggleButton.ContentProperty, responsivenessValue);
      responsiveness.ToolTip = HysysShellRes.ResponsivenessButoonToolTip;

      StatusBarItem responsivenessButton = new StatusBarItem() { Content = responsiveness, HorizontalContentAlignment = HorizontalAlignment.Right };
      DockPanel.SetDock(responsivenessButton, Dock.Right);
      return responsivenessButton;
    }

    private void BuildResponsivenessPopup(StatusBarItem basedOn)
    {
      Border outerStyling = new Border();
      outerStyling.BorderBrush = Brushes.LightGray;
      outerStyling.BorderThickness = new Thickness(0.3);
      outerStyling.Background = Brushes.LightGray;

      Grid layoutHelper = new Grid();
      layoutHelper.Margin = new Thickness(3);

      ColumnDefinition col0 = new ColumnDefinition();
      ColumnDefinition col1 = new ColumnDefinition();
      layoutHelper.ColumnDefinitions.Add(col0);
      layoutHelper.ColumnDefinitions.Add(col1);

      RowDefinition row0 = new RowDefinition();
      RowDefinition row1 = new RowDefinition();
      RowDefinition row2 = new RowDefinition();
      layoutHelper.RowDefinitions.Add(row0);
      layoutHelper.RowDefinitions.Add(row1);
      layoutHelper.RowDefinitions.Add(row2);

      // Slider range 1–9 with snapping gives whole values only. The labels show the top as max
      // response, the middle as auto, and the bottom as max calculate.
      Slider responsiveness = new Slider()
        {
          Maximum = 9,
          Minimum = 1,
          TickFrequency = 1,
          IsSnapToTickEnabled = true,
          AutoToolTipPlacement = System.Windows.Controls.Primitives.AutoToolTipPlacement.TopLeft,
          TickPlacement = System.Windows.Controls.Primitives.TickPlacement.BottomRight,
          Height = 100,
          Orientation = Orientation.Vertical,
          Margin = new Thickness(5, 0, 5, 0),
          Foreground = Brushes.Black,
          Focusable = false,
        };

      Binding responsivenessValue = new Binding();
      responsivenessValue.Mode = BindingMode.TwoWay;
      // The binding has no Source, so it resolves Responsive against the slider's DataContext
      // through the property path.
      responsivenessValue.Path = new System.Windows.PropertyPath(typeof(HysHelperSignalWPFQueue).GetProperty("Responsive"));
      responsivenessValue.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

      responsiveness.SetBinding(Slider.ValueProperty, responsivenessValue);

      Grid.SetColumn(responsiveness, 0);
      Grid.SetRowSpan(responsiveness, 3);
      TextBlock tb1 = new TextBlock();
      tb1.Text = HysysShellRes.MaxResponse;
      tb1.FontSize = 10;
      tb1.VerticalAlignment = VerticalAlignment.Top; 
      TextBlock tb2 = new TextBlock();
      tb2.Text = HysysShellRes.Auto;
      tb2.VerticalAlignment = VerticalAlignment.Center;
      tb2.FontSize = 10; 
      TextBlock tb3 = new TextBlock();
      tb3.Text = HysysShellRes.MaxCalculate;
      tb3.FontSize = 10; 
      tb3.VerticalAlignment = VerticalAlignment.Bottom;

      Grid.SetColumn(tb1, 1);
      Grid.SetRow(tb1, 0);
      Grid.SetColumn(tb2, 1);
      Grid.SetRow(tb2, 1);
      Grid.SetColumn(tb3, 1);
      Grid.SetRow(tb3, 2);

      layoutHelper.Children.Add(responsiveness);
      layoutHelper.Children.Add(tb1);
      layoutHelper.Children.Add(tb2);
      layoutHelper.Children.Add(tb3);

      outerStyling.Child = layoutHelper;

      // The popup's IsOpen is bound two-way to the toggle button's IsChecked. With StaysOpen
      // false, clicking outside closes the popup and also unchecks the button.
      Binding open = new Binding();
      FrameworkElement bg = basedOn.Content as FrameworkElement;
      open.Source = bg;
      open.Path = new System.Windows.PropertyPath("IsChecked");
      open.Mode = BindingMode.TwoWay;
      open.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

      responsivePopup.Placement = PlacementMode.Top;
      responsivePopup.PlacementTarget = bg;

      responsivePopup.SetBinding(Popup.IsOpenProperty, open);
      responsivePopup.StaysOpen = false;

      responsivePopup.Child = outerStyling;
    }
    private void ActivateTurboInstanceAndOpenCase(Object args)
    {
        TurboStartHelper.SetAsNormalApp();
        OpenCaseForTurboApp();
    }

    private void ShowStartingUsingDialogForTurboApp(Boolean visible)
    {
        if (visible)
        {
          Get_Resources.IsSelected = true;
          OpenDefaultFileMenu();
        }
        else
        {
            CloseDefaultFileMenu();
        }
    }

    private void OpenCaseForTurboApp()
    {
        ActivateMainWindow(null);
        // Only the first case file name is passed on. Any extra names are ignored. With no names
        // at all, an empty command line is sent.
        String[] casesFileName = TurboStartHelper.GetCaseFileNames();
        String cmdLine = "";
        if (casesFileName != null && casesFileName.Count() > 0)
        {
            cmdLine += casesFileName[0];
        }

        TakeBackSession(cmdLine);
        
    }
     /// <summary>
     /// This repeats the setup that Loaded skips while _amITurboStart is true: the timer, title
     /// events, menu and AFAM subscription. It must run only once per window, or the handlers will
     /// be attached twice.
     /// </summary>
     private void TakeBackSession(String cmdLine)
    {
      HysysApplication hysysApp = Application as HysysApplication;
      if (hysysApp != null)
      {
        // DispatcherTimer setup
        myTaskDispatchHelper = new DispatcherTimer(DispatcherPriority.Background, HysHelperSignalWPFQueue.GetWPFQDispatcher());
        myTaskDispatchHelper.Tick += TaskDispatchHelper_Tick;
        myTaskDispatchHelper.Interval = new TimeSpan(100000);
        myTaskDispatchHelper.Start();

        hysysApp.RefreshApplicationTitle();
        this.Title = hysysApp.ApplicationTitle;

        // The session is activated after the title refresh and before the event handlers are
        // attached. Because of that order, title or document changes raised during activation are
        // not handled here.
        IAppSsn.ActivateHysysSession(cmdLine);

        hysysApp.ApplicationTitleChanged += new EventHandler(HysysShellWindow_ApplicationTitleChanged);
        hysysApp.ActiveDocumentChanged += hysysApp_ActiveDocumentChanged;

        // After all set up, initializing menu
        InitializingMenu();
        hysysApp.InactiveDocuments.CollectionChanged += InactiveDocuments_CollectionChanged;

        // Listen to the AFAM events
        EventAggregator.GetEvent<AFAMCloseScreensEvent>().Subscribe(AFAM_CloseScreens);
      }
    }
    /// <summary>
    /// Runs on a worker thread, not the UI thread. Every UI action goes through uiContext, and when
    /// uiContext is null those actions are skipped. The thread blocks in WaitAny until another
    /// process signals one of the two named events.
    /// </summary>
    private void SetAsTurboAppFunc(Object state)
    {
        SynchronizationContext uiContext = state as SynchronizationContext;

        TurboStartHelper.TurboStartingUpClose();
        // create named event for turbo open REALLY fast, no one can open a turbo now
        // also create a named event to tell me that another app (non-turbo) wants me to close

        EventWaitHandle turboEvent, closeEvent;
        try
        {
            // create an event to let other turbo hit and activate this window. also create and event to close the turbo exe
            // as the name is the same, getting error for acl, add one more to this part:
            // From: http://msdn.microsoft.com/en-us/library/w9kt2b3t.aspx
            /*
             * If either the name variable provided, or the group name and globalName variables provided, match the name and the
             *  By default, the creating thread's process account is granted the ..
             */
            bool createdNew;
            // The access rule grants LocalSid full control so that other processes can open and
            // signal the same named events. An ACL is passed because opening an existing named
            // event can fail on access rights otherwise.
            EventWaitHandleAccessRule aclProcessAccount = new EventWaitHandleAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSid, null), EventWaitHandleRights.FullControl, AccessControlType.Allow);
            EventWaitHandleSecurity senSecurity = new EventWaitHandleSecurity();
            senSecurity.AddAccessRule(aclProcessAccount);

            string eventNameTurboStart = SystemEnvironment.AppNameVersionNonDisplay + "TurboStartEvent";
            // The name is built from the application/version string, so each version gets its own
            // turbo slot. createdNew == false means another instance already owns the event, so
            // this instance shuts itself down rather than becoming a second waiting turbo
            // instance.
            turboEvent = EventWaitHandleAcl.Create(false, EventResetMode.AutoReset, eventNameTurboStart, out createdNew, senSecurity);
            if (!createdNew)
            {
                turboEvent.Close();
                // This is a new turbo app which is trying to open again, which is not allowed
                if (uiContext != null)
                {
                    uiContext.Send(new SendOrPostCallback(TurboStartHelper.CloseCurrentApplication), null);
                }
                return;
            }

            string eventNameClose = SystemEnvironment.AppNameVersionNonDisplay + "TurboStartCloseEvent";
            // The createdNew result for the close event is not checked. Any failure while creating
            // either event falls into the catch below, which shows the window as a normal
            // instance.
            closeEvent = EventWaitHandleAcl.Create(false, EventResetMode.AutoReset, eventNameClose, out createdNew, senSecurity);
        }
        catch (Exception)
        {
            // If the named events cannot be set up, the window is shown as an ordinary instance
            // instead of staying hidden.
            if (uiContext != null)
            {
                uiContext.Send(new SendOrPostCallback(this.ActivateMainWindow), null);
            }
            return;
        }
        // while turbo setting change, let's close the process
        if (TurboStartHelper.GetTurboStartSetting() == 0 && uiContext != null)
        {
            uiContext.Send(new SendOrPostCallback(TurboStartHelper.CloseCurrentApplication), null);
        }
        // remove turbo open temp file:
        TurboStartHelper.DeleteTurboOpenTempFile();
        // ok, now we are a turbo app waiting to be closed or to be activated
        int waitHandleIndex = WaitHandle.WaitAny(new WaitHandle[] { turboEvent, closeEvent });
        if (waitHandleIndex == 1)
        {
            // The close event is signaled, close the current one
            closeEvent.Close();
            if (uiContext != null)
            {
                uiContext.Send(new SendOrPostCallback(TurboStartHelper.CloseCurrentApplication), null);
            }
        }
        else
        {
            turboEvent.Close();
            if (uiContext != null)
            {
                // Post is used here rather than Send, so this worker thread does not block while
                // the case is opened on the UI thread.
                uiContext.Post(new SendOrPostCallback(this.ActivateTurboInstanceAndOpenCase), null);
            }
        }
    }

    private void ActivateMainWindow(Object args)
    {
        // Bring the main HYSYS window on top.

        // Restore Settings
        SystemEnvironment.ApplicationSettings?.Reload();
        String[] casesFileName = TurboStartHelper.GetCaseFileNames();
        if (casesFileName != null && casesFileName.Count() > 0)
        {
            // An empty first case name means nothing to open, so the start-up file menu is shown
            // instead. A real name hides that menu.
            ShowStartingUsingDialogForTurboApp( String.IsNullOrEmpty(casesFileName[0]));
        }
        else
        {
            ShowStartingUsingDialogForTurboApp(true);
        }

        // Load window size and position
        Point? SavedWindowPosition = SystemEnvironment.SavedWindowPosition;
        Size? SavedWindowSize = SystemEnvironment.SavedWindowSize;
        WindowState? SavedWindowState = SystemEnvironment.SavedWindowState;
        if (SavedWindowPosition.HasValue)
        {
            this.Left = SavedWindowPosition.Value.X;
            this.Top = SavedWindowPosition.Value.Y;
        }
        else
        {
            this.Left = 200;
            this.Top = 200;
        }
        if (SavedWindowSize.HasValue)
        {
            this.Width = SavedWindowSize.Value.Width;
            this.Height = SavedWindowSize.Value.Height;
        }
        else
        {
            this.Width = 900;
            this.Height = 800;
        }

        // Show is called before WindowState is applied. Setting Maximized on a window that has not
        // been shown yet would be overwritten by the saved Left/Top/Width/Height.
        this.Show();
        if (SavedWindowState.HasValue)
        {
            this.WindowState = SavedWindowState.Value;
        }
        else
        {
            this.WindowState = System.Windows.WindowState.Normal;
        }
        
        // The flag must be cleared before the window takes focus, so the code that checks
        // _amITurboStart treats this as a normal instance from now on.
        ApplicationHelper._amITurboStart = false;
        this.Activate();
        // "One favorite is to temporarily make a window TopMost and then set it back."
        this.Topmost = true;
        this.Topmost = false;
        this.Focus();
    }

    #region Private Methods

    private void InactiveDocuments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      ObservableCollection<InactiveDocument> docs
        = sender as ObservableCollection<InactiveDocument>;
      if (docs == null || docs.Count == 0)
      {
        this.QuickAccessCaseSelection.IsEnabled = false;
      }
      else
      {
        // quick access toolbar
        this.QuickAccessCaseSelection.Items.Clear();

        int count = 0;
        // Documents are walked in reverse so the most recent inactive document appears first in
        // the list.
        foreach (InactiveDocument doc in docs.Reverse<InactiveDocument>())
        {
          if (doc.Document != null)
          {
            {
              string caption = doc.Document.IsUntitled ? HysysShellRes.UnititledCase
                : ((doc.Document.IsCompoundDoc) ? Path.GetFileName(doc.Document.CompoundDocFileName) : Path.GetFileName(doc.Document.CaseFilePath));


              ButtonTool toolBarButton = new Infragistics.Windows.Ribbon.ButtonTool()
             {
                 Caption = caption,
                 CommandParameter = doc,
                 LargeImage = HysysShell.Images.ImageResources.ActivateCase32,
                 SmallImage = HysysShell.Images.ImageResources.ActivateCase32,
             };

              RibbonGroup.SetMaximumSize(toolBarButton, RibbonToolSizingMode.ImageAndTextLarge);

              Binding toolBarButtonCommand = new Binding("Application.ActivateDocumentCommand")
              {
                  Source = this,
                  Mode = BindingMode.OneWay,
                  FallbackValue = this.FindResource("DisableMe"),
              };

              BindingOperations.SetBinding(toolBarButton, Button.CommandProperty, toolBarButtonCommand);
              toolBarButton.ToolTip = doc.Document.IsUntitled ? HysysShellRes.UnititledCase
                : ((doc.Document.IsCompoundDoc) ? doc.Document.CompoundDocFileName : doc.Document.CaseFilePath);
              
              // We want to create a separate quick access toolbar instance, we can't reuse the one above
              ButtonTool toolBarButton3 = new Infragistics.Windows.Ribbon.ButtonTool()
              {
                  Caption = caption,
                  CommandParameter = doc,
                  LargeImage = HysysShell.Images.ImageResources.ActivateCase32,
                  SmallImage = HysysShell.Images.ImageResources.ActivateCase32,
              };
              BindingOperations.SetBinding(toolBarButton3, Button.CommandProperty, toolBarButtonCommand);

              this.QuickAccessCaseSelection.Items.Add(toolBarButton3);
              count++;
            }
          }
        }
        this.QuickAccessCaseSelection.IsEnabled = true;
      }
      // File menu
      HysysApplication hysysApp = Application as HysysApplication;
      // The file menu is rebuilt even when docs is null or empty. hysysApp is assumed to be
      // non-null here.
      BelneLia.Engineering.Controls.FileMenu.FileMenuControl casesMenu = HysysFileMenu.CreateCasesMenuItemControl(this, hysysApp.ActiveDocument, docs);
      this.menuActivateContent.Children.Clear();
      this.menuActivateContent.Children.Add(casesMenu);
    }

    protected override void CustomizeRibbonPostTabContent(StackPanel panel)
    {
      if (UnityContainer != null)
      {
        InContextGuidanceManager.AddSearchBoxIntoRibbon(panel);
      }
      base.CustomizeRibbonPostTabContent(panel);
    }

    private static IntPtr FilterClickOnRibbon(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      // 0x21 is WM_MOUSEACTIVATE. Returning 3 (MA_NOACTIVATEANDEAT) stops the window from
      // activating and discards the click.
      if (msg == 0x21) // WM_MOUSEACTIVATE
      {
        if (ClickedOnRibbon())
        {
          // 0x03 means kill the mouse message so it's never sent. Later on the ribbon and associated popups get messaged if necessary.
          handled = true;
          return new IntPtr(3);
        }
      }
      return IntPtr.Zero;
    }

    private static bool ClickedOnRibbon()
    {
      // _clickedOnRibbon is static state set by the HitTestResult callback. The method is not
      // reentrant and must reset the flag before each test.
      _clickedOnRibbon = false;

      Point p = Mouse.GetPosition(_shellWindow);
      VisualTreeHelper.HitTest(_shellWindow, null, new HitTestResultCallback(HitTestResult), new PointHitTestParameters(p));

      return _clickedOnRibbon;
    }

    private static HitTestResultBehavior HitTestResult(HitTestResult result)
    {
      // We do this to figure out when the mouse message is the result of clicking on the ribbon or on a popped up menu that's part of the ribbon.

      XamRibbon xamRibbonHit = Infragistics.Windows.Utilities.GetAncestorFromType(result.VisualHit, typeof(XamRibbon), true) as XamRibbon;

      if (xamRibbonHit != null)
      {
        _clickedOnRibbon = true;
        // Stop ends the hit test at the first visual under the point that has a XamRibbon
        // ancestor.
        return HitTestResultBehavior.Stop;
      }

      return HitTestResultBehavior.Continue;
    }

    private void xamRibbon_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      /*
      * We need to know when we're in access key mode (i.e. ALT down) because we allow focus
       * to be set to buttons when in that mode.
       * In all other cases, we do not let buttons receive focus.
       */

      if (Keyboard.IsKeyDown(Key.LeftAlt) ||
          Keyboard.IsKeyDown(Key.RightAlt) ||
          Keyboard.IsKeyDown(Key.F10))
      {
        _isAccessKeyMode = true;
      }

      // Text boxes inside the ribbon, such as the search box, are always allowed to take focus.
      // Otherwise they could not accept typing.
      if (!_isAccessKeyMode &&
          !(e.NewFocus is System.Windows.Controls.TextBox) &&
          !(e.NewFocus is Infragistics.Windows.Editors.XamTextEditor))
      {
        // If we're not in 'access key' mode, we don't want the ribbon
        // button to have focus because the functionality will be triggered
        // repeatedly when the user presses ENTER, which may cause issues
        // if the functionality is long-running.

        e.Handled = true; // Stop button from receiving keyboard focus
      }

    }

    private void xamRibbon_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      DependencyObject newFocus = e.NewFocus as DependencyObject;
      Infragistics.Windows.Ribbon.XamRibbon xamRibbon = newFocus == null ? null : Infragistics.Windows.Utilities.GetAncestorFromType(newFocus, typeof(Infragistics.Windows.Ribbon.XamRibbon), true) as Infragistics.Windows.Ribbon.XamRibbon;

      if (xamRibbon != null)
      {
        // Ignore actions that stay inside ribbon (default popups always populate xamRibbon)
        return;
      }

      // 'access key' mode can be left after any action outside of the XamRibbon.
      _isAccessKeyMode = false;
    }
    #endregion Methods

  }
}
