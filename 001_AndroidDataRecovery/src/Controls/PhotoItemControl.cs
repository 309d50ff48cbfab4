using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Android_Data_Recovery.Controls
{
    /// <summary>
    /// Frame around one thumbnail in the photo and WhatsApp attachment lists. The views' MouseUp
    /// hit test counts a click as landing on a photo once it reaches this element; a click beside
    /// every frame clears the selection.
    /// </summary>
    public class PhotoItemControl : Decorator
    {
        /// <summary>
        /// A transparent fill makes the whole frame hit-testable, not only the image's pixels.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
        }
    }
}
