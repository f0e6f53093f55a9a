// Stand-in for the engine's UI-queue callbacks (BelneLia.RensaVex.Infrastructure.ModuleFramework): the delegates the engine registers with the shell's WPF task queue.
namespace BelneLia.RensaVex.Infrastructure.ModuleFramework
{
    /// <summary>
    /// Runs queued engine tasks for about the given time budget (milliseconds, 0 for no limit);
    /// says whether the views need an update and whether new trace text arrived, and returns how many tasks are left.
    /// </summary>
    public delegate int HysWPFQTaskActionDelegate(int responsiveness, out bool doUpdate, out bool newTrace);

    /// <summary>Asks the engine to update its forms.</summary>
    public delegate void HysUpdateWPFFormsTaskActionDelegate();
}
