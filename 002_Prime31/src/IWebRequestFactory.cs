public interface IWebRequestFactory
{
  IWebRequest Create( string verb, string command );
}
