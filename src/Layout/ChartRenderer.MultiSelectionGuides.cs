/*
 * Draws alignment guide lines into one visual and then passes that visual on with the container.
 * The guides compare the items bounds from GetItemsBounds first with the canvas and then with each
 * element whose index Tempo does not match in SelectedIds. A full-width or full-height line is
 * drawn wherever the value SingletonHolder062 returns for a position difference is under a
 * table-given tolerance. The geometry is worked out in bottom-up coordinates and converted either
 * with DiagramElement.ToScreenPoint or by flipping Y against height. When an element check ends
 * with a nonzero isMatched, the items rectangle and the element rectangle are also outlined.
 */
using System.Windows.Media;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// width and height are the canvas size, and every guide line spans that size. measurement
        /// is passed on unchanged to GetItemsBounds and to each element's GetBounds.
        /// </summary>
        public void DrawMultiSelectionGuides(ContainerVisual container, double width, double height,
            Measurement measurement)
        {
            // The visual and its context are created before the try block, and all drawing goes
            // through context. The finally block deals with context whether the drawing finishes
            // or throws.
            System.Windows.Media.DrawingVisual visual = InstanceHolder086.Create();
            System.Windows.Media.DrawingContext context = Cadence.Invoke(visual);
            try
            {
                // The guide pen's color channels and thickness come from ValueTable. The calls on
                // the next four lines configure this same pen object further before any line is
                // drawn with it.
                System.Windows.Media.Pen guidePen = NoteKind.Create(BrushCache.Create(new RgbaColor(ValueTable.GetDouble(18284), ValueTable.GetDouble(18292), ValueTable.GetDouble(18300), ValueTable.GetDouble(18308)).MediaColor), ValueTable.GetDouble(18316));
                Flag.Invoke(guidePen, SingletonHolder42.Create());
                InstanceHolder222.Invoke(InstanceHolder0510.Invoke(guidePen), InstanceHolder192.Create());
                NudgeStep.Invoke(InstanceHolder046.Invoke(InstanceHolder0510.Invoke(guidePen)), ValueTable.GetDouble(18324));
                NudgeStep.Invoke(InstanceHolder046.Invoke(InstanceHolder0510.Invoke(guidePen)), ValueTable.GetDouble(18332));
                Rectangle2 itemsBounds = GetItemsBounds(width, height, measurement);
                System.Windows.Rect itemsRect = default(System.Windows.Rect);
                // itemsRect is the screen form of itemsBounds, with Y flipped by height - (Y +
                // Height). For example, height 100, Y 10 and Height 20 give a top of 70. It is
                // used only for the outline at the end.
                InstanceHolder01.Create(ref itemsRect, itemsBounds.X, height - (itemsBounds.Y + itemsBounds.Height), itemsBounds.Width, itemsBounds.Height);
                // Each canvas test feeds a position difference to SingletonHolder062 and compares
                // the result with its own table tolerance. This test mixes a share of the items
                // width with a share of the canvas width, and it draws a vertical line that runs
                // past height by a table offset.
                if (SingletonHolder062.Create(itemsBounds.X + ValueTable.GetDouble(18340) * itemsBounds.Width - ValueTable.GetDouble(18348) * width) < ValueTable.GetDouble(18356))
                {
                    Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18364) * width, ValueTable.GetDouble(18372)), width, height), DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18380) * width, height + ValueTable.GetDouble(18388)), width, height));
                }
                // Left-edge test: itemsBounds.X is compared on its own, so the canvas origin is
                // the reference.
                if (SingletonHolder062.Create(itemsBounds.X) < ValueTable.GetDouble(18396))
                {
                    Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18404), ValueTable.GetDouble(18412)), width, height), DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18420), height + ValueTable.GetDouble(18428)), width, height));
                }
                // Far-edge test: the right side of the items is compared with width, and the guide
                // is placed at x = width.
                if (SingletonHolder062.Create(itemsBounds.X + itemsBounds.Width - width) < ValueTable.GetDouble(18436))
                {
                    Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(width, ValueTable.GetDouble(18444)), width, height), DiagramElement.ToScreenPoint(new Point2(width, height + ValueTable.GetDouble(18452)), width, height));
                }
                // The same three tests on the vertical axis give horizontal lines that span width
                // plus a table offset. Y is still bottom-up here, and ToScreenPoint converts it.
                if (SingletonHolder062.Create(itemsBounds.Y + ValueTable.GetDouble(18460) * itemsBounds.Height - ValueTable.GetDouble(18468) * height) < ValueTable.GetDouble(18476))
                {
                    Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18484), ValueTable.GetDouble(18492) * height), width, height), DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(18500), ValueTable.GetDouble(18508) * height), width, height));
                }
                if (SingletonHolder062.Create(itemsBounds.Y) < ValueTable.GetDouble(18516))
                {
                    Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18524), ValueTable.GetDouble(18532)), width, height), DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(18540), ValueTable.GetDouble(18548)), width, height));
                }
                if (SingletonHolder062.Create(itemsBounds.Y + itemsBounds.Height - height) < ValueTable.GetDouble(18556))
                {
                    Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18564), height), width, height), DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(18572), height), width, height));
                }
                // The loop walks indices downward, starting from Heading's count for Items minus a
                // table offset. Its lower bound and its step are also read from ValueTable. Items
                // is only read here.
                for (int index = Heading.Invoke(Items) - ValueTable.Get(18580); index >= ValueTable.Get(18880); index -= ValueTable.Get(18876))
                {
                    // Indices that Tempo matches in SelectedIds get no guides and no outline.
                    if (!Tempo.Invoke(SelectedIds, index))
                    {
                        DiagramElement element = SharedSingleton91.Invoke(Items, index);
                        Rectangle2 elementBounds = element.GetBounds(width, height, measurement);
                        // CenterX and CenterY are multiplied by the canvas size, so they act as
                        // fractions of it. The rectangle is then offset from that point by a
                        // table-given share of its own width and height.
                        Rectangle2 elementRect = new Rectangle2(element.CenterX * width - ValueTable.GetDouble(18584) * elementBounds.Width, element.CenterY * height - ValueTable.GetDouble(18592) * elementBounds.Height, elementBounds.Width, elementBounds.Height);
                        System.Windows.Rect elementScreenRect = default(System.Windows.Rect);
                        // This is flipped to screen space the same way as itemsRect and is used
                        // only for the outline.
                        InstanceHolder01.Create(ref elementScreenRect, elementRect.X, height - (elementRect.Y + elementRect.Height), elementRect.Width, elementRect.Height);
                        // isMatched starts from one table entry. Each guide drawn below reassigns
                        // it from a different entry, so its value after the last check decides
                        // whether outlines are drawn.
                        bool isMatched = (byte)ValueTable.Get(18600) != 0;
                        // The share-point check runs for every element whatever IsAligned returns.
                        // The line is placed at the element's share point, not the items' share
                        // point.
                        if (SingletonHolder062.Create(itemsBounds.X + ValueTable.GetDouble(18604) * itemsBounds.Width - (elementRect.X + ValueTable.GetDouble(18612) * elementRect.Width)) < ValueTable.GetDouble(18620))
                        {
                            Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(elementRect.X + ValueTable.GetDouble(18628) * elementRect.Width, ValueTable.GetDouble(18636)), width, height), DiagramElement.ToScreenPoint(new Point2(elementRect.X + ValueTable.GetDouble(18644) * elementRect.Width, height + ValueTable.GetDouble(18652)), width, height));
                            isMatched = (byte)ValueTable.Get(18660) != 0;
                        }
                        // The left, right, bottom and top edge checks run only when IsAligned
                        // returns true. The nested if and the && form used below behave the same
                        // way.
                        if (element.IsAligned())
                        {
                            if (SingletonHolder062.Create(itemsBounds.X - elementRect.X) < ValueTable.GetDouble(18664))
                            {
                                Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(elementRect.X, ValueTable.GetDouble(18672)), width, height), DiagramElement.ToScreenPoint(new Point2(elementRect.X, height + ValueTable.GetDouble(18680)), width, height));
                                isMatched = (byte)ValueTable.Get(18688) != 0;
                            }
                        }
                        if (element.IsAligned() && SingletonHolder062.Create(itemsBounds.X + itemsBounds.Width - (elementRect.X + elementRect.Width)) < ValueTable.GetDouble(18692))
                        {
                            Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(elementRect.X + elementRect.Width, ValueTable.GetDouble(18700)), width, height), DiagramElement.ToScreenPoint(new Point2(elementRect.X + elementRect.Width, height + ValueTable.GetDouble(18708)), width, height));
                            isMatched = (byte)ValueTable.Get(18716) != 0;
                        }
                        // The horizontal share-point check, like the vertical one, does not depend
                        // on IsAligned.
                        if (SingletonHolder062.Create(itemsBounds.Y + ValueTable.GetDouble(18720) * itemsBounds.Height - (elementRect.Y + ValueTable.GetDouble(18728) * elementRect.Height)) < ValueTable.GetDouble(18736))
                        {
                            Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18744), elementRect.Y + ValueTable.GetDouble(18752) * elementRect.Height), width, height), DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(18760), elementRect.Y + ValueTable.GetDouble(18768) * elementRect.Height), width, height));
                            isMatched = (byte)ValueTable.Get(18776) != 0;
                        }
                        if (element.IsAligned() && SingletonHolder062.Create(itemsBounds.Y - elementRect.Y) < ValueTable.GetDouble(18780))
                        {
                            Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18788), elementRect.Y), width, height), DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(18796), elementRect.Y), width, height));
                            isMatched = (byte)ValueTable.Get(18804) != 0;
                        }
                        if (element.IsAligned())
                        {
                            if (SingletonHolder062.Create(itemsBounds.Y + itemsBounds.Height - (elementRect.Y + elementRect.Height)) < ValueTable.GetDouble(18808))
                            {
                                Key.Invoke(context, guidePen, DiagramElement.ToScreenPoint(new Point2(ValueTable.GetDouble(18816), elementRect.Y + elementRect.Height), width, height), DiagramElement.ToScreenPoint(new Point2(width + ValueTable.GetDouble(18824), elementRect.Y + elementRect.Height), width, height));
                                isMatched = (byte)ValueTable.Get(18832) != 0;
                            }
                        }
                        // A new outline pen is built for each element that passes. itemsRect is
                        // outlined again for every such element, and TitleStyle gets null as its
                        // second argument each time.
                        if (isMatched)
                        {
                            System.Windows.Media.Pen outlinePen = NoteKind.Create(BrushCache.Create(new RgbaColor(ValueTable.GetDouble(18836), ValueTable.GetDouble(18844), ValueTable.GetDouble(18852), ValueTable.GetDouble(18860)).MediaColor), ValueTable.GetDouble(18868));
                            TitleStyle.Invoke(context, null, outlinePen, InstanceHolder016.Create(itemsRect));
                            TitleStyle.Invoke(context, null, outlinePen, InstanceHolder016.Create(elementScreenRect));
                        }
                    }
                }
            }
            finally
            {
                // The null check guards the hand-off to Singleton89 in case Cadence returned no
                // context.
                if (context != null)
                {
                    Singleton89.Invoke(context);
                }
            }
            // This runs after the finally block, so the visual is passed on only after its context
            // has been handed to Singleton89. The returned index is stored in childIndex.
            int childIndex = InstanceHolder079.Invoke(KernelSize.Invoke(container), visual);
        }
    }
}
