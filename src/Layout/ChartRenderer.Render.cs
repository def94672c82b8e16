/*
 * Builds the chart's visuals in layers inside a WPF ContainerVisual. The grid comes first. The
 * diagram elements are then drawn into a separate group that is handed to the container, splitting
 * the caller's progress range across them. Unless only the background is wanted, the elements are
 * drawn again straight into the container, followed by optional overlays: a bounds rectangle, a
 * text label near CurrentPoint, and the selection guides. The choice of overlays depends on
 * ContentKind, Alignment, ActiveItem and the snap and drag flags, which this partial class shares
 * with its other parts.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// Renders into the given container using the width and height of the drawing area. When
        /// backgroundOnly is true, only the grid and the grouped element pass are drawn.
        /// progressStart and progressRange give this call's share of the worker's progress, which
        /// is divided among the elements.
        /// </summary>
        public void Render(
            ContainerVisual container,
            Double width,
            Double height,
            Measurement measurement,
            Boolean backgroundOnly,
            Double progressStart,
            Double progressRange,
            BackgroundWorker worker,
            Document document)
        {
            // The grid is drawn before anything else, so it is produced even when the early return
            // just below skips all element drawing.
            RenderGrid(
                container, width, height, backgroundOnly);

            // Returns after the grid when the value computed from Items does not exceed the table
            // value, so no group or overlays are created in that case.
            if (Heading.ce853e3096109dd7b8faf78c48b1e5036(Items) <= ValueTable.Get(17468)) { return; }

            // Each element gets an equal slice of the progress range; for example, a range of 60
            // split over a value of 4 gives a step of 15.
            Double step = progressRange / Heading.ce853e3096109dd7b8faf78c48b1e5036(Items);

            ContainerVisual group = SingletonHolder61.cd9542feee3362735472ac894fbae1fed();

            // The group receives a value built from a Rect that spans the full width and height,
            // so it is tied to the same drawing area as the grid.
            VisualAppender.ce853e3096109dd7b8faf78c48b1e5036(group, InstanceHolder016.cd9542feee3362735472ac894fbae1fed(new Rect(ValueTable.GetDouble(17472), ValueTable.GetDouble(17480), width, height)));

            int j = ValueTable.Get(17488);

            while (j < Heading.ce853e3096109dd7b8faf78c48b1e5036(Items))
            {
                DiagramElement element = SharedSingleton91.ce853e3096109dd7b8faf78c48b1e5036(Items, j);
                // Each element's drag kind starts at a fixed table value and is switched to
                // ContentKind only when the SelectedIds check passes for that index.
                DragKind dragKind = (DragKind)ValueTable.Get(17492);
                if (Tempo.ce853e3096109dd7b8faf78c48b1e5036(SelectedIds, j))
                {
                    dragKind = ContentKind;
                }

                // The progress start moves forward by one step per index; with a step of 15, the
                // element at index 2 starts at progressStart + 30. The worker is passed along so
                // the element can report progress.
                element.Render(
                    group,
                    width,
                    height,
                    measurement,
                    backgroundOnly,
                    ValueTable.Get(17496) != 0,
                    dragKind,
                    progressStart + j * step,
                    step,
                    worker,
                    document);

                j = j + ValueTable.Get(17500);
            }

            // The filled group is handed to the container only after every element has been
            // rendered into it.
            int added = InstanceHolder079.ce853e3096109dd7b8faf78c48b1e5036(KernelSize.ce853e3096109dd7b8faf78c48b1e5036(container), group);

            Int32 index;

            // The second pass renders each element directly into the container, not into the
            // group, and only when the full picture is requested.
            if (!backgroundOnly)
            {
                index = ValueTable.Get(17504);
                while (index < Heading.ce853e3096109dd7b8faf78c48b1e5036(Items))
                {
                    DiagramElement current = SharedSingleton91.ce853e3096109dd7b8faf78c48b1e5036(Items, index);

                    DragKind dragKind = (DragKind)ValueTable.Get(17508);
                    if (Tempo.ce853e3096109dd7b8faf78c48b1e5036(SelectedIds, index))
                    {
                        dragKind = ContentKind;
                    }

                    // Progress values here come from the table rather than from step, and the
                    // worker is null, so this pass hands no worker to the elements.
                    current.Render(
                        container,
                        width,
                        height,
                        measurement,
                        backgroundOnly,
                        ValueTable.Get(17512) != 0,
                        dragKind,
                        ValueTable.GetDouble(17516),
                        ValueTable.GetDouble(17524),
                        null,
                        document);

                    index = index + ValueTable.Get(17532);
                }

                // The bounds outline is drawn only when ContentKind equals this table value.
                if ((int)ContentKind == ValueTable.Get(17536))
                {
                    Rectangle2 itemsBounds = GetItemsBounds(width, height, measurement);
                    Rect bounds = default(Rect);
                    // The Y value is flipped into the container's top-down space; with a height of
                    // 400, an items Y of 50 and an items height of 100, the rectangle's top lands
                    // at 250.
                    InstanceHolder01.cd9542feee3362735472ac894fbae1fed(ref bounds, itemsBounds.X, height - (itemsBounds.Y + itemsBounds.Height), itemsBounds.Width, itemsBounds.Height);
                    DrawingVisual boundsVisual = InstanceHolder086.cd9542feee3362735472ac894fbae1fed();
                    DrawingContext boundsContext = Cadence.ce853e3096109dd7b8faf78c48b1e5036(boundsVisual);
                    // The finally block makes sure the call on the context runs even if building
                    // the pen or drawing throws.
                    try
                    {
                        Pen pen = NoteKind.cd9542feee3362735472ac894fbae1fed(BrushCache.cd9542feee3362735472ac894fbae1fed(new RgbaColor(ValueTable.GetDouble(17540), ValueTable.GetDouble(17548), ValueTable.GetDouble(17556), ValueTable.GetDouble(17564)).MediaColor), ValueTable.GetDouble(17572));
                        Flag.ce853e3096109dd7b8faf78c48b1e5036(pen, SingletonHolder42.cd9542feee3362735472ac894fbae1fed());
                        InstanceHolder222.ce853e3096109dd7b8faf78c48b1e5036(InstanceHolder0510.ce853e3096109dd7b8faf78c48b1e5036(pen), InstanceHolder192.cd9542feee3362735472ac894fbae1fed());
                        NudgeStep.ce853e3096109dd7b8faf78c48b1e5036(InstanceHolder046.ce853e3096109dd7b8faf78c48b1e5036(InstanceHolder0510.ce853e3096109dd7b8faf78c48b1e5036(pen)), ValueTable.GetDouble(17580));
                        NudgeStep.ce853e3096109dd7b8faf78c48b1e5036(InstanceHolder046.ce853e3096109dd7b8faf78c48b1e5036(InstanceHolder0510.ce853e3096109dd7b8faf78c48b1e5036(pen)), ValueTable.GetDouble(17588));
                        PanelSlot.ce853e3096109dd7b8faf78c48b1e5036(boundsContext, null, pen, bounds);
                    }
                    finally
                    {
                        if (boundsContext != null)
                        {
                            Singleton89.ce853e3096109dd7b8faf78c48b1e5036(boundsContext);
                        }
                    }
                    // The bounds visual is handed to the container after the second element pass.
                    InstanceHolder079.ce853e3096109dd7b8faf78c48b1e5036(KernelSize.ce853e3096109dd7b8faf78c48b1e5036(container), boundsVisual);
                }
            }

            if (!backgroundOnly)
            {
                // The label is drawn only when Alignment matches the table value. Its text is
                // formatted from ActiveItem.RotationStep, so it requires ActiveItem to be
                // non-null.
                if ((int)Alignment == ValueTable.Get(17596))
                {
                    String text = Singleton16.cd9542feee3362735472ac894fbae1fed((Object)ActiveItem.RotationStep, ResourceStrings.Resolve(24737));
                    DrawingVisual drawing = InstanceHolder086.cd9542feee3362735472ac894fbae1fed();
                    DrawingContext drawingContext = Cadence.ce853e3096109dd7b8faf78c48b1e5036(drawing);
                    try
                    {
                        FormattedText formattedText = SingletonHolder03.cd9542feee3362735472ac894fbae1fed(text, SingletonHolder34.cd9542feee3362735472ac894fbae1fed(), (FlowDirection)ValueTable.Get(17600), SingletonHolder652.cd9542feee3362735472ac894fbae1fed(ResourceStrings.Resolve(15977)), ValueTable.GetDouble(17604), SingletonHolder932.cd9542feee3362735472ac894fbae1fed());
                        // The anchor uses the same Y flip as the bounds: with a height of 400 and
                        // CurrentPoint.Y at 100, the base position is 300, and the table offsets
                        // are then applied to X and Y.
                        SharedSingleton88.ce853e3096109dd7b8faf78c48b1e5036(drawingContext, formattedText, new Point(CurrentPoint.X + ValueTable.GetDouble(17612)
                            , height - CurrentPoint.Y - ValueTable.GetDouble(17620)));
                    }
                    finally
                    {
                        if (drawingContext != null)
                        {
                            Singleton89.ce853e3096109dd7b8faf78c48b1e5036(drawingContext);
                        }
                    }
                    InstanceHolder079.ce853e3096109dd7b8faf78c48b1e5036(KernelSize.ce853e3096109dd7b8faf78c48b1e5036(container), drawing);
                }
            }

            if (!backgroundOnly)
            {
                // The guides are drawn only when any of these flags is set, an active item exists
                // and ContentKind matches.
                if (SnappedX || SnappedY || AltPressed || Dragging || IsReversed || IsArchived || ResizeSnapped)
                {
                    if (ActiveItem != null)
                    {
                        if ((int)ContentKind == ValueTable.Get(17628))
                        {
                            DrawSingleSelectionGuides(container, width, height, measurement);
                        }
                    }
                }
            }

            if (!backgroundOnly)
            {
                if (SnappedX || SnappedY)
                {
                    // Multi-selection guides need a snap on X or Y and a ContentKind value
                    // different from the one checked for single-selection guides, so the two guide
                    // calls depend on different ContentKind values.
                    if ((int)ContentKind == ValueTable.Get(17632))
                    {
                        DrawMultiSelectionGuides(container, width, height, measurement);
                    }
                }
            }
        }
    }
}
