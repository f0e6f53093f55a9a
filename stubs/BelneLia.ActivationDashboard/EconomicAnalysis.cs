// Stand-in for the economics dashboard's windows (BelneLia.ActivationDashboard.EconomicAnalysis): the equipment cost window and the partial-costing progress dialog.
using System;
using System.Collections.Generic;
using System.Windows;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using Unity;

namespace BelneLia.ActivationDashboard.EconomicAnalysis
{
    /// <summary>The window of the equipment costs; its cost grid is the dashboard's, not part of this build.</summary>
    public partial class EquipmentCostWindow : Window
    {
        public EquipmentCostWindow(bool isPartialFlowsheet, IUnityContainer container, string[] blocks)
        {
        }

        public void InitializeDataSource(IEnumerable<EquipmentCostItem> items)
        {
        }
    }

    /// <summary>Shows that a partial costing runs; its cancel raises CancelOccured.</summary>
    public partial class PartialProcessCostInProcessDialog : Window
    {
        public PartialProcessCostInProcessDialog(IUnityContainer container)
        {
        }

        public event EventHandler CancelOccured;

        /// <summary>Cancels the costing: raises CancelOccured.</summary>
        public void Cancel()
        {
            EventHandler handler = CancelOccured;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
