// Stand-in for Infragistics' CheckBoxTool: a ribbon check box: a WPF CheckBox with Id, Caption and images.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon check box: a WPF CheckBox with Id, Caption and images.</summary>
    public partial class CheckBoxTool : CheckBox, IRibbonTool
    {
        public static readonly DependencyProperty IdProperty = RibbonToolHelper.IdProperty.AddOwner(typeof(CheckBoxTool));
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(CheckBoxTool));
        public static readonly DependencyProperty SmallImageProperty = RibbonToolHelper.SmallImageProperty.AddOwner(typeof(CheckBoxTool));
        public static readonly DependencyProperty LargeImageProperty = RibbonToolHelper.LargeImageProperty.AddOwner(typeof(CheckBoxTool));

        public string Id { get => RibbonToolHelper.GetId(this); set => RibbonToolHelper.SetId(this, value); }
        public string Caption { get => RibbonToolHelper.GetCaption(this); set => RibbonToolHelper.SetCaption(this, value); }
        public ImageSource SmallImage { get => RibbonToolHelper.GetSmallImage(this); set => RibbonToolHelper.SetSmallImage(this, value); }
        public ImageSource LargeImage { get => RibbonToolHelper.GetLargeImage(this); set => RibbonToolHelper.SetLargeImage(this, value); }
    }
}
