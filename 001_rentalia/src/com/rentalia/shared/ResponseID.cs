/*
 * Numeric codes written under the "type" key of each response.
 */
namespace com.rentalia.shared
{
	public class ResponseID
	{
		public const int RESPONSE_OK = 1;
		public const int RESPONSE_ERROR = 2;
	}
}
