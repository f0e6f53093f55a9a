// Stand-in for the activation dashboard's contracts (BelneLia.ActivationDashboard.Infrastructure.Contracts): the agents a host application implements and the arguments of their events.
using System;

namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The host applications the dashboard runs in.</summary>
    public enum ApplicationType
    {
        Hysys,
        RensaVex,
    }

    /// <summary>What the host tells the dashboard about itself and its current document.</summary>
    public partial interface IHostApplicationInfoMessenger
    {
        ApplicationType HostApplicationType { get; }

        string HostProductName { get; }

        string CompoundDocRootFile { get; }

        string CurrentDocumentPath { get; }
    }

    /// <summary>The host side of the dashboard panel.</summary>
    public partial interface IDashboardPanelAgent
    {
        int? CurrentApplicationVersion { get; }

        ApplicationType ApplicationType { get; }

        bool ShouldPersistState { get; }

        event EventHandler SimulatorInputChanged;

        event EventHandler SimulatorRunCompleted;

        event EventHandler SimulatorCaseOpened;

        event EventHandler SimulatorCaseClosed;
    }
}
