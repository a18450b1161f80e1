/*
 * Holds the title and description labels of one login entry.
 */
using UnityEngine;

namespace com.rentalia.auth
{
	public class LoginItem : MonoBehaviour
	{
		public UILabel title;
		public UILabel description;
	}
}
