/*
 * Defines a drawing element that shows a bitmap inside a rectangular frame, where the image can be
 * offset and scaled relative to the frame separately from the frame itself. PlainPicture hit-tests
 * handles for editing and forwards crop drags to ResizeByHandle. Its Render and HitTestHandle
 * build the same chain of shapes: bounds from GetBounds, a frame rectangle with Y negated, and
 * image bounds from ComputeResizedBounds with the current settings. PictureSettings holds the
 * image id, the cached bitmap, the image size and the offset and scale values. It writes them to a
 * dictionary that is nested under the element's own state and reads them back.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace App
{
    class PlainPicture : DrawingObject
    {
        /// <summary>
        /// CopyStateTo copies field values into the target's own Settings object rather than
        /// sharing this one, so a clone can be edited without touching the original.
        /// </summary>
        public PictureSettings Settings;
        public PlainPicture()
        {
            Settings = new PictureSettings();
        }
        public override bool IsScaledByWidth
        {
            get
            {
                return false;
            }
        }
        public override BlendMode Kind
        {
            get
            {
                return BlendMode.Multiply;
            }
        }
        public override string GetName()
        {
            return "Plain Picture";
        }
        public override DrawingObject Clone()
        {
            PlainPicture copy = new PlainPicture();
            CopyStateTo(copy);
            return copy;
        }
        public override void CopyStateTo(DrawingObject target)
        {
            base.CopyStateTo(target);
            // The target must be a PlainPicture; any other DrawingObject makes this cast throw
            // InvalidCastException.
            Settings.CopyTo(((PlainPicture)target).Settings);
        }
        public override HitRegion HitTestHandle(Vector2D position, double width, double height, Viewport viewport, QualityLevel mode)
        {
            Transform transform = CreateTransform(width, height);
            // The screen point is mapped through the inverse of the element transform, so the
            // handle shapes below can be built in untransformed local coordinates.
            Point point = transform.Inverse.Transform(FlipToScreen(position, width, height));
            Bounds bounds = GetBounds(width, height, viewport);
            // Bounds hold Y pointing up while WPF rects point down, so the top edge Y+Height
            // becomes the rect's top after negation; for Y=10 and Height=30 the rect spans from
            // -40 to -10.
            Rect frameRect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            Bounds imageBounds = ComputeResizedBounds(bounds, Settings);
            Rect imageRect = GetFlippedRect(imageBounds);
            // In Low mode only the frame is tested: corner index 0 to 3 maps to the four resize
            // regions, and the rotate-handle shape maps to ResizeTopLeft.
            if (mode == QualityLevel.Low)
            {
                List<EllipseGeometry> handles = GetCornerHandles(frameRect);
                for (int index = 0; index < handles.Count; index++)
                {
                    EllipseGeometry handle = handles[index];
                    if (handle.FillContains(point))
                    {
                        // An index past 3 matches no case, so the loop just moves on to the next
                        // handle.
                        switch (index)
                        {
                            case 0:
                                return HitRegion.ResizeTop;
                            case 1:
                                return HitRegion.ResizeTopRight;
                            case 2:
                                return HitRegion.ResizeRight;
                            case 3:
                                return HitRegion.ResizeBottomRight;
                        }
                    }
                }
                EllipseGeometry rotateHandle = CreateRotateHandleGeometry(frameRect);
                if (rotateHandle.FillContains(point))
                {
                    return HitRegion.ResizeTopLeft;
                }
            }
            else if (mode == QualityLevel.High)
            {
                // In High mode the frame handles are tested before the image handles, so where the
                // two overlap the frame handle wins; Medium and any other mode hit nothing and
                // return None.
                List<EllipseGeometry> handles = GetCornerHandles(frameRect);
                for (int index = 0; index < handles.Count; index++)
                {
                    EllipseGeometry handle = handles[index];
                    if (handle.FillContains(point))
                    {
                        switch (index)
                        {
                            case 0:
                                return HitRegion.Rotate;
                            case 1:
                                return HitRegion.Move;
                            case 2:
                                return HitRegion.Skip;
                            case 3:
                                return HitRegion.Pivot;
                        }
                    }
                }
                List<EllipseGeometry> imageHandles = GetCornerHandles(imageRect);
                for (int index = 0; index < imageHandles.Count; index++)
                {
                    EllipseGeometry handle = imageHandles[index];
                    if (handle.FillContains(point))
                    {
                        switch (index)
                        {
                            case 0:
                                return HitRegion.ResizeTop;
                            case 1:
                                return HitRegion.ResizeTopRight;
                            case 2:
                                return HitRegion.ResizeRight;
                            case 3:
                                return HitRegion.ResizeBottomRight;
                        }
                    }
                }
            }
            return HitRegion.None;
        }
        public override void Render(ContainerVisual container, double width, double height, Viewport viewport, bool isExport, bool isOverlay, QualityLevel mode, double progressStart, double progressRange, BackgroundWorker worker, DesignProject project)
        {
            // A hidden element adds no visual at all to the container.
            if (!IsVisible) return;
            Transform transform = CreateTransform(width, height);
            Bounds bounds = GetBounds(width, height, viewport);
            Rect frameRect = new Rect(bounds.X, -(bounds.Y + bounds.Height), bounds.Width, bounds.Height);
            Bounds imageBounds = ComputeResizedBounds(bounds, Settings);
            Rect imageRect = GetFlippedRect(imageBounds);
            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext context = visual.RenderOpen())
            {
                // This push is matched by the final Pop, and every push inside is popped before
                // it, so the stack is balanced on each path.
                context.PushTransform(transform);
                BitmapImage image = Settings.GetImage(isExport, project);
                // In the High-mode editor overlay the image is drawn unclipped, so the part that
                // runs outside the frame stays visible while it is being cropped.
                if (!isExport && mode == QualityLevel.High && isOverlay)
                {
                    context.PushOpacity(Opacity);
                    context.DrawImage(image, imageRect);
                    context.Pop();
                }
                else if (!isOverlay)
                {
                    context.PushClip(new RectangleGeometry(frameRect));
                    context.PushOpacity(Opacity);
                    context.DrawImage(image, imageRect);
                    context.Pop();
                    context.Pop();
                }
                if (!isExport && isOverlay)
                {
                    if (mode == QualityLevel.High)
                    {
                        // The shade is a big square, reaching 10000 units each way, minus the
                        // frame. Drawn after the image, it dims at 0.6 alpha every part of the
                        // image that falls outside the frame.
                        Geometry outer = new RectangleGeometry(new Rect(-10000, -10000, 20000, 20000));
                        Geometry inner = new RectangleGeometry(frameRect);
                        Geometry shade = new CombinedGeometry(GeometryCombineMode.Exclude, outer, inner);
                        context.DrawGeometry(new SolidColorBrush(new NormalizedColor(0, 0, 0, 0.6).MediaColor), null, shade);
                        DrawBorder(context, imageRect);
                        // In High mode the corner handles sit on the image rect and the arrow
                        // handles sit on the frame, the same split that HitTestHandle uses.
                        DrawCornerHandles(context, imageRect);
                        DrawArrowHandles(context, frameRect);
                    }
                    if (mode == QualityLevel.Low || mode == QualityLevel.Medium)
                    {
                        DrawBorder(context, frameRect);
                    }
                    if (mode == QualityLevel.Low)
                    {
                        DrawCornerHandles(context, frameRect);
                        DrawRotateHandle(context, frameRect);
                    }
                }
                context.Pop();
            }
            container.Children.Add(visual);
        }
        public override void DragCrop(Vector2D start, Vector2D previous, Vector2D current, double width, double height, Viewport viewport, MouseEventArgs e, DrawingObject target, HitRegion region)
        {
            // The crop drag moves this element, so the points are mapped through target, the copy
            // taken at the press, like the bounds below and the result in ResizeByHandle.
            Transform transform = target.CreateTransform(width, height);
            Point startPoint = transform.Inverse.Transform(FlipToScreen(start, width, height));
            Point previousPoint = transform.Inverse.Transform(FlipToScreen(previous, width, height));
            Point currentPoint = transform.Inverse.Transform(FlipToScreen(current, width, height));
            // After the inverse transform the Y values are negated again, so the three points are
            // back in the Y-up space that Bounds use.
            start = new Vector2D(startPoint.X, -startPoint.Y);
            previous = new Vector2D(previousPoint.X, -previousPoint.Y);
            current = new Vector2D(currentPoint.X, -currentPoint.Y);
            Bounds bounds = target.GetBounds(width, height, viewport);
            // Bounds and image bounds are taken from the press-time copy, so each step of the drag
            // is measured from the state at the press and not from the last step.
            Bounds imageBounds = ComputeResizedBounds(bounds, ((PlainPicture)target).Settings);
            ResizeByHandle(start, previous, current, width, height, viewport, e, target, region, bounds, imageBounds, ((PlainPicture)target).Settings, Settings);
        }
        public override Dictionary<object, object> WriteState(Dictionary<object, object> data, bool isExport)
        {
            base.WriteState(data, isExport);
            // The settings are stored as a nested dictionary under a single key of the element's
            // state.
            data["ioip"] = Settings.ToDictionary(isExport);
            return data;
        }
        public override void ReadState(Dictionary<object, object> data)
        {
            base.ReadState(data);
            PictureSettings settings = new PictureSettings();
            // The nested value must arrive as a JObject, as it does after a JSON parse; if the key
            // is missing this throws KeyNotFoundException.
            settings.ReadState(((JObject)data["ioip"]).ToObject<Dictionary<object, object>>());
            // A fresh instance replaces Settings, so Image stays null; only the id, size, offset
            // and scale are restored.
            Settings = settings;
        }
    }
    public class PictureSettings
    {
        public string ImageId;
        public BitmapImage Image;
        public double OffsetX;
        public double OffsetY;
        public double ScaleX;
        public double ScaleY;
        public Size2D ImageSize = new Size2D(0, 0);
        public PictureSettings()
        {
            OffsetX = 0;
            OffsetY = 0;
            ScaleX = 1;
            ScaleY = 1;
        }
        public void CopyTo(PictureSettings target)
        {
            target.OffsetX = OffsetX;
            target.OffsetY = OffsetY;
            target.ScaleX = ScaleX;
            target.ScaleY = ScaleY;
            target.ImageId = ImageId;
            // Image and ImageSize are class references, so the target ends up sharing the same
            // BitmapImage and Size2D objects as this instance.
            target.Image = Image;
            target.ImageSize = ImageSize;
        }
        public bool HasNoImage
        {
            // Only ImageId counts here; an id with a null Image still counts as having an image.
            get { return ImageId == null; }
        }
        public void FitToFrame(Bounds frame)
        {
            // The frame and image aspect ratios are compared, and the scale is set on whichever
            // axis must shrink. For a 200x100 frame and a 400x100 image, 2 < 4, so ScaleX =
            // 100*2/400 = 0.5 and OffsetX = 0.25, which centres a half-width window. Being
            // doubles, a zero frame height or image size gives infinity or NaN rather than an
            // exception.
            if ((frame.Width / frame.Height) < (ImageSize.Width / ImageSize.Height))
            {
                OffsetY = 0;
                ScaleY = 1;
                ScaleX = (ImageSize.Height * (frame.Width / frame.Height) / ImageSize.Width);
                OffsetX = (1 - ScaleX) * 0.5;
            }
            else
            {
                OffsetX = 0;
                ScaleX = 1;
                // For a 300x100 frame and a 100x100 image: ScaleY = 100*(100/300)/100 ≈ 0.333 and
                // OffsetY ≈ 0.333.
                ScaleY = ImageSize.Width * (frame.Height / frame.Width) / ImageSize.Height;
                OffsetY = (1 - ScaleY) * 0.5;
            }
        }
        public BitmapImage GetImage(bool isExport, DesignProject project)
        {
            if (HasNoImage) return null;
            // The editor uses the cached bitmap, while export reloads the image by its id through
            // the project.
            if (!isExport)
            {
                return Image;
            }
            else
            {
                return project.LoadImageFromTempFile(ImageId);
            }
        }
        public Dictionary<object, object> ToDictionary(bool isExport)
        {
            return WriteState(new Dictionary<object, object>(), isExport);
        }
        public virtual Dictionary<object, object> WriteState(Dictionary<object, object> data, bool isExport)
        {
            if (ImageId != null)
            {
                data["ipii"] = ImageId;
            }
            else
            {
                // The key is removed when there is no id, so a dictionary that is reused doesn't
                // keep an old id; ReadState turns a missing key back into null.
                data.Remove("ipii");
            }
            data["ipoi"] = CodeFormatter.SizeToDictionary(ImageSize);
            data["ipsx"] = OffsetX;
            data["ipsy"] = OffsetY;
            data["ipvwsf"] = ScaleX;
            data["ipvhsf"] = ScaleY;
            return data;
        }
        public virtual void ReadState(Dictionary<object, object> data)
        {
            if (data.ContainsKey("ipii"))
            {
                ImageId = (string)data["ipii"];
            }
            else
            {
                ImageId = null;
            }
            if (data.ContainsKey("ipoi"))
            {
                ImageSize = CodeFormatter.SizeFromDictionary(((JObject)data["ipoi"]).ToObject<Dictionary<object, object>>());
            }
            else
            {
                // A missing size key leaves ImageSize null, not the 0x0 value the field starts
                // with.
                ImageSize = null;
            }
            OffsetX = Convert.ToDouble(data["ipsx"]);
            OffsetY = Convert.ToDouble(data["ipsy"]);
            ScaleX = Convert.ToDouble(data["ipvwsf"]);
            ScaleY = Convert.ToDouble(data["ipvhsf"]);
        }
    }
    /// <summary>
    /// A mutable reference type, so a Vector2D passed around is shared unless a new one is built,
    /// as DragCrop does.
    /// </summary>
    public class Vector2D
    {
        public double X;
        public double Y;
        public Vector2D(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }
    }
    /// <summary>
    /// In this file Y is measured upward, as the negation in HitTestHandle, Render and DragCrop
    /// shows.
    /// </summary>
    public class Bounds
    {
        public double X;
        public double Y;
        public double Width;
        public double Height;
        public Bounds(double X, double Y, double Width, double Height)
        {
            this.X = X;
            this.Y = Y;
            this.Width = Width;
            this.Height = Height;
        }
    }
    /// <summary>
    /// A reference type, so copies made by PictureSettings.CopyTo share one instance.
    /// </summary>
    public class Size2D
    {
        public double Width;
        public double Height;
        public Size2D(double width, double height)
        {
            Width = width;
            Height = height;
        }
    }
}
