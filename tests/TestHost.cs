using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>What the tests do in the engine host's place: free ports, and frames until something is done.</summary>
static class TestHost
{
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    public static void StepUntil(Func<bool> done, float deltaTime = 0.02f)
    {
        for (int i = 0; i < 2000 && !done(); i++)
        {
            EngineLoop.Step(deltaTime);
            Thread.Sleep(3);
        }
        Assert.True(done());
    }
}
