// Stand-in for the ODF form builder of OdfWidget (Odf2Xaml: Global, HysysInterface, ViewMgr, FormBuilder, Form, OdfWidget, NumericalInput, Slider, MacroEd): the members the shell calls; drawing forms from ODF files and running macros are not rebuilt.
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace Odf2Xaml
{
    /// <summary>Process-wide state shared by the ODF forms.</summary>
    public static partial class Global
    {
        /// <summary>The resource dictionary the ODF widgets take their styles from (loaded on first use by the caller).</summary>
        public static ResourceDictionary resourcedictionary;

        /// <summary>The builder whose widgets are being created; set by a dialog only while its InitializeComponent runs.</summary>
        public static FormBuilder formbuilder;

        /// <summary>The engine help manager of the form that has focus.</summary>
        public static object helpManager;
    }

    /// <summary>The link from an ODF form to the engine object (viewable) it shows.</summary>
    public partial class HysysInterface
    {
        public void SetInterface(object viewable) { }
    }

    /// <summary>Tracks the views of an ODF document and the engine object they belong to.</summary>
    public partial class ViewMgr
    {
        public void Load(XmlDocument document, string path, bool readOnly, HysysInterface hysys) { }
    }

    /// <summary>Builds a form from an ODF node; the form is drawn by the engine's library, which is not here.</summary>
    public partial class FormBuilder
    {
        public FormBuilder(XmlNode node, ViewMgr viewMgr, string formName, XmlDocument document)
        {
        }

        /// <summary>The engine link the built widgets read and write through.</summary>
        public HysysInterface Hysys { get; set; }

        public void Build()
        {
        }

        /// <summary>Attaches the built form to the panel; true once it is attached.</summary>
        public bool Attach(Panel panel)
        {
            return panel != null;
        }

        /// <summary>Refreshes the built widgets from the engine.</summary>
        public void UpdateView()
        {
        }
    }

    /// <summary>
    /// Base of the ODF widgets. The static fields track the engine's error box and the widget that had focus
    /// when it opened.
    /// </summary>
    public partial class OdfWidget : Control
    {
        /// <summary>Whether the engine's error box is open.</summary>
        public static bool errorBoxIsOpen;

        /// <summary>The widget that had focus last.</summary>
        public static OdfWidget lastFocusedWidget;

        /// <summary>Tells the widget that an error box took focus while it was being edited.</summary>
        public virtual void HandleErrorBoxInterrupt()
        {
        }

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            lastFocusedWidget = this;
        }
    }

    /// <summary>An ODF numerical input field.</summary>
    public partial class NumericalInput : OdfWidget
    {
    }

    /// <summary>An ODF slider.</summary>
    public partial class Slider : System.Windows.Controls.Slider
    {
    }

    /// <summary>An ODF form: its escape (cancel) button and the closing notice it is given.</summary>
    public partial class Form : ContentControl
    {
        /// <summary>The button that cancels the form, if it has one.</summary>
        public Button EscapeButton { get; set; }

        public void BeforeClosing(bool accept)
        {
        }
    }

    /// <summary>
    /// The macro editor. The engine asks the active one to run or end a macro, to send its code or
    /// break points to the engine, or to take the engine's macro data; running macros is the engine's work.
    /// </summary>
    public partial class MacroEd
    {
        /// <summary>The macro editor that is open, if any.</summary>
        public static MacroEd _gActiveWPFMacroEd;

        public void HysEngRunMacro() { }
        public void HysEngEndMacro() { }
        public void SetHysMacroCode() { }
        public void SetHysBreakPnts() { }
        public void GetHysMacroData() { }
    }
}

namespace Odf2XamlParser
{
    /// <summary>The ODF parser: loads the resource assemblies the ODF files name before the first one is opened.</summary>
    public static partial class OdfParser
    {

        public static void LoadResourceDll()
        {
        }
    }
}
