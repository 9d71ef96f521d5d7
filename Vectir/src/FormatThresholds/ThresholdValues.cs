/*
 * Holds five integer limits, which the static constructor assigns before the class is first used.
 */
using System.Runtime.CompilerServices;

namespace FormatThresholds
{
  internal static class ThresholdValues
  {
    public static int MillisecondsLimit;
    public static int SecondsLimit;
    public static int MinutesLimit;
    public static int HoursLimit;
    public static int MaxStandardNameLength;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static ThresholdValues()
    {
      // The fields are not readonly, so code in the assembly may later replace these starting
      // values.
      MillisecondsLimit = 40;
      SecondsLimit = 6;
      MinutesLimit = 100;
      HoursLimit = 100;
      MaxStandardNameLength = 64;
    }
  }
}
