using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>What the tests do in the engine host's place: a save folder, and frames until something is done.</summary>
static class TestHost
{
    /// <summary>Every test run saves under a new folder, so no run reads another's save.</summary>
    [ModuleInitializer]
    internal static void NewSaveFolder()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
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
