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
    /// <summary>
    /// Selection state of a page: Draft nothing selected, Low one item, Medium several items,
    /// High the one selected item in crop mode. Saved as an integer ("psem").
    /// </summary>
    public enum QualityLevel
    {
        Draft = 0,
        Low = 1,
        Medium = 2,
        High = 3,
    }
    /// <summary>
    /// Kind of a page element, saved as an integer ("dobt"): Multiply picture, Darken picture
    /// frame, Overlay collage grid, Lighten shape, Screen text. Normal is the base class only.
    /// </summary>
    public enum BlendMode
    {
        Normal = 0,
        Multiply = 1,
        Darken = 2,
        Overlay = 3,
        Lighten = 4,
        Screen = 5,
    }
    /// <summary>
    /// Page background, saved as an integer ("pbis"): Single transparent, Double the page colour.
    /// </summary>
    public enum ViewMode
    {
        Single = 1,
        Double = 2,
    }
    /// <summary>
    /// Shape kind of a ShapeStyle, saved as an integer ("bdi"); each value is its number.
    /// Command20001 to Command20009 are the picture frame kinds.
    /// </summary>
    public enum CommandId
    {
        Command0 = 0,
        Command1 = 1,
        Command2 = 2,
        Command3 = 3,
        Command4 = 4,
        Command5 = 5,
        Command6 = 6,
        Command7 = 7,
        Command8 = 8,
        Command9 = 9,
        Command10 = 10,
        Command11 = 11,
        Command12 = 12,
        Command13 = 13,
        Command14 = 14,
        Command15 = 15,
        Command16 = 16,
        Command17 = 17,
        Command18 = 18,
        Command19 = 19,
        Command20 = 20,
        Command21 = 21,
        Command22 = 22,
        Command23 = 23,
        Command24 = 24,
        Command25 = 25,
        Command26 = 26,
        Command27 = 27,
        Command28 = 28,
        Command29 = 29,
        Command30 = 30,
        Command31 = 31,
        Command32 = 32,
        Command33 = 33,
        Command34 = 34,
        Command35 = 35,
        Command36 = 36,
        Command37 = 37,
        Command38 = 38,
        Command39 = 39,
        Command40 = 40,
        Command41 = 41,
        Command42 = 42,
        Command43 = 43,
        Command44 = 44,
        Command45 = 45,
        Command46 = 46,
        Command47 = 47,
        Command48 = 48,
        Command49 = 49,
        Command1001 = 1001,
        Command1002 = 1002,
        Command1003 = 1003,
        Command1004 = 1004,
        Command1005 = 1005,
        Command1006 = 1006,
        Command1007 = 1007,
        Command1008 = 1008,
        Command1009 = 1009,
        Command1010 = 1010,
        Command1011 = 1011,
        Command1012 = 1012,
        Command1013 = 1013,
        Command1014 = 1014,
        Command1015 = 1015,
        Command1016 = 1016,
        Command1017 = 1017,
        Command1018 = 1018,
        Command2001 = 2001,
        Command2002 = 2002,
        Command2003 = 2003,
        Command2004 = 2004,
        Command2005 = 2005,
        Command2006 = 2006,
        Command2007 = 2007,
        Command2008 = 2008,
        Command2009 = 2009,
        Command3001 = 3001,
        Command3002 = 3002,
        Command20001 = 20001,
        Command20002 = 20002,
        Command20003 = 20003,
        Command20004 = 20004,
        Command20005 = 20005,
        Command20006 = 20006,
        Command20007 = 20007,
        Command20008 = 20008,
        Command20009 = 20009,
    }
}
