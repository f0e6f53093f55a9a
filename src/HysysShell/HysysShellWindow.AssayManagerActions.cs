/*
 * Passes XML messages from the assay manager on to the simulation side of the shell window.
 * AFAMActionHandlers parses the message and looks only at its first node. It branches on that
 * node's element name (AfamCase, FPkg, Assay, Stream, AfamObjLink, Settings, UserProp,
 * AfamUIUpdate) and then on its Action attribute, reading handles and GUIDs from other attributes.
 * Handles become viewables through the Unity container, and GUIDs pick out the fluid packages or
 * assays passed to AFAMFpHelper, RefsysAssayMgr or the current AFAM case. New assay GUIDs and
 * names are written back as viewable text values, and every such write is followed by
 * WPFEraseLoggedScriptCommand. Exceptions are swallowed, and the window cursor is put back on
 * every exit.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;

using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.Visualisation.CommonShell;

namespace HysysShell
{
    /// <summary>
    /// Interaction logic for HysysShellWindow.xaml
    /// </summary>
    public partial class HysysShellWindow : CommonShellWindow, IDialogManager, INotifyPropertyChanged
    {
        /// <summary>
        /// Entry point for one assay-manager message. It returns nothing and reports no errors.
        /// Every failure, including malformed XML, a missing attribute or an exception from a
        /// helper, ends in the empty catch, so callers cannot tell whether the action ran.
        /// </summary>
        public void AFAMActionHandlers(string strMsg)
        {
            // Saved before any branch sets the wait cursor so the finally block can put it back.
            // Branches that never change the cursor leave it equal, and then the restore is
            // skipped.
            Cursor originCursor = this.Cursor;
            try
            {
                // An empty message, or a session with no document or no current case, returns
                // before parsing. The finally block still runs but finds the cursor unchanged.
                if (string.IsNullOrEmpty(strMsg) || null == _IAfamSsnDoc || null == _IAfamSsnDoc.GetCurrentCase())
                {
                    return;
                }
                XmlDocument xmldoc = new XmlDocument();
                // With no resolver, the parser fetches no external DTDs or entities that the
                // message may reference; only the message text itself is parsed. LoadXml throws on
                // malformed text, and the catch absorbs it.
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(strMsg);

                // Only the document's first child is examined, so any later top-level nodes are
                // ignored. If the message starts with an XML declaration or a comment, that node
                // comes back here instead, its name matches no branch, and nothing happens.
                XmlNode node = xmldoc.FirstChild;
                if (node == null)
                {
                    return;
                }
                // AfamCase with Action Save writes a copy of a case's AFAM data to FileName
                // without opening it. The source document is looked up by Handle among inactive
                // documents first. A Handle such as "abc" fails to parse and leaves 0; if the
                // lookup returns null, the active document is used instead.
                if (node.Name == "AfamCase")
                {
                    this.Cursor = Cursors.Wait;
                    HysysDocument srcHysysSsnDoc = null;
                    // The save path needs the application to be a HysysApplication. Any other
                    // application type skips the branch silently, even though the wait cursor is
                    // already set.
                    HysysApplication srcAfamHysysSsn = this.Application as HysysApplication;
                    if (null != srcAfamHysysSsn)
                    {
                        string action = node.Attributes["Action"].InnerXml;
                        if (action == "Save")
                        {
                            string dstPath = node.Attributes["FileName"].InnerXml;
                            string handle = node.Attributes["Handle"].InnerXml;
                            long valHandle = 0;
                            Int64.TryParse(handle, out valHandle);
                            srcHysysSsnDoc = srcAfamHysysSsn.FindInactiveDocument(valHandle);
                            if (null == srcHysysSsnDoc)
                            {
                                srcHysysSsnDoc = srcAfamHysysSsn.ActiveDocument as HysysDocument;
                            }
                            // Nothing is saved when FileName is empty, when neither lookup yields
                            // a document, or when the document has no AFAM case attached.
                            if (!String.IsNullOrEmpty(dstPath) && null != srcHysysSsnDoc && null != srcHysysSsnDoc.IMyAFAMCase)
                            {
                                srcAfamHysysSsn.IAFAMCaseMgr.SaveAsWithoutOpen(srcHysysSsnDoc.IMyAFAMCase, dstPath);
                            }
                        }
                    }
                }
                else if (node.Name == "FPkg")
                {
                    // FPkg actions manage fluid packages by name or GUID. FPName and Action are
                    // read up front for every action, so a message without FPName throws into the
                    // catch even for Update or Delete, which key on GUID. The package
                    // specification comes from the element's inner XML, not from an attribute.
                    this.Cursor = Cursors.Wait;
                    string fpName = node.Attributes["FPName"].InnerXml;
                    string action = node.Attributes["Action"].InnerXml;
                    string spec = node.InnerXml;
                    if (action == "Add")
                    {
                        string handle = node.Attributes["Handle"].InnerXml;
                        // The package is created before the handle is checked. A bad or zero
                        // Handle still creates the package, but its GUID is never written back to
                        // a viewable.
                        Guid fpguid = AFAMFpHelper.CreateFluidPackage(fpName, spec);
                        string strGUID = fpguid.ToString();
                        long valHandle = 0;
                        if (fpguid != Guid.Empty && !string.IsNullOrEmpty(strGUID)
                            && Int64.TryParse(handle, out valHandle) && 0 != valHandle)
                        {
                            // The new package GUID is stored under afamGUID.0 of the viewable
                            // found by Handle, and the logged script command is then erased, as
                            // after every SetTextValue in this method.
                            UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(valHandle).SetTextValue("afamGUID.0", strGUID);
                            IAppSsn.WPFEraseLoggedScriptCommand();
                        }
                    }
                    else if (action == "Update")
                    {
                        Guid afamGuid = Guid.Empty;
                        // Update, Rename and Delete all need a GUID that parses and is not empty.
                        // For example, "00000000-0000-0000-0000-000000000000" parses but equals
                        // Guid.Empty, so nothing is done. Update applies the inner-XML spec and
                        // Rename applies FPName.
                        if (Guid.TryParse(node.Attributes["GUID"].InnerXml, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            AFAMFpHelper.UpdateFluidPackage(afamGuid, spec);
                        }
                    }
                    else if (action == "Rename")
                    {
                        Guid afamGuid = Guid.Empty;
                        if (Guid.TryParse(node.Attributes["GUID"].InnerXml, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            AFAMFpHelper.UpdateFluidPackageName(afamGuid, fpName);
                        }
                    }
                    else if (action == "Delete")
                    {
                        Guid afamGuid = Guid.Empty;
                        if (Guid.TryParse(node.Attributes["GUID"].InnerXml, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            // Delete passes both the parsed GUID and the FPName text to the
                            // helper.
                            AFAMFpHelper.RemoveFluidPackage(afamGuid, fpName);
                        }
                    }
                }
                else if (node.Name == "Assay")
                {
                    // Assay actions create, restore, convert, reassign, remove and characterize
                    // assays. An Action that matches no branch leaves only the wait cursor change,
                    // which finally undoes.
                    this.Cursor = Cursors.Wait;
                    string action = node.Attributes["Action"].InnerXml;
                    // OldAssayAdd rebuilds an assay from text stored on the viewable found by
                    // Handle. Type picks the route: xml restores through RestoreRefsysAssay and
                    // csv creates from a CSV file. Any other Type leaves methodGuid empty, and
                    // nothing is written back.
                    if (action == "OldAssayAdd")
                    {
                        string fpName = node.Attributes["FPName"].InnerXml;
                        string handle = node.Attributes["Handle"].InnerXml;
                        long valHandle = 0;
                        if (Int64.TryParse(handle, out valHandle) && 0 != valHandle)
                        {
                            IHysysViewable hysysViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(valHandle);
                            if (null != hysysViewable)
                            {
                                XmlAttribute xType = node.Attributes["Type"];
                                Guid methodGuid = Guid.Empty;
                                string curType = xType.InnerXml;
                                // bNew starts true and is passed by ref only on the xml route,
                                // where the helper may set it false. The csv route leaves it true,
                                // so the input-changed call below can only follow an xml restore.
                                bool bNew = true;
                                if (curType == "xml")
                                {
                                    //AFAM_OneTime_Limitation_NA: Workaround for cut cannot cross 1069 K. Should be fixed by Aspen Plus.
                                    hysysViewable.SendSyncMessage("", "PrepareMacroCutCSV");
                                    // ExtraData.598 is passed as the assay GUID text and
                                    // ExtraData.599 as the sync status. The last argument here is
                                    // false; the stream variant below passes true.
                                    string strGUID = hysysViewable.GetTextValue("ExtraData.598");
                                    string strSyncStatus = hysysViewable.GetTextValue("ExtraData.599");
                                    methodGuid = AFAMFpHelper.RestoreRefsysAssay(fpName, strSyncStatus, strGUID, ref bNew, false);
                                    // ClearMacroCutCSV pairs with the PrepareMacroCutCSV message
                                    // sent before the restore, so the restore runs between the two
                                    // synchronous messages.
                                    hysysViewable.SendSyncMessage("", "ClearMacroCutCSV");
                                    //AFAM_OneTime_Limitation_End
                                    IAppSsn.WPFEraseLoggedScriptCommand();
                                    // Blanks ExtraData.599 once the restore has run, whatever GUID
                                    // came back, so a later OldAssayAdd on this viewable reads an
                                    // empty status.
                                    hysysViewable.SetTextValue("ExtraData.599", "");
                                    IAppSsn.WPFEraseLoggedScriptCommand();
                                }
                                else if (curType == "csv")
                                {
                                    string strGUID = hysysViewable.GetTextValue("ExtraData.598");
                                    methodGuid = AFAMFpHelper.CreateAssayFromCSVFile(fpName, strGUID);
                                }
                                // On success the assay method GUID goes into ExtraData.700 of the
                                // same viewable. RefsysAssayMgr is told the input changed only
                                // when the helper reported an existing assay (bNew false); newly
                                // created assays skip that call.
                                if (methodGuid != Guid.Empty)
                                {
                                    string strAFMethodGUID = methodGuid.ToString();
                                    hysysViewable.SetTextValue("ExtraData.700", strAFMethodGUID);
                                    IAppSsn.WPFEraseLoggedScriptCommand();
                                    if (!bNew) //Assay exists and is opened
                                    {
                                        RefsysAssayMgr.AFAMAssayInputChgd(strAFMethodGUID);
                                    }
                                }
                            }
                        }
                    }
                    else if (action == "OldStrmAssayAdd")
                    {
                        string fpName = node.Attributes["FPName"].InnerXml;
                        string strmHandle = node.Attributes["StrmHandle"].InnerXml;
                        string uaHandle = node.Attributes["UAHandle"].InnerXml;
                        long valStrmHandle = 0;
                        long valUAHandle = 0;

                        // Both handles must parse to non-zero values. For example, StrmHandle "12"
                        // with UAHandle "0" does nothing.
                        if (Int64.TryParse(strmHandle,out valStrmHandle) && 0 != valStrmHandle && Int64.TryParse(uaHandle, out valUAHandle) && 0 != valUAHandle)
                        {
                            IHysysViewableCreator hysysViewableCreator = UnityContainer.Resolve<IHysysViewableCreator>();
                            IHysysViewable hysysViewableStrm = hysysViewableCreator.GetViewableFromHandle(valStrmHandle);
                            IHysysViewable hysysViewableUA = hysysViewableCreator.GetViewableFromHandle(valUAHandle);
                            bool bNew = true;
                            if (null != hysysViewableStrm && null != hysysViewableUA)
                            {
                                Guid methodGuid = Guid.Empty;
                                string strGUID = hysysViewableUA.GetTextValue("ExtraData.598");
                                string strSyncStatus = hysysViewableUA.GetTextValue("ExtraData.599");
                                // Unlike OldAssayAdd, the restore is tried only when a sync status
                                // is present. With an empty status, methodGuid stays empty and the
                                // stream is left unchanged.
                                if (!string.IsNullOrEmpty(strSyncStatus))
                                {
                                    methodGuid = AFAMFpHelper.RestoreRefsysAssay(fpName, strSyncStatus
                                   , strGUID, ref bNew, true);
                                }
                                if (methodGuid != Guid.Empty)
                                {
                                    String strAFMethodGUID = methodGuid.ToString();
                                    // The restored GUID goes into the stream's AssayGuid.0, the
                                    // same field that CreateAssay and CloneAssay write.
                                    hysysViewableStrm.SetTextValue("AssayGuid.0", strAFMethodGUID);
                                    IAppSsn.WPFEraseLoggedScriptCommand();
                                    // Once the assay method is created/restored in AFAM side, we update some cache for Hysys use later
                                    IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                                    // The assay is looked up in the current case by GUID to copy
                                    // its name into the stream's ExtraData.495. If the lookup
                                    // returns null, the GUID is still written but the name is not.
                                    IAfamAssay curAssay = GetIAfamAssayByUUID(curCase, methodGuid);
                                    if (null != curAssay)
                                    {
                                        hysysViewableStrm.SetTextValue("ExtraData.495", curAssay.Name);
                                        IAppSsn.WPFEraseLoggedScriptCommand();
                                    }
                                    if (!bNew) //Assay exists and is opened
                                    {
                                        // For an assay that already existed, the stream-level call
                                        // is made with false as its flag, instead of the
                                        // input-changed call that OldAssayAdd uses.
                                        RefsysAssayMgr.AFAMSetAssayChangedInStream(strAFMethodGUID, false);
                                    }
                                }
                                // The UA sync status is cleared whenever both viewables were
                                // found, including when no status was present or the restore
                                // returned an empty GUID.
                                hysysViewableUA.SetTextValue("ExtraData.599", "");
                                IAppSsn.WPFEraseLoggedScriptCommand();
                            }
                        }
                    }
                    else if (action == "FPSwitch")
                    {
                        // FPSwitch moves an assay to another fluid package in the simulation
                        // environment. Both GUID and FPGUID must parse to non-empty values.
                        string strAssayGUID = node.Attributes["GUID"].InnerXml;
                        Guid afamGuid = Guid.Empty;
                        string strFpGUID = node.Attributes["FPGUID"].InnerXml;
                        Guid fpguid = Guid.Empty;
                        if (Guid.TryParse(strAssayGUID, out afamGuid) && Guid.Empty != afamGuid
                            && Guid.TryParse(strFpGUID, out fpguid) && Guid.Empty != fpguid)
                        {
                            AFAMFpHelper.SwitchAssayFluidPackageInSimEnv(afamGuid, fpguid);
                            IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                            IAfamAssay curAssay = GetIAfamAssayByUUID(curCase, afamGuid);
                            // Characterization data is pushed into the stream only when the assay
                            // is found and its description status is 0. Mouse.OverrideCursor
                            // applies to the whole application, unlike this.Cursor, so the earlier
                            // override is saved and put back around the two calls.
                            if (null != curAssay && 0 == curAssay.Description.Status)
                            {
                                Cursor currentCursor = System.Windows.Input.Mouse.OverrideCursor;
                                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                                string charData = AFAMFpHelper.GetCharacterizeData(afamGuid);
                                RefsysAssayMgr.AFAMSetAssayPropertiesInStream(strAssayGUID, charData);

                                System.Windows.Input.Mouse.OverrideCursor = currentCursor;
                            }
                            // The engine is notified at Background priority after every valid
                            // switch, whether or not properties were pushed.
                            NotifyEngineInputChangeByExtModule(DispatcherPriority.Background);
                        }
                    }
                    else if (action == "Remove")
                    {
                        string strAssayGUID = node.Attributes["GUID"].InnerXml;
                        Guid afamGuid = Guid.Empty;
                        if (Guid.TryParse(strAssayGUID, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            // This makes the same helper call as Stream/RemoveAssay below; only
                            // the element name carrying the message differs.
                            AFAMFpHelper.RemoveAssayInSimEnv(afamGuid);
                        }
                    }
                    else if (action == "ConvertAssay")
                    {
                        // ConvertAssay builds an assay from the XML text in ExtraData.598 of the
                        // viewable at Handle. The resulting GUID is registered against the handle
                        // through RefsysAssayMgr rather than written as viewable text.
                        string fpName = node.Attributes["FPName"].InnerXml;
                        string handle = node.Attributes["Handle"].InnerXml;
                        long valHandle = 0;
                        if (Int64.TryParse(handle, out valHandle) && 0 != valHandle)
                        {
                            IHysysViewable hysysViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(valHandle);
                            if (null != hysysViewable)
                            {
                                string strAssayXml = hysysViewable.GetTextValue("ExtraData.598");
                                Guid methodGuid = AFAMFpHelper.CreateAssayFromXml(fpName, strAssayXml);
                                if (Guid.Empty != methodGuid)
                                {
                                    string strGUID = methodGuid.ToString();
                                    RefsysAssayMgr.AFAMSetAfamAssayGUID(valHandle, strGUID);
                                    // Once the assay method is created/restored in AFAM side, we update some cache for Hysys use later
                                    IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                                    IAfamAssay curAssay = GetIAfamAssayByUUID(curCase, methodGuid);
                                    if (null != curAssay && 0 == curAssay.Description.Status)
                                    {
                                        Cursor currentCursor = System.Windows.Input.Mouse.OverrideCursor;
                                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                                        string charData = AFAMFpHelper.GetCharacterizeData(methodGuid);
                                        // Properties are set here by assay name, where the other
                                        // branches set them in the stream by GUID.
                                        RefsysAssayMgr.AFAMSetAssayProperties(curAssay.Name, charData);

                                        System.Windows.Input.Mouse.OverrideCursor = currentCursor;
                                    }
                                }
                                // The engine is notified once the viewable is found, even when
                                // creation returned an empty GUID.
                                NotifyEngineInputChangeByExtModule(DispatcherPriority.Background);
                            }
                        }
                    }
                    else if (action == "AutoCharSignal")
                    {
                        // AutoCharSignal turns auto-characterization on or off. SignalType All
                        // covers all assays, AllSim covers assays in the simulation environment,
                        // and Selected covers a comma-separated GUID list; other types do nothing.
                        XmlAttribute x1 = node.Attributes["SignalType"];
                        XmlAttribute x2 = node.Attributes["Signal"];
                        if (null != x1 && null != x2)
                        {
                            string signalType = x1.InnerXml;
                            // Only the exact text "True" gives true; "true", "1" or anything else
                            // gives false.
                            bool signal = (x2.InnerXml == "True") ? true : false;
                            if (signalType == "All")
                            {
                                AFAMFpHelper.SetAutocharacterizationForAllAssays(signal);
                            }
                            else if (signalType == "AllSim")
                            {
                                AFAMFpHelper.SetAutocharacterizationForAssaysInSimEnv(signal);
                            }
                            else if (signalType == "Selected")
                            {
                                XmlAttribute xAssays = node.Attributes["SelAssays"];
                                if (null != xAssays)
                                {
                                    string strGUIDs = xAssays.InnerXml;
                                    if (!string.IsNullOrEmpty(strGUIDs))
                                    {
                                        // Empty and unparseable entries are dropped. For example,
                                        // "g1,,bad,g2" with g1 and g2 valid GUIDs gives two
                                        // entries. If none survive, the helper is not called.
                                        // Unlike the other branches, Guid.Empty is accepted here.
                                        string[] strList = strGUIDs.Split(',');
                                        if (strList.Length > 0)
                                        {
                                            Guid tmpGUID = Guid.Empty;
                                            List<Guid> assayList = new List<Guid>();
                                            foreach (string curGUID in strList)
                                            {
                                                if (!string.IsNullOrEmpty(curGUID) && Guid.TryParse(curGUID, out tmpGUID))
                                                {
                                                    assayList.Add(tmpGUID);
                                                }
                                            }
                                            if (assayList.Count > 0)
                                            {
                                                AFAMFpHelper.SetAutocharacterizationForAssays(assayList, signal);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (action == "SetCharMethod")
                    {
                        // SetCharMethod characterizes one assay with the method named in Method.
                        // Both attributes must be present and non-empty, and GUID must parse to a
                        // non-empty value. The Method text is passed on unchecked.
                        XmlAttribute xMethod = node.Attributes["Method"];
                        XmlAttribute xGuid = node.Attributes["GUID"];
                        if (null != xMethod && null != xGuid)
                        {
                            Guid assayGuid = Guid.Empty;
                            String strMethod = xMethod.InnerXml;
                            String strGuid = xGuid.InnerXml;
                            if (!string.IsNullOrEmpty(strMethod) && !string.IsNullOrEmpty(strGuid) && Guid.TryParse(strGuid, out assayGuid) && Guid.Empty != assayGuid)
                            {
                                AFAMFpHelper.CharacterizeAssay(assayGuid, strMethod);
                            }
                        }
                    }
                }
                else if (node.Name == "Stream")
                {
                    // Stream actions act on assays owned by a stream viewable. No wait cursor is
                    // set on entry; CreateAssay and CloneAssay set it themselves.
                    string action = node.Attributes["Action"].InnerXml;
                    if (action == "CreateAssay")
                    {
                        string fpName = node.Attributes["FP"].InnerXml;
                        string handle = node.Attributes["Handle"].InnerXml;                        
                        long valHandle = 0;

                        // CreateAssay needs a non-zero Handle and a non-empty FP name. The options
                        // tie the new assay to that stream handle and fluid package in the
                        // simulation environment, with multiple assays restricted.
                        if (Int64.TryParse(handle, out valHandle) && 0 != valHandle && !string.IsNullOrEmpty(fpName))
                        {
                            IHysysViewable hysysViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(valHandle);
                            if (null != hysysViewable)
                            {
                                AFAMNewAssaysOptions opts = new AFAMNewAssaysOptions()
                                {
                                    IsSimEnv = true,
                                    AssayOwnerStreamHandler = valHandle,
                                    AssociatedFluidPackageName = fpName,                                    
                                    IsMultiAssaysRestricted = true
                                };

                                Guid methodGuid = Guid.Empty;
                                // Opt picks the creation route. Any value other than Manual,
                                // FromFile or FromLib leaves methodGuid empty, which leads to the
                                // DeleteStreamUserAssay message below.
                                string option = node.Attributes["Opt"].InnerXml;
                                if (option == "Manual")
                                {
                                    methodGuid = AFAMFpHelper.CreateAssayManuallyInSimEnv(opts);
                                }
                                else if (option == "FromFile")
                                {
                                    methodGuid = AFAMFpHelper.CreateAssayFromFileInSimEnv(opts);
                                }
                                else if (option == "FromLib")
                                {
                                    methodGuid = AFAMFpHelper.CreateAssayFromLibraryInSimEnv(opts);
                                }
                                if (Guid.Empty != methodGuid)
                                {
                                    // The wait cursor is set only after the create call returns,
                                    // so it is not shown during creation itself.
                                    this.Cursor = Cursors.Wait;
                                    String strMethodGUID = methodGuid.ToString();                                                                                                                    
                                    hysysViewable.SetTextValue("AssayGuid.0", strMethodGUID);
                                    IAppSsn.WPFEraseLoggedScriptCommand();
                                    // Once the assay method is created/restored in AFAM side, we update some cache for Hysys use later
                                    IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                                    IAfamAssay curAssay = GetIAfamAssayByUUID(curCase, methodGuid);
                                    if (null != curAssay)
                                    {
                                        // Source and characterization method are updated for every
                                        // route. FromFile and FromLib also cache the name, and for
                                        // assays with status 0 in the RefSYS sim environment they
                                        // push characterization data. Manual only caches the name.
                                        AFAMUpdateAssaySrcCharMethod(curAssay, strMethodGUID, null);
                                        if (option == "FromFile" || option == "FromLib")
                                        {
                                            //Update assay name cache
                                            hysysViewable.SetTextValue("ExtraData.495", curAssay.Name);
                                            IAppSsn.WPFEraseLoggedScriptCommand();
                                            if (0 == curAssay.Description.Status && curAssay.IsRefSYSSimEnv)
                                            {
                                                Cursor currentCursor = System.Windows.Input.Mouse.OverrideCursor;
                                                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                                                string charData = AFAMFpHelper.GetCharacterizeData(methodGuid);

                                                RefsysAssayMgr.AFAMSetAssayPropertiesInStream(strMethodGUID, charData);

                                                System.Windows.Input.Mouse.OverrideCursor = currentCursor;
                                            }
                                            // For FromFile and FromLib, the engine is notified
                                            // whenever the assay was found, not only when
                                            // properties were pushed.
                                            NotifyEngineInputChangeByExtModule(DispatcherPriority.Background);
                                        }
                                        else if (option == "Manual")
                                        {
                                            //Update assay name cache
                                            hysysViewable.SetTextValue("ExtraData.495", curAssay.Name);
                                            IAppSsn.WPFEraseLoggedScriptCommand();
                                        }
                                        // Name is read only after a successful creation and
                                        // lookup, and it is passed with the new GUID to
                                        // EditSelectedAssayInSimEnv for all three routes.
                                        string assayName = node.Attributes["Name"].InnerXml;
                                        AFAMFpHelper.EditSelectedAssayInSimEnv(methodGuid, assayName);
                                    }
                                }
                                else if (Guid.Empty == methodGuid)
                                {
                                    // Reached when creation produced no assay; the stream is sent
                                    // DeleteStreamUserAssay with Viewable.397.
                                    hysysViewable.SendMessage("Viewable.397", "DeleteStreamUserAssay");
                                }
                            }
                        }
                    }
                    else if (action == "EditUserAssay")
                    {
                        // EditUserAssay and RemoveAssay act only on a GUID that parses and is not
                        // empty. EditUserAssay also needs Name, which is read after the GUID
                        // check.
                        Guid afamGuid = Guid.Empty;
                        if (Guid.TryParse(node.Attributes["GUID"].InnerXml, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            string assayName = node.Attributes["Name"].InnerXml;
                            AFAMFpHelper.EditSelectedAssayInSimEnv(afamGuid, assayName);
                        }
                    }
                    else if (action == "RemoveAssay")
                    {
                        Guid afamGuid = Guid.Empty;
                        if (Guid.TryParse(node.Attributes["GUID"].InnerXml, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            AFAMFpHelper.RemoveAssayInSimEnv(afamGuid);
                        }
                    }
                    else if (action == "CloneAssay")
                    {
                        // CloneAssay sets the wait cursor before checking its input, so an invalid
                        // message still changes the cursor until finally restores it. It needs a
                        // non-zero Handle, a non-empty source GUID and a non-empty NewName.
                        this.Cursor = Cursors.Wait;
                        string strAssayGUID = node.Attributes["GUID"].InnerXml;
                        Guid afamGuid = Guid.Empty;
                        string strAssayName = node.Attributes["NewName"].InnerXml;
                        string handle = node.Attributes["Handle"].InnerXml;
                        long valHandle = 0;
                        Guid clonedAssayGuid = Guid.Empty;
                        
                        if (Int64.TryParse(handle, out valHandle) && 0 != valHandle 
                            && Guid.TryParse(strAssayGUID, out afamGuid) && Guid.Empty != afamGuid
                            && !string.IsNullOrEmpty(strAssayName))
                        {
                            IHysysViewable hysysViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(valHandle);
                            if (null != hysysViewable)
                            {
                                // The clone's GUID, not the source's, is written to AssayGuid.0 of
                                // the viewable at Handle, and every later lookup in this branch
                                // uses it.
                                clonedAssayGuid = AFAMFpHelper.CloneAssayInSimEnv(afamGuid, strAssayName);
                                if (Guid.Empty != clonedAssayGuid)
                                {                                    
                                    String strMethodGUID = clonedAssayGuid.ToString();
                                    hysysViewable.SetTextValue("AssayGuid.0", strMethodGUID);
                                    IAppSsn.WPFEraseLoggedScriptCommand();
                                    // Once the assay method is created/restored in AFAM side, we update some cache for Hysys use later
                                    IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                                    IAfamAssay curAssay = GetIAfamAssayByUUID(curCase, clonedAssayGuid);
                                    //Update assay source and method.
                                    AFAMUpdateAssaySrcCharMethod(curAssay, clonedAssayGuid.ToString(), null);
                                    if (null != curAssay)
                                    {
                                        //Update assay name cache
                                        hysysViewable.SetTextValue("ExtraData.495", curAssay.Name);
                                        IAppSsn.WPFEraseLoggedScriptCommand();
                                        if (0 == curAssay.Description.Status && curAssay.IsRefSYSSimEnv)
                                        {
                                            Cursor currentCursor = System.Windows.Input.Mouse.OverrideCursor;
                                            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                                            string charData = AFAMFpHelper.GetCharacterizeData(clonedAssayGuid);
                                            string newAssayGUID = clonedAssayGuid.ToString();
                                            RefsysAssayMgr.AFAMSetAssayPropertiesInStream(newAssayGUID, charData);
                                            // After the clone's characterization data is pushed,
                                            // the AFAM assay property tables are reset; no other
                                            // branch here does this.
                                            ResetAFAMAssayPropTables();

                                            System.Windows.Input.Mouse.OverrideCursor = currentCursor;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (action == "UpdateAssayName")
                    {
                        // UpdateAssayName refreshes the ExtraData.495 name cache from the current
                        // case. Both the viewable and the assay must be found, or nothing is
                        // written.
                        string strAssayGUID = node.Attributes["GUID"].InnerXml;
                        string handle = node.Attributes["Handle"].InnerXml;
                        Guid afamGuid;
                        long valHandle = 0;
                        if (Int64.TryParse(handle, out valHandle) && 0 != valHandle
                            && Guid.TryParse(strAssayGUID, out afamGuid) && Guid.Empty != afamGuid)
                        {
                            IHysysViewable hysysViewable = UnityContainer.Resolve<IHysysViewableCreator>().GetViewableFromHandle(valHandle);
                            IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                            IAfamAssay curAssay = GetIAfamAssayByUUID(curCase, afamGuid);
                            if (null != hysysViewable && null != curAssay)
                            {
                                //Update assay name cache
                                hysysViewable.SetTextValue("ExtraData.495", curAssay.Name);
                                IAppSsn.WPFEraseLoggedScriptCommand();
                            }
                        }
                    }
                }
                else if (node.Name == "AfamObjLink")
                {
                    // AfamObjLink reads Action and GUID, then passes the whole node and the parsed
                    // GUID to the Afam get or set helper matching the exact Action text. An
                    // unmatched or empty Action does nothing.
                    string action = node.Attributes["Action"].InnerXml;
                    string strAssayGUID = node.Attributes["GUID"].InnerXml;
                    Guid afamGuid = Guid.Empty;
                    if (Guid.TryParse(strAssayGUID, out afamGuid) && Guid.Empty != afamGuid && !string.IsNullOrEmpty(action))
                    {
                        if (action == "GetAssayInputOrResultTableCuts")
                        {
                            AfamGetAssayInputOrResultTableCuts(node, afamGuid);
                        }
                        else if (action == "GetAssayPureComponentTableCuts")
                        {
                            AfamGetAssayPureComponentTableCuts(node, afamGuid);
                        }
                        else if (action == "GetAssayDistillationTableCuts")
                        {
                            AfamGetAssayDistillationTableCuts(node, afamGuid);
                        }
                        else if (action == "GetAssayInputOrResultTablePropertyInstances")
                        {
                            AfamGetAssayInputOrResultTablePropertyInstances(node, afamGuid);
                        }
                        else if (action == "GetAssayPureComponentTablePropertyInstances")
                        {
                            AfamGetAssayPureComponentTablePropertyInstances(node, afamGuid);
                        }
                        else if (action == "GetAssayDistillationTablePropertyInstances")
                        {
                            AfamGetAssayDistillationTablePropertyInstances(node, afamGuid);
                        }
                        else if (action == "GetAssayInputOrResultCutPropertyValue")
                        {
                            AfamGetAssayInputOrResultCutPropertyValue(node, afamGuid);
                        }
                        else if (action == "GetAssayPureComponentCutPropertyValue")
                        {
                            AfamGetAssayPureComponentCutPropertyValue(node, afamGuid);
                        }
                        else if (action == "GetAssayDistillationCutPropertyValue")
                        {
                            AfamGetAssayDistillationCutPropertyValue(node, afamGuid);
                        }
                        else if (action == "SetAssayInputCutPropertyValue")
                        {
                            AfamSetAssayInputCutPropertyValue(node, afamGuid);
                        }
                        else if (action == "SetAssayPureComponentCutPropertyValue")
                        {
                            AfamSetAssayPureComponentCutPropertyValue(node, afamGuid);
                        }
                        else if (action == "SetAssayDistillationCutPropertyValue")
                        {
                            AfamSetAssayDistillationCutPropertyValue(node, afamGuid);
                        }
                    }
                }
                else if (node.Name == "Settings")
                {
                    // Settings update distillation options on the current AFAM case taken from the
                    // container. Each action parses Value and writes only if the result differs
                    // from the FEMPTY sentinel, so an unparseable Value leaves the option
                    // untouched.
                    string action = node.Attributes["Action"].InnerXml;
                    IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                    if (action == "SetIBPValue")
                    {
                        double IBPValue = HysysAppConstants.FEMPTY;
                        double currValue = 0.0;
                        // IBP and FBP parse with the invariant culture and Number style, so
                        // "1,234.5" gives 1234.5 whatever the user's locale. The integer options
                        // below parse with the current culture instead.
                        if (Double.TryParse(node.Attributes["Value"].InnerXml, NumberStyles.Number, CultureInfo.InvariantCulture, out currValue))
                        {
                            IBPValue = currValue;
                        }
                        if (HysysAppConstants.FEMPTY != IBPValue)
                        {
                            curCase.DistOptions.IBP = IBPValue;
                        }
                    }
                    else if (action == "SetFBPValue")
                    {
                        double FBPValue = HysysAppConstants.FEMPTY;
                        double currValue = 0.0;
                        if (Double.TryParse(node.Attributes["Value"].InnerXml, NumberStyles.Number, CultureInfo.InvariantCulture, out currValue))
                        {
                            FBPValue = currValue;
                        }
                        if (HysysAppConstants.FEMPTY != FBPValue)
                        {
                            curCase.DistOptions.FBP = FBPValue;
                        }
                    }
                    else if (action == "SetD2887Option")
                    {
                        double d2887OptValue = HysysAppConstants.FEMPTY;
                        double currValue = 0.0;
                        if (Double.TryParse(node.Attributes["Value"].InnerXml, out currValue))
                        {
                            d2887OptValue = currValue;
                        }
                        if (HysysAppConstants.FEMPTY != d2887OptValue)
                        {
                            // The int cast truncates the parsed double. For example, "2.9" stores
                            // 2 and "-1.5" stores -1.
                            curCase.DistOptions.D2887Option = (int)d2887OptValue;
                        }
                    }
                    else if (action == "SetDistCurFitOption")
                    {
                        double d2887OptValue = HysysAppConstants.FEMPTY;
                        double currValue = 0.0;
                        if (Double.TryParse(node.Attributes["Value"].InnerXml, out currValue))
                        {
                            d2887OptValue = currValue;
                        }
                        if (HysysAppConstants.FEMPTY != d2887OptValue)
                        {
                            // Curve-fit option follows the same parse-and-truncate steps as
                            // SetD2887Option, e.g. "3.7" stores 3.
                            curCase.DistOptions.CurveFitOption = (int)d2887OptValue;
                        }
                    }
                    else if (action == "SetD86Option")
                    {
                        double d86OptValue = HysysAppConstants.FEMPTY;
                        double currValue = 0.0;
                        if (Double.TryParse(node.Attributes["Value"].InnerXml, out currValue))
                        {
                            d86OptValue = currValue;
                        }
                        if (HysysAppConstants.FEMPTY != d86OptValue)
                        {
                            curCase.DistOptions.D86Method = (int)d86OptValue;
                        }
                    }
                }
                else if (node.Name == "UserProp")
                {
                    string action = node.Attributes["Action"].InnerXml;

                    IAfamCase curCase = Container.Resolve<IAfamDocument>().GetCurrentCase();
                    if (action == "EditAAMUserProp")
                    {
                        // EditAAMUserProp hands the whole node to AfamEditUserProperty; other
                        // UserProp actions do nothing.
                        AfamEditUserProperty(node);
                    }
                }
                else if (node.Name == "AfamUIUpdate")
                {
                    string action = node.Attributes["Action"].InnerXml;
                    if (action == "RemoveUserProperty")
                    {
                        // RemoveUserProperty looks the property up by Name in the AFAM property
                        // list. If found, it publishes a customization event carrying the
                        // property's uuid, the UserPropertyRemoved type and its name; an unknown
                        // name publishes nothing.
                        string userPropName = node.Attributes["Name"].InnerXml;
                        IAfamProperty curProp = Container.Resolve<IAfamPropertyList>().Find(userPropName);
                        if (null != curProp)
                        {
                            EventAggregator.GetEvent<AFAMPropertyCustomizationEvent>().Publish(new AFAMPropertyCustomizationEventArgs(curProp.uuid, AFAMPropertyCustomerizationType.UserPropertyRemoved)
                            {
                                PropertyName = curProp.Name
                            });
                        }
                    }
                    else if (action == "ImportedAssays")
                    {
                        // ImportedAssays refreshes the children of the current case model, which
                        // comes from GetCurrentCaseModel rather than GetCurrentCase.
                        var curCase = Container.Resolve<IAfamDocument>().GetCurrentCaseModel();
                        curCase.UpdateChildren();
                    }
                }

            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs after the early returns and after any exception swallowed by the empty
                // catch, so a wait cursor set on this window by a branch is always put back to the
                // saved one.
                if (this.Cursor != originCursor)
                {
                    this.Cursor = originCursor;
                }
            }
        }

    }
}
