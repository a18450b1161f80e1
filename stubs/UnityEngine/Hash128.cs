// Stand-in for Unity's Hash128: a 128-bit hash written as 32 hex characters.
using System.Globalization;

namespace UnityEngine
{
    public struct Hash128
    {
        readonly ulong high, low;

        /// <summary>
        /// Private here, unlike Unity's public constructors, so a value comes only from Parse or
        /// default.
        /// </summary>
        Hash128(ulong high, ulong low)
        {
            this.high = high;
            this.low = low;
        }

        public static Hash128 Parse(string hex)
        {
            return new Hash128(ulong.Parse(hex.Substring(0, 16), NumberStyles.HexNumber), ulong.Parse(hex.Substring(16, 16), NumberStyles.HexNumber));
        }

        public override string ToString() { return high.ToString("x16") + low.ToString("x16"); }
        public override bool Equals(object o) { return o is Hash128 h && h == this; }
        public override int GetHashCode() { return (high ^ low).GetHashCode(); }
        public static bool operator ==(Hash128 a, Hash128 b) { return a.high == b.high && a.low == b.low; }
        public static bool operator !=(Hash128 a, Hash128 b) { return !(a == b); }
    }
}
