/// <summary>
/// The result of a web request: raw body bytes, headers and a numeric status code, all settable.
/// </summary>
public interface IWebResponse
{
  byte[] Bytes { get; set; }
  IWebHeaders headers { get; set; }
  long status { get; set; }
}
