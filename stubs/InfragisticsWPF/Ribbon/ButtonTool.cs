// Stand-in for Infragistics' ButtonTool: a ribbon button: a WPF Button (Command and CommandParameter run on click) with Id, Caption and images.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon button: a WPF Button (Command and CommandParameter run on click) with Id, Caption and images.</summary>
    public partial class ButtonTool : Button, IRibbonTool
    {
        public static readonly DependencyProperty SmallImageProperty = RibbonToolHelper.SmallImageProperty.AddOwner(typeof(ButtonTool));
        public static readonly DependencyProperty LargeImageProperty = RibbonToolHelper.LargeImageProperty.AddOwner(typeof(ButtonTool));

        public string Id { get => RibbonToolHelper.GetId(this); set => RibbonToolHelper.SetId(this, value); }
        public string Caption { get => RibbonToolHelper.GetCaption(this); set => RibbonToolHelper.SetCaption(this, value); }
        public ImageSource SmallImage { get => RibbonToolHelper.GetSmallImage(this); set => RibbonToolHelper.SetSmallImage(this, value); }
        public ImageSource LargeImage { get => RibbonToolHelper.GetLargeImage(this); set => RibbonToolHelper.SetLargeImage(this, value); }
    }
}
