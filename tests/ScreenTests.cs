/*
 * Drives the reward UI (PrizePortalCard, UnlockCratePopup, UnlockRewardPopup) inside the engine
 * harness and reads back what each one shows. Cards come from a prefab and are stepped once so
 * their start-up code runs before SetReward. Popup contents are compared through Cells, which
 * reduces each grid child to "sprite label" and sorts the results, so the assertions do not depend
 * on layout order. Every test resets EngineLoop first because all of them share the Engine
 * collection.
 */
using System.Collections.Generic;
using System.Linq;
using com.rentalia.game;
using com.rentalia.shared.rewards;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ScreenTests
{
    static PrizePortalCard NewCard()
    {
        // Instantiate returns Object, so the result is cast to GameObject. The 0.1 s step lets the
        // prefab's components initialise before the card is used.
        PrizePortalCard card = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("Prefabs/PrizePortalCard"))).GetComponent<PrizePortalCard>();
        EngineLoop.Step(0.1f);
        return card;
    }

    static string[] Cells(UIGrid grid)
    {
        // Each child yields the spriteName of its first UISprite and the text of its first
        // UILabel, joined by a space. The sorted array lets tests compare contents regardless of
        // grid order.
        return grid.transform.Cast<Transform>().Select(c => c.GetComponentInChildren<UISprite>().spriteName + " " + c.GetComponentInChildren<UILabel>().text).OrderBy(s => s).ToArray();
    }

    [Fact]
    public void PrizePortalCardShowsEachRewardTypesTitleAndIcon()
    {
        EngineLoop.Reset();
        PrizePortalCard card = NewCard();
        var cases = new (RewardItemBase reward, string title)[]
        {
            (new AvatarRewardItem(15), "Pango"),
            (new StickerRewardItem(4), "A sticker!"),
            (new PowerupRewardItem("BOMB", 3), "3 x Bomb"),
            (new GoldRewardItem(250), "250 Coins"),
            (new DiamondRewardItem(11), "11 Diamonds"),
            (new StoreRewardItem(41), "Infinite Lives"),
            (new BuffRewardItem(2), "Two more lives"),
        };
        for (int i = 0; i < cases.Length; i++)
        {
            var c = cases[i];
            // Rarity alternates between the enum values cast from 0 and 1, so the rare and common
            // checks cover both branches across the loop.
            c.reward.rarity = (RewardItemBase.RarityType)(i % 2);
            card.SetReward(c.reward);
            Assert.Equal(c.title, card.title.text);
            Assert.Equal(c.reward.getSpriteName(), card.icon.sprite2D.name);
            Assert.Equal(c.reward.rarity == RewardItemBase.RarityType.RARE, card.rare.activeSelf);
            // Exactly one of the rare and common objects is active for any reward.
            Assert.NotEqual(card.rare.activeSelf, card.common.activeSelf);
        }
    }

    [Fact]
    public void PrizePortalCardRevealsOnceAndClickAppliesOnce()
    {
        EngineLoop.Reset();
        PlayerStats.reset(false);
        // Each rarity gets a fresh card. The second Reveal proves a card reveals only once,
        // because only one "Reveal" trigger is recorded.
        foreach (RewardItemBase.RarityType rarity in new[] { RewardItemBase.RarityType.RARE, RewardItemBase.RarityType.COMMON })
        {
            PrizePortalCard card = NewCard();
            card.SetReward(new DiamondRewardItem(5) { rarity = rarity });
            card.Reveal();
            card.Reveal();
            Animator animator = card.GetComponent<Animator>();
            Assert.Equal(new[] { "Reveal" }, animator.Triggers);
            Assert.Equal(rarity == RewardItemBase.RarityType.RARE, animator.GetBool("Rare"));
            AudioClip played = Object.FindObjectOfType<AudioSource>().clip;
            Assert.Equal(rarity == RewardItemBase.RarityType.RARE, played == card.revealSoundRare);
            // The clip played is either revealSoundRare or one of revealSounds, and it is the rare
            // clip only for a rare reward.
            Assert.Contains(played, card.revealSounds.Append(card.revealSoundRare));
        }

        PrizePortalCard clicked = NewCard();
        clicked.SetReward(new DiamondRewardItem(5));
        List<long> seen = new List<long>();
        // The handler records Diamonds at click time. The result [0, 5] shows that OnClick fires
        // on both clicks, fires before the reward is applied, and that the 5 diamonds are applied
        // only once.
        clicked.OnClick += c => seen.Add(PlayerStats.Diamonds);
        clicked.Click();
        clicked.Click();
        Assert.Equal(new long[] { 0, 5 }, seen);
        Assert.Equal(5, PlayerStats.Diamonds);
    }

    [Fact]
    public void UnlockCratePopupListsTheBundle()
    {
        EngineLoop.Reset();
        UnlockCratePopup popup = UIManager.Instance.CreatePopup("UnlockCratePopup").GetComponent<UnlockCratePopup>();
        popup.Init("starter_bundle");
        // Calling Init a second time with the same bundle leaves four cells, so Init replaces the
        // grid contents instead of appending to them.
        popup.Init("starter_bundle");
        Assert.Equal("Starter Bundle", popup.title.text);
        Assert.Equal(new[] { "diamond_01_icon x20", "infinite_lives_icon 2h", "infinite_lives_icon Forever", "kayna_01_powerup_icon x3" }, Cells(popup.grid));
    }

    [Fact]
    public void UnlockRewardPopupListsRewardsOrSaysThereAreNone()
    {
        EngineLoop.Reset();
        UnlockRewardPopup popup = UIManager.Instance.CreatePopup("UnlockRewardPopup").GetComponent<UnlockRewardPopup>();
        popup.title.text = "Gifts";
        popup.Init(new List<RewardItemBase> { new StickerRewardItem(3), new PowerupRewardItem("CROSS", 2), new DiamondRewardItem(5), new GoldRewardItem(300), new StoreRewardItem(2) });
        // The cells are sorted, so their order differs from the list passed in. The sticker shows
        // as x1, and StoreRewardItem(2) shows as the coins_100 cell.
        Assert.Equal(new[] { "coins_100_icon x100", "coins_300_icon x300", "diamond_01_icon x5", "sticker_icon x1", "tweedle_02_powerup_icon x2" }, Cells(popup.grid));
        Assert.Equal((false, true, "Gifts"), (popup.noRewardsLabel.gameObject.activeSelf, popup.rewardsTitle.gameObject.activeSelf, popup.title.text));

        // The cast selects the single-reward overload. Passing null empties the grid, shows the
        // no-rewards label and overrides the title set earlier.
        popup.Init((RewardItemBase)null);
        Assert.Empty(Cells(popup.grid));
        Assert.Equal((true, false, "No gifts this time"), (popup.noRewardsLabel.gameObject.activeSelf, popup.rewardsTitle.gameObject.activeSelf, popup.title.text));
    }
}
