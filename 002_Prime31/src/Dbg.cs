using UnityEngine;

public static class Dbg
{
  public static void Print( string message )
  {
    Debug.Log( message );
  }

  /// <summary>
  /// Logs the message as an error when the condition fails; it does not stop the caller.
  /// </summary>
  public static void Assert( bool condition, string message )
  {
    if ( !condition )
    {
      Debug.LogError( message );
    }
  }
}
