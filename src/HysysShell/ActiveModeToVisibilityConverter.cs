using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using BelneLia.RensaVex.Infrastructure;

namespace HysysShell
{
    /// <summary>
    /// Shows an element (the status bar's convergence button) while the active document is in
    /// the simulation environment, and collapses it in every other mode or with no document.
    /// </summary>
    public class ActiveModeToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ProblemModes mode && mode == ProblemModes.Simulation ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
