// Stand-in for the engineering WPF controls (BelneLia.WpfControls.Engineering): the combo editor and list picker the dialogs name in XAML.
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.WpfControls.Engineering
{
    /// <summary>The engineering combo editor.</summary>
    public partial class AesXamComboEdit : ComboBox
    {
    }

    /// <summary>A list of items to pick from, optionally reorderable.</summary>
    public partial class AesListPicker : ListBox
    {
        public static readonly DependencyProperty CanReorderProperty = DependencyProperty.Register(
            "CanReorder", typeof(bool), typeof(AesListPicker), new FrameworkPropertyMetadata(false));
    }
}
