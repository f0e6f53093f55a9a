using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BelneLia.RensaVex.Modules.HysysFlowsheet
{
    /// <summary>
    /// The "more flowsheet commands" drop-down of the flowsheet ribbon (HysysPfdControl.ExecuteMoreFlowsheetCommands):
    /// its DataContext is the flowsheet screen, and each button runs that screen's AdditionalCommand
    /// with the command's name, which closes this window first.
    /// </summary>
    public class AddtionalFlowsheetCommands : Window
    {
        public AddtionalFlowsheetCommands()
        {
            WindowStyle = WindowStyle.ToolWindow;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            Title = "Flowsheet Commands";

            StackPanel panel = new StackPanel { Margin = new Thickness(4) };
            panel.Children.Add(CreateButton("Add Operation (F12)", "AddOperation"));
            panel.Children.Add(CreateButton("Add Stream (F11)", "AddStream"));
            panel.Children.Add(CreateButton("Auto Position All", "AutoPositionAll"));
            panel.Children.Add(CreateButton("Auto Position Selected", "AutoPositionSelected"));
            Content = panel;
        }

        private static Button CreateButton(string caption, string commandName)
        {
            Button button = new Button { Content = caption, CommandParameter = commandName, Margin = new Thickness(2), Padding = new Thickness(6, 2, 6, 2), HorizontalContentAlignment = HorizontalAlignment.Left };
            button.SetBinding(Button.CommandProperty, new Binding("AdditionalCommand"));
            return button;
        }
    }
}
