/*
 * Two-value enumeration; an unassigned field defaults to BlueRed, value zero.
 */
namespace RemoteDesigner.Controls
{
  public enum AdornerType
  {
    BlueRed,
    YellowGreen
  }
}
