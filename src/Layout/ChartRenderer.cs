/*
 * Keeps the editing state of a chart: its elements, the selection, the drag kind, the active shape
 * and node, the pointer points, the bounds and a set of bool flags. The constructor takes every
 * starting value from Constants lookups. Clone copies the elements and the background settings,
 * while DeepClone also carries over the selection, the active objects, the snapshots, the
 * rotation, the points and the bounds. ActiveItem picks one element from the selection under set
 * conditions, and GetContentLabel builds text from ContentKind, in two cases by calling Describe
 * on ActiveItem.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.TextFormatting;

namespace Layout
{
    public partial class ChartRenderer
    {
        /// <summary>
        /// ActiveItem reads from this list by the index that SelectionIndex.Invoke returns for
        /// SelectedIds.
        /// </summary>
        public List<DiagramElement> Items;
        public CellState Mode;
        public RgbaColor BackgroundColor;
        public double BackgroundOpacity;
        public SortedSet<int> SelectedIds;
        public DragKind ContentKind;
        public Grade Alignment;
        public DiagramElement ActiveShape;
        public DiagramElement ActiveNode;
        public int StoredRotation;
        /// <summary>
        /// Keyed by int. DeepClone keeps a null map null and otherwise fills a new map with a Clone
        /// of each value.
        /// </summary>
        public Dictionary<int, DiagramElement> ItemSnapshots;
        public Point2 StartPoint;
        public Point2 PreviousPoint;
        public Point2 CurrentPoint;
        public Rectangle2 Bounds;


        public bool SnappedX;
        public bool SnappedY;
        public bool AltPressed;
        public bool Dragging;
        public bool IsReversed;
        public bool IsArchived;
        public bool ResizeSnapped;


        /// <summary>
        /// ItemSnapshots, ActiveShape and ActiveNode stay null and StoredRotation stays 0 until set, so
        /// readers must handle null.
        /// </summary>
        public ChartRenderer()
        {
            // Every default here comes from a Constants lookup rather than a literal, so the
            // starting state depends on the entries found at these offsets.
            StartPoint = new Point2(Constants.GetDouble(21184), Constants.GetDouble(21192));
            PreviousPoint = new Point2(Constants.GetDouble(21200), Constants.GetDouble(21208));
            CurrentPoint = new Point2(Constants.GetDouble(21216), Constants.GetDouble(21224));
            Bounds = new Rectangle2(Constants.GetDouble(21232), Constants.GetDouble(21240), Constants.GetDouble(21248), Constants.GetDouble(21256));
            Items = new List<DiagramElement>();
            Mode = (CellState)Constants.Get(21264);
            BackgroundColor = new RgbaColor(Constants.GetDouble(21268), Constants.GetDouble(21276), Constants.GetDouble(21284), Constants.GetDouble(21292));
            BackgroundOpacity = Constants.GetDouble(21300);
            ContentKind = (DragKind)Constants.Get(21308);
            Alignment = (Grade)Constants.Get(21312);
            SelectedIds = new SortedSet<int>();
            // Each flag is true exactly when its looked-up value is nonzero.
            SnappedX = (Constants.Get(21316) != 0);
            SnappedY = (Constants.Get(21320) != 0);
            AltPressed = (Constants.Get(21324) != 0);
            Dragging = (Constants.Get(21328) != 0);
            IsReversed = (Constants.Get(21332) != 0);
            IsArchived = (Constants.Get(21336) != 0);
            ResizeSnapped = (Constants.Get(21340) != 0);
        }

        /// <summary>
        /// Light copy: each item is cloned, and only Mode, BackgroundColor and BackgroundOpacity are carried over. The
        /// selection, the active shapes, the snapshots, the points, the bounds and the flags keep
        /// the constructor's values.
        /// </summary>
        public ChartRenderer Clone()
        {
            ChartRenderer delta = new ChartRenderer();

            // The copy receives each element's Clone() result, taken in Items order, rather than
            // the element itself.
            foreach (DiagramElement myshape in Items)
            {
                InstanceHolder021.Invoke(delta.Items, myshape.Clone());
            }

            delta.Mode = Mode;
            delta.BackgroundColor = BackgroundColor;
            delta.BackgroundOpacity = BackgroundOpacity;
            return delta;
        }

        public ChartRenderer DeepClone()
        {
            ChartRenderer delta = new ChartRenderer();

            foreach (DiagramElement myshape in Items)
            {
                InstanceHolder021.Invoke(delta.Items, myshape.Clone());
            }

            delta.Mode = Mode;
            delta.BackgroundColor = BackgroundColor;
            delta.BackgroundOpacity = BackgroundOpacity;

            // SingletonHolder113.Invoke is called on the copy's new set before the loop passes
            // each of this instance's ids to InstanceHolder033.Invoke. The bool each call returns
            // is not used.
            SingletonHolder113.Invoke(delta.SelectedIds);
            foreach (int i in SelectedIds)
            {
                bool s = InstanceHolder033.Invoke(delta.SelectedIds, i);
            }

            // Beyond what Clone copies, this copies the kind, the alignment, the active objects,
            // the snapshots, the rotation, the points and the bounds. SnappedX, SnappedY,
            // AltPressed, Dragging, IsReversed, IsArchived and ResizeSnapped still keep the
            // constructor's values.
            delta.ContentKind = ContentKind;
            delta.Alignment = Alignment;
            // Without the null checks, Clone would be called on a missing shape or node. With
            // them, a missing one stays null in the copy.
            if (this.ActiveShape != null)
            {
                delta.ActiveShape = this.ActiveShape.Clone();
            }
            else
            {
                delta.ActiveShape = null;
            }

            if (this.ActiveNode != null)
            {
                delta.ActiveNode = this.ActiveNode.Clone();
            }
            else
            {
                delta.ActiveNode = null;
            }


            if (this.ItemSnapshots != null)
            {

                delta.ItemSnapshots = Singleton75.Call();
                foreach (KeyValuePair<int, DiagramElement> kvp in this.ItemSnapshots)
                {
                    Singleton36.Invoke(delta.ItemSnapshots, kvp.Key, kvp.Value.Clone());
                }

            }
            else
            {
                delta.ItemSnapshots = null;
            }

            delta.StoredRotation = StoredRotation;

            delta.StartPoint = StartPoint;
            delta.PreviousPoint = PreviousPoint;
            delta.CurrentPoint = CurrentPoint;
            delta.Bounds = Bounds;

            return delta;
        }

        /// <summary>
        /// Yields an element only when all three checks pass: ContentKind equals one of two
        /// Constants values, SingletonHolder023.Invoke(SelectedIds) equals Constants.Get(17448),
        /// and Heading.Invoke(Items) is greater than Constants.Get(17452). In every other case it
        /// returns null.
        /// </summary>
        public DiagramElement ActiveItem
        {
            get
            {
                if ((int)ContentKind == Constants.Get(17440) || (int)ContentKind == Constants.Get(17444))
                {
                    if (SingletonHolder023.Invoke(SelectedIds) == Constants.Get(17448) && Heading.Invoke(Items) > Constants.Get(17452))
                    {
                        return SharedSingleton91.Invoke(Items, SelectionIndex.Invoke(SelectedIds));
                    }
                }
                return null;
            }
        }

        public string GetContentLabel()
        {
            // The default DragKind yields null, and any kind that matches none of the listed cases
            // also falls through to null.
            if (ContentKind == default(DragKind))
            {
                return null;
            }
            else if ((int)ContentKind == Constants.Get(17456))
            {
                // Yields a fixed resolved string that does not depend on the items.
                return StringTable.Resolve(24647);
            }
            else if ((int)ContentKind == Constants.Get(17460) || (int)ContentKind == Constants.Get(17464))
            {
                // Formats a resolved template through Singleton83.Call, with the text that
                // ActiveItem.Describe() returns as the argument.
                return Singleton83.Call(StringTable.Resolve(24716), ActiveItem.Describe());
            }
            return null;
        }
    }
}
