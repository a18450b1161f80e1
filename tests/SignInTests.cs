/*
 * Runs sign-in, account binding and main-menu flows against an in-process GameServer. The
 * constructor gives each test a fresh temp save folder, its own server port and signed-out login
 * providers. Helpers drive the UI as a player would: OpenPrompt and OpenLogin expose the login
 * option rows by child index, Confirm presses the visible ConfirmPopup and steps a frame, and
 * SignInNew forces a brand-new account. Assertions check client state through AuthManager and
 * server state through server.accounts and server.logins. Dispose stops the server and deletes the
 * save folder.
 */
using System;
using System.IO;
using System.Linq;
using com.rentalia.auth;
using com.rentalia.game;
using GooglePlayGames;
using Servers;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class SignInTests : IDisposable
{
    readonly GameServer server = new GameServer();

    public SignInTests()
    {
        EngineLoop.Reset();
        // Each instance gets its own temp folder, so accounts saved by an earlier test are never
        // loaded.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        server.Start(Program.FreePort());
        ClientData.GameServerUrl = server.Url;
        // A null DlcUrl means no DLC is needed. The offline test sets it to reach the missing-DLC
        // path.
        ClientData.DlcUrl = null;
        // "p1" becomes the server login key "gp:p1", and "Pat" is the alias substituted into the
        // bind confirmation text.
        PlayGamesPlatform.devicePlayerId = "p1";
        PlayGamesPlatform.devicePlayerName = "Pat";
        PlayGamesPlatform.Supported = true;
        // The provider managers are static, so all of them are signed out to keep one test's login
        // state from leaking into the next.
        GPManager.signOut();
        FacebookStub.logout();
        LWAManager.clearAuthData();
        // These flags are set or asserted by the main-menu tests, so they start cleared.
        GameServerState.Instance.requestNewDay = false;
        GameServerState.Instance.pressedPlay = false;
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(Application.persistentDataPath, true);
    }

    /// <summary>
    /// Reads the message of the ConfirmPopup currently in the scene.
    /// </summary>
    static string Shown() { return Object.FindObjectOfType<ConfirmPopup>().text.text; }

    static void SignInNew()
    {
        // Clearing the session and then answering CREATE_NEW makes authentication create a fresh
        // account instead of resuming. Calling this twice therefore creates two accounts.
        AuthManager.Instance.clearAuthSession();
        AuthManager.Instance.setUserLoginResponse(UserLoginResponse.CREATE_NEW);
        TestHost.StepUntil(() => AuthManager.Instance.isAuthenticated());
    }

    static void Confirm()
    {
        Object.FindObjectOfType<ConfirmPopup>().Confirm();
        // One short step lets the popup close and the confirmed action start.
        EngineLoop.Step(0.05f);
    }

    static Transform[] OpenPrompt()
    {
        AuthManager.Instance.showLoginPrompt();
        EngineLoop.Step(0.05f);
        return Options(Object.FindObjectOfType<LoginPopup>().content);
    }

    /// <summary>
    /// The tests rely on fixed row positions: 0 resumes the anonymous account, 1 creates a new
    /// account, 6 signs in with the "gp" login, 3 is BindAmazonOption and 7 is
    /// BindGooglePlayOption.
    /// </summary>
    static Transform[] Options(UITable content) { return Enumerable.Range(0, content.transform.childCount).Select(content.transform.GetChild).ToArray(); }

    static Login OpenLogin()
    {
        UIManager.Instance.StartMenuState(new LoginMenuStateMachine());
        EngineLoop.Step(0.05f);
        return Object.FindObjectOfType<Login>();
    }

    [Fact]
    public void LoginMenuNewAccountSignsInAndCloses()
    {
        // With PlayGamesPlatform unsupported, only the new-account row is visible, as the
        // activeSelf pattern below shows.
        PlayGamesPlatform.Supported = false;
        AuthManager.Instance.reauthenticate();
        EngineLoop.Step(0.05f);
        Login login = Object.FindObjectOfType<Login>();
        Assert.True(AuthManager.Instance.isWaitingForUserLoginInput());
        Transform[] options = Options(login.content);
        Assert.Equal(new[] { false, true, false, false, false, false, false, false }, options.Select(o => o.gameObject.activeSelf));
        Assert.Equal(Localization.Get("LOGIN_NEW_ACCOUNT"), options[1].GetComponent<LoginItem>().title.text);
        options[1].SendMessage("OnClick");
        // The Login object is destroyed when sign-in succeeds, and Unity's null check then reports
        // it as null.
        TestHost.StepUntil(() => login == null);
        Assert.True(AuthManager.Instance.isAuthenticated());
        Assert.True(AuthManager.Instance.hasUnboundAnonAccount());
        Assert.False(AuthManager.Instance.isWaitingForUserLoginInput());
        // The new anonymous account is the first account on the server.
        Assert.Equal(server.accounts[0].id, AuthManager.Instance.getCurrentUserId());
    }

    [Fact]
    public void LoginPopupResumesAnonymousOrGooglePlayAndConfirmsOverwrite()
    {
        SignInNew();
        string first = AuthManager.Instance.getCurrentUserId();
        Transform[] options = OpenPrompt();
        // With an anonymous session already present, the resume row, the new-account row and row 6
        // are visible.
        Assert.Equal(new[] { true, true, false, false, false, false, true, false }, options.Select(o => o.gameObject.activeSelf));
        options[0].SendMessage("OnClick");
        TestHost.StepUntil(() => Object.FindObjectOfType<LoginPopup>() == null);
        Assert.Equal(first, AuthManager.Instance.getCurrentUserId());

        // Asking for a new account while signed in shows the overwrite warning. After confirming,
        // the new account is flagged with ClearSaveData.
        OpenPrompt()[1].SendMessage("OnClick");
        Assert.Equal(Localization.Get("NEW_ACCOUNT_OVERWRITE_DESC"), Shown());
        Confirm();
        TestHost.StepUntil(() => Object.FindObjectOfType<LoginPopup>() == null);
        Assert.NotEqual(first, AuthManager.Instance.getCurrentUserId());
        Assert.True(AuthManager.Instance.getCurrentAccount().ClearSaveData);

        // Mapping the device's login key to the first account makes row 6 switch back to it.
        // Because that account is now bound, it no longer counts as an unbound anonymous account.
        server.logins["gp:p1"] = server.accounts[0];
        OpenPrompt()[6].SendMessage("OnClick");
        TestHost.StepUntil(() => Object.FindObjectOfType<LoginPopup>() == null);
        Assert.Equal(first, AuthManager.Instance.getCurrentUserId());
        Assert.Equal(new[] { "p1" }, AuthManager.Instance.getUsernames("gp"));
        Assert.False(AuthManager.Instance.hasUnboundAnonAccount());
    }

    [Fact]
    public void FailedLoginShowsReasonOrLoginErrorAndKeepsMenu()
    {
        Login login = OpenLogin();
        // The server has no "gp:p1" login yet, so it answers with the no-account reason, and the
        // popup shows that reason.
        Options(login.content)[6].SendMessage("OnClick");
        TestHost.StepUntil(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        Assert.Equal(Localization.Get("ERROR_SOLVEDEX_AUTH_NO_ACCOUNT"), Shown());
        Confirm();
        // With the server stopped, the next request fails at transport level and shows the generic
        // LOGIN_ERROR. The Login menu stays open and nothing is authenticated.
        server.Stop();
        Options(login.content)[1].SendMessage("OnClick");
        TestHost.StepUntil(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        Assert.Equal(Localization.Get("LOGIN_ERROR"), Shown());
        Assert.True(login != null);
        Assert.False(AuthManager.Instance.isAuthenticated());
    }

    static T Hidden<T>(Login login, int index) where T : UILoginOption
    {
        // Bind rows start hidden, so the helper activates the requested row and initialises it
        // with the Login and empty strings. Choosing an account then answers AuthManager with that
        // account's loginResponse.
        T option = login.content.transform.GetChild(index).GetComponent<T>();
        option.gameObject.SetActive(true);
        option.Init(login, "", "");
        option.AccountInfoSelected += i => AuthManager.Instance.setUserLoginResponse(i.loginResponse);
        return option;
    }

    [Fact]
    public void BindOptionsConfirmAndBindTheAccount()
    {
        SignInNew();
        Login login = OpenLogin();
        Hidden<BindGooglePlayOption>(login, 7).SendMessage("OnClick");
        TestHost.StepUntil(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        // The alias placeholder is filled with the device player name "Pat".
        Assert.Equal(Localization.Get("CONFIRMATION_BIND_GP_ACCOUNT").Replace("{GOOGLEPLAY_ALIAS}", "Pat"), Shown());
        Confirm();
        // Binding is finished once the primary login exists in the save. At that point the server
        // maps "gp:p1" to the current account.
        TestHost.StepUntil(() => AuthManager.Instance.doesPrimaryLoginExistInSave());
        Assert.Equal(AuthManager.Instance.getCurrentUserId(), server.logins["gp:p1"].id);
        Assert.False(AuthManager.Instance.hasUnboundAnonAccount());

        // Deleting the saved AccountInfo and signing in again gives a second unbound account to
        // bind through the other provider.
        AccountInfo.Delete();
        SignInNew();
        // The LWAManager component must exist to receive messages. The onLogoutSuccess and
        // onSuccess messages then play the provider's callbacks in that order.
        GameObject lwa = new GameObject("LWAManager");
        lwa.AddComponent<LWAManager>();
        Hidden<BindAmazonOption>(login, 3).SendMessage("OnClick");
        lwa.SendMessage("onLogoutSuccess", "");
        lwa.SendMessage("onSuccess", "");
        TestHost.StepUntil(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        Assert.Contains(LWAManager.playerName(), Shown());
        Confirm();
        TestHost.StepUntil(() => AuthManager.Instance.doesPrimaryLoginExistInSave());
        Assert.Equal(AuthManager.Instance.getCurrentUserId(), server.logins["amazon:"].id);
    }

    [Fact]
    public void BindConflictKicksUserAndReopensLoginPrompt()
    {
        SignInNew();
        // Mapping "gp:p1" to a different account in advance makes the bind conflict. The user is
        // signed out, the login popup reopens after confirming, and the server still holds only
        // that one login.
        server.logins["gp:p1"] = server.AddAccount();
        Hidden<BindGooglePlayOption>(OpenLogin(), 7).SendMessage("OnClick");
        TestHost.StepUntil(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        Assert.Equal(Localization.Get("ERROR_SOLVEDEX_AUTH_BIND_CONFLICT"), Shown());
        Assert.False(AuthManager.Instance.isAuthenticated());
        Confirm();
        Assert.NotNull(Object.FindObjectOfType<LoginPopup>());
        Assert.Single(server.logins);
    }

    static MainMenu OpenMainMenu()
    {
        return ((GameObject)Object.Instantiate(Resources.Load("Scenes/GameMainMenu"))).GetComponent<MainMenu>();
    }

    [Fact]
    public void MainMenuSignsInSavedAccountAndPlaysPendingNewDay()
    {
        SignInNew();
        // A second new sign-in leaves ClearSaveData set on the current account. The session is
        // then cleared, so the menu itself must sign in the saved account.
        SignInNew();
        Assert.True(AuthManager.Instance.getCurrentAccount().ClearSaveData);
        AuthManager.Instance.clearAuthSession();
        // With requestNewDay set, the menu presses play once sign-in finishes, which the test
        // observes through pressedPlay. Afterwards the flag and ClearSaveData are cleared and a
        // NewDayPopup is open.
        GameServerState.Instance.requestNewDay = true;
        MainMenu menu = OpenMainMenu();
        // While signing in, the spinner is shown and the play button is hidden.
        Assert.True(menu.spinner.activeSelf);
        Assert.False(menu.btnPlay.activeSelf);
        TestHost.StepUntil(() => GameServerState.Instance.pressedPlay);
        Assert.True(AuthManager.Instance.isAuthenticated());
        Assert.False(menu.spinner.activeSelf);
        Assert.False(GameServerState.Instance.requestNewDay);
        Assert.False(AuthManager.Instance.getCurrentAccount().ClearSaveData);
        Assert.NotNull(Object.FindObjectOfType<NewDayPopup>());
    }

    [Fact]
    public void MainMenuShowsPlayAndRunsItsButtons()
    {
        SignInNew();
        AuthManager.Instance.clearAuthSession();
        MainMenu menu = OpenMainMenu();
        TestHost.StepUntil(() => menu.btnPlay.activeSelf);
        Assert.True(menu.btnPlay.GetComponent<TweenAlpha>().enabled);
        Assert.True(menu.facebookButton.activeSelf);
        // Each FacebookConnect call toggles the Facebook button's visibility. The play button's
        // collider stays enabled throughout.
        menu.FacebookConnect();
        Assert.False(menu.facebookButton.activeSelf);
        Assert.True(menu.btnPlay.GetComponentInChildren<BoxCollider>().enabled);
        menu.FacebookConnect();
        Assert.True(menu.facebookButton.activeSelf);
        menu.PrivacyPolicy();
        Assert.Equal(Localization.Get("PRIVACY_POLICY_URL"), Application.openedURLs.Single());
        // Escape opens the quit confirmation, and confirming it sets isQuitting.
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Step(0.05f);
        Assert.Equal(Localization.Get("QUIT_CONFIRMATION"), Shown());
        Confirm();
        Assert.True(Application.isQuitting);
        menu.Settings();
        Assert.Equal("Settings", Object.FindObjectOfType<MenuScript>().name);
        // The metrics flush writes to the console, so stdout is briefly redirected to capture the
        // event names the button handlers recorded. Console.Out is restored before the asserts
        // run.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        metrics.UnityMetricsManager.flush();
        Console.SetOut(console);
        Assert.Contains("menu_main_facebook_click", log.ToString());
        Assert.Contains("menu_main_policy_click", log.ToString());
    }

    [Fact]
    public void MainMenuOfflinePlayNeedsDlcElseLoadsMap()
    {
        SignInNew();
        AuthManager.Instance.clearAuthSession();
        // The server is stopped before the menu opens, so the play button is reached without a
        // server.
        server.Stop();
        MainMenu menu = OpenMainMenu();
        TestHost.StepUntil(() => menu.btnPlay.activeSelf);
        // Offline, a set DlcUrl makes Play show MISSING_DLC, while a null DlcUrl lets Play load
        // GameMap.
        ClientData.DlcUrl = "file:///dlc";
        menu.Play();
        EngineLoop.Step(0.05f);
        Assert.Equal(Localization.Get("MISSING_DLC"), Shown());
        ClientData.DlcUrl = null;
        menu.Play();
        TestHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameMap");
    }
}
