using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BelneLia.AspenCxs;
using HysysShell;
using Infragistics.Windows.Ribbon;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.HysysFlowsheet;
using BelneLia.EquipmentAnalysis.Infrastructure;
using BelneLia.EquipmentAnalysis.Infrastructure.Events;
using BelneLia.EquipmentAnalysis.UserInterface;
using Microsoft.Practices.Composite.Events;
using System.Windows.Data;
using System.Windows;
using BelneLia.EquipmentAnalysis.Infrastructure.CxsCaseHelper;
using BelneLia.EquipmentAnalysis.Properties.RensaVex;
using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.PSV
{
    /// <summary>
    /// The Hysys implementation of the PSV engineering message protocol (IPSVMessager)
    /// </summary>
    public class PSVMessager : IPSVMessager
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PSVMessager(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;
            // The application, shell window and session may each be null; members that use _app or
            // _shellWindow do not all check for this.
            _app = _container.Resolve<IHysysApplication>() as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;
            _shellWindow = (_app == null) ? null : _app.ActiveWindow as HysysShellWindow;
            _IAppSsn = _container.Resolve<IHysysAppSession>();
            // The registered command dictionary is resolved, and it is what the name setters use
            // to build property paths.
            SimulationCommands = _container.Resolve<ISimMsgDictionary>();
                    
        }
        /// <summary>
        /// Set messaging interface to Sim UO methods
        /// </summary>
        public ISimMsgDictionary SimulationCommands { get; set; }

        #region Private Members
        private readonly IUnityContainer _container;
        private readonly BelneLia.RensaVex.Modules.HysysApplication.HysysApplication _app;
        private readonly HysysShellWindow _shellWindow;
        private NavigatorTreeNodeCollection _unitOperationsTreeView;
        private NavigatorTreeNodeCollection _unattachedStreamsTreeView;
        private readonly List<string> _allBlockNames = new List<string>();
        private readonly Dictionary<string, IEnumerable<StreamInformation>> _blockOutMaterialStreamsMap = new Dictionary<string, IEnumerable<StreamInformation>>();
        private IEnumerable<StreamInformation> _allStreams;
        private const string TopPath = "Top.appModelV8";
        private const string UnitOpsPath = "Top.appModel.FlowSheetObjects.UnitOps";
        private const string StreamsPath = "Top.appModel.FlowSheetObjects.Streams";
        private NavigatorTreeNode _unattachedStreamsRootNode;
        private readonly IHysysAppSession _IAppSsn;
        private string _PSVHostUnitSet;
        private string _PsvDefaultDesignCode;
        #endregion

        #region Public Members

        /// <summary>
        /// This is used to perform startup, such as checking the hierarchy version etc).
        /// </summary>
        public void Initialize()
        { }

        /// <summary>
        ///     Gets a collection of tree nodes for the model.
        /// </summary>
        /// <value>A collection of NavigatorTreeNode objects. This is the root node.</value>
        public NavigatorTreeNodeCollection UnitOperationsTreeView
        {
            get
            {
                _unitOperationsTreeView = GenerateUnitOperationsTreeView();
                return _unitOperationsTreeView;
            }
        }

        /// <summary>
        ///     Gets a collection of tree nodes for the unattached streams.
        /// </summary>
        /// <value>A collection of NavigatorTreeNode objects. This is the root node.</value>
        public NavigatorTreeNodeCollection UnattachedStreamsTreeView
        {
            get
            {
                _unattachedStreamsTreeView = GenerateUnattachedStreamsTreeView();
                return _unattachedStreamsTreeView;
            }
        }

        private NavigatorTreeNodeCollection GenerateUnitOperationsTreeView()
        {
            // The active case's unit operations by name, each with the outlet material streams found for it.
            _allBlockNames.Clear();
            _blockOutMaterialStreamsMap.Clear();
            _allBlockNames.AddRange(CxsConverter.ValueToStringArray(MyDataProvider.BatchGet(UnitOpsPath, "child_ids")));
            foreach (string block in _allBlockNames)
            {
                _blockOutMaterialStreamsMap[block] = GetOutMaterialStreamByBlockName(block);
            }
            return CreateDataSource(_allBlockNames);
        }

        private NavigatorTreeNodeCollection GenerateUnattachedStreamsTreeView()
        {
            // Rebuilt in place under the root node, so a tree already shown follows; a material stream that is
            // no block's outlet is unattached.
            _allStreams = GetAllStreams();
            UnattachedStreamsRootNode.Children.Clear();
            foreach (StreamInformation stream in _allStreams)
            {
                if (GetBlockByOutMaterialStreamPath(stream.Path) == null)
                {
                    UnattachedStreamsRootNode.Children.Add(new SimpleNavigatorTreeNode { Key = stream.Path, Text = stream.Name });
                }
            }
            return UnattachedStreamsRootNode.Children;
        }

        private NavigatorTreeNodeCollection CreateDataSource(IEnumerable<string> strBlocks)
        {
            // A stream node's key is its data path: a PSV added under it is keyed by that path and its name.
            NavigatorTreeNodeCollection nodes = new NavigatorTreeNodeCollection();
            foreach (string block in strBlocks)
            {
                NavigatorTreeNode blockNode = new SimpleNavigatorTreeNode { Key = UnitOpsPath + "." + block, Text = block };
                foreach (StreamInformation stream in _blockOutMaterialStreamsMap[block])
                {
                    blockNode.Children.Add(new SimpleNavigatorTreeNode { Key = stream.Path, Text = stream.Name });
                }
                nodes.Add(blockNode);
            }
            return nodes;
        }


        private IEnumerable<StreamInformation> GetAllStreams()
        {
            // The case's material streams (PSVs are put on material streams), by the type the case gives.
            List<StreamInformation> streams = new List<StreamInformation>();
            foreach (string name in CxsConverter.ValueToStringArray(MyDataProvider.BatchGet(StreamsPath, "child_ids")))
            {
                string type = CxsConverter.ValueToString(MyDataProvider.BatchGet(StreamsPath + "." + name, "type"));
                if (type.EndsWith("MaterialStreamObject", StringComparison.OrdinalIgnoreCase))
                {
                    streams.Add(new StreamInformation { Name = name, Path = StreamsPath + "." + name });
                }
            }
            return streams;
        }

        public IEnumerable<StreamInformation> GetOutMaterialStreamByBlockName(string name)
        {
            // The case data library names no connection between a block and its streams, so no material stream
            // is known to leave a block.
            return new StreamInformation[0];
        }

        /// <summary>
        /// The current IHP root node of the tree view
        /// </summary>
        public NavigatorTreeNode UnattachedStreamsRootNode
        {
            get
            {
                return _unattachedStreamsRootNode ?? (_unattachedStreamsRootNode = new SimpleNavigatorTreeNode { Key = StreamsPath, Text = "Unattached Streams" });
            }
        }

        /// <summary>
        /// <para>Gets or sets a value indicating whether the user is in the Add PSV context. </para>
        /// <para>  If adding PSV is enabled, this flag will be set to true when use clicks on the Add PSV button. 
        /// </para>
        /// </summary>
        public bool IsAddingPSV
        {
            get
            {
                // Add-PSV mode lives on the active flowsheet drawing screen; any other active
                // screen reports false.
                HysysPfdControl pfdControl = _shellWindow.ActiveDocumentScreen as HysysPfdControl;

                return pfdControl != null && pfdControl.AddPSVMode != null && (bool)pfdControl.AddPSVMode.Value;
            }
            set
            {
                HysysPfdControl pfdControl = _shellWindow.ActiveDocumentScreen as HysysPfdControl;

                if (pfdControl != null)
                {
                    // The setter does nothing when the active screen is not a flowsheet drawing,
                    // so setting true does not guarantee a later get returns true.
                    pfdControl.AddPSVMode.Value = value;
                }
            }
        }

        /// <summary>
        ///  <para> Gets a value indicating whether PSV can be added.</para>
        /// </summary>
        public bool IsAddingPSVEnabled
        {
            get
            {
                if (_shellWindow.ActiveDocumentScreen is HysysPfdControl)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Gets/Sets the String representing the PSV_HOST unitSet 
        /// </summary>
        public string PSVHostUnitSet
        {
            // The getter re-reads the session every time and also updates Common.PSVUnitSet as a
            // side effect.
            get
            {
                _PSVHostUnitSet = null;
                if (_IAppSsn == null) return null;

                // This session key must match the one written by the setter, or the stored unit
                // set will not be read back.
                string hostUnit = _IAppSsn.GetSpecTextValueFromSession("Document.0/PSVSizingManager.300:ExtraData.500");
                if (string.IsNullOrEmpty(hostUnit))
                {
                    // When nothing is stored, SI is used.
                    Common.PSVUnitSet = Common.eUnitSet.SI;
                    _PSVHostUnitSet = "SI";
                }
                else
                {
                    _PSVHostUnitSet = hostUnit;
                    // Enum.Parse ignores case here but throws if the stored text is not an
                    // eUnitSet name.
                    Common.PSVUnitSet = (Common.eUnitSet)Enum.Parse(typeof(Common.eUnitSet), _PSVHostUnitSet, true);
                }
                return _PSVHostUnitSet;
            }
            set
            {
                // Only a real change is written and published, so setting the same value again
                // raises no PSVUnitSetChangedEvent.
                if (_PSVHostUnitSet != value)
                {
                    _PSVHostUnitSet = value;
                    Common.PSVUnitSet = (Common.eUnitSet)Enum.Parse(typeof(Common.eUnitSet), _PSVHostUnitSet, true);
                    if (_IAppSsn != null)
                    {
                        _IAppSsn.SendSpecTextToSession(
                            "Document.0/PSVSizingManager.300:ExtraData.500",
                            _PSVHostUnitSet);
                    }


                    // Listeners are notified after both the static unit set and the session value
                    // have been updated.
                    _container.Resolve<IEventAggregator>().GetEvent<PSVUnitSetChangedEvent>().Publish(new EventArgs());
                }
            }
        }

        /// <summary>
        /// <para>Gets/Sets the PSVDefaultDesignCodeString set in Preferences dialog</para>
        /// </summary>
        public string PSVDefaultDesignCodeString
        {
            get
            {
                return _PsvDefaultDesignCode;
            }
            set
            {
                // Raise an event to notify PSV+
                _PsvDefaultDesignCode = value;
                // The event is published on every set, even when the value has not changed.
                _container.Resolve<IEventAggregator>().GetEvent<PSVDesignCodeChangedEvent>().Publish(new EventArgs());
            }
        }

        /// <summary>
        /// <para> Fires when data in the host is changed.</para>
        /// </summary>
        public event EventHandler HostDataChangedEvent;

        /// <summary>
        /// <para> Refreshes the host flowsheet (This is to refresh the unattached stream tree view when any streams are added or deleted. </para>
        /// </summary>
        public void PSVRefreshUI()
        {
            _unattachedStreamsTreeView = GenerateUnattachedStreamsTreeView();
            if (HostDataChangedEvent != null)
            {
                HostDataChangedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// <para>Adds the PSV ribbon Tab to current Host ribbon before any command interaction will happen</para>
        /// </summary>
        public void PSVAddRibbonToHost()
        {
            #region PSV Ribbon Tab

            if (_shellWindow != null)
            {
                // Used as an anchor: the PSV Home tab is inserted at the View tab's position, just
                // before it.
                RibbonTabItem ribbonTabItem = _shellWindow.xamRibbon.Tabs.FirstOrDefault(p => p.Name.Equals("View"));
                if (ribbonTabItem != null)
                {
                    var binding = new Binding
                    {
                        Path = new PropertyPath("NavigatorBar.SelectedGroup.Key"),
                        Source = _shellWindow,
                        Converter = new IsStringValueToVisibleConverter(),
                        ConverterParameter = NavigationGroupKeys.PSVPlusGroup,
                        Mode = BindingMode.OneWay,
                        FallbackValue = Visibility.Collapsed
                    };

                    // The tab is visible only when the PSV navigator group is selected, combined
                    // with the navigator bar's own visibility.
                    var visibleBinding = new Binding
                    {
                        Path = new PropertyPath("NavigatorBar.Visibility"),
                        Source = _shellWindow,
                        Mode = BindingMode.OneWay,
                        FallbackValue = Visibility.Collapsed
                    };

                    var mb = new MultiBinding { Converter = new RibbonVisableConverter() };
                    mb.Bindings.Add(binding);
                    mb.Bindings.Add(visibleBinding);

                    var pfdTabIndex = _shellWindow.xamRibbon.Tabs.IndexOf(ribbonTabItem);

                    // The name check prevents a second PSV Home tab if this method is called more
                    // than once.
                    if (_shellWindow.xamRibbon.Tabs.FirstOrDefault(t => t.Name.Equals("PSVHome")) == null)
                    {
                        var psvHomeRibbon = _container.Resolve<PSVHomeRibbon>();
                        _shellWindow.xamRibbon.Tabs.Insert(pfdTabIndex, psvHomeRibbon);
                        psvHomeRibbon.SetBinding(RibbonTabItem.VisibilityProperty, mb);
                        // Quick access toolbar controls share the same visibility binding, so they
                        // hide together with the tab.
                        psvHomeRibbon.GetQatControls().ForEach(ctrl => ctrl.SetBinding(UIElement.VisibilityProperty, mb));
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// <para>This method will be sent from the user interface into the host when a button is clicked. 
        /// The code should be written to execute the command registered with the host for that button.
        ///(i.e. HYSYS should register a "HYSYS Command" with a particular name, and then should pass that name into this function for processing).</para>
        /// </summary>
        /// <remarks>This will not to be used for all commands, you may all use the Command that is registered with the Ribbon</remarks>
        /// <param name="btnName"> The button name.
        /// </param>
        public void PSVRibbonButtonCallBack(string btnName)
        {
        }

        /// <summary>
        /// <para>Gets a string that represents the type of host for auto naming</para>
        /// </summary>
        public string PSVHostType
        {
            get { return "HYSYS"; }
        }

        /// <summary>
        /// <para>Gets application name, for example RensaVex</para>
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return SystemEnvironment.ApplicationName;
            }
        }

        /// <summary>
        /// <para>Gets application name with version number, for example RensaVex V8.0 (build 9690)</para>
        /// </summary>
        public string ApplicationNameWithVersion
        {
            get
            {
                return SystemEnvironment.ApplicationNameWithVersion;
            }
        }

        /// <summary>
        /// <para>Gets a value indicating whether the current case is untitiled, has never been saved</para>
        /// </summary>
        public bool IsUntitled
        {
            get
            {
                HysysDocument ihDoc = _app.ActiveDocument as HysysDocument;
                // No active document counts as untitled.
                return ihDoc == null || ihDoc.IsUntitled;
            }
        }

        /// <summary>
        /// <para>Becomes Callback for PSVSizingManager menu item in Navigation Bar flyout right click menu</para>
        /// </summary>
        public void PSVPreferenceManager()
        {
            PSVApplication viewer = _container.Resolve<PSVApplication>();
            viewer.ViewPSVForm("Preferences");
        }

        /// <summary>
        /// <para>Gets the case file path.</para>
        /// </summary>
        public string CaseFilePath
        {
            get
            {
                HysysDocument ihDoc = _app.ActiveDocument as HysysDocument;
                return ihDoc == null ? null : ihDoc.CaseFilePath;
            }
        }

        /// <summary>
        /// Gets the name of the unit operation block using one of its out material streams
        /// </summary>
        /// <param name="path">path to the material stream</param>
        /// <returns>the name of the block</returns>
        public string GetBlockByOutMaterialStreamPath(string path)
        {
            foreach (KeyValuePair<string, IEnumerable<StreamInformation>> block in _blockOutMaterialStreamsMap)
            {
                foreach (StreamInformation stream in block.Value)
                {
                    if (stream.Path == path)
                    {
                        return block.Key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Updates the attached PSV in the treeview
        /// </summary>
        /// <param name="args">parameters for the updated information</param>
        public void UpdateTreeView(UpdateTreeViewEventArgs args)
        {
            var handler = UpdateTreeViewEvent;
            if (handler != null)
            {
                handler(this, args);
            }
            
        }


        /// <summary>
        /// Used by an attached PSV to notify that it's tree view item is updated
        /// </summary>
        public event EventHandler<UpdateTreeViewEventArgs> UpdateTreeViewEvent;

        public NavigatorTreeNode GetUOTreeNodeByFullPath(string path)
        {
            return null;
        }

        /// <summary>
        /// Retrieves the NavigatorTreeNode for a given steram
        /// </summary>
        /// <param name="path">the fullpath name of the stream</param>
        /// <returns>NavigationTreeNode object</returns>
        public NavigatorTreeNode GetStreamTreeNodeByFullPath(string path)
        {
            return null;
        }

        /// <summary>
        /// Called by a PSV when it is about to be deleted to allow for the tree view entry to be removed
        /// </summary>
        public void LeavePSVEnvironment()
        {
            if (LeavePSVEnvironmentEvent != null) LeavePSVEnvironmentEvent(this, new EventArgs());

        }
        /// <summary>
        /// Event that is fired when the user is about to leave the PSV enviroment (so as to delete a tree view node / stop processing incomplete nodes)
        /// </summary>
        public event EventHandler LeavePSVEnvironmentEvent;
        /// <summary>
        /// Called to add a report to a stream by way of the tree view
        /// </summary>
        /// <param name="streamPath">the stream path</param>
        /// <param name="psvName">the name of the PSV</param>
        public void AddPSVFromTreeView(string streamPath, string psvName)
        {
        }

        /// <summary>
        /// Called by the PSV via the Host Messenger to delete a PSV from the host in response to a tree view action.
        /// </summary>
        /// <param name="streamPath">the stream path</param>
        /// <param name="psvName">the name of the PSV</param>
        public void DeletePSVFromTreeView(string streamPath, string psvName)
        {

        }

        /// <summary>
        /// Called to rename an existing PSV
        /// </summary>
        /// <param name="streamPath">the stream path</param>
        /// <param name="oldPsvName">the old PSV name</param>
        /// <param name="newPsvName">the new PSV namw</param>
        public void RenamePSVFromTreeView(string streamPath, string oldPsvName, string newPsvName)
        {

        }
        #region IMessageBox Members

        /// <summary>
        /// Shows a message box for the host.  
        /// </summary>
        public System.Windows.MessageBoxResult ShowMessageBox(System.Windows.Window owner, string messageBoxText, string caption, System.Windows.MessageBoxButton button, System.Windows.MessageBoxImage icon, System.Windows.MessageBoxResult defaultResult, System.Windows.MessageBoxOptions options)
        {
            return MessageBox.Show(owner, messageBoxText, caption, button, icon, defaultResult, options);
        }

        #endregion

        #region PSV Help
        /// <summary>
        /// Fires an event to the Host Frame Work to display the PSV Messenger's InfoCenter topic Id
        /// </summary>
        /// <param name="args">an object that contains the PSV InfoCenter topic Id</param>
        public void PSVHelpExecuted(PSVHelpEventArgs args)
        {
            _container.Resolve<IEventAggregator>().GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs { Topic = args.TopicID });
        }
        #endregion // End of PSV Help

        #region Not Release 1 host methods

        /// <summary>
        /// Setter for is "Add Rupture Disk" Mode
        /// </summary>
        public bool IsAddingRuptureDisk
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Getter for whether the current PFD contains any streams and so can support "Add Rupture Disk"
        /// </summary>
        public bool IsAddingRuptureDiskEnabled
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Show Select Reference Stream Dialog.
        /// </summary>
        /// <param name="hierName">Name of the hierarchy.</param>
        /// <returns>Name of  a Stream</returns>
        public string ShowSelectReferenceStreamDialog(string hierName)
        {
            return null;
        }

        /// <summary>
        /// Gets the value of the given Paths attribute.
        /// </summary>
        /// <param name="path">Path to an arbitray Internal Hierarchy element</param>
        /// <param name="attribute">the value attribute of the path</param>
        /// <returns>The current value</returns>
        public object GetIHNodeValue(string path, string attribute)
        {
            return null;
        }
        /// <summary>
        /// Sets the IH Value.
        /// </summary>
        /// <param name="path">Path to an arbitray Internal Hierarchy element.</param>
        /// <param name="value">The new value.</param>
        public void SetIHNodeValue(string path, object value)
        {

        }
        /// <summary>
        /// Create a new child based on the Path given.
        /// </summary>
        /// <param name="path">Path to an arbitray Internal Hierarchy element.</param>
        public void NewIHNodeChild(string path)
        {
        }

        #endregion
        #region Methods added for design
        public void InitializePSVPlusIfNot()
        {


        }


        #endregion // Methods added for design

        /// <summary>
        /// Fetches the viewable name from the current hierarchy.  
        /// </summary>
        /// <param name="path">Path to element to be printed.</param>
        /// <returns>The viewable name of the element in the current hierarchy.</returns>
        public string GetViewableName(string path)
        {
            return _GetStringFromCxs(path + ".System Name");
        }

        /// <summary>
        /// Sets the name in the host simulation object to the new viewable name
        /// </summary>
        /// <param name="path">The path to the simulation object whose viewable name needs changing</param>
        /// <param name="name">The new viewable name to set</param>
        /// <returns>true if the new viewable name is vaid</returns>
        public bool SetViewableName(string path, string name)
        {
            // Quotes and periods are rejected before anything reaches the host; the name is sent
            // wrapped in quotes, and periods separate path segments.
            if (name.Contains('"')) //Fail if the name contains a quotation mark
            {
                return false;
            }
            if (name.Contains('.')) //Fail if the name contains a period
            {
                return false;
            }
            
            string command = ("SetPSVName" + " " + @""""+ name + @"""");

            // Renaming works by sending a command message to the object, then refreshing the cache
            // so the outcome flag below is current.
            MyDataProvider.InvokeAction(path,"SendMessage",false,new object[] {command});

            MyDataProvider.UpdateDataCache();

            // Success is read back from the host; a missing or unconvertible flag counts as
            // failure.
            return CxsConverter.ValueToBoolean(MyDataProvider.BatchGet(path + ".Name Change Succeeded", "value", null)).GetValueOrDefault(false);
        }
        /// <summary>
        /// method to check the validity of scenario name and set it in hysys flowsheet.
        /// </summary>
        /// <param name="path">path of the hysys object, to which new name should be assigned.</param>
        /// <param name="name">scenario name as string which has to set into host.</param>
        /// <returns>returns true/false depending on whether name is successfully set or not.</returns>
        /// <remarks></remarks>
        public bool SetScenarioName(string path, string name)
        {
            if (name.Contains('"')) //Fail if the name contains a quotation mark
            {
                return false;
            }
            if (name.Contains('.')) //Fail if the name contains a period
            {
                return false;
            }
            bool returnValue = false;
            string oldName = CxsConverter.ValueToString(MyDataProvider.BatchGet(path, "id"));
            // An unchanged name returns true without writing anything to the host.
            if (oldName.Equals(name))
            {
                returnValue = true;
            }
            else
            {
                // Scenario and tank names both use this object-name property; SetTankName repeats
                // this logic.
                string tmpPath = path + "." + SimulationCommands.PSVNavigationStrings.ObjectName;
                returnValue = MyDataProvider.BatchSet(tmpPath, "value", null, name);
            }
            return returnValue;
        }

        /// <summary>
        /// method to check the validity of tank name and set it in hysys flowsheet.
        /// </summary>
        /// <param name="path">path of the hysys object, to which new name should be assigned.</param>
        /// <param name="name">tank name as string which has to set into host.</param>
        /// <returns>returns true/false depending on whether name is successfully set or not.</returns>
        /// <remarks></remarks>
        public bool SetTankName(string path, string name)
        {
            if (name.Contains('"')) //Fail if the name contains a quotation mark
            {
                return false;
            }
            if (name.Contains('.')) //Fail if the name contains a period
            {
                return false;
            }
            bool returnValue = false;
            string oldName = CxsConverter.ValueToString(MyDataProvider.BatchGet(path, "id"));
            if (oldName.Equals(name))
            {
                returnValue = true;
            }
            else
            {
                string tmpPath = path + "." + SimulationCommands.PSVNavigationStrings.ObjectName;
                returnValue = MyDataProvider.BatchSet(tmpPath, "value", null, name);
            }
            return returnValue;
        }
        /// <summary>
        /// CanHostExecuteKrMethodSizing Parameter
        /// </summary>
        public bool CanHostExecuteKrMethodSizing
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Returns a string value from Cxs
        /// </summary>
        /// <param name="path">path to read in cases</param>
        /// <returns>string  value of path </returns>
        private string _GetStringFromCxs(string path)
        {
            return MyDataProvider.BatchGet(path, "value").ValueToString();
        }

        /// <summary>
        /// Creates a  IPPP Fluid that can do the Host specific property calls
        /// </summary>
        /// <param name="path">The path of the flow we are interested in</param>
        /// <returns>XCHGFluid in psv lib</returns>
        public PSVSizingEngine.IPPPFluid CreateHostSpecificFluid(string path)
        {
            return new HysysProperties(path);
        }


        /// <summary>
        /// Gets the System culture info.
        /// This Property will return system culture without Ui Culture.
        /// </summary>
        /// <returns>culture info system culture.</returns>
        public CultureInfo SystemCulture
        {
            get
            {
                return BelneLia.RensaVex.Infrastructure.SystemEnvironment.SystemCulture;
            }
        }
        #endregion
    }
}
