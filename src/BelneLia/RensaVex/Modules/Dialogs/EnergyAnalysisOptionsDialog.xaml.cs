/*
 * Shows a subflowsheet selection page inside the dialog's border and calls BeginEdit on it as soon
 * as it is attached. OK only sets DialogResult to true. Cancel calls CancelEdit so the page can
 * roll back changes made since BeginEdit, and it does not set DialogResult itself.
 */
using System.Windows;
using System.ComponentModel;
using Belnelia.EnergyAnalysis.UserInterface.ItemPages;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for EnergyAnalysisOptionsDialog.xaml
    /// </summary>
    public partial class EnergyAnalysisOptionsDialog : Window
    {
        private Project_Setup_SubflowsheetSelection _content;

        public EnergyAnalysisOptionsDialog(IUnityContainer container)
        {
            InitializeComponent();
            _content = new Project_Setup_SubflowsheetSelection(container);
            border.Child = _content;
            (_content as IEditableObject).BeginEdit();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            (_content as IEditableObject).CancelEdit();
        }
    }
}
