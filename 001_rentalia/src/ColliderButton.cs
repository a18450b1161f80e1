/*
 * Runs the delegates listed in onClick when OnClick is invoked; subclasses can override OnClick to
 * add behavior.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderButton : MonoBehaviour
{
	[HideInInspector]
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick ()
    {
		EventDelegate.Execute(onClick);
	}
}
