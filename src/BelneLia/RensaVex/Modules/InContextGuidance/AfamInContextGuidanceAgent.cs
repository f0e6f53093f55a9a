/*
 * Turns help ids that screens set through AFAMHelpProvider.HelpId into in-context guidance help
 * ids, and decides where the guidance button goes. A metadata override sends every change of that
 * property on a FrameworkElement to one callback. The callback drops default and inherited values,
 * maps the parsed number to a shell help id and tags the element. Once the element is loaded, a
 * walk up its parents finds the nearest tab control, screen or window. It then injects into the
 * tab control, marks content controls for template use, or copies the id to the window.
 */
using System.Windows;
using System.Windows.Controls;

using Infragistics.Windows.Controls;

using BelneLia.LanroVex.MMControls;
using BelneLia.AspenFeedstockAssayManager.UI.Infrastructure;
using BelneLia.Visualisation.CommonShell;

using HysysShell;

namespace BelneLia.RensaVex.Modules.InContextGuidance
{
    internal static class AfamInContextGuidanceAgent
    {
        public static void Initialize()
        {
            // Overriding on FrameworkElement makes the callback run for this property on every
            // framework element; WPF throws if metadata for the same type is overridden twice, so
            // this must run once.
            AFAMHelpProvider.HelpIdProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(OnAFAMHelpProviderHelpIdPropertyChanged));
        }

        private static void OnAFAMHelpProviderHelpIdPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!FilterElementForInjection(d, e))
                return;

            var element = d as FrameworkElement;

            string strVal = e.NewValue as string;
            int val;
            // The new value arrives as a string; empty, whitespace or non-numeric values such as
            // "abc" are ignored, while "120" becomes 120 and is looked up.
            if (!string.IsNullOrWhiteSpace(strVal) && int.TryParse(strVal, out val))
            {
                int hysysHelpId = HysysShellWindow.FindHysysHelpIdFromAfamHelpId(val);

                // A mapped id of 0 counts as no match, and an element that already has the same id
                // is skipped, so setting the same value again does no work.
                if (hysysHelpId != 0 && MMInContextGuidance.GetHelpId(element) != hysysHelpId)
                {
                    MMInContextGuidance.SetHelpContext(element, "AFAM");
                    MMInContextGuidance.SetHelpId(element, hysysHelpId);

                    // The ancestor walk needs the element attached to its tree, so an element not
                    // yet loaded waits for its first Loaded event, which unsubscribes itself so
                    // the walk runs once.
                    if (element.IsLoaded)
                        CheckAncestorTypeForInjection(element);
                    else
                        element.Loaded += new RoutedEventHandler(Element_Loaded);
                        
                    // Once a tab control holds a mapped id it is suppressed, so its later HelpId
                    // changes no longer take the tab-control shortcut in the filter.
                    if (element is XamTabControl)
                            MMInContextGuidanceButton.SetSuppressAutoInjection(element, true);
                }
            }
        }

        private static bool FilterElementForInjection(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement element = d as FrameworkElement;
            if (element == null)
                return false;

            // Do not filter the XamTabControl even if their setup may escape the HelpId injection.
            var tabControl = element as XamTabControl;
            // An unsuppressed tab control passes whatever the value source; anything else passes
            // only when the value was set explicitly, for example locally or by a style, not when
            // it is the property default or inherited from an ancestor.
            if (tabControl != null && !MMInContextGuidanceButton.GetSuppressAutoInjection(tabControl))
                return true;

            BaseValueSource bvs = DependencyPropertyHelper.GetValueSource(element, e.Property).BaseValueSource;
            return (bvs != BaseValueSource.Default) && (bvs != BaseValueSource.Inherited);
        }

        private static void Element_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Loaded -= new RoutedEventHandler(Element_Loaded);
            CheckAncestorTypeForInjection(sender as FrameworkElement);
        }

        private static void CheckAncestorTypeForInjection(FrameworkElement element)
        {
            // Example: element, tab control, screen sets both tabControl and scc; element, tab
            // control, tab control returns before any screen. If no screen or window is reached,
            // both stay null and nothing changes.
            XamTabControl tabControl = null;
            ScreenContentControl scc = null;
            Window window = null;

            // Travers up to the XamTabControl if any, or the ScreenContentControl, or the Window...
            for (DependencyObject p = element; p != null; p = FindParent(p))
            {
                XamTabControl tc;
                if ((tc = (p as XamTabControl)) != null)
                {
                    if (tabControl == null)
                        tabControl = tc;
                    else
                        return;  // nested XamTabControls: nothing to inject
                }
                else
                {
                    ScreenContentControl lscc;
                    if ((lscc = (p as ScreenContentControl)) != null)
                    {
                        scc = lscc;
                        break;
                    }
                    else
                    {
                        Window w = p as Window;
                        if (w != null)
                        {
                            window = w;
                            break;
                        }
                    }
                }
            }

            if (scc != null)
            {
                if (tabControl != null)
                {
                    MMInContextGuidanceButton.InjectIntoXamTabControl(tabControl);
                    MMInContextGuidanceButton.SetSuppressAutoInjection(scc, true);      // prevent the screen injection later, the xamTabControl injection is preferred
                    return;
                }

                // For ContentControls inside a screen that has no helpId, mark them to be used in template
                if (element != scc)
                {
                    ContentControl cc;
                    // GetValueOrDefault treats a screen with no id and one with id 0 alike; a
                    // content control holding a tab control is not marked.
                    if ((cc = (element as ContentControl)) != null)
                        if (MMInContextGuidance.GetHelpId(scc).GetValueOrDefault() == 0 && !HasXamTabControlInside(cc))
                            MMInContextGuidanceButton.SetUsedInTemplate(cc, true);
                }
            }
            else if (window != null)
            {
                if (window is HysysShellWindow)
                {
                    // Nothing to do for the shell window.
                }
                else if (tabControl != null)
                {
                    MMInContextGuidanceButton.InjectIntoXamTabControl(tabControl);
                    MMInContextGuidanceButton.SetSuppressAutoInjection(window, true);   // prevent the window injection later, the xamTabControl injection is preferred
                }
                else
                {
                    // For ContentControls inside a window that has no helpId, mark them to be used in template
                    if ((element != window) && (MMInContextGuidance.GetHelpId(window).GetValueOrDefault() == 0))
                    {
                        // A content control with no tab control inside is marked for template use;
                        // any other element gives its id to the window only when it is the
                        // window's main content.
                        if (element is ContentControl ctrl && !HasXamTabControlInside(ctrl))
                            MMInContextGuidanceButton.SetUsedInTemplate(ctrl, true);
                        else if (IsTheMainContent(window, element))
                        {
                            // Patch the Window HelpId
                            MMInContextGuidance.SetHelpContext(window, "AFAM");
                            MMInContextGuidance.SetHelpId(window, MMInContextGuidance.GetHelpId(element));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Main content means the window is the element's logical parent, or the element covers at
        /// least 90% of it both ways, e.g. 920×730 in a 1000×800 window (thresholds 900 and 720).
        /// </summary>
        private static bool IsTheMainContent(Window w, FrameworkElement element)
        {
            if (element.Parent == w)
                return true;

            if (element.ActualWidth >= w.ActualWidth * 0.9 && element.ActualHeight >= w.ActualHeight * 0.9)
                return true;

            return false;
        }

        private static bool HasXamTabControlInside(DependencyObject target)
        {
            return MMInContextGuidanceButton.FindDescendantElement(target, x => x is XamTabControl, 40) != null;
        }

        private static DependencyObject FindParent(DependencyObject temp)
        {
            // Visual parent first, then the logical parent, so the walk can still climb from an
            // element that has no visual parent.
            return System.Windows.Media.VisualTreeHelper.GetParent(temp) ?? System.Windows.LogicalTreeHelper.GetParent(temp);
        }
    }
}
