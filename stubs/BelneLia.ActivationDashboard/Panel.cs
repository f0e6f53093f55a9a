// Stand-in for the dashboard panel (BelneLia.ActivationDashboard.Infrastructure): the control the shell shows the dashboards in; it keeps its state in dependency properties.
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.ActivationDashboard.Infrastructure
{
    /// <summary>The panel that holds the dashboards. The dashboards themselves are not part of this build.</summary>
    public partial class DashboardPanel : ContentControl
    {
        public static readonly DependencyProperty IsTurnedOffProperty =
            DependencyProperty.Register("IsTurnedOff", typeof(bool), typeof(DashboardPanel), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsApplicableProperty =
            DependencyProperty.Register("IsApplicable", typeof(bool), typeof(DashboardPanel), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register("IsExpanded", typeof(bool), typeof(DashboardPanel), new FrameworkPropertyMetadata(false));

        public bool IsTurnedOff
        {
            get { return (bool)GetValue(IsTurnedOffProperty); }
            set { SetValue(IsTurnedOffProperty, value); }
        }

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }
    }
}
