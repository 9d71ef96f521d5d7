/*
 * Turns a TimeSpan into a short display string whose precision follows the smallest nonzero unit
 * among milliseconds, seconds, minutes and hours. GetTimeString picks one of four private
 * formatters, and each trims the hh:mm:ss text from TimeSpan.ToString and appends a looked-up
 * suffix.
 */
using Localization;
using System;
using System.Runtime.CompilerServices;

namespace Vectir.ConfigTreeView
{
  public static class TimeFormatter
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetTimeString(TimeSpan e)
    {
      // Stays null when milliseconds, seconds, minutes and hours are all zero, for example for
      // TimeSpan.Zero.
      string str = null;
      if (e.Milliseconds > 0)
        str = TimeFormatter.FormatMilliseconds(e);
      else if (e.Seconds > 0)
        str = TimeFormatter.FormatSeconds(e);
      else if (e.Minutes > 0)
        str = TimeFormatter.FormatMinutes(e);
      else if (e.Hours > 0)
        str = TimeFormatter.FormatHours(e);
      return str;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string FormatMilliseconds(TimeSpan e)
    {
      string str1 = e.ToString();
      // Cuts the seven-digit fraction down to three, so 00:01:05.2500000 becomes 00:01:05.250;
      // with zero hours, 00: is then stripped to give 01:05.250.
      str1 = str1.Remove(str1.Length - 4);
      str1 = str1.Replace(EmbeddedBlockVerifier.ebbNqkhUT(1052), EmbeddedBlockVerifier.ebbNqkhUT(1056));
      string str2;
      if (e.Hours != 0)
      {
        str2 = EmbeddedBlockVerifier.ebbNqkhUT(1048);
      }
      else
      {
        str1 = str1.Remove(0, 3);
        if (e.Minutes != 0)
        {
          str2 = EmbeddedBlockVerifier.ebbNqkhUT(1060);
        }
        else
        {
          str1 = str1.Remove(0, 3);
          if (e.Seconds != 0)
          {
            str2 = EmbeddedBlockVerifier.ebbNqkhUT(1064);
          }
          else
          {
            // Only milliseconds remain, so the bare count is used.
            str1 = e.Milliseconds.ToString();
            str2 = EmbeddedBlockVerifier.ebbNqkhUT(1068);
          }
        }
      }
      return str1 + str2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string FormatSeconds(TimeSpan e)
    {
      string str1 = e.ToString();
      string str2 = EmbeddedBlockVerifier.ebbNqkhUT(1072);
      if (e.Hours == 0)
      {
        str2 = EmbeddedBlockVerifier.ebbNqkhUT(1076);
        // Drops the zero hour field, so 00:02:03 becomes 02:03; with zero minutes only the seconds
        // count is kept.
        str1 = str1.Remove(0, 3);
        if (e.Minutes == 0)
        {
          str2 = EmbeddedBlockVerifier.ebbNqkhUT(1080);
          str1 = e.Seconds.ToString();
        }
      }
      return str1 + str2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string FormatMinutes(TimeSpan e)
    {
      string str1 = e.ToString();
      string str2 = EmbeddedBlockVerifier.ebbNqkhUT(1084);
      // Removes the :ss field, so 01:30:00 becomes 01:30; with zero hours only the minute count is
      // kept.
      str1 = str1.Remove(str1.Length - 3);
      if (e.Hours == 0)
      {
        str2 = EmbeddedBlockVerifier.ebbNqkhUT(1088);
        str1 = e.Minutes.ToString();
      }
      return str1 + str2;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string FormatHours(TimeSpan e)
    {
      return e.Hours.ToString() + EmbeddedBlockVerifier.ebbNqkhUT(1092);
    }
  }
}
