/*
 * Integer command IDs for PowerPointController.RunStandardCommand, grouped by hundreds: 0–6 load
 * and navigation, 100–104 display, 200–202 pointer.
 */
namespace PowerPointPlugin.Commands
{
  public class CommandID
  {
    /// <summary>
    /// RunStandardCommand has no case for this ID, so it returns false.
    /// </summary>
    public const int LOAD_PRESENTATION = 0;
    public const int RUN_SLIDE_SHOW = 1;
    public const int EXIT_SLIDE_SHOW = 2;
    public const int NEXT_SLIDE = 3;
    public const int PREVIOUS_SLIDE = 4;
    public const int FIRST_SLIDE = 5;
    public const int LAST_SLIDE = 6;

    public const int TOGGLE_FULL_SCREEN = 100;
    public const int TOGGLE_BLACK_SCREEN = 101;
    public const int TOGGLE_WHITE_SCREEN = 102;
    public const int ZOOM_IN = 103;
    public const int ZOOM_OUT = 104;

    public const int SHOW_PEN_POINTER = 200;
    public const int SHOW_ARROW_POINTER = 201;
    public const int SHOW_HIDE_POINTER = 202;
  }
}
