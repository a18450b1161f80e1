using UnityEngine;

/// <summary>
/// The game's logger; everything goes to the engine's log.
/// </summary>
public static class SOLVEDEXDebug
{
  public static void Log( object message )
  {
    Debug.Log( message );
  }

  public static void LogError( object message )
  {
    Debug.LogError( message );
  }
}
