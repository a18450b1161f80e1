/*
 * Creates fluent builders behind the JsonArrayBuilder and JsonObjectBuilder interfaces. Each
 * builder owns one JsonArray or JsonObject, created in its constructor. Every add writes into it
 * and returns the builder for chaining, and build hands back that same instance rather than a
 * copy.
 */
using System.Collections;

namespace com.rentalia.common
{
	public class JsonBuilderFactory
	{
		
		public JsonBuilderFactory()
		{
		}
		
		public JsonArrayBuilder createArrayBuilder()
		{
			return new JsonArrayBuilderImplementation();
		}
	
		public JsonObjectBuilder createObjectBuilder()
		{
			return new JsonObjectBuilderImplementation();
		}
		
		private class JsonArrayBuilderImplementation : JsonArrayBuilder
		{
			private JsonArray json;

			public JsonArrayBuilderImplementation()
			{
				json = new JsonArray(new ArrayList());
			}

			public JsonArrayBuilder add(string value) 
			{
				json.add(value);
				return this;
			}

			public JsonArrayBuilder add(int value) 
			{
				json.add(value);
				return this;
			}

			public JsonArrayBuilder add(long value) 
			{
				json.add(value);
				return this;
			}

			public JsonArrayBuilder add(bool value) 
			{
				json.add(value);
				return this;
			}

			/// <summary>
			/// Builds the nested builder and stores its underlying collection, so entries added to
			/// that nested builder later still show up here.
			/// </summary>
			public JsonArrayBuilder add(JsonObjectBuilder value) 
			{
				json.add(value.build());
				return this;
			}

			public JsonArrayBuilder add(JsonArrayBuilder value) 
			{
				json.add(value.build());
				return this;
			}

			public JsonArrayBuilder add(JsonObject value) 
			{
				json.add(value);
				return this;
			}
			
			public JsonArrayBuilder add(JsonArray value)
			{
				json.add(value);
				return this;
			}

			/// <summary>
			/// Returns the same JsonArray on every call, so adding after build changes arrays
			/// already handed out.
			/// </summary>
			public JsonArray build() 
			{
				return json;
			}
			
		}
		
		private class JsonObjectBuilderImplementation : JsonObjectBuilder
		{
			private JsonObject json;

			public JsonObjectBuilderImplementation()
			{
				json = new JsonObject();
			}

			/// <summary>
			/// Goes through JsonObject.put, which uses Hashtable.Add, so adding the same name twice
			/// throws ArgumentException.
			/// </summary>
			public JsonObjectBuilder add(string name, string value) 
			{
				json.put(name, value);
				return this;
			}

			public JsonObjectBuilder add(string name, int value) 
			{
				json.put(name, value);
				return this;
			}

			public JsonObjectBuilder add(string name, long value) 
			{
				json.put(name, value);
				return this;
			}

			public JsonObjectBuilder add(string name, bool value) 
			{
				json.put(name, value);
				return this;
			}

			public JsonObjectBuilder add(string name, JsonObjectBuilder value) 
			{
				json.put(name, value.build());
				return this;
			}

			public JsonObjectBuilder add(string name, JsonArrayBuilder value) 
			{
				json.put(name, value.build());
				return this;
			}

			public JsonObjectBuilder add(string name, JsonObject value) 
			{
				json.put(name, value);
				return this;
			}
			
			public JsonObjectBuilder add(string name, JsonArray value)
			{
				json.put(name, value);
				return this;
			}

			/// <summary>
			/// Like the array builder, this returns the one JsonObject the builder keeps filling.
			/// </summary>
			public JsonObject build() 
			{
				return json;
			}
		}
	}
}
