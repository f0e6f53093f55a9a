/*
 * Connects the simulator session to the exchanger activation dashboard. It finds the
 * exchanger-type operations in the current case, wraps each one as an activated-exchanger record,
 * and turns simulator events from the event aggregator into the events this agent exposes. Handles
 * come from the session as XML lists, one query per operation type, and sub-flowsheet templates
 * are searched recursively. Names and details are then read from viewables resolved by those
 * handles. Load subscribes to the simulator events, and IsReady triggers it once an active
 * document exists. The rigorous state recorded by ExchangerInformation is later used to filter
 * object-change events.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Modules.ActivationDashboard.EDR;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.Visualisation.CommonShell;
using ATVInterfacesVB;
using RensaVexUnmanagedWrapper;
using Microsoft.Practices.Composite.Events;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
    /// <summary>
    /// This class provides ME/HYSYS side functions for the Exchanger Design and Rating tool
    /// as part of the Exchanger tool suite launched from the activation dashboard
    /// </summary>
    public class EdrActivationAgent: IEdrActivationAgent
    {
        /// <summary>
        /// Services are resolved from this container each time a member needs them rather than
        /// being cached, so registrations made after construction are still picked up.
        /// </summary>
        private readonly IUnityContainer _container;
        /// <summary>
        /// Internal type names that the add, change and method-change handlers accept; the delete
        /// and rename handlers also accept TemplateOpObject. The list is static and mutable, so it
        /// is shared by every instance.
        /// </summary>
        internal static List<string> objectsOfInterest = new List<string>() { "HeatExOpObject", "AirCoolerOpObject",
                                                                      "LngOpObject", "FiredHeaterOpObject",
                                                                      "DynamicFiredHeaterOpObject", "PlateOpObject" };
        /// <summary>
        /// Set by Load so that subscriptions are added at most once; Unload clears it so that a
        /// later Load subscribes again.
        /// </summary>
        private bool _isEventsSubscribe;
        /// <summary>
        /// This flag and m_OverlayActive are combined by CheckLicenseStatus to decide whether the
        /// tracking license is checked out or checked in.
        /// </summary>
        private bool m_SummaryViewOpened = false;
        private bool m_OverlayActive = false;
        private string _lastStatus = string.Empty;

        /// <summary>
        /// Maps an exchanger handle to the IsRigorous value last seen for it. ExchangerInformation
        /// fills it, and DoOnObjectChanged compares against it so that only a flip of that value
        /// raises BlockChangedEvent.
        /// </summary>
        private Dictionary<long, bool> _LastIsRigorousState = new Dictionary<long, bool>();

        /// <summary>Event that can be used to indicate that a new block with the specified
        /// name and type has been added to the simulation flowsheet</summary>
        public event BlockAddedEvent BlockAddedEvent;

        /// <summary>Event that can be used to indicate that a block with the specified
        /// name and type has been deleted from the simulation flowsheet</summary>
        public event BlockRemovedEvent BlockRemovedEvent;

        /// <summary>Event that can be used to indicate that a block with the specified
        /// name and type has been changed (such as a heater being switched to a heat exchanger
        /// or vice versa)</summary>
        public event BlockChangedEvent BlockChangedEvent;

        /// <summary>Event that can be used to indicate that a new block with the specified
        /// name and type has been renamed</summary>
        public event BlockRenamedEvent BlockRenamedEvent;

        /// <summary>Event that can be used to indicate that the simulation has been solved</summary>
        public event SimulationSolvedEvent SimulationSolvedEvent;

        /// <summary>Event that can be used to indicate that the simulation unit set has been changed</summary>
        public event UnitSetChangedEvent UnitSetChangedEvent;

        /// <summary>Event that can be used to indicate that a exchanger type has been changed</summary>
        public event ExchangerTypeChangedEvent ExchangerTypeChangedEvent;

        /// <summary>Event that can be used to indicate that Simulator status has been changed</summary>
        public event SimulatorStatusChangedEvent SimulatorStatusChangedEvent;

        /// <summary>
        /// Raised if the case of the session was changed
        /// </summary>
        public event EventHandler ChangedDocumentEvent;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="container">Unity Cotainer</param>
        public EdrActivationAgent(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            _container = container;
            // Runs at construction, so IEDRActivationParams must already be registered in the
            // container or this Resolve fails and the agent is not created.
            _container.Resolve<IEDRActivationParams>().SetBjacVersion(SystemEnvironment.CompatibleExchangerVersionString);
        }

        /// <summary>
        /// True only when the exchanger component is installed and a document is active. When the
        /// component is not installed, the document check and its Load side effect are skipped.
        /// </summary>
        public bool IsReady
        {
            get
            {
                bool isReady = false;
                if (IsEDRInstalled)
                {
                    isReady = HasActiveDoc();
                }

                return isReady;
            }
        }

        public bool IsEDRInstalled
        {
            get
            {
                return _container.Resolve<IEDRActivationParams>().IsExchangerComponentInstalled;
            }
        }

        /// <summary>
        /// A null application and a null active document both give false. On true this calls Load,
        /// so reading IsReady is what first subscribes to simulator events.
        /// </summary>
        private bool HasActiveDoc()
        {
            bool result = false;

            IHysysApplication appSession = _container.Resolve<IHysysApplication>();
            if (appSession != null)
            {
                if (appSession.ActiveDocument != null)
                {
                    result = true;
                }
            }

            // Calling Load again on each ready check does nothing further, because Load returns
            // early once _isEventsSubscribe is set.
            if (result)
            {
                Load();
            }

            return result;
        }

        /// <summary>
        /// Returns null when the session cannot be resolved; otherwise it returns a list, which may
        /// be empty. For each type queried, each child of the returned XML's first element holds
        /// one handle as text, parsed with the invariant culture. For example, two children with
        /// text 101 and 205 add 101 and 205.
        /// </summary>
        private List<long> GetExchangerHandles()
        {
            List<long> handles = new List<long>();
            IHysysAppSession AppSsn;
            try
            {
                AppSsn = _container.Resolve<IHysysAppSession>();
            }
            catch (Exception)
            {
                return null;
            }


            // Top-level handles are appended in this fixed type order: heat exchanger, air cooler,
            // LNG, fired heater, plate.
            string objTypeName = "HeatExOpObject";
            string strObjsXML = AppSsn.CurrentCaseObjHandlesOfType(objTypeName);
            if (!string.IsNullOrEmpty(strObjsXML))
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(strObjsXML);

                foreach (XmlNode objNode in XMLDoc.FirstChild.ChildNodes)
                {
                    handles.Add(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture));
                }
            }

            objTypeName = "AirCoolerOpObject";
            strObjsXML = AppSsn.CurrentCaseObjHandlesOfType(objTypeName);
            if (!string.IsNullOrEmpty(strObjsXML))
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(strObjsXML);

                foreach (XmlNode objNode in XMLDoc.FirstChild.ChildNodes)
                {
                    handles.Add(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture));
                }
            }

            objTypeName = "LngOpObject";
            strObjsXML = AppSsn.CurrentCaseObjHandlesOfType(objTypeName);
            if (!string.IsNullOrEmpty(strObjsXML))
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(strObjsXML);

                foreach (XmlNode objNode in XMLDoc.FirstChild.ChildNodes)
                {
                    handles.Add(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture));
                }
            }

            objTypeName = "FiredHeaterOpObject";
            strObjsXML = AppSsn.CurrentCaseObjHandlesOfType(objTypeName);
            if (!string.IsNullOrEmpty(strObjsXML))
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(strObjsXML);

                foreach (XmlNode objNode in XMLDoc.FirstChild.ChildNodes)
                {
                    handles.Add(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture));
                }
            }

            objTypeName = "PlateOpObject";
            strObjsXML = AppSsn.CurrentCaseObjHandlesOfType(objTypeName);
            if (!string.IsNullOrEmpty(strObjsXML))
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(strObjsXML);

                foreach (XmlNode objNode in XMLDoc.FirstChild.ChildNodes)
                {
                    handles.Add(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture));
                }
            }

            // Template sub-flowsheets are scanned last. For a template that holds a listed
            // exchanger, the template's own handle is appended, not the handles of the exchangers
            // inside it.
            objTypeName = "TemplateBaseOpObject";
            strObjsXML = AppSsn.CurrentCaseObjHandlesOfType(objTypeName);
            GetSubFlowsheetHandles(handles, AppSsn, strObjsXML);

            return handles;
        }

        /// <summary>
        /// To get the actual sub flowsheet's handle which has exchangers into it. 
        /// </summary>
        /// <param name="handles">Sub flowsheet handle</param>
        /// <param name="IAppSsn">HYSYS Application</param>
        /// <param name="strObjsXML">sub flowsheet templates</param>
        private bool GetSubFlowsheetHandles(List<long> handles, IHysysAppSession IAppSsn, string strObjsXML)
        {
            // Returns false without scanning when handles is null, so sub-flowsheets are searched
            // even when no top-level exchanger handle has been collected.
            if (handles == null || IAppSsn == null || string.IsNullOrEmpty(strObjsXML))
            {
                return false;
            }

            // For each template, the checks run in order: heat exchanger, air cooler, LNG, fired
            // heater, then nested templates. The first match adds the template handle, skipping it
            // if already present, and moves on to the next template.
            bool foundExOpObj = false;
            if (!string.IsNullOrEmpty(strObjsXML))
            {
                XmlDocument XMLDoc = new XmlDocument();
                XMLDoc.LoadXml(strObjsXML);

                foreach (XmlNode objNode in XMLDoc.FirstChild.ChildNodes)
                {
                    //get the template's heatex0 objects
                    string TemplatestrObjsXML = IAppSsn.TemplateOpObjHandlesOfType(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture), "HeatExOpObject");
                    // An empty heat-exchanger result skips the rest of this template's checks, so
                    // the air cooler, LNG, fired heater and nested-template queries are not made
                    // for it.
                    if (string.IsNullOrEmpty(TemplatestrObjsXML))
                    {
                        foundExOpObj = false;
                        continue;
                    }

                    XMLDoc.LoadXml(TemplatestrObjsXML);
                    if (XMLDoc.FirstChild.HasChildNodes)
                    {
                        //if the template contains exchanger object then save it into the handles
                        long handle = Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture);
                        if (!handles.Contains(handle))
                        {
                            handles.Add(handle);
                        }

                        foundExOpObj = true;
                        continue;
                    }

                    //get the template's aircooler objects following the step 'heatex0'
                    TemplatestrObjsXML = IAppSsn.TemplateOpObjHandlesOfType(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture), "AirCoolerOpObject");
                    XMLDoc.LoadXml(TemplatestrObjsXML);
                    if ((XMLDoc.FirstChild.HasChildNodes))
                    {
                        long handle = Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture);
                        if (!handles.Contains(handle))
                        {
                            handles.Add(handle);
                        }

                        foundExOpObj = true;
                        continue;
                    }

                    //get the template's lng objects following the step 'aircooler0'
                    TemplatestrObjsXML = IAppSsn.TemplateOpObjHandlesOfType(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture), "LngOpObject");
                    XMLDoc.LoadXml(TemplatestrObjsXML);
                    if ((XMLDoc.FirstChild.HasChildNodes))
                    {
                        long handle = Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture);
                        if (!handles.Contains(handle))
                        {
                            handles.Add(handle);
                        }

                        foundExOpObj = true;
                        continue;
                    }

                    //get the template's firedheater objects following the step 'lng0'
                    TemplatestrObjsXML = IAppSsn.TemplateOpObjHandlesOfType(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture), "FiredHeaterOpObject");
                    XMLDoc.LoadXml(TemplatestrObjsXML);
                    if ((XMLDoc.FirstChild.HasChildNodes))
                    {
                        long handle = Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture);
                        if (!handles.Contains(handle))
                        {
                            handles.Add(handle);
                        }

                        foundExOpObj = true;
                        continue;
                    }

                    // Recursion adds the nested templates that hold an exchanger before their
                    // parent. For example, if template T1 contains T2 and T2 contains a fired
                    // heater, T2 is added inside the recursive call and T1 is added here
                    // afterwards.
                    TemplatestrObjsXML = IAppSsn.TemplateOpObjHandlesOfType(Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture), "TemplateBaseOpObject");
                    if (GetSubFlowsheetHandles(handles, IAppSsn, TemplatestrObjsXML))
                    {
                        long handle = Convert.ToInt64(objNode.InnerXml, CultureInfo.InvariantCulture);
                        if (!handles.Contains(handle))
                        {
                            handles.Add(handle);
                        }

                        foundExOpObj = true;
                        continue;
                    }
                }
            }

            return foundExOpObj;
        }

        /// <summary>
        /// Returns the list of currently existing exchanger block names, 
        /// empty list if no exchanger exists
        /// </summary>
        /// <returns>List of currently existing exchanger block names</returns>
        public IList<string> GetExchangerNames()
        {
            // Returns null if the viewable creator cannot be resolved. Otherwise names follow the
            // order of GetExchangerHandles, one name per handle.
            List<string> names = new List<string>();
            IHysysViewableCreator creator;

            try
            {
                creator = _container.Resolve<IHysysViewableCreator>();
            }
            catch (Exception)
            {
                return null;
            }

            List<long> handles = GetExchangerHandles();
            foreach(long handle in handles)
            {
                IHysysViewable exVw = creator.GetViewableFromHandle(handle);
                string internalTypeName = exVw.GetTextValue("InternalTypeName");
                // A template handle has no exchanger name of its own, so its name is read from the
                // viewable reached through the FlowSht.1 moniker.
                if (internalTypeName == "TemplateBaseOpObject" ||
                    internalTypeName == "TemplateOpObject")
                {
                    IHysysViewable vw = creator.GetViewableFromMoniker(exVw, "FlowSht.1");
                    names.Add(vw.GetTextValue("TaggedNameForCase"));
                }
                else
                {
                    names.Add(exVw.GetTextValue("TaggedNameForCase"));
                }
            }
            return names;
        }
 
        /// <summary>
        /// Returns the details of currently existing exchanger as a dictionary
        /// with handle as key and the values would be the details of the exchanger
        /// Empty list if no exchanger exists
        /// </summary>
        /// <returns>Dictionary of exchanger details</returns>
        public IDictionary<string, IEDRActivatedExchanger> ExchangerInformation()
        {
            // Keyed by the handle's string form. SortedList orders those strings with the default
            // string comparer, not numerically, so "1000" sorts before "205".
            SortedList<string, IEDRActivatedExchanger> exchangers = new SortedList<string, IEDRActivatedExchanger>();
            List<long> exOpHandles = GetExchangerHandles();
            EDRActivationHelper helper = new EDRActivationHelper();

            if (exOpHandles != null)
            {
                IHysysViewableCreator creator = _container.Resolve<IHysysViewableCreator>();
                for (int i = 0; i < exOpHandles.Count; i++)
                {
                    // The EDR application object is obtained for every handle, including handles
                    // the following check then leaves out.
                    IATVApp edrApp = ActivationUtility.GetApp(helper.GetAppPtr(exOpHandles[i]));
                    IHysysViewable exvw = creator.GetViewableFromHandle(exOpHandles[i]);

                    // Only exchangers whose viewable reports a nonzero value for this moniker are
                    // added to the result and to _LastIsRigorousState.
                    if (exvw.GetRealValue(":Boolean.429") != 0)
                    {
                        string internalTypeName = exvw.GetTextValue("InternalTypeName");
                        string key = exvw.ViewableHandle().ToString();
                        IEDRActivatedExchanger edrActivatedExchanger = new ExchangerInfo(edrApp, exvw, _container);
                        exchangers.Add(key, edrActivatedExchanger);

                        // Stores the baseline that DoOnObjectChanged compares against. Only
                        // handles listed here can later raise BlockChangedEvent.
                        _LastIsRigorousState[exOpHandles[i]] = ((ExchangerInfo)edrActivatedExchanger).IsRigorous;

                    }
                }

                return exchangers; 
            }

            // Null means the handles could not be gathered, which is distinct from an empty
            // dictionary when no exchanger passes the check.
            return null;
        }

        public string ContainerLabel
        {
            get { return BelneLia.ActivationDashboard.EdrActivation.Resource.ActivationSumSubflowsheet; }
        }

        public Simulator SimulatorType
        {
            get { return Simulator.Me; }
        }

        /// <summary>
        /// This method would be called by the AD framework at the initiatiation of the shell.
        /// </summary>
        public void Load()
        {
            // Each handler is subscribed once. Unload must remove all of them before another Load,
            // or the flag would block resubscription.
            if (!_isEventsSubscribe)
            {
                _isEventsSubscribe = true;

                //Subscribe events
                var eventAggregator = _container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<ViewChangedEvent>().Subscribe(OnViewChanged);
                eventAggregator.GetEvent<ObjectAddEvent>().Subscribe(OnObjectAdd);
                eventAggregator.GetEvent<ObjectDeleteEvent>().Subscribe(OnObjectDelete);
                eventAggregator.GetEvent<ObjectChangeEvent>().Subscribe(OnObjectChanged);
                eventAggregator.GetEvent<ObjectRenameEvent>().Subscribe(OnObjectRenamed);
                eventAggregator.GetEvent<SolveCompleteEvent>().Subscribe(OnSolveComplete);
                eventAggregator.GetEvent<MethodChangedEvent>().Subscribe(OnMethodChanged);
                eventAggregator.GetEvent<SelectedUnitsChangedEvent>().Subscribe(OnSelectedUnitsChanged);
                eventAggregator.GetEvent<SolverUpdateEvent>().Subscribe(OnSolverUpdate);
                eventAggregator.GetEvent<ActiveDocumentChangedEvent>().Subscribe(OnActiveDocumentChangedEvent);
            }
        }

        /// <summary>
        /// This method would be called by the AD framework when closing the shell.
        /// </summary>
        public void Unload()
        {
            // Unsubscribes every handler whether or not Load ran, and clears the flag so that the
            // next Load subscribes again.
            _isEventsSubscribe = false;

            //Unsbuscribe events
            var eventAggregator = _container.Resolve<IEventAggregator>();
            eventAggregator.GetEvent<ViewChangedEvent>().Unsubscribe(OnViewChanged);
            eventAggregator.GetEvent<ObjectAddEvent>().Unsubscribe(OnObjectAdd);
            eventAggregator.GetEvent<ObjectDeleteEvent>().Unsubscribe(OnObjectDelete);
            eventAggregator.GetEvent<ObjectChangeEvent>().Unsubscribe(OnObjectChanged);
            eventAggregator.GetEvent<ObjectRenameEvent>().Unsubscribe(OnObjectRenamed);
            eventAggregator.GetEvent<SolveCompleteEvent>().Unsubscribe(OnSolveComplete);
            eventAggregator.GetEvent<MethodChangedEvent>().Unsubscribe(OnMethodChanged);
            eventAggregator.GetEvent<SelectedUnitsChangedEvent>().Unsubscribe(OnSelectedUnitsChanged);
            eventAggregator.GetEvent<SolverUpdateEvent>().Unsubscribe(OnSolverUpdate);
            eventAggregator.GetEvent<ActiveDocumentChangedEvent>().Unsubscribe(OnActiveDocumentChangedEvent);
        }

        /// <summary>
        /// Changing either view flag immediately re-evaluates the license through
        /// CheckLicenseStatus.
        /// </summary>
        public void SetSummaryViewOpened(bool opened)
        {
            m_SummaryViewOpened = opened;
            CheckLicenseStatus();
        }

        public void SetOverlayActive(bool active)
        {
            m_OverlayActive = active;
            CheckLicenseStatus();
        }

        /// <summary>
        /// The license is checked out while either flag is on and checked in once both are off. For
        /// example, turning the overlay on checks it out; then closing the summary view while the
        /// overlay stays on keeps it out; then turning the overlay off checks it in.
        /// </summary>
        private void CheckLicenseStatus()
        {
            if (!m_OverlayActive && !m_SummaryViewOpened )
            {
                CheckInTrackingLicense();
            }
            else if ( m_OverlayActive || m_SummaryViewOpened )
            {
                CheckOutTrackingLicense();
            }
        }

        /// <summary>
        /// Sends a session command by name. Any exception, including a failure to resolve the
        /// session, is swallowed, so the caller never learns whether the checkout happened.
        /// </summary>
        private void CheckOutTrackingLicense()
        {
            try
            {
                //Call Session Command:
                string sessionCommand = "Document.0:CheckOutEDRActivationLicense";
                _container.Resolve<IHysysAppSession>().SendMsgToSession(sessionCommand);
            }
            catch(Exception)
            {
                //All exceptions would be ignored. If a exchanger with issue is encountered, 
                // it would part of that specific call
            }
        }

        private void CheckInTrackingLicense() 
        { 
            try 
            {
                //Call Session Command:
                string sessionCommand = "Document.0:CheckInEDRActivationLicense";
                _container.Resolve<IHysysAppSession>().SendMsgToSession(sessionCommand);
            }
            catch (Exception) 
            {
                //All exceptions would be ignored. If a exchanger with issue is encountered, 
                // it would part of that specific call
            }  
        }
        private void OnViewChanged(ViewChangedEventArgs e)
        {
            //Publish Overlay Refresh event 
            _container.Resolve<IEventAggregator>().GetEvent<BelneLia.Engineering.FlowsheetOverlay.OverlayRefreshEvent>().Publish(new BelneLia.Engineering.FlowsheetOverlay.OverlayRefreshEventArgs(e.Path));
        }

        /// <summary>
        /// Only FileNotFoundException is absorbed here; any other exception from DoOnObjectAdd
        /// propagates to the event aggregator.
        /// </summary>
        private void OnObjectAdd(ObjectAddEventArgs e)
        {
            try
            {
                DoOnObjectAdd(e);
            }
            catch (FileNotFoundException) //Ignore exceptions if any while picking exchanger 
            {
                return;
            }
        }

        /// <summary>
        /// Returns without raising an event when the creator is null, the event carries no handle,
        /// or the new object is not a listed exchanger type.
        /// </summary>
        private void DoOnObjectAdd(ObjectAddEventArgs e)
        {
            IHysysViewableCreator creator = _container.Resolve<IHysysViewableCreator>();
            if (creator == null || !e.Handle.HasValue) return;

            IHysysViewable objectCreated = creator.GetViewableFromHandle( e.Handle.Value);            
            string  objectType = objectCreated.GetTextValue("InternalTypeName");

            // A newly added exchanger is not entered into _LastIsRigorousState, so its changes
            // raise no BlockChangedEvent until ExchangerInformation runs again.
            if (!objectsOfInterest.Contains(objectType)) return;

            //Retrieve the handle of the newly added exchanger
            string key = objectCreated.ViewableHandle().ToString();
            IEDRActivatedExchanger edrActivatedExchanger = new ExchangerInfo(EDR.ActivationUtility.GetApp(new EDRActivationHelper().GetAppPtr(e.Handle.Value)), objectCreated, _container);
            KeyValuePair<string, IEDRActivatedExchanger> act_exchanger = new KeyValuePair<string, IEDRActivatedExchanger>(key, edrActivatedExchanger);

            if (null != BlockAddedEvent)
            {
               BlockAddedEvent(this, new BlockAddedEventArgs(act_exchanger));
            }
        }

        /// <summary>
        /// Filters on the type name carried by the event rather than resolving a viewable, and
        /// raises a one-element name list for the removed block.
        /// </summary>
        private void OnObjectDelete(ObjectDeleteEventArgs e)
        {
            if (objectsOfInterest.Contains(e.ObjectType) || e.ObjectType == "TemplateOpObject")
            {
                //Retrieve the object name of the deleted exchanger
                List<string> names = new List<string>();
                names.Add(e.Name);
                if (null != BlockRemovedEvent)
                {
                    BlockRemovedEvent(this, new BlockRemovedEventArgs(names));
                }
            }
        }

        private void OnObjectChanged(ObjectChangeEventArgs e)
        {
            try
            {
                DoOnObjectChanged(e);
            }
            catch (FileNotFoundException)  //Ignore exceptions if any while doing change type
            {
                return; 
            }
        }

        /// <summary>
        /// Builds a fresh exchanger record on every change event for a listed type, even when no
        /// event ends up being raised.
        /// </summary>
        private void DoOnObjectChanged(ObjectChangeEventArgs e)
        {
            IHysysViewableCreator creator = _container.Resolve<IHysysViewableCreator>();
            if (null != e.Viewable)
            {
                string  objectType = e.Viewable.GetTextValue("InternalTypeName");
                if (objectsOfInterest.Contains(objectType))
                {
                    string key = e.Viewable.ViewableHandle().ToString();

                    IEDRActivatedExchanger edrActivatedExchanger = new ExchangerInfo(EDR.ActivationUtility.GetApp(new EDRActivationHelper().GetAppPtr(e.Viewable.ViewableHandle())), e.Viewable, _container);
                    KeyValuePair<string, IEDRActivatedExchanger> act_exchanger = new KeyValuePair<string, IEDRActivatedExchanger>(key, edrActivatedExchanger);

                    if (null != BlockChangedEvent)
                    {
                        // A handle never seen by ExchangerInformation raises nothing. The stored
                        // value is only updated while a subscriber exists.
                        if (_LastIsRigorousState.ContainsKey(e.Viewable.ViewableHandle()))
                        {
                            // only send rigorous state change events... that is, compare to last sent event
                            if (_LastIsRigorousState[e.Viewable.ViewableHandle()] != ((ExchangerInfo)edrActivatedExchanger).IsRigorous)
                            {
                                _LastIsRigorousState[e.Viewable.ViewableHandle()] = ((ExchangerInfo)edrActivatedExchanger).IsRigorous;
                                BlockChangedEvent(this, new BlockChangedEventArgs(act_exchanger));
                            }
                        }
                    }
                }
            }
        }

        private void OnSolveComplete(SolveCompleteEventArgs e)
        {
            
            if (null != SimulationSolvedEvent)
            {
                SimulationSolvedEvent(this, new SimulationSolvedEventArgs(e.Path));
            }
            
        }

        /// <summary>
        /// Forwards the type, old name and new name unchanged for listed types and
        /// TemplateOpObject.
        /// </summary>
        private void OnObjectRenamed(ObjectRenameEventArgs e)
        {
           if (EdrActivationAgent.objectsOfInterest.Contains(e.ObjectType) ||
               e.ObjectType == "TemplateOpObject")
           {
               if (null != this.BlockRenamedEvent)
                {
                   this.BlockRenamedEvent(this, new BlockRenamedEventArgs(e.ObjectType, e.OldName, e.NewName));
                }             
           }
         }

        /// <summary>
        /// Same filtering as DoOnObjectAdd, but it passes only the handle string to subscribers and
        /// builds no exchanger record.
        /// </summary>
        private void OnMethodChanged(MethodChangedEventArgs e)
        {
            IHysysViewableCreator creator = _container.Resolve<IHysysViewableCreator>();
            if (creator == null || !e.Handle.HasValue) return;

            IHysysViewable objectChanged = creator.GetViewableFromHandle(e.Handle.Value);            
            string objectType = objectChanged.GetTextValue("InternalTypeName");

            if (!objectsOfInterest.Contains(objectType)) return; 

            string key = objectChanged.ViewableHandle().ToString();
            
            if (null != ExchangerTypeChangedEvent)
            {
                ExchangerTypeChangedEvent(this, new ExchangerTypeChangedEventArgs(key ));
            }
        }

        private void OnSelectedUnitsChanged(SelectedUnitsChangedEventArgs e)
        {
            if (null != this.UnitSetChangedEvent)
            {
                this.UnitSetChangedEvent(this, new UnitSetChangedEventArgs(e.OldUnitSet, e.NewUnitSet));
            }
        }

        /// <summary>
        /// Forwards the status with a false second argument. The status is remembered only when a
        /// subscriber exists.
        /// </summary>
        private void OnSolverUpdate(SolverUpdateEventArgs e)
        {
            if (null != this.SimulatorStatusChangedEvent)
            {
                this.SimulatorStatusChangedEvent(this, new SimulatorStatusChangedEventArgs(e.Status, false));
                _lastStatus = e.Status;
            }
        }

        /// <summary>
        /// Resolves the shell application and casts it. The event fires only when that cast
        /// succeeds and a document is active, so switching to no document raises nothing.
        /// </summary>
        public  void OnActiveDocumentChangedEvent(ActiveDocumentChangedEventArgs e)
        {
            IHysysApplication session = _container.Resolve<IShellApplication>() as IHysysApplication;

            if (ChangedDocumentEvent != null && session != null && session.ActiveDocument != null)
            {
                ChangedDocumentEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Publishes the topic id through the event aggregator, leaving it to whichever component
        /// handles ShowHelpEvent to show the help.
        /// </summary>
        public void ShowHelp(int topicId)
        {
            _container.Resolve<IEventAggregator>().GetEvent<ShowHelpEvent>().Publish(new ShowHelpEventArgs() { Topic = topicId });
        }
    }
}
