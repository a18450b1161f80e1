using UnityEngine;

namespace socialmanager
{
	/// <summary>
	/// The main menu's social center, handed on to the settings menu.
	/// </summary>
	public class SocialCenter : MonoBehaviour
	{
	}
}
