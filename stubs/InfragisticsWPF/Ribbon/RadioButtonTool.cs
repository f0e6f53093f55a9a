// Stand-in for Infragistics' RadioButtonTool: a ribbon radio button: a WPF RadioButton with Id, Caption and images.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon radio button: a WPF RadioButton with Id, Caption and images.</summary>
    public partial class RadioButtonTool : RadioButton, IRibbonTool
    {
        public static readonly DependencyProperty IdProperty = RibbonToolHelper.IdProperty.AddOwner(typeof(RadioButtonTool));
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(RadioButtonTool));
        public static readonly DependencyProperty SmallImageProperty = RibbonToolHelper.SmallImageProperty.AddOwner(typeof(RadioButtonTool));
        public static readonly DependencyProperty LargeImageProperty = RibbonToolHelper.LargeImageProperty.AddOwner(typeof(RadioButtonTool));

        public string Id { get => RibbonToolHelper.GetId(this); set => RibbonToolHelper.SetId(this, value); }
        public string Caption { get => RibbonToolHelper.GetCaption(this); set => RibbonToolHelper.SetCaption(this, value); }
        public ImageSource SmallImage { get => RibbonToolHelper.GetSmallImage(this); set => RibbonToolHelper.SetSmallImage(this, value); }
        public ImageSource LargeImage { get => RibbonToolHelper.GetLargeImage(this); set => RibbonToolHelper.SetLargeImage(this, value); }
    }
}
