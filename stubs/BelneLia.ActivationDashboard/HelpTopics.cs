// Stand-in for the activation dashboard's help topics (BelneLia.ActivationDashboard.Infrastructure.Contracts): the topics the exchanger dialogs ask the agent to show.
namespace BelneLia.ActivationDashboard.Infrastructure.Contracts
{
    /// <summary>The dashboard's help topics, passed to ShowHelp by number.</summary>
    public enum ActivationDashboardHelpTopics
    {
        EdrConvertToRigorous = 1,
        EdrRevertToSimple = 2,
    }
}
