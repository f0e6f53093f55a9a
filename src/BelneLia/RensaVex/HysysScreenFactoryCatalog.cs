/*
 * Implements IScreenFactoryCatalog by forwarding every call to a private ScreenFactoryCatalog. On
 * CreateScreen it adds two extra steps to each screen that gets built. First, DoSpecialProcess
 * attaches in-context guidance: a fixed help id for the hydraulic plots key, or an injection check
 * for screens whose assembly name begins with "BelneLia.AspenOnLine.". Second, a PreviewKeyDown
 * handler maps Shift+PageUp and Shift+PageDown to the screen's zoom commands. The registration
 * methods pass straight through, so factories registered here are the same ones CreateScreen later
 * uses.
 */
using System;
using BelneLia.Visualisation.CommonShell;
using System.Windows.Input;
using BelneLia.LanroVex.MMControls;
using BelneLia.RensaVex.Modules.InContextGuidance;

namespace BelneLia.RensaVex
{
    public class HysysScreenFactoryCatalog : IScreenFactoryCatalog
    {
        ScreenContentControl IScreenFactoryCatalog.CreateScreen(IUnityContainer container, string screenKey, ScreenSubject screenSubject, ScreenState screenState)
        {
            // A null result means no factory matched the key. In that case the post-processing is
            // skipped and the caller receives null.
            var screen = _sfc.CreateScreen(container, screenKey, screenSubject, screenState);
            if (screen != null)
            {
                DoSpecialProcess(screen, screenKey, screenSubject, screenState);
                // This call runs only when screen is not null, so the ArgumentNullException in
                // RegisterHotKeysForZooming cannot be raised from this path.
                GenereateScreenHelper.RegisterHotKeysForZooming(screen);
            }
            return screen;
        }

        IScreenFactory IScreenFactoryCatalog.FindScreenFactory(string key)
        {
            return _sfc.FindScreenFactory(key);
        }

        void IScreenFactoryCatalog.RegisterScreenFactory(string key, Type screenType)
        {
            _sfc.RegisterScreenFactory(key, screenType);
        }

        void IScreenFactoryCatalog.RegisterScreenFactory(string key, Func<IUnityContainer, ScreenSubject, ScreenState, ScreenContentControl> createScreenFunction)
        {
            _sfc.RegisterScreenFactory(key, createScreenFunction);
        }

        void IScreenFactoryCatalog.RegisterScreenFactory(IScreenFactory factory)
        {
            _sfc.RegisterScreenFactory(factory);
        }

        private void DoSpecialProcess(ScreenContentControl screen, string screenKey, ScreenSubject screenSubject, ScreenState screenState)
        {

            // The key is compared case-insensitively, so "hydraulicplotsscreenfactorykey" also
            // matches. Because of the else-if, a matching screen never gets the injection check
            // below.
            if (string.Equals(screenKey, "HydraulicPlotsScreenFactoryKey", StringComparison.InvariantCultureIgnoreCase))
            {
                // The help id is set as a value on the screen control, and the button flag below
                // lets the guidance button also appear in the screen's template.
                MMInContextGuidance.SetHelpId(screen, 770016);

                //Added to show the In context button in the main screen as well
                MMInContextGuidanceButton.SetUsedInTemplate(screen, true);
            }
            else if (screen.GetType().Assembly.FullName.StartsWith("BelneLia.AspenOnLine.", StringComparison.CurrentCultureIgnoreCase))
            {
                // Only the screen's assembly name decides which screens get this check; the screen
                // key is not consulted.
                AOLInContextGuidanceAgent.CheckScreenForInjection(screen);
            }
        }

        /// <summary>
        /// This is the single backing catalog that all interface members forward to, and it is
        /// created with the wrapper.
        /// </summary>
        private readonly ScreenFactoryCatalog _sfc = new ScreenFactoryCatalog();

        #region Nested Types

        /// <summary>
        /// The handler below is static and captures nothing, so one delegate serves all screens;
        /// the screen is recovered from the sender.
        /// </summary>
        private static class GenereateScreenHelper
        {
            public static void RegisterHotKeysForZooming(ScreenContentControl screen)
            {
                if (screen == null)
                {
                    throw new ArgumentNullException("screen");
                }
                screen.PreviewKeyDown += new KeyEventHandler(screen_PreviewKeyDown);
            }
            static void screen_PreviewKeyDown(object sender, KeyEventArgs e)
            {
                ScreenContentControl screen = sender as ScreenContentControl;
                // Keyboard.Modifiers must equal Shift alone, so Ctrl+Shift+PageUp does not zoom.
                // Key.Prior is the PageUp key and Key.Next is PageDown.
                if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.Prior)
                {
                    if (screen.ZoomInCommand.CanExecute(null))
                    {
                        screen.ZoomInCommand.Execute(null);
                        // The event is marked handled only when the zoom actually ran. When
                        // CanExecute is false, the key press keeps routing to the child controls.
                        e.Handled = true;
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift && e.Key == Key.Next)
                {
                    if (screen.ZoomOutCommand.CanExecute(null))
                    {
                        screen.ZoomOutCommand.Execute(null);
                        e.Handled = true;
                    }
                }
            }
        }
        #endregion
    }
}
