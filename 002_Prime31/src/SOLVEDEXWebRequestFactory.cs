/// <summary>
/// Factory that passes verb and command straight to SOLVEDEXWebRequest as method and URL, with an
/// optional body.
/// </summary>
public class SOLVEDEXWebRequestFactory : IWebRequestFactory
{
  public IWebRequest Create( string verb, string command )
  {
    return new SOLVEDEXWebRequest( verb, command );
  }

  public IWebRequest Create( string verb, string command, byte[] body )
  {
    return new SOLVEDEXWebRequest( verb, command, body );
  }
}
