// Stand-in for the common shell's screen members, routing event aggregator, zoom/activation contracts and shell-settings serializer (BelneLia.Visualisation.CommonShell) that the form hosts and the engine task queue call.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Events;
using Unity;

namespace BelneLia.Visualisation.CommonShell
{
    public partial class ScreenContentControl
    {
        private readonly ObservableCollection<XamRibbon> _contextualRibbons = new ObservableCollection<XamRibbon>();
        private readonly ObservableCollection<string> _requiredContextualTabs = new ObservableCollection<string>();
        private bool _allowCloning = true;

        /// <summary>The ribbons whose tabs the shell merges into its ribbon while the screen is active.</summary>
        public ObservableCollection<XamRibbon> ContextualRibbons
        {
            get { return _contextualRibbons; }
        }

        /// <summary>The keys of the contextual tab groups the shell shows while the screen is active.</summary>
        public ObservableCollection<string> RequiredContextualTabs
        {
            get { return _requiredContextualTabs; }
        }

        /// <summary>The event aggregator of the screen's container (null before the screen is initialised).</summary>
        public IEventAggregator EventAggregator
        {
            get { return UnityContainer != null ? UnityContainer.Resolve<IEventAggregator>() : null; }
        }

        /// <summary>Whether the shell may open a second copy of the screen.</summary>
        public bool AllowCloning
        {
            get { return _allowCloning; }
            set { _allowCloning = value; }
        }
    }

    public partial class CommonShellWindow
    {
        private bool _ribbonAddInsAdded;

        static CommonShellWindow()
        {
            // When a main window is first loaded, the registered ribbon add-ins add their content to its ribbon.
            EventManager.RegisterClassHandler(typeof(CommonShellWindow), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((sender, e) => ((CommonShellWindow)sender).AddRibbonAddIns()));
        }

        /// <summary>
        /// Lets every IShellRibbonAddIn registered in the window's container add its content to the window's
        /// ribbon (once per window), then shows the contextual tab groups the active document screen requires.
        /// </summary>
        public void AddRibbonAddIns()
        {
            XamRibbon ribbon = Ribbon;
            if (_ribbonAddInsAdded || ribbon == null || UnityContainer == null)
            {
                return;
            }
            _ribbonAddInsAdded = true;
            foreach (IShellRibbonAddIn addIn in UnityContainer.ResolveAll<IShellRibbonAddIn>())
            {
                addIn.AddContentToRibbon(this, ribbon);
            }
            ShowContextualTabGroups(ActiveDocumentScreen);
        }

        /// <summary>Closes a screen unless it refuses; args.Cancel tells the caller it was not closed.</summary>
        public bool CloseScreen(ScreenContentControl screen, System.ComponentModel.CancelEventArgs args)
        {
            bool closed = CloseScreen(screen);
            if (args != null)
            {
                args.Cancel = !closed;
            }
            return closed;
        }
    }

    /// <summary>Screen content that follows the screen's zoom.</summary>
    public partial interface IShellZoomable
    {
        void Zoom(double zoom);
    }

    /// <summary>Screen content told when its screen becomes active or inactive.</summary>
    public partial interface IShellActivable
    {
        void OnScreenIsActiveStatusChanged(bool oldValue, bool newValue);
    }

    /// <summary>An event aggregator local to one screen (registered in the screen's child container).</summary>
    public partial class RoutingEventAggregator : EventAggregator
    {
    }

    /// <summary>
    /// Writes the shell settings (current workspace and the navigator groups' workspaces) to XML and
    /// reads them back into the shell application.
    /// </summary>
    public static partial class ShellSettingsSerializer
    {
        /// <summary>The settings of the application registered in the container, as XML.</summary>
        public static string DocumentShellSettings(IUnityContainer container)
        {
            CommonShellApplication application = container.Resolve<IShellApplication>() as CommonShellApplication;
            CommonShellSettings settings = application != null ? application.SaveShellSettings() : new CommonShellSettings();
            XElement root = new XElement("ShellSettings");
            if (settings.CurrentWorkspace != null)
            {
                root.Add(WriteWorkspace("CurrentWorkspace", settings.CurrentWorkspace));
            }
            foreach (ShellWorkspace workspace in settings.NavigatorGroupWorkspaces)
            {
                root.Add(WriteWorkspace("Workspace", workspace));
            }
            return root.ToString();
        }

        /// <summary>Reads settings written by DocumentShellSettings and restores them into the application.</summary>
        public static void LoadShellSettings(IShellApplication shellApplication, IUnityContainer container, string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            XElement root = XElement.Parse(xml);
            CommonShellSettings settings = new CommonShellSettings();
            XElement current = root.Element("CurrentWorkspace");
            if (current != null)
            {
                settings.CurrentWorkspace = ReadWorkspace(current);
            }
            foreach (XElement element in root.Elements("Workspace"))
            {
                settings.NavigatorGroupWorkspaces.Add(ReadWorkspace(element));
            }
            CommonShellApplication application = (shellApplication ?? container.Resolve<IShellApplication>()) as CommonShellApplication;
            if (application != null)
            {
                application.RestoreShellSettings(settings);
            }
        }

        private static XElement WriteWorkspace(string name, ShellWorkspace workspace)
        {
            return new XElement(name,
                new XAttribute("Group", workspace.NavigationGroupToSelect ?? string.Empty),
                new XElement("Layout", workspace.Layout ?? string.Empty),
                workspace.Screens.Select(s => new XElement("Screen",
                    new XAttribute("Key", s.ScreenFactoryKey ?? string.Empty),
                    new XAttribute("Pane", s.PaneName ?? string.Empty),
                    new XAttribute("Title", s.ScreenSubject != null && s.ScreenSubject.Title != null ? s.ScreenSubject.Title : string.Empty))));
        }

        private static ShellWorkspace ReadWorkspace(XElement element)
        {
            ShellWorkspace workspace = new ShellWorkspace();
            string group = (string)element.Attribute("Group");
            workspace.NavigationGroupToSelect = string.IsNullOrEmpty(group) ? null : group;
            workspace.Layout = (string)element.Element("Layout");
            foreach (XElement screen in element.Elements("Screen"))
            {
                workspace.Screens.Add(new WorkspaceScreenData
                {
                    ScreenFactoryKey = (string)screen.Attribute("Key"),
                    PaneName = (string)screen.Attribute("Pane"),
                    ScreenSubject = new ScreenSubject { Title = (string)screen.Attribute("Title"), NavigationGroupKey = workspace.NavigationGroupToSelect }
                });
            }
            return workspace;
        }
    }
}
