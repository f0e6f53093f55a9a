// Stand-in for the common shell's events and add-in contracts (BelneLia.Visualisation.CommonShell).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon;
using Microsoft.Practices.Composite.Presentation.Events;

namespace BelneLia.Visualisation.CommonShell
{
    /// <summary>Raised before the selected navigator group changes; a handler may cancel.</summary>
    public partial class SelectedNavigationGroupChangingEventArgs : CancelEventArgs
    {
        public SelectedNavigationGroupChangingEventArgs(NavigatorView oldGroup, NavigatorView newGroup, bool isFromScreenSynchronization)
        {
            OldGroup = oldGroup;
            NewGroup = newGroup;
            IsFromScreenSynchronization = isFromScreenSynchronization;
        }

        public NavigatorView OldGroup { get; private set; }
        public NavigatorView NewGroup { get; private set; }
        public bool IsFromScreenSynchronization { get; private set; }
    }

    /// <summary>Raised before the window switches from one workspace to another; a handler may cancel.</summary>
    public partial class ExecuteSwitchWorkspaceEventArgs : CancelEventArgs
    {
        public ExecuteSwitchWorkspaceEventArgs(ShellWorkspace oldWorkspace, ShellWorkspace newWorkspace)
        {
            NewWorkspace = newWorkspace;
        }

        public ShellWorkspace NewWorkspace { get; private set; }
    }

    /// <summary>Raised when the window restores the screens of a workspace.</summary>
    public partial class RestoringScreenLayoutFromWorkspaceEventArgs : EventArgs
    {
        public RestoringScreenLayoutFromWorkspaceEventArgs(ShellWorkspace workspace)
        {
            Workspace = workspace;
        }

        public ShellWorkspace Workspace { get; private set; }
    }

    /// <summary>An event whose subscribers are reached through the aggregator like any composite event.</summary>
    public partial class RoutedCompositePresentationEvent<TPayload> : CompositePresentationEvent<TPayload>
    {
    }

    /// <summary>A screen that puts ribbon groups into a tab of the shell ribbon while it is active.</summary>
    public partial interface IRibbonEmbeddable
    {
        string TargetRibbonTab { get; }
        IEnumerable<RibbonGroup> RibbonGroups { get; }
    }

    /// <summary>Adds content (tabs, contextual tab groups) to the ribbon of a main window.</summary>
    public partial interface IShellRibbonAddIn
    {
        void AddContentToRibbon(IShellMainWindow window, XamRibbon ribbon);
    }

    /// <summary>The names of the shell's regions.</summary>
    public static partial class CommonShellRegions
    {
        public const string NavigatorRegion = "NavigatorRegion";
    }

    /// <summary>Registers the views that modules put into the shell's regions.</summary>
    public partial interface ICommonShellViewRegistry
    {
        void RegisterViewWithRegion(string regionName, Type viewType);
        IEnumerable<Type> GetViewsOfRegion(string regionName);
    }

    /// <summary>Keeps the view types registered for each region, in registration order.</summary>
    public partial class CommonShellViewRegistry : ICommonShellViewRegistry
    {
        private readonly Dictionary<string, List<Type>> _views = new Dictionary<string, List<Type>>();

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (regionName == null) throw new ArgumentNullException("regionName");
            if (viewType == null) throw new ArgumentNullException("viewType");
            List<Type> list;
            if (!_views.TryGetValue(regionName, out list))
            {
                list = new List<Type>();
                _views.Add(regionName, list);
            }
            list.Add(viewType);
        }

        public IEnumerable<Type> GetViewsOfRegion(string regionName)
        {
            List<Type> list;
            return regionName != null && _views.TryGetValue(regionName, out list) ? list.ToArray() : new Type[0];
        }
    }

    /// <summary>
    /// The area of a main window that shows the screens: the window's navigator bar on the left, the
    /// activation panel above the screens.
    /// </summary>
    public partial class CommonShellContentHost : ContentControl
    {
        public CommonShellContentHost()
        {
            Template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(
                "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='ContentControl'>" +
                "<DockPanel>" +
                "<ContentPresenter DockPanel.Dock='Left' Width='260' Content='{Binding NavigatorBar, RelativeSource={RelativeSource AncestorType=Window}}'/>" +
                "<ContentPresenter DockPanel.Dock='Top' Content='{Binding ActivationContent, RelativeSource={RelativeSource TemplatedParent}}'/>" +
                "<ContentPresenter/>" +
                "</DockPanel></ControlTemplate>");
        }
    }
}
