/*
 * Applies one mouse-move step of an interactive edit on the chart. It first shifts the pointer
 * history and resets a set of state flags from ValueTable. It then branches on ContentKind and,
 * for the active item, on Alignment. The branches rotate or move the active item, pass resizing,
 * edge dragging and cropping to ActiveItem or ResizeByDrag, or move every selected item together.
 * Rotation and moves are measured from StartPoint against values stored before the drag
 * (StoredRotation, ActiveNode, ItemSnapshots, Bounds), so each call recomputes the result instead
 * of adding to the last one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// point is in the same pixel space as StartPoint and Bounds; scaleX and scaleY divide
        /// pixel distances into item coordinates, and snap decides whether SnapPoint or SnapBox
        /// adjusts the result.
        /// </summary>
        public void HandleMouseEvent(Point2 point, double scaleX, double scaleY, Measurement measurement, System.Windows.Input.MouseEventArgs mouseArgs, bool snap)
        {
            // PreviousPoint must be copied from CurrentPoint before CurrentPoint is overwritten,
            // so the delegated drag handlers receive both the last and the new pointer position.
            PreviousPoint = new Point2(CurrentPoint.X, CurrentPoint.Y);
            CurrentPoint = new Point2(point.X, point.Y);
            // These flags are reset on every move before any branch runs, so only the branch taken
            // in this call can change them.
            SnappedX = ValueTable.Get(19372) != 0;
            SnappedY = ValueTable.Get(19376) != 0;
            AltPressed = ValueTable.Get(19380) != 0;
            Dragging = ValueTable.Get(19384) != 0;
            IsArchived = ValueTable.Get(19388) != 0;
            IsReversed = ValueTable.Get(19392) != 0;
            ResizeSnapped = ValueTable.Get(19396) != 0;
            // With a ContentKind of zero, only the pointer history and the flags change.
            if ((int)ContentKind != 0)
            {
                if ((int)ContentKind == ValueTable.Get(19400))
                {
                    var item = ActiveItem;
                    if ((int)Alignment == ValueTable.Get(19404))
                    {
                        // The item's location under the current scale serves as the pivot for both
                        // angles.
                        var center = item.GetLocation(scaleX, scaleY);
                        double startAngle = Logger.AngleBetween(center, StartPoint);
                        double currentAngle = Logger.AngleBetween(center, CurrentPoint);
                        // The rotation is measured from the drag start and added to the starting
                        // StoredRotation, so it never accumulates. For example, a start angle of 90, a
                        // current angle of 60 and a StoredRotation angle of 30 give 60.
                        double angle = Logger.ToAngle(StoredRotation) + (startAngle - currentAngle);
                        item.RotationStep = Logger.FromAngle(angle);
                    }
                    else if ((int)Alignment == ValueTable.Get(19408) || (int)Alignment == ValueTable.Get(19412) || (int)Alignment == ValueTable.Get(19416) || (int)Alignment == ValueTable.Get(19420))
                    {
                        Logger.Write(ResourceStrings.Resolve(24740));
                        // ResizeSnapped is reset before ResizeByDrag runs, so its value after this
                        // call comes only from this resize step.
                        ResizeSnapped = ValueTable.Get(19424) != 0;
                        ResizeByDrag(StartPoint, PreviousPoint, CurrentPoint, scaleX, scaleY, measurement, mouseArgs, ActiveNode, Alignment, snap);
                    }
                    else if ((int)Alignment == ValueTable.Get(19428) || (int)Alignment == ValueTable.Get(19432) || (int)Alignment == ValueTable.Get(19436) || (int)Alignment == ValueTable.Get(19440))
                    {
                        // DragEdge also receives Items and the selected indices, and its return
                        // value reports whether the dragged edge snapped.
                        bool snapped = ActiveItem.DragEdge(StartPoint, PreviousPoint, CurrentPoint, scaleX, scaleY, measurement, mouseArgs, ActiveNode, Alignment, Items, Indices.From(SelectedIds), snap);
                        // Cleared after the drag, so at most one of these flags is set, chosen by
                        // Alignment and only when the drag snapped.
                        AltPressed = ValueTable.Get(19444) != 0;
                        Dragging = ValueTable.Get(19448) != 0;
                        IsReversed = ValueTable.Get(19452) != 0;
                        IsArchived = ValueTable.Get(19456) != 0;
                        if (snapped)
                        {
                            if ((int)Alignment == ValueTable.Get(19460))
                                IsReversed = ValueTable.Get(19464) != 0;
                            else if ((int)Alignment == ValueTable.Get(19468))
                                Dragging = ValueTable.Get(19472) != 0;
                            else if ((int)Alignment == ValueTable.Get(19476))
                                IsArchived = ValueTable.Get(19480) != 0;
                            else if ((int)Alignment == ValueTable.Get(19484))
                                AltPressed = ValueTable.Get(19488) != 0;
                        }
                    }
                    else if ((int)Alignment == ValueTable.Get(19492))
                    {
                        // Pixel distances become item units, so a 40-pixel move at scaleX 2 gives
                        // deltaX 20.
                        double deltaX = (CurrentPoint.X - StartPoint.X) / scaleX;
                        double deltaY = (CurrentPoint.Y - StartPoint.Y) / scaleY;
                        // The new center is ActiveNode's center plus the offset, not the item's
                        // current center. If ActiveNode is null, the item stays where it is.
                        if (ActiveNode != null)
                        {
                            double newX = ActiveNode.CenterX + deltaX;
                            double newY = ActiveNode.CenterY + deltaY;
                            var location = snap ? SnapPoint(newX, newY, scaleX, scaleY, measurement) : new Point2(newX, newY);
                            item.CenterX = location.X;
                            item.CenterY = location.Y;
                        }
                    }
                }
                else if ((int)ContentKind == ValueTable.Get(19496))
                {
                    Logger.Write(ResourceStrings.Resolve(24769));
                    // Cropping gets the same pointer history and scale as resizing, but no snap
                    // argument.
                    ActiveItem.OnCropDrag(StartPoint, PreviousPoint, CurrentPoint, scaleX, scaleY, measurement, mouseArgs, ActiveNode, Alignment);
                }
                else if ((int)ContentKind == ValueTable.Get(19500))
                {
                    // Unlike the single-item move, the offset stays in pixels because it is
                    // applied to the pixel-space Bounds before snapping.
                    double offsetX = CurrentPoint.X - StartPoint.X;
                    double offsetY = CurrentPoint.Y - StartPoint.Y;
                    var moved = new Rectangle2(Bounds.X + offsetX, Bounds.Y + offsetY, Bounds.Width, Bounds.Height);
                    var snapped = snap ? SnapBox(moved, scaleX, scaleY, measurement) : moved;
                    // The shift is taken after snapping, so with Bounds.X 100, an offset of 30
                    // snapped to 128, and scaleX 2, shiftX is 14.
                    double shiftX = (snapped.X - Bounds.X) / scaleX;
                    double shiftY = (snapped.Y - Bounds.Y) / scaleY;
                    // Each index in SelectedIds must be valid in both ItemSnapshots and Items.
                    // Every element is placed at its snapshot center plus the shared shift, so the
                    // group keeps its layout.
                    foreach (int index in SelectedIds)
                    {
                        DiagramElement snapshot = ItemSnapshots[index];
                        DiagramElement element = Items[index];
                        element.CenterX = snapshot.CenterX + shiftX;
                        element.CenterY = snapshot.CenterY + shiftY;
                    }
                }
            }
        }
    }
}
