/*
 * Runs the whole program from Program.Start through sign-in and the first play. UI is tapped by
 * object path and message name, and frames are run between taps. The test then checks that the
 * server received exactly an account creation followed by a new day, and that the Game scene is
 * active.
 */
using System.Linq;
using com.rentalia.game;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class StartTests
{
    [Fact]
    public void TheGameStartsSignsInAndPlaysTheNewDay()
    {
        EngineLoop.Reset();
        // Account data is cleared so the start has no saved account and must create one.
        GameServerState.Instance.ClearAccountData();
        Program.Start();
        Program.RunFrames();
        bool cancelled = false;
        LWAManager.AuthCancelled += () => cancelled = true;
        // Sending onCancel to LWAManager must raise AuthCancelled before the login button is
        // tapped.
        Program.Tap("LWAManager onCancel x");
        Assert.True(cancelled);
        Program.Tap("UIManager/Login/Scroll/Table/LoginButton OnClick");
        Program.RunFrames();
        Assert.True(GameObject.Find("MainMenu/Play").activeInHierarchy);
        Program.Tap("MainMenu Play");
        Program.RunFrames();
        Assert.Equal(new[] { "account_create", "new_day" }, Program.server.commands.Select(c => c.name));
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // This class has no Dispose, so the program's server and save folder are cleaned up here.
        Program.server.Stop();
        System.IO.Directory.Delete(Application.persistentDataPath, true);
    }
}
