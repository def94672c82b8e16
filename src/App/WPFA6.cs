using System.Windows;
using System.Windows.Controls;

namespace App
{
    public enum ElementSize
    {
        Unset = 0,
        Small = 1,
        Medium = 2,
        Large = 3,
    }
    /// <summary>
    /// Values are not ordered by location; handle lookups rely on the names, not the numbers.
    /// </summary>
    public enum HitRegion
    {
        ResizeTop = 1,
        ResizeTopRight = 2,
        ResizeRight = 3,
        ResizeBottomRight = 4,
        Rotate = 5,
        Move = 6,
        Skip = 7,
        Pivot = 8,
        ResizeTopLeft = 9,
        None = 10,
        Sweep = 11,
        ResizeBottom = 12,
        Extend = 13,
        ResizeBottomLeft = 14,
    }
    /// <summary>
    /// Used as side-handle list indices in hit-testing, so Off must stay 0 and On 1.
    /// </summary>
    internal enum ToggleState
    {
        Off = 0,
        On = 1,
    }
    internal enum Density
    {
        Low = 1,
        Medium = 2,
        High = 3,
    }
    /// <summary>
    /// Values are saved as integers, so renumbering breaks loading of existing files.
    /// </summary>
    public enum AlignmentMode
    {
        Left = 1,      // left
        Center = 2,      // center
        Right = 3,       // right
        Justify = 4        // justify
    }
    public enum ScaleStep
    {
        Unspecified = -1,
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
    }
}
