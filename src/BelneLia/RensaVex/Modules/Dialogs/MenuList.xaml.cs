/*
 * A plain data holder for one menu entry: an action name and its argument, when the action was
 * last modified, and an image.
 */
using System;
using System.Windows.Media.Imaging;
namespace BelneLia.RensaVex.Modules.Dialogs
{
    public class MenuListItem
    {
        public String ActionName
        {
            get;
            set;
        }
        public String ActionArgument
        {
            get;
            set;
        }
        public DateTime ActionModifiedTime
        {
            get;
            set;
        }
        public BitmapImage ActionImage
        {
            get;
            set;
        }
    }
}
