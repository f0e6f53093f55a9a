// Stand-in for the equipment analysis user interface (BelneLia.EquipmentAnalysis.UserInterface): the PSV application that keeps the PSV cases of the open documents (each with the PSVs added on its streams), its module and its ribbon tab.
using System;
using System.Collections.Generic;
using System.Windows;
using BelneLia.Adb.Interfaces;
using BelneLia.EquipmentAnalysis.Infrastructure.Common;
using BelneLia.Visualisation.CommonShell;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.EquipmentAnalysis.UserInterface
{
    /// <summary>One PSV case, under its key: it keeps the PSVs added in the navigator on each stream.</summary>
    public partial class PSVCase
    {
        private readonly Dictionary<string, List<NavigatorTreeNode>> _psvs = new Dictionary<string, List<NavigatorTreeNode>>();

        public PSVCase(string caseKey, IAdbTop adbTop)
        {
            CaseKey = caseKey;
            AdbTop = adbTop;
        }

        public string CaseKey { get; private set; }

        public IAdbTop AdbTop { get; private set; }

        public bool IsDirty { get; set; }

        /// <summary>The PSV nodes added on the stream of that path, in the order added; the navigator changes the list.</summary>
        internal List<NavigatorTreeNode> PSVsOf(string streamPath)
        {
            List<NavigatorTreeNode> psvs;
            if (!_psvs.TryGetValue(streamPath, out psvs))
            {
                psvs = new List<NavigatorTreeNode>();
                _psvs.Add(streamPath, psvs);
            }
            return psvs;
        }
    }

    /// <summary>
    /// Keeps the PSV cases opened on the documents' data shares and which one is active. The sizing itself and its
    /// forms are not part of this build.
    /// </summary>
    public partial class PSVApplication
    {
        private readonly Dictionary<string, PSVCase> _cases = new Dictionary<string, PSVCase>();

        public PSVCase ActiveCase { get; private set; }

        /// <summary>Opens a new case under the key given and makes it active.</summary>
        public bool OpenNewPSVCase(IAdbTop adbTop, string caseKey, object options)
        {
            if (string.IsNullOrEmpty(caseKey) || _cases.ContainsKey(caseKey))
            {
                return false;
            }
            PSVCase psvCase = new PSVCase(caseKey, adbTop);
            _cases.Add(caseKey, psvCase);
            AdbTopEnums.Add(adbTop, caseKey);
            ActiveCase = psvCase;
            return true;
        }

        /// <summary>Makes the case under the key active; none is active for a document that has no case yet.</summary>
        public void SetActiveCase(string caseKey)
        {
            PSVCase psvCase;
            _cases.TryGetValue(caseKey ?? string.Empty, out psvCase);
            ActiveCase = psvCase;
        }

        public void ClearActiveCase()
        {
            ActiveCase = null;
        }

        public void EnterSafetyEnvironment(string caseKey, object options)
        {
            SetActiveCase(caseKey);
        }

        public void ExitSafetyEnvironment()
        {
        }

        public bool PsvDocumentIsDirty(string caseKey)
        {
            PSVCase psvCase;
            return caseKey != null && _cases.TryGetValue(caseKey, out psvCase) && psvCase.IsDirty;
        }

        public void ClearPsvDocumentIsDirty(string caseKey)
        {
            PSVCase psvCase;
            if (caseKey != null && _cases.TryGetValue(caseKey, out psvCase))
            {
                psvCase.IsDirty = false;
            }
        }

        /// <summary>Closes the case under the key given.</summary>
        public void CloseDocument(string caseKey)
        {
            PSVCase psvCase;
            if (caseKey == null || !_cases.TryGetValue(caseKey, out psvCase))
            {
                return;
            }
            _cases.Remove(caseKey);
            AdbTopEnums.Remove(psvCase.AdbTop, caseKey);
            if (ActiveCase == psvCase)
            {
                ActiveCase = null;
            }
        }

        /// <summary>Reloading needs the sizing engine, which is not part of this build: nothing is reloaded.</summary>
        public bool ReloadPSVCaseAsNew(string caseKey)
        {
            return false;
        }

        /// <summary>Reloading needs the sizing engine, which is not part of this build: nothing is reloaded.</summary>
        public bool ReloadPSVCaseFile(string caseKey)
        {
            return false;
        }

        /// <summary>Running the action asked for needs the sizing engine, which is not part of this build.</summary>
        public void StartPSVAction(string actionXML)
        {
        }

        /// <summary>Showing a form needs the PSV forms, which are not part of this build.</summary>
        public void ViewPSVForm(string formName)
        {
        }

        public void UpdateRibbonUI()
        {
        }
    }

    /// <summary>The PSV module: makes one PSV application available in the container and adds the PSV navigator group.</summary>
    public partial class PSVModule : IModule
    {
        private readonly Unity.IUnityContainer _container;
        private readonly ICommonShellViewRegistry _viewRegistry;

        public PSVModule(Unity.IUnityContainer container, ICommonShellViewRegistry viewRegistry)
        {
            _container = container;
            _viewRegistry = viewRegistry;
        }

        public void Initialize()
        {
            Unity.UnityContainerExtensions.RegisterSingleton<PSVApplication>(_container);
            _viewRegistry.RegisterViewWithRegion(CommonShellRegions.NavigatorRegion, typeof(BelneLia.EquipmentAnalysis.Modules.PSVBrowser.PSVNavigatorView));
        }
    }

    /// <summary>The PSV home ribbon tab.</summary>
    public partial class PSVHomeRibbon : RibbonTabItem
    {
        private readonly List<FrameworkElement> _qatControls = new List<FrameworkElement>();

        public PSVHomeRibbon()
        {
            Name = "PSVHome";
        }

        /// <summary>The tab's controls that also sit on the quick access toolbar.</summary>
        public List<FrameworkElement> GetQatControls()
        {
            return _qatControls;
        }
    }

    /// <summary>Visible when the value, as text, equals the parameter; otherwise collapsed.</summary>
    public partial class IsStringValueToVisibleConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value != null && parameter != null && string.Equals(value.ToString(), parameter.ToString(), StringComparison.Ordinal)
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }

    /// <summary>Visible when every value is visible; otherwise collapsed.</summary>
    public partial class RibbonVisableConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Length == 0)
            {
                return Visibility.Collapsed;
            }
            foreach (object value in values)
            {
                if (!(value is Visibility) || (Visibility)value != Visibility.Visible)
                {
                    return Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>Settings shared by the PSV forms.</summary>
    public static partial class Common
    {
        /// <summary>The unit sets of the PSV forms.</summary>
        public enum eUnitSet
        {
            SI,
        }

        public static eUnitSet PSVUnitSet { get; set; }
    }
}

namespace BelneLia.EquipmentAnalysis.Infrastructure.Common
{
    /// <summary>Lists what a data share holds for the equipment analysis: the PSV cases opened on it.</summary>
    public static partial class AdbTopEnums
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<IAdbTop, List<string>> _cases =
            new System.Runtime.CompilerServices.ConditionalWeakTable<IAdbTop, List<string>>();

        /// <summary>The keys of the safety analysis cases opened on the data share.</summary>
        public static IEnumerable<string> AcsSafetyAnalysisCases(IAdbTop adbTop)
        {
            List<string> keys;
            if (adbTop != null && _cases.TryGetValue(adbTop, out keys))
            {
                return keys.ToArray();
            }
            return new string[0];
        }

        internal static void Add(IAdbTop adbTop, string caseKey)
        {
            if (adbTop != null)
            {
                _cases.GetOrCreateValue(adbTop).Add(caseKey);
            }
        }

        internal static void Remove(IAdbTop adbTop, string caseKey)
        {
            List<string> keys;
            if (adbTop != null && _cases.TryGetValue(adbTop, out keys))
            {
                keys.Remove(caseKey);
            }
        }
    }
}

namespace BelneLia.EquipmentAnalysis.PSVControlLibrary
{
    /// <summary>The base of the PSV forms' user controls.</summary>
    public partial class BaseUserControl : System.Windows.Controls.UserControl
    {
    }
}
