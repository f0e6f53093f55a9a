/*
 * Loads a palette definition from an XML resource string into a layout object and turns each
 * listed operation into a live model bound to a screen handle. It then sorts those models into the
 * lists a palette view binds to. CreateFromResource reads the resource and CreateFromXML
 * deserializes it and runs PostDeserialize, which adds extension unit operations from the session
 * and wires each model's variables, command, icon, tooltip and description. A first Filter call
 * then picks the default category for the screen's flowsheet type. Flowsheet type, selected
 * category, search text and sort order are shared fields, so setting SelectedCategory,
 * FilteringText, Ordering or ViewAsList rebuilds the displayed lists from AllPaletteOperations.
 * UpdateScreenSubject later moves every model's variables and command to a new screen handle.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Localization;
using RensaVexUnmanagedWrapper;
using HysysShell.Images;
using ExceptionHelper = BelneLia.RensaVex.Infrastructure.ExceptionHelper;

namespace BelneLia.RensaVex.Modules.NewHysysPalette 
{

    /// <summary>
    /// Root of the serialized palette. Public fields and public properties not marked XmlIgnore
    /// come from the XML. The display lists are rebuilt at run time by Filter and are never read
    /// from the XML.
    /// </summary>
    [XmlRoot("PaletteModel")]
    public class PaletteLayout : INotifyPropertyChanged
    {
        #region "ctor"
        /// <summary>
        /// XmlSerializer needs this parameterless constructor. A layout built this way has no
        /// container, screen or wired models until PostDeserialize runs, which CreateFromXML does.
        /// </summary>
        public PaletteLayout() 
        { 
        
        }                

        #endregion

        #region "Methods"

        /// <summary>
        /// Double clicking opens the operation
        /// </summary>
        public bool MouseDoubleClicked(PaletteOperationModel model)
        {
            // Stays false for a null model or for a model whose MessageCommand was never created
            // by SetUpModel.
            bool ret = false;
            if (model != null)
            {
                if (model.MessageCommand != null)
                {
                    // Runs the command built in SetUpModel, which sends the model's Message to the
                    // current screen handle.
                    model.MessageCommand.Execute(null);
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Ask each variable on the model to refresh itself. Call this whenever the screen is updated in some way
        /// </summary>
        public void OnUpdateDisplayEvent()
        {
            
            // Control-type models are never placed in FilteredPaletteOperations, so they are
            // refreshed through the three special lists below. Models hidden by the current
            // flowsheet, category or text filter are not refreshed at all.
            foreach (var model in this.FilteredPaletteOperations)
            {
                if (model.IsSelectedVariable != null)
                {
                    model.IsSelectedVariable.Refresh();
                }
                if (model.IsVisibleVariable != null)
                {
                    model.IsVisibleVariable.Refresh();
                }
            }
            foreach (var model in this.StreamPaletteOperations)
            {
                if (model.IsSelectedVariable != null)
                {
                    model.IsSelectedVariable.Refresh();
                }
                if (model.IsVisibleVariable != null)
                {
                    model.IsVisibleVariable.Refresh();
                }
            }
            foreach (var model in this.ControlPaletteOperations)
            {
                if (model.IsSelectedVariable != null)
                {
                    model.IsSelectedVariable.Refresh();
                }
                if (model.IsVisibleVariable != null)
                {
                    model.IsVisibleVariable.Refresh();
                }
            }
            foreach (var model in this.FlowsheetPaletteOperations)
            {
                if (model.IsSelectedVariable != null)
                {
                    model.IsSelectedVariable.Refresh();
                }
                if (model.IsVisibleVariable != null)
                {
                    model.IsVisibleVariable.Refresh();
                }
            }
        }

        /// <summary>
        /// pss must not be null, because its Handle is read for every model.
        /// </summary>
        public void UpdateScreenSubject(PaletteScreenSubject pss)
        {
            this.SubjectScreen = pss;
            // Walks the master list rather than the filtered lists, so models that are currently
            // hidden also follow the new handle.
            foreach (var model in AllPaletteOperations)
            {
                this.RefreshModelHandle(model, pss.Handle);
            }
        }

        #endregion

        #region "Properties"
        //these aren't serialised back to XML so must be repopulated by altering the SelectedCategory/Property
        private bool _ViewAsList = false;
        [XmlIgnore]
        public bool ViewAsList { get { return _ViewAsList; }
                                                                                set { 
            // The change notification is raised before Ordering is reset. Resetting Ordering runs
            // UpdateFilteredModels through its setter.
            _ViewAsList = value;
            OnPropertyChanged("ViewAsList");
            //reset ordering if we leave list view
            if (_ViewAsList == false)
            {
                Ordering = SortOrder.None;
            }
        } }


        /// <summary>
        /// Starts empty, which leaves the Filter result unnarrowed.
        /// </summary>
        private string _filterText = String.Empty;
        [XmlIgnore]
        public string FilteringText
        {
            get { return _filterText; }
            set 
            {
                // Filtering re-runs only when the text actually changes, but the change
                // notification is raised on every set.
                if (_filterText != value)
                {
                    _filterText = value;
                    UpdateFilteredModels();
                } 
                OnPropertyChanged("FilteringText"); 
            }
        }

        /// <summary>
        /// Always starts from a full Filter pass for the stored flowsheet type and category. The
        /// flowsheet type is unchanged, so Filter leaves the category list alone. Only then is the
        /// result narrowed by text.
        /// </summary>
        public void UpdateFilteredModels()
        {
            // Load all the models for this flowsheet and cat. filter
            this.Filter(this._flowsheetType, this._selectedCategory);
            if (!String.IsNullOrEmpty(_filterText))
            {
                // A model is kept when its tooltip contains the text, ignoring case. A null or
                // empty tooltip never matches.
                List<PaletteOperationModel> filteredByTooltip =
                    _filteredPaletteOperations.Where(model => string.IsNullOrEmpty(model.ToolTip) == false &&
                                                              !(model.ToolTip.IndexOf(_filterText,
                                                                  StringComparison.OrdinalIgnoreCase) < 0)).ToList();
                List<PaletteOperationModel> filteredByDesc =
                    _filteredPaletteOperations.Where(
                            model =>
                                string.IsNullOrEmpty(model.Description) == false &&
                                !(model.Description.IndexOf(_filterText, StringComparison.OrdinalIgnoreCase) < 0)).ToList
                        ();

                // Union keeps the tooltip matches first, in their sorted order, and then appends
                // description-only matches, dropping any model already taken. For example, with
                // text "pump" and sorted models [Pump A, Valve whose description mentions pumps,
                // Pump B], the result is [Pump A, Pump B, Valve].
                var filteredModels = filteredByTooltip.Union(filteredByDesc);
                // Clearing is safe even though Union is lazy, because both sources were copied
                // into lists with ToList before the clear.
                _filteredPaletteOperations.Clear();

                // refilter based on the above criteria
                foreach (PaletteOperationModel pom in filteredModels)
                {
                    _filteredPaletteOperations.Add(pom);
                }
            }
        }

        /// <summary>
        /// All the different category filters set in the xml - *note this set is for all flowsheets (common) - It is not local to this palette screen
        /// </summary>
        private Collection<CategoryFilter> _categories = new Collection<CategoryFilter>();
        /// <summary>
        /// Entries are matched by FilterName in FindCategoryByName. The private setter is unused by
        /// the serializer, which fills this collection through its getter.
        /// </summary>
        public Collection<CategoryFilter> Categories
        {
            get { return _categories; }
            private set { _categories = value; }
        }

        /// <summary>
        /// Filled by Filter from models whose SpecialControlType ends in "Control". This list and
        /// the flowsheet list are plain Collections, so adds and clears raise no change
        /// notifications.
        /// </summary>
        [XmlIgnore]
        public Collection<PaletteOperationModel> ControlPaletteOperations { get { return _controlPaletteOperations; } }
        [XmlIgnore]
        public ObservableCollection<PaletteOperationModel> StreamPaletteOperations { get { return _streamPaletteOperations; } }
        [XmlIgnore]
        public Collection<PaletteOperationModel> FlowsheetPaletteOperations { get { return _flowsheetPaletteOperations; } }
        /// <summary>
        /// Holds the category-, text- and order-filtered models that the palette shows. It is an
        /// ObservableCollection, so every Clear and Add reaches bound views.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<PaletteOperationModel> FilteredPaletteOperations { get { return _filteredPaletteOperations; } }
        /// <summary>
        /// Holds localized category names in Priority order and is rebuilt only when the flowsheet
        /// type changes.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<String> FilteredCategories { get { return _filteredCategories; } }

        /// <summary>
        /// Uses the xml data to filter the palette models using the selected item from a drop down combo box
        /// </summary>
        private string _selectedCategory;
        /// <summary>
        /// Holds a localized category name, because Filter compares it against localized names.
        /// </summary>
        public string SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                // A null value or the current value skips filtering. The value goes straight to
                // Filter, so the result is the full category set without FilteringText narrowing.
                if (_selectedCategory != value && value != null)
                {
                    _selectedCategory = value;
                    this.Filter(this._flowsheetType, this._selectedCategory);
                }
                OnPropertyChanged("SelectedCategory");
            }
        }

        /// <summary>
        /// Read by CreateFromResource to find the default category for the screen's flowsheet type.
        /// </summary>
        [XmlArrayItem("FlowsheetTypesFilter")]
        public Collection<FlowsheetTypesFilter> FlowsheetTypes = new Collection<FlowsheetTypesFilter>();

        /// <summary>
        /// Master list of every operation. Filter reads it but never clears it. AddCustomUnitOps
        /// may replace entries' object codes, remove entries or append new ones before SetUpModel
        /// wires them all.
        /// </summary>
        [XmlArray("PaletteOperations")]
        [XmlArrayItem("PaletteOperationModel")]
        public Collection<PaletteOperationModel> AllPaletteOperations = new Collection<PaletteOperationModel>();

        private Collection<PaletteOperationModel> _controlPaletteOperations = new Collection<PaletteOperationModel>();
        private ObservableCollection<PaletteOperationModel> _streamPaletteOperations = new ObservableCollection<PaletteOperationModel>();
        private Collection<PaletteOperationModel> _flowsheetPaletteOperations = new Collection<PaletteOperationModel>();
        private ObservableCollection<PaletteOperationModel> _filteredPaletteOperations = new ObservableCollection<PaletteOperationModel>();
        private ObservableCollection<string> _filteredCategories = new ObservableCollection<string>();
        /// <summary>
        /// Filter compares the incoming type with this field and rebuilds the category list only
        /// when they differ.
        /// </summary>
        private string _flowsheetType;

        //keeps track of sort order
        internal enum SortOrder
        {
            None,
            Ascending,
            Descending
        }
        private SortOrder _ordering;
        /// <summary>
        /// Every set re-runs filtering, even when the value is unchanged. None sorts by
        /// DisplayPriority, and the other two values sort by ToolTip.
        /// </summary>
        internal SortOrder Ordering
        {
            get { return _ordering; }
            set { _ordering = value;
                UpdateFilteredModels();
            }
        }

        /// <summary>
        /// Used to resolve the session in AddCustomUnitOps and passed to every variable and
        /// command. It is set only in PostDeserialize.
        /// </summary>
        [XmlIgnore]
        private IUnityContainer Container { get; set; }

        /// <summary>
        /// Its Handle is what SetUpModel binds new variables and commands to. UpdateScreenSubject
        /// replaces it.
        /// </summary>
        [XmlIgnore]
        private PaletteScreenSubject SubjectScreen { get; set; }
        #endregion
        #region "Private methods"

        /// <summary>
        /// Filter the display entirely using a flowsheet and category string - this is the main worker
        /// </summary>
        public void Filter(string flowsheetType, string categoryType)
        {
            // Stays null unless the flowsheet type changed. Being null means the category list is
            // left as it is.
            ObservableCollection<CategoryFilter> availableCategories = null;
            if (flowsheetType != _flowsheetType)
            {
                this._filteredCategories.Clear();
                this._flowsheetType = flowsheetType;
                availableCategories = new ObservableCollection<CategoryFilter>();
            }
            // Assigned directly, so no SelectedCategory change notification is raised from here.
            _selectedCategory = categoryType;

            // All four display lists are emptied before each rebuild, so each call starts from
            // AllPaletteOperations alone.
            this._streamPaletteOperations.Clear();
            this._controlPaletteOperations.Clear();
            this._flowsheetPaletteOperations.Clear();
            this._filteredPaletteOperations.Clear();
            //Must use observable collection if ordering otherwise OrderBy corrupts foreach below
            ObservableCollection<PaletteOperationModel> allFilteredModels = new ObservableCollection<PaletteOperationModel>();

            // Special controls are matched by suffix. "streamControl" and "flowsheetControl" each
            // get their own list, and any other name ending in "Control" goes to the control list.
            // These models skip category filtering and never appear in the filtered list.
            foreach (PaletteOperationModel pom in AllPaletteOperations)
            {
                if (!string.IsNullOrEmpty(pom.SpecialControlType) &&
                    pom.SpecialControlType.EndsWith("Control"))
                {
                    //keep them apart
                    if (pom.SpecialControlType.EndsWith("streamControl"))
                    {
                        StreamPaletteOperations.Add(pom);
                    }
                    else if (pom.SpecialControlType.EndsWith("flowsheetControl"))
                    {
                        FlowsheetPaletteOperations.Add(pom);
                    }
                    else
                    {
                        ControlPaletteOperations.Add(pom);
                    }
                    continue;
                }
                // FlowsheetFilters and CategoryFilters are parallel comma lists. The position of
                // the flowsheet type picks the category. For example, "Steady,Dynamic" with
                // "Columns,Vessels" and the type "Dynamic" gives index 1, which is "Vessels". A
                // model that does not list the type is skipped.
                int fsIndex = Array.IndexOf(pom.FlowsheetFilters.Split(','), flowsheetType);
                if (fsIndex != -1)
                {
                    string[] separatedFilters = pom.CategoryFilters.Split(',');
                    // A single category applies to every listed flowsheet. For example,
                    // "Steady,Dynamic" with "Columns" resets the index to 0 and gives "Columns".
                    if (separatedFilters.Count() == 1) fsIndex = 0;
                    // The localized name is what categoryType is compared with, so callers pass
                    // localized names rather than FilterName values.
                    string localizedCatName = FindLocalizedCategoryName(separatedFilters[fsIndex]);
                    CategoryFilter selectedCategory = FindCategoryByName(separatedFilters[fsIndex]);
                    // FindCategoryByName returns the shared instance from Categories, so Contains
                    // stops duplicates. An unknown name gives null, which localizes to an empty
                    // string.
                    if (availableCategories != null && !availableCategories.Contains(selectedCategory))
                    {
                        availableCategories.Add(selectedCategory);
                    }
                    //filter on the specific category AND 'All',
                    if (_selectedCategory == this.FindLocalizedCategoryName("All") ||
                        (separatedFilters.Count() > fsIndex &&
                         localizedCatName == categoryType))
                    {
                        // The localized "All" selection accepts every model listed for this
                        // flowsheet, whatever its own category.
                        allFilteredModels.Add(pom);
                    }
                }
            }

            //add "All" then prioritize
            if (availableCategories != null)
            {
                // "All" is added after the scan and then takes its place by Priority like the
                // others. OrderBy is stable, so equal priorities keep their insertion order.
                availableCategories.Add(FindCategoryByName("All"));
                IOrderedEnumerable<CategoryFilter> orderedCategories =
                    availableCategories.OrderBy(category => category.Priority);
                foreach (CategoryFilter category in orderedCategories)
                {
                    string localizedCategoryName = FindLocalizedCategoryName(category);
                    _filteredCategories.Add(localizedCategoryName);
                }
            }

            //as we've created an observable collection, can foreach it safely without the ordering messing it up
            if (this._ordering == SortOrder.None)
            {
                // The three sort branches are exclusive because Ordering holds a single value.
                foreach (PaletteOperationModel po in allFilteredModels.OrderBy(model => model.DisplayPriority))
                {
                    this._filteredPaletteOperations.Add(po);
                }
            }
            if (_ordering == SortOrder.Ascending)
            {
                // ToolTip here is the value SetUpModel resolved from a resource key or an object
                // type name.
                foreach (PaletteOperationModel po in allFilteredModels.OrderBy(model => model.ToolTip))
                {
                    this._filteredPaletteOperations.Add(po);
                }            
            }
            if (_ordering == SortOrder.Descending)
            {
                foreach (PaletteOperationModel po in allFilteredModels.OrderByDescending(model => model.ToolTip))
                {
                    this._filteredPaletteOperations.Add(po);
                }
            }
            
        }

        /// <summary>
        /// Turns a raw FilterName into its display name. CreateFromResource uses it to feed Filter
        /// a localized default category.
        /// </summary>
        public string FindLocalizedCategoryNameByCategoryName(string categoryName)
        {
            return FindLocalizedCategoryName(FindCategoryByName(categoryName));
        }
        /// <summary>
        /// Returns the first category whose FilterName matches exactly, or null when none does.
        /// </summary>
        private CategoryFilter FindCategoryByName(string categoryName)
        {
            CategoryFilter selectedCategory = null;
            if (Categories != null)
            {
                selectedCategory = Categories.FirstOrDefault(cat => cat.FilterName == categoryName);
            }
            return selectedCategory;
        }
        private string FindLocalizedCategoryName(CategoryFilter selectedCategory )
        {
            // Falls back to the raw FilterName when there is no localization key. A null category
            // gives an empty string.
            string localizedName = selectedCategory != null ? selectedCategory.FilterName : string.Empty;
            if (selectedCategory != null && !string.IsNullOrEmpty(selectedCategory.LocalizationKey)) 
            {
                // ResourceManager.GetString returns null when the key is missing from the
                // resources.
                localizedName = HysysPaletteResource.ResourceManager.GetString(selectedCategory.LocalizationKey);
            }
            return localizedName;
        }
        private string FindLocalizedCategoryName(string categoryName)
        {
            return FindLocalizedCategoryName(FindCategoryByName(categoryName));
        }

        /// <summary>
        /// Called from the factory create
        /// </summary>
        private void PostDeserialize(PaletteScreenSubject pss, IUnityContainer container )
        {
            // These must be set first, because AddCustomUnitOps resolves the session from
            // Container and SetUpModel binds to SubjectScreen.Handle.
            this.Container = container;
            this.SubjectScreen = pss;
            /*
             * now lets add the available custom unit ops defined by the existing palette
             */
            string currentFlowsheet = pss.Configuration;
            // The configuration name ends in "_xml", and stripping it gives the flowsheet type.
            // For example, "Steady_xml" becomes "Steady".
            string customFlowsheetType = currentFlowsheet.Substring(0,
                currentFlowsheet.Length - "_xml".Length);
            this.AddCustomUnitOps(customFlowsheetType, AllPaletteOperations);

            // Wiring runs after the custom ops are added, so appended extension models get
            // variables, commands and icons too.
            foreach (var model in AllPaletteOperations)
            {
                this.SetUpModel(model);
            }
        }

        /// <summary>
        /// Create the variable, icon and command behaviour of the palette model. 
        /// </summary>
        private void SetUpModel(PaletteOperationModel model)
        {
            if (model != null)
            {
                var mod = model;
                // The selection variable reads as true when the target holds this model's object
                // type code, and reads as false at 0. Its enabled state follows the Enable
                // moniker.
                var hsbVar =
                    new HysysBooleanVariable(Container, SubjectScreen.Handle, model.Target);
                hsbVar.EnabledMoniker = model.Enable;
                hsbVar.EnableOnFalse = model.EnableOnFalse;
                hsbVar.TrueValue = (double) CControlsHelper.ObjectTypeCode(model.StuckObject);
                hsbVar.FalseValue = 0;
                mod.IsSelectedVariable = hsbVar;

                if (model.Visible != null)
                {
                    // VisibleOnFalse swaps the values, so 0 reads as visible and 1 as hidden.
                    model.IsVisibleVariable =
                        new HysysBooleanVariable(Container, SubjectScreen.Handle, model.Visible)
                            {TrueValue = model.VisibleOnFalse ? 0 : 1, FalseValue = model.VisibleOnFalse ? 1 : 0};
                }

                // This command is what MouseDoubleClicked executes. It shares the Enable moniker
                // with the selection variable.
                model.MessageCommand =
                    new HysysMessageCommand(Container, SubjectScreen.Handle, "", model.Message, "")
                        {EnabledMoniker = model.Enable, EnableOnFalse = model.EnableOnFalse};

                model.IconImage = this.FindImage(model);

                // A localization key takes precedence over a name derived from the object type
                // code. If neither exists, the tooltip keeps any value from the XML or from
                // AddCustomUnitOps.
                if (!string.IsNullOrEmpty(model.ToolTipKey))
                {
                    model.ToolTip = HysysPaletteResource.ResourceManager.GetString(model.ToolTipKey);
                }
                else if (!string.IsNullOrEmpty(model.StuckObject))
                {
                    model.ToolTip = CControlsHelper.NameFromObjectTypeCode(model.StuckObject);
                }
                // UpdateFilteredModels searches this description as well as the tooltip.
                model.Description = this.FindDescription(model);
            }
        }

        /// <summary>
        /// Retargets only the parts that SetUpModel created and skips any that are null.
        /// </summary>
        private void RefreshModelHandle(PaletteOperationModel model, long handle)
        {
            if (model != null)
            {
                if (model.IsSelectedVariable != null)
                {
                    model.IsSelectedVariable.Handle = handle;
                }
                if (model.IsVisibleVariable != null)
                {
                    model.IsVisibleVariable.Handle = handle;
                }
                if (model.MessageCommand != null)
                {
                    model.MessageCommand.Handle = handle;
                }
            }
        }

        /// <summary>
        /// Find the image used by the specified model. Image defaults to ico, so specify or alter resource to find the image.
        /// </summary>
        private ImageSource FindImage(PaletteOperationModel model)
        {
            ImageSource ret = null;
            // A model without an Icon gets a null image.
            if (model.Icon != null)
            {
                // ExtensionIcon means Icon is a file path, ManagedIcon means it is a managed image
                // resource name, and otherwise it names a native resource icon.
                if (model.ExtensionIcon)
                {
                    ret = ImageResources.GetImageSourceFromFile(model.Icon);
                }
                else if (model.ManagedIcon)
                {
                    ret = ImageResources.GetImageSource(model.Icon);
                }
                else
                {
                    IntPtr hIcon = CControlsHelper.IconHandleFromResource(model.Icon);
                    // A zero handle means the resource icon was not found, and the image stays
                    // null.
                    if (hIcon != IntPtr.Zero)
                    {
                        //get the icon from the palettescreen resource icon, generate the png image source
                        using (System.Drawing.Icon icon = System.Drawing.Icon.FromHandle(hIcon))
                            ret = Imaging.CreateBitmapSourceFromHIcon(
                                icon.Handle,
                                new Int32Rect(0, 0, 32, 32),
                                BitmapSizeOptions.FromWidthAndHeight(32, 32));
                    }
                }
            }
            return ret;
        }

        private string FindDescription(PaletteOperationModel model)
        {
            // The key is the model ID with "Description" appended, so an ID of "Pump" looks up
            // "PumpDescription". A null ID gives an empty key.
            string stringKey = model.ID != null ? model.ID + "Description" : string.Empty;
            return HysysPaletteResource.ResourceManager.GetString(stringKey);
        }

        private void AddCustomUnitOps(string flowsheetType, Collection<PaletteOperationModel> listToAddTo)
        {
            /*
             must make sure there are some unit ops in the palette to be able to get a template model
             */
            if ( AllPaletteOperations.Count == 0)
                return;

            /*
             * add any linked ops to the palette
             */
            Collection<PaletteOperationModel> opsToRemove = new Collection<PaletteOperationModel>();
            // Extension objects are switched to their linked type code, and one whose link comes
            // back empty is marked for removal. Removal waits for the second loop because changing
            // a collection inside its own foreach throws.
            foreach (PaletteOperationModel model in listToAddTo)
            {
                if (model.StuckObject != null && model.ExtensionObject)
                {
                    string linkedTypeCode = RensaVexUnmanagedWrapper.CControlsHelper.LinkedObject( model.StuckObject );
                    // A link equal to the current code leaves the model untouched.
                    if ( !String.IsNullOrEmpty(linkedTypeCode) && linkedTypeCode != model.StuckObject)
                    {
                        model.StuckObject = linkedTypeCode;
                        model.ReleasedObject = linkedTypeCode;
                    }
                    else if ( String.IsNullOrEmpty(linkedTypeCode))
                    {
                        opsToRemove.Add(model);
                    }
                }
            }
            foreach (PaletteOperationModel model in opsToRemove)
            {
                listToAddTo.Remove( model );
            }

            /* Now do the custom ops */
            IHysysAppSession hysys = Container == null ? null : Container.Resolve<IHysysAppSession>();
            if (hysys != null)
            {
                /*the second call also returns the friendly name of each unit op*/
                string[] extTypeStrings = hysys.GetDerivedTypes("ExtensionUnitOperationObject", false);
                string[] extTypeNames = hysys.GetDerivedTypes("ExtensionUnitOperationObject", true);
                // nExtId starts at -1 and is incremented first in each pass, so it stays aligned
                // even when an empty type string is skipped.
                int nExtId = -1;
                foreach (string strExtUnitOp in extTypeStrings)
                {
                    nExtId++;
                    /* if we can't find the name, this sometimes indicates that the icon file is not available. Attempt to workaround this. */
                    if (!string.IsNullOrEmpty(strExtUnitOp))
                    {
                        PaletteOperationModel po = listToAddTo.FirstOrDefault(bl => bl.StuckObject == strExtUnitOp);
                        // Only extension types with no palette model, or with a model lacking an
                        // icon, go on to the icon search.
                        if (po == null || string.IsNullOrEmpty(po.Icon))
                        {
                            /* The default icon (if we don't have one at all in the resources) is 
                             * the palette user model icon */
                            string strFNFull = null;
                            string strFNShort = "";
                            try
                            {
                                // Selecting the extension by name lets its location be read back.
                                // The logged script command is then erased.
                                hysys.SendSpecTextToSession("ExtensionName.100", extTypeNames[nExtId]);
                                string strFN = hysys.GetSpecTextValueFromSession("ExtensionLocation.100");
                                hysys.WPFEraseLoggedScriptCommand();
                                if (!String.IsNullOrEmpty(strFN))
                                {
                                    // Icon files are tried beside the extension file in this
                                    // order, and the first one found wins. For example, a location
                                    // ending in "MyOp.dll" tries "MyOp.ico", then "MyOp.png", and
                                    // so on.
                                    string[] graphicsFileExtensions = {"ico", "png", "bmp", "jpg", "jpeg"};
                                    strFNShort = Path.GetFileNameWithoutExtension(strFN);
                                    // Keeps letters and digits only, so a file named "My-Op 2"
                                    // gives "MyOp2" for Name and ID.
                                    strFNShort = new string(strFNShort.Where(ch => Char.IsLetterOrDigit(ch)).ToArray());
                                    foreach (var extension in graphicsFileExtensions)
                                    {
                                        string iconFile = Path.ChangeExtension(strFN, extension);
                                        //some files have this signature on them but it does not help us so we remove it
                                        const string dframe = "file:///";
                                        // The prefix is stripped only when it starts the path.
                                        if (iconFile.IndexOf(dframe) == 0)
                                            iconFile = iconFile.Substring(dframe.Length);
                                        if (File.Exists(iconFile))
                                        {
                                            strFNFull = iconFile;
                                            break;
                                        }
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any failure in the session calls or file checks is logged with
                                // the extension type. The model then falls back to the managed
                                // user-model icon.
                                string strMsg = "HysysPaletteScreen.QueryExtensions at extension " + strExtUnitOp;
                                ExceptionHelper.Log(ex, Container, SystemEnvironment.ApplicationName, strMsg, true);
                                strFNFull = null; // this will make us use the palette user model icon
                            }

                            PaletteOperationModel newmodel = null;
                            if (po != null)
                            {
                                // ExtensionIcon and ManagedIcon are set as opposites, so FindImage
                                // loads either the found file or the managed default.
                                po.Icon = strFNFull == null ? "UserModel-32.ico" : strFNFull;
                                po.ExtensionIcon = strFNFull != null;
                                po.ManagedIcon = strFNFull == null;
                                // The friendly name fills the tooltip only when neither a tooltip
                                // nor a tooltip key is already set.
                                if (string.IsNullOrEmpty(po.ToolTip) && string.IsNullOrEmpty(po.ToolTipKey))
                                {
                                    po.ToolTip = extTypeNames[nExtId];
                                }
                            }
                            else
                            {
                                if (strFNFull == null)
                                {
                                    // A new model is placed under "ExternalModels" for the current
                                    // flowsheet type only. Its ID, taken from the short file name,
                                    // drives the description lookup.
                                    newmodel = new PaletteOperationModel
                                        {
                                            Target = ":Selection.400",
                                            ToolTip = extTypeNames[nExtId],
                                            Message = ":CreateAndView",
                                            Icon = "UserModel-32.ico",
                                            ManagedIcon = true,
                                            SupportsDrag = true,
                                            StuckObject = strExtUnitOp,
                                            ReleasedObject = strExtUnitOp,
                                            Name = strFNShort,
                                            CategoryFilters = "ExternalModels",
                                            FlowsheetFilters = flowsheetType,
                                            Enable = "SimCase.200:Boolean.702",
                                            ExtensionObject = true,
                                            ID = strFNShort
                                        };
                                }
                                else
                                {
                                    // Same as the model above, but it uses the found icon file and
                                    // sets a 36 by 36 size.
                                    newmodel = new PaletteOperationModel
                                        {
                                            Target = ":Selection.400",
                                            ToolTip = extTypeNames[nExtId],
                                            Width = 36,
                                            Height = 36,
                                            Message = ":CreateAndView",
                                            Icon = strFNFull,
                                            ExtensionIcon = true,
                                            SupportsDrag = true,
                                            StuckObject = strExtUnitOp,
                                            ReleasedObject = strExtUnitOp,
                                            Name = strFNShort,
                                            CategoryFilters = "ExternalModels",
                                            FlowsheetFilters = flowsheetType,
                                            Enable = "SimCase.200:Boolean.702",
                                            ExtensionObject = true,
                                            ID = strFNShort
                                        };
                                }
                            }
                            if (newmodel != null)
                            {
                                // Appending is safe here because the loop walks the session's type
                                // array, not listToAddTo.
                                listToAddTo.Add(newmodel);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populates a PaletteLayout with the values from the saved XML.
        /// </summary>
        public static PaletteLayout CreateFromResource(PaletteScreenSubject pss, IUnityContainer container)
        {
            // Returns null when the resource is missing or empty, or when CreateFromXML fails.
            PaletteLayout layout = null;

            string xml = BelneLia.RensaVex.Localization.Properties.Resources.ResourceManager.GetString(RESOURCE_KEY);
            if (String.IsNullOrEmpty(xml))
            {
                return layout;
            }

            layout = CreateFromXML(xml, pss, container);
            if (layout == null)
            {
                return layout;
            }
            var configuration = pss.Configuration;
            // The configuration name must end in "_xml", as in PostDeserialize.
            string flowSheetType = configuration.Substring(0, configuration.Length - "_xml".Length);

            // If no entry matches the flowsheet type, Filter is not called here and the display
            // lists stay empty until a filter runs.
            FlowsheetTypesFilter filter = layout.FlowsheetTypes.FirstOrDefault(type => type.FilterName == flowSheetType);
            if (filter != null)
            {
                // The default category is converted to its localized name because Filter compares
                // against localized names.
                string defaultCat = layout.FindLocalizedCategoryNameByCategoryName(filter.DefaultCategory);
                layout.Filter(flowSheetType, defaultCat);
            }
            return layout;
        }
        
        /// <summary>
        /// This is the property in the resource file that the Palette gets it's data definitions from.
        /// </summary>
        const string RESOURCE_KEY = "Palette_xml";
        /// <summary>
        /// This can create a PaletteLayout object from an XML string. This is still subject to PostDeserialize though.
        /// </summary>
        public static PaletteLayout CreateFromXML(string xml, PaletteScreenSubject pss, IUnityContainer container)
        {
            // The XML root must be "PaletteModel", matching the XmlRoot on the class.
            var serializer = new XmlSerializer(typeof(PaletteLayout));
            try
            {
                // Any exception from deserializing or from PostDeserialize becomes a null result,
                // so callers cannot tell the two apart.
                var resultingObject = serializer.Deserialize(new StringReader(xml));
                if (resultingObject != null)
                {
                    (resultingObject as PaletteLayout).PostDeserialize(pss, container);
                    return resultingObject as PaletteLayout;
                }
            }
            catch (Exception )
            {
                return null;
            }
            return null;
        }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = this.PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
