/*
 * Holds one decoded JSON number as object and converts it on demand with the invariant culture; an
 * out-of-range value throws, e.g. 3000000000 through intValue.
 */
using System;
using System.Globalization;

namespace com.rentalia.common
{
	public class JsonNumber
	{
		protected object obj;
		
		public JsonNumber (object o)
		{
			obj = o;
		}
		
		public double doubleValue()
		{
			return Convert.ToDouble(obj, CultureInfo.InvariantCulture);
		}
		
		public int intValue()
		{
			return Convert.ToInt32(obj, CultureInfo.InvariantCulture);
		}
		
		public long longValue()
		{
			return Convert.ToInt64(obj, CultureInfo.InvariantCulture);
		}
	}
}
