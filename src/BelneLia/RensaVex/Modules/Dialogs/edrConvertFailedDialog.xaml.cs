/*
 * Modal dialog showing caller-supplied title, message and button captions, returning true for OK
 * and false for Cancel.
 */
using System.Windows;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for EdrConvertFailedDialog.xaml
    /// </summary>
    public partial class EdrConvertFailedDialog : Window
    {
        /// <summary>
        /// EdrConvertFailedDialog.
        /// </summary>
        public EdrConvertFailedDialog(string title, string contentStr, string okStr, string cancelStr)
        {
            // Texts are assigned after InitializeComponent because the named elements exist only
            // once the XAML is loaded.
            InitializeComponent();
            Title = title;
            content.Text = contentStr;
            ok.Content = okStr;
            cancel.Content = cancelStr;
        }

        /// <summary>
        /// Ok_Click.
        /// </summary>
        private void ok_Click(object sender, RoutedEventArgs e)
        {
            // True means the user chose the OK action.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// cancel_Click.
        /// </summary>
        private void cancel_Click(object sender, RoutedEventArgs e)
        {
            // False means the user chose the cancel action.
            DialogResult = false;
            Close();
        }
    }
}
