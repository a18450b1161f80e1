/*
 * Error response. The base toJson tags it with code 2, then errorId and errorMsg are added, and
 * fromJson reads the same two keys back.
 */
using com.rentalia.common;

namespace com.rentalia.shared
{
	public class ResponseError : ResponseData
	{
		public const int responseCode = ResponseID.RESPONSE_ERROR;
		
		public const string RESPONSE_ERROR_ID_KEY = "errorId";
		public const string RESPONSE_ERROR_MSG_KEY = "errorMsg";
		
		public int errorId;
		public string message = "";
		
		public override int responseType()
		{
			return responseCode;
		}
		
		public override void fromJson(JsonObject jsonData)
		{
			errorId = jsonData.getInt(RESPONSE_ERROR_ID_KEY);
			// Through JsonObject's Convert calls, a missing errorMsg becomes an empty string and a
			// missing errorId becomes 0.
			message = jsonData.getString(RESPONSE_ERROR_MSG_KEY);
		}
		
		public override JsonObjectBuilder toJson()
		{
			JsonObjectBuilder jsonData = base.toJson();
			jsonData.add(RESPONSE_ERROR_ID_KEY, errorId);
			jsonData.add(RESPONSE_ERROR_MSG_KEY, message);
			return jsonData;
		}
	}
}
