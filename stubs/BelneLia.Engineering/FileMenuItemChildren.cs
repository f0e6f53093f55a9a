// Stand-in for members of the engineering file menu item (BelneLia.Engineering.Controls.FileMenu) that the shell's file menu calls.
using System.Collections.Generic;

namespace BelneLia.Engineering.Controls.FileMenu
{
    public partial class FileMenuItemData
    {
        /// <summary>Puts each item among the children: it replaces the child with the same Uid, or is added at the end.</summary>
        public void Update(List<FileMenuItemData> items)
        {
            if (items == null) return;
            foreach (FileMenuItemData item in items)
            {
                int index = IndexOfUid(item.Uid);
                if (index >= 0) Children[index] = item;
                else Children.Add(item);
            }
        }

        /// <summary>Removes the children whose Uid is one of the items' Uids.</summary>
        public void Remove(List<FileMenuItemData> items)
        {
            if (items == null) return;
            foreach (FileMenuItemData item in items)
            {
                int index = IndexOfUid(item.Uid);
                if (index >= 0) Children.RemoveAt(index);
            }
        }

        private int IndexOfUid(string uid)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (string.Equals(Children[i].Uid, uid)) return i;
            }
            return -1;
        }
    }
}
