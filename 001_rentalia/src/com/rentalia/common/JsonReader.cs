/*
 * Keeps a JSON string and decodes it afresh on each read. readObject and readArray cast the
 * top-level result and throw InvalidCastException when it is the other kind.
 */
using System.Collections;
using HTTP;

namespace com.rentalia.common
{
	public class JsonReader
	{
		protected string json;
		
		private JsonReader(string json)
		{
			this.json = json;
		}

        public static JsonReader createReader(string json)
        {
            return new JsonReader(json);
        }

		public JsonObject readObject()
		{
			return new JsonObject((Hashtable)JsonSerializer.Decode(json));
		}
		
		public JsonArray readArray()
		{
			return new JsonArray((ArrayList)JsonSerializer.Decode(json));
		}
	}
}
