/*
 * Tests SOLVEDEXWebRequest and its controller, the support ticket sender and VFS paths, using a
 * loopback HttpListener or SupportServer and a temp save folder per instance. The constructor
 * points persistentDataPath at that folder. Dispose deletes the folder and restores both paths
 * captured at construction, because VfsMounts also changes streamingAssetsPath. The sweep test
 * relies on SOLVEDEXWebController dropping finished requests by age and steps simulated time in
 * large jumps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using com.rentalia.common;
using Servers;
using UnityCommon;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WebTests : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits without dashes, so each test instance gets a unique
    /// folder name.
    /// </summary>
    readonly string save = Path.Combine(Path.GetTempPath(), "web-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initialisers run before the constructor body, so these capture the paths before
    /// persistentDataPath is overwritten.
    /// </summary>
    readonly string shipped = Application.streamingAssetsPath, saved = Application.persistentDataPath;

    public WebTests()
    {
        EngineLoop.Reset();
        Directory.CreateDirectory(save);
        Application.persistentDataPath = save;
    }

    public void Dispose()
    {
        Directory.Delete(save, true);
        (Application.streamingAssetsPath, Application.persistentDataPath) = (shipped, saved);
    }

    static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

    [Fact]
    public void RequestsReachServerAndReadAnswer()
    {
        string url = "http://127.0.0.1:" + Program.FreePort() + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        List<string> seen = new List<string>();
        // The loop serves until listener.Close makes GetContext throw, which ends the task. Each
        // request is recorded as "method contentType body" and answered with 202, an X-Served
        // header and the body "got METHOD".
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                string method = c.Request.HttpMethod;
                seen.Add(method + " " + c.Request.ContentType + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
                c.Response.StatusCode = 202;
                c.Response.AddHeader("X-Served", "yes");
                c.Response.Close(Encoding.UTF8.GetBytes("got " + method), false);
            }
        });

        IWebRequest got = null;
        new SOLVEDEXWebRequestFactory().Create("GET", url + "get").Send(r => got = r);
        TestHost.StepUntil(() => got != null);
        Assert.Equal(202, got.response.status);
        Assert.Equal("got GET", Encoding.UTF8.GetString(got.response.Bytes));
        // The lookup uses different casing, so response header names are matched
        // case-insensitively.
        Assert.Equal("yes", got.response.headers.Get("x-SERVED"));

        SOLVEDEXWebRequest post = new SOLVEDEXWebRequest("POST", url + "post", Encoding.UTF8.GetBytes("{\"a\":1}"));
        post.headers.Add("Content-Type", "application/json");
        got = null;
        post.Send(r => got = r);
        TestHost.StepUntil(() => got != null);
        listener.Close();
        // The GET has no content type or body, so its record is "GET" followed by two spaces.
        Assert.Equal(new[] { "GET  ", "POST application/json {\"a\":1}" }, seen);
    }

    [Fact]
    public void StatusLinesAndHeaderRules()
    {
        Assert.Equal(404, SOLVEDEXWebRequest.ParseResponseCode("HTTP/1.1 404 Not Found"));
        // A status line with a missing or non-numeric code parses as 0.
        Assert.Equal(0, SOLVEDEXWebRequest.ParseResponseCode("HTTP/1.1"));
        Assert.Equal(0, SOLVEDEXWebRequest.ParseResponseCode("HTTP/1.1 OK"));
        SOLVEDEXWebRequest request = new SOLVEDEXWebRequest("GET", "http://127.0.0.1/");
        request.headers.Add("Accept", "a");
        // Adding the same header name twice throws ArgumentException, and afterwards Get("accept")
        // returns null.
        Assert.Throws<ArgumentException>(() => request.headers.Add("Accept", "b"));
        Assert.Null(request.headers.Get("accept"));
    }

    static SOLVEDEXWebRequest Finished(string url)
    {
        // The request is sent to a port with no listener and waited on until done. It then
        // receives a fresh native id and is registered with the controller, so the sweep holds a
        // finished request whose native entry can disappear.
        SOLVEDEXWebRequest r = new SOLVEDEXWebRequest("GET", url);
        r.Send();
        TestHost.StepUntil(() => r.isDone);
        r.requestId = SOLVEDEXWeb.addRequest("GET", url, null, null, null);
        SOLVEDEXWebController.Instance.Add(r);
        return r;
    }

    static bool Native(long id)
    {
        // The request counts as alive until getRequestStatus throws for its id.
        try { SOLVEDEXWeb.getRequestStatus(id); return true; }
        catch { return false; }
    }

    // Also proves Start from EngineLoop.Step and a coroutine resuming after its WaitForSeconds.
    [Fact]
    public void SweepDropsRequestsFinishedFiveMinutesBefore()
    {
        string url = "http://127.0.0.1:" + Program.FreePort() + "/";
        SOLVEDEXWebRequest old = Finished(url);
        // The entry survives 130 s after finishing and is gone by 400 s.
        EngineLoop.Step(130);
        Assert.True(Native(old.requestId));
        EngineLoop.Step(270);
        Assert.False(Native(old.requestId));
        UnityEngine.Object.Destroy(SOLVEDEXWebController.Instance.gameObject);
        EngineLoop.Step(0.01f);

        old.requestId = SOLVEDEXWeb.addRequest("GET", url, null, null, null);
        SOLVEDEXWebRequest fresh = Finished(url);
        // The old request keeps its earlier finish time. It is still present at 110 s and gone at
        // 130 s, while fresh, which finished later, survives.
        SOLVEDEXWebController.Instance.Add(old);
        EngineLoop.Step(110);
        Assert.True(Native(old.requestId));
        EngineLoop.Step(20);
        Assert.False(Native(old.requestId));
        Assert.True(Native(fresh.requestId));

        old.requestId = SOLVEDEXWeb.addRequest("GET", url, null, null, null);
        // Destroying the controller removes the native entries of the requests it holds, such as
        // fresh. It leaves old's new id, which was never handed to this controller.
        UnityEngine.Object.Destroy(SOLVEDEXWebController.Instance.gameObject);
        EngineLoop.Step(0.01f);
        Assert.False(Native(fresh.requestId));
        Assert.True(Native(old.requestId));
    }

    [Fact]
    public void SupportTicketCarriesArgumentsAndFiles()
    {
        Directory.CreateDirectory(Path.Combine(save, "logs"));
        File.WriteAllText(Path.Combine(save, "logs/game.log"), "game log");
        File.WriteAllText(Path.Combine(save, "net.log"), "net log");
        SupportServer server = new SupportServer(Program.FreePort());
        CSRSupport.SupportUrl = server.Url;
        int code = -1;
        string text = null;
        CSRSupport.OnCSRResponse = (c, t) => { code = c; text = t; };
        string[] keys = { "game", "name", "category", "displayName", "level", "loginType", "email", "subject", "message", "version", "device", "os", "userGameId" };
        // Each value is its key plus " value", so any swapped fields would fail to match.
        string[] v = Array.ConvertAll(keys, k => k + " value");
        List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>
            { KeyValuePair.Create("save", "logs/game.log"), KeyValuePair.Create("save", "net.log"), KeyValuePair.Create("save", "gone.log") };
        CSRSupport.SendCSRData(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11], v[12], files,
            new Dictionary<string, string> { { "device.txt", "manual text" } });
        TestHost.StepUntil(() => code >= 0);
        server.Stop();

        Assert.Equal(200, code);
        Assert.Equal("ticket 1 received", text);
        JsonObject ticket = JsonReader.createReader(Assert.Single(server.Tickets)).readObject();
        for (int i = 0; i < keys.Length; i++)
            Assert.Equal(v[i], ticket.getString(keys[i]));
        // The files field is base64 of "|"-joined entries in the form "root:path!base64content". A
        // missing file has nothing after "!", and manual entries use the root "manual" with their
        // name as the path.
        Assert.Equal(new[] { "save:logs/game.log!" + B64("game log"), "save:net.log!" + B64("net log"), "save:gone.log!", "manual:device.txt!" + B64("manual text") },
            Encoding.UTF8.GetString(Convert.FromBase64String(ticket.getString("files"))).Split('|'));
    }

    [Fact]
    public void VfsMounts()
    {
        // An empty root resolves to streamingAssetsPath and the "save" root resolves to
        // persistentDataPath. A file that exists only in the shipped folder therefore opens as
        // null under "save:".
        Application.streamingAssetsPath = Path.Combine(save, "shipped");
        Directory.CreateDirectory(Path.Combine(save, "shipped/bundles"));
        File.WriteAllText(Path.Combine(save, "shipped/bundles/map.txt"), "shipped map");
        Assert.Equal("shipped map", VFS.LoadStringFromFile("", "bundles", "map.txt"));
        Assert.Null(VFS.OpenFile("save:bundles/map.txt", FileMode.Open));
        using (StreamWriter w = new StreamWriter(VFS.OpenFile("save:file/map.txt", FileMode.Create)))
            w.Write("saved map");
        Assert.Equal("saved map", VFS.LoadStringFromFile("save", "file", "map.txt"));
    }
}
