// Stand-in for Infragistics' QuickAccessToolbar and QatPlaceholderTool: the ribbon's small toolbar and the placeholder that stands on it for a tool kept elsewhere.
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Ribbon
{
    /// <summary>The quick access toolbar: its Items are tools (or placeholders for tools) shown in a row.</summary>
    public partial class QuickAccessToolbar : ItemsControl
    {
        public QuickAccessToolbar()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanel = new ItemsPanelTemplate(panel);
        }
    }

    /// <summary>What a QAT placeholder refers to.</summary>
    public enum QatPlaceholderToolType
    {
        Tool
    }

    /// <summary>A quick access toolbar entry that stands for a tool kept elsewhere.</summary>
    public partial class QatPlaceholderTool : FrameworkElement
    {
        public QatPlaceholderTool(string targetId, QatPlaceholderToolType targetType)
        {
        }
    }
}
