/// <summary>
/// Builds web requests from an HTTP verb and a command, with or without a raw byte body.
/// </summary>
public interface IWebRequestFactory
{
  IWebRequest Create( string verb, string command );
  IWebRequest Create( string verb, string command, byte[] body );
}
