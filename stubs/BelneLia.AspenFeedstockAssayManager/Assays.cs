// Stand-in for the feedstock assay manager's data contracts, host wrapper and UI events (BelneLia.AspenFeedstockAssayManager.*) that the main window's assay bridge calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Input;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using Unity;

namespace BelneLia.AspenFeedstockAssayManager.Infrastructure
{
    /// <summary>The state of an assay's characterization.</summary>
    public enum AfamAssayStatus
    {
        afamAssayCharacterized = 1,
        /// <summary>Not characterized: none of the values the shell takes an assay's characterization data for (0 and afamAssayCharacterized).</summary>
        afamAssayNotCharacterized = 2,
    }

    /// <summary>The kind of value a parameter holds.</summary>
    public enum AfamValueType
    {
        AfamValNoData = 0,
    }

    /// <summary>An assay case: its assays and distillation options.</summary>
    public partial interface IAfamCase
    {
        string DefaultRefsysFP { get; }
        IAfamDistOptions DistOptions { get; }
    }

    /// <summary>The distillation options of a case.</summary>
    public partial interface IAfamDistOptions
    {
        double IBP { get; set; }
        double FBP { get; set; }
        int D2887Option { get; set; }
        int CurveFitOption { get; set; }
        int D86Method { get; set; }
    }

    /// <summary>One assay of a case.</summary>
    public partial interface IAfamAssay
    {
        string Name { get; }
        string FluidPackageName { get; }
        bool IsRefSYSSimEnv { get; }
        bool IsAutoCharacterize { get; }
        bool? MolecularCharacterization { get; }
        IAfamAssayDescription Description { get; }
        IAfamPropertiesForCutsTable MergedRawData { get; }
        IAfamPropertiesForCutsTable Characterization { get; }
    }

    /// <summary>The description of an assay: its source and characterization state.</summary>
    public partial interface IAfamAssayDescription
    {
        string SourceReference { get; }
        AfamAssayStatus Status { get; }
    }

    /// <summary>A table of properties over cuts.</summary>
    public partial interface IAfamPropertiesForCutsTable
    {
        IAfamPropertyInstanceSet Properties { get; }
    }

    public partial interface IAfamPropertyInstanceSet
    {
        IList<IAfamPropertyInstance> PropertyInstances { get; }
    }

    /// <summary>A property shown in a table, with its unit, parameter and method.</summary>
    public partial interface IAfamPropertyInstance
    {
        IAfamProperty Property { get; }
        IAfamUnitValue UnitValue { get; }
        IAfamParameter Parameter { get; }
        IAfamUnitValue ParameterUnitValue { get; }
        string Method { get; }
    }

    public partial interface IAfamUnitValue
    {
        string Name { get; }
    }

    public partial interface IAfamParameter
    {
        AfamValueType VType { get; }
        double ValueSI { get; }
        double ValueInCurrentUnits { get; }
    }

    /// <summary>
    /// An assay as the host had it made: its id, name and fluid package. It is its own description: no source reference, and
    /// not characterized; it holds no tables, which come from a characterization, not part of this build.
    /// </summary>
    public partial class AfamAssay : IAfamAssay, IAfamAssayDescription
    {
        public AfamAssay(Guid id, string name, string fluidPackageName)
        {
            uuid = id;
            Name = name;
            FluidPackageName = fluidPackageName;
        }

        public Guid uuid { get; private set; }
        public string Name { get; set; }
        public string FluidPackageName { get; set; }
        public bool IsRefSYSSimEnv { get { return false; } }
        public bool IsAutoCharacterize { get { return false; } }
        public bool? MolecularCharacterization { get { return null; } }
        public IAfamAssayDescription Description { get { return this; } }
        public string SourceReference { get { return null; } }
        public AfamAssayStatus Status { get { return AfamAssayStatus.afamAssayNotCharacterized; } }
        public IAfamPropertiesForCutsTable MergedRawData { get { return null; } }
        public IAfamPropertiesForCutsTable Characterization { get { return null; } }
    }

    /// <summary>A property of the property library.</summary>
    public partial interface IAfamProperty
    {
        Guid uuid { get; }
        string Name { get; }
    }

    public partial interface IAfamCaseManager
    {
        /// <summary>Writes the case to a file without making that file the open case.</summary>
        void SaveAsWithoutOpen(IAfamCase afamCase, string fileName);
    }

    /// <summary>The property library.</summary>
    public partial interface IAfamPropertyList
    {
        /// <summary>The property of that name, or null.</summary>
        IAfamProperty Find(string name);
    }
}

namespace BelneLia.AspenFeedstockAssayManager.HysysHostWrapper
{
    using BelneLia.AspenFeedstockAssayManager.Infrastructure;
    using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;

    public partial class HysysMakeFCCReadyEventArgs
    {
        public IAfamAssay TargetAssay { get; set; }
    }

    /// <summary>Keeps the fluid packages and assays the host makes; edits and removes those and the current assay case's assays.</summary>
    public partial class HysysPropertyTableHelper
    {
        private readonly Dictionary<Guid, string[]> _fluidPackages = new Dictionary<Guid, string[]>();
        private readonly Dictionary<Guid, AfamAssay> _assays = new Dictionary<Guid, AfamAssay>();

        private Guid AddAssay(string name, string fluidPackage)
        {
            Guid id = Guid.NewGuid();
            _assays[id] = new AfamAssay(id, name, fluidPackage);
            return id;
        }

        /// <summary>The assay of that id in the current assay case (read back from its file or made), else one made here; null for none.</summary>
        private AfamAssay FindAssay(Guid assayId)
        {
            IAfamCase afamCase = _container.Resolve<IAfamDocument>().GetCurrentCase();
            AfamAssay assay = afamCase == null ? null : afamCase.Assays.FirstOrDefault(a => a.uuid == assayId) as AfamAssay;
            if (assay == null) _assays.TryGetValue(assayId, out assay);
            return assay;
        }

        public Guid CreateFluidPackage(string name, string spec)
        {
            Guid id = Guid.NewGuid();
            _fluidPackages[id] = new[] { name, spec };
            return id;
        }

        public void UpdateFluidPackage(Guid fluidPackageId, string spec) { if (_fluidPackages.ContainsKey(fluidPackageId)) _fluidPackages[fluidPackageId][1] = spec; }
        public void UpdateFluidPackageName(Guid fluidPackageId, string name) { if (_fluidPackages.ContainsKey(fluidPackageId)) _fluidPackages[fluidPackageId][0] = name; }
        public void RemoveFluidPackage(Guid fluidPackageId, string name) { _fluidPackages.Remove(fluidPackageId); }

        /// <summary>An assay id already kept is restored (isNew false); any other id is kept as a new assay under that id.</summary>
        public Guid RestoreRefsysAssay(string fluidPackageName, string syncStatus, string assayId, ref bool isNew, bool isUserAssay)
        {
            Guid id;
            if (!Guid.TryParse(assayId, out id) || id == Guid.Empty) return Guid.Empty;
            isNew = !_assays.ContainsKey(id);
            _assays[id] = new AfamAssay(id, syncStatus, fluidPackageName);
            return id;
        }

        public Guid CreateAssayFromCSVFile(string fluidPackageName, string assayId) { return AddAssay(assayId, fluidPackageName); }
        public Guid CreateAssayFromXml(string fluidPackageName, string assayXml) { return AddAssay(assayXml, fluidPackageName); }
        public Guid CreateAssayFromFileInSimEnv(AFAMNewAssaysOptions options) { return AddAssay("file", options != null ? options.AssociatedFluidPackageName : null); }
        public Guid CreateAssayFromLibraryInSimEnv(AFAMNewAssaysOptions options) { return AddAssay("library", options != null ? options.AssociatedFluidPackageName : null); }

        /// <summary>A new assay of that name and the source's fluid package, kept in the current assay case; Guid.Empty for no source.</summary>
        public Guid CloneAssayInSimEnv(Guid assayId, string name)
        {
            AfamAssay source = FindAssay(assayId);
            if (source == null) return Guid.Empty;
            Guid id = AddAssay(name, source.FluidPackageName);
            _container.Resolve<IAfamDocument>().AddAssay(_assays[id]);
            return id;
        }

        public void SwitchAssayFluidPackageInSimEnv(Guid assayId, Guid fluidPackageId)
        {
            string[] fp;
            AfamAssay assay = FindAssay(assayId);
            if (assay != null && _fluidPackages.TryGetValue(fluidPackageId, out fp)) assay.FluidPackageName = fp[0];
        }

        /// <summary>Takes the assay out of the current assay case (and out of those made here).</summary>
        public void RemoveAssayInSimEnv(Guid assayId)
        {
            AfamAssay assay = FindAssay(assayId);
            if (assay != null) _container.Resolve<IAfamDocument>().RemoveAssay(assay);
            _assays.Remove(assayId);
        }

        /// <summary>Renames the assay, and its model, which the navigator's assay nodes then show (an "update" refresh).</summary>
        public void EditSelectedAssayInSimEnv(Guid assayId, string name)
        {
            AfamAssay assay = FindAssay(assayId);
            if (assay == null) return;
            assay.Name = name;
            IAfamViewModel model = _container.Resolve<IAfamDocument>().GetViewModelByUUID(assayId);
            if (model != null) model.Name = name;
            _container.Resolve<IEventAggregator>().GetEvent<AFAMRefreshTreeEvent>().Publish(new AFAMRefreshTreeEventArgs { Type = "update" });
        }
        public void SetAutocharacterizationForAllAssays(bool on) { }
        public void SetAutocharacterizationForAssaysInSimEnv(bool on) { }
        public void SetAutocharacterizationForAssays(List<Guid> assayIds, bool on) { }
        public void CharacterizeAssay(Guid assayId, string method) { }
    }

    /// <summary>The named commands the assay manager offers its host.</summary>
    public partial interface IHysysHostCommand
    {
        ICommand GetCommand(string name);
    }

    /// <summary>The assay manager's agent inside the host.</summary>
    public partial interface IHysysHostAgent
    {
        void ResetAllPropertyTable();
        void CustomizeHysysDataForNewAddViewModel(IEnumerable<Guid> assayIds);
    }

    /// <summary>What the host asks of the assay manager about fluid packages and property tables.</summary>
    public partial interface IHysysPropertyTableHelper
    {
        Guid CreateFluidPackage(string name, string spec);
        void UpdateFluidPackage(Guid fluidPackageId, string spec);
        void UpdateFluidPackageName(Guid fluidPackageId, string name);
        void RemoveFluidPackage(Guid fluidPackageId, string name);
        Guid RestoreRefsysAssay(string fluidPackageName, string syncStatus, string assayId, ref bool isNew, bool isUserAssay);
        Guid CreateAssayFromCSVFile(string fluidPackageName, string assayId);
        Guid CreateAssayFromXml(string fluidPackageName, string assayXml);
        Guid CreateAssayFromFileInSimEnv(AFAMNewAssaysOptions options);
        Guid CreateAssayFromLibraryInSimEnv(AFAMNewAssaysOptions options);
        Guid CloneAssayInSimEnv(Guid assayId, string name);
        void SwitchAssayFluidPackageInSimEnv(Guid assayId, Guid fluidPackageId);
        void RemoveAssayInSimEnv(Guid assayId);
        void EditSelectedAssayInSimEnv(Guid assayId, string name);
        void SetAutocharacterizationForAllAssays(bool on);
        void SetAutocharacterizationForAssaysInSimEnv(bool on);
        void SetAutocharacterizationForAssays(List<Guid> assayIds, bool on);
        void CharacterizeAssay(Guid assayId, string method);
        void EditUserProperty(IAfamProperty property);
        void PublishEventForAddingProperty(Guid propertyId);
        string GetCharacterizeData(Guid assayId);
        void SetDisplayUnits(string unitSetName, Dictionary<string, string> displayUnits);
        void UpdateDisplayUnits(string unitSetName, Dictionary<string, string> displayUnits);
        Guid CreateAssayManuallyInSimEnv(AFAMNewAssaysOptions options);
    }

    /// <summary>What the host asks of the assay manager about assay values over cuts.</summary>
    public partial interface IHysysObjectLinkSupport
    {
        void SetAssayDistillationCutPropertyValue(Guid assayId, double ibp, double fbp, double yield, int basis, int curveType, double value);
        void SetAssayPureComponentCutPropertyValue(Guid assayId, double ibp, double fbp, string componentName, int basis, double value);
        void SetAssayInputCutPropertyValue(Guid assayId, double ibp, double fbp, string propertyName, double parameterValue, string parameterUnit, double value);
        double GetAssayDistillationCutPropertyValue(Guid assayId, bool isInput, double ibp, double fbp, double yield, int curveType, int basis);
        double GetAssayPureComponentCutPropertyValue(Guid assayId, bool isInput, double ibp, double fbp, string componentName, int basis);
        double GetAssayInputOrResultCutPropertyValue(Guid assayId, bool isInput, double ibp, double fbp, string propertyName, double parameterValue, string parameterUnit, string valueUnit, string method);
        List<string> GetAssayDistillationTablePropertyInstances(Guid assayId, bool isInput);
        List<string> GetAssayPureComponentTablePropertyInstances(Guid assayId, bool isInput);
        List<string> GetAssayDistillationTableCuts(Guid assayId, bool isInput);
        List<string> GetAssayPureComponentTableCuts(Guid assayId, bool isInput);
        List<string> GetAssayInputOrResultTableCuts(Guid assayId, bool isInput);
    }
}

namespace BelneLia.AspenFeedstockAssayManager.UI.Infrastructure
{
    public partial interface IAfamViewModel
    {
        void UpdateChildren();
    }

    /// <summary>The base of the assay manager's screens.</summary>
    public partial class AFAMBasicScreen : ScreenContentControl
    {
    }

    public static partial class AFAMBasicViewModel
    {
        /// <summary>A pane name made of letters, digits and '_' only (others become '_'), starting with a letter.</summary>
        public static string MakeLegalPaneName(string name)
        {
            string legal = Regex.Replace(name ?? string.Empty, "[^A-Za-z0-9_]", "_");
            return legal.Length > 0 && char.IsLetter(legal[0]) ? legal : "P" + legal;
        }
    }

    /// <summary>The keys of the assay manager's screen factories.</summary>
    public static partial class AFAMScreenFactoryKeys
    {
        public const string AFAMPropertyManagerScreenFactory = "AFAMPropertyManagerScreenFactory";
        public const string ComponentManagerScreenFactory = "ComponentManagerScreenFactory";
        public const string AssayScreenFactory = "AFAMAssayScreenFactory";
    }

    public partial class AFAMPropertyManagerScreenSubject : ScreenSubject
    {
        public IAfamViewModel ViewModel { get; set; }
    }

    public partial class ComponentManagerScreenSubject : ScreenSubject
    {
        public IAfamViewModel ViewModel { get; set; }
    }

    /// <summary>How new assays are made in the simulation environment.</summary>
    public partial class AFAMNewAssaysOptions
    {
        public bool IsSimEnv { get; set; }
        public long AssayOwnerStreamHandler { get; set; }
        public string AssociatedFluidPackageName { get; set; }
        public bool IsMultiAssaysRestricted { get; set; }
    }

    /// <summary>What changed in the assays of a case.</summary>
    public enum AFAMAssayChangedType
    {
        SaveCharacterization,
        RenameCase,
        SaveInput,
        RemoveCharacterization,
        AddNewCase,
        SwitchFluidpackage,
    }

    public partial class AFAMAssayChangeEventArgs : EventArgs
    {
        private readonly Collection<Guid> _assaysID = new Collection<Guid>();

        public Guid CaseId { get; set; }
        public AFAMAssayChangedType ChangedType { get; set; }
        public Collection<Guid> AssaysID { get { return _assaysID; } }
        public bool RestoreRefSysAssay { get; set; }
        public bool RenameFPOnly { get; set; }
    }

    public partial class AFAMExtHostHelpEventArgs : EventArgs
    {
        public string HelpId { get; set; }
    }

    public partial class AFAMConfirmFluidPackageIsValidEventArgs : EventArgs
    {
        public string FludiPackageName { get; set; }
        public Guid FluidPackageID { get; set; }
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
    }

    public partial class AFAMAssayCharacterizationMethodChangedEventArgs : EventArgs
    {
        private readonly Collection<Guid> _assayIDLst = new Collection<Guid>();

        public Collection<Guid> AssayIDLst { get { return _assayIDLst; } }
    }

    public partial class AFAMGetHYSYSPropertyIDEventArgs : EventArgs
    {
        public string PropertyName { get; set; }
        public string HYSYSPropertyID { get; set; }
    }

    public partial class AFAMDeleteViewModelEventArgs : EventArgs
    {
        public AFAMDeleteViewModelEventArgs()
        {
            CanDelete = true;
        }

        public IAfamViewModel DeletedModel { get; set; }
        public bool CanDelete { get; set; }
    }

    public partial class RefsysCreateNewFPEventArgs : EventArgs
    {
        public string FpXmlData { get; set; }
        public string FpName { get; set; }
    }

    public partial class AFAMPublishMessageToHYSYSEventArgs : EventArgs
    {
        public Guid AFAMCaseID { get; set; }
        public string Message { get; set; }
    }

    public partial class AFAMCustomizeUnitEventArgs : EventArgs
    {
        public string DimensionName { get; set; }
        public string UnitName { get; set; }
        public double ToSICoefficient { get; set; }
        public double ToSIOffset { get; set; }
    }

    public partial class AFAMCustomizeComponentEventArgs : EventArgs
    {
        public string PropertiesXMLString { get; set; }
        public string HYSYSComponentName { get; set; }
        public string Formula { get; set; }
        public string CASNumber { get; set; }
        public string HYSSYFluidPackageName { get; set; }
    }

    public partial class AFAMRunCommandEventArgs : EventArgs
    {
        public string CommandName { get; set; }
    }

    /// <summary>How a user property changed.</summary>
    public enum AFAMPropertyCustomerizationType
    {
        UserPropertyRemoved,
    }

    public partial class AFAMPropertyCustomizationEventArgs : EventArgs
    {
        public AFAMPropertyCustomizationEventArgs(Guid propertyId, AFAMPropertyCustomerizationType type)
        {
            Type = type;
        }

        public AFAMPropertyCustomerizationType Type { get; private set; }
        public string PropertyName { get; set; }
    }

    public partial class AFAMPropertyCustomizationEvent : CompositePresentationEvent<AFAMPropertyCustomizationEventArgs>
    {
    }
}
