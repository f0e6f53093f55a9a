// Stand-in for the ODF form builder of OdfWidget (Odf2Xaml: Global, HysysInterface, ViewMgr, FormBuilder, Form, OdfWidget, NumericalInput, Slider, MacroEd): keeps what it is given.
using System.Collections.Generic;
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
        /// <summary>The engine object the form reads and writes.</summary>
        public object Viewable { get; private set; }

        public void SetInterface(object viewable)
        {
            Viewable = viewable;
        }
    }

    /// <summary>Tracks the views of an ODF document and the engine object they belong to.</summary>
    public partial class ViewMgr
    {
        public XmlDocument Document { get; private set; }
        public string Path { get; private set; }
        public bool ReadOnly { get; private set; }
        public HysysInterface Hysys { get; private set; }

        /// <summary>Keeps the ODF document, the path of the view inside it, the flag and the engine link.</summary>
        public void Load(XmlDocument document, string path, bool readOnly, HysysInterface hysys)
        {
            Document = document;
            Path = path;
            ReadOnly = readOnly;
            Hysys = hysys;
        }
    }

    /// <summary>
    /// Builds a form from an ODF node. The widgets a dialog's XAML creates while this builder is
    /// <see cref="Global.formbuilder"/> register with it; UpdateView refreshes them from the engine.
    /// </summary>
    public partial class FormBuilder
    {
        private readonly List<OdfWidget> _widgets = new List<OdfWidget>();

        public FormBuilder(XmlNode node, ViewMgr viewMgr, string formName, XmlDocument document)
        {
            Node = node;
            ViewMgr = viewMgr;
            Document = document;
        }

        public XmlNode Node { get; private set; }
        public ViewMgr ViewMgr { get; private set; }
        public XmlDocument Document { get; private set; }

        /// <summary>The engine link the built widgets read and write through.</summary>
        public HysysInterface Hysys { get; set; }

        /// <summary>The number of view updates asked for.</summary>
        public int UpdateCount { get; private set; }

        /// <summary>The widgets registered with this builder.</summary>
        public IList<OdfWidget> Widgets { get { return _widgets.AsReadOnly(); } }

        public void Build()
        {
        }

        /// <summary>Attaches the built form to the panel; true once it is attached.</summary>
        public bool Attach(Panel panel)
        {
            return panel != null;
        }

        /// <summary>Refreshes every registered widget.</summary>
        public void UpdateView()
        {
            UpdateCount++;
            foreach (OdfWidget widget in _widgets.ToArray())
            {
                widget.UpdateView();
            }
        }

        internal void Register(OdfWidget widget)
        {
            if (widget != null && !_widgets.Contains(widget)) _widgets.Add(widget);
        }
    }

    /// <summary>
    /// Base of the ODF widgets. A widget created while <see cref="Global.formbuilder"/> is set registers
    /// with that builder. The static fields track the engine's error box and the widget that had focus
    /// when it opened.
    /// </summary>
    public partial class OdfWidget : Control
    {
        /// <summary>Whether the engine's error box is open.</summary>
        public static bool errorBoxIsOpen;

        /// <summary>The widget that had focus last.</summary>
        public static OdfWidget lastFocusedWidget;

        public OdfWidget()
        {
            Builder = Global.formbuilder;
            if (Builder != null) Builder.Register(this);
        }

        /// <summary>The builder this widget belongs to (null when made outside a form build).</summary>
        public FormBuilder Builder { get; private set; }

        /// <summary>The number of refreshes asked of this widget.</summary>
        public int ViewUpdates { get; private set; }

        /// <summary>Tells the widget that an error box took focus while it was being edited.</summary>
        public virtual void HandleErrorBoxInterrupt()
        {
        }

        /// <summary>Refreshes the widget from the engine.</summary>
        public virtual void UpdateView()
        {
            ViewUpdates++;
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

    /// <summary>An ODF slider; registers with the builder being run like the other widgets.</summary>
    public partial class Slider : System.Windows.Controls.Slider
    {
        public Slider()
        {
            Builder = Global.formbuilder;
        }

        /// <summary>The builder this slider belongs to (null when made outside a form build).</summary>
        public FormBuilder Builder { get; private set; }
    }

    /// <summary>An ODF form: its escape (cancel) button and the closing notice it is given.</summary>
    public partial class Form : ContentControl
    {
        /// <summary>The button that cancels the form, if it has one.</summary>
        public Button EscapeButton { get; set; }

        /// <summary>Whether BeforeClosing ran, and with which argument.</summary>
        public bool IsClosing { get; private set; }

        public void BeforeClosing(bool accept)
        {
            IsClosing = true;
        }
    }

    /// <summary>
    /// The macro editor. The engine asks the active one to run or end a macro, to send its code or
    /// break points to the engine, or to take the engine's macro data; the requests are kept in order.
    /// </summary>
    public partial class MacroEd
    {
        /// <summary>The macro editor that is open, if any.</summary>
        public static MacroEd _gActiveWPFMacroEd;

        private readonly List<string> _requests = new List<string>();

        public IList<string> Requests { get { return _requests.AsReadOnly(); } }

        /// <summary>Whether a macro is running.</summary>
        public bool IsRunning { get; private set; }

        public void HysEngRunMacro() { IsRunning = true; _requests.Add("RunMacro"); }
        public void HysEngEndMacro() { IsRunning = false; _requests.Add("EndMacro"); }
        public void SetHysMacroCode() { _requests.Add("SetMacroCode"); }
        public void SetHysBreakPnts() { _requests.Add("SetBreakPoints"); }
        public void GetHysMacroData() { _requests.Add("GetMacroData"); }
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
