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

        public static readonly RoutedEvent WaitingEvent = EventManager.RegisterRoutedEvent(
            "Waiting", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LabelToolWithFixedImageSize));

        public static readonly RoutedEvent StopWaitingEvent = EventManager.RegisterRoutedEvent(
            "StopWaiting", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LabelToolWithFixedImageSize));

        /// <summary>True while the step this label stands for is running.</summary>
        public bool IsWaiting
        {
            get { return (bool)GetValue(IsWaitingProperty); }
            set { SetValue(IsWaitingProperty, value); }
        }

        public event RoutedEventHandler Waiting
        {
            add { AddHandler(WaitingEvent, value); }
            remove { RemoveHandler(WaitingEvent, value); }
        }

        public event RoutedEventHandler StopWaiting
        {
            add { AddHandler(StopWaitingEvent, value); }
            remove { RemoveHandler(StopWaitingEvent, value); }
        }

        /// <summary>Starts the waiting state and tells the listeners of Waiting.</summary>
        public void RaiseWaitingEvent()
        {
            IsWaiting = true;
            RaiseEvent(new RoutedEventArgs(WaitingEvent, this));
        }

        /// <summary>Ends the waiting state and tells the listeners of StopWaiting.</summary>
        public void RaiseStopWaitingEvent()
        {
            IsWaiting = false;
            RaiseEvent(new RoutedEventArgs(StopWaitingEvent, this));
        }
    }
}
