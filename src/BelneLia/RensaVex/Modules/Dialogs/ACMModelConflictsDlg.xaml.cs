/*
 * Parses a pipe-separated list of comma-separated model records into rows for a data grid, and
 * hands back one install flag per row when OK is pressed. The constructor loads the list before
 * InitializeComponent and then binds the grid to it. Ok_Click copies each row's Action value into
 * ModelInstallFlags in list order, so flag i belongs to ACMModelConflictList[i]. ModelInstallFlags
 * stays null unless OK is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;


using BelneLia.Visualisation.CommonShell;


namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Interaction logic for ACMModelConflictsDlg.xaml
    /// </summary>
    public partial class ACMModelConflictsDlg : Window
    {
        /// <summary>
        /// Stays null when the constructor receives a null or empty string; otherwise it holds one
        /// entry per record with at least six fields.
        /// </summary>
        public List<ACMModelConflict> ACMModelConflictList;
        /// <summary>
        /// Filled only in Ok_Click, in the same order as ACMModelConflictList.
        /// </summary>
        public List<bool> ModelInstallFlags;

        public void LoadModelConflictList(string sModelInfoList)
        {
            if ((sModelInfoList == null) || (sModelInfoList.Length <= 0))
                return;

            // Extract recommended model information
            string[] sModelInfoArray = sModelInfoList.Split('|');

            ACMModelConflictList = new List<ACMModelConflict>();

            // Field order in each record is model, installed version, installed timestamp, case
            // version, case timestamp and action.
            for (int i = 0; i < sModelInfoArray.Length; i++)
            {
                string[] sParts = sModelInfoArray[i].Split(',');

                // Records with fewer than six fields are skipped without notice and fields past
                // the sixth are ignored, so the list can be shorter than the number of records.
                if (sParts.Length >= 6)
                {
                    ACMModelConflict conflict = new ACMModelConflict();
                    conflict.Model = sParts[0];                    
                    conflict.Installed = sParts[1];

                    // The timestamp is appended only when present, giving text of the form
                    // "version - timestamp"; otherwise the version is shown alone.
                    if (!string.IsNullOrEmpty(sParts[2]))
                    {
                        conflict.Installed += " - ";
                        conflict.Installed += ConvertTimestamp(sParts[2]);
                    }

                    conflict.Case = sParts[3];

                    if (!string.IsNullOrEmpty(sParts[4]))
                    {
                        conflict.Case += " - ";
                        conflict.Case += ConvertTimestamp(sParts[4]);
                    }

                    // Only the exact, case-sensitive text "Yes" sets Action; "yes", an empty field
                    // or anything else gives false.
                    conflict.Action = (sParts[5] == "Yes");
                    ACMModelConflictList.Add(conflict);
                }
            }
        }

        /// <summary>
        /// Expects six dot-separated integers in year, month, day, hour, minute, second order and
        /// formats them with DateTime.ToString under the current culture. Any other part count, or
        /// any non-numeric or out-of-range part, makes the exception get swallowed and the input is
        /// returned unchanged.
        /// </summary>
        private string ConvertTimestamp(string sTimeStamp)
        {
            string sReturn = sTimeStamp;
            string[] timeStamps = sTimeStamp.Split('.');

            if (timeStamps.Length == 6)
            {
                try
                {
                    DateTime dtTimeStamp = new DateTime(Convert.ToInt32(timeStamps[0]),
                                                        Convert.ToInt32(timeStamps[1]),
                                                        Convert.ToInt32(timeStamps[2]),
                                                        Convert.ToInt32(timeStamps[3]),
                                                        Convert.ToInt32(timeStamps[4]),
                                                        Convert.ToInt32(timeStamps[5]));

                    sReturn = dtTimeStamp.ToString();
                }
                catch { }
            }

            return sReturn;
        }

		public ACMModelConflictsDlg(string sModelInfoList, IUnityContainer UnityContainer)
        {
            // The list must exist before the grid is bound to it further down.
            LoadModelConflictList(sModelInfoList);
            InitializeComponent();

            IShellApplication objShellApp = UnityContainer.Resolve<IShellApplication>();
            // The as-cast leaves Owner null when the shell's active window is not a WPF Window.
            Owner = objShellApp.ActiveWindow as Window;

            dgConflictList.ItemsSource = ACMModelConflictList;
            Loaded += this.ACMConflictsDlg_Loaded;
            Closing += this.ACMConflictsDlg_Closing;
        }

        private void ACMConflictsDlg_Loaded(object sender, RoutedEventArgs e)
        {
        }
        private void ACMConflictsDlg_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;

            ModelInstallFlags = new List<bool>();

            // Walking the list by index keeps the flags aligned with the grid rows.
            for (int i = 0; i < ACMModelConflictList.Count; i++)
            {
                ModelInstallFlags.Add(ACMModelConflictList[i].Action);
            }

            Close();
        }

        public class ACMModelConflict
        {
            public string Model { get; set; }
            public string Installed { get; set; }
            public string Case { get; set; }
            public bool Action { get; set; }
        }
    }
}
