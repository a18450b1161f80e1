using System;
using UnityEngine;

/// <summary>
/// A web request that is sent once and then holds its response or the exception that ended it.
/// </summary>
public interface IWebRequest
{
  IWebHeaders headers { get; }
  bool isDone { get; }
  Exception exception { get; set; }
  IWebResponse response { get; set; }

  Coroutine Send( Action<IWebRequest> OnDone );
  Coroutine Send();
}
