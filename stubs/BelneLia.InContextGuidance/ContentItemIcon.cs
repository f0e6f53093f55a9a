// Stand-in for members of the guidance content items (BelneLia.InContextGuidance.CfsNet) that the file menu binds to.
using System.Windows.Media;

namespace BelneLia.InContextGuidance.CfsNet
{
    public partial class IndexedContentItem
    {
        /// <summary>The item's large picture, as the service sends it (none when it sends none).</summary>
        public ImageSource LargeIcon { get; set; }
    }
}
