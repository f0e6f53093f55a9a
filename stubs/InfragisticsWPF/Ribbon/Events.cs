// Stand-in for Infragistics.Windows.Ribbon.Events: the event data of the ribbon's events.
using System;
using System.Windows;

namespace Infragistics.Windows.Ribbon.Events
{
    /// <summary>Data of a menu tool's Opening event: the tool that is opening.</summary>
    public partial class ToolOpeningEventArgs : RoutedEventArgs
    {
        public ToolOpeningEventArgs(FrameworkElement tool)
        {
            Tool = tool;
        }

        public FrameworkElement Tool { get; private set; }
    }

    /// <summary>Data of XamRibbon.RibbonTabItemSelected: the tab selected before and the one selected now.</summary>
    public partial class RibbonTabItemSelectedEventArgs : EventArgs
    {
        public RibbonTabItemSelectedEventArgs(RibbonTabItem previousSelectedRibbonTabItem, RibbonTabItem newSelectedRibbonTabItem)
        {
            PreviousSelectedRibbonTabItem = previousSelectedRibbonTabItem;
            NewSelectedRibbonTabItem = newSelectedRibbonTabItem;
        }

        public RibbonTabItem PreviousSelectedRibbonTabItem { get; private set; }

        public RibbonTabItem NewSelectedRibbonTabItem { get; private set; }
    }
}
