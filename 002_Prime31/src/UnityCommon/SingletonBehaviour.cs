using UnityEngine;

namespace UnityCommon.Singleton
{
  /// <summary>
  /// One live instance per type: Instance finds it, or makes a GameObject that holds one and keeps
  /// it across scene loads.
  /// </summary>
  public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
  {
    static T instance;

    public static T Instance
    {
      get
      {
        if ( instance == null )
        {
          instance = FindObjectOfType<T>();
        }
        if ( instance == null )
        {
          GameObject go = new GameObject( typeof( T ).Name );
          DontDestroyOnLoad( go );
          instance = go.AddComponent<T>();
        }
        return instance;
      }
    }

    protected virtual void OnDestroy()
    {
      if ( instance == this )
      {
        instance = null;
      }
    }
  }
}
