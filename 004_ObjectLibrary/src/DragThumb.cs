/*
 * Lets the user drag every selected item on a WorkSpace canvas together, using a thumb whose
 * DataContext is one of those items. Each drag step first finds the smallest left and top among
 * the selection. It then limits the step so that no item moves past the canvas's left or top edge,
 * and shifts each item by that same amount.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ObjectLibrary
{
    public class DragThumb : Thumb
    {
        public DragThumb()
        {
            DragDelta += DragThumb_DragDelta;
        }

        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            ControlBase designerItem = DataContext as ControlBase;
            WorkSpace workSpace = VisualTreeHelper.GetParent(designerItem) as WorkSpace;

            // A drag only acts when the item belongs directly to a WorkSpace and is itself
            // selected; otherwise the event is left unhandled.
            if (designerItem != null && workSpace != null && designerItem.IsSelected)
            {
                double minLeft = double.MaxValue;
                double minTop = double.MaxValue;

                var selection = workSpace.SelectionService.CurrentSelection.OfType<ControlBase>();

                foreach (ControlBase item in selection)
                {
                    double left = Canvas.GetLeft(item);
                    double top = Canvas.GetTop(item);

                    minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                    minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);
                }

                // The step is never less than minus the smallest offset: with minLeft 5 and a
                // change of -12, Max(-5, -12) gives -5, so the leftmost item stops at 0 and the
                // group keeps its spacing.
                double deltaHorizontal = Math.Max(-minLeft, e.HorizontalChange);
                double deltaVertical = Math.Max(-minTop, e.VerticalChange);

                foreach (ControlBase item in selection)
                {
                    double left = Canvas.GetLeft(item);
                    double top = Canvas.GetTop(item);
                    // An item with no Canvas.Left or Canvas.Top set reports NaN and is moved as if
                    // it stood at 0.
                    if (double.IsNaN(left)) left = 0;
                    if (double.IsNaN(top)) top = 0;

                    // The right and bottom edges are checked with each selected item's own
                    // rendered size. An item that would cross them keeps its position on that
                    // axis.
                    if (left + deltaHorizontal + item.ActualWidth < workSpace.ActualWidth)
                        Canvas.SetLeft(item, left + deltaHorizontal);
                    if (top + deltaVertical + item.ActualHeight < workSpace.ActualHeight)
                        Canvas.SetTop(item, top + deltaVertical);
                }

                // After the moves the WorkSpace is asked to measure again, and marking the event
                // handled stops it from routing further.
                workSpace.InvalidateMeasure();
                e.Handled = true;
            }
        }
    }
}
