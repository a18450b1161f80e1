/*
 * Collects ResponseData entries, including ResponseError records made by addError. toJson turns
 * them into a JSON array of their objects, in the order they were added.
 */
using System.Collections.Generic;
using com.rentalia.common;

namespace com.rentalia.shared
{
	//Base class for sent responses
	public class ResponseBase
	{
		private JsonBuilderFactory JsonFactory = new JsonBuilderFactory();
		protected List<ResponseData> responses = new List<ResponseData>();

		public void addResponse(ResponseData response)
		{
			responses.Add(response);
		}
		
		public void addError(int errorId, string errorMsg)
		{
			ResponseError error = new ResponseError();
			error.errorId = errorId;
			error.message = errorMsg;
			addResponse(error);
		}
		
		public virtual JsonArrayBuilder toJson()
		{
			JsonArrayBuilder jsonArray = JsonFactory.createArrayBuilder();
			
			foreach(ResponseData data in responses)
			{
				// Each subclass's toJson decides the fields, and the array builder builds that
				// object immediately.
				jsonArray.add(data.toJson());
			}
			
			return jsonArray;
		}
    }
}
