/*
 * Pairs two strings, Unit and Format, in one internal value type.
 */
namespace BelneLia.RensaVex.Modules.ActivationDashboard.EDR
{
    internal struct HYSYSUnit
    {
        public string Unit;
        public string Format;
    }
}
