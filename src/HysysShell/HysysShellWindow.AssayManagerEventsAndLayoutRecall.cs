/*
 * Connects the assay manager's UI events and commands to the host simulation session, exports
 * table XML through a spreadsheet export dialog, and rewrites saved shell layout XML before it is
 * restored. Most handlers return their result by writing fields on the event args they receive, so
 * the publisher reads the outcome once the handler returns. AFAMDisplayUnitData and
 * AFAMCustomDisplayUnitHandle both map dimension names to the same session key indexes 0 to 10, so
 * their two name lists must stay in the same order. The show commands are created on first access
 * and kept in backing fields. LayoutRecallFixup edits the layout in place and then passes it to
 * DashboardLayoutFixup unless the layout is being activated.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Presentation.Commands;

namespace HysysShell
{
    /// <summary>
    /// Interaction logic for HysysShellWindow.xaml
    /// </summary>
    public partial class HysysShellWindow
    {
        #region AFAM handling

        // Evaluates the active flsheet and see if the selected FP is used by multiple streams (named or not)
        public void AFAMFPValidate(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMConfirmFluidPackageIsValidEventArgs args)
        {
            // Let us check if these arguments are null or empty, then simply return
            if (args != null && !string.IsNullOrEmpty(args.FludiPackageName)
                && (args.FluidPackageID != Guid.Empty))
            {
                // This should validate whether the fluid package in our case is used by 
                // attached tables / materials
                string fludiPackageName = args.FludiPackageName;
                // The session manager receives the ID as a string in the default hyphenated Guid
                // format, for example "xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx".
                string userSelectedFluidPackageID = args.FluidPackageID.ToString();
                // An empty or null result means the manager found no conflict. Any other text is
                // an error to show the user.
                string msg = RefsysAssayMgr.AFAMIsFPValid(fludiPackageName, userSelectedFluidPackageID);

                // When args is null or has an empty name or ID, none of this runs and IsValid and
                // ErrorMessage keep whatever values the publisher set.
                if (string.IsNullOrEmpty(msg))
                {
                    args.IsValid = true;
                }
                else
                {
                    args.IsValid = false;
                    // ErrorMessage is only written on failure, so a valid result leaves any
                    // earlier message in args unchanged.
                    args.ErrorMessage = msg;
                }
            }
        }

        /// <summary>
        /// Re-sends the source type and characterization method to the session for each assay named
        /// in the event that can be found in the current case.
        /// </summary>
        private void AFAMCharMethodChanged(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMAssayCharacterizationMethodChangedEventArgs args)
        {
            if (args == null)
            {
                return;
            }
            // The document is resolved from Container each time, so the case used is whichever one
            // is current when the event arrives.
            BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.IAfamDocument document = Container.Resolve<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.IAfamDocument>();
            var currCase = document.GetCurrentCase();
            foreach (var id in args.AssayIDLst)
            {
                // Empty IDs are skipped because no assay can be matched to them.
                if (id != Guid.Empty)
                {
                    var AfamAssayWithId = GetIAfamAssayByUUID(currCase, id);
                    if (AfamAssayWithId != null)
                    {
                        var strAssayGuid = id.ToString();
                        // No case viewable is passed here, so the session calls in
                        // AFAMUpdateAssaySrcCharMethod receive null for it on this path.
                        AFAMUpdateAssaySrcCharMethod(AfamAssayWithId, strAssayGuid, null);
                    }
                }
            }
        }

        /// <summary>
        /// Works out two integer codes from the assay, then sends them to the session with the
        /// assay ID. Which session call is used depends on IsRefSYSSimEnv.
        /// </summary>
        public void AFAMUpdateAssaySrcCharMethod(BelneLia.AspenFeedstockAssayManager.Infrastructure.IAfamAssay AfamAssayWithId, string strAssayGuid,
            BelneLia.RensaVex.Infrastructure.IHysysViewable caseViewable)
        {
            //For Source Type: 0:User, 1:Penn State, 2:Eni, 3:Specmetrix. stored in the DB:AssaySourceType
            //For Characterization Method:0: Default(Physical), 1: Molecular, stored in the DB:AssaySourceCharMethod
            int iAssaySrcType = 0;//User
            // Both codes start at 0, so an assay with no description, a blank source reference or
            // an unlisted reference is sent as source type 0.
            int iAssaySrcCharMethod = 0;//Physical
            if (AfamAssayWithId.Description != null)
            {
                if (!string.IsNullOrWhiteSpace(AfamAssayWithId.Description.SourceReference))
                {
                    // The match is case-insensitive but exact after upper-casing, with no
                    // trimming. For example, "Systemlibrary1" becomes "SYSTEMLIBRARY1" and gives
                    // 2, but "SYSTEMLIBRARY1 " with a trailing space matches no case and stays 0.
                    switch (AfamAssayWithId.Description.SourceReference.ToUpperInvariant())
                    {
                        case "PENNENERGY RESEARCH":
                            iAssaySrcType = 1;
                            break;
                        case "SYSTEMLIBRARY1":
                        case "ENI S.P.A.":
                        case "ENI S.P.A":
                            iAssaySrcType = 2;
                            break;
                        case "STATOIL":
                        case "BP":
                        case "CHEVRON":
                        case "EQUINOR":
                        case "EXXONMOBIL":
                        case "TOTAL":
                        case "USDOE":
                            iAssaySrcType = 3; //Specmetrix
                            break;
                    }
                }
            }

            // Only a value of exactly true selects molecular. Any other value falls to the else
            // branch and gives 0.
            if (AfamAssayWithId.MolecularCharacterization == true)
            {
                iAssaySrcCharMethod = 1;//Molecular
            }
            else
            {
                iAssaySrcCharMethod = 0;//Physical
            }

            // Only an IsRefSYSSimEnv value of exactly true routes to the stream-level setter. Any
            // other value uses AFAMSetAssaySrcCharMethod.
            if (AfamAssayWithId.IsRefSYSSimEnv == true)
            {
                RefsysAssayMgr.AFAMSetAssaySrcCharInStream(caseViewable, strAssayGuid, iAssaySrcType, iAssaySrcCharMethod);
            }
            else
            {
                RefsysAssayMgr.AFAMSetAssaySrcCharMethod(caseViewable, strAssayGuid, iAssaySrcType, iAssaySrcCharMethod);
            }
        }

        /// <summary>
        /// Creates a user property with the given name in the session and returns its ID as text in
        /// args.HYSYSPropertyID.
        /// </summary>
        public void AFAMGetUserPropertyId(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMGetHYSYSPropertyIDEventArgs args)
        {
            var propName = args.PropertyName;
            if (string.IsNullOrEmpty(propName))
            {
                return;
            }

            var retpropId = RefsysAssayMgr.AFAMCreateUserProp(propName);
            // Both the EMPTY constant and 0 mean no property was created. In that case
            // HYSYSPropertyID is left as the caller set it.
            if (retpropId != BelneLia.RensaVex.Infrastructure.HysysAppConstants.EMPTY && retpropId != 0)
            {
                args.HYSYSPropertyID = retpropId.ToString();
            }
        }

        /// <summary>
        /// Returns the first assay in the case whose uuid equals id, or null when the case or its
        /// assay list is null or nothing matches.
        /// </summary>
        private BelneLia.AspenFeedstockAssayManager.Infrastructure.IAfamAssay GetIAfamAssayByUUID(BelneLia.AspenFeedstockAssayManager.Infrastructure.IAfamCase AFAMCase, Guid id)
        {
            BelneLia.AspenFeedstockAssayManager.Infrastructure.IAfamAssay retAfamAssay;
            if (AFAMCase == null || AFAMCase.Assays == null)
            {
                return null;
            }
            try
            {
                // First throws when no element matches. The catch turns that, and any exception
                // raised while enumerating, into a null result.
                retAfamAssay = AFAMCase.Assays.First(a => a.uuid == id);
            }
            catch (System.Exception)
            {
                retAfamAssay = null;
            }
            return retAfamAssay;
        }

        /// <summary>
        /// Lets the session veto deleting an assay view model. This handler can only set CanDelete
        /// to false, never to true, so the publisher's default stands unless the session refuses.
        /// </summary>
        private void CanDeleteAFAMViewModel(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMDeleteViewModelEventArgs args)
        {
            BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.IAfamViewModel deleteModel = args.DeletedModel;

            if (deleteModel != null)
            {
                // View models whose data object is not an assay pass through with CanDelete
                // untouched.
                BelneLia.AspenFeedstockAssayManager.Infrastructure.IAfamAssay iDeleteAssay = deleteModel.GetDataObject() as BelneLia.AspenFeedstockAssayManager.Infrastructure.IAfamAssay;

                if (iDeleteAssay != null)
                {
                    string deleteAssayUUID = iDeleteAssay.uuid.ToString();
                    if (!RefsysAssayMgr.CanDeleteAssay(deleteAssayUUID))
                    {
                        args.CanDelete = false;
                    }
                }
            }
        }

        /// <summary>
        /// Hands a PSV action description to the PSV application. Null or empty XML is ignored.
        /// </summary>
        public void DoPSVAction(string actionXML)
        {
            if (string.IsNullOrEmpty(actionXML))
            {
                return;
            }
            var psvApp = UnityContainer.Resolve<BelneLia.EquipmentAnalysis.UserInterface.PSVApplication>();
            psvApp.StartPSVAction(actionXML);
        }

        /// <summary>
        /// Handles the pressure relief routed command by selecting the PSV group. In the equipment
        /// analysis environment it returns before marking the event handled.
        /// </summary>
        public void ExecutePressureRelief(object sender, ExecutedRoutedEventArgs e)
        {
            if (IsEquipmentAnalysisEnvironment())
            {
                return;
            }
            try
            {
                SetPSVGroupSelected(true);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                // Set in finally so the event is marked handled even when SetPSVGroupSelected
                // throws and the exception is swallowed above.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns the name of the fluid package the session creates. Empty or null XML asks for a
        /// default package instead of one built from the XML.
        /// </summary>
        private string AFAMCreateHysysFP(string strXMLData)
        {
            if (string.IsNullOrEmpty(strXMLData))
            {
                return RefsysAssayMgr.CreateDefaultFluidPkg();
            }
            string hysysFPName = RefsysAssayMgr.CreateRefsysFluidPkg(strXMLData);
            return hysysFPName;
        }

        /// <summary>
        /// Runs package creation through the dispatcher returned by HysHelperSignalWPFQueue and
        /// stores the resulting name in args.FpName for the publisher to read.
        /// </summary>
        private void AFAMPublishCreateHysysFP(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.RefsysCreateNewFPEventArgs args)
        {
            string strAssayProperty = IAppSsn.GetConfigString("AssayPropType");
            BelneLia.RensaVex.Modules.HysysApplication.HysHelperSignalWPFQueue.GetWPFQDispatcher().Invoke(() =>
            {
                args.FpName = AFAMCreateHysysFP(args.FpXmlData);
            });
        }

        /// <summary>
        /// Must be assigned before ResetAFAMAssayPropTables is called, because that method
        /// dereferences the agent property without a null check.
        /// </summary>
        BelneLia.AspenFeedstockAssayManager.HysysHostWrapper.IHysysHostCommand afamCommandInHysys { set; get; }

        BelneLia.AspenFeedstockAssayManager.HysysHostWrapper.IHysysHostAgent afamAgentInHysys { set; get; }

        public void ResetAFAMAssayPropTables()
        {
            afamAgentInHysys.ResetAllPropertyTable();
        }

        /// <summary>
        /// Forwards an assay manager message to the engine, but only when the active document is a
        /// HysysDocument whose AFAM case uuid equals args.AFAMCaseID. Messages for other cases, or
        /// with empty text, are dropped.
        /// </summary>
        private void AFAMSentMsgToRefsys(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMPublishMessageToHYSYSEventArgs args)
        {
            var app = Application as BelneLia.RensaVex.Modules.HysysApplication.HysysApplication;
            if (app == null)
            {
                return;
            }
            var document = app.ActiveDocument as BelneLia.RensaVex.Modules.HysysApplication.HysysDocument;
            if (document == null || document.IMyAFAMCase == null
                || document.IMyAFAMCase.uuid != args.AFAMCaseID
                || string.IsNullOrEmpty(args.Message))
            {
                return;
            }

            // First collapses any "%%" to "%", then doubles every "%". This way both "50%" and
            // "50%%" reach the engine as "50%%", and escapes that are already doubled are not
            // quadrupled.
            var escapedMsg = args.Message.Replace("%%", "%").Replace("%", "%%");
            this.IAppSsn.SendErrorMsgToEngine(escapedMsg);
        }

        /// <summary>
        /// Builds a map from dimension name to the display unit name stored in the session. Index i
        /// of the key "ConfigMgr.100:AFAMDisplayUnit.i" matches position i of unitsDimArr in
        /// AFAMCustomDisplayUnitHandle.
        /// </summary>
        void AFAMDisplayUnitData(out System.Collections.Generic.Dictionary<string, string> afamDisplayUnitDic)
        {
            afamDisplayUnitDic = new System.Collections.Generic.Dictionary<string, string> {
                {"Percent", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.0")},
                {"Mass Density", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.1")},
                {"Standard Density", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.2")},
                {"Viscosity",this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.3")},
                {"Kinematic Visc.", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.4")},
                {"Temperature", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.5")},
                {"Length", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.6")},
                {"Acidity", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.7")},
                {"Mass Heating Value", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.8")},
                {"Pressure", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.9")},
                {"Volume", this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit.10")}
            };
        }

        /// <summary>
        /// SetAFAMDisplayUnit and UpdateAFAMDisplayUnit read the same session values. They differ
        /// only in which helper method receives them together with UnitsSetsSelection.
        /// </summary>
        public void SetAFAMDisplayUnit()
        {
            this.AFAMDisplayUnitData(out System.Collections.Generic.Dictionary<string, string> afamDisplayUnitDic);
            this.myAFAMFpHelper.SetDisplayUnits(UnitsSetsSelection, afamDisplayUnitDic);
        }

        public void UpdateAFAMDisplayUnit()
        {
            this.AFAMDisplayUnitData(out System.Collections.Generic.Dictionary<string, string> afamDisplayUnitDic);
            this.myAFAMFpHelper.UpdateDisplayUnits(UnitsSetsSelection, afamDisplayUnitDic);
        }

        /// <summary>
        /// Fills the SI conversion coefficient and offset for a dimension and unit pair. The values
        /// are used only when the unit matches the unit the session currently stores for that
        /// dimension.
        /// </summary>
        private void AFAMCustomDisplayUnitHandle(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCustomizeUnitEventArgs args)
        {
            // The order here must match the indexes used in AFAMDisplayUnitData, because position
            // i selects the session keys ending in "." + i.
            string[] unitsDimArr = new string[] { "Percent", "Mass Density",
                "Standard Density", "Viscosity", "Kinematic Visc.","Temperature",
                "Length", "Acidity", "Mass Heating Value", "Pressure", "Volume"
            };
            var passInDimension = args.DimensionName;
            for (int i = 0; i < unitsDimArr.Length; i++)
            {
                if (passInDimension == unitsDimArr[i])
                {
                    // found the display unit name index
                    // now acquire its corresponding SI coefficient
                    // from the active Session

                    var unitName = this.IAppSsn.GetSpecTextValueFromSession("ConfigMgr.100:AFAMDisplayUnit." + i);
                    // Example: for DimensionName "Temperature" the index is 5. If session key
                    // AFAMDisplayUnit.5 equals args.UnitName, the coefficient and offset come from
                    // AFAMDisplayUnitSICoeff.5 and AFAMDisplayUnitSIOffset.5.
                    if (unitName == args.UnitName)
                    {
                        args.ToSICoefficient = IAppSsn.GetSpecValueFromSession("ConfigMgr.100:AFAMDisplayUnitSICoeff." + i);
                        args.ToSIOffset = IAppSsn.GetSpecValueFromSession("ConfigMgr.100:AFAMDisplayUnitSIOffset." + i);
                        return;
                    }
                }
            }
            // This is reached for an unknown dimension, or for a known dimension whose session
            // unit differs from args.UnitName. Both outputs are then set to the FEMPTY constant.
            args.ToSICoefficient = BelneLia.RensaVex.Infrastructure.HysysAppConstants.FEMPTY;
            args.ToSIOffset = BelneLia.RensaVex.Infrastructure.HysysAppConstants.FEMPTY;
        }

        /// <summary>
        /// Created once on first access. AllowedInSRUCase decides whether the command can run.
        /// </summary>
        public ICommand ShowAFAMPropertyLibrary
        {
            get
            {
                if (_showAFAMPropertyLibrary == null)
                {
                    _showAFAMPropertyLibrary = new DelegateCommand<object>(ExecuteShowAFAMPropertyLibrary, AllowedInSRUCase);
                }
                return _showAFAMPropertyLibrary;
            }
        }

        /// <summary>
        /// Opens the property manager screen, but only in the property environment. Elsewhere the
        /// command does nothing.
        /// </summary>
        private void ExecuteShowAFAMPropertyLibrary(object arg)
        {
            if (!IsPropertyEnvironment())
            {
                return;
            }
            var viewModel = UnityContainer.Resolve<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.IAfamViewModel>("AFAMPropertyManagerViewModel");
            var subject =
                new BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMPropertyManagerScreenSubject
                { ViewModel = viewModel };
            var request = new BelneLia.Visualisation.CommonShell.ShowScreenEventArgs
            {
                ScreenFactoryKey = BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMScreenFactoryKeys.AFAMPropertyManagerScreenFactory,
                ScreenSubject = subject
            };
            // The pane name comes from the view model's DataId, and ReuseExisting is ForFocus, so
            // showing the same view model again targets the pane already named for it.
            var showscreenoptions = new BelneLia.Visualisation.CommonShell.ShowScreenOptions
            {
                CreateNewTab = true,
                PaneName = BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMBasicViewModel.MakeLegalPaneName(viewModel.DataId.ToString()),
                ReuseExisting = BelneLia.Visualisation.CommonShell.ShowScreenReuseOptions.ForFocus
            };
            request.ApplyShowScreenOptions(showscreenoptions);

            var hysysCommand = UnityContainer.Resolve<BelneLia.AspenFeedstockAssayManager.HysysHostWrapper.IHysysHostCommand>();
            // The before-popup host command runs with the view model's DataId before the
            // show-screen event is published, so the host is prepared before the screen opens.
            hysysCommand.GetCommand("BeforePopupScreenCommand").Execute(viewModel.DataId);

            this.EventAggregator.GetEvent<BelneLia.Visualisation.CommonShell.ShowScreenEvent>().Publish(request);
        }

        /// <summary>
        /// Built the same way as ShowAFAMPropertyLibrary, with the same AllowedInSRUCase check.
        /// </summary>
        public ICommand ShowAFAMComponentLibrary
        {
            get
            {
                if (_showAFAMComponentLibrary == null)
                {
                    _showAFAMComponentLibrary = new DelegateCommand<object>(ExecuteShowAFAMComponentLibrary, AllowedInSRUCase);
                }
                return _showAFAMComponentLibrary;
            }
        }

        /// <summary>
        /// Follows the same steps as ExecuteShowAFAMPropertyLibrary, but with the component manager
        /// view model, screen subject and factory key.
        /// </summary>
        private void ExecuteShowAFAMComponentLibrary(object arg)
        {
            if (!IsPropertyEnvironment())
            {
                return;
            }

            var viewModel = UnityContainer.Resolve<BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.IAfamViewModel>("AFAMComponentManagerViewModel");

            var subject =
                new BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.ComponentManagerScreenSubject
                { ViewModel = viewModel };

            var request = new BelneLia.Visualisation.CommonShell.ShowScreenEventArgs
            {
                ScreenFactoryKey = BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMScreenFactoryKeys.ComponentManagerScreenFactory,
                ScreenSubject = subject
            };

            var showscreenoptions = new BelneLia.Visualisation.CommonShell.ShowScreenOptions
            {
                CreateNewTab = true,
                PaneName = BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMBasicViewModel.MakeLegalPaneName(viewModel.DataId.ToString()),
                ReuseExisting = BelneLia.Visualisation.CommonShell.ShowScreenReuseOptions.ForFocus
            };
            request.ApplyShowScreenOptions(showscreenoptions);

            var hysysCommand = UnityContainer.Resolve<BelneLia.AspenFeedstockAssayManager.HysysHostWrapper.IHysysHostCommand>();
            hysysCommand.GetCommand("BeforePopupScreenCommand").Execute(viewModel.DataId);

            this.EventAggregator.GetEvent<BelneLia.Visualisation.CommonShell.ShowScreenEvent>().Publish(request);
        }

        /// <summary>
        /// PropertiesXMLString is only written when the session reports that it found the
        /// component. Otherwise args keeps its previous value.
        /// </summary>
        private void AFAMFindCompInfoHandle(BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.AFAMCustomizeComponentEventArgs args)
        {
            string strPropertiesXmlString;
            if (IAppSsn.GetHysysCompInfo(args.HYSYSComponentName, args.Formula, args.CASNumber, args.HYSSYFluidPackageName, out strPropertiesXmlString))
            {
                args.PropertiesXMLString = strPropertiesXmlString;
            }
        }

        #endregion

        /// <summary>
        /// Parses a fragment of table elements into export tables, attaches the current case, and
        /// opens the export dialog owned by this window.
        /// </summary>
        public void ExportTablesToExcel(string tablesXML)
        {
            BelneLia.AspenCxs.ExportToExcel.ExportTemplate excelTemplate = new BelneLia.AspenCxs.ExportToExcel.ExportTemplate();

            // Reading in Element fragment context lets the input hold several top-level table
            // elements side by side, with no single root.
            using (System.Xml.XmlTextReader reader = new System.Xml.XmlTextReader(tablesXML, System.Xml.XmlNodeType.Element, null))
            {
                // Each pass finds the next table start tag and builds one Table. The inner loop
                // then reads until that table's end tag.
                for (; reader.ReadToFollowing("table");)
                {
                    BelneLia.AspenCxs.ExportToExcel.Table table = new BelneLia.AspenCxs.ExportToExcel.Table();

                    string tableName = reader.GetAttribute("name");
                    if (tableName != null)
                        table.Name = tableName;

                    // Every table gets the same six columns. The second argument of each column
                    // matches a Variable property filled in below.
                    table.Columns.Add(new BelneLia.AspenCxs.ExportToExcel.Column(BelneLia.RensaVex.Localization.Properties.Resources.Object, "Container"));
                    table.Columns.Add(new BelneLia.AspenCxs.ExportToExcel.Column(BelneLia.RensaVex.Localization.HysysShellRes.Variable, "Name"));
                    table.Columns.Add(new BelneLia.AspenCxs.ExportToExcel.Column(BelneLia.RensaVex.Localization.HysysShellRes.Value, "Value"));
                    table.Columns.Add(new BelneLia.AspenCxs.ExportToExcel.Column(BelneLia.RensaVex.Localization.HysysShellRes.Units, "Units"));
                    table.Columns.Add(new BelneLia.AspenCxs.ExportToExcel.Column(BelneLia.RensaVex.Localization.HysysShellRes.Tag, "VariableName"));
                    table.Columns.Add(new BelneLia.AspenCxs.ExportToExcel.Column(BelneLia.RensaVex.Localization.HysysShellRes.Accessmode, "Status"));

                    // These hold the values of the row being read. They are cleared or overwritten
                    // at each row start and used when the row's end tag arrives.
                    string container = null, value = null, units = null, name = null, moniker = null, tag = null, accessmode = null;

                    for (; reader.Read();)
                    {
                        string item = reader.Name;

                        // Only end tags for table and row matter here. End tags of object, moniker
                        // and var are stepped over by the extra Read calls below.
                        if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                        {
                            if (item == "table")
                            {
                                break;
                            }
                            else if (item == "row")
                            {
                                // Example: a row with value="1" units="C" tag="x" accessmode="r"
                                // and children <object>S1</object><var>T</var> gives Container
                                // "S1", Name "T", Value "1", Units "C", VariableName "x" and
                                // Status "r". Moniker is left unset.
                                BelneLia.AspenCxs.ExportToExcel.Variable variable = new BelneLia.AspenCxs.ExportToExcel.Variable();
                                // Name is assigned even when no var child was seen, while
                                // Container and Moniker keep their defaults when they are null.
                                variable.Name = name;

                                if (container != null)
                                    variable.Container = container;

                                // Missing attributes become empty strings rather than null for
                                // Value, Units, VariableName and Status.
                                variable.Value = value == null ? "" : value;
                                variable.Units = units == null ? "" : units;

                                if (moniker != null)
                                    variable.Moniker = moniker;

                                variable.VariableName = tag == null ? "" : tag;
                                variable.Status = accessmode == null ? "" : accessmode;

                                table.Variables.Add(variable);
                            }
                        }
                        else if (reader.NodeType == System.Xml.XmlNodeType.Element)
                        {
                            // Attributes are taken from the row start tag, and the child-text
                            // fields are reset so values from a previous row cannot carry over.
                            if (item == "row")
                            {
                                value = reader.GetAttribute("value");
                                units = reader.GetAttribute("units");
                                tag = reader.GetAttribute("tag");
                                accessmode = reader.GetAttribute("accessmode");
                                container = null;
                                name = null;
                                moniker = null;
                            }
                            else if (item == "object")
                            {
                                if (!reader.IsEmptyElement)
                                {
                                    // This moves onto the element's text node. The second Read
                                    // moves onto its end tag, which the loop's own Read then steps
                                    // past.
                                    reader.Read();
                                    if (reader.HasValue)
                                    {
                                        container = reader.Value;
                                        reader.Read();
                                    }
                                }
                            }
                            else if (item == "moniker")
                            {
                                if (!reader.IsEmptyElement)
                                {
                                    reader.Read();
                                    if (reader.HasValue)
                                    {
                                        moniker = reader.Value;
                                        reader.Read();
                                    }
                                }
                            }
                            else if (item == "var")
                            {
                                if (!reader.IsEmptyElement)
                                {
                                    reader.Read();
                                    if (reader.HasValue)
                                    {
                                        name = reader.Value;
                                        reader.Read();
                                    }
                                }
                            }
                        }
                    }

                    excelTemplate.Tables.Add(table);
                }
            }

            // The case comes from UnityContainer and supplies the application name and file path
            // the export template needs.
            var cxsCase = UnityContainer.Resolve<BelneLia.AspenCxs.CxsCase>();
            excelTemplate.ApplicationName = cxsCase.ApplicationName;
            excelTemplate.Case = cxsCase;
            excelTemplate.CasePath = cxsCase.CaseFullFilePath;

            excelTemplate.Owner = Window.GetWindow(this);
            excelTemplate.OpenDialog(BelneLia.RensaVex.Localization.HysysShellRes.ExportDataTable);
        }

        /// <summary>
        /// Hides the screen manager while the application menu is open. ApplicationMenu2010_Closed
        /// shows it again.
        /// </summary>
        private void ApplicationMenu2010_Opened(object sender, RoutedEventArgs e)
        {
            if (ScreenManager != null)
            {
                ScreenManager.Visibility = Visibility.Hidden;
            }
        }

        private void ApplicationMenu2010_Closed(object sender, RoutedEventArgs e)
        {
            if (ScreenManager != null)
            {
                ScreenManager.Visibility = Visibility.Visible;
            }
        }

        public void CloseFileMenu()
        {
            menuFile.IsOpen = false;
        }

        /// <summary>
        /// Created once on first access. CanExecuteDisplaySettingsCommand always returns true.
        /// </summary>
        public ICommand DisplaySettingsCommand
        {
            get
            {
                if (_displaySettingsCommand == null)
                {
                    _displaySettingsCommand = new DelegateCommand<object>(ExecuteDisplaySettingsCommand, CanExecuteDisplaySettingsCommand);
                }
                return _displaySettingsCommand;
            }
        }

        /// <summary>
        /// Shows the overlay settings dialog, starting from the current checked state. Only a true
        /// dialog result stores the new state and redraws the overlays, so cancel or close changes
        /// nothing.
        /// </summary>
        private void ExecuteDisplaySettingsCommand(object arg)
        {
            if (UnityContainer != null && EconomicsOverlay != null)
            {
                BelneLia.RensaVex.Modules.Dialogs.EconomicOverlaySettingsDialog overlaySettingsDialog =
                    new BelneLia.RensaVex.Modules.Dialogs.EconomicOverlaySettingsDialog(EconomicsOverlay, this.IsOverlaysDisplayChecked);
                overlaySettingsDialog.Owner = this;
                var retval = overlaySettingsDialog.ShowDialog();
                if (retval != null && retval == true)
                {
                    this.IsOverlaysDisplayChecked = overlaySettingsDialog.IsDisplayChecked;
                    this.EconomicsOverlay.DisplayOverlays(IsOverlaysDisplayChecked);
                }
            }
        }

        private bool CanExecuteDisplaySettingsCommand(object arg)
        {
            return (true);
        }

        #region Layout Recall

        /// <summary>
        /// Edits a saved layout in place before it is restored. The layout is either the settings
        /// XML itself (starting with &lt;CommonShellSettings) or a wrapper whose
        /// CommonShellSettings element holds that XML as escaped text.
        /// </summary>
        public void LayoutRecallFixup(ref string strLayout, bool isActivating)
        {
            string strCommonShellSettings = null;
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // LoadXml throws on malformed or empty input, so strLayout must be well-formed XML on
            // entry.
            xmlDoc.LoadXml(strLayout);

            System.Xml.XmlNamespaceManager xnsm = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);

            // The test is a literal prefix match, so a layout that starts with an XML declaration
            // or whitespace takes the wrapped path.
            bool bIsAutoSavedLayout = strLayout.StartsWith(@"<CommonShellSettings");

            if (!bIsAutoSavedLayout)
            {
                System.Xml.XmlNode cssNode = xmlDoc.SelectSingleNode("//CommonShellSettings", xnsm);
                // InnerText unescapes the embedded settings text. From here on, xmlDoc holds the
                // settings document, not the wrapper.
                xmlDoc.LoadXml(cssNode.InnerText);
            }

            // When the dashboard namespace is declared, DashboardState and
            // MarketplaceScreenSubject nodes are removed from the layout.
            if (strLayout.IndexOf("xmlns:ated=\"clr-namespace:BelneLia.Engineering.Dashboard;assembly=BelneLia.Engineering.Dashboard\"") >= 0)
            {
                xnsm.AddNamespace("ated", "clr-namespace:BelneLia.Engineering.Dashboard;assembly=BelneLia.Engineering.Dashboard");
                // Registered here as well so the marketplace query below can resolve the atel
                // prefix.
                xnsm.AddNamespace("atel", "clr-namespace:BelneLia.Exchange.Launcher;assembly=BelneLia.Exchange.Launcher");

                var nodeList = xmlDoc.SelectNodes("//ated:DashboardState", xnsm);

                foreach (System.Xml.XmlNode node in nodeList)
                {
                    if (node != null && node.ParentNode != null)
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                }

                xnsm.RemoveNamespace("ated", "clr-namespace:BelneLia.Engineering.Dashboard;assembly=BelneLia.Engineering.Dashboard");

                nodeList = xmlDoc.SelectNodes("//atel:MarketplaceScreenSubject", xnsm);

                foreach (System.Xml.XmlNode node in nodeList)
                {
                    if (node != null && node.ParentNode != null)
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                }

                // The namespace declaration stays on the serialized element after its nodes are
                // removed, so it is cut out of the text directly.
                strCommonShellSettings = xmlDoc.OuterXml.Replace("xmlns:ated=\"clr-namespace:BelneLia.Engineering.Dashboard;assembly=BelneLia.Engineering.Dashboard\"", "");
            }

            // Every MarketplaceScreenSubject tab header is replaced with the localized tip, except
            // the two fixed headers tested below.
            if (strLayout.Contains(HysysShell.Infrastructure.ScreenFactoryKeys.MarketPlaceScreenFactory))
            {
                xnsm.AddNamespace("atel", "clr-namespace:BelneLia.Exchange.Launcher;assembly=BelneLia.Exchange.Launcher");

                var nodeList = xmlDoc.SelectNodes("//atel:MarketplaceScreenSubject", xnsm);
                foreach (System.Xml.XmlNode node in nodeList)
                {
                    // This reads the TabHeader attribute directly, so each matching node is
                    // expected to carry one.
                    if (node != null && node.Attributes["TabHeader"].Value != "My Exchange" && node.Attributes["TabHeader"].Value != "Exchange")
                    {
                        node.Attributes["TabHeader"].Value = BelneLia.RensaVex.Localization.MarketplaceModuleResources.MarketPlaceTip;
                    }
                }
                // Each fixup stores the serialized document in strCommonShellSettings whenever its
                // condition holds, even if no node matched. A non-empty value is what makes the
                // end of the method write strLayout back.
                strCommonShellSettings = xmlDoc.OuterXml;
            }

            // Unless the session flag reads as true, any economics analysis dashboard item that is
            // not already inactive is set to an inactive CDI state.
            bool isNewCase = Convert.ToBoolean(IAppSsn.GetSpecValueFromSession("Document.0:Boolean.200"));

            if (!isNewCase && strLayout.Contains("DashboardScreenFactoryKey"))
            {
                xnsm.AddNamespace("atdi", "clr-namespace:BelneLia.Dashboard.Infrastructure;assembly=BelneLia.Dashboard.Infrastructure");

                var nodeList = xmlDoc.SelectNodes("//atdi:DashboardItemState", xnsm);

                foreach (System.Xml.XmlNode node in nodeList)
                {
                    // The Contains check keeps items whose State already mentions Inactive from
                    // being rewritten.
                    if (node != null && node.Attributes["Key"].Value == "EconomicsAnalysisDashboardItem" && !node.Attributes["State"].Value.Contains("Inactive"))
                    {
                        node.Attributes["State"].Value = "<CDI State=\"Inactive\">";
                    }
                }
                strCommonShellSettings = xmlDoc.OuterXml;
            }

            // Any non-zero session value here removes HysysFormScreenSubject nodes whose Key
            // starts with 'Oil Manager'.
            bool isHideOilMgrNode = ((int)IAppSsn.GetSpecValueFromSession("Document.0:HideOilMgrNode.300") != 0) ? true : false;
            if (isHideOilMgrNode && !string.IsNullOrEmpty(strLayout))
            {
                xnsm.AddNamespace("atahmha", "clr-namespace:BelneLia.RensaVex.Modules.HysysApplication;assembly=HysysShell");
                var nodeList = xmlDoc.SelectNodes("//atahmha:HysysFormScreenSubject[starts-with(@Key,'Oil Manager')]", xnsm);
                foreach (System.Xml.XmlNode node in nodeList)
                {
                    if (node != null && node.ParentNode != null)
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                }
                strCommonShellSettings = xmlDoc.OuterXml;
            }

            // An auto-saved layout is replaced by the whole edited document. A wrapped layout is
            // reloaded and gets the edited settings escaped back into its CommonShellSettings
            // element. If no fixup ran, strLayout is left untouched.
            if (bIsAutoSavedLayout && !string.IsNullOrEmpty(strCommonShellSettings))
            {
                strLayout = xmlDoc.OuterXml;
            }
            else if (!string.IsNullOrEmpty(strCommonShellSettings))
            {
                xmlDoc.LoadXml(strLayout);
                // Escape turns markup into text such as &lt;, so the settings go back as escaped
                // text, the same form that InnerText read at the start.
                xmlDoc.SelectSingleNode("//CommonShellSettings").InnerXml = System.Security.SecurityElement.Escape(strCommonShellSettings);
                strLayout = xmlDoc.OuterXml;

            }

            // When isActivating is true, DashboardLayoutFixup is skipped.
            if (!isActivating)
            {
                DashboardLayoutFixup(ref strLayout);
            }
        }

        /// <summary>
        /// Removes ActivationBarState from every common shell ShellWorkspace whose
        /// NavigationGroupToSelect is Simulation. Null or empty layouts are ignored.
        /// </summary>
        public void DashboardLayoutFixup(ref string strLayout)
        {
            if (!string.IsNullOrEmpty(strLayout))
            {
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.LoadXml(strLayout);

                System.Xml.XmlNamespaceManager xnsm = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);

                bool bIsAutoSavedLayout = strLayout.StartsWith(@"<CommonShellSettings");

                // Unwraps the settings in the same way as LayoutRecallFixup, so xmlDoc holds the
                // settings document from here on.
                if (!bIsAutoSavedLayout)
                {
                    System.Xml.XmlNode cssNode = xmlDoc.SelectSingleNode("//CommonShellSettings", xnsm);
                    xmlDoc.LoadXml(cssNode.InnerText);
                }

                xnsm.AddNamespace("cmnsh", "http://schemas.belnelia.com/xaml/presentation/visualisation/commonshell");

                var nodeList = xmlDoc.SelectNodes("//cmnsh:ShellWorkspace[@NavigationGroupToSelect=\"Simulation\" and @ActivationBarState]", xnsm);
                foreach (System.Xml.XmlNode node in nodeList)
                {
                    node.Attributes.RemoveNamedItem("ActivationBarState");
                }

                // The layout is only rewritten when at least one attribute was removed. Otherwise
                // strLayout keeps its exact original text.
                if (nodeList.Count > 0)
                {
                    if (bIsAutoSavedLayout)
                    {
                        // An auto-saved layout is returned whole. The wrapped form below re-embeds
                        // the edited settings as escaped text.
                        strLayout = xmlDoc.OuterXml;
                        return;
                    }
                    var commonShellSettings = xmlDoc.OuterXml;
                    xmlDoc.LoadXml(strLayout);
                    xmlDoc.SelectSingleNode("//CommonShellSettings").InnerXml = System.Security.SecurityElement.Escape(commonShellSettings);
                    strLayout = xmlDoc.OuterXml;
                }
            }
        }

        /// <summary>
        /// Passes through to EconomicsOverlay. Reading gives false when there is no overlay, and
        /// writing does nothing in that case.
        /// </summary>
        public bool IsOverlaysDisplayChecked
        {
            get
            {
                return (this.EconomicsOverlay != null ? this.EconomicsOverlay.IsOverlaysDisplayChecked : false);
            }
            set
            {
                if (this.EconomicsOverlay != null)
                {
                    // The overlay is only written when the value actually changes.
                    if (EconomicsOverlay.IsOverlaysDisplayChecked != value)
                    {
                        EconomicsOverlay.IsOverlaysDisplayChecked = value;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Asks the blending command to recheck whether it can run. This does nothing until
        /// ShowAFAMPropBlendingCommand has been read at least once and has created the command.
        /// </summary>
        public void RefreshCanShowPropBlending()
        {
            if (_showAFAMPropBlendingCommand != null)
            {
                _showAFAMPropBlendingCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Created once on first access, with CanExecuteShowAFAMPropBlendingCommand deciding
        /// whether it can run.
        /// </summary>
        public ICommand ShowAFAMPropBlendingCommand
        {
            get
            {
                if (_showAFAMPropBlendingCommand == null)
                {
                    _showAFAMPropBlendingCommand = new DelegateCommand<object>(ExecuteShowAFAMPropBlendingCommand, CanExecuteShowAFAMPropBlendingCommand);
                }
                return _showAFAMPropBlendingCommand;
            }
        }
    }
}
