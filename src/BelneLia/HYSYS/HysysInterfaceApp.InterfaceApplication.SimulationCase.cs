namespace Belnelia.HYSYS {
    // 
    // TypeLib:CPOLEBASEMODEL.dll (20)
    // The base interfaces the embedded Flowsheet types derive from, and the case object a case
    // file moniker binds to (HysysBrowserNode.GetTaggedName reads its main flowsheet).
    // 
    using System.Collections;

    /// <summary>
    /// Root of every object of the type library.
    /// </summary>
    public interface _IRoot {
    }

    /// <summary>
    /// A collection of the type library; enumerated with foreach.
    /// </summary>
    public interface _ICollection : IEnumerable {
    }

    /// <summary>
    /// A simulation case, as bound from its file path.
    /// </summary>
    public interface SimulationCase {
        /// <summary>
        /// The case's main flowsheet.
        /// </summary>
        Flowsheet Flowsheet {
            get;
        }
    }
}
