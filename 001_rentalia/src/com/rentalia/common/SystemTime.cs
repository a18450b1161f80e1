/*
 * Returns a millisecond clock that never goes backward: the uptime at the last anchor plus the
 * wall-clock time elapsed since that anchor. All state is static and shared by every caller.
 */
using System;
using UnityCommon;
namespace com.rentalia.common
{
    public class SystemTime
    {
        private static long lastSyncedBoot = Int64.MinValue;
        private static long lastSyncedClock = Int64.MinValue;
        private static long lastClock = Int64.MinValue;
        private static long skipTime = 0;

        private static DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long GetTimeInMs()
        {
            return (long)(DateTime.UtcNow - epoch).TotalMilliseconds;
        }

        public static long GetTimeSinceBoot()
        {
            long timeSinceLastResync = GetTimeInMs() - lastSyncedClock;

            long synced_time = timeSinceLastResync + lastSyncedClock;

            long cur_time = PlatformUtils.getUpTime();
            long diff = cur_time - lastSyncedBoot;

            // Allow system time to drift
            if (Math.Abs(timeSinceLastResync - diff) > 5000 + (2 * PlatformUtils.getUpTimeAccuracy()))
            {
                // Drift beyond 5000 ms plus twice the uptime accuracy re-anchors both clocks. For
                // example, a 60000 ms wall-clock jump against 3000 ms of uptime resets both
                // anchors to now and makes timeSinceLastResync 0.
                lastSyncedClock = synced_time;
                lastSyncedBoot = cur_time;
                timeSinceLastResync = synced_time - lastSyncedClock;
            }

            long time = lastSyncedBoot + timeSinceLastResync + skipTime;

            if (time >= lastClock)
            {
                lastClock = time;
            }
            else
            {
                // A result below the last one is never returned. The shortfall is added to
                // skipTime so later results resume from lastClock: a time of 900 against a
                // lastClock of 1000 adds 100.
                skipTime -= time - lastClock;
            }

            return lastClock;
        }
    }
}
