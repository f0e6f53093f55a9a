/*
 * Asks the user for an end-point option before reverting an exchanger to a simple model. The
 * constructor sets the title, the two radio-button labels and the revert tooltip from the
 * exchanger type. Radio clicks update SelectEndPointOption, and the revert button sets DoConvert
 * before closing, so both properties hold the user's choice once the window is closed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Unity;

namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
    using global::BelneLia.ActivationDashboard.Infrastructure.Contracts;

    /// <summary>
	/// Logic for EdrShellTubeRevertToSimple.xaml
	/// </summary>
	public partial class EdrShellTubeRevertToSimple : Window
	{

		/// <summary>
		/// Starts as EndPointWithUA and changes only when RadioButton_0_2_Click runs.
		/// </summary>
		public EndPointOption SelectEndPointOption { get;set;}

		/// <summary>
		/// Stays false unless the revert button closed the window; any other way of closing reports
		/// no conversion.
		/// </summary>
		public bool DoConvert { get;set;}


		public EdrShellTubeRevertToSimple(String exchangerType)
		{
			InitializeComponent();
			DoConvert = false;
			SelectEndPointOption = EndPointOption.EndPointWithUA;
			// Heat exchangers and plate exchangers share the same texts. Any other type keeps the
			// title, labels and tooltip defined in XAML.
			if (exchangerType == "HeatExOpObject")
			{
				Title = Localization.HysysShellRes.EDR_RevertToSimple;
				this.RadioButton_0_1.Content = Localization.HysysShellRes.EDR_EndPointUA;
				this.RadioButton_0_2.Content = Localization.HysysShellRes.EDR_EndPoint;
				this.bRevert.ToolTip = Localization.HysysShellRes.EDR_RevertTooltip_HeatExchanger;
			}
			else if (exchangerType == "AirCoolerOpObject")
			{
				Title = Localization.HysysShellRes.EDR_RvertSimple_AirCooler;
				this.RadioButton_0_1.Content = Localization.HysysShellRes.ERR_RevertSimple_UA_AirCooler;
				this.RadioButton_0_2.Content = Localization.HysysShellRes.ERR_RevertSimple_AirCooler;
				this.bRevert.ToolTip = Localization.HysysShellRes.EDR_RevertTooltip_AirCooler;
			}
			else if (exchangerType == "PlateOpObject")
			{
				Title = Localization.HysysShellRes.EDR_RevertToSimple;
				this.RadioButton_0_1.Content = Localization.HysysShellRes.EDR_EndPointUA;
				this.RadioButton_0_2.Content = Localization.HysysShellRes.EDR_EndPoint;
				this.bRevert.ToolTip = Localization.HysysShellRes.EDR_RevertTooltip_HeatExchanger;
			}

		    this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Help, OnHelpExecuted));
            Activated += EdrShellTubeRevertToSimple_Activated;
            Closed += EdrShellTubeRevertToSimple_Closed;
		}

        private void EdrShellTubeRevertToSimple_Activated(object sender, EventArgs e)
        {
            this.Focus();
        }

        private void EdrShellTubeRevertToSimple_Closed(object sender, EventArgs e)
        {
            Activated -= EdrShellTubeRevertToSimple_Activated;	
        }
        /// <summary>
        /// Reads the checked state of both radio buttons rather than the sender, so the handler
        /// works for either button. If neither is checked, the option is unchanged.
        /// </summary>
        private void RadioButton_0_2_Click(object sender, RoutedEventArgs e)
		{
			if(RadioButton_0_1.IsChecked == true){
				SelectEndPointOption = EndPointOption.EndPointWithUA;
			}else if(RadioButton_0_2.IsChecked == true){
				SelectEndPointOption = EndPointOption.EndPoint;
			}
		}

		/// <summary>
		/// Marks the conversion as confirmed before closing, so the flag is set by the time the
		/// window's caller resumes.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e)
		{
			DoConvert = true;
			Close();
		}
        /// <summary>
        /// Same help lookup as in the convert dialog, but it opens the revert-to-simple topic;
        /// nothing happens if no agent is registered.
        /// </summary>
        void OnHelpExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            Application app = Application.Current;
            Window view = app.MainWindow;
            BelneLia.Visualisation.CommonShell.CommonShellWindow shell = view as BelneLia.Visualisation.CommonShell.CommonShellWindow;
            IUnityContainer container = shell.Container;
            IEdrActivationAgent edrActivationAgent = container.TryResolve<IEdrActivationAgent>();
            if (edrActivationAgent != null)
            {
                edrActivationAgent.ShowHelp((int)ActivationDashboardHelpTopics.EdrRevertToSimple);
            }
        }
    }
}
