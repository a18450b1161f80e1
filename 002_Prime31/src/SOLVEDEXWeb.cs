/*
 * Static bridge from C# to a native Android request class. Most methods open a JNI class handle,
 * make one static call keyed by the numeric request id, and dispose the handle. addRequest returns
 * the id that the others take. Id-taking methods treat a negative id as "no request" and return
 * early without calling into Java: removal becomes a no-op, done reports true, status is 0, and
 * data and headers are empty strings.
 */
using UnityEngine;

/// <summary>
/// Static wrapper over the native Android class com.rentalia.SOLVEDEXWeb; each call opens and
/// disposes its own class handle.
/// </summary>
public static class SOLVEDEXWeb
{
  public static long addRequest(string requestType, string address, byte[] postData, string[] headerNames, string[] headerValues)
	{
    // Each optional argument goes into a one-slot object array whose slot stays null unless the
    // input is non-null and non-empty. A null array and an empty array therefore both reach Java
    // as null.
    object[] headerNamesObject = new object[1];
    if (headerNames != null && headerNames.Length > 0)
    {
      headerNamesObject[0] = headerNames;
    }

    object[] headerValuesObject = new object[1];
    if (headerValues != null && headerValues.Length > 0)
    {
      headerValuesObject[0] = headerValues;
    }

    object[] postDataObject = new object[1];
    if (postData != null && postData.Length > 0)
    {
      postDataObject[0] = postData;
    }

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    // The argument order Java receives is request type, address, body, header names, header
    // values.
    long result = jc.CallStatic<long>("addRequest", new object[] { requestType, address, postDataObject[0], headerNamesObject[0], headerValuesObject[0] });
    jc.Dispose();
    return result;
  }

  public static void addHeader(long id, string name, string value)
  {
  }

  public static void startRequest( long id )
  {
    // A negative id is ignored, so no native call is made.
    if (id < 0) return;

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    jc.CallStatic("startRequest", new object[] { id });
    jc.Dispose();
  }

  public static void removeRequest( long id )
  {
    if (id < 0) return;

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    jc.CallStatic("removeRequest", new object[] { id });
    jc.Dispose();
  }

  public static void removeAllFinishedRequests()
  {
    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    // The call passes an empty argument array because the Java method takes no parameters.
    jc.CallStatic("removeAllFinishedRequests", new object[] { });
    jc.Dispose();
  }

  public static void removeAllRequests()
  {
    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    jc.CallStatic("removeAllRequests", new object[] { });
    jc.Dispose();
  }

  public static bool isRequestDone( long id )
  {
    // A negative id reports as done, so a caller polling it does not wait forever.
    if (id < 0) return true;

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    // The Java method is named isRequestFinished, unlike the C# name.
    bool result = jc.CallStatic<bool>("isRequestFinished", new object[] { id });
    jc.Dispose();
    return result;
  }

  public static long getRequestStatus( long id )
  {
    if (id < 0) return 0;

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    // The Java method is named getRequestStatusCode.
    long status = jc.CallStatic<long>("getRequestStatusCode", new object[] { id });
    jc.Dispose();
    return status;
  }

  public static string getRequestData( long id )
  {
    if (id < 0) return string.Empty;

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    string result = jc.CallStatic<string>("getRequestData", new object[] { id });
    jc.Dispose();
    return result;
  }

  public static string getRequestHeader(long id, string name)
  {
    if (id < 0) return string.Empty;

    AndroidJavaClass jc = new AndroidJavaClass("com.rentalia.SOLVEDEXWeb");
    string result = jc.CallStatic<string>("getRequestHeader", new object[] { id, name });
    jc.Dispose();
    return result;
  }
}
