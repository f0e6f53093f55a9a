// Stand-in for the flowsheet overlay window's drawing layer (BelneLia.Engineering.FlowsheetOverlay) that the flowsheet overlays draw on.
using System.Windows.Controls;

namespace BelneLia.Engineering.FlowsheetOverlay
{
    public partial class FlowSheetTransparentOverlay
    {
        private Canvas _child;

        /// <summary>The canvas the overlays draw on: the window's content, made on first use.</summary>
        public Canvas Child
        {
            get
            {
                if (_child == null)
                {
                    _child = new Canvas();
                    Content = _child;
                }
                return _child;
            }
        }
    }
}
