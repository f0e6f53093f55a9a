// Stand-in for the exchanger design program's COM interfaces (ATVInterfacesVB): the program object of one exchanger and its result values.
namespace ATVInterfacesVB
{
    /// <summary>The exchanger design program attached to one exchanger.</summary>
    public partial interface IATVApp
    {
        string Name { get; }

        IATVScalars ResultScalars { get; }
    }

    /// <summary>The result values of a run, by name; a name with no value gives null.</summary>
    public partial interface IATVScalars
    {
        IATVScalar this[string name] { get; }
    }

    /// <summary>One result value as text, with its unit of measure.</summary>
    public partial interface IATVScalar
    {
        string szValue { get; }

        string Uom { get; }
    }
}
