
/*
 * Wires in-context guidance into the application: it starts the exchange adapter, hooks both
 * help-id agents, loads the help file map and publishes app-level settings that guidance controls
 * read. Help ids become context ids through GenerateInContextId, which looks each id up in the map
 * and rewrites the link as a rooted path. A search box added to the ribbon takes its context id
 * from the shell window, and its product and popup settings from those same app-level settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using BelneLia.RensaVex.Infrastructure;
using BelneLia.LanroVex.MMControls;
using BelneLia.InContextGuidance.CfsNet;
using BelneLia.InContextGuidance.ExchangeIntegration;
using BelneLia.InContextGuidance.Widgets;
using BelneLia.InContextGuidance.Widgets.Primitive;

using Microsoft.Practices.Composite.Logging;

using HysysShell;

namespace BelneLia.RensaVex.Modules.InContextGuidance
{
    internal static class InContextGuidanceManager
    {
        private static HelpFilesMap _helpsMapping;

        public static void Initialize()
        {
            // Errors the exchange adapter reports are passed to ProcessExchangeErrorInfo.
            ExchangeAdapter.Default.Initialize(ProductName.HYSYS, ProductVersion.Hysys_V12, ProcessExchangeErrorInfo, 10);

            AfamInContextGuidanceAgent.Initialize();
            AOLInContextGuidanceAgent.Initialize();

            // Get the html help mapping file from the registry settings
            _helpsMapping = new HelpFilesMap(HelpFilesMap.ReadLocalMachineRegistryKey("SOFTWARE\\BelneLia\\" + SystemEnvironment.ApplicationName + "\\" + SystemEnvironment.InternalVersionString, "HtmlHelpRoot"));
            _helpsMapping.PrepareAsync();

            // Guidance controls call this generator to turn a help id into a context id; it relies
            // on the help map assigned above.
            AppLevelControlSettings.Default.InContextGuidanceContextIdGenerator = args => GenerateInContextId(args);
            AppLevelControlSettings.Default.HideInContextGuidanceButtons = SystemEnvironment.HideInContextGuidanceButtons;
            AppLevelControlSettings.Default.CfsUsedProductName = CfsProductName.HYSYS;
            AppLevelControlSettings.Default.CfsUsedProductVersion = CfsProductVersion.HYSYS_V12;
        }

        public static void AddSearchBoxIntoRibbon(StackPanel ribbonPostTabPanel)
        {            
            if (ribbonPostTabPanel == null)
                return;

            var searchBox = new SearchBox();

            // The context id follows the InContextGuidanceId of the nearest enclosing shell window
            // one way; until the box sits inside such a window the binding has no source.
            searchBox.SetBinding(InContextControlBase.ContextIdProperty,
                new Binding()
                {
                    // The FindAncestor relative source mode is a versatile source mode that enables you to reference an ancestor in the parent chain of an element.
                    // Use this mode when you want to bind to an ancestor of an element in the element's parent chain.
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor,
                                                        typeof(HysysShellWindow), 1),
                    Path = new PropertyPath("InContextGuidanceId"),
                    Mode = BindingMode.OneWay
                });

            BindingBoxProperty(searchBox, InContextControlBase.ProductNameProperty, AppLevelControlSettings.CfsUsedProductNameProperty.Name);
            BindingBoxProperty(searchBox, InContextControlBase.ProductVersionProperty, AppLevelControlSettings.CfsUsedProductVersionProperty.Name);
            BindingBoxProperty(searchBox, SearchBox.IsPopupSuppressedProperty, AppLevelControlSettings.HideInContextGuidanceButtonsProperty.Name);

            // Index 0 puts the box before any controls already in the panel.
            ribbonPostTabPanel.Children.Insert(0, searchBox);

            #region Code
            void BindingBoxProperty(SearchBox targetObject, DependencyProperty targetProperty, string appLevelControlSettingsName)
            {
                // Each target tracks the named property on the shared settings object one way, so
                // values assigned to those settings later still reach the box.
                targetObject.SetBinding(targetProperty,
                    new Binding(appLevelControlSettingsName)
                    {
                        Source = AppLevelControlSettings.Default,
                        Mode = BindingMode.OneWay
                    });
            }
            #endregion
        }

        public static string GenerateInContextId(InContextGuidanceContextIdGenerationArgs args)
        {
            // Without a help id there is nothing to look up. The id is searched as its decimal
            // text, e.g. 42 as "42"; a missing map or an unknown id gives null through
            // TransformLinkToContextId.
            if (args.HelpId.HasValue)
            {
                return TransformLinkToContextId(_helpsMapping?.FindLink($"{args.HelpId.Value}"));
            }

            return null;
        }

        private static string TransformLinkToContextId(string link)
        {
            // Slashes become backslashes under a fixed product root, e.g. "a/b.htm" becomes
            // "\RensaVex V12.0\a\b.htm".
            if (!string.IsNullOrEmpty(link))
                // Return transformed id
                return "\\RensaVex V12.0\\" + link.Replace(@"/", @"\");

            // Return original link
            return link;
        }

        private static void ProcessExchangeErrorInfo(ExchangeErrorInfo errorInfo)
        {
            // Every error is logged at high priority, whether or not a message box follows.
            SystemEnvironment.Logger.Log(errorInfo.ExceptionMessage + "\n" + errorInfo.StackTrace,
                Category.Exception, Priority.High);

            // Fail silently during initialization.
            if (!errorInfo.IsInitializationError)
                MessageBox.Show(errorInfo.TranslatedDescription, SystemEnvironment.ApplicationName);
        }
    }
}
