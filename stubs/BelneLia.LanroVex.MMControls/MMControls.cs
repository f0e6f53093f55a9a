// Stand-in for the model-manager form controls (BelneLia.LanroVex.MMControls): form containers, the forms catalog, help attachments and app-level settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BelneLia.InContextGuidance.CfsNet;
using Infragistics.Windows.Controls;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;

namespace BelneLia.LanroVex.MMControls
{
    /// <summary>Base of the form view models: raises PropertyChanged and knows its view.</summary>
    public partial class MMViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public object View { get; set; }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>A form view holding a view model.</summary>
    public partial class MMViewModelContainer : UserControl
    {
        public object ViewModel
        {
            get { return DataContext; }
            set { DataContext = value; }
        }

        /// <summary>The form was closed: a view model that can be disposed is disposed.</summary>
        public virtual void OnClosed()
        {
            IDisposable disposable = ViewModel as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        /// <summary>A text dump of the view model, for diagnostics.</summary>
        public virtual string DumpViewModel()
        {
            return ViewModel == null ? string.Empty : ViewModel.ToString();
        }
    }

    /// <summary>A form made of tabs.</summary>
    public partial class MMTabTemplate : MMViewModelContainer
    {
        /// <summary>The form is about to close: the stand-in's form has nothing to finish.</summary>
        public void AboutToClose()
        {
        }

        /// <summary>Disables (or enables again) the result tabs.</summary>
        public void TabDisable(bool disable)
        {
        }

        /// <summary>The next incomplete input; the stand-in's form has none (0, no message).</summary>
        public int NextHit(out string message)
        {
            message = null;
            return 0;
        }
    }

    /// <summary>A one-page form.</summary>
    public partial class MMTabPage : MMViewModelContainer
    {
        /// <summary>The next incomplete input among the given paths; the stand-in's form has none (0, no message).</summary>
        public int NextHit(out string message, string[] completeDataPaths)
        {
            message = null;
            return 0;
        }

        /// <summary>Whether the given inputs are complete; null when there is nothing to check.</summary>
        public bool? CheckComplete(string[] completeDataPaths)
        {
            return completeDataPaths == null || completeDataPaths.Length == 0 ? (bool?)null : true;
        }
    }

    /// <summary>Maps form program ids to the control types registered for them.</summary>
    public partial class MMFormsCatalog
    {
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the control type that opens the forms of a program id.</summary>
        public void RegisterControlType(string progId, Type type)
        {
            _types[progId] = type;
        }

        public Type LookupControlType(string progId)
        {
            Type type;
            return progId != null && _types.TryGetValue(progId, out type) ? type : null;
        }
    }

    /// <summary>The module of the controls: one forms catalog for the whole application.</summary>
    public partial class MMControlsModule : IModule
    {
        private readonly IUnityContainer _container;

        public MMControlsModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            if (!_container.IsRegistered<MMFormsCatalog>())
                _container.RegisterType<MMFormsCatalog>(new ContainerControlledLifetimeManager());
        }
    }

    public static partial class MMHelp
    {
        public static readonly DependencyProperty HelpFileProperty =
            DependencyProperty.RegisterAttached("HelpFile", typeof(string), typeof(MMHelp), new PropertyMetadata(null));
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(int?), typeof(MMHelp), new PropertyMetadata(null));

        public static void SetHelpFile(DependencyObject element, string value) { element.SetValue(HelpFileProperty, value); }
        public static void SetHelpId(DependencyObject element, int? value) { element.SetValue(HelpIdProperty, value); }
    }

    public static partial class MMInContextGuidance
    {
        public static readonly DependencyProperty HelpContextProperty =
            DependencyProperty.RegisterAttached("HelpContext", typeof(string), typeof(MMInContextGuidance), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(int?), typeof(MMInContextGuidance), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetHelpContext(DependencyObject element, string value) { element.SetValue(HelpContextProperty, value); }
        public static void SetHelpId(DependencyObject element, int? value) { element.SetValue(HelpIdProperty, value); }
        public static int? GetHelpId(DependencyObject element) { return (int?)element.GetValue(HelpIdProperty); }
    }

    public partial class InContextGuidanceContextIdGenerationArgs : EventArgs
    {
        public InContextGuidanceContextIdGenerationArgs(int? helpId)
        {
            HelpId = helpId;
        }

        public int? HelpId { get; private set; }
    }

    /// <summary>Settings shared by every control of the application.</summary>
    public partial class AppLevelControlSettings : DependencyObject
    {
        private static readonly AppLevelControlSettings _default = new AppLevelControlSettings();

        public static readonly DependencyProperty HideInContextGuidanceButtonsProperty =
            DependencyProperty.Register("HideInContextGuidanceButtons", typeof(bool), typeof(AppLevelControlSettings), new PropertyMetadata(false));
        public static readonly DependencyProperty CfsUsedProductNameProperty =
            DependencyProperty.Register("CfsUsedProductName", typeof(CfsProductName), typeof(AppLevelControlSettings), new PropertyMetadata(CfsProductName.HYSYS));
        public static readonly DependencyProperty CfsUsedProductVersionProperty =
            DependencyProperty.Register("CfsUsedProductVersion", typeof(CfsProductVersion), typeof(AppLevelControlSettings), new PropertyMetadata(CfsProductVersion.HYSYS_V12));

        public static AppLevelControlSettings Default { get { return _default; } }

        public bool HideInContextGuidanceButtons
        {
            get { return (bool)GetValue(HideInContextGuidanceButtonsProperty); }
            set { SetValue(HideInContextGuidanceButtonsProperty, value); }
        }

        public CfsProductName CfsUsedProductName
        {
            get { return (CfsProductName)GetValue(CfsUsedProductNameProperty); }
            set { SetValue(CfsUsedProductNameProperty, value); }
        }

        public CfsProductVersion CfsUsedProductVersion
        {
            get { return (CfsProductVersion)GetValue(CfsUsedProductVersionProperty); }
            set { SetValue(CfsUsedProductVersionProperty, value); }
        }

        public Func<InContextGuidanceContextIdGenerationArgs, string> InContextGuidanceContextIdGenerator { get; set; }
    }

    public static partial class MMControlHelper
    {
        public static readonly DependencyProperty EnforceMinimumProperty =
            DependencyProperty.RegisterAttached("EnforceMinimum", typeof(bool?), typeof(MMControlHelper), new PropertyMetadata(null));

        public static void SetEnforceMinimum(DependencyObject element, bool? value) { element.SetValue(EnforceMinimumProperty, value); }
        public static bool? GetEnforceMinimum(DependencyObject element) { return element == null ? null : (bool?)element.GetValue(EnforceMinimumProperty); }
    }

    /// <summary>The in-context guidance button, and its injection into forms.</summary>
    public partial class MMInContextGuidanceButton : Button
    {
        public static readonly DependencyProperty SuppressAutoInjectionProperty =
            DependencyProperty.RegisterAttached("SuppressAutoInjection", typeof(bool), typeof(MMInContextGuidanceButton), new PropertyMetadata(false));
        public static readonly DependencyProperty UsedInTemplateProperty =
            DependencyProperty.RegisterAttached("UsedInTemplate", typeof(bool), typeof(MMInContextGuidanceButton), new PropertyMetadata(false));
        public static readonly DependencyProperty IsInjectedProperty =
            DependencyProperty.RegisterAttached("IsInjected", typeof(bool), typeof(MMInContextGuidanceButton), new PropertyMetadata(false));

        public static void SetSuppressAutoInjection(DependencyObject element, bool value) { element.SetValue(SuppressAutoInjectionProperty, value); }
        public static bool GetSuppressAutoInjection(DependencyObject element) { return (bool)element.GetValue(SuppressAutoInjectionProperty); }
        public static void SetUsedInTemplate(DependencyObject element, bool value) { element.SetValue(UsedInTemplateProperty, value); }
        public static bool GetIsInjected(DependencyObject element) { return (bool)element.GetValue(IsInjectedProperty); }

        public static void RegisterContentControlToAllowInjection(Type contentControlType) { }

        /// <summary>Marks the tab control as carrying the guidance button (once).</summary>
        public static void InjectIntoXamTabControl(XamTabControl tabControl)
        {
            if (tabControl == null || GetSuppressAutoInjection(tabControl) || GetIsInjected(tabControl))
                return;
            tabControl.SetValue(IsInjectedProperty, true);
        }

        /// <summary>The first element below root (breadth first, at most maxDepth levels) that matches.</summary>
        public static DependencyObject FindDescendantElement(DependencyObject root, Func<DependencyObject, bool> match, int maxDepth)
        {
            if (root == null || match == null)
                return null;
            Queue<KeyValuePair<DependencyObject, int>> queue = new Queue<KeyValuePair<DependencyObject, int>>();
            queue.Enqueue(new KeyValuePair<DependencyObject, int>(root, 0));
            while (queue.Count > 0)
            {
                KeyValuePair<DependencyObject, int> current = queue.Dequeue();
                if (current.Value >= maxDepth)
                    continue;
                foreach (DependencyObject child in Children(current.Key))
                {
                    if (match(child))
                        return child;
                    queue.Enqueue(new KeyValuePair<DependencyObject, int>(child, current.Value + 1));
                }
            }
            return null;
        }

        /// <summary>The first ancestor of element that matches, not going above stopAt.</summary>
        public static DependencyObject FindAncestorElement(DependencyObject element, Func<DependencyObject, bool> match, DependencyObject stopAt)
        {
            if (element == null || match == null)
                return null;
            DependencyObject current = Parent(element);
            while (current != null)
            {
                if (match(current))
                    return current;
                if (ReferenceEquals(current, stopAt))
                    break;
                current = Parent(current);
            }
            return null;
        }

        private static IEnumerable<DependencyObject> Children(DependencyObject element)
        {
            List<DependencyObject> children = new List<DependencyObject>();
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                int count = VisualTreeHelper.GetChildrenCount(element);
                for (int i = 0; i < count; i++)
                    children.Add(VisualTreeHelper.GetChild(element, i));
            }
            if (children.Count == 0)
            {
                foreach (object child in LogicalTreeHelper.GetChildren(element))
                {
                    DependencyObject dependencyChild = child as DependencyObject;
                    if (dependencyChild != null)
                        children.Add(dependencyChild);
                }
            }
            return children;
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            DependencyObject parent = null;
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
                parent = VisualTreeHelper.GetParent(element);
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
