/*
 * A dialog that prompts for a new name, starting with the current name filled in. Through
 * DialogResult, it reports whether a different, non-empty name was accepted.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using BelneLia.RensaVex.Localization;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    public partial class RenameDialog : Window, INotifyPropertyChanged
    {
        public RenameDialog(string strOrgName)
        {
            this.InitializeComponent();

            OrgID = strOrgName;
            NewID = strOrgName;

            textBlkPrompt.Text = string.Format(HysysShellDialogsResource.EnterNewName, strOrgName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string NewID { get; set; }

        public string OrgID { get; set; }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // An empty or unchanged name gives false. For example, with OrgID "Feed", pressing
            // Enter on " Feed " trims the text to "Feed", which gives false.
            if (string.IsNullOrEmpty(NewID) || NewID == OrgID)
            {
                this.DialogResult = false;
            }
            else
            {
                this.DialogResult = true;
            }

            Close();
        }

        private void tbText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reads and trims the text box itself before confirming, while the OK button
                // uses NewID as it stands.
                NewID = tbText.Text.Trim();
                Ok_Click(null, null);
            }
        }
    }
}
