/*
 * Keeps the renderer's item list and its selection and editing state in step. Each pointer update
 * moves CurrentPoint into PreviousPoint and resets the flags from Constants. Adding an element
 * clears the selection, places and sizes the element against the page measurement, appends it to
 * Items, and then selects it through SelectLast and SelectShapeById. ActivateCurrentShape puts a
 * clone of ActiveItem in ActiveShape, and ReleaseActiveShape writes that clone's state back, so it
 * depends on ActiveShape having been set. FillDictionary flattens the items, selection, kinds and
 * pointer points into an object-keyed dictionary.
 */
namespace Layout
{
    using System.Collections.Generic;
    using System.Windows.Input;
    
    public partial class ChartRenderer
    {
        /// <summary>
        /// Each call copies the old CurrentPoint into PreviousPoint before replacing CurrentPoint,
        /// so the pair holds the last two positions; swapping the two assignments would make them
        /// equal. Both get new Point2 values rather than the argument itself. The flags and
        /// Alignment are reset from Constants, and ActiveNode and ItemSnapshots are dropped.
        /// </summary>
        public void UpdatePointerState(Point2 point, double width, double height, Measurement measurement, MouseButtonEventArgs args)
        {
            this.PreviousPoint = new Point2(this.CurrentPoint.X, this.CurrentPoint.Y);
            this.CurrentPoint = new Point2(point.X, point.Y);
            this.SnappedX = (Constants.Get(20832) != 0);
            this.SnappedY = (Constants.Get(20836) != 0);
            this.AltPressed = (Constants.Get(20840) != 0);
            this.Dragging = (Constants.Get(20844) != 0);
            this.IsArchived = (Constants.Get(20848) != 0);
            this.IsReversed = (Constants.Get(20852) != 0);
            this.ResizeSnapped = (Constants.Get(20856) != 0);
            this.Alignment = ((Grade)(Constants.Get(20860)));
            this.ActiveNode = null;
            this.ItemSnapshots = null;
        }
        
        public void ActivateCurrentShape()
        {
            // Acts only when ContentKind holds one value from Constants, and otherwise does
            // nothing. ActiveShape receives ActiveItem.Clone(), and ReleaseActiveShape later
            // writes its state back with CopyStateTo.
            if (((int)this.ContentKind == Constants.Get(20864)))
            {
                this.ContentKind = ((DragKind)(Constants.Get(20868)));
                DiagramElement element = this.ActiveItem;
                this.ActiveShape = element.Clone();
            }
        }
        
        public void SetIdleState()
        {
            this.ContentKind = ((DragKind)(Constants.Get(20872)));
        }
        
        public void ReleaseActiveShape()
        {
            // Needs a non-null ActiveShape, as ActivateCurrentShape sets it. Because ActiveShape
            // is cleared here, a second call in a row throws NullReferenceException.
            this.ActiveShape.CopyStateTo(this.ActiveItem);
            this.ActiveShape = null;
            this.ContentKind = ((DragKind)(Constants.Get(20876)));
        }
        
        /// <summary>
        /// Both add methods call this first, which resets ContentKind and Alignment along with
        /// emptying the id set.
        /// </summary>
        public void ClearSelection()
        {
            this.SelectedIds.Clear();
            this.ContentKind = ((DragKind)(Constants.Get(20880)));
            this.Alignment = ((Grade)(Constants.Get(20884)));
        }
        
        public void SelectLast()
        {
            // Both add methods call this right after Items.Add, so the id is computed from a count
            // that already includes the new element.
            this.SelectShapeById((this.Items.Count - Constants.Get(20888)));
        }
        
        public void ToggleSelection(int id)
        {
            // Only removes the id and never adds it. ContentKind then depends on how many ids
            // remain: none, the one count taken from Constants, or any other number.
            this.SelectedIds.Remove(id);
            if ((this.SelectedIds.Count == 0))
            {
                this.ContentKind = ((DragKind)(Constants.Get(20892)));
            }
            else
            {
                if ((this.SelectedIds.Count == Constants.Get(20896)))
                {
                    this.ContentKind = ((DragKind)(Constants.Get(20900)));
                }
                else
                {
                    this.ContentKind = ((DragKind)(Constants.Get(20904)));
                }
            }
        }
        
        public void SelectShapeById(int id)
        {
            // Clearing first leaves id as the only selected entry. The result of Add is unused,
            // and IsLocked is set on ActiveItem rather than looked up by id.
            this.SelectedIds.Clear();
            bool added = this.SelectedIds.Add(id);
            this.ContentKind = ((DragKind)(Constants.Get(20908)));
            this.ActiveItem.IsLocked = (Constants.Get(20912) != 0);
        }
        
        /// <summary>
        /// The node's factors, centre and opacity come from Constants, and only HeightScaleFactor
        /// is derived. The selection is cleared before the node is built.
        /// </summary>
        public void AddImageShape(string path, System.Windows.Media.Imaging.BitmapImage image, Size2 size, double width, double height, Measurement measurement)
        {
            this.ClearSelection();
            ArcNode element = new ArcNode();
            element.State.Path = path;
            element.State.Image = image;
            element.State.Size = size;
            element.State.FirstFactor = Constants.GetDouble(20916);
            element.State.SecondFactor = Constants.GetDouble(20924);
            element.State.ThirdFactor = Constants.GetDouble(20932);
            element.State.FourthFactor = Constants.GetDouble(20940);
            element.WidthScaleFactor = Constants.GetDouble(20948);
            // Derived from the page and image proportions. With WidthScaleFactor 0.5, ScaledLength 600,
            // ScaledWidth 800 and an image 400 wide and 300 high: 0.5*600*300/(800*400) = 0.28125.
            // A zero image width or page width gives infinity or NaN.
            element.HeightScaleFactor = (element.WidthScaleFactor * measurement.ScaledLength 
                        * size.Height / (measurement.ScaledWidth * size.Width));
            element.CenterX = Constants.GetDouble(20956);
            element.CenterY = Constants.GetDouble(20964);
            element.Opacity = Constants.GetDouble(20972);
            this.Items.Add(element);
            this.SelectLast();
        }
        
        public void AddShape(DiagramElement element, Point2 position, double width, double height, Measurement measurement)
        {
            this.ClearSelection();
            // Position becomes a fraction of width and height, so a point at (300, 200) in a 600
            // by 400 area gives centre (0.5, 0.5). A zero width or height gives infinity or NaN.
            element.CenterX = (position.X / width);
            element.CenterY = (position.Y / height);
            // Circular shapes set only WidthScaleFactor and keep their existing HeightScaleFactor.
            if (element.IsCircular)
            {
                // When ScaledLength is smaller than ScaledWidth, the width factor is a fixed
                // constant. Otherwise a constant is scaled by ScaledWidth times Pitch over
                // ScaledLength.
                if ((measurement.ScaledLength 
                            < measurement.ScaledWidth))
                {
                    element.WidthScaleFactor = Constants.GetDouble(20980);
                }
                else
                {
                    double factor = Constants.GetDouble(20988);
                    element.WidthScaleFactor = (factor 
                                * measurement.ScaledWidth * element.Pitch 
                                / measurement.ScaledLength);
                }
            }
            else
            {
                if ((((int)element.Kind == Constants.Get(20996)) 
                            || ((int)element.Kind == Constants.Get(21000))))
                {
                    // This default stays when Kind passes the outer test but neither inner test.
                    // The casts below throw InvalidCastException if Kind and the runtime type
                    // disagree.
                    double ratio = Constants.GetDouble(21004);
                    if (((int)element.Kind == Constants.Get(21012)))
                    {
                        ratio = ((CornerHandle)(element)).Strategy.Ratio;
                    }
                    else
                    {
                        if (((int)element.Kind == Constants.Get(21016)))
                        {
                            ratio = ((ShapeLayer)(element)).Style.Ratio;
                        }
                    }
                    // Above the threshold, width is fixed and height derived; otherwise height is
                    // fixed and width derived. For example, with a fixed width factor F,
                    // ScaledLength 600, ScaledWidth 800 and ratio 2, height = F*600/2/800 =
                    // 0.375F.
                    if ((ratio > Constants.GetDouble(21020)))
                    {
                        element.WidthScaleFactor = Constants.GetDouble(21028);
                        element.HeightScaleFactor = (element.WidthScaleFactor 
                                    * measurement.ScaledLength 
                                    / ratio / measurement.ScaledWidth);
                    }
                    else
                    {
                        element.HeightScaleFactor = Constants.GetDouble(21036);
                        element.WidthScaleFactor = (element.HeightScaleFactor 
                                    * measurement.ScaledWidth * ratio 
                                    / measurement.ScaledLength);
                    }
                }
                else
                {
                    // This uses the same fixed-then-derived scheme without a ratio. With
                    // ScaledLength 600 and ScaledWidth 800, width is the constant F and height =
                    // F*600/800 = 0.75F. When ScaledLength is not smaller, height is fixed and
                    // width = H*ScaledWidth/ScaledLength.
                    if ((measurement.ScaledLength < measurement.ScaledWidth))
                    {
                        element.WidthScaleFactor = Constants.GetDouble(21044);
                        element.HeightScaleFactor = (element.WidthScaleFactor 
                                    * measurement.ScaledLength 
                                    / measurement.ScaledWidth);
                    }
                    else
                    {
                        element.HeightScaleFactor = Constants.GetDouble(21052);
                        element.WidthScaleFactor = (element.HeightScaleFactor 
                                    * measurement.ScaledWidth 
                                    / measurement.ScaledLength);
                    }
                }
            }
            // Appending before SelectLast keeps the count-based index pointing at this element.
            this.Items.Add(element);
            this.SelectLast();
        }
        
        public Dictionary<object, object> ToDictionary(bool full)
        {
            Dictionary<object, object> values = new Dictionary<object, object>();
            // Starting from an empty dictionary means the keys FillDictionary adds cannot collide
            // with existing entries.
            return this.FillDictionary(values, full);
        }
        
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so a dictionary passed in,
        /// or an override adding entries, must not reuse any of these keys.
        /// </summary>
        public virtual Dictionary<object, object> FillDictionary(Dictionary<object, object> values, bool full)
        {
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Items keep their list order, and each one is serialised by CreateProperties with the
            // same full flag.
            foreach (DiagramElement item in Items)
            {
                int index = list.Add(item.CreateProperties(full));
            }
            values.Add(StringTable.Resolve(24794), list);
            values.Add(StringTable.Resolve(24805), ((int)(Mode)));
            // The colour, ActiveShape and ActiveNode entries are written only when set, so a
            // reader must treat those keys as optional, unlike the other keys.
            if ((this.BackgroundColor != null))
            {
                values.Add(StringTable.Resolve(24814), Logger.SerializeColor(this.BackgroundColor));
            }
            values.Add(StringTable.Resolve(24821), BackgroundOpacity);
            // Selected ids are copied into a new List<int>, so the stored value is separate from
            // the live SelectedIds collection.
            System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
            foreach (int id in SelectedIds)
            {
                ids.Add(id);
            }
            values.Add(StringTable.Resolve(24830), ids);
            values.Add(StringTable.Resolve(24839), ((int)(ContentKind)));
            values.Add(StringTable.Resolve(24848), ((int)(Alignment)));
            if ((this.ActiveShape != null))
            {
                values.Add(StringTable.Resolve(24855), this.ActiveShape.CreateProperties(full));
            }
            if ((this.ActiveNode != null))
            {
                values.Add(StringTable.Resolve(24864), this.ActiveNode.CreateProperties(full));
            }
            // The three points go through Logger.SerializePoint. PreviousPoint and CurrentPoint
            // are the pair maintained by UpdatePointerState.
            values.Add(StringTable.Resolve(24875), this.StoredRotation);
            values.Add(StringTable.Resolve(24886), Logger.SerializePoint(this.StartPoint));
            values.Add(StringTable.Resolve(24897), Logger.SerializePoint(this.PreviousPoint));
            values.Add(StringTable.Resolve(24908), Logger.SerializePoint(this.CurrentPoint));
            return values;
        }
    }
}
