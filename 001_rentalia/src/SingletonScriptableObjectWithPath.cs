using UnityEngine;

/// <summary>
/// A data asset with one shared instance, loaded once from Resources at "Data/" + the type's name.
/// </summary>
public class SingletonScriptableObjectWithPath<T> : ScriptableObject where T : ScriptableObject
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (object.ReferenceEquals(instance, null))
			{
				instance = Resources.Load<T>("Data/" + typeof(T).Name);
			}
			return instance;
		}
	}
}
