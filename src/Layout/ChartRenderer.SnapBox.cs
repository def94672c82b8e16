/*
 * Moves a box toward nearby guides: first the canvas edges and a table-weighted canvas line, then
 * the bounds of the unselected items in Items. Each axis is handled separately, x against width
 * and y against height. The shared SnappedX and SnappedY properties record whether an axis is
 * locked, and item checks leave a locked axis alone. Every weight, threshold and flag value comes
 * from ValueTable, and the returned rectangle keeps the box's size.
 */
using System;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// Every test measures the original box, never the running x and y, so a snap to one guide
        /// does not move the box toward another. Within each else-if chain only the first passing
        /// test applies.
        /// </summary>
        public Rectangle2 SnapBox(Rectangle2 box, double width, double height, Measurement measurement)
        {
            var x = box.X;
            var y = box.Y;
            // SnappedX and SnappedY act as the lock flags for x and y. Both are reset here
            // from ValueTable and rewritten by whichever check snaps.
            SnappedX = ValueTable.Get(19504) != 0;
            SnappedY = ValueTable.Get(19508) != 0;
            if (Math.Abs(box.X + ValueTable.GetDouble(19512) * box.Width - ValueTable.GetDouble(19520) * width) < ValueTable.GetDouble(19528))
            {
                x = ValueTable.GetDouble(19536) * box.Width + ValueTable.GetDouble(19544) * width;
                SnappedX = ValueTable.Get(19552) != 0;
            }
            else if (Math.Abs(box.X) < ValueTable.GetDouble(19556))
            {
                x = ValueTable.GetDouble(19564);
                SnappedX = ValueTable.Get(19572) != 0;
            }
            else if (Math.Abs(box.X + box.Width - width) < ValueTable.GetDouble(19576))
            {
                // With box.X 95, box.Width 10 and width 100, the gap is |95 + 10 - 100| = 5; if
                // that is below the table threshold, x becomes -10 + 100 = 90, so the right edge
                // lands on width.
                x = -box.Width + width;
                SnappedX = ValueTable.Get(19584) != 0;
            }
            // The y chain repeats the x chain with Y, Height and height, using its own table
            // entries.
            if (Math.Abs(box.Y + ValueTable.GetDouble(19588) * box.Height - ValueTable.GetDouble(19596) * height) < ValueTable.GetDouble(19604))
            {
                y = ValueTable.GetDouble(19612) * box.Height + ValueTable.GetDouble(19620) * height;
                SnappedY = ValueTable.Get(19628) != 0;
            }
            else if (Math.Abs(box.Y) < ValueTable.GetDouble(19632))
            {
                y = ValueTable.GetDouble(19640);
                SnappedY = ValueTable.Get(19648) != 0;
            }
            else if (Math.Abs(box.Y + box.Height - height) < ValueTable.GetDouble(19652))
            {
                y = -box.Height + height;
                SnappedY = ValueTable.Get(19660) != 0;
            }
            // The index starts at Items.Count less a table value and drops by a table value each
            // pass while at or above a third. Indexes found in SelectedIds are skipped.
            for (var i = Items.Count - ValueTable.Get(19664); i >= ValueTable.Get(19824); i -= ValueTable.Get(19820))
            {
                if (!SelectedIds.Contains(i))
                {
                    var element = Items[i];
                    var bounds = element.GetBounds(width, height, measurement);
                    // Places the element's bounds relative to its CenterX/CenterY point, scaled by
                    // the canvas width and height.
                    var target = new Rectangle2(element.CenterX * width - ValueTable.GetDouble(19668) * bounds.Width, element.CenterY * height - ValueTable.GetDouble(19676) * bounds.Height, bounds.Width, bounds.Height);
                    // Item checks run only while the axis is unlocked. If the table leaves
                    // SnappedX false after a match, a later item can still replace x, so the item
                    // checked last wins.
                    if (!SnappedX)
                    {
                        if (Math.Abs(box.X + ValueTable.GetDouble(19684) * box.Width - (target.X + ValueTable.GetDouble(19692) * target.Width)) < ValueTable.GetDouble(19700))
                        {
                            x = target.X + ValueTable.GetDouble(19708) * target.Width - ValueTable.GetDouble(19716) * box.Width;
                            SnappedX = ValueTable.Get(19724) != 0;
                        }
                        else if (element.IsAligned() && Math.Abs(box.X - target.X) < ValueTable.GetDouble(19728))
                        {
                            x = target.X;
                            SnappedX = ValueTable.Get(19736) != 0;
                        }
                        else if (element.IsAligned() && Math.Abs(box.X + box.Width - (target.X + target.Width)) < ValueTable.GetDouble(19740))
                        {
                            x = target.X + target.Width - box.Width;
                            SnappedX = ValueTable.Get(19748) != 0;
                        }
                    }
                    if (!SnappedY)
                    {
                        if (Math.Abs(box.Y + ValueTable.GetDouble(19752) * box.Height - (target.Y + ValueTable.GetDouble(19760) * target.Height)) < ValueTable.GetDouble(19768))
                        {
                            y = target.Y + ValueTable.GetDouble(19776) * target.Height - ValueTable.GetDouble(19784) * box.Height;
                            SnappedY = ValueTable.Get(19792) != 0;
                        }
                        else if (element.IsAligned() && Math.Abs(box.Y - target.Y) < ValueTable.GetDouble(19796))
                        {
                            y = target.Y;
                            SnappedY = ValueTable.Get(19804) != 0;
                        }
                        else if (element.IsAligned() && Math.Abs(box.Y + box.Height - (target.Y + target.Height)) < ValueTable.GetDouble(19808))
                        {
                            y = target.Y + target.Height - box.Height;
                            SnappedY = ValueTable.Get(19816) != 0;
                        }
                    }
                }
            }
            // Only the position changes; width and height come straight from box.
            return new Rectangle2(x, y, box.Width, box.Height);
        }
    }
}
