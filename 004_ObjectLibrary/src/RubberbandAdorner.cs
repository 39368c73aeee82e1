/*
 * Lives on the workspace's adorner layer for one drag. It starts from the press point. While the
 * left button is held, it records the cursor, rebuilds the workspace selection and repaints. On
 * button release it takes itself off the layer.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ObjectLibrary
{
    /// <summary>
    /// Draws the selection rectangle over a workspace while the left button is held and selects the
    /// controls that lie wholly inside it. On release it removes itself from the adorner layer.
    /// </summary>
    public class RubberbandAdorner : Adorner
    {
        private readonly WorkSpace workSpace;
        /// <summary>
        /// Set once for the drag; endPoint stays null until the first move, so no rectangle is
        /// drawn before then.
        /// </summary>
        private readonly Point? startPoint;
        private Point? endPoint;
        private readonly Pen rubberbandPen = new Pen(Brushes.LightSlateGray, 1) { DashStyle = new DashStyle(new double[] { 2 }, 1) };

        public RubberbandAdorner(WorkSpace workSpace, Point? dragStartPoint) : base(workSpace)
        {
            this.workSpace = workSpace;
            startPoint = dragStartPoint;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Capture keeps moves arriving when the cursor leaves the workspace.
                if (!IsMouseCaptured)
                    CaptureMouse();
                endPoint = e.GetPosition(this);
                UpdateSelection();
                InvalidateVisual();
            }
            else if (IsMouseCaptured)
            {
                ReleaseMouseCapture();
            }
            // Handled stops the workspace underneath from also reacting to the move.
            e.Handled = true;
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            if (IsMouseCaptured)
                ReleaseMouseCapture();
            AdornerLayer.GetAdornerLayer(workSpace)?.Remove(this);
            e.Handled = true;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The transparent fill makes the whole workspace hit-testable, so the adorner gets
            // the mouse events.
            drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
            if (startPoint.HasValue && endPoint.HasValue)
                drawingContext.DrawRectangle(Brushes.Transparent, rubberbandPen, new Rect(startPoint.Value, endPoint.Value));
        }

        private void UpdateSelection()
        {
            // Rect orders its two corners, so dragging up-left works: start (100,100) and end
            // (40,60) give x 40, y 60, 60 wide and 40 high.
            Rect rubberBand = new Rect(startPoint.Value, endPoint.Value);
            // The selection is rebuilt from nothing on each move, so controls drop out again when
            // the rectangle shrinks.
            workSpace.SelectionService.ClearSelection();
            foreach (ControlBase item in workSpace.Children.OfType<ControlBase>())
            {
                Rect itemBounds = item.TransformToAncestor(workSpace).TransformBounds(VisualTreeHelper.GetDescendantBounds(item));
                // Only full containment selects; AddToSelection also takes in the item's group,
                // even members lying outside the rectangle.
                if (rubberBand.Contains(itemBounds))
                    workSpace.SelectionService.AddToSelection(item);
            }
        }
    }
}
