using System;
using UnityEngine;
using UnityCommon;

namespace com.rentalia.common
{
    /// <summary>
    /// Timestamp in milliseconds, since addSeconds multiplies by 1000 and elapsedSeconds divides by
    /// it. A value of 0 marks an invalid time.
    /// </summary>
    [Serializable]
    public struct ServerTime
    {
        public const string TIME_KEY = "time";

        [SerializeField]
        private long t;

        public ServerTime(long t)
        {
            this.t = t;
        }

        public ServerTime(ServerTime sometime)
        {
            t = sometime.t;
        }

        public static ServerTime InvalidTime()
        {
            return new ServerTime(0);
        }

        public void write(IByteBuf buf)
        {
            buf.writeLong(t);
        }

        public void read(IByteBuf buf)
        {
            t = buf.readLong();
        }

        public void write2ints(int[] halves)
        {
            // Splits into the high and low 32 bits. Example: 0x100000005 gives [1, 5].
            halves[0] = (int)((t >> 32) & 0x00000000FFFFFFFF);
            halves[1] = (int)(t & 0x00000000FFFFFFFF);
        }

        public void read2ints(int[] halves)
        {
            // The low half is masked so sign extension of a negative int cannot overwrite the high
            // bits. A halves[1] of -1 contributes only 0xFFFFFFFF.
            t = ((long)halves[0] << 32) | ((long)halves[1] & 0x00000000FFFFFFFF);
        }
        
        public long getLong()
        {
            return t;
        }

        public long elapsedSeconds(ServerTime t2)
        {
            // Integer division truncates toward zero: 2999 ms gives 2 and -1500 ms gives -1.
            return (t2.t - t) / 1000;
        }

        public long elapsedTime(ServerTime t2)
        {
            return t2.t - t;
        }

        public void addTime(ServerTime t2)
        {
            t += t2.t;
        }

        public void addTime(long t2)
        {
            t += t2;
        }

        public void addSeconds(int seconds)
        {
            // 1000L keeps the product in long. An int product would overflow above 2147483
            // seconds.
            t += seconds * 1000L;
        }

        /////////////////////////
        //internal CSharp stuff//
        /////////////////////////
        public void internalSetTime(long newTime)
        {
            t = newTime;
        }
        public void internalSetTime(double newTime)
        {
            // The fractional milliseconds are truncated.
            t = (long)newTime;
        }
        public void internalSetSeconds(long newTime)
        {
            t = newTime * 1000;
        }

        public bool isValid()
        {
            return t != 0;
        }

        /// <summary>
        /// Comparing with null is true only for an invalid time of 0, so "time == null" tests
        /// validity.
        /// </summary>
        public static bool operator ==(ServerTime a, Nullable<ServerTime> b)
        {
            //some weirdness here with how these are compared to null and such..
            //'a' should be non null cause it's a struct i think..
            if (b.HasValue)
            {
                return a.t == b.Value.t;
            }

            return a.t == 0;
        }
        public static bool operator !=(ServerTime a, Nullable<ServerTime> b)
        {
            //some weirdness here with how these are compared to null and such..
            //'a' should be non null cause it's a struct i think..
            if (b.HasValue)
            {
                return a.t != b.Value.t;
            }

            return a.t != 0;
        }
    }
}
