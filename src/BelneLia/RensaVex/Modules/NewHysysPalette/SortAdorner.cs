/*
 * Draws a small black triangle near the right edge of an adorned column header to show sort order:
 * pointing up for ascending, down for descending, nothing for None. Direction can be changed after
 * creation, after which the caller invalidates the visual to redraw it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace BelneLia.RensaVex.Modules.NewHysysPalette
{
    class SortAdorner : Adorner
    {
        private static Geometry ascArrowHead = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        private static Geometry descArrowHead = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");

        internal PaletteLayout.SortOrder Direction { get; set; }

        internal SortAdorner(UIElement element, PaletteLayout.SortOrder dir)
            : base(element)
        {
            this.Direction = dir;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Headers narrower than 20 get no arrow.
            if (this.AdornedElement.RenderSize.Width < 20 )
                return;
            if (Direction == PaletteLayout.SortOrder.None)
                return;
            // The 7×4 triangle sits 15 from the right edge and is centred vertically, e.g. y = (25
            // - 5) / 2 = 10 for a header 25 high.
            TranslateTransform transform = new TranslateTransform(this.AdornedElement.RenderSize.Width - 15, (this.AdornedElement.RenderSize.Height - 5) / 2);
            drawingContext.PushTransform(transform);
               
            drawingContext.DrawGeometry(Brushes.Black, null,
              Direction == PaletteLayout.SortOrder.Descending ? descArrowHead : ascArrowHead);

            drawingContext.Pop();
        }
    }
}
