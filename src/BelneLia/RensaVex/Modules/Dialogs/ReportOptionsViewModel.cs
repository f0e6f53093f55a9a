/*
 * View model for report options, binding each option to one named value on the object the root
 * viewable has attached under "ConfigMgr.100". The constructor stores that object's handle.
 * CreateOptions uses the handle to create one HysysBooleanVariable or HysysTextVariable per
 * option, exposes each through a notifying property and adds it to the base class's _values
 * collection. LogoImage has no backing field and is read from the application session's
 * configuration each time it is requested. SelectLogoCommand sends a message through the handle
 * and then signals LogoImage so bound controls fetch the new value.
 */
using System;
using BelneLia.RensaVex.Infrastructure;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class ReportOptionsViewModel : OptionChildViewModel
    {
        public ReportOptionsViewModel(IUnityContainer container) : base(container) 
        {
            // The handle is taken from the same attached object the report options window uses, so
            // both work on one configuration object.
            BelneLia.RensaVex.Infrastructure.IHysysViewable root = container.Resolve<IHysysViewableCreator>().GetRootViewable();
            IHysysViewable handleBase = root.GetAttachedObject("ConfigMgr.100", false);
            
            // CreateOptions builds every variable from Handle, so it only yields usable variables
            // once this assignment has run.
            this.Handle = handleBase.ViewableHandle();
        }

        /// <summary>
        /// Each call creates 15 new variables (13 boolean and 2 text) and appends all of them to
        /// _values; nothing here clears _values first, so a second call leaves duplicates.
        /// </summary>
        protected override void CreateOptions()
        {
            // Every boolean option uses a path beginning "ExtraData.1." and both text options use
            // "ExtraData.2."; the bracketed part is the option's own name.
            this.UseDelimiting = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportTextIsDelimited)");
            // Adding to _values is what brings a variable into the base class's handling of the
            // whole option set; a variable created but not added would exist only as a property.
            this._values.Add(UseDelimiting);

            this.IndicateUserSpecifiedText = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportUserSpecifiedInTextForm)");
            this._values.Add(IndicateUserSpecifiedText);
            
            this.TitleVisible = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportDelimitedTitleOn)");
            this._values.Add(TitleVisible);

            this.HeaderVisible = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportDelimitedHeaderOn)");
            this._values.Add(HeaderVisible);

            this.FooterVisible = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportDelimitedFooterOn)");
            this._values.Add(FooterVisible);

            this.FieldsPadded = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportDelimitedPaddingOn)");
            this._values.Add(FieldsPadded);

            this.DisableWrapping = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportDelimitedNoWrapLimit)");
            this._values.Add(DisableWrapping);

            this.Shading = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportShading)");
            this._values.Add(Shading);

            this.LineNumbers = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportLineNumbers)");
            this._values.Add(LineNumbers);

            this.ThickBorders = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportThickBorders)");
            this._values.Add(ThickBorders);

            this.NewPage = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportStartDatasheetOnNewPage)");
            this._values.Add(NewPage);

            this.UserSpecified = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(ReportUserSpecifiedIndicator)");
            this._values.Add(UserSpecified);

            this.FSInfoInDataSheet = new HysysBooleanVariable(this.UnityContainer, Handle, "ExtraData.1.(IncludeFlowSheetInfoInDataSheet)");
            this._values.Add(FSInfoInDataSheet);

            // Declared as HysysTextVariable, but stored through a HysysVariable property like the
            // boolean options, so bindings see one common type for all fifteen.
            this.CompanyName = new HysysTextVariable(this.UnityContainer, Handle, "ExtraData.2.(ReportCompanyName)");
            this._values.Add(CompanyName);

            this.CompanyLocation = new HysysTextVariable(this.UnityContainer, Handle, "ExtraData.2.(ReportCompanyLocation)");
            this._values.Add(CompanyLocation);
        }
        
        /// <summary>
        /// Backing field for UseDelimiting; every option below repeats this field-plus-property
        /// pattern.
        /// </summary>
        private HysysVariable _useDelimiting;

        public HysysVariable UseDelimiting
        {
            get { return this._useDelimiting; }
            // The setter is private, so only CreateOptions assigns the option, and the change
            // notice lets already-bound controls switch to the newly created variable object.
            private set
            {
                this._useDelimiting = value;
                OnPropertyChanged("UseDelimiting");
            }
        }

        private HysysVariable _indicateUserSpecifiedText;

        public HysysVariable IndicateUserSpecifiedText
        {
            get { return this._indicateUserSpecifiedText; }
            private set
            {
                this._indicateUserSpecifiedText = value;
                OnPropertyChanged("IndicateUserSpecifiedText");
            }
        }

        private HysysVariable _titleVisible;

        public HysysVariable TitleVisible
        {
            get { return this._titleVisible; }
            private set
            {
                this._titleVisible = value;
                OnPropertyChanged("TitleVisible");
            }
        }

        private HysysVariable _headerVisible;

        public HysysVariable HeaderVisible
        {
            get { return this._headerVisible; }
            private set
            {
                this._headerVisible = value;
                OnPropertyChanged("HeaderVisible");
            }
        }

        private HysysVariable _footerVisible;

        public HysysVariable FooterVisible
        {
            get { return this._footerVisible; }
            private set
            {
                this._footerVisible = value;
                OnPropertyChanged("FooterVisible");
            }
        }

        private HysysVariable _fieldsPadded;

        public HysysVariable FieldsPadded
        {
            get { return this._fieldsPadded; }
            private set
            {
                this._fieldsPadded = value;
                OnPropertyChanged("FieldsPadded");
            }
        }

        private HysysVariable _disableWrapping;

        public HysysVariable DisableWrapping
        {
            get { return this._disableWrapping; }
            private set
            {
                this._disableWrapping = value;
                OnPropertyChanged("DisableWrapping");
            }
        }

        private HysysVariable _shading;

        public HysysVariable Shading
        {
            get { return this._shading; }
            private set
            {
                this._shading = value;
                OnPropertyChanged("Shading");
            }
        }

        private HysysVariable _lineNumbers;

        public HysysVariable LineNumbers
        {
            get { return this._lineNumbers; }
            private set
            {
                this._lineNumbers = value;
                OnPropertyChanged("LineNumbers");
            }
        }

        private HysysVariable _thickBorders;

        public HysysVariable ThickBorders
        {
            get { return this._thickBorders; }
            private set
            {
                this._thickBorders = value;
                OnPropertyChanged("ThickBorders");
            }
        }
       
        private HysysVariable _newPage;

        public HysysVariable NewPage
        {
            get { return this._newPage; }
            private set
            {
                this._newPage = value;
                OnPropertyChanged("NewPage");
            }
        }

        private HysysVariable _userSpecified;

        public HysysVariable UserSpecified
        {
            get { return this._userSpecified; }
            private set
            {
                this._userSpecified = value;
                OnPropertyChanged("UserSpecified");
            }
        }

        /// <summary>
        /// The field's casing differs from the property's; only the string passed to
        /// OnPropertyChanged has to match the property name.
        /// </summary>
        private HysysVariable _FSInfoInDatasheet;

        public HysysVariable FSInfoInDataSheet
        {
            get { return this._FSInfoInDatasheet; }
            private set
            {
                this._FSInfoInDatasheet = value;
                // This string must read "FSInfoInDataSheet" exactly, matching the property, or
                // bindings to it will not refresh.
                OnPropertyChanged("FSInfoInDataSheet");
            }
        }

        private HysysVariable _companyName;

        public HysysVariable CompanyName
        {
            get { return this._companyName; }
            private set
            {
                this._companyName = value;
                OnPropertyChanged("CompanyName");
            }
        }

        private HysysVariable _companyLocation;

        public HysysVariable CompanyLocation
        {
            get { return this._companyLocation; }
            private set
            {
                this._companyLocation = value;
                OnPropertyChanged("CompanyLocation");
            }
        }
        

        /// <summary>
        /// With no cached value, every binding read resolves the session and asks for
        /// "ReportCompanyLogo" again, so the result always reflects the current configuration.
        /// </summary>
        public string LogoImage
        {
            get
            {

                IHysysAppSession hysyssession = UnityContainer.Resolve<IHysysAppSession>();
                return hysyssession.GetConfigString("ReportCompanyLogo");
            }
        }

        private DelegateCommand<object> _selectLogoCommand;

        public ICommand SelectLogoCommand
        {
            get
            {
                // The command is created on first access and then reused, so every binding shares
                // one instance; no can-execute delegate is supplied.
                if (_selectLogoCommand == null)
                {
                    _selectLogoCommand = new DelegateCommand<object>(this.Executed_SelectLogoCommand);
                }
                return _selectLogoCommand;
            }
        }
        
        private void Executed_SelectLogoCommand(Object arg)
        {

            // The message "SelectCompanyLogo" is sent to the object behind Handle, with empty
            // strings for the other two arguments.
            HysysMessageCommand msgcmd = new HysysMessageCommand(this.UnityContainer, this.Handle, "", "SelectCompanyLogo", "");
            msgcmd.Execute(arg);
            // The notice is raised after Execute returns, so the binding re-reads LogoImage and
            // picks up whatever the configuration string holds by then.
            OnPropertyChanged("LogoImage");

        }

        #region ICommand CommandDatablocksSelectAll
        /// <summary>
        /// Command to select all options.
        /// </summary>
        public ICommand CommandDatablocksSelectAll
        {
            get
            {
                return null;
            }
        }
        #endregion
        #region ICommands
        /// <summary>
        /// Command to invert the selection of all options.
        /// </summary>
        public ICommand CommandDatablocksInvertSelect
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
