// Stand-in for members of the common shell's main window (BelneLia.Visualisation.CommonShell) that the main window's files call.
using System.Windows;
using Infragistics.Windows.Ribbon;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    public partial interface IShellMainWindow
    {
        IUnityContainer Container { get; }
    }

    public partial class CommonShellWindow
    {
        /// <summary>The window's own container (the child container the application created it in).</summary>
        public IUnityContainer Container
        {
            get { return UnityContainer; }
        }

        /// <summary>The ribbon the window shows (its ribbon window content host's, else the first one in its content), or null.</summary>
        public XamRibbon Ribbon
        {
            get
            {
                RibbonWindowContentHost host = Content as RibbonWindowContentHost;
                return host != null && host.Ribbon != null ? host.Ribbon : FindInContent<XamRibbon>(this);
            }
        }

        /// <summary>The host of the window's screens (the first one in its content), or null.</summary>
        public CommonShellContentHost ContentHost
        {
            get { return FindInContent<CommonShellContentHost>(this); }
        }

        /// <summary>Sets the status text with the colours it has now.</summary>
        public void RefreshStatusText(string text)
        {
            RefreshStatusText(text, StatusTextForeground, StatusTextBackground, false);
        }

        /// <summary>The Id of a ribbon tool.</summary>
        protected string GetRibbonToolId(IRibbonTool tool)
        {
            DependencyObject element = tool as DependencyObject;
            return element != null ? RibbonToolHelper.GetId(element) : null;
        }

        private static T FindInContent<T>(DependencyObject root) where T : class
        {
            foreach (object child in LogicalTreeHelper.GetChildren(root))
            {
                T found = child as T;
                if (found == null && child is DependencyObject dependencyObject)
                {
                    found = FindInContent<T>(dependencyObject);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public partial class CommonShellContentHost
    {
        public static readonly DependencyProperty ActivationContentProperty = DependencyProperty.Register(
            "ActivationContent", typeof(object), typeof(CommonShellContentHost), new FrameworkPropertyMetadata(null));

        /// <summary>The panel shown above the screens (the activation dashboard), or null.</summary>
        public object ActivationContent
        {
            get { return GetValue(ActivationContentProperty); }
            set { SetValue(ActivationContentProperty, value); }
        }
    }

    public partial class SelectedNavigationGroupChangingEventArgs
    {
        /// <summary>The group selected now, which the change leaves.</summary>
        public NavigatorView CurrentGroup
        {
            get { return OldGroup; }
        }
    }

    public partial class RestoringScreenLayoutFromWorkspaceEventArgs
    {
        /// <summary>Set by a handler that restores the screens itself.</summary>
        public bool Cancel { get; set; }
    }

    public static partial class ShellSettingsSerializer
    {
        /// <summary>The basic shell settings (as written by DocumentShellSettings) that LoadBasicShellSettings restores; null for none.</summary>
        public static string BasicShellSettings { get; set; }

        /// <summary>Restores the basic shell settings into the application registered in the container.</summary>
        public static void LoadBasicShellSettings(IUnityContainer container)
        {
            LoadShellSettings(null, container, BasicShellSettings);
        }
    }
}
