/*
 * Supplies an economics overlay for flowsheet views by reading per-block cost and weight data from
 * the active document's data share, ranking the blocks by one chosen category and turning the top
 * entries into EquipmentCostItem rows for each flowsheet. OnEEOverlayGetEquipmentCostItems drives
 * the flow. ReadAspenDataShareData and GetBlocks flatten the block tree into _acsblocks,
 * OverlayComparator sorts that list, and GetEEOverlayItems picks the items for whichever flowsheet
 * name _overlayname holds. Data appears only after Initialize has bound _acsTop.
 * DisplayOverlaysInternal switches display on and off and coordinates with other overlays through
 * the event aggregator.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using BelneLia.Adb.Acs;
using BelneLia.Adb.Interfaces;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using BelneLia.RensaVex.Infrastructure;
using BelneLia.RensaVex.Infrastructure.Events;
using BelneLia.RensaVex.Modules.HysysApplication;
using BelneLia.RensaVex.Modules.HysysFlowsheet;
using BelneLia.EconomicsAnalysis.Overlays;
using BelneLia.Engineering.FlowsheetOverlay;
using HysysShell;
using Microsoft.Practices.Composite.Events;

namespace BelneLia.RensaVex.Modules.ActivationDashboard
{
	public class EconomicsOverlay : IEconomicsOverlay
    {
        private readonly IUnityContainer _container;
        private readonly Modules.HysysApplication.HysysApplication _app;
        private readonly HysysShellWindow _shellWindow;

        /// <summary>
        /// _acsTop and _acsTopRecord are set by Initialize and cleared by Uninitialize; every data
        /// getter returns early while they are null.
        /// </summary>
        private IAdbTop _acsTop;
        private AcsTopRecord _acsTopRecord;
        /// <summary>
        /// Reused and cleared on each GetEEOverlayItems call, so callers must copy its contents
        /// before the next call.
        /// </summary>
        private List<EquipmentCostItem> _overlayitems;
        /// <summary>
        /// Holds the leaf blocks from all nested flowsheets, sorted ascending by the active
        /// category.
        /// </summary>
        private List<AcsUoBlock> _acsblocks;
        /// <summary>
        /// The flowsheet currently being processed; GetEEOverlayItems and GetHierarchy read it, and
        /// OnEEOverlayGetEquipmentCostItems changes it once per flowsheet.
        /// </summary>
        private string _overlayname;
        /// <summary>
        /// Packed colors for the items: _opcolor marks blocks on the current flowsheet, and
        /// _hiercolor marks parent blocks standing in for nested ones.
        /// </summary>
        private int _opcolor;
        private int _hiercolor;
        string _costunits;
        string _wtunits;
        private ConditionalFormatting _cfOverlays;
        /// <summary>
        /// Created in OnEEOverlayGetEquipmentCostItems and read by GetBlockCostData, so
        /// GetBlockCostData must not run before it is set.
        /// </summary>
        private OverlayComparator _oc;

        public EconomicsOverlay(IUnityContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            _container = container;
            _app = _container.Resolve<IHysysApplication>() as Modules.HysysApplication.HysysApplication;
            _shellWindow = _app?.ActiveWindow as HysysShellWindow;
            _cfOverlays = new ConditionalFormatting();
            // Initialize returns false when there is no active document; the constructor does not
            // check the result, and the data fields stay empty until a later Initialize succeeds.
            Initialize();

            Color c = Color.FromArgb(0, 100, 0);
            // The bytes are laid out B, G, R, 0, so on a little-endian machine the value is
            // 0x00RRGGBB; for (0, 100, 0) that is 0x006400, or 25600.
            _opcolor = BitConverter.ToInt32(new byte[] { c.B, c.G, c.R, 0x00 }, 0);
            _hiercolor = BitConverter.ToInt32(new byte[] { c.B, c.G, c.R, 0x00 }, 0);
            _costunits = string.Empty;
            _wtunits = string.Empty;
        }
        public string OverlayName { get => _overlayname; set => _overlayname = value; }

        private IAdbTop AdsTop()
        {
            return _acsTop;
        }

        /// <summary>
        /// Creates the record wrapper lazily on first use and keeps it until Uninitialize clears it
        /// or Initialize replaces it.
        /// </summary>
        private AcsTopRecord AdsTopRecord()
        {
            if (_acsTop == null) return null;

            if (_acsTopRecord == null)
                _acsTopRecord = new AcsTopRecord(_acsTop);

            return _acsTopRecord;
        }

        public string CostUnits
        {
            get
            {
                return _costunits;
            }
            set
            {
                _costunits = value;
            }
        }
        public string WeightUnits
        {
            get
            {
                return _wtunits;
            }
            set
            {
                _wtunits = value;
            }
        }
        HysysDocument ActiveDocument
        {
            get { return _app?.ActiveDocument as HysysDocument;}
        }

        /// <summary>
        /// Both setters do nothing without a top record; this one also requires the underlying
        /// Record to be present.
        /// </summary>
        public void SetEENumOverlayItems(int val)
        {
            AcsTopRecord adbrec = AdsTopRecord();
            if (adbrec == null || adbrec.Record == null) { return; }

            adbrec.EENumOverlayItems = val;
        }
        public void SetEEOverlayCategory(string s)
        {
            if (AdsTopRecord() == null) { return; }

            AdsTopRecord().EEOverlayCategory = s;
        }

        /// <summary>
        /// Returns -1 when no data share is loaded. Otherwise an unset or zero count is written
        /// back as 3, so a stored 0 is never returned; if access throws, the default 3 is returned.
        /// </summary>
        public int GetEENumOverlayItems()
        {
            if (AdsTopRecord() == null) { return -1; }

            AcsTopRecord adbrec = AdsTopRecord();
            int val = 3;
            try
            {
                if ((adbrec.EENumOverlayItems == null) || (adbrec.EENumOverlayItems == default(int)))
                    adbrec.EENumOverlayItems = 3;

                val = adbrec.EENumOverlayItems.GetValueOrDefault();
            }
            catch (Exception)
            {
                return val;
            }

            return val;
        }
        /// <summary>
        /// Returns null when no record exists. An empty stored category is replaced with "Operating
        /// Cost" and saved, while a throwing access returns "Capital Cost" instead.
        /// </summary>
        public string GetEEOverlayCategory()
        {
            AcsTopRecord adbrec = AdsTopRecord();
            if (adbrec == null || adbrec.Record == null) { return null; }
            string s = "Capital Cost";
            try
            {
                if ((adbrec.EEOverlayCategory == null) || (adbrec.EEOverlayCategory == string.Empty))
                    adbrec.EEOverlayCategory = "Operating Cost";
                s = adbrec.EEOverlayCategory;
            }
            catch (Exception)
            {
                return s;
            }

            return s;
        }

        /// <summary>
        /// Returns null unless economics analysis is active. The block list is rebuilt and sorted
        /// once before the loop because every flowsheet pass reads the same sorted list.
        /// </summary>
        public IEnumerable<EquipmentCostItem> OnEEOverlayGetEquipmentCostItems()
        {
            if ( !_shellWindow.IsEconomicsAnalysisActivatedNew) { return null; }

            ReadAspenDataShareData();
            _oc = new OverlayComparator(GetEEOverlayCategory());
            _acsblocks.Sort(_oc);

            List<EquipmentCostItem> overlayitems = new List<EquipmentCostItem>();
            // GetEEOverlayItems returns a shared list that it clears on its next call, so AddRange
            // copies each flowsheet's items before _overlayname moves on.
            foreach (string fsheet in _container.Resolve<FlowsheetOverlayManagerProvider>().Names)
            {
                _overlayname = fsheet;
                overlayitems.AddRange(GetEEOverlayItems()); 
            }

            return overlayitems;
        }
        private IEnumerable<EquipmentCostItem> GetEEOverlayItems()
        {
            if (_overlayitems == null)
            {
                _overlayitems = new List<EquipmentCostItem>();
            }
            else
            {
                _overlayitems.Clear();
            }

            // The ranking is global: the top N blocks across every flowsheet are chosen first and
            // only then matched to _overlayname, so a flowsheet can receive fewer than N items.
            int Count = _acsblocks.Count;
            int itemCount = GetEENumOverlayItems() < Count ? GetEENumOverlayItems() : Count;

            EquipmentCostItem item = null ;
            // The sort is ascending, so walking from the end yields the largest values; with 10
            // blocks and N = 3, the loop visits indices 9, 8 and 7.
            for (int jj = 1; jj <= itemCount; jj++)
            {
                AcsUoBlock acs = _acsblocks[Count - jj];

                if (string.Compare(acs.Parent.FlowsheetName, _overlayname) == 0)
                {
                    item = GetBlockCostData(acs, "");
                    if (item != null)
                    {
                        // Blocks outside Main get a suffix, so unit "E-100" on flowsheet "TPL1"
                        // becomes "E-100 @TPL1", and the handle follows the new name.
                        if (string.Compare(_overlayname, "Main") != 0)
                        {
                            item.Unit = string.Format("{0} @{1}", item.Unit, _overlayname);
                            item.Handle = item.Unit;
                        }
                        item.ColorFormat = _opcolor;
                        _overlayitems.Add(item);
                    }
                }
                else
                {
                    // A block from another flowsheet is represented by its ancestor on the current
                    // flowsheet, if such an ancestor exists.
                    item = GetHierarchy(acs);
                    if (item != null)
                       _overlayitems.Add(item);
                }
            }

            return _overlayitems;
        }

        /// <summary>
        /// Climbs the parent block chain recursively until it finds a block on _overlayname, then
        /// labels that block with the child's flowsheet name in parentheses. Returns null at the
        /// top of the chain, when that ancestor has no positive value for the category, or if any
        /// step throws.
        /// </summary>
        EquipmentCostItem GetHierarchy(AcsUoBlock acs)
        {
            if (acs == null || acs.Parent == null)
            {
                return null;
            }

            try
            {
                AcsBlock pb = acs.Parent.ParentBlock;
                if (pb == null)
                {
                    return null;
                }

                AcsUoBlock parent = new AcsUoBlock(pb.Record);
                if (string.Compare(parent.Parent.FlowsheetName, _overlayname) == 0)
                {
                    EquipmentCostItem item = GetBlockCostData(parent, "");
                    if (item != null)
                    {
                        item.Unit = string.Format("{0} ({1})", item.Unit, acs.Parent.FlowsheetName);
                        item.ColorFormat = _hiercolor;
                    }
                    return item;
                }
                else
                {
                    return GetHierarchy(parent);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Clears the block list and refills it from the top flowsheet, and copies the project
        /// currency and weight units that every item built later uses.
        /// </summary>
        private void ReadAspenDataShareData()
        {
            if (_acsblocks == null)
            {
                _acsblocks = new List<AcsUoBlock>();
            }
            else
            {
                _acsblocks.Clear();
            }

            AcsTopRecord top = AdsTopRecord();
            if (top == null || top.Record == null) return;
            CostUnits = top.EEProjectCurrency;
            WeightUnits = top.EEWeightUnits;
            AcsFlowsheet flowsheet = top.Flowsheet;

            if (flowsheet.Record == null) return;
            GetBlocks(flowsheet);
        }

        /// <summary>
        /// Flattens the flowsheet tree. A block with a "Simulation" sub-flowsheet is descended into
        /// instead of being added, except Column and AhColumn blocks, which are kept as leaves.
        /// Non-flowsheet records are ignored, and null blocks or blocks without a record are
        /// skipped.
        /// </summary>
        void GetBlocks(AcsBaseRecord rec)
        {
            if (rec is AcsFlowsheet) // if flowsheet
            {
                AcsFlowsheet fs = (AcsFlowsheet)rec;

                for (int i = 0, n = fs.Blocks.Length; i < n; i++)
                {
                    AcsBlock blk = fs.Blocks.ValueAtLocation(i);
                    if (blk == null) { continue; }

                    AcsUoBlock acs;
                    if ((blk.SubFlowsheets.FindID("Simulation") != -1) &&
                        (string.Compare(blk.ObjectType(), "Column") != 0) 
                        && (string.Compare(blk.ObjectType(), "AhColumn") != 0))
                    {
                        AcsFlowsheet child = blk.SubFlowsheets.ValueAt("Simulation");
                        if (child.Record != null)
                            GetBlocks(child);
                    }
                    else
                    {
                        acs = new AcsUoBlock(blk.Record);
                        if (acs.Record != null)
                        {
                            _acsblocks.Add(acs);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one item from a block's record, or returns null when the active category's value
        /// is not positive. A null value passes that check, because lifted comparisons with null
        /// are false, and it is shown as 0. The _none category applies no check.
        /// </summary>
        EquipmentCostItem GetBlockCostData(AcsBaseRecord rec, string parent)
        {
            AcsUoBlock acs = new AcsUoBlock(rec.Record);

            if (acs == null || acs.Record == null)
            {
                return null;
            }

            OverlayDataCategory cat = _oc.SortCategory();

            switch (cat)
            {
                case OverlayDataCategory._opcost:
                    if (acs.UtilityCost <= 0)
                        return null;
                    break;
                case OverlayDataCategory._capcost:
                    if (acs.EquipmentCost <= 0)
                        return null;
                    break;
                case OverlayDataCategory._installcost:
                    if (acs.InstalledCost <= 0)
                        return null;
                    break;
                case OverlayDataCategory._weight:
                    if (acs.Weight <= 0)
                        return null;
                    break;
            }


            EquipmentCostItem item = new EquipmentCostItem();
            string unitname = acs.ID;
            // A non-empty parent makes the unit "parent.ID"; the callers here pass "", so the bare
            // ID is used.
            if (!string.IsNullOrEmpty(parent))
            {
                unitname = string.Format("{0}.{1}", parent, acs.ID);
            }
            item.Unit = unitname;
            item.Handle = item.Unit;
            // Values are formatted with "N" in the current UI culture; under en-US, 1234.5 becomes
            // "1,234.50".
            item.EquipmentCost = (acs.EquipmentCost ?? 0.0).ToString("N", System.Globalization.CultureInfo.CurrentUICulture);
            item.InstalledCost = (acs.InstalledCost ?? 0.0).ToString("N", System.Globalization.CultureInfo.CurrentUICulture);
            item.InstallWeight = (acs.InstalledWeight ?? 0.0).ToString("N", System.Globalization.CultureInfo.CurrentUICulture);
            item.Weight = (acs.Weight ?? 0.0).ToString("N", System.Globalization.CultureInfo.CurrentUICulture);
            item.OperatingCost = (acs.UtilityCost ?? 0.0).ToString("N", System.Globalization.CultureInfo.CurrentUICulture);
            item.CostUnits = _costunits;
            item.WeightUnits = _wtunits;


            return item;
        }

        /// <summary>
        /// Unsubscribing first keeps a repeated Load from registering each handler twice.
        /// </summary>
        public void Load()
        {
            if (_container != null)
            {
                IEventAggregator eventAggregator = _container.Resolve<IEventAggregator>();
                eventAggregator.GetEvent<ViewChangedEvent>().Unsubscribe(OnViewChanged);
                eventAggregator.GetEvent<OverlayActivationDeactivationEvent>().Unsubscribe(OnOverlayActivationDeactivation);
                eventAggregator.GetEvent<ActiveDocumentChangedEvent>().Unsubscribe(OnActiveDocumentChangedEvent);

                eventAggregator.GetEvent<ViewChangedEvent>().Subscribe(OnViewChanged);
                eventAggregator.GetEvent<OverlayActivationDeactivationEvent>().Subscribe(OnOverlayActivationDeactivation);
                eventAggregator.GetEvent<ActiveDocumentChangedEvent>().Subscribe(OnActiveDocumentChangedEvent);

            }
        }
        public void Unload()
        {
            if (_container != null)
            {
                _container.Resolve<IEventAggregator>().GetEvent<ViewChangedEvent>().Unsubscribe(OnViewChanged);
                _container.Resolve<IEventAggregator>().GetEvent<OverlayActivationDeactivationEvent>().Unsubscribe(OnOverlayActivationDeactivation);
                _container.Resolve<IEventAggregator>().GetEvent<ActiveDocumentChangedEvent>().Unsubscribe(OnActiveDocumentChangedEvent);
            }
        }
        /// <summary>
        /// Forwards a view change as an overlay refresh for the same path.
        /// </summary>
        private void OnViewChanged(ViewChangedEventArgs e)
        {
            if (_container != null)
                _container.Resolve<IEventAggregator>().GetEvent<OverlayRefreshEvent>().Publish(new OverlayRefreshEventArgs(e.Path));
        }
        public void OnActiveDocumentChangedEvent(ActiveDocumentChangedEventArgs e)
        {
        }
        public void DisplayOverlays(bool bDisplay)
        {
            DisplayOverlaysInternal(bDisplay);
        }
        /// <summary>
        /// Turning on re-reads the document, loads the formatting, announces an EE activation so
        /// that other overlays switch themselves off, and then draws. Turning off announces the
        /// same unless the call came from OnOverlayActivationDeactivation, then removes the
        /// formatting and releases all cached data.
        /// </summary>
        private void DisplayOverlaysInternal(bool bDisplay, bool bOnOverlayActivationDeactivation = false)
        {
            if(_cfOverlays == null || _container == null) { return; }
            IFlyover eeFlyover = new EEFlyoverProvider(_container);
            if (bDisplay) // true = enable display
            {
                if (!Initialize()) { return; }
                _cfOverlays.Load(_container, this);

                // deactivate all other overlays
                _container.Resolve<IEventAggregator>().GetEvent<OverlayActivationDeactivationEvent>()
                          .Publish(new OverlayActivationDeactivationEventArgs(true, ActivateOverlaysType.EE)); // disable all

                _cfOverlays.DisplayFormatting(eeFlyover, bDisplay); // true = enable display
            }
            else 
            {
                if (!bOnOverlayActivationDeactivation)
                {
                    _container.Resolve<IEventAggregator>().GetEvent<OverlayActivationDeactivationEvent>()
                          .Publish(new OverlayActivationDeactivationEventArgs(true, ActivateOverlaysType.EE)); // disable all; but no need to publish when i'm notified by OnOverlayActivationsDeactivation
                }
                _cfOverlays.DisplayFormatting(eeFlyover, bDisplay); // false = remove all economic formatting

                _cfOverlays.Unload();
                Uninitialize();
            }
        }
        /// <summary>
        /// Only another overlay type's activation turns this overlay off; EE activations, including
        /// the ones this class publishes, are ignored.
        /// </summary>
        private void OnOverlayActivationDeactivation(OverlayActivationDeactivationEventArgs e)
        {
            if (e._isActivating == true && e._activeOverlayType != ActivateOverlaysType.EE)
            {
                IsOverlaysDisplayChecked = false;
                DisplayOverlaysInternal(IsOverlaysDisplayChecked, true);
            }
        }

        bool _isOverlaysDisplayChecked = false;
        /// <summary>
        /// The setter acts only on a change and mirrors the new state to the session as 1.0 or 0.0.
        /// </summary>
        public bool IsOverlaysDisplayChecked
        {
            get => _isOverlaysDisplayChecked;
            set
            {
                if (_isOverlaysDisplayChecked == value) return;
                _isOverlaysDisplayChecked = value;
                _shellWindow.IAppSsn.SendSpecToSession("Document.0:Boolean.209", value ? 1.0 : 0.0);
            }
        }

        /// <summary>
        /// Returns false without an active document. Otherwise it clears prior state and binds to
        /// the document's data share; a missing data share still returns true but leaves the record
        /// null, so later getters return early.
        /// </summary>
        public bool Initialize()
        {
            if (ActiveDocument == null)
            {
                return false;
            }

            Uninitialize();

            _acsTop = ActiveDocument.AspenDataShare;
            _acsblocks = new List<AcsUoBlock>();
            _acsTopRecord = _acsTop == null ? null : new AcsTopRecord(_acsTop);

            _overlayitems = new List<EquipmentCostItem>();

            return true;
        }

        public void Uninitialize()
        {
            _overlayitems = null;
            _acsblocks = null;
            _acsTop = null;
            _acsTopRecord = null;
            _oc = null;
        }
    }

    /// <summary>
    /// Orders blocks ascending by the value of one category, chosen by its exact, case-sensitive
    /// name; an unknown name selects _none.
    /// </summary>
    public class OverlayComparator : IComparer<AcsUoBlock>
    {
        OverlayDataCategory _category;
        public OverlayComparator(string s)
        {
            if (string.Compare(s, "Operating Cost") == 0)
            {
                _category = OverlayDataCategory._opcost;
            }
            else if (string.Compare(s, "Capital Cost") == 0)
            {
                _category = OverlayDataCategory._capcost;
            }
            else if (string.Compare(s, "Installed Cost") == 0)
            {
                _category = OverlayDataCategory._installcost;
            }
            else if (string.Compare(s, "Weight") == 0)
            {
                _category = OverlayDataCategory._weight;
            }
            else
            {
                _category = OverlayDataCategory._none;
            }
        }

        public OverlayDataCategory SortCategory()
        {
            return _category;
        }

        public int Compare(AcsUoBlock x, AcsUoBlock y)
        {
            // Equal values compare as 0, and a null (nullable) value sorts before any present
            // value.
            int ret = 0;
            // _none falls back to utility cost for ordering, although GetBlockCostData applies no
            // value check for that category.
            switch(_category)
            {
                case OverlayDataCategory._opcost:
                    ret = Nullable.Compare(x.UtilityCost, y.UtilityCost);
                    break;
                case OverlayDataCategory._capcost:
                    ret = Nullable.Compare(x.EquipmentCost, y.EquipmentCost);
                    break;
                case OverlayDataCategory._installcost:
                    ret = Nullable.Compare(x.InstalledCost, y.InstalledCost);
                    break;
                case OverlayDataCategory._weight:
                    ret = Nullable.Compare(x.Weight, y.Weight);
                    break;
                default:
                    ret = Nullable.Compare(x.UtilityCost, y.UtilityCost);
                    break;
            }

            return ret;
        }
    }
}
