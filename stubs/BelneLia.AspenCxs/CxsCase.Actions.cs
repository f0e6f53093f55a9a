// Stand-in for members of the data access case (BelneLia.AspenCxs) that the document calls.
namespace BelneLia.AspenCxs
{
    public partial class CxsCase
    {
        /// <summary>Actions with arguments run in the engine too: the attached case answers them as without arguments.</summary>
        public object InvokeAction(string path, string action, object[] arguments)
        {
            return InvokeAction(path, action);
        }
    }
}
