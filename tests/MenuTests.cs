/*
 * Checks single menus and widgets by driving engine frames: the mail menu's open and close, a
 * collider button's click delegates, price widget sizing, the confirm popup, the prize portal with
 * its store, and leaving the menus for a level. Each test resets the engine itself, since the
 * class has no constructor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("Engine")]
public class MenuTests
{
    /// <summary>
    /// Records which method a click delegate reached, in call order; First is private, so the test
    /// shows delegates reach private methods by name.
    /// </summary>
    class Clicks : MonoBehaviour
    {
        public List<string> calls = new List<string>();
        void First() { calls.Add("First"); }
        public void Second() { calls.Add("Second"); }
    }

    [Fact]
    public void MailMenuOpensAndCloseLeavesIt()
    {
        EngineLoop.Reset();
        MailStateMachine machine = new MailStateMachine();
        UIManager.Instance.StartMenuState(machine);
        MenuScript mail = machine.currentState.CurrentMenuScript;
        Assert.Equal("Mail", mail.name);
        Assert.IsType<MailState>(mail.menuState);

        EngineLoop.Step(0.1f);
        mail.Close();
        EngineLoop.Step(0.1f);
        // Assert.True is used because a destroyed Unity object equals null only through Unity's
        // overloaded ==.
        Assert.True(mail == null);
        Assert.Null(machine.currentState);
    }

    [Fact]
    public void ColliderButtonClickRunsItsDelegatesInOrder()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("Button");
        ColliderButton button = go.AddComponent<ColliderButton>();
        Clicks clicks = go.AddComponent<Clicks>();
        // Added in reverse name order, so the result shows that list order is kept.
        button.onClick.Add(new EventDelegate(clicks, "Second"));
        button.onClick.Add(new EventDelegate(clicks, "First"));

        go.SendMessage("OnClick");

        Assert.Equal(new[] { "Second", "First" }, clicks.calls);
    }

    [Fact]
    public void PriceWidgetSetPriceSizesTheWidgetToTheLabel()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("Price");
        UIWidget widget = go.AddComponent<UIWidget>();
        PriceWidget price = go.AddComponent<PriceWidget>();
        price.priceLabel = new GameObject("Label").AddComponent<UILabel>();
        price.priceLabel.transform.SetParent(go.transform);
        // The label starts 20 units in and is 40 wide, so the widget is sized to its right edge:
        // 20 + 40 = 60.
        price.priceLabel.transform.localPosition = new Vector3(20, 0, 0);
        price.priceLabel.width = 40;

        price.SetPrice(250);

        Assert.Equal("250", price.priceLabel.text);
        Assert.Equal(60, widget.width);
    }

    [Fact]
    public void ConfirmPopupHoldsTouchesAndReportsTheAnswer()
    {
        EngineLoop.Reset();
        ConfirmPopup popup = UIManager.Instance.CreatePopup("ConfirmPopup").GetComponent<ConfirmPopup>();
        // A key missing from localization is shown as the key itself, as the title check expects.
        popup.Init("QUIT_CONFIRMATION", "NO_SUCH_KEY");
        List<string> answers = new List<string>();
        popup.PopupConfirmed += () => answers.Add("yes");
        popup.PopupCancelled += () => answers.Add("no");
        EngineLoop.Step(0.1f);
        Assert.Equal("Do you want to quit?", popup.text.text);
        Assert.Equal("NO_SUCH_KEY", popup.title.text);
        // While the popup is open, it blocks touches to what lies behind it.
        Assert.False(UIManager.Instance.CanTouchThrough);

        popup.Confirm();
        EngineLoop.Step(0.1f);
        Assert.Equal(new[] { "yes" }, answers);
        Assert.True(popup == null);
        Assert.True(UIManager.Instance.CanTouchThrough);
    }

    [Fact]
    public void PrizePortalOpensWithItsArgumentsAndTheStoreClosesBackToIt()
    {
        EngineLoop.Reset();
        PrizePortalMenuStateMachine machine = new PrizePortalMenuStateMachine("daily", 2, 5, true);
        UIManager.Instance.StartMenuState(machine);
        PrizePortalMenuState portal = (PrizePortalMenuState)machine.currentState.CurrentMenuScript.menuState;
        Assert.Equal("PrizePortalMenu", portal.CurrentMenuScript.name);
        Assert.Equal(("daily", 2, 5, true), (portal.adPlacement_, portal.minPPEarned_, portal.maxPPEarned_, portal.capPulls_));

        // Closing the store returns to the same portal state.
        portal.ChangeState("Store");
        MenuScript store = machine.currentState.CurrentMenuScript;
        Assert.Equal("Store", store.name);
        store.Close();
        Assert.Same(portal, machine.currentState);
        Assert.Equal("PrizePortalMenu", portal.CurrentMenuScript.name);
    }

    [Fact]
    public void LeavingForALevelClosesTheMenusAndCompletesTheTransition()
    {
        EngineLoop.Reset();
        bool completed = false;
        // With no transition running, the callback runs at once.
        SceneTransition.Instance.SetOnTransitionComplete(() => completed = true);
        Assert.True(completed);

        MailStateMachine machine = new MailStateMachine();
        UIManager.Instance.StartMenuState(machine);
        // The Level: prefix is followed by the level hex, 0a here, which the game scene later
        // exposes as levelHex.
        machine.currentState.CurrentMenuScript.StartTransOut("Level:0a");
        completed = false;
        SceneTransition.Instance.SetOnTransitionComplete(() => completed = true);
        Assert.Null(machine.currentState);
        // Three half-second frames are enough for the transition to load Game and call the new
        // callback.
        for (int i = 0; i < 3; i++) EngineLoop.Step(0.5f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal("0a", UIManager.Instance.levelHex);
        Assert.True(completed);
    }
}
