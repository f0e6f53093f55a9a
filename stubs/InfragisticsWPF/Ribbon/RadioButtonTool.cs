// Stand-in for Infragistics' RadioButtonTool: a ribbon radio button: a WPF RadioButton with its Caption.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon radio button: a WPF RadioButton with its Caption.</summary>
    public partial class RadioButtonTool : RadioButton, IRibbonTool
    {
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(RadioButtonTool));

        public string Caption { get => RibbonToolHelper.GetCaption(this); set => RibbonToolHelper.SetCaption(this, value); }
    }
}
