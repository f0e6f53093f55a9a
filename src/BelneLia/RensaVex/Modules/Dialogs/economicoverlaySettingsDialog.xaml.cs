/*
 * Modal dialog for economic overlay settings: how many items to highlight, which cost category to
 * rank by, and whether overlays are displayed. The constructor fills the controls from the overlay
 * interface, falling back to defaults when no value is available. OK validates the count against
 * the spinner limits, writes count and category back, and records the checkbox in IsDisplayChecked
 * for the caller to read after the dialog closes.
 */
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using System;
using System.Windows;
using BelneLia.RensaVex.Localization;
using BelneLia.RensaVex.Infrastructure;

namespace BelneLia.RensaVex.Modules.Dialogs
{
    /// <summary>
    /// Economic Overlay Setting Dialog
    /// </summary>
    public partial class EconomicOverlaySettingsDialog : Window
    {
        /// <summary>
        /// Overlay interface used both to read the current settings and to store the new ones; may
        /// be null, in which case nothing is read or written.
        /// </summary>
        private IEconomicsOverlay _overlaymsgr;
        /// <summary>
        /// Stays false until OK is accepted, so callers should read it only after a true dialog
        /// result.
        /// </summary>
        private bool _isDisplayChecked = false;
    
        /// <summary>
        /// InitializeComponent must run before the named controls are set; the checkbox takes the
        /// caller's current display state.
        /// </summary>
        public EconomicOverlaySettingsDialog(IEconomicsOverlay ovmsgr, bool isOverlayDisplayed)
        {
            _overlaymsgr = ovmsgr;
            InitializeComponent();
            chkDisplayOverlays.IsChecked = isOverlayDisplayed;
            
            LoadFormatData();
        }

        public bool IsDisplayChecked
        {
            get
            {
                return _isDisplayChecked;
            }
            set
            {
                if (_isDisplayChecked != value)
                {
                    _isDisplayChecked = value; 
                }
            }
        }

        /// <summary>
        /// Leaves the controls at their XAML defaults if there is no overlay interface or
        /// Initialize fails. A non-positive stored count falls back to 3; a stored category of
        /// "Weight" checks rdbWeight, while any unknown or null category checks Operating Cost.
        /// Matching is exact and case-sensitive.
        /// </summary>
        private void LoadFormatData()
        {
            if (_overlaymsgr == null)
                return;

            if(_overlaymsgr.Initialize() == false)
                return;

            int highlightNumber = _overlaymsgr.GetEENumOverlayItems();
            string category = _overlaymsgr.GetEEOverlayCategory();
           
            if(highlightNumber > 0)
                spnHighlightNumber.Value = highlightNumber;
            else
                spnHighlightNumber.Value = 3;  //Default is 3.

            if(string.Compare(category, "Operating Cost") == 0)
            {
                rdbOpCost.IsChecked = true;
                return;
            }

            if(string.Compare(category, "Capital Cost") == 0)
            {
                rdbCapCost.IsChecked = true;
                return;
            }

            if(string.Compare(category, "Installed Cost") == 0)
            {
                rdbInstCost.IsChecked = true;
                return;
            }

            if (string.Compare(category, "Weight") == 0)
            {
                rdbWeight.IsChecked = true;
                return;
            }

            //Default
            rdbOpCost.IsChecked = true;
        }

        /// <summary>
        /// BtnOK click event.
        /// </summary>
        /// <param name="sender">The source for the event.</param>
        /// <param name="e">Event data.</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // An empty spinner or a value outside its limits shows the limits and returns, keeping
            // the dialog open for correction.
            var number = spnHighlightNumber.Value;
            if (number == null || (number > spnHighlightNumber.UpperLimit || number < spnHighlightNumber.LowerLimit))
            {
                MessageBox.Show(string.Format(HysysShellDialogsResource.LimitPrompt,
                    spnHighlightNumber.LowerLimit, spnHighlightNumber.UpperLimit), SystemEnvironment.ApplicationName,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            if (_overlaymsgr == null)
                return;

            IsDisplayChecked = chkDisplayOverlays.IsChecked.Value;
            string category = string.Empty;
            // Convert.ToBoolean treats an unset (null) radio state as false; the first checked
            // button wins, and if none is checked the category falls back to "Operating Cost",
            // matching the loading default.
            if(Convert.ToBoolean(rdbOpCost.IsChecked))
                category = "Operating Cost";
            else if(Convert.ToBoolean(rdbCapCost.IsChecked))
                category = "Capital Cost";
            else if(Convert.ToBoolean(rdbInstCost.IsChecked))
                category = "Installed Cost";
            else if (Convert.ToBoolean(rdbWeight.IsChecked))
                category = "Weight";
            else
                category = "Operating Cost";

            // Count and category are written only after validation has passed.
            _overlaymsgr.SetEENumOverlayItems((int)number);
            _overlaymsgr.SetEEOverlayCategory(category);

            // A true result tells the caller that the settings were applied.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// BtnClose click event.
        /// </summary>
        /// <param name="sender">The source for the event.</param>
        /// <param name="e">Event data.</param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a dialog opened with ShowDialog closes it and returns false
            // to the caller, with nothing written back.
            this.DialogResult = false;
        }
    }
}
