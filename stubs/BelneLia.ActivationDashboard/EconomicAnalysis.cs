// Stand-in for the economics dashboard's windows (BelneLia.ActivationDashboard.EconomicAnalysis): the equipment cost window and the partial-costing progress dialog.
using System;
using System.Collections.Generic;
using System.Windows;
using BelneLia.ActivationDashboard.Infrastructure.Contracts;
using Unity;

namespace BelneLia.ActivationDashboard.EconomicAnalysis
{
    /// <summary>Lists the cost items it is given.</summary>
    public partial class EquipmentCostWindow : Window
    {
        private readonly List<EquipmentCostItem> _items = new List<EquipmentCostItem>();

        public EquipmentCostWindow(bool isPartialFlowsheet, IUnityContainer container, string[] blocks)
        {
            Container = container;
            Blocks = blocks;
        }

        public IUnityContainer Container { get; private set; }

        public string[] Blocks { get; private set; }

        /// <summary>The items shown.</summary>
        public IList<EquipmentCostItem> Items
        {
            get { return _items; }
        }

        public void InitializeDataSource(IEnumerable<EquipmentCostItem> items)
        {
            _items.Clear();
            if (items != null)
            {
                _items.AddRange(items);
            }
        }
    }

    /// <summary>Shows that a partial costing runs; its cancel raises CancelOccured.</summary>
    public partial class PartialProcessCostInProcessDialog : Window
    {
        public PartialProcessCostInProcessDialog(IUnityContainer container)
        {
            Container = container;
        }

        public IUnityContainer Container { get; private set; }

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
