/*
 * Lays out a set of cells inside one drawable object and handles their drawing, selection, hit
 * testing, cropping and saving. Render, HitTestHandle, FindCellIndex and DragCrop each start the
 * same way: they get the object's transform, its bounds and a shared cell scale, then place each
 * cell with GetCellBounds. Rectangles are built with a negated Y, so a bounds box that runs upward
 * becomes the downward rectangle the drawing context expects. The cells list and selectedIndex are
 * the shared state: selection picks which cell gets the High-quality overlay, the image handles
 * and the drag. Clone, CopyStateTo, WriteState and ReadState carry the cells, spacing and
 * selection across copies and saved state.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections;
using System.ComponentModel;
using Newtonsoft.Json.Linq;

namespace App {
    /// <summary>
    /// A container drawing object whose children are GridCell entries, each placed by its relative
    /// bounds within the grid's overall bounds.
    /// </summary>
    public class GridLayout : DrawingObject {
        /// <summary>
        /// Cells are drawn, hit-tested and saved in list order; when two cells overlap,
        /// FindCellIndex returns the one with the lower index.
        /// </summary>
        public List<GridCell> cells;
        /// <summary>
        /// A fraction of the smallest cell side, not an absolute length; ComputeCellScale
        /// multiplies it by that side to get the cell scale passed to GetCellBounds.
        /// </summary>
        public double spacing;
        /// <summary>
        /// Index into cells. The SelectedCell getter uses it without a bounds check, so it must
        /// stay within the list while anything reads SelectedCell.
        /// </summary>
        public int selectedIndex;

        /// <summary>
        /// Starts with no cells, a spacing of 0.075 and index 0 selected. SelectedCell cannot be
        /// read until at least one cell is added.
        /// </summary>
        public GridLayout ()
            : base () {
            this.cells = 

                    new List<GridCell> ();
            this.spacing = 

                    0.075;
            this.selectedIndex = 

                    0;
        }

        /// <summary>
        /// Indexes cells directly, so it throws when cells is empty or selectedIndex is out of
        /// range; callers such as the High-quality hit test and DragCrop depend on a valid
        /// selection.
        /// </summary>
        public GridCell SelectedCell {
            get {
                return
                    (this.cells [this
                    .selectedIndex]);
            }
        }

        public static double DefaultOffset () {
            return
                0;
        }

        public static double DefaultRatio () {
            return

                0.45;
        }

        public override bool IsScaledByWidth {
            get { return false; }
        }

        public override bool IsContainer {
            get { return true; }
        }

        public override BlendMode Kind {
            get {
                return
                BlendMode.Overlay;
            }
        }

        /// <summary>
        /// The label changes with the cell count, for example "Grid, 4 cells".
        /// </summary>
        public override string GetName () {
            return "Grid, " + cells.Count + " cells";
        }

        /// <summary>
        /// Copies by building an empty grid and running CopyStateTo, so cell cloning and the base
        /// state follow one path for Clone and for other copy targets.
        /// </summary>
        public override DrawingObject Clone () {
            GridLayout copy =
                new GridLayout ();
            this.CopyStateTo (copy);

            return
                copy;
        }

        /// <summary>
        /// Draws into one DrawingVisual appended to the container. The main pass draws every
        /// cell, clipped to its own rectangle; the overlay pass draws only the selected cell's
        /// image, at High quality, plus the outlines and handles for the current quality.
        /// </summary>
        public override void Render (ContainerVisual container,

                                                  double viewWidth, double viewHeight,
                                                  

                                                  Viewport viewport,
                                                  bool forExport,

                                                  bool isOverlay,
                                                   

                                                  QualityLevel quality,


                                                  

                                                  double progressStart, double progressRange,
                                                  BackgroundWorker worker,

                                                  DesignProject project) {
            // A hidden grid adds no visual to the container at all, not even an empty one.
            if (!IsVisible) {
                return;
            }

            Transform transform =
                CreateTransform (

                    viewWidth, viewHeight);

            Bounds bounds =

                GetBounds (

                    viewWidth, 

                    viewHeight, 

                    viewport);

            // Flips the bounds into drawing space. Bounds X=10, Y=20, W=100, H=50 give Rect(10,
            // -70, 100, 50), which spans y from -70 to -20, the mirror of 20 to 70.
            Rect boundsRect =
                new Rect (

                    bounds.X,

                    -(bounds.Y + 

                        bounds.Height),

                    bounds.Width, 

                    bounds.Height
                    );

            // Computed once per render so every cell gets the same scale, taken from the smallest
            // cell side.
            double cellScale =
                ComputeCellScale (

                    bounds,
                    

                    viewWidth, 
                    viewHeight);

            // All cells, overlays and handles for this grid go into this single visual, which is
            // added to the container only after the context is closed.
            DrawingVisual visual = new DrawingVisual ();
            using (DrawingContext dc = visual.RenderOpen ()) {

                 // Pushed once for the whole grid, so cell rectangles and handles are all in local
                 // coordinates; the Pop after the loop removes it.
                 dc.PushTransform (transform);

                for (int index = 0; index < this.cells.Count; index++) {
                    GridCell cell =
                        this.cells [index];

                    Bounds cellBounds =

                        cell.GetCellBounds (

                            bounds, cellScale);

                    // Uses the same Y flip as boundsRect, so cell rectangles line up with the grid
                    // outline.
                    Rect cellRect =
                        new Rect (
                           cellBounds.X,
                                  -(cellBounds.Y + 
                                    cellBounds.Height),
                           cellBounds.Width,

                           cellBounds.Height
                           );

                    // Stays empty for cells drawn as a background colour, and is only used by the
                    // High-quality handles of the selected cell, which take the image branch.
                    Bounds imageBounds =
                        new Bounds (
                                0.0, 0.0, 0.0, 0.0
                                );
                    Rect imageRect =
                        new Rect (
                                0.0, 0.0, 0.0, 0.0
                                );

                    // A background colour only replaces the image in the main pass; in the overlay
                    // pass the image branch is taken even for cells that have a colour.
                    if (cell.BackgroundColor !=
                        null &&
                        !isOverlay) {
                        
                        // The colour's alpha is the grid's Opacity, so a colour cell fades
                        // together with the image cells.
                        dc.DrawRectangle (  //  Drawing Cell Background
                                        new SolidColorBrush (
                                                new NormalizedColor (
                                                    cell.BackgroundColor.Red,
                                                    cell.BackgroundColor.Green,
                                                    cell.BackgroundColor.Blue,
                                                    this.Opacity
                                                    ).MediaColor
                                                ),
                                        null,
                                        cellRect
                                        );
                    }
                    else {

                        // The image is sized to fit the cell, but its rectangle may reach past the
                        // cell, which is why the main pass clips it.
                        imageBounds =
                            DrawingObject.ComputeResizedBounds (
                                    cellBounds,
                                    cell.Image
                                    );
                        imageRect =
                            DrawingObject.GetFlippedRect (

                                    imageBounds
                                    );

                        // Requested in both passes, but the overlay pass draws it only for the
                        // selected cell at High quality.
                        BitmapImage bitmap =
                            cell.Image.GetImage (

                                    forExport, project
                                    );

                        // In the High-quality overlay the selected cell's image is drawn
                        // unclipped, so the whole image, including the part the cell crops away,
                        // shows while it is being adjusted.
                        if (  !forExport && 

                              quality ==

                            QualityLevel.High &&

                              this.selectedIndex ==

                            index &&

                              isOverlay) {

                            dc.PushOpacity (this.Opacity);
                            dc.DrawImage (bitmap,
                                                 imageRect);
                            dc.Pop ();
                        }
                        else
                            if (!isOverlay) {
                                // Clips this cell's image or placeholder to its own rectangle so
                                // nothing spills into neighbouring cells; the Pop below removes
                                // the clip before the next cell.
                                dc.PushClip (

                                        new RectangleGeometry (

                                            cellRect
                                            ));

                            // The opacity push is popped right after the draw, so it does not
                            // stack with the clip that is still active.
                            if (!cell.Image.
                                        HasNoImage) {

                                dc.PushOpacity (this.Opacity);
                                dc.DrawImage (bitmap,
                                                 imageRect);
                                dc.Pop ();
                            }
                            else
                                if (!forExport){
                                    // The empty-cell placeholder appears only on screen; an
                                    // exported image leaves cells without an image blank.
                                    DrawingObject.DrawEmptyImage (
                                            dc,
                                            cellRect,
                                            this.Opacity
                                            );
                                }

                            dc.Pop ();
                        }
                    }

                    // Outlines and handles belong to the overlay pass and never appear in exports.
                    if (!forExport &&

                        isOverlay){
                        // At Low and Medium quality only the selected cell gets a selection
                        // rectangle; its image stays clipped as drawn in the main pass.
                        if (  quality ==

                              QualityLevel.Low ||

                              quality ==

                              QualityLevel.Medium) {

                            if (this.selectedIndex ==
                                index) {
                                DrawSelectionRect (
                                    dc,
                                    cellRect
                                    );
                            }
                        }

                        if (quality ==

                              QualityLevel.High &&

                              this.selectedIndex ==

                            index
                            ) {

                            // A 20000 by 20000 square centred on the origin, large enough to cover
                            // the whole view around the grid.
                            Geometry outer =
                                new RectangleGeometry (
                                    new Rect (
                                        -10000,
                                        -10000,
                                        20000,
                                        20000)
                                        );
                            Geometry inner =
                                new RectangleGeometry (
                                    cellRect);

                            // Subtracts the selected cell from that square, leaving a frame that
                            // covers everything except the cell.
                            Geometry mask =
                                new CombinedGeometry (
                                    GeometryCombineMode.Exclude,
                                    outer,
                                    inner);

                            // Shades all but the selected cell with black at 0.6 alpha, so the
                            // cell's visible crop stands out against the rest of the dimmed image.
                            dc.DrawGeometry (
                                new SolidColorBrush (
                                                new NormalizedColor (
                                                    0, 0, 0, 0.6
                                                    ).MediaColor
                                                   ),
                                    null,
                                    mask
                                    );

                            // Border and corner handles follow the full image rectangle, not the
                            // cell, because at High quality they resize the image inside the cell.
                            DrawBorder (dc,
                                                          imageRect);
                            DrawCornerHandles (dc,
                                                          imageRect);
                        }
                    }
                }

                /*
                 * Draw Transform Controls
                 */
                if (!forExport &&

                        isOverlay) {
                    // The outline of the whole grid shows at Low and Medium; the rotate, corner
                    // and edge handles are added only at Low.
                    if (

                            (quality ==

                            QualityLevel.Low ||

                            quality ==

                            QualityLevel.Medium)) {

                        DrawBorder (dc,
                                                      boundsRect);
                    }

                    if (quality ==

                        QualityLevel.Low
                        ) {

                        DrawRotateHandle (dc,
                                                      boundsRect);
                        DrawCornerHandles (dc,
                                                      boundsRect);
                        DrawEdgeHandles (dc,
                                                      boundsRect);
                    }
                }

                // Pops the transform pushed before the loop; every clip and opacity push inside
                // the loop has already been popped.
                dc.Pop ();
            }

            container.Children.Add (
                visual
                );
        }

        /// <summary>
        /// Runs base.CopyStateTo first, then replaces the target's cells with clones of this grid's
        /// cells. The target must be a GridLayout, or the cast throws.
        /// </summary>
        public override void CopyStateTo (DrawingObject target) {
            base.CopyStateTo (target);

            ((GridLayout)target).cells.Clear ();

            // Each cell is cloned, so editing a cell in the copy does not change this grid.
            foreach (GridCell cell in this.cells) {
                ((GridLayout)target).cells.Add (
                        cell.Clone ()
                        );
            }

            ((GridLayout)target).spacing =
                this.spacing;
            ((GridLayout)target).selectedIndex =
                this.selectedIndex;
        }

        /// <summary>
        /// Selecting the grid moves the selection to the cell under the pointer; when no cell is
        /// hit the previous selection stays.
        /// </summary>
        public override void OnSelectedAt (Vector2D
                                                       position,
                                                       

                                                       double viewWidth,
                                                       double viewHeight,
                                                       

                                                       Viewport viewport) {
            // Uses the same layout as rendering, so the cell found is the one drawn under the
            // pointer.
            int foundIndex =
                FindCellIndex (

                    position, viewWidth, viewHeight, viewport);

            if (foundIndex >= 0) {
                this.selectedIndex = foundIndex;
            }
        }

        public override HitRegion HitTestHandle (Vector2D
                                                          position,

                                                          double viewWidth,
                                                          double viewHeight,
                                                          

                                                          Viewport viewport,
                                                          

                                                          QualityLevel quality) {

            // Maps the pointer into the grid's local drawing space, the same space the handle
            // geometries are built in.
            Transform transform =
                CreateTransform (

                    viewWidth, viewHeight);
            Point point =
                transform.Inverse.Transform (

                    DrawingObject.FlipToScreen (

                            position, viewWidth, viewHeight)
                    );

            Bounds bounds =
                GetBounds (

                    viewWidth,
                    

                    viewHeight,
                    

                    viewport);

            Rect boundsRect =
                new Rect (
                    bounds.X,

                    -(bounds.Y + 
                        bounds.Height),

                    bounds.Width, 

                    bounds.Height
                    );

            // Needed only by the High branch to place the selected cell.
            double cellScale =
                ComputeCellScale (

                    bounds,
                    

                    viewWidth,
                    viewHeight
                    );

            // Low quality tests the grid's own handles and High tests the selected image's
            // corners. Medium has no handles here and always returns None.
            if (quality ==

                QualityLevel.Low
                ) {
                // Edge handles are tested before corner handles, which are tested before the
                // rotate handle, so where two overlap the earlier one is returned.
                List<Geometry> edgeHandles =
                    GetEdgeHandles (
                        boundsRect
                        );

                for (int edgeIndex = 0; edgeIndex < edgeHandles.Count; edgeIndex++) {
                    Geometry edge =
                        edgeHandles [edgeIndex];
                    // The handle's position in the list picks the returned region. Any index
                    // beyond 3 matches no case, and the search moves on.
                    if (edge.FillContains (point)) {
                        switch (edgeIndex) {
                            case 0:
                                return
                                    HitRegion.Sweep;
                            case 1:
                                return
                                    HitRegion.ResizeBottom;
                            case 2:
                                return
                                    HitRegion.Extend;
                            case 3:
                                return
                                    HitRegion.ResizeBottomLeft;
                        }
                    }
                }

                List<EllipseGeometry> cornerHandles =
                    GetCornerHandles (
                            boundsRect
                            );
                for (int cornerIndex = 0; cornerIndex < cornerHandles.Count; cornerIndex++) {
                    EllipseGeometry corner =
                        cornerHandles [cornerIndex];

                    if (corner.FillContains (point)) {

                        switch (cornerIndex) {
                            case 0:
                                return
                                    HitRegion.ResizeTop;
                            case 1:
                                return
                                    HitRegion.ResizeTopRight;
                            case 2:
                                return
                                     HitRegion.ResizeRight;
                            case 3:
                                return
                                    HitRegion.ResizeBottomRight;
                        }
                    }
                }

                // Checked last, after every edge and corner handle has missed.
                EllipseGeometry rotateHandle =
                    CreateRotateHandleGeometry (
                            boundsRect
                            );
                    
                if (rotateHandle.FillContains (point)) {
                    return
                        HitRegion.ResizeTopLeft;
                }
            }
            else
                if (quality ==

                    QualityLevel.High) {
                    // Throws when cells is empty or selectedIndex is out of range, through
                    // SelectedCell.
                    Bounds selectedBounds =
                        SelectedCell.GetCellBounds (

                            bounds, cellScale
                            );
                    Rect selectedRect =
                        new Rect (
                            selectedBounds.X,

                            -(selectedBounds.Y + 
                              selectedBounds.Height),

                            selectedBounds.Width, 

                            selectedBounds.Height
                            );

                    // Rebuilds the same image rectangle Render uses for the High-quality handles,
                    // so hit areas match the drawn corners.
                    Bounds imageBounds =
                        DrawingObject.ComputeResizedBounds (

                                selectedBounds,
                                

                                SelectedCell.Image);
                    Rect imageRect =
                        DrawingObject.GetFlippedRect (

                                imageBounds);

                    List<EllipseGeometry> cornerHandles =
                        GetCornerHandles (
                            imageRect
                            );
                    
                    for (int cornerIndex = 0; cornerIndex < cornerHandles.Count; cornerIndex++) {
                        EllipseGeometry corner =
                            cornerHandles [cornerIndex];

                        if (corner.FillContains (point)) {

                            switch (cornerIndex) {
                                case 0:
                                    return
                                        HitRegion.ResizeTop;
                                case 1:
                                    return
                                        HitRegion.ResizeTopRight;
                                case 2:
                                    return
                                        HitRegion.ResizeRight;
                                case 3:
                                    return
                                        HitRegion.ResizeBottomRight;
                            }
                        }
                    }
                }

            // Reached when nothing matched, or at Medium quality.
            return
                HitRegion.None;
        }

        /// <summary>
        /// Gives one scale for the whole grid from the grid's bounds and each cell's relative size.
        /// viewWidth and viewHeight do not enter the result.
        /// </summary>
        public double ComputeCellScale (Bounds bounds, 

                                                double viewWidth, 
                                                double viewHeight) {
            // Starts far above any real cell size so the first width or height always replaces it;
            // with no cells this large value survives and the result is spacing times it.
            double minSize = 100000000.0;
            foreach (GridCell cell in this.cells) {

                // Relative bounds are fractions of the grid, so a Width of 0.5 in a 400-wide grid
                // gives 200.
                double width =
                    bounds.Width *
                    cell.RelativeBounds.Width;
                double height =
                    bounds.Height *
                    cell.RelativeBounds.Height;

                if (minSize > width) {
                    minSize = width;
                }
                if (minSize > height) {
                    minSize = height;
                }
            }

            // The spacing applies to the smallest cell side across all cells, so every cell gets
            // the same border or handle size. Example: a 400 by 300 area whose smallest cell covers
            // 0.5 by 0.5 gives min(200, 150) = 150, and 0.075 × 150 = 11.25.
            return
                this.spacing *
                minSize;
        }

        /// <summary>
        /// Returns the index of the first cell containing the position, or -1 when none does. It
        /// builds the same bounds, scale and transform as Render, so hits match what is drawn.
        /// </summary>
        public int FindCellIndex (Vector2D position, 

                                      double viewWidth,
                                      

                                      double viewHeight,
                                      

                                      Viewport viewport) {
            Bounds bounds =
                GetBounds (

                    viewWidth,
                    viewHeight,
                    

                    viewport);

            double cellScale =
                ComputeCellScale (

                    bounds, viewWidth, viewHeight);

            Transform transform = CreateTransform (viewWidth, viewHeight);

            for (int index = 0; index < this.cells.Count; index++) {
                // Turns the screen position into the grid's local space before each cell is asked.
                Point point =
                    transform.Inverse.Transform (

                        DrawingObject.FlipToScreen (

                            position, viewWidth, viewHeight
                            ));
                GridCell cell =
                    this.cells [index];
                // A cell is asked with the same bounds and scale Render uses, so the hit area
                // matches its drawn rectangle.
                if (cell.ContainsPoint (

                    bounds, cellScale, point
                        )) {

                    return
                        index;
                }
            }
            // -1 lets OnSelectedAt tell a miss from the first cell, which is index 0.
            return -1;
        }

        /// <summary>
        /// Drags a handle of the selected cell's image. The original grid supplies the starting
        /// geometry, and the actual resizing is left to ResizeByHandle.
        /// </summary>
        public override void DragCrop (Vector2D start, Vector2D previous, Vector2D current, double viewWidth, double viewHeight, Viewport viewport, MouseEventArgs e, DrawingObject original, HitRegion region) {
            /*
             * Transform Mouse Points
             */
            Transform transform =
                CreateTransform (

                    viewWidth, viewHeight);

            // Each pointer position is flipped to screen space and then mapped through the inverse
            // transform into local drawing space.
            Point startPoint =

                transform.Inverse.Transform (

                DrawingObject.FlipToScreen (

                        start, viewWidth, viewHeight)
                );

            Point previousPoint =

                transform.Inverse.Transform (

                DrawingObject.FlipToScreen (

                        previous, viewWidth, viewHeight)
                );

            Point currentPoint =

                transform.Inverse.Transform (

                DrawingObject.FlipToScreen (

                        current, viewWidth, viewHeight)
                );

            // Negates Y to undo the rectangle flip, so the three points are back in the upward
            // bounds space that GetCellBounds and ComputeResizedBounds use.
            start =

                new Vector2D (

                startPoint.X, -startPoint.Y
                    );

            previous =
                new Vector2D (

                    previousPoint.X, -previousPoint.Y
                    );

            current =
                new Vector2D (

                    currentPoint.X, -currentPoint.Y
                    );

            // Uses this grid's bounds and scale; the cell and image bounds below come from the
            // original grid's selected cell.
            Bounds bounds =

                GetBounds (

                    viewWidth,
                    viewHeight,
                    viewport
                        );

            double cellScale =
                ComputeCellScale (

                    bounds, viewWidth, viewHeight);

            // Measured from the original grid's selected cell, so each drag step is based on the
            // state when the drag began. This throws if the original's selection is invalid.
            Bounds originalCellBounds =
                ((GridLayout)original).
                SelectedCell.GetCellBounds (

                    bounds,

                    cellScale
                    );

            // Same fitting Render uses for the image inside a cell, so the drag starts from the
            // rectangle the user sees.
            Bounds resizedBounds =
                DrawingObject.ComputeResizedBounds (

                    originalCellBounds,
                    ((GridLayout)original).SelectedCell.Image
                    );

            // Receives both the original's selected image and this grid's selected image, along
            // with the original cell and image bounds and the pointer points in bounds space.
            ResizeByHandle (start,

                                      previous,
                                      current,

                                      viewWidth,
                                      viewHeight,
                                      

                                      viewport,

                                      e,
                                      

                                      original,
                                      

                                      region,

                                      originalCellBounds,
                                      resizedBounds,
                                      ((GridLayout)original).SelectedCell.Image, SelectedCell.Image
                    );
        }

        /// <summary>
        /// Adds the cells, spacing and selection to the dictionary after the base class writes its
        /// entries, and returns the same dictionary.
        /// </summary>
        public override Dictionary<object, object> WriteState (Dictionary<object, object> state,

                                                                          bool forExport) {
            base.WriteState (state, 

                                         forExport
                                         );

            // Each cell's dictionary is built with the same export flag, so cell entries follow
            // the grid's export choice.
            ArrayList items = new ArrayList ();
            foreach (GridCell cell in this.cells) {
                items.Add (
                        cell.ToDictionary (
                            forExport
                            )
                        );
            }

            // Cells are stored in list order, so selectedIndex still points to the same cell after
            // a reload.
            state ["igio"] =
                items;

            state ["igsp"] =
                this.spacing;

            state ["igsi"] =
                this.selectedIndex;

            return
                state;
        }

        /// <summary>
        /// Reads back the three entries WriteState writes. The casts expect values as parsed from
        /// JSON, a JArray and a boxed Int64, rather than the ArrayList and int held in memory.
        /// </summary>
        public override void ReadState (Dictionary<object, object> state) {
            base.ReadState (state);

            // Cleared first so reading replaces the grid's cells rather than adding to the ones
            // already there.
            this.cells.Clear ();

            // A missing key throws from the dictionary indexer. A stored null gives a null array,
            // which leaves the grid with no cells.
            JArray items =

                (JArray)state ["igio"];

            if (items != null) {
                // Each entry must be a JSON object. It is turned into a dictionary so
                // GridCell.ReadState gets the same form the grid itself receives.
                foreach (JObject item in items) {
                    GridCell cell =
                        new GridCell ();

                    cell.ReadState (

                                item.ToObject<Dictionary<object, object>> ()
                                );

                    this.cells.Add (
                        cell
                        );
                }
            }

            this.spacing =

                Convert.ToDouble (
                        state ["igsp"]);

            // JSON integers come back as boxed Int64, so the value is unboxed as long before
            // narrowing to int. A boxed int here would throw an InvalidCastException.
            this.selectedIndex =

                (int)(Int64)state ["igsi"];
        }
    }
}
