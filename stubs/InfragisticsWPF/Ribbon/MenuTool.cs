// Stand-in for Infragistics' MenuToolBase, MenuTool and ApplicationMenu: ribbon menus built on the WPF MenuItem, raising Opening before their items show.
using System;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Ribbon.Events;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>
    /// A ribbon menu: a WPF MenuItem whose Items are the tools of the menu. Opening is raised just before
    /// the submenu opens, so handlers can fill the items.
    /// </summary>
    public partial class MenuToolBase : MenuItem, IRibbonTool
    {
        public string Id { get => RibbonToolHelper.GetId(this); set => RibbonToolHelper.SetId(this, value); }

        /// <summary>Raised before the menu's items are shown.</summary>
        public event EventHandler<ToolOpeningEventArgs> Opening;

        protected override void OnSubmenuOpened(RoutedEventArgs e)
        {
            OnOpening(new ToolOpeningEventArgs(this));
            base.OnSubmenuOpened(e);
        }

        /// <summary>Raises Opening.</summary>
        protected virtual void OnOpening(ToolOpeningEventArgs args)
        {
            Opening?.Invoke(this, args);
        }
    }

    /// <summary>A ribbon drop-down menu of tools.</summary>
    public partial class MenuTool : MenuToolBase
    {
    }

    /// <summary>The classic ribbon application menu (the round button's menu).</summary>
    public partial class ApplicationMenu : MenuToolBase
    {
    }
}
