// Stand-in for the data share interfaces (BelneLia.Adb.Interfaces): the handle of a case's data share, given by the engine.
namespace BelneLia.Adb.Interfaces
{
    /// <summary>The top of a case's data share. The engine hands it out; the record wrappers keep their values on it.</summary>
    public partial interface IAdbTop
    {
    }
}
