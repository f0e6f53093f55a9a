// Stand-in for the engine viewable's short GetValue/SetValue forms (BelneLia.RensaVex.Infrastructure): a plain value read or write.
namespace BelneLia.RensaVex.Infrastructure
{
    public partial interface IHysysViewable
    {
        /// <summary>Reads the value under the moniker (as GetValue with VALUE).</summary>
        string GetValue(string moniker) { return GetValue(moniker, ViewableReqType.VALUE); }

        /// <summary>Writes the value under the moniker (as SetValue with VALUE).</summary>
        void SetValue(string moniker, string value) { SetValue(moniker, value, ViewableReqType.VALUE); }
    }
}
