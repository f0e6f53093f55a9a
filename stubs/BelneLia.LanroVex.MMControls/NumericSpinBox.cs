// Stand-in for the model-manager controls' numeric spin box (BelneLia.LanroVex.MMControls) and the older container's background flag (PrismPractiseMMControls).
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.LanroVex.MMControls
{
    /// <summary>A box for a number: the text typed is its Value (null when it is not a number), kept between limits the caller checks.</summary>
    public partial class NumericSpinBox : TextBox
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(NumericSpinBox), new FrameworkPropertyMetadata(null, OnValueChanged));
        public static readonly DependencyProperty LowerLimitProperty =
            DependencyProperty.Register("LowerLimit", typeof(double), typeof(NumericSpinBox), new FrameworkPropertyMetadata(double.MinValue));
        public static readonly DependencyProperty UpperLimitProperty =
            DependencyProperty.Register("UpperLimit", typeof(double), typeof(NumericSpinBox), new FrameworkPropertyMetadata(double.MaxValue));

        private bool _syncing;

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double LowerLimit
        {
            get { return (double)GetValue(LowerLimitProperty); }
            set { SetValue(LowerLimitProperty, value); }
        }

        public double UpperLimit
        {
            get { return (double)GetValue(UpperLimitProperty); }
            set { SetValue(UpperLimitProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (_syncing) return;
            double number;
            _syncing = true;
            Value = double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out number) ? number : (double?)null;
            _syncing = false;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            NumericSpinBox box = (NumericSpinBox)d;
            if (box._syncing) return;
            box._syncing = true;
            box.Text = e.NewValue == null ? string.Empty : ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            box._syncing = false;
        }
    }
}

namespace PrismPractiseMMControls
{
    public partial class MMViewModelContainer
    {
        /// <summary>True while the host generates forms in the background.</summary>
        public static bool bIsBackground { get; set; }
    }
}
