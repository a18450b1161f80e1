/*
 * Plain record of a leaderboard's title, id, icon URL and order.
 */
namespace Prime31
{
	public class GPGLeaderboardMetadata
	{
		public string title;
		public double order;
		public string leaderboardId;
		public string iconUrl;
	}
}
