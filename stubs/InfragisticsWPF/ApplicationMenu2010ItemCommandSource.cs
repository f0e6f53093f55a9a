// Stand-in for Infragistics' ApplicationMenu2010Item as a command source: a click on the item runs its command, as the ribbon's File menu items do.
using System.Windows;
using System.Windows.Input;

namespace Infragistics.Windows.Ribbon
{
    public partial class ApplicationMenu2010Item : ICommandSource
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(ApplicationMenu2010Item), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter", typeof(object), typeof(ApplicationMenu2010Item), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register(
            "CommandTarget", typeof(IInputElement), typeof(ApplicationMenu2010Item), new FrameworkPropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        /// <summary>Runs the item's command (a routed command on its target, else on the item) when it can run.</summary>
        public void ExecuteCommand()
        {
            ICommand command = Command;
            if (command == null)
            {
                return;
            }
            RoutedCommand routed = command as RoutedCommand;
            if (routed != null)
            {
                IInputElement target = CommandTarget ?? this;
                if (routed.CanExecute(CommandParameter, target))
                {
                    routed.Execute(CommandParameter, target);
                }
            }
            else if (command.CanExecute(CommandParameter))
            {
                command.Execute(CommandParameter);
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (!e.Handled && Command != null)
            {
                ExecuteCommand();
                e.Handled = true;
            }
        }
    }
}
