/*
 * Defines layout and appearance option enumerations, each with explicit values starting at zero,
 * so the zero member is the default of any unassigned field.
 */
namespace RemoteDesigner.Controls.Layout
{
  public enum BackgroundTransparencyOption
  {
    Transparent = 0,
    NotTransparent = 1
  }

  public enum HorizontalAlignmentOption
  {
    /// <summary>
    /// None is zero, so a default-initialized field holds None rather than Left.
    /// </summary>
    None = 0,
    Left = 1,
    Center = 2,
    Right = 3,
    Stretch = 4
  }
  public enum ImageResizeOption
  {
    None = 0,
    Down = 1,
    UpAndDown = 2
  }

  public enum OrientationOption
  {
    Horizontal = 0,
    Vertical = 1
  }

  public enum RepeatOption
  {
    NoRepeat = 0,
    Repeat = 1
  }

  public enum TextEffects
  {
    None = 0,
    DropShadow = 1,
    Embossed = 2
  }

  public enum VerticalAlignmentOption
  {
    None = 0,
    Top = 1,
    Center = 2,
    Bottom = 3,
    Stretch = 4
  }

  /// <summary>
  /// Explicit values run from 0 to 9 without gaps.
  /// </summary>
  public enum ItemsSourceType
  {
    HorizontalAlignmentOptions = 0,
    VerticalAlignmentOptions = 1,
    RepeatOptions = 2,
    MIDPFontFaceOptions = 3,
    MIDPFontSizeOptions = 4,
    MIDPFontWeightOptions = 5,
    MIDPFontStyleOptions = 6,
    TextAlignmentOptions = 7,
    OrientationOptions = 8,
    ColorOptions =9
  }
}
