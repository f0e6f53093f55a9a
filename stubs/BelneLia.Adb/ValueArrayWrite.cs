// Stand-in for the data share's value array write (BelneLia.Adb.Acs): replaces the value under an ID.
using System.Collections.Generic;

namespace BelneLia.Adb.Acs
{
    public partial class ValueArray<TKey, TValue>
    {
        /// <summary>Sets the value under the ID given; an ID not yet there is appended.</summary>
        public void SetValueAt(TKey id, TValue value)
        {
            int index = FindID(id);
            if (index < 0)
            {
                Append(id, value);
            }
            else
            {
                _items[index] = new KeyValuePair<TKey, TValue>(id, value);
            }
        }
    }
}
