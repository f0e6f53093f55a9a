/*
 * Exposes the flowsheet screens open in the shell's active window as named overlays. Both public
 * members resolve the shell application through the container on each call. They keep only the
 * window's screens made by the flowsheet screen factory that are HysysPfdControl instances, and
 * strip a leading "Flowsheet " from each control's path to form its name. Names lists these names,
 * and GetOverlay looks one up and wraps that control in a new FlowsheetOverlayProvider.
 */
using BelneLia.Engineering.FlowsheetOverlay;
using BelneLia.Visualisation.CommonShell;
using System;
using System.Collections.Generic;
using HysysShell.Infrastructure;

namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    public class FlowsheetOverlayManagerProvider : IFlowsheetOverlayManager
    {
        /// <summary>
        /// Used to resolve the shell application on demand, and handed on to each overlay provider
        /// this class creates.
        /// </summary>
        private IUnityContainer _container;

        public FlowsheetOverlayManagerProvider(IUnityContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// Looked up again on every access, so it follows whichever window is active at that
        /// moment; null when the application or its active window is missing.
        /// </summary>
        private IShellMainWindow MainWin
        {
            get
            {
                var app = _container.Resolve<IShellApplication>();
                if (app != null && app.ActiveWindow != null)
                {
                    return app.ActiveWindow;
                }
                return null;
            }
        }

        #region IFlowsheetOverlayManager Members

        public IFlowsheetOverlay GetOverlay(string name)
        {
            // Returns null when there is no active window, as Names returns an empty list then.
            var win = MainWin;
            if (win == null)
            {
                return null;
            }
            // Screens are kept only if their factory key matches the flowsheet factory key,
            // ignoring case; the first screen whose name matches wins.
            foreach (ScreenContentControl screen in win.SelectScreens(x => String.Equals(x.ScreenFactoryKey,
                ScreenFactoryKeys.FlowsheetScreenFactory, StringComparison.InvariantCultureIgnoreCase)))
            {
                HysysPfdControl ctrl = screen as HysysPfdControl;
                if (ctrl != null)
                {
                    string path = ctrl.flowsheetPath;
                    string flow = "Flowsheet ";
                    // For example a path of "Flowsheet Main" becomes "Main", while "Main" stays as
                    // it is; the name comparison below then ignores case.
                    if (ctrl.flowsheetPath.StartsWith(flow))
                    {
                        path = path.Substring(flow.Length);
                    }
                    if (path.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A new provider is built on each call rather than cached.
                        return new FlowsheetOverlayProvider(_container, ctrl);
                    }
                }
            }
            return null;
        }

        public IList<string> Names
        {
            get
            {
                // Empty, not null, when no window is active; screens of another type are skipped,
                // and duplicate names are kept.
                var list = new List<string>();
                var win = MainWin;
                if (win != null)
                {
                    foreach (ScreenContentControl screen in win.SelectScreens(x => String.Equals(x.ScreenFactoryKey,
                        ScreenFactoryKeys.FlowsheetScreenFactory, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        HysysPfdControl ctrl = screen as HysysPfdControl;
                        if (ctrl != null)
                        {
                            string path = ctrl.flowsheetPath;
                            string flow = "Flowsheet ";
                            if (ctrl.flowsheetPath.StartsWith(flow))
                            {
                                path = path.Substring(flow.Length);
                            }
                            list.Add(path);
                        }
                    }
                }
                return list;
            }
        }

        #endregion IFlowsheetOverlayManager Members
    }
}
