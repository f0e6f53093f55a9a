// Stand-in for the assay manager's help provider (BelneLia.AspenFeedstockAssayManager.UI.Infrastructure): the help id an assay element carries.
using System.Windows;

namespace BelneLia.AspenFeedstockAssayManager.UI.Infrastructure
{
    /// <summary>Carries an assay help id (a number as text) on any element.</summary>
    public static partial class AFAMHelpProvider
    {
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(string), typeof(AFAMHelpProvider), new FrameworkPropertyMetadata(null));
    }
}
