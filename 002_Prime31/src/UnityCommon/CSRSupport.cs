/*
 * Builds a support ticket as JSON and posts it. SendCSRData packs each listed file and each manual
 * text entry into one '|'-separated string. Each record is "key:path!base64" or
 * "manual:name!base64", and the whole string is base64-encoded again. That value goes in a "files"
 * field next to the user fields and is sent through SOLVEDEXWebRequest. CSRResponseHandler logs
 * the status and body, then forwards both to OnCSRResponse.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityCommon.Singleton;
using UnityEngine;

namespace UnityCommon
{
  public class CSRSupport : SingletonBehaviour< CSRSupport >
  {
    public delegate void CSRResponse( int responseCode, string request );
    public static CSRResponse OnCSRResponse;
    public static string SupportUrl = "https://support-api.example/dev/csr_email";

    public static void SendCSRData( string game,
      string name,
      string category,
      string displayName,
      string level,
      string loginType,
      string email,
      string subject,
      string message,
      string clientVersion,
      string deviceModel,
      string os,
      string userGameId,
      List<KeyValuePair<string, string>> fileLocations,
      Dictionary<string, string> manualFiles = null )
    {
      // The UTF-8 encoder is built without a byte-order mark, so file contents and the JSON body
      // carry no BOM prefix.
      UTF8Encoding utf8 = new UTF8Encoding( false );
      ServicePointManager.ServerCertificateValidationCallback = null;

      StringBuilder sb = new StringBuilder();
      foreach ( KeyValuePair<string, string> fileLocation in fileLocations )
      {
        string directory = string.Empty;
        // The path is split at its last '/', so "logs/app.txt" gives directory "logs" and file
        // "app.txt". With no slash, the directory stays empty and LastIndexOf returns -1, so the
        // substring starts at 0 and the whole value becomes the file name.
        if ( fileLocation.Value.LastIndexOf( '/' ) >= 0 )
        {
          directory = fileLocation.Value.Substring( 0, fileLocation.Value.LastIndexOf( '/' ) );
        }
        string fileName = fileLocation.Value.Substring( fileLocation.Value.LastIndexOf( '/' ) + 1 );

        if ( sb.Length > 0 )
        {
          sb.Append( '|' );
        }
        sb.AppendFormat( "{0}:{1}", fileLocation.Key, fileLocation.Value );
        sb.Append( '!' );
        // If loading a file throws, the record keeps its header and '!' but carries empty content,
        // and the loop goes on to the next file.
        try
        {
          sb.Append( Convert.ToBase64String( utf8.GetBytes( VFS.LoadStringFromFile( fileLocation.Key, directory, fileName ) ) ) );
        }
        catch
        {
          sb.Append( string.Empty );
        }
      }

      if ( manualFiles != null )
      {
        foreach (KeyValuePair<string, string> pair in manualFiles )
        {
          if (sb.Length > 0)
          {
            sb.Append('|');
          }
          sb.AppendFormat("manual:{0}", pair.Key);
          sb.Append('!');
          try
          {
            sb.Append(Convert.ToBase64String(utf8.GetBytes(pair.Value)));
          }
          catch
          {
            sb.Append(string.Empty);
          }
        }
      }

      // Each file's contents were already base64-encoded, and the joined record string is
      // base64-encoded once more here for the "files" field.
      byte[] logBytes = utf8.GetBytes( sb.ToString() );
      string base64Files = Convert.ToBase64String( logBytes );

      com.rentalia.common.JsonObjectBuilder newAccount = new com.rentalia.common.JsonBuilderFactory().createObjectBuilder();
      newAccount.add( "game", game );
      newAccount.add( "name", name );
      newAccount.add( "category", category );
      newAccount.add( "displayName", displayName );
      newAccount.add( "level", level );
      newAccount.add( "loginType", loginType );
      newAccount.add( "email", email );
      newAccount.add( "subject", subject );
      newAccount.add( "message", message );
      newAccount.add( "version", clientVersion );
      newAccount.add( "device", deviceModel );
      newAccount.add( "os", os );
      newAccount.add( "userGameId", userGameId );
      newAccount.add( "files", base64Files );

      // The variable is reused to hold the serialized JSON as UTF-8, which becomes the POST body.
      logBytes = utf8.GetBytes( newAccount.build().toString() );

      SOLVEDEXWebRequest request = new SOLVEDEXWebRequest( "POST", SupportUrl, logBytes );
      request.headers.Add( "Content-Type", "application/json;charset=UTF-8" );

      request.Send( CSRResponseHandler );
    }

    static void CSRResponseHandler( IWebRequest request )
    {
      // The code stays 0 when no response object exists.
      int responseCode = 0;
      if( request.response != null )
      {
        responseCode = (int) request.response.status;
      }
      string text = string.Empty;
      if ( request.response != null && request.response.Bytes != null )
      {
        text = Encoding.UTF8.GetString(request.response.Bytes);
      }

      if ( request.exception != null )
      {
        Debug.LogErrorFormat( "CSR RequestError: {0}", request.exception.ToString() );
      }

      // The status and body are logged at error level on every completion, successful or not.
      Debug.LogErrorFormat( "CSR Request: {0}\n{1}", responseCode, text );
      if (OnCSRResponse != null)
      {
        // OnCSRResponse is a static delegate, so every subscriber receives the code and the
        // decoded body.
        OnCSRResponse( responseCode, text );
      }
    }
  }
}
