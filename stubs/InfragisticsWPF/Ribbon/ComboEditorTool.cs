// Stand-in for Infragistics' ComboEditorTool: a combo editor that sits in a ribbon group, with Id and Caption.
using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon combo: a XamComboEditor with the tool's Id and Caption.</summary>
    public partial class ComboEditorTool : XamComboEditor, IRibbonTool
    {
        public static readonly DependencyProperty IdProperty = RibbonToolHelper.IdProperty.AddOwner(typeof(ComboEditorTool));
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(ComboEditorTool));

        public string Id
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
    }
}
