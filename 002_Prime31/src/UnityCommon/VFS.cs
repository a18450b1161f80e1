using System.IO;
using UnityEngine;

namespace UnityCommon
{
  /// <summary>
  /// Files by mount: "save:rest" lies under Application.persistentDataPath, a path with no mount
  /// under the resource folder.
  /// </summary>
  public static class VFS
  {
    static string GetPath( string path )
    {
      int colon = path.IndexOf( ':' );
      if ( colon <= 0 )
      {
        return Util.Utils.GetResourceDir() + path.Substring( colon + 1 );
      }
      if ( path.Substring( 0, colon ) != "save" )
      {
        throw new IOException( "no mount for " + path );
      }
      return Path.Combine( Application.persistentDataPath, path.Substring( colon + 1 ) );
    }

    /// <summary>
    /// Gives null when opening a file that does not exist; writing creates its folder.
    /// </summary>
    public static Stream OpenFile( string path, FileMode mode )
    {
      string file = GetPath( path );
      if ( mode == FileMode.Open )
      {
        return File.Exists( file ) ? new FileStream( file, mode, FileAccess.Read ) : null;
      }
      Directory.CreateDirectory( Path.GetDirectoryName( file ) );
      return new FileStream( file, mode );
    }

    public static string LoadStringFromFile( string key, string directory, string file )
    {
      using ( Stream stream = OpenFile( key + ":" + Path.Combine( directory, file ), FileMode.Open ) )
      {
        return stream == null ? null : new StreamReader( stream ).ReadToEnd();
      }
    }
  }
}
