/*
 * Handles a mouse press on the chart by updating the selection of diagram items and the drag mode,
 * then preparing the state that later mouse handling reads. HandleMouse records the press point,
 * branches on the current ContentKind, hit-tests items through FindHits and sets SelectedIds,
 * ContentKind and Alignment. It copies the active item into ActiveNode and, for one ContentKind
 * value, stores the selection bounds from GetItemsBounds plus a clone of each selected element.
 * Every call ends by resetting the same seven flags, whatever branch ran.
 */
namespace Layout {
    
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Collections.Generic;
    
    
    public partial class ChartRenderer
    {
        
        #region Methods
        
        /// <summary>
        /// The three points all start at the press position, so a later move measures its offset
        /// from a shared origin. The ValueTable values used as indices, thresholds and enum values
        /// are read fresh on every call.
        /// </summary>
        public void HandleMouse(Point2 point, double zoomX, double zoomY, Measurement measurement, System.Windows.Input.MouseButtonEventArgs args)
        {
            StartPoint = new Point2(point.X, point.Y);
            PreviousPoint = new Point2(point.X, point.Y);
            CurrentPoint = new Point2(point.X, point.Y);
            // The modifier state is read once up front and used by the later branches that toggle
            // or extend the selection.
            bool isMultiSelect = IsMultiSelectPressed(args);
            // ContentKind 0 is the only state tested against a literal; the other states are
            // compared with ValueTable values.
            if ((int)ContentKind == 0)
            {
                System.Collections.Generic.List<int> hits = FindHits(point, zoomX, zoomY, measurement);
                // When enough hits are found, the selection becomes the single item at the
                // ValueTable index. A miss clears the selection instead.
                if (hits.Count > ValueTable.Get(19068))
                {
                    SelectedIds.Clear();
                    SelectedIds.Add(hits[ValueTable.Get(19072)]);
                    ContentKind = (DragKind)ValueTable.Get(19076);
                    Alignment = (Grade)ValueTable.Get(19080);
                    // ActiveItem is updated with the press position at the current zoom and
                    // measurement, after the selection has been replaced.
                    ActiveItem.Update(point, zoomX, zoomY, measurement);
                }
                else
                {
                    SelectedIds.Clear();
                    ContentKind = (DragKind)ValueTable.Get(19084);
                    Alignment = (Grade)ValueTable.Get(19088);
                }
            }
            else
            {
                if ((int)ContentKind == ValueTable.Get(19092))
                {
                    // ResolveTarget asks the active item which part lies under the pointer. A
                    // non-matching result is kept in Alignment along with the item's rotation
                    // step.
                    DiagramElement activeItem = ActiveItem;
                    Grade target = activeItem.ResolveTarget(point, zoomX, zoomY, measurement, (DragKind)ValueTable.Get(19096));
                    if ((int)target != ValueTable.Get(19100))
                    {
                        Alignment = target;
                        StoredRotation = activeItem.RotationStep;
                    }
                    else
                    {
                        // No part of the active item is under the pointer, so the press falls back
                        // to an ordinary hit test.
                        Alignment = (Grade)ValueTable.Get(19104);
                        System.Collections.Generic.List<int> hits = FindHits(point, zoomX, zoomY, measurement);
                        if (hits.Count > ValueTable.Get(19108))
                        {
                            if (!isMultiSelect)
                            {
                                SelectedIds.Clear();
                                SelectedIds.Add(hits[ValueTable.Get(19112)]);
                                ContentKind = (DragKind)ValueTable.Get(19116);
                                Alignment = (Grade)ValueTable.Get(19120);
                                ActiveItem.Update(point, zoomX, zoomY, measurement);
                            }
                            else
                            {
                                // With the multi-select modifier held, a hit equal to the smallest
                                // selected id clears the whole selection. Any other hit is added
                                // to the selection.
                                if (SelectedIds.Min == hits[ValueTable.Get(19124)])
                                {
                                    SelectedIds.Clear();
                                    ContentKind = (DragKind)ValueTable.Get(19128);
                                    Alignment = (Grade)ValueTable.Get(19132);
                                }
                                else
                                {
                                    SelectedIds.Add(hits[ValueTable.Get(19136)]);
                                    ContentKind = (DragKind)ValueTable.Get(19140);
                                    Alignment = (Grade)ValueTable.Get(19144);
                                }
                            }
                        }
                        else
                        {
                            SelectedIds.Clear();
                            ContentKind = (DragKind)ValueTable.Get(19148);
                            Alignment = (Grade)ValueTable.Get(19152);
                        }
                    }
                }
                else
                {
                    if ((int)ContentKind == ValueTable.Get(19156))
                    {
                        // In this state a press only re-resolves which part of the active item is
                        // targeted. SelectedIds and ContentKind are not changed here.
                        DiagramElement activeItem = ActiveItem;
                        Grade target = activeItem.ResolveTarget(point, zoomX, zoomY, measurement, (DragKind)ValueTable.Get(19160));
                        if ((int)target != ValueTable.Get(19164))
                        {
                            Alignment = target;
                        }
                        else
                        {
                            Alignment = (Grade)ValueTable.Get(19168);
                        }
                    }
                    else
                    {
                        if ((int)ContentKind == ValueTable.Get(19172))
                        {
                            System.Collections.Generic.List<int> hits = FindHits(point, zoomX, zoomY, measurement);
                            if (hits.Count > ValueTable.Get(19176))
                            {
                                // With the modifier held, the hit item is toggled: it is removed
                                // if already selected and added otherwise. ContentKind is then
                                // chosen from the new selection size, with one threshold for
                                // larger selections and an exact count for the middle case.
                                if (isMultiSelect)
                                {
                                    if (SelectedIds.Contains(hits[ValueTable.Get(19180)]))
                                    {
                                        SelectedIds.Remove(hits[ValueTable.Get(19184)]);
                                    }
                                    else
                                    {
                                        SelectedIds.Add(hits[ValueTable.Get(19188)]);
                                    }
                                    if (SelectedIds.Count > ValueTable.Get(19192))
                                    {
                                        ContentKind = (DragKind)ValueTable.Get(19196);
                                        Alignment = (Grade)ValueTable.Get(19200);
                                    }
                                    else
                                    {
                                        if (SelectedIds.Count == ValueTable.Get(19204))
                                        {
                                            ContentKind = (DragKind)ValueTable.Get(19208);
                                            Alignment = (Grade)ValueTable.Get(19212);
                                        }
                                        else
                                        {
                                            ContentKind = (DragKind)ValueTable.Get(19216);
                                            Alignment = (Grade)ValueTable.Get(19220);
                                        }
                                    }
                                }
                                else
                                {
                                    // Without the modifier, pressing on an item that is already
                                    // selected leaves the selection, ContentKind and Alignment as
                                    // they are. Pressing on an unselected item replaces the
                                    // selection with that item.
                                    if (!SelectedIds.Contains(hits[ValueTable.Get(19224)]))
                                    {
                                        SelectedIds.Clear();
                                        SelectedIds.Add(hits[ValueTable.Get(19228)]);
                                        ContentKind = (DragKind)ValueTable.Get(19232);
                                        Alignment = (Grade)ValueTable.Get(19236);
                                        ActiveItem.Update(point, zoomX, zoomY, measurement);
                                    }
                                }
                            }
                            else
                            {
                                SelectedIds.Clear();
                                ContentKind = (DragKind)ValueTable.Get(19240);
                                Alignment = (Grade)ValueTable.Get(19244);
                            }
                        }
                    }
                }
            }
            // The clone is taken after the selection changes, so ActiveNode reflects the item
            // chosen by this press. The null check skips it when there is no active item.
            if (ActiveItem != null)
            {
                ActiveNode = ActiveItem.Clone();
            }
            // The dictionary is rebuilt on each qualifying press and holds one clone per selected
            // id, taken from Items at that id. Together with Bounds it keeps the selection as it
            // was at press time.
            if ((int)ContentKind == ValueTable.Get(19248))
            {
                Bounds = GetItemsBounds(zoomX, zoomY, measurement);
                ItemSnapshots = new System.Collections.Generic.Dictionary<int, DiagramElement>();
                foreach (int id in SelectedIds)
                {
                    DiagramElement element = Items[id];
                    ItemSnapshots.Add(id, element.Clone());
                }
            }
            // These flags are reset at the end of every call, because no branch above returns
            // early.
            SnappedX = ValueTable.Get(19252) != 0;
            SnappedY = ValueTable.Get(19256) != 0;
            AltPressed = ValueTable.Get(19260) != 0;
            Dragging = ValueTable.Get(19264) != 0;
            IsArchived = ValueTable.Get(19268) != 0;
            IsReversed = ValueTable.Get(19272) != 0;
            ResizeSnapped = ValueTable.Get(19276) != 0;
        }
        
        /// <summary>
        /// Returns the box enclosing every selected element whose IsAligned returns true. The box
        /// is the min/max union of each element's box, computed at the given zoom.
        /// </summary>
        public Rectangle2 GetItemsBounds(double zoomX, double zoomY, Measurement measurement)
        {
            // The starting extremes come from ValueTable. Each qualifying element box can only
            // lower minX/minY or raise maxX/maxY.
            double minX = ValueTable.GetDouble(19280);
            double maxX = ValueTable.GetDouble(19288);
            double minY = ValueTable.GetDouble(19296);
            double maxY = ValueTable.GetDouble(19304);
            // The walk runs downward over item indices, with the start offset, lower bound and
            // step taken from ValueTable. An index counts only if it is in SelectedIds.
            for (int index = Items.Count - ValueTable.Get(19312); index >= ValueTable.Get(19336); index -= ValueTable.Get(19332))
            {
                if (SelectedIds.Contains(index))
                {
                    DiagramElement element = Items[index];
                    // Selected elements for which IsAligned is false do not affect the result.
                    if (element.IsAligned())
                    {
                        Rectangle2 size = element.GetBounds(zoomX, zoomY, measurement);
                        // The box is placed from the scaled position minus a fraction of its size.
                        // For example, with CenterX 10, zoom 2, width 6 and fraction f, X is 20 -
                        // 6f.
                        Rectangle2 bounds = new Rectangle2(element.CenterX * zoomX - ValueTable.GetDouble(19316) * size.Width, element.CenterY * zoomY - ValueTable.GetDouble(19324) * size.Height, size.Width, size.Height);
                        if (minX > bounds.X)
                        {
                            minX = bounds.X;
                        }
                        if ((maxX < (bounds.X + bounds.Width)))
                        {
                            maxX = (bounds.X + bounds.Width);
                        }
                        if (minY > bounds.Y)
                        {
                            minY = bounds.Y;
                        }
                        if ((maxY < (bounds.Y + bounds.Height)))
                        {
                            maxY = (bounds.Y + bounds.Height);
                        }
                    }
                }
            }
            // For example, boxes (0,0,4,2) and (3,1,5,5) give minX 0, maxX 8, minY 0 and maxY 6,
            // which yields (0,0,8,6) if the starting extremes lie outside them. Any extent that is
            // not positive in either axis falls through to the ValueTable rectangle.
            if ((maxX > minX) 
                        && (maxY > minY))
            {
                return new Rectangle2(minX, minY, (maxX - minX), (maxY - minY));
            }
            return new Rectangle2(ValueTable.GetDouble(19340), ValueTable.GetDouble(19348), ValueTable.GetDouble(19356), ValueTable.GetDouble(19364));
        }
        #endregion
    }
}
