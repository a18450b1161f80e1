/*
 * Sends a SOLVEDEXWeb request to a real HttpListener on a free loopback port and reads back its
 * status, body and headers. The test then compares ClientVersion against the entry assembly's
 * metadata. In the request test, one response is served on a background task while the main thread
 * polls isRequestDone, so the listener must be started before startRequest. The version test works
 * out the expected build number from the assembly version instead of hard-coding it.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class NetTests
{
    [Fact]
    public async Task SolvedexWebRequestIsServedByLocalServer()
    {
        // HttpListener prefixes must end in a slash, so the trailing "/" is required.
        string address = "http://127.0.0.1:" + Program.FreePort() + "/";
        using HttpListener server = new HttpListener();
        server.Prefixes.Add(address);
        server.Start();
        // GetContext blocks, so the single request is handled on a pool thread. The task returns
        // the X-Client header the client sent, which lets the main thread check that request
        // headers went through.
        Task<string> served = Task.Run(() =>
        {
            HttpListenerContext c = server.GetContext();
            c.Response.AddHeader("X-Served", "yes");
            c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("served body"));
            c.Response.Close();
            return c.Request.Headers["X-Client"];
        });

        // Header names and values are passed as parallel arrays, pairing index 0 with index 0.
        long id = SOLVEDEXWeb.addRequest("GET", address, null, new[] { "X-Client" }, new[] { "test" });
        SOLVEDEXWeb.startRequest(id);
        // The loop polls at most 2000 times with 5 ms sleeps, about 10 seconds. The asserts run
        // whether or not the request finished.
        for (int i = 0; i < 2000 && !SOLVEDEXWeb.isRequestDone(id); i++)
            Thread.Sleep(5);

        Assert.Equal(200, SOLVEDEXWeb.getRequestStatus(id));
        Assert.Equal("served body", SOLVEDEXWeb.getRequestData(id));
        Assert.Equal("yes", SOLVEDEXWeb.getRequestHeader(id, "X-Served"));
        Assert.Equal("test", await served);
        SOLVEDEXWeb.removeRequest(id);
        // An id that was never added reads as done, with status 0 and empty data, instead of
        // throwing.
        Assert.True(SOLVEDEXWeb.isRequestDone(-1));
        Assert.Equal(0, SOLVEDEXWeb.getRequestStatus(-1));
        Assert.Equal("", SOLVEDEXWeb.getRequestData(-1));
    }

    [Fact]
    public void ClientVersionReadsPackageInfoAndVersionAsset()
    {
        EngineLoop.Reset();
        Assembly program = Assembly.GetEntryAssembly();
        System.Version v = program.GetName().Version;
        string name = program.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? v.ToString();

        Assert.Equal(name, ClientVersion.GetClientVersionString());
        // Version 1.2.3 gives 1*10000 + 2*100 + 3 = 10203.
        Assert.Equal((v.Major * 10000 + v.Minor * 100 + v.Build).ToString(), ClientVersion.GetClientBuild());
        Assert.Equal(1021, ClientVersion.Revision);
    }
}
