using System;
using System.Collections.Generic;

namespace App
{
    /// <summary>
    /// The built-in templates of the shapes and frames lists.
    /// </summary>
    internal static class ItemListFactory
    {
        /// <summary>
        /// One shape for every shape kind that ShapeStyle draws, the frame kinds left out.
        /// </summary>
        public static List<ChartSeries> CreateShapes()
        {
            List<ChartSeries> shapes = new List<ChartSeries>();
            foreach (CommandId kind in Enum.GetValues(typeof(CommandId)))
            {
                if (kind < CommandId.Command20001)
                {
                    shapes.Add(new ChartSeries(kind));
                }
            }
            return shapes;
        }

        /// <summary>
        /// One frame for every frame kind, Command20001 to Command20009.
        /// </summary>
        public static List<PlainFrame> CreateFrames()
        {
            List<PlainFrame> frames = new List<PlainFrame>();
            foreach (CommandId kind in Enum.GetValues(typeof(CommandId)))
            {
                if (kind >= CommandId.Command20001)
                {
                    PlainFrame frame = new PlainFrame();
                    frame.Border = ShapeStyle.CreateForShape(kind);
                    frames.Add(frame);
                }
            }
            return frames;
        }
    }
}
