/*
 * Drives whole client flows against an in-process GameServer reached over HTTP: signing in,
 * cheat-menu edits, the new-day sequence with its pending commands, DLC downloads and the failure
 * popups. The constructor resets the engine, gives the save path a fresh temporary folder, starts
 * the server on a free port, and clears static account, player, DLC and sign-in state. Dispose
 * fails the test if the engine logged any exception, then stops the server and clears the same
 * state. Helpers read the active scene and the topmost menu, so tests can step frames until a flow
 * arrives.
 */
using System;
using System.IO;
using System.Linq;
using com.rentalia.auth;
using com.rentalia.game;
using com.rentalia.shared.command;
using Servers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class FlowTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own server.
    /// </summary>
    readonly GameServer server = new GameServer();
    /// <summary>
    /// Counts calls of the success callback that Launch passes on.
    /// </summary>
    int successes;

    public FlowTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        server.Start(Program.FreePort());
        ClientData.GameServerUrl = server.Url;
        ClientData.DlcUrl = null;
        AssetBundleManager.DlcConfigUrl = null;
        GameServerState.Instance.ClearAccountData();
        PlayerStats.reset(false);
        AuthManager.Instance.clearAuthSession();
    }

    public void Dispose()
    {
        // Exceptions thrown inside engine callbacks are collected rather than thrown into the
        // test, so checking here fails any test that caused one.
        Assert.Empty(EngineLoop.exceptions);
        server.Stop();
        ClientData.DlcUrl = null;
        ClientData.DlcComplete = false;
        AssetBundleManager.DlcConfigUrl = null;
        NewDayPopupState.onSuccess = null;
        GameServerState.Instance.ClearAccountData();
        PlayerStats.reset(false);
        Directory.Delete(Application.persistentDataPath, true);
    }

    static void SignIn()
    {
        // The CREATE_NEW response makes sign-in create a fresh account, which tests later read as
        // server.accounts[0].
        AuthManager.Instance.setUserLoginResponse(UserLoginResponse.CREATE_NEW);
        TestHost.StepUntil(() => AuthManager.Instance.isAuthenticated());
    }

    static CheatMenu OpenCheat()
    {
        UIManager.Instance.StartMenuState(new CheatMenuStateMachine());
        // One frame lets the cheat menu object appear before it is looked up.
        EngineLoop.Step(0.05f);
        return Object.FindObjectOfType<CheatMenu>();
    }

    static string Scene() { return SceneManager.GetActiveScene().name; }

    /// <summary>
    /// Takes the last MenuScript returned as the shown view; null when none exists.
    /// </summary>
    static MenuScript Top() { return Object.FindObjectsOfType<MenuScript>().LastOrDefault(); }

    static string State() { return Top()?.menuState.name; }

    [Fact]
    public void CheatMenuButtonsEditTheSave()
    {
        SignIn();
        LevelData.SetInfoForLevelCode(LevelData.Asset.levelCodes[0], 3, 0, false);
        CheatMenu menu = OpenCheat();
        // A fresh account shows 5 lives, 0 diamonds and level 1, and the account label shows the
        // user id.
        Assert.Equal(new[] { "5", "0", "1", AuthManager.Instance.getCurrentUserId() }, new[] { menu.livesAmount.text, menu.diamondsAmount.text, menu.currentLevel.text, menu.accountInfo.text });
        menu.LivesDown();
        Assert.StartsWith("4 ", menu.livesAmount.text);
        menu.LivesUp();
        Assert.Equal("5", menu.livesAmount.text);

        string diamonds = "";
        foreach (Action press in new Action[] { menu.DiamondsUpMore, menu.DiamondsUp, menu.DiamondsDown, menu.DiamondsDownMore, menu.DiamondsDown })
        {
            press();
            diamonds += menu.diamondsAmount.text + " ";
        }
        // Steps of +100, +1, -1, -100 and -1 from 0; the balance may go below zero.
        Assert.Equal("100 101 100 0 -1 ", diamonds);
        bool? sent = null;
        GameServerState.Instance.CommandRequestComplete += a => sent = a.success;
        // Each press queued one add_diamonds command, and sending them brings the server balance
        // to the same -1.
        GameServerState.Instance.processUnprocessedCommands();
        TestHost.StepUntil(() => sent != null);
        Assert.Equal(-1, server.accounts[0].diamonds);
        Assert.Equal(5, server.commands.Count(c => c.name == "add_diamonds"));

        string levels = "";
        foreach (Action press in new Action[] { menu.LevelUp, menu.LevelUpMore, menu.LevelUp, menu.LevelDown, menu.LevelDownMore, menu.LevelDown })
        {
            press();
            // Each entry records the current level, MaxLevel and the stars of every level in key
            // order.
            levels += menu.currentLevel.text + "/" + LevelData.MaxLevel + "/" + string.Concat(PlayerStats.data.stars.OrderBy(s => s.Key).Select(s => s.Value)) + " ";
        }
        // Going up stops at 5 and gives the other levels one star each; going down lowers MaxLevel
        // with it, and dropping to level 1 clears every level's stars, including the first one's
        // three.
        Assert.Equal("2/1/3 5/5/311111 5/5/311111 4/4/311110 1/0/000000 1/0/000000 ", levels);

        // Lowering the avatar count from 0 leaves it at 0.
        menu.AvatarDown();
        Assert.Equal("0", menu.avatarAmountLabel.text);
        menu.AvatarUp();
        menu.AvatarUp();
        menu.AvatarDown();
        Assert.Equal("1", menu.avatarAmountLabel.text);

        int stickers = 0, avatars = 0;
        UIManager.Instance.mapHUD.StickerCountChanged += () => stickers++;
        UIManager.Instance.mapHUD.AvatarCountChanged += () => avatars++;
        PlayerStats.data.tutorialsSeen.Add("intro");
        menu.UnlockAllStickers();
        menu.UnlockAllAvatars();
        menu.ClearTutorials();
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, PlayerStats.data.newStickers.OrderBy(i => i));
        Assert.Equal(new[] { 1, 15, 16, 17, 18 }, JammerData.jammerLevelData.unlocked.OrderBy(i => i));
        // Each unlock-all fires its HUD event exactly once.
        Assert.Equal((1, 1), (stickers, avatars));
        Assert.Empty(PlayerStats.data.tutorialsSeen);
        TestHost.StepUntil(() => Scene() == "GameMap" && menu == null);
    }

    [Fact]
    public void CheatMenuShowsVersionAndLeavesForDlcMapOrWipe()
    {
        SignIn();
        OpenCheat().DLC();
        Assert.Equal("UserLevels", State());
        // GUILayout.labels records drawn labels; the version line joins the product name, client
        // version and Unity version.
        Assert.Contains(Application.productName + " v" + ClientVersion.GetClientVersionString() + "\nBuilt With: Unity " + Application.unityVersion + "\n", GUILayout.labels);
        EngineLoop.Step(0.05f);
        Assert.Null(Object.FindObjectOfType<CheatMenu>());

        OpenCheat().Close();
        TestHost.StepUntil(() => Scene() == "GameMap");
        Assert.Null(State());

        PlayerStats.Diamonds = 9;
        // Queues an add_diamonds command that has not yet been sent.
        GameServerState.Instance.commandExecute(new GameAddDiamonds(1, NewDay.NowTime()));
        Assert.True(SecureStorage.hasProperties("accountInfo"));
        OpenCheat().WipeSaveData();
        TestHost.StepUntil(() => Scene() == "GameMainMenu");
        // Past the first recorded command, the wipe sends the pending add_diamonds before
        // wipe_save_data.
        Assert.Equal(new[] { "add_diamonds", "wipe_save_data" }, server.commands.Skip(1).Select(c => c.name));
        Assert.Equal(0, server.accounts[0].diamonds);
        // Wiping also signs out, clears stored account info and pending commands, and zeroes the
        // local diamonds.
        Assert.False(AuthManager.Instance.isAuthenticated());
        Assert.False(SecureStorage.hasProperties("accountInfo"));
        Assert.False(GameServerState.Instance.hasUnprocessedCommands());
        Assert.Equal(0, PlayerStats.Diamonds);
    }

    void Launch(bool replace = true) { NewDayPopupMachine.LaunchNewDay(() => successes++, replace); }

    /// <summary>Taps a button of the shown view: the message goes to the view's object.</summary>
    static void Press(string button) { Top().SendMessage(button); }

    [Fact]
    public void NewDaySendsPendingCommandsFirstThenPlaysOrDownloads()
    {
        SignIn();
        // Queued before launch, so the new day must send it first.
        GameServerState.Instance.commandExecute(new GameAddDiamonds(5, NewDay.NowTime()));
        Launch();
        TestHost.StepUntil(() => Scene() == "Game");
        Assert.Equal("0001", UIManager.Instance.levelHex);
        Assert.Equal(new[] { "add_diamonds", "new_day" }, server.commands.Skip(1).Select(c => c.name));
        Assert.Equal((5, 1), (PlayerStats.Diamonds, successes));

        // With MaxLevel lowered to 2, the new day leads to the map instead of a level.
        LevelData.MaxLevel = 2;
        Launch();
        TestHost.StepUntil(() => Scene() == "GameMap");
        Assert.Equal(2, successes);

        // With a downloader present, the new day shows the Downloading state, whose label first
        // reads the localized CALCULATING_REQUIRED_ASSETS text.
        Object.Instantiate(Resources.Load("Prefabs/Startup/Download Levels"));
        Launch();
        TestHost.StepUntil(() => State() == "Downloading");
        EngineLoop.Step(0.05f);
        Assert.Equal(Localization.Get("CALCULATING_REQUIRED_ASSETS"), Object.FindObjectOfType<DownloadingAdditional>().progress.text);
    }

    /// <summary>
    /// Waits one frame and then creates the downloader, so it appears only after the request has
    /// completed.
    /// </summary>
    static System.Collections.IEnumerator DownloaderNextFrame()
    {
        yield return null;
        Object.Instantiate(Resources.Load("Prefabs/Startup/Download Levels"));
    }

    [Fact]
    public void NewDayWaitsAFrameForTheDownloader()
    {
        SignIn();
        ClientData.DlcUrl = "file:///dlc.txt";
        // Runs when the new-day request completes; it is removed afterwards so later requests
        // start no more downloaders.
        GameServerState.CommandRequestCompleteHandler made = args => UIManager.Instance.StartCoroutine(DownloaderNextFrame());
        GameServerState.Instance.CommandRequestComplete += made;
        Launch();
        TestHost.StepUntil(() => State() == "Downloading" || State() == "NewDay Failed");
        GameServerState.Instance.CommandRequestComplete -= made;
        // The flow must wait for the late downloader instead of failing.
        Assert.Equal("Downloading", State());
    }

    [Fact]
    public void NewDayFailureRetriesUpdatesOrCancels()
    {
        // Not yet signed in, so the new day fails.
        Launch();
        TestHost.StepUntil(() => State() == "NewDay Failed");
        SignIn();
        server.updateUrl = "http://127.0.0.1/update";
        // Retrying once signed in, with an update URL on the server, leads to Update Client.
        Press("Retry");
        TestHost.StepUntil(() => State() == "Update Client");
        Press("UpdateClient");
        // Application.openedURLs records the URLs opened, and the popup stays open.
        Assert.Equal(new[] { server.updateUrl }, Application.openedURLs);
        Assert.Equal("Update Client", State());
        Press("Cancel");
        EngineLoop.Step(0.05f);
        // Cancel closes every menu, drops the success callback and signs out without ever calling
        // it.
        Assert.Null(State());
        Assert.Null(NewDayPopupState.onSuccess);
        Assert.False(AuthManager.Instance.isAuthenticated());
        Assert.Equal(0, successes);
    }

    [Fact]
    public void MissingDlcFailsAndRetryDlcDownloadsThenPlays()
    {
        SignIn();
        string config = Path.Combine(Application.persistentDataPath, "dlc.txt");
        ClientData.DlcUrl = new Uri(config).ToString();
        // The config file does not exist yet, so the first attempt and the first RetryDLC both
        // fail.
        AssetBundleManager.DlcConfigUrl = new Uri(ClientData.DlcUrl);
        Launch();
        TestHost.StepUntil(() => State() == "NewDay Failed");
        Press("RetryDLC");
        Assert.Equal("Downloading", State());
        TestHost.StepUntil(() => State() == "NewDay Failed");

        // Once the config file exists and a new manager is present, the retry downloads and the
        // flow reaches the map.
        File.WriteAllText(config, "");
        new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
        Press("RetryDLC");
        TestHost.StepUntil(() => Scene() == "GameMap");
        Assert.False(ClientData.DlcRequired());
        Assert.Equal(1, successes);
    }
}
