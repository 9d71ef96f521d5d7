/*
 * Numeric IDs for the slideshow start and finish events.
 */
namespace PowerPointPlugin.Events
{
  public class EventID
  {
    public const int SLIDE_SHOW_START = 0;
    public const int SLIDE_SHOW_FINISH = 1;
  }
}
