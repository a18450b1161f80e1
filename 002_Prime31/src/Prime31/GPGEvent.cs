/*
 * Plain data record describing one event and its count, with no logic.
 */
namespace Prime31
{
	public class GPGEvent
	{
		public long count;
		public string eventDescription;
		public string eventId;
		public string imageUrl;
		public string name;
		public bool visible;
	}
}
