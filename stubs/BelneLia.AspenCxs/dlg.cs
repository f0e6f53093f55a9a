// Stand-in for the case data's value extension (BelneLia.AspenCxs): a value read from a case as text.
namespace BelneLia.AspenCxs
{
    public static partial class CxsValueExtensions
    {
        /// <summary>The value as text, as CxsConverter.ValueToString gives it.</summary>
        public static string ValueToString(this object value)
        {
            return CxsConverter.ValueToString(value);
        }
    }
}
