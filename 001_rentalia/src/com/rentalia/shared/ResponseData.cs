/*
 * Base for response payloads. toJson starts an object holding the subclass's responseType under
 * "type" for overrides to extend, and fromJson does nothing unless overridden.
 */
using com.rentalia.common;

namespace com.rentalia.shared
{
	public abstract class ResponseData
	{
		public const string RESPONSE_TYPE_KEY = "type";
		
		public abstract int responseType();
		
		JsonBuilderFactory JsonFactory = new JsonBuilderFactory();

		public virtual void fromJson(JsonObject jsonData)
		{
		}
		
		public virtual JsonObjectBuilder toJson()
		{
			JsonObjectBuilder jsonData = JsonFactory.createObjectBuilder();
			jsonData.add(RESPONSE_TYPE_KEY, responseType());
			return jsonData;
		}
	}
}
