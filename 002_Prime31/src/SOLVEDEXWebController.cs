/*
 * Singleton MonoBehaviour that tracks requests and frees their native entries through
 * SOLVEDEXWeb.removeRequest. A coroutine started in Start wakes every 120 seconds and drops
 * requests that finished at least 300 seconds earlier. OnDestroy frees the native entry of every
 * request still tracked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityEngine;

public class SOLVEDEXWebController : SingletonBehaviour<SOLVEDEXWebController>
{
  List<SOLVEDEXWebRequest> requests = new List<SOLVEDEXWebRequest>();

  protected void Start()
  {
    StartCoroutine(CollectDeadConnections());
  }

  public void Add( SOLVEDEXWebRequest request )
  {
    if (!requests.Contains( request ))
      requests.Add( request );
  }

  public void Remove( SOLVEDEXWebRequest request )
  {
    if (requests.Contains( request ))
      requests.Remove( request );
  }

  protected override void OnDestroy()
  {
    for ( int i = 0; i < requests.Count; ++i )
    {
      SOLVEDEXWeb.removeRequest( requests[i].requestId );
    }

    base.OnDestroy();
  }

  /// <summary>
  /// Runs a pass every 120 seconds: each pass starts the next one when it ends.
  /// </summary>
  IEnumerator CollectDeadConnections()
  {
    yield return new WaitForSeconds( 120 );

    for ( int i = 0; i < requests.Count; ++i )
    {
      if (!requests[i].isDone)
        continue;

      // A request finished at 100 s, checked at 350 s, gives 250 < 300 and is kept for a later
      // pass.
      if (Time.time - requests[i].doneTime < 300)
        continue;

      SOLVEDEXWeb.removeRequest( requests[i].requestId );
      // Removing shifts the next element into slot i, and decrementing i makes the loop examine
      // that element rather than skip it.
      requests.RemoveAt( i );
      --i;
    }

    StartCoroutine(CollectDeadConnections());
  }
}
