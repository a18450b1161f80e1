// Stands in for NGUI's EventDelegate: a method of a target MonoBehaviour, called by name.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
	}

	public void Execute()
	{
		target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, null);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list)
		{
			del.Execute();
		}
	}
}
