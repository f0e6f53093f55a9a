// Stand-in for the model-manager dialogs (BelneLia.LanroVex.MMControls.Dialogs): the one-value input dialog.
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace BelneLia.LanroVex.MMControls.Dialogs
{
    /// <summary>Asks for one name or id; NewID holds what was typed when the dialog is confirmed.</summary>
    public partial class OneIdDialog : Window
    {
        /// <summary>What may be typed; the callers give it by number, and the stand-in's box takes any text.</summary>
        public enum maskType
        {
        }

        private readonly TextBox _input = new TextBox();

        public OneIdDialog(IUnityContainer container, string message, string initialValue, string title, maskType mask)
        {
            NewID = initialValue;
            if (title != null)
                Title = title;
            _input.Text = initialValue ?? string.Empty;
            _input.TextChanged += (s, e) => NewID = _input.Text;
            StackPanel panel = new StackPanel();
            panel.Children.Add(new TextBlock { Text = message ?? string.Empty });
            panel.Children.Add(_input);
            Button ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) => DialogResult = true;
            panel.Children.Add(ok);
            Content = panel;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        public string NewID { get; set; }
    }
}
