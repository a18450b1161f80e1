using com.rentalia.common;

namespace com.rentalia.shared
{
	/// <summary>
	/// What the client and server sides share: one JSON factory for every builder.
	/// </summary>
	public class GameServerStateBase
	{
		private static JsonBuilderFactory jsonFactory = new JsonBuilderFactory();

		public static JsonBuilderFactory getJsonFactory()
		{
			return jsonFactory;
		}
	}
}
