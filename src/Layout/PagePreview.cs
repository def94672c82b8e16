using System.Windows;
using System.Windows.Media;
namespace Layout
{
    public class PagePreview : System.Windows.FrameworkElement
    {
        public int PageIndex;
        public DiagramElement Layout;
        public Document Document;
        private VisualCollection visuals;
        /// <summary>
        /// Stores the layout, the document whose options size the page and the page index, and
        /// creates the visual collection whose parent is this element.
        /// </summary>
        public PagePreview(DiagramElement layout, Document document, int pageIndex)
        {
            this.Layout = layout;
            this.Document = document;
            this.PageIndex = pageIndex;
            this.visuals = new VisualCollection(this);
        }
        /// <summary>
        /// Each render builds a fresh root visual, with a background layer for one layout kind and
        /// the layout's drawing scaled to fit the element, then adds it to the visual collection.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            SharedSingleton21.Invoke(this.visuals);
            DrawingVisual root = InstanceHolder086.Get();
            VisualAppender.Invoke(root, InstanceHolder016.Get(new Rect(Constants.GetDouble(5524), Constants.GetDouble(5532), SingletonHolder40.Get(this), FlowMarker.Get(this))));
            double spacedLength;
            double extent;
            double ratio;
            double width;
            double pageWidth;
            double pageHeight;
            double height;
            Point location;
            Transform transform;
            ContainerVisual container;
            // The background layer is built only when the layout's Kind equals this constant.
            if ((int)this.Layout.Kind == Constants.Get(5540))
            {
                DrawingVisual background = InstanceHolder086.Get();
                DrawingContext context = Cadence.Invoke(background);
                // The finally passes the context to Singleton89 even if the drawing call throws,
                // whenever the context is non-null.
                try
                {
                    PanelSlot.Invoke(context, BrushCache.Get(ImageLoader.Get()), null, new Rect(Constants.GetDouble(5544), Constants.GetDouble(5552), SingletonHolder40.Get(this), FlowMarker.Get(this)));
                }
                finally
                {
                    if (context != null)
                    {
                        Singleton89.Invoke(context);
                    }
                }
                InstanceHolder079.Invoke(KernelSize.Invoke(root), background);
            }
            spacedLength = this.Layout.GetSpacedLength(Document.options.Width, Document.options.Height, Document.options);
            extent = this.Layout.GetExtent(Document.options.Width, Document.options.Height, Document.options);
            // For example, a spaced length of 200 over an extent of 100 gives a ratio of 2.
            ratio = spacedLength / extent;
            // This picks which side limits the fit. With a ratio of 2, values of 300 and 100 give
            // 3, which exceeds 2, so height is 100 and width is 200.
            if (SingletonHolder40.Get(this) / FlowMarker.Get(this) > ratio)
            {
                height = FlowMarker.Get(this);
                width = height * ratio;
            }
            else
            {
                width = SingletonHolder40.Get(this);
                height = width * (Constants.GetDouble(5560) / ratio);
            }
            // This scales the options width by the fitted width over the spaced length. Width 200,
            // spaced length 200 and options width 50 give 50.
            pageWidth = width / spacedLength * Document.options.Width;
            // The casts make this a floating-point division, so the page keeps the options' aspect
            // without truncation.
            pageHeight = pageWidth * ((double)Document.options.Height / (double)Document.options.Width);
            location = DiagramElement.ToScreenPoint(this.Layout.GetLocation(pageWidth, pageHeight), pageWidth, pageHeight);
            // The offsets combine the space left around the fitted size with the location's
            // coordinates.
            transform = CursorKind.Get((SingletonHolder40.Get(this) - width) * Constants.GetDouble(5568) - (InstanceHolder094.Get(ref location) - width * Constants.GetDouble(5576)), (FlowMarker.Get(this) - height) * Constants.GetDouble(5584) - (PointYReader.Get(ref location) - height * Constants.GetDouble(5592)));
            container = SingletonHolder61.Get();
            SingletonHolder80.Invoke(container, transform);
            if (this.Layout != null)
            {
                this.Layout.Render(container, pageWidth, pageHeight, Document.options, Constants.Get(5600) != 0, Constants.Get(5604) != 0, (DragKind)Constants.Get(5608), Constants.GetDouble(5612), Constants.GetDouble(5620), null, Document);
            }
            // The container goes under the root, and the root then goes into the collection that
            // the two overrides below report.
            InstanceHolder079.Invoke(KernelSize.Invoke(root), container);
            InstanceHolder079.Invoke(this.visuals, root);
        }
        protected override int VisualChildrenCount
        {
            get
            {
                return InstanceHolder45.Invoke(this.visuals);
            }
        }
        protected override Visual GetVisualChild(int index)
        {
            return Singleton41.Invoke(this.visuals, index);
        }
    }
}
