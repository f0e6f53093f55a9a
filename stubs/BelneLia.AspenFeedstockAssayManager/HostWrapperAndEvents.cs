// Stand-in for the feedstock assay manager's host wrapper, events and constants (BelneLia.AspenFeedstockAssayManager.*) that the main window calls.
using System;
using System.Collections.Generic;
using System.Linq;
using BelneLia.AspenFeedstockAssayManager.Infrastructure;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace BelneLia.AspenFeedstockAssayManager.UI.Infrastructure
{
    public partial class AFAMCustomDataMigrationLaunchingEventArgs : EventArgs { }
    public partial class AFAMAssayChangeEventArgs : EventArgs { }
    public partial class AFAMDeleteViewModelEventArgs : EventArgs { }
    public partial class RefsysCreateNewFPEventArgs : EventArgs { }
    public partial class AFAMPublishMessageToHYSYSEventArgs : EventArgs { }
    public partial class AFAMCustomizeUnitEventArgs : EventArgs { }
    public partial class AFAMCustomizeComponentEventArgs : EventArgs { }
    public partial class AFAMGetHYSYSPropertyIDEventArgs : EventArgs { }
    public partial class AFAMExtHostHelpEventArgs : EventArgs { }
    public partial class AFAMConfirmFluidPackageIsValidEventArgs : EventArgs { }
    public partial class AFAMAssayCharacterizationMethodChangedEventArgs : EventArgs { }
    public partial class AFAMRunCommandEventArgs : EventArgs { }

    /// <summary>Asks the host whether the assay licence allows a characterization; the host sets Result.</summary>
    public partial class AFAMCheckLicenseEventArgs : EventArgs
    {
        public bool Result { get; set; }
    }

    public partial class AFAMCustomDataMigrationLaunchingEvent : CompositePresentationEvent<AFAMCustomDataMigrationLaunchingEventArgs> { }
    public partial class AFAMAssayChangeEvent : CompositePresentationEvent<AFAMAssayChangeEventArgs> { }
    public partial class AFAMDeleteViewModelEvent : CompositePresentationEvent<AFAMDeleteViewModelEventArgs> { }
    public partial class RefsysCreateNewFPEvent : CompositePresentationEvent<RefsysCreateNewFPEventArgs> { }
    public partial class AFAMPublishMessageToHYSYSEvent : CompositePresentationEvent<AFAMPublishMessageToHYSYSEventArgs> { }
    public partial class AFAMCustomizeUnitEvent : CompositePresentationEvent<AFAMCustomizeUnitEventArgs> { }
    public partial class AFAMCustomizeComponentEvent : CompositePresentationEvent<AFAMCustomizeComponentEventArgs> { }
    public partial class AFAMGetHYSYSPropertyIDEvent : CompositePresentationEvent<AFAMGetHYSYSPropertyIDEventArgs> { }
    public partial class AFAMExtHostHelpEvent : CompositePresentationEvent<AFAMExtHostHelpEventArgs> { }
    public partial class AFAMConfirmFluidPackageIsValidEvent : CompositePresentationEvent<AFAMConfirmFluidPackageIsValidEventArgs> { }
    public partial class AFAMAssayCharacterizationMethodChangedEvent : CompositePresentationEvent<AFAMAssayCharacterizationMethodChangedEventArgs> { }
    public partial class AFAMCheckLicenseEvent : CompositePresentationEvent<AFAMCheckLicenseEventArgs> { }
    public partial class AFAMRunCommandEvent : CompositePresentationEvent<AFAMRunCommandEventArgs> { }
}

namespace BelneLia.AspenFeedstockAssayManager.UI.Infrastructure.Constants
{
    public static partial class AfamConstants
    {
        /// <summary>The help topics of the assay manager's own screens.</summary>
        public enum AFAMHelpContexts
        {
            HID_OIL_MANAGER,
            HID_BLENDED_OIL_MANAGER,
            HID_BLEND_VIEW_WINDOW,
        }
    }
}

namespace BelneLia.AspenFeedstockAssayManager.HysysHostWrapper
{
    public partial class HysysMakeFCCReadyEventArgs : EventArgs { }
    public partial class HysysMakeFCCReadyEvent : CompositePresentationEvent<HysysMakeFCCReadyEventArgs> { }

    public partial interface IHysysHostAgent
    {
        void Initialize(object context);
    }

    public partial class HysysPropertyTableHelper : IHysysPropertyTableHelper
    {
        private readonly IUnityContainer _container;

        public HysysPropertyTableHelper(IUnityContainer container, IEventAggregator eventAggregator)
        {
            _container = container;
        }

        public void EditUserProperty(IAfamProperty property) { }

        public void PublishEventForAddingProperty(Guid propertyId) { }

        /// <summary>No characterization is held by the stand-in.</summary>
        public string GetCharacterizeData(Guid assayId) { return null; }

        /// <summary>The assay manager shows its tables in the host's display units; no table is shown here.</summary>
        public void SetDisplayUnits(string unitSetName, Dictionary<string, string> displayUnits) { }

        public void UpdateDisplayUnits(string unitSetName, Dictionary<string, string> displayUnits) { }

        /// <summary>
        /// Makes a new assay of the options' fluid package, named after its place among the current assay case's assays
        /// ("Assay-1"), and keeps it in that case under the id returned; without a current case none is made (Guid.Empty).
        /// </summary>
        public Guid CreateAssayManuallyInSimEnv(AFAMNewAssaysOptions options)
        {
            IAfamDocument document = _container.Resolve<IAfamDocument>();
            IAfamCase afamCase = document.GetCurrentCase();
            if (afamCase == null)
            {
                return Guid.Empty;
            }
            Guid id = AddAssay("Assay-" + (afamCase.Assays.Count() + 1), options.AssociatedFluidPackageName);
            document.AddAssay(_assays[id]);
            return id;
        }
    }

    public partial class HysysObjectLinkSupport : IHysysObjectLinkSupport
    {
        public HysysObjectLinkSupport(IUnityContainer container, IEventAggregator eventAggregator)
        {
        }

        // The values set, by table ("dist", "pure", "input"), assay, cut and the name of the value.
        private readonly Dictionary<Tuple<string, Guid, double, double, string>, double> _values = new Dictionary<Tuple<string, Guid, double, double, string>, double>();

        private static Tuple<string, Guid, double, double, string> Key(string table, Guid assayId, double ibp, double fbp, string name)
        {
            return Tuple.Create(table, assayId, ibp, fbp, name);
        }

        private double Get(Tuple<string, Guid, double, double, string> key)
        {
            double value;
            return _values.TryGetValue(key, out value) ? value : 0.0;
        }

        private List<string> Names(string table, Guid assayId)
        {
            return _values.Keys.Where(k => k.Item1 == table && k.Item2 == assayId).Select(k => k.Item5).Distinct().ToList();
        }

        private List<string> Cuts(string table, Guid assayId)
        {
            return _values.Keys.Where(k => k.Item1 == table && k.Item2 == assayId).Select(k => k.Item3 + "-" + k.Item4).Distinct().ToList();
        }

        public void SetAssayDistillationCutPropertyValue(Guid assayId, double ibp, double fbp, double yield, int basis, int curveType, double value)
        {
            _values[Key("dist", assayId, ibp, fbp, curveType + "/" + basis)] = value;
        }

        public void SetAssayPureComponentCutPropertyValue(Guid assayId, double ibp, double fbp, string componentName, int basis, double value)
        {
            _values[Key("pure", assayId, ibp, fbp, componentName + "/" + basis)] = value;
        }

        public void SetAssayInputCutPropertyValue(Guid assayId, double ibp, double fbp, string propertyName, double parameterValue, string parameterUnit, double value)
        {
            _values[Key("input", assayId, ibp, fbp, propertyName + "/" + parameterValue + parameterUnit)] = value;
        }

        public double GetAssayDistillationCutPropertyValue(Guid assayId, bool isInput, double ibp, double fbp, double yield, int curveType, int basis)
        {
            return Get(Key("dist", assayId, ibp, fbp, curveType + "/" + basis));
        }

        public double GetAssayPureComponentCutPropertyValue(Guid assayId, bool isInput, double ibp, double fbp, string componentName, int basis)
        {
            return Get(Key("pure", assayId, ibp, fbp, componentName + "/" + basis));
        }

        public double GetAssayInputOrResultCutPropertyValue(Guid assayId, bool isInput, double ibp, double fbp, string propertyName, double parameterValue, string parameterUnit, string valueUnit, string method)
        {
            return Get(Key("input", assayId, ibp, fbp, propertyName + "/" + parameterValue + parameterUnit));
        }

        public List<string> GetAssayDistillationTablePropertyInstances(Guid assayId, bool isInput) { return Names("dist", assayId); }
        public List<string> GetAssayPureComponentTablePropertyInstances(Guid assayId, bool isInput) { return Names("pure", assayId); }
        public List<string> GetAssayDistillationTableCuts(Guid assayId, bool isInput) { return Cuts("dist", assayId); }
        public List<string> GetAssayPureComponentTableCuts(Guid assayId, bool isInput) { return Cuts("pure", assayId); }
        public List<string> GetAssayInputOrResultTableCuts(Guid assayId, bool isInput) { return Cuts("input", assayId); }
    }
}
