// Stand-in for the energy analysis class library (Belnelia.EnergyAnalysis.ClassLibrary): the messages passed to the analysis engine and the simulator parameters it reads.

namespace Belnelia.EnergyAnalysis.ClassLibrary
{
    /// <summary>The kinds of direct message passed to the analysis engine.</summary>
    public enum BackDoorMessageTypeEnum
    {
        CHED_HEADER_CLOSE,
        CHED_VALIDLIMIT,
        CHED_SET_PENALTY,
        CHED_CONTROLON,
        CHED_BENCHMARK_SCALE,
        CHED_BENCHMARK,
        CHED_SET_MAX_ITER,
    }

    /// <summary>One direct message to the analysis engine: its kind and its value.</summary>
    public partial class BackDoorMessage
    {
        public BackDoorMessageTypeEnum MessageType { get; set; }

        public object State { get; set; }
    }

    /// <summary>The simulator parameters the analysis reads; the host fills them.</summary>
    public partial class HYSYSParameters
    {
        public string SimulatorName { get; set; }
    }
}

