/*
 * Wraps a UnityWebRequest behind IWebRequest. Constructors record the method, URL, body and
 * headers. Send stores an optional callback and runs the Start coroutine on the controller
 * singleton. That coroutine builds the UnityWebRequest, applies headers, attaches a raw body for
 * POST and waits for the transfer. It then sets isDone and doneTime, wraps the result in a
 * Response, disposes the UnityWebRequest and finally invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityCommon.Singleton;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Request sent through UnityWebRequest, with its coroutine hosted on the SOLVEDEXWebController
/// singleton.
/// </summary>
public class SOLVEDEXWebRequest : IWebRequest
{
  string method;
  string url;
  /// <summary>
  /// This is the body used when no constructor supplies one: a single zero byte, which is what a
  /// POST built with the two-argument constructor uploads.
  /// </summary>
  byte[] postData = new byte[1];

  public long requestId;

  RequestHeaders _headers = new RequestHeaders();
  public IWebHeaders headers { get { return _headers; } }

  UnityWebRequest www;

  Action<IWebRequest> onDone;
  public bool isDone { get; private set; }
  public float doneTime;
  public Exception exception { get; set; }
  public IWebResponse response { get; set; }

  //--------------------------------------------------
  // Constructor(s)
  //--------------------------------------------------
  public SOLVEDEXWebRequest( string method, string url )
  {
    this.method = method;
    this.url = url;
  }

  public SOLVEDEXWebRequest( string url, WWWForm form )
  {
    method = "POST";
    this.url = url;
    postData = form.data;
    foreach ( string key in form.headers.Keys )
    {
      headers.Add( key, form.headers[ key ] );
    }
  }

  public SOLVEDEXWebRequest( string method, string url, byte[] bytes )
  {
    this.method = method;
    this.url = url;
    postData = bytes;
  }

  //--------------------------------------------------
  // Static Methods
  //--------------------------------------------------
  public static long GetResponseCode( UnityWebRequest request )
  {
    return request.responseCode;
  }

  /// <summary>
  /// The method takes the second space-separated token, so "HTTP/1.1 404 Not Found" gives 404. It
  /// logs an error and returns 0 when there are fewer than two tokens or the token is not an
  /// integer.
  /// </summary>
  public static int ParseResponseCode( string statusLine )
  {
    int status = 0;
    string[] parts = statusLine.Split(' ');
    if (parts.Length < 2)
    {
      Debug.LogError( "invalid response status: " + statusLine );
    }
    else if (!int.TryParse(parts[1], out status))
    {
      Debug.LogError("invalid response code: " + parts[1]);
    }
    return status;
  }

  // storing the callback and starting the Send() coroutine
  public Coroutine Send(Action<IWebRequest> OnDone)
  {
    onDone = OnDone;
    return Send();
  }

  // starting Send() coroutine
  public Coroutine Send()
  {
    // The coroutine is hosted by the controller singleton because this class is not a
    // MonoBehaviour and cannot start one itself.
    return SOLVEDEXWebController.Instance.StartCoroutine( Start() );
  }

  IEnumerator Start()
  {
    www = new UnityWebRequest( url, method );
    www.downloadHandler = new DownloadHandlerBuffer();

    foreach( KeyValuePair<string, string> pair in _headers )
    {
      www.SetRequestHeader( pair.Key, pair.Value );
    }

    // Only POST gets an upload handler. Any other method, PUT included, sends no body.
    switch( method )
    {
      case "POST":
        UploadHandlerRaw up = new UploadHandlerRaw( postData );
        // The lookup is case-sensitive, because RequestHeaders uses the default string comparer,
        // so a key spelled "content-type" is not found.
        if( _headers.ContainsKey( "Content-Type" ) )
        {
          up.contentType = _headers[ "Content-Type" ];
        }
        www.uploadHandler = up;
        break;
      case "GET":
        break;
    }

    // Yielding the send operation suspends the coroutine until the transfer ends. The lines after
    // it run only once that has happened.
    yield return www.Send();
    isDone = true;
    doneTime = Time.time;

    response = new Response( www )
    {
      Bytes = ( www.downloadHandler.data != null ) ? www.downloadHandler.data : new byte[ 0 ],
      headers = new ResponseHeaders( www ),
      status = GetResponseCode( www )
    };
    www.Dispose();

    // The callback runs after isDone and response are set, so it can read both.
    if ( onDone != null )
    {
      onDone( this );
    }
  }

  //--------------------------------------------------
  // Headers from UnityWebRequest
  //--------------------------------------------------
  public class ResponseHeaders : IWebHeaders
  {
    Dictionary< string, string > headers = new Dictionary< string, string >();

    public ResponseHeaders( UnityWebRequest www )
    {
      if( www != null && www.GetResponseHeaders() != null )
      {
        foreach( KeyValuePair< string, string > pair in www.GetResponseHeaders() )
        {
          // Keys are stored lowercased so that Get matches names regardless of case.
          headers.Add( pair.Key.ToLowerInvariant(), pair.Value );
        }
      }
    }

    public void Add( string name, string value )
    {
      // Response headers are read-only, so any attempt to add one throws.
      throw new NotSupportedException();
    }

    public string Get( string key )
    {
      string value = string.Empty;
      // On a miss, TryGetValue assigns null over the string.Empty default, so an absent header
      // returns null, not an empty string.
      headers.TryGetValue( key.ToLowerInvariant(), out value );

      return value;
    }
  }

  //--------------------------------------------------
  // Headers we send to Unity Web Request
  //--------------------------------------------------
  public class RequestHeaders : Dictionary<string, string>, IWebHeaders
  {
    public void Add( string name, string value )
    {
      // Dictionary.Add throws ArgumentException if the same name is added twice.
      base.Add( name, value );
    }

    public string Get( string key )
    {
      string value = string.Empty;
      // As in ResponseHeaders, a missing key yields null because the out parameter is overwritten.
      TryGetValue( key, out value );

      return value;
    }
  }

  //--------------------------------------------------
  // Actual UnityWebRespond Class
  //--------------------------------------------------
  public class Response : IWebResponse
  {
    public byte[] Bytes { get; set; }
    public IWebHeaders headers { get; set; }
    public long status { get; set; }

    public Response(UnityWebRequest www)
    {
      headers = new ResponseHeaders( www );
    }
  }
}
