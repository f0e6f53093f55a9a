// Part of the Infragistics WPF stand-in: the logical children of a stand-in element, its base's and the parts it holds.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Windows
{
    internal static class LogicalChildrenList
    {
        /// <summary>The base's logical children, then each of the element's parts that is set.</summary>
        public static IEnumerator With(IEnumerator baseChildren, IEnumerable parts)
        {
            List<object> children = new List<object>();
            while (baseChildren != null && baseChildren.MoveNext())
            {
                children.Add(baseChildren.Current);
            }

            foreach (object part in parts)
            {
                if (part != null)
                {
                    children.Add(part);
                }
            }

            return children.GetEnumerator();
        }
    }
}
