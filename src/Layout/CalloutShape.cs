/*
 * Keeps keyed lookup tables for a callout shape: Register methods fill color, title and
 * fallback-title dictionaries under the keys "", "CENTER", "LEFT" and "RIGHT", plus frame readings
 * in Frames. The getters then read those tables back by fixed keys, so each getter needs its
 * matching Register method to have run first.
 */
using System.Collections.Generic;
using System.Windows;
namespace Layout {
 internal partial class CalloutShape 
 {
  public HandleKind Kind  = (HandleKind)ValueTable.Get(16008);
  public bool IsFilled;
  public bool IsDashed;
  public double OffsetX = ValueTable.GetDouble(16012);
  public double OffsetY = ValueTable.GetDouble(16020);
  /// <summary>
  /// Static, so it is read from ValueTable once for the type and shared by every instance.
  /// </summary>
  public static double MinZoom = ValueTable.GetDouble(16028);
  public Dictionary<string, RgbaColor> Attributes = new Dictionary<string, RgbaColor>();
  public Dictionary<string, Reading> Frames = new Dictionary<string, Reading>();
  public Dictionary<string, string> TitleMap = new Dictionary<string, string>();
  public Dictionary<string, string> FallbackTitles = new Dictionary<string, string>();
  /// <summary>
  /// Returns its first argument and ignores the second, so every fallback title registered below
  /// equals the title string passed first.
  /// </summary>
  public static string PickFirst(string first, string second) {
   return first;
  }
  public void RegisterFirstPage() {
    // Each page method writes the same key into Attributes, TitleMap and FallbackTitles, which
    // keeps the three tables keyed alike; the color takes four consecutive ValueTable doubles.
    SharedSingleton06.Insert(Attributes, string.Empty, new RgbaColor(ValueTable.GetDouble(9960), ValueTable.GetDouble(9968), ValueTable.GetDouble(9976), ValueTable.GetDouble(9984)));
    InstanceHolder41.Insert(TitleMap, string.Empty, string.Empty);
    InstanceHolder41.Insert(FallbackTitles, string.Empty, PickFirst(string.Empty, null));
  }
  public void RegisterSecondPage() {
    SharedSingleton06.Insert(Attributes, "CENTER", new RgbaColor(ValueTable.GetDouble(9992), ValueTable.GetDouble(10000), ValueTable.GetDouble(10008), ValueTable.GetDouble(10016)));
    InstanceHolder41.Insert(TitleMap, "CENTER", string.Empty);
    InstanceHolder41.Insert(FallbackTitles, "CENTER", PickFirst(string.Empty, null));
  }
  public void RegisterThirdPage() {
    SharedSingleton06.Insert(Attributes, "LEFT", new RgbaColor(ValueTable.GetDouble(10024), ValueTable.GetDouble(10032), ValueTable.GetDouble(10040), ValueTable.GetDouble(10048)));
    InstanceHolder41.Insert(TitleMap, "LEFT", string.Empty);
    InstanceHolder41.Insert(FallbackTitles, "LEFT", PickFirst(string.Empty, null));
  }
  public void RegisterFourthPage() {
    SharedSingleton06.Insert(Attributes, "RIGHT", new RgbaColor(ValueTable.GetDouble(10056), ValueTable.GetDouble(10064), ValueTable.GetDouble(10072), ValueTable.GetDouble(10080)));
    InstanceHolder41.Insert(TitleMap, "RIGHT", string.Empty);
    InstanceHolder41.Insert(FallbackTitles, "RIGHT", PickFirst(string.Empty, null));
  }
  public void RegisterFrame() {
    // GetBorderWidth, GetFrameY and GetFrameScale read this empty-key entry, so it must be registered
    // before they are called.
    SingletonHolder37.Insert(Frames, string.Empty, new Reading(12.0, 12.0, 12.0, true, string.Empty, PickFirst(string.Empty, null)));
  }
  /// <summary>
  /// Adds a second frame key; the Read methods below reach it only when given this key, and its
  /// last Reading argument is the key itself via PickFirst.
  /// </summary>
  public void RegisterExtraFrame() {
    SingletonHolder37.Insert(Frames, "TOUCHINGTHEVOID", new Reading(12.0, 12.0, 12.0, true, "TOUCHINGTHEVOID", PickFirst("TOUCHINGTHEVOID", null)));
  }
  /// <summary>
  /// Reads the "CENTER" entry from RegisterSecondPage; GetFirstBounds, GetStrokeColor and
  /// GetFourthBounds read the entries of the first, third and fourth page methods.
  /// </summary>
  public RgbaColor GetFillColor() {
   return ThemeSlot.GetValue(Attributes, "CENTER");
  }
  public RgbaColor GetFirstBounds() {
   return ThemeSlot.GetValue(Attributes, string.Empty);
  }
  public RgbaColor GetStrokeColor() {
   return ThemeSlot.GetValue(Attributes, "LEFT");
  }
  public RgbaColor GetFourthBounds() {
   return ThemeSlot.GetValue(Attributes, "RIGHT");
  }
  /// <summary>
  /// The "" key here is the same key as string.Empty in RegisterFrame.
  /// </summary>
  public double GetBorderWidth() {
   return GetParameterValue("");
  }
  public double GetFrameY() {
   return ReadFrameY("");
  }
  public double GetFrameScale() {
   return ReadFrameScale("");
  }
  /// <summary>
  /// The value comes from ThirdValue, while ReadFrameY and ReadFrameScale read FirstValue and SecondValue.
  /// </summary>
  public double GetParameterValue(string key) {
   return InstanceHolder007.GetValue(Frames, key).ThirdValue;
  }
  public double ReadFrameY(string key) {
   return InstanceHolder007.GetValue(Frames, key).FirstValue;
  }
  public double ReadFrameScale(string key) {
   return InstanceHolder007.GetValue(Frames, key).SecondValue;
  }
  /// <summary>
  /// Both registered frames pass true here, so this returns true for either key.
  /// </summary>
  public bool ReadFrameVisible(string key) {
   return InstanceHolder007.GetValue(Frames, key).IsEnabled;
  }
 }
}
