/*
 * Lets the user choose how a heat exchanger is converted to a rigorous model, using a WPF dialog
 * and its view model. There are two groups: size the exchanger (an interactive method, optionally
 * with a template file), or specify its geometry (key input or an imported EDR file). Radio-button
 * commands send string parameters, which are parsed into the view model's enum fields. Browse
 * commands reopen a file dialog until the user cancels or picks an XML file whose application
 * element matches the exchanger type. CanConvert gates the Convert command, and Convert and Cancel
 * close the window through View, which the window assigns when its ViewModel is set.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Composite.Presentation.Commands;
namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
	using BelneLia.LanroVex.MMControls;
	using global::BelneLia.ActivationDashboard.Infrastructure.Contracts;

	/// <summary>
	/// Logic for EdrConvertRigorous.xaml
	/// </summary>
	public class EdrConvertRigorousViewModel : MMViewModel
	{
        /// <summary>
        /// Selected method group. It decides which of _sizingMethod or SizingMethodUser
        /// SizingMethod reports, and which branch of CanConvert applies.
        /// </summary>
        private ConvertMethodCatalogEnum _ConvertMethodCatalogValue = ConvertMethodCatalogEnum.SizeExchchanger;
        /// <summary>
        /// Method chosen in the size-exchanger group, always compared against TemplateTable: below
        /// it no template file is needed, above it the template browse is enabled. A value equal to
        /// TemplateTable makes CanConvert return false.
        /// </summary>
        private SizeInteractiveMethodEnum _sizingMethod;
        /// <summary>
        /// Clear-outlets choice, read through ClearOutlet. The constructor turns it on only for
        /// plate exchangers, and CancelOutlets overwrites it later.
        /// </summary>
        private Boolean _clearOutlet;
        /// <summary>
        /// Matched against "HeatExOpObject", "AirCoolerOpObject" and "PlateOpObject" to pick the
        /// accepted file type and the incompatibility message; any other value matches none of
        /// them.
        /// </summary>
        private String _exchangerType;

        private SizeGeometryMethodEnum _SizingMethodUser;

        private string _templatefilepath;
        private string _importfilepath;

        /// <summary>
        /// The dialog type decides which one of the three section visibilities is shown, plus the
        /// title and the starting group. A dialog type outside the three checked values leaves
        /// every section collapsed, Title unset and the group at SizeExchchanger.
        /// </summary>
        public EdrConvertRigorousViewModel(String exchangerType, EdrConvertRigorousDialogType dialogType)
        {
            _exchangerType = exchangerType;
            _sizingMethod = SizeInteractiveMethodEnum.AutoSize;

            ShowAll = Visibility.Collapsed;
            ShowOnlySizeExchanger = Visibility.Collapsed;
            ShowOnlySpecifyExcahngerGeometry = Visibility.Collapsed;
            if (dialogType == EdrConvertRigorousDialogType.All)
            {
                ShowAll = Visibility.Visible;
                Title = Localization.HysysShellRes.EDR_ConvertRigorous;
                _ConvertMethodCatalogValue = ConvertMethodCatalogEnum.SizeExchchanger;

            }
            else if (dialogType == EdrConvertRigorousDialogType.SizeExchanger)
            {
                ShowOnlySizeExchanger = Visibility.Visible;
                Title = Localization.HysysShellRes.EDR_ConvertRigorousSize;
                _ConvertMethodCatalogValue = ConvertMethodCatalogEnum.SizeExchchanger;
            }else if (dialogType == EdrConvertRigorousDialogType.SpecifyExcahngerGeometry)
            {
                ShowOnlySpecifyExcahngerGeometry = Visibility.Visible;
                Title = Localization.HysysShellRes.EDR_ConvertRigorousSpecify;
                _ConvertMethodCatalogValue = ConvertMethodCatalogEnum.SpecifyExcahngerGeometry;
            }
            
            _sizingMethod = SizeInteractiveMethodEnum.AutoSize;
            // Assigned through the property setter, so a property-changed notification is raised
            // as well.
            SizingMethodUser = SizeGeometryMethodEnum.InputKeyGeometry;

            // Only plate exchangers show the clear-outlets option, and it starts checked; for
            // every other type it stays hidden and false.
            if (_exchangerType == "PlateOpObject")
            {
                ShowClearOutlets = Visibility.Visible;
                _clearOutlet = true;
            }
            else
            {
                ShowClearOutlets = Visibility.Collapsed;
            }
             
        }

        public Boolean ClearOutlet
        {
            get { return _clearOutlet; }
        }

        /// <summary>
        /// Casts whichever method is active to Int16 and then to SizeMethodEnum, so both source
        /// enums share SizeMethodEnum's numbering. For example, in the SizeExchchanger group with
        /// AutoSize selected, the result is the SizeMethodEnum member whose number equals
        /// AutoSize's.
        /// </summary>
        public SizeMethodEnum SizingMethod
        {
            get
            {
                Int16 size = -1;
                if (_ConvertMethodCatalogValue == ConvertMethodCatalogEnum.SizeExchchanger)
                {
                    size = (Int16)_sizingMethod;
                }
                else
                {
                    size = (Int16)SizingMethodUser;
                }
                return (SizeMethodEnum)(Int16)size;
            }
        }

        public Visibility ShowClearOutlets
        {
            get;
            set;
        }

        public Visibility ShowAll
        {
            get;
            set;
        }
        public Visibility ShowOnlySizeExchanger
        {
            get;
            set;
        }

        public Visibility ShowOnlySpecifyExcahngerGeometry
        {
            get;
            set;
        }

        public String Title { get; set; }

        #region MethodSelectedUserInput

        /// <summary>
        /// Besides notifying, the setter refreshes ImportBrowse, because ImportCanBrowse depends on
        /// this value.
        /// </summary>
        private SizeGeometryMethodEnum SizingMethodUser
        {
            get { return _SizingMethodUser; }
            set
            {
                _SizingMethodUser = value;
                OnPropertyChanged("SizingMethodUser");
                (ImportBrowse as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The setter refreshes Convert, because CanConvert checks that this file exists and has an
        /// accepted extension.
        /// </summary>
        public string TemplateFilePath
        {
            get { return _templatefilepath; }
            set
            {
                _templatefilepath = value;
                OnPropertyChanged("TemplateFilePath");
                (Convert as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Refreshes Convert for the same reason as TemplateFilePath, since CanConvert tests this
        /// path when ImportEDR is chosen.
        /// </summary>
        public string ImportFilePath
        {
            get { return _importfilepath; }
            set
            {
                _importfilepath = value;
                OnPropertyChanged("ImportFilePath");
                (Convert as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region MethodCatalogCommand

        private void ConvertMethodCatalog(Object args)
        {
            Int16 selection;
            // The XAML sends CommandParameter values "1" and "2". Anything that does not parse is
            // ignored, and the previous group stays selected.
            if (Int16.TryParse(args.ToString(), out selection))
            {
                // The parsed number is cast with no range check, so a value that is not an enum
                // member is stored, and CanConvert then returns false.
                _ConvertMethodCatalogValue = (ConvertMethodCatalogEnum)selection;
                (Convert as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region MethodSelectedInput
        /// <summary>
        /// Sets the geometry method from the command parameter. Switching away from ImportEDR
        /// clears the import path, so an earlier file cannot keep Convert enabled.
        /// </summary>
        private void SelectMethodUser(Object args)
        {
            Int32 selection;
            if (Int32.TryParse(args.ToString(), out selection))
            {
                SizingMethodUser = (SizeGeometryMethodEnum)(Int16)selection;
                if (selection != (Int32)SizeGeometryMethodEnum.ImportEDR)
                {
                    ImportFilePath = string.Empty;
                }
                (Convert as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();

               
            }
        }
        /// <summary>
        /// Sets the size-exchanger method. Choosing a method below TemplateTable empties the
        /// template path, and the browse commands are refreshed afterwards.
        /// </summary>
        private void SelectMethod(Object args)
        {
            Int32 selection;
            if (Int32.TryParse(args.ToString(), out selection))
            {
                if (selection < (Int32)SizeInteractiveMethodEnum.TemplateTable)
                {
                    TemplateFilePath=string.Empty;
                }

                _sizingMethod = (SizeInteractiveMethodEnum)(Int16)selection;
                (ImportBrowse as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();
                (TemplateBrowse as BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand).RaiseCanExecuteChanged();
                
            }
        }
        #endregion
        #region Template
        /// <summary>
        /// An empty result from OpenFileDlg means the user cancelled, so the previous template path
        /// is kept.
        /// </summary>
        private void BrowseTemplate()
        {
            String strFilter = Localization.HysysShellRes.EDRTemplateFilter;
            String filepath=OpenFileDlg(strFilter);
            if (filepath != string.Empty)
            {
                TemplateFilePath = filepath;
            }
            
        }
        /// <summary>
        /// Same as BrowseTemplate but with the import filter; a cancel keeps the previous import
        /// path.
        /// </summary>
        private void BrowseImport()
        {
            String strFilter = Localization.HysysShellRes.EDRImportFilter;
            String filepath = OpenFileDlg(strFilter);
            if (filepath != string.Empty)
            {
                ImportFilePath = filepath;
            }

        }

        /// <summary>
        /// Loops on the open dialog. Cancel breaks out and returns an empty string. An accepted
        /// file is kept only if an application element names the program matching _exchangerType.
        /// Otherwise a message is shown and the dialog reopens. For example, with HeatExOpObject, a
        /// file whose application name is "Acol" shows the Tasc message and prompts again.
        /// </summary>
        private String OpenFileDlg(String strFilter)
        {
            String filepath=string.Empty;
            bool bOk = false;

            Microsoft.Win32.OpenFileDialog dlgOpen = new Microsoft.Win32.OpenFileDialog();

            dlgOpen.Filter = strFilter;

            do
            {
                if (dlgOpen.ShowDialog() == true)
                {
                    // Any chosen file is parsed as XML. A non-XML file, or an <application>
                    // element with no name attribute, shows the incompatibility message.
                    XDocument document = null;
                    try
                    {
                        document = XDocument.Load(dlgOpen.FileName);
                    }
                    catch (System.Xml.XmlException)
                    {
                    }
                    // Descendants searches every depth below the root, so the application element
                    // need not be a direct child.
                    var apps = document != null ? document.Root.Descendants("application") : Enumerable.Empty<XElement>();
                    foreach (XElement element in apps)
                    {

                        string name = (string)element.Attribute("name");
                        if ((name == "Tasc" && _exchangerType == "HeatExOpObject") ||
                            (name == "Acol" && _exchangerType == "AirCoolerOpObject") ||
                            (name == "Aple" && _exchangerType == "PlateOpObject"))
                        {
                            bOk = true;
                            filepath = dlgOpen.FileName;
                            break;
                        }
                    }
                    if (!bOk)
                    {
                        // An exchanger type outside the three known values leaves the message
                        // empty, but the box still appears and the loop still repeats.
                        string strMessage = string.Empty;
                        if (_exchangerType == "HeatExOpObject")
                        {
                            strMessage = Localization.HysysShellRes.EDR_FileNotCompatible_Tasc;
                        }else if(_exchangerType == "AirCoolerOpObject")
                        {
                            strMessage = Localization.HysysShellRes.EDR_FileNotCompatible_Acol;
                        }
                        else if (_exchangerType == "PlateOpObject")
                        {
                            strMessage = Localization.HysysShellRes.EDR_FileNotCompatible_Plate;
                        }

                        MessageBox.Show(View as Window, strMessage, 
                                        Localization.HysysShellRes.EDR_FileNotCompatible_Caption, MessageBoxButton.OK);
                    }
                }
                else
                    break;
            }
            while (!bOk);
            return filepath;
        }

        /// <summary>
        /// The template browse is enabled only for methods strictly above TemplateTable, matching
        /// the branch in CanConvert that requires a template file.
        /// </summary>
        private Boolean TemplateCanBrowse()
        {
            return _sizingMethod > SizeInteractiveMethodEnum.TemplateTable;
        }

        private Boolean ImportCanBrowse()
        {
            return SizingMethodUser == SizeGeometryMethodEnum.ImportEDR;
        }

        #endregion

        #region command

        /// <summary>
        /// Each getter builds a new command instance on every read.
        /// </summary>
        public ICommand ConvertMethodCatalogCommand
        {
            get { return new DelegateCommand<Object>(ConvertMethodCatalog); }
        }
        public ICommand MethodSelectedUserInput
        {
            get { return new DelegateCommand<Object>(SelectMethodUser); }
        }
	    public ICommand MethodSelected
	    {
            get { return new DelegateCommand<Object>(SelectMethod); }
	    }
        public ICommand TemplateBrowse
        {
            get { return new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand(BrowseTemplate, TemplateCanBrowse); }
        }

        public ICommand ImportBrowse
        {
            get { return new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand(BrowseImport, ImportCanBrowse); }
        }
        public ICommand Convert
        {
            get { return new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand(DoConvert, CanConvert); }
        }
        public ICommand Cancel
        {
            get { return new BelneLia.Visualisation.Controls.Support.Commands.RelayActionCommand(DoCancel); }
        }

        public ICommand ClearOutletUserInput
        {
            get { return new DelegateCommand<Object>(CancelOutlets); }
        }

        #region ConvertCommand

        /// <summary>
        /// Setting DialogResult to true ends ShowDialog with true. View must already be the window,
        /// which OnViewModelPropertyChanged ensures.
        /// </summary>
        private void DoConvert()
        {
            Window _view = View as Window;
            _view.DialogResult = true;
            _view.Close();
        }

        /// <summary>
        /// In the specify group, InputKeyGeometry always passes, while ImportEDR needs an existing
        /// file ending in ".EDR" (case ignored); for example, file.edr passes and file.txt fails.
        /// In the size group, methods below TemplateTable pass, and methods above it need an
        /// existing ".EDT" or ".EDR" template.
        /// </summary>
        private Boolean CanConvert()
        {
            bool result = false;
            if (_ConvertMethodCatalogValue == ConvertMethodCatalogEnum.SpecifyExcahngerGeometry)
            {
               result =  ((SizingMethodUser == SizeGeometryMethodEnum.InputKeyGeometry) ||
                    (SizingMethodUser == SizeGeometryMethodEnum.ImportEDR && File.Exists(_importfilepath) &&
                     _importfilepath.EndsWith(".EDR", StringComparison.OrdinalIgnoreCase)));

                  
            }else if (_ConvertMethodCatalogValue == ConvertMethodCatalogEnum.SizeExchchanger)
            {
              result =  (_sizingMethod < SizeInteractiveMethodEnum.TemplateTable ||
                    (_sizingMethod > SizeInteractiveMethodEnum.TemplateTable &&
                     File.Exists(_templatefilepath) && (_templatefilepath.EndsWith(".EDT", StringComparison.OrdinalIgnoreCase) || _templatefilepath.EndsWith(".EDR", StringComparison.OrdinalIgnoreCase))));

              return result;


            }
            return result;
          
        }
        #endregion

        #region CancelCommand
        /// <summary>
        /// Closes with DialogResult false, so the dialog's caller sees a cancel.
        /// </summary>
        private void DoCancel()
        {
            Window _view = View as Window;
            _view.DialogResult = false;
            _view.Close();
        }

        /// <summary>
        /// Boolean.TryParse writes false to its out argument when parsing fails, so an unparsable
        /// parameter turns clearing off. No change notification is raised.
        /// </summary>
        private void CancelOutlets(Object args)
        {
            Boolean.TryParse(args.ToString(), out this._clearOutlet);

        } 

        #endregion
        #endregion

    }

    public partial class EdrConvertRigorous : Window
	{
	    /// <summary>
	    /// Its change callback makes the new view model both the DataContext and the owner of View.
	    /// </summary>
	    public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(EdrConvertRigorousViewModel), typeof(EdrConvertRigorous), new FrameworkPropertyMetadata(null, OnViewModelPropertyChanged));
		/// <summary>
		/// ViewModel is assigned before InitializeComponent, so DataContext is already set when the
		/// XAML bindings are created.
		/// </summary>
		public EdrConvertRigorous(String exchangerType, EdrConvertRigorousDialogType dialogType)
		{
			this.ViewModel = new EdrConvertRigorousViewModel(exchangerType, dialogType);
			InitializeComponent();
		    this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, OnHelpExecuted));
		    // Focuses the window each time it is activated; Closed removes that handler again.
		    Activated += EdrConvertRigorous_Activated;
			Closed += EdrConvertRigorous_Closed;
		}

		private void EdrConvertRigorous_Activated(object sender, EventArgs e)
		{
			this.Focus();
		}

		private void EdrConvertRigorous_Closed(object sender, EventArgs e)
		{
			Activated -= EdrConvertRigorous_Activated;	
		}
		/// <summary>
		/// Unity's Dependency attribute lets the container inject this property when it builds up
		/// the window, replacing the instance the constructor set.
		/// </summary>
		[Dependency]
		public EdrConvertRigorousViewModel ViewModel
		{
			get { return GetValue(ViewModelProperty) as EdrConvertRigorousViewModel; }
			set { SetValue(ViewModelProperty, value); }
		}

		/// <summary>
		/// A null new value is ignored, leaving the previous DataContext and View in place.
		/// </summary>
		private static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			EdrConvertRigorous _view = d as EdrConvertRigorous;

			if (args.NewValue != null)
			{
				_view.DataContext = args.NewValue;
			    (args.NewValue as EdrConvertRigorousViewModel).View = _view;
			}
		}

	    /// <summary>
	    /// Resolves the help agent from the main shell window's Unity container. If no agent is
	    /// registered, F1 does nothing.
	    /// </summary>
	    void OnHelpExecuted(object sender, ExecutedRoutedEventArgs args)
	    {
	        Application app = Application.Current;
	        Window view =app.MainWindow;
	        BelneLia.Visualisation.CommonShell.CommonShellWindow shell = view as BelneLia.Visualisation.CommonShell.CommonShellWindow;
	        IUnityContainer container = shell.Container;
            var edrActivationAgent = container.TryResolve<IEdrActivationAgent>();
            if (edrActivationAgent != null)
            {
                edrActivationAgent.ShowHelp((int)ActivationDashboardHelpTopics.EdrConvertToRigorous);
            }
        }
    }
}
