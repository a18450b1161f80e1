using System;
using System.Diagnostics;

namespace UnityCommon
{
  public static class PlatformUtils
  {
    /// <summary>
    /// Milliseconds since the machine booted, from the monotonic clock.
    /// </summary>
    public static long getUpTime()
    {
      return (long)( Stopwatch.GetTimestamp() * 1000.0 / Stopwatch.Frequency );
    }

    /// <summary>
    /// The clock's step in milliseconds, at least 1.
    /// </summary>
    public static long getUpTimeAccuracy()
    {
      return Math.Max( 1, 1000 / Stopwatch.Frequency );
    }
  }
}
