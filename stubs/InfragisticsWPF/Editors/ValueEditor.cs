// Stand-in for Infragistics' ValueEditor and XamTextEditor: editors keeping a Value, its Text and the text they display.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Windows.Editors
{
    /// <summary>
    /// Base of the editors: Value is what the editor holds, Text its text form and DisplayText the text shown.
    /// IsFocusWithin tells whether the keyboard focus is inside the editor.
    /// </summary>
    public abstract partial class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).OnValueChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ValueEditor),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).OnTextChanged((string)e.OldValue, (string)e.NewValue)));

        private static readonly DependencyPropertyKey DisplayTextPropertyKey = DependencyProperty.RegisterReadOnly(
            "DisplayText", typeof(string), typeof(ValueEditor), new FrameworkPropertyMetadata(string.Empty));

        public static readonly DependencyProperty DisplayTextProperty = DisplayTextPropertyKey.DependencyProperty;

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            "IsReadOnly", typeof(bool), typeof(ValueEditor), new FrameworkPropertyMetadata(false));

        private static readonly DependencyPropertyKey IsFocusWithinPropertyKey = DependencyProperty.RegisterReadOnly(
            "IsFocusWithin", typeof(bool), typeof(ValueEditor), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsFocusWithinProperty = IsFocusWithinPropertyKey.DependencyProperty;

        private bool _syncing;

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public string DisplayText
        {
            get { return (string)GetValue(DisplayTextProperty); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public bool IsFocusWithin
        {
            get { return (bool)GetValue(IsFocusWithinProperty); }
        }

        protected void SetDisplayText(string text)
        {
            SetValue(DisplayTextPropertyKey, text ?? string.Empty);
        }

        /// <summary>A new Value sets Text (and so DisplayText) to its text form.</summary>
        protected virtual void OnValueChanged(object oldValue, object newValue)
        {
            if (_syncing)
            {
                return;
            }

            _syncing = true;
            try
            {
                // Value is shown by a plain ToString, with no format or converter, whereas
                // Infragistics' editors can format the text they show through their format and
                // converter settings.
                Text = newValue == null ? string.Empty : newValue.ToString();
                SetDisplayText(Text);
            }
            finally
            {
                _syncing = false;
            }
        }

        /// <summary>A new Text becomes the Value and the DisplayText.</summary>
        protected virtual void OnTextChanged(string oldText, string newText)
        {
            if (_syncing)
            {
                return;
            }

            _syncing = true;
            try
            {
                // Text becomes Value as the string itself, with no conversion, whereas
                // Infragistics' editors convert the text to their ValueType, so here a bound
                // non-string Value receives a string.
                Value = newText;
                SetDisplayText(newText);
            }
            finally
            {
                _syncing = false;
            }
        }

        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            SetValue(IsFocusWithinPropertyKey, (bool)e.NewValue);
        }
    }

    /// <summary>A one-line text editor; its template is a TextBox bound to Text.</summary>
    public partial class XamTextEditor : ValueEditor
    {
        private static readonly ControlTemplate DefaultTemplate = CreateDefaultTemplate();

        public XamTextEditor()
        {
            Template = DefaultTemplate;
        }

        private static ControlTemplate CreateDefaultTemplate()
        {
            FrameworkElementFactory box = new FrameworkElementFactory(typeof(TextBox), "PART_FocusSite");
            box.SetBinding(TextBox.TextProperty, new Binding("Text")
            {
                RelativeSource = RelativeSource.TemplatedParent,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            box.SetBinding(TextBoxBase_IsReadOnly, new Binding("IsReadOnly") { RelativeSource = RelativeSource.TemplatedParent });

            ControlTemplate template = new ControlTemplate(typeof(XamTextEditor)) { VisualTree = box };
            template.Seal();
            return template;
        }

        private static DependencyProperty TextBoxBase_IsReadOnly
        {
            get { return System.Windows.Controls.Primitives.TextBoxBase.IsReadOnlyProperty; }
        }
    }
}
