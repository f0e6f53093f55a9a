using System;
using System.Linq;
using System.Windows;
using BelneLia.LanroVex.MMControls;
using BelneLia.Visualisation.CommonShell;
using Infragistics.Windows.Controls;


namespace BelneLia.RensaVex.Modules.InContextGuidance
{
    /// <summary>
    /// Sets AOL help ids on AspenOnLine screens and windows, read at runtime through their own help
    /// interfaces.
    /// </summary>
    internal static class AOLInContextGuidanceAgent
    {
        /// <summary>
        /// Determines whether the AspenOnLine controls assembly is loaded in the current domain.
        /// Injection for AspenOnLine screens and windows only runs when it is.
        /// </summary>
        private static bool? _isAOLLoaded;
        private static bool IsAOLLoaded
        {
            get
            {
                // Checked once and cached; an assembly loaded after the first check is not seen.
                if (!_isAOLLoaded.HasValue)
                    _isAOLLoaded = AppDomain.CurrentDomain.GetAssemblies().Any(x => x.GetName().Name == "BelneLia.AspenOnLine.AOLControls");

                return _isAOLLoaded.Value;
            }
        }

        private static readonly Type WindowType = typeof(Window);

        public static void Initialize()
        {
            // Use a class handler so the in-context guidance injection happens once a window is loaded.
            EventManager.RegisterClassHandler(WindowType, Window.LoadedEvent, new RoutedEventHandler(Window_Loaded));
        }

        public static void CheckScreenForInjection(ScreenContentControl scc)
        {
            if (!IsAOLLoaded)
                return;

            // Only screens whose assembly name starts with the AspenOnLine prefix are handled.
            if (!scc.GetType().Assembly.FullName.StartsWith("BelneLia.AspenOnLine.", StringComparison.CurrentCultureIgnoreCase))
                return;

            if (scc.IsLoaded)
                InjectInContextGuidanceIntoScreen(scc);
            else
                scc.Loaded += Scc_Loaded;
        }

        private static void Scc_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ScreenContentControl).Loaded -= Scc_Loaded;
            InjectInContextGuidanceIntoScreen(sender as ScreenContentControl);
        }

        private static void InjectInContextGuidanceIntoScreen(ScreenContentControl scc)
        {
            // Search for any XamTabControl because any HelpProvider object inside may get help id changing during runtime.
            // If no such XamTabControl, search for HelpProvider object which may inherently have HelpId set to constant.
            XamTabControl tab = MMInContextGuidanceButton.FindDescendantElement(scc, x => x is XamTabControl, 40) as XamTabControl;
            if (tab != null)
            {
                DependencyObject helpParent = MMInContextGuidanceButton.FindAncestorElement(tab, x => IsHelpProviderObject(x), scc);

                // no relationship between tab control and help provider or tab has no helpprovider, then skip...
                if (helpParent != null)
                {
                    MMInContextGuidanceButton.InjectIntoXamTabControl(tab);
                    TrySetHelpInfo(helpParent);

                    // Help context changes after switching tabs
                    tab.SelectionChanged += (sender, args) =>
                    {
                        TrySetHelpInfo(helpParent);
                    };
                }
            }
            else
            {
                DependencyObject helpParent = MMInContextGuidanceButton.FindDescendantElement(scc, x => IsHelpProviderObject(x), 40);
                if (helpParent != null)
                    TrySetHelpInfo(helpParent, true);   // scc's help provider object, should force helpid injection
            }
        }

        private static void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!IsAOLLoaded)
                return;

            Window w;
            // Special processing for AOL windows
            if ((w = sender as Window) != null)
            {
                Type senderType = w.GetType();
                // Handle all AOL Windows (AOLWindow or subclasses).
                if (IsAOLWindow(senderType) && IsHelpProviderObject(w))
                    TrySetHelpInfo(w);
            }
        }

        private static bool IsAOLWindow(Type type)
        {
            // Stops at Window itself, so the type passed must derive from Window or the loop runs
            // off the hierarchy.
            for (var t = type; t != WindowType; t = t.BaseType)
                if (t.Name == "AOLWindow")
                    return true;
            return false;
        }

        private static int? GetHelpContextId(object aolObject)
        {
            // Late bound: throws if the object has no GetHelpContextID method; a non-int result
            // becomes null.
            return ((dynamic)aolObject).GetHelpContextID() as int?;
        }

        private static bool IsHelpProviderObject(object aolObject)
        {
            // Matches interfaces by name only, so the AOL assemblies need no compile-time
            // reference.
            return aolObject != null && aolObject.GetType().GetInterfaces().Any(x => x.Name == "IAOLHelpForm" || x.Name == "IAOLPage" || x.Name == "IAOLHelpProvider");
        }

        private static void TrySetHelpInfo(DependencyObject aolHelpProvider, bool registerTypeToAllowInjection = false)
        {
            int? contextId = GetHelpContextId(aolHelpProvider);

            // A null id leaves the existing help context and id unchanged.
            if (contextId != null)
            {
                if (registerTypeToAllowInjection && aolHelpProvider is System.Windows.Controls.ContentControl contentControl)
                    MMInContextGuidanceButton.RegisterContentControlToAllowInjection(contentControl.GetType());

                MMInContextGuidance.SetHelpContext(aolHelpProvider, "AOL");
                MMInContextGuidance.SetHelpId(aolHelpProvider, contextId);
            }
        }
    }
}
