/// <summary>
/// A web message's header collection: Add stores a name with its value, and Get reads a value back
/// by key.
/// </summary>
public interface IWebHeaders
{
  void Add( string name, string value );
  string Get( string key );
}
