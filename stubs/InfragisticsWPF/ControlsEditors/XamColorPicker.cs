// Stand-in for Infragistics' XamColorPicker: a control holding a selected colour and raising SelectedColorChanged when it changes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Editors
{
    /// <summary>Data of SelectedColorChanged: the colour before and after.</summary>
    public partial class SelectedColorChangedEventArgs : EventArgs
    {
        public SelectedColorChangedEventArgs(Color? oldColor, Color? newColor)
        {
            NewColor = newColor;
        }

        public Color? NewColor { get; private set; }
    }

    /// <summary>A colour picker; SelectedColor is the colour chosen (null for none).</summary>
    public partial class XamColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color?), typeof(XamColorPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public Color? SelectedColor
        {
            get { return (Color?)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>Raised when SelectedColor changes.</summary>
        public event EventHandler<SelectedColorChangedEventArgs> SelectedColorChanged;

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamColorPicker picker = (XamColorPicker)d;
            picker.SelectedColorChanged?.Invoke(picker, new SelectedColorChangedEventArgs((Color?)e.OldValue, (Color?)e.NewValue));
        }
    }
}
