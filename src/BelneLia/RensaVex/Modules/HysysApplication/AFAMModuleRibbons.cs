/*
 * Adds the plot contextual tab group to the shell ribbon under a fixed key. It also declares the
 * event, and its argument type, used to signal that the focused plot widget has changed.
 */
using System;
using Infragistics.Windows.Ribbon;

using BelneLia.Visualisation.CommonShell;

namespace BelneLia.RensaVex.Modules.HysysApplication
{
    public class PlotRibbonAddIn : IShellRibbonAddIn
    {
        private readonly IUnityContainer _unityContainer;

        public const string RibbonTabKey = "PlotRibbonTabKey";

        public PlotRibbonAddIn(IUnityContainer unityContainer)
        {
            if (unityContainer == null)
                throw new ArgumentNullException("unityContainer");
            _unityContainer = unityContainer;
        }

        public void AddContentToRibbon(IShellMainWindow window, XamRibbon ribbon)
        {
            // The tab group is keyed with RibbonTabKey so that other code can find it by that
            // constant.
            this.ResolveAddContextualTabGroup<PlotRibbon>(ribbon, RibbonTabKey);
        }

        private void ResolveAddContextualTabGroup<T>(XamRibbon ribbon, string key) where T : ContextualTabGroup
        {
            // Resolving through the container lets it build T with its constructor dependencies.
            var ribbonContextualTabGroup = _unityContainer.Resolve<T>();
            ribbonContextualTabGroup.Key = key;
            ribbon.ContextualTabGroups.Add(ribbonContextualTabGroup);
        }
    }

    // Arguments for PlotChangedEvent
    public class PlotChangedEventArg : EventArgs
    {
        // This is the plot widget that has lost or gained the focus
        public Odf2Xaml.PlotWidget plot { get; set; }
    }

    // Occurs whenever the focus-ing plot widget changes.
    public class PlotChangedEvent : RoutedCompositePresentationEvent<PlotChangedEventArg>
    {

    }


}
