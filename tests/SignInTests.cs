using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.rentalia.auth;
using com.rentalia.game;
using GooglePlayGames;
using Servers;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SignInTests : IDisposable
{
    readonly GameServer server = new GameServer();

    public SignInTests()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Start(port);
        ClientData.GameServerUrl = server.Url;
        ClientData.DlcUrl = null;
        PlayGamesPlatform.devicePlayerId = "p1";
        PlayGamesPlatform.devicePlayerName = "Pat";
        PlayGamesPlatform.Supported = true;
        GPManager.signOut();
        FacebookStub.logout();
        GameServerState.Instance.requestNewDay = false;
        GameServerState.Instance.pressedPlay = false;
    }

    public void Dispose() { server.Stop(); }

    static void Run(Func<bool> until)
    {
        for (int i = 0; i < 400 && !until(); i++)
        {
            EngineLoop.Step(0.05f);
            Thread.Sleep(5);
        }
        Assert.True(until());
        EngineLoop.Step(0.05f);
    }

    static string Shown() { return Object.FindObjectOfType<ConfirmPopup>().text.text; }

    static void SignInNew()
    {
        AuthManager.Instance.setUserLoginResponse(UserLoginResponse.CREATE_NEW);
        Run(() => AuthManager.Instance.isAuthenticated());
    }

    static void Confirm()
    {
        Object.FindObjectOfType<ConfirmPopup>().Confirm();
        EngineLoop.Step(0.05f);
    }

    static Transform[] OpenPrompt()
    {
        AuthManager.Instance.showLoginPrompt();
        EngineLoop.Step(0.05f);
        return Options(Object.FindObjectOfType<LoginPopup>().content);
    }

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
        PlayGamesPlatform.Supported = false;
        Login login = OpenLogin();
        Transform[] options = Options(login.content);
        Assert.Equal(new[] { false, true, false, false, false, false, false, false }, options.Select(o => o.gameObject.activeSelf));
        Assert.Equal(Localization.Get("LOGIN_NEW_ACCOUNT"), options[1].GetComponent<LoginItem>().title.text);
        options[1].SendMessage("OnClick");
        Run(() => login == null);
        Assert.True(AuthManager.Instance.isAuthenticated());
        Assert.True(AuthManager.Instance.hasUnboundAnonAccount());
        Assert.Equal(server.accounts[0].id, AuthManager.Instance.getCurrentUserId());
    }

    [Fact]
    public void LoginPopupResumesAnonymousOrGooglePlayAndConfirmsOverwrite()
    {
        SignInNew();
        string first = AuthManager.Instance.getCurrentUserId();
        Transform[] options = OpenPrompt();
        Assert.Equal(new[] { true, true, false, false, false, false, true, false }, options.Select(o => o.gameObject.activeSelf));
        options[0].SendMessage("OnClick");
        Run(() => Object.FindObjectOfType<LoginPopup>() == null);
        Assert.Equal(first, AuthManager.Instance.getCurrentUserId());

        OpenPrompt()[1].SendMessage("OnClick");
        Assert.Equal(Localization.Get("NEW_ACCOUNT_OVERWRITE_DESC"), Shown());
        Confirm();
        Run(() => Object.FindObjectOfType<LoginPopup>() == null);
        Assert.NotEqual(first, AuthManager.Instance.getCurrentUserId());
        Assert.True(AuthManager.Instance.getCurrentAccount().ClearSaveData);

        server.logins["gp:p1"] = server.accounts[0];
        OpenPrompt()[6].SendMessage("OnClick");
        Run(() => Object.FindObjectOfType<LoginPopup>() == null);
        Assert.Equal(first, AuthManager.Instance.getCurrentUserId());
        Assert.Equal(new[] { "p1" }, AuthManager.Instance.getUsernames("gp"));
        Assert.False(AuthManager.Instance.hasUnboundAnonAccount());
    }

    [Fact]
    public void FailedLoginShowsReasonOrLoginErrorAndKeepsMenu()
    {
        Login login = OpenLogin();
        Options(login.content)[6].SendMessage("OnClick");
        Run(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        Assert.Equal(Localization.Get("ERROR_SOLVEDEX_AUTH_NO_ACCOUNT"), Shown());
        Confirm();
        server.Stop();
        Options(login.content)[1].SendMessage("OnClick");
        Run(() => Object.FindObjectOfType<ConfirmPopup>() != null);
        Assert.Equal(Localization.Get("LOGIN_ERROR"), Shown());
        Assert.True(login != null);
        Assert.False(AuthManager.Instance.isAuthenticated());
    }
}
