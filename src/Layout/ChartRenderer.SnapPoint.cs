/*
 * Snaps a point to fixed canvas positions and then to the other items in Items, one axis at a
 * time. Each axis first tries three canvas targets, then walks the items, testing an item's center
 * and, when both items are aligned, offsets based on their widths or heights. SnappedX and
 * SnappedY hold the state between the two passes: the item loop tests an axis only while its flag
 * is unset, so the canvas checks must run first.
 */
using System;

namespace Layout
{
    public partial class ChartRenderer
    {
        // Snaps the point (x, y) to the canvas and to the other items on both axes.
        public Point2 SnapPoint(double x, double y, double scaleX, double scaleY, Measurement measurement)
        {
            // The item at this index is skipped by the item loop below.
            int excluded = SelectionIndex.First(SelectedIds);
            // px and py start at the raw input, so when no test matches the point is returned
            // unchanged.
            double px = x;
            double py = y;
            // Both flags are reset from the constant table before any test, so a result from an
            // earlier call cannot carry over.
            SnappedX = Constants.Get(19828) != 0;
            SnappedY = Constants.Get(19832) != 0;
            // Each difference is multiplied by scaleX so the tolerance is measured in scaled
            // units; x 100 against a target of 103 with scaleX 2 gives 6 before the comparison. In
            // this else-if chain the first target within tolerance wins and the later ones are not
            // tested.
            if (SingletonHolder062.Abs(x - Constants.GetDouble(19836)) * scaleX < Constants.GetDouble(19844)) {
                px = Constants.GetDouble(19852);
                SnappedX = Constants.Get(19860) != 0;
            } else if (SingletonHolder062.Abs(x - ActiveItem.WidthScaleFactor * Constants.GetDouble(19864)) * scaleX < Constants.GetDouble(19872)) {
                px = ActiveItem.WidthScaleFactor * Constants.GetDouble(19880);
                SnappedX = Constants.Get(19888) != 0;
            } else if (SingletonHolder062.Abs(x + ActiveItem.WidthScaleFactor * Constants.GetDouble(19892) - Constants.GetDouble(19900)) * scaleX < Constants.GetDouble(19908)) {
                px = Constants.GetDouble(19916) - ActiveItem.WidthScaleFactor * Constants.GetDouble(19924);
                SnappedX = Constants.Get(19932) != 0;
            }
            // The y tests use this height of the active item in the same way the x tests use
            // WidthScaleFactor.
            double height = Constants.GetDouble(19936);
            if (ActiveItem.IsCircular) {
                // Width is converted into y units. For example, scaleX 2, WidthScaleFactor 10, Pitch 1
                // and scaleY 4 give 2*10/1/4 = 5.
                height = scaleX * ActiveItem.WidthScaleFactor / ActiveItem.Pitch / scaleY;
            } else if ((int)ActiveItem.Kind == Constants.Get(19944)) {
                // The cast relies on every item of this kind being a TextAnnotation; any other
                // type throws InvalidCastException.
                height = ((TextAnnotation)ActiveItem).GetExtent(scaleX, scaleY, measurement) / scaleY;
            } else {
                height = ActiveItem.HeightScaleFactor;
            }
            // The same three-target chain as on x, built on the height computed above.
            if (SingletonHolder062.Abs(y - Constants.GetDouble(19948)) * scaleY < Constants.GetDouble(19956)) {
                py = Constants.GetDouble(19964);
                SnappedY = Constants.Get(19972) != 0;
            } else if (SingletonHolder062.Abs(y - height * Constants.GetDouble(19976)) * scaleY < Constants.GetDouble(19984)) {
                py = height * Constants.GetDouble(19992);
                SnappedY = Constants.Get(20000) != 0;
            } else if (SingletonHolder062.Abs(y + height * Constants.GetDouble(20004) - Constants.GetDouble(20012)) * scaleY < Constants.GetDouble(20020)) {
                py = Constants.GetDouble(20028) - height * Constants.GetDouble(20036);
                SnappedY = Constants.Get(20044) != 0;
            }
            // The items are walked by index from the end towards the start, with the bounds and
            // step taken from the constant table.
            for (int i = Heading.Count(Items) - Constants.Get(20048); i >= Constants.Get(20260); i -= Constants.Get(20256)) {
                if (i != excluded) {
                    DiagramElement element = SharedSingleton91.ElementAt(Items, i);
                    if (!SnappedX) {
                        if (SingletonHolder062.Abs(x - element.CenterX) * scaleX < Constants.GetDouble(20052)) {
                            px = element.CenterX;
                            SnappedX = Constants.Get(20060) != 0;
                        } else {
                            // The offset tests run only when both items report IsAligned. They
                            // compare positions shifted by multiples of each item's own width, so
                            // items of different widths can line up.
                            if (ActiveItem.IsAligned() && element.IsAligned()
                                && SingletonHolder062.Abs(x - Constants.GetDouble(20064) * ActiveItem.WidthScaleFactor - (element.CenterX - Constants.GetDouble(20072) * element.WidthScaleFactor)) * scaleX < Constants.GetDouble(20080)) {
                                px = element.CenterX - Constants.GetDouble(20088) * element.WidthScaleFactor + Constants.GetDouble(20096) * ActiveItem.WidthScaleFactor;
                                SnappedX = Constants.Get(20104) != 0;
                            } else if (ActiveItem.IsAligned() && element.IsAligned()) {
                                if (SingletonHolder062.Abs(x + Constants.GetDouble(20108) * ActiveItem.WidthScaleFactor - (element.CenterX + Constants.GetDouble(20116) * element.WidthScaleFactor)) * scaleX < Constants.GetDouble(20124)) {
                                    px = element.CenterX + Constants.GetDouble(20132) * element.WidthScaleFactor - Constants.GetDouble(20140) * ActiveItem.WidthScaleFactor;
                                    SnappedX = Constants.Get(20148) != 0;
                                }
                            }
                        }
                    }
                    // elementHeight is worked out for every item that is not skipped, even when
                    // SnappedY is already set, using the same three-way rule as the active height.
                    double elementHeight;
                    if (element.IsCircular) {
                        elementHeight = scaleX * element.WidthScaleFactor / element.Pitch / scaleY;
                    } else if ((int)element.Kind == Constants.Get(20152)) {
                        elementHeight = ((TextAnnotation)element).GetExtent(scaleX, scaleY, measurement) / scaleY;
                    } else {
                        elementHeight = element.HeightScaleFactor;
                    }
                    // Mirrors the x block: first the center, then the two height-based offsets.
                    if (!SnappedY) {
                        if (SingletonHolder062.Abs(y - element.CenterY) * scaleY < Constants.GetDouble(20156)) {
                            py = element.CenterY;
                            SnappedY = Constants.Get(20164) != 0;
                        } else {
                            if (ActiveItem.IsAligned() && element.IsAligned()
                                && SingletonHolder062.Abs(y - Constants.GetDouble(20168) * height - (element.CenterY - Constants.GetDouble(20176) * elementHeight)) * scaleY < Constants.GetDouble(20184)) {
                                py = element.CenterY - Constants.GetDouble(20192) * elementHeight + Constants.GetDouble(20200) * height;
                                SnappedY = Constants.Get(20208) != 0;
                            } else if (ActiveItem.IsAligned() && element.IsAligned()) {
                                if (SingletonHolder062.Abs(y + Constants.GetDouble(20212) * height - (element.CenterY + Constants.GetDouble(20220) * elementHeight)) * scaleY < Constants.GetDouble(20228)) {
                                    py = element.CenterY + Constants.GetDouble(20236) * elementHeight - Constants.GetDouble(20244) * height;
                                    SnappedY = Constants.Get(20252) != 0;
                                }
                            }
                        }
                    }
                }
            }
            // Each coordinate holds either the raw input or the target that matched on that axis.
            return new Point2(px, py);
        }
    }
}
