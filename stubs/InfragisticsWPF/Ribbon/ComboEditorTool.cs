// Stand-in for Infragistics' ComboEditorTool: a combo editor that sits in a ribbon group, with a Caption.
using System.Windows;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>A ribbon combo: a XamComboEditor with the tool's Caption.</summary>
    public partial class ComboEditorTool : XamComboEditor, IRibbonTool
    {
        public static readonly DependencyProperty CaptionProperty = RibbonToolHelper.CaptionProperty.AddOwner(typeof(ComboEditorTool));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }
    }
}
