// Stand-in for the dashboard's energy-analysis contracts (BelneLia.ActivationDashboard.Infrastructure.Contracts): the agent and messenger the host implements and the arguments of their events.
using System;
using BelneLia.ActivationDashboard.Infrastructure.Controls;

namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The steps of an energy analysis reported to the dashboard.</summary>
    public enum EAOperations
    {
        eaActivateCompleted,
        eaAutoRun,
        eaRefresh,
        Analyze,
        OptimizationComplete,
    }

    /// <summary>The warnings the energy analysis can show.</summary>
    public enum WarningType
    {
    }

    /// <summary>The host side of the energy-analysis dashboard.</summary>
    public partial interface IEnergyAnalysisAgent
    {
        bool? IsFindingDesignChanges { get; set; }

        void ShowDashboardResults();

        void ResetDashboard();
    }

    /// <summary>What the energy analysis asks of the host.</summary>
    public partial interface IEnergyAnalysisMessenger
    {
        bool IsActivationDone { get; set; }
    }

    /// <summary>Carries the step just completed.</summary>
    public partial class EAUpdateEventArgs : EventArgs
    {
        public EAOperations opt { get; set; }
    }

    /// <summary>The state of a design generation.</summary>
    public partial class EAGenerateStateEventArgs : EventArgs
    {
    }

    /// <summary>Asks subscribers whether the analysis runs automatically.</summary>
    public partial class AutoRunEventArgs : EventArgs
    {
        public bool IsAutoRun { get; set; }
    }

    /// <summary>Asks subscribers whether the analysis is busy.</summary>
    public partial class IsBusyEventArgs : EventArgs
    {
        public bool IsBusy { get; set; }
    }

    /// <summary>Carries whether the analysis button is enabled.</summary>
    public partial class IsAnalysisButtonEnabledEventArgs : EventArgs
    {
        public bool IsEnabled { get; set; }
    }

    /// <summary>Carries the warning to show.</summary>
    public partial class WarningTypeArgs : EventArgs
    {
        public WarningType Type { get; set; }
    }

    /// <summary>Carries the enabled state of the landing forms.</summary>
    public partial class UpdateLandingFormsEnabledStateArgs : EventArgs
    {
    }

    /// <summary>Carries the status the dashboard shows.</summary>
    public partial class UpdateDashboardStatusArgs : EventArgs
    {
        public StatusControlDisplayMode Mode { get; set; }
    }

    /// <summary>Carries whether the view is to be refreshed.</summary>
    public partial class EARefreshEventArgs : EventArgs
    {
        public EARefreshEventArgs(bool refreshView)
        {
        }

    }

    /// <summary>The result of an activation, as the energy analysis reports it.</summary>
    public partial class ActivationResult
    {
    }
}

namespace BelneLia.ActivationDashboard.Infrastructure.Controls
{
    /// <summary>How the dashboard's status control shows a status.</summary>
    public enum StatusControlDisplayMode
    {
        /// <summary>The default: no status set.</summary>
        None,
        Warning,
        WarningOrError,
    }
}
