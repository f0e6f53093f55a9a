using System.Windows;
using Infragistics.Windows.Ribbon;

namespace HysysShell.Infrastructure.RibbonControls
{
    /// <summary>
    /// A ribbon label tool that keeps its image at one size, and that can show that a step it
    /// stands for (mapping, sizing, evaluation) is waiting to finish.
    /// </summary>
    public class LabelToolWithFixedImageSize : LabelTool
    {
        public static readonly DependencyProperty IsWaitingProperty = DependencyProperty.Register(
            "IsWaiting", typeof(bool), typeof(LabelToolWithFixedImageSize), new FrameworkPropertyMetadata(false));

        /// <summary>True while the step this label stands for is running.</summary>
        public bool IsWaiting
        {
            get { return (bool)GetValue(IsWaitingProperty); }
            set { SetValue(IsWaitingProperty, value); }
        }

        /// <summary>Starts the waiting state.</summary>
        public void RaiseWaitingEvent()
        {
            IsWaiting = true;
        }

        /// <summary>Ends the waiting state.</summary>
        public void RaiseStopWaitingEvent()
        {
            IsWaiting = false;
        }
    }
}
