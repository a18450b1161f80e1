/*
 * Covers the data model and server commands: reward items built from JSON, written back and mapped
 * to sprite names; rewards, buffs and store items applied to player stats; life loss and refill;
 * reward claims; and commands sent to an in-process GameServer. Request pumps engine frames until
 * the command-request event reports, which is how the server tests wait for HTTP round trips.
 * Tests reset the engine and player stats themselves, and clear account data when done so that
 * queued commands do not reach later tests.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.rentalia.common;
using com.rentalia.game;
using com.rentalia.shared;
using com.rentalia.shared.command;
using com.rentalia.shared.rewards;
using Servers;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ModelTests
{
    static JsonObject Json(string text)
    {
        return JsonReader.createReader(text).readObject();
    }

    static GameServer StartServer()
    {
        GameServer server = new GameServer();
        server.Start(Program.FreePort());
        ClientData.GameServerUrl = server.Url;
        // Clears queued commands and account data left by earlier tests, so they are not sent to
        // this server.
        GameServerState.Instance.ClearAccountData();
        return server;
    }

    /// <summary>Runs start, then engine frames until CommandRequestComplete reports (null if never).</summary>
    static bool? Request(Action start)
    {
        bool? success = null;
        GameServerState.CommandRequestCompleteHandler done = args => success = args.success;
        GameServerState.Instance.CommandRequestComplete += done;
        start();
        // Up to 1000 frames of 0.02 s, each with a 5 ms real pause, giving the HTTP work outside
        // the frame loop at least five seconds.
        for (int i = 0; i < 1000 && success == null; i++)
        {
            EngineLoop.Step(0.02f);
            Thread.Sleep(5);
        }
        // Removed so that later requests no longer write to this closure.
        GameServerState.Instance.CommandRequestComplete -= done;
        return success;
    }

    [Fact]
    public void RewardsBuildRoundTripAndSprites()
    {
        EngineLoop.Reset();
        // The JSON uses single quotes for readability; they become double quotes before parsing.
        var cases = new (string json, Type type, string sprite)[]
        {
            ("{'reward_type':1,'rarity_type':1,'amount':250}", typeof(GoldRewardItem), "coins_200_icon"),
            ("{'reward_type':2,'rarity_type':0,'amount':11}", typeof(DiamondRewardItem), "diamond_05_icon"),
            ("{'reward_type':3,'rarity_type':0,'sticker_id':4}", typeof(StickerRewardItem), "sticker_icon"),
            ("{'reward_type':4,'rarity_type':0,'avatar_id':15}", typeof(AvatarRewardItem), "pango_avatar_icon"),
            ("{'reward_type':5,'rarity_type':0,'powerup_id':'BOMB','amount':3}", typeof(PowerupRewardItem), "kayna_02_powerup_icon"),
            ("{'reward_type':6,'rarity_type':0,'item_id':41}", typeof(StoreRewardItem), "infinite_lives_icon"),
            ("{'reward_type':7,'rarity_type':1,'item_id':2}", typeof(BuffRewardItem), "buff_add_life_icon"),
        };
        foreach (var c in cases)
        {
            JsonObject json = Json(c.json.Replace('\'', '"'));
            RewardItemBase item = RewardItemBase.build(json);
            Assert.IsType(c.type, item);
            Assert.Equal(c.sprite, item.getSpriteName());
            // Two full build-and-write cycles must keep every key and value.
            Hashtable written = RewardItemBase.build(item.toJson().build()).toJson().build().obj;
            // Values are compared as strings, so a number read back as another numeric type still
            // matches.
            Assert.Equal(json.obj.Count, written.Count);
            foreach (string key in json.obj.Keys)
                Assert.Equal(Convert.ToString(json.obj[key]), Convert.ToString(written[key]));
        }
        // A missing reward_type, or an unknown one, gives null instead of throwing.
        Assert.Null(RewardItemBase.build(Json("{\"rarity_type\":0}")));
        Assert.Null(RewardItemBase.build(Json("{\"reward_type\":9,\"rarity_type\":0}")));
        // Gold sprites are chosen by amount bands: 199 gives the 100 icon, 250 the 200 icon and
        // 400 its own.
        Assert.Equal("coins_400_icon", new GoldRewardItem(400).getSpriteName());
        Assert.Equal("coins_100_icon", new GoldRewardItem(199).getSpriteName());
        // A diamond amount of 10 still gives the 01 icon, while 11 gives the 05 icon.
        Assert.Equal("diamond_01_icon", new DiamondRewardItem(10).getSpriteName());
        Assert.Null(new AvatarRewardItem(2).getSpriteName());
        Assert.Equal("thumpies_01_powerup_icon", new PowerupRewardItem("RANDOM", 1).getSpriteName());
        // Powerup ids are case-sensitive, and a lowercase id throws ArgumentException.
        Assert.Throws<ArgumentException>(() => new PowerupRewardItem("bomb", 1).getSpriteName());
    }

    [Fact]
    public void RewardsApplyToThePlayer()
    {
        EngineLoop.Reset();
        PlayerStats.reset(false);
        Player player = GameServerState.Instance.getPlayer();
        new GoldRewardItem(30).apply(player);
        new DiamondRewardItem(7).apply(player);
        new AvatarRewardItem(17).apply(player);
        new StickerRewardItem(5).apply(player);
        new PowerupRewardItem("CROSS", 2).apply(player);
        Assert.Equal(30, PlayerStats.Coins);
        Assert.Equal(7, PlayerStats.Diamonds);
        Assert.Contains(17, JammerData.jammerLevelData.unlocked);
        Assert.True(PlayerStats.HasSticker(5));
        Assert.Equal(2, PlayerStats.data.powerups["CROSS"]);

        // Buffs: 3 lives missing (5400 s), the timer buff takes a quarter off, then 2 lives come back.
        PlayerStats.SetEndTimeFromNow(5400);
        new BuffRewardItem(1).apply(player);
        // The one-second margin allows for the clock moving between the two calls.
        Assert.InRange(PlayerStats.LivesEndTime - PlayerStats.Now(), 4049, 4050);
        Assert.Equal(2, PlayerStats.Lives);
        new BuffRewardItem(2).apply(player);
        Assert.Equal(4, PlayerStats.Lives);
        new BuffRewardItem(3).apply(player);
        Assert.Contains(3, BuffItems.activeBuffData.buffs);

        // Store items: one of each kind, then a bundle that names other items.
        PlayerStats.reset(false);
        PlayerStats.SetEndTimeFromNow(3600);
        foreach (int id in new[] { 1, 2, 3, 4, 5, 10, 11, 12, 13, 41 })
            new StoreRewardItem(id).apply(player);
        Assert.Equal(1, PlayerStats.Diamonds);
        Assert.Equal(1, PlayerStats.Coins);
        Assert.Equal(6, PlayerStats.Lives);
        Assert.Equal(900, PlayerStats.data.refillSeconds);
        Assert.All(new[] { "RANDOM", "BOMB", "CROSS", "PAINT_BOMB" }, t => Assert.Equal(1, PlayerStats.data.powerups[t]));
        Assert.True(PlayerStats.InfiniteLives);
        Assert.False(PlayerStats.UnlockInfiniteLives);
        // The infinite-lives end time is in milliseconds while Now is in seconds; the range is one
        // hour, give or take a second.
        Assert.InRange(PlayerStats.data.infiniteLivesEndTime - PlayerStats.Now() * 1000, 3599000, 3601000);
        PlayerStats.reset(false);
        // Item 50 grants 20 diamonds, 3 bombs and the infinite-lives unlock.
        new StoreRewardItem(50).apply(player);
        Assert.Equal(20, PlayerStats.Diamonds);
        Assert.Equal(3, PlayerStats.data.powerups["BOMB"]);
        Assert.True(PlayerStats.UnlockInfiniteLives);
    }

    [Fact]
    public void LivesAreLostAndComeBack()
    {
        EngineLoop.Reset();
        PlayerStats.reset(false);
        for (int i = 0; i < 6; i++)
            PlayerStats.LoseLife(null, false);
        // Six losses empty the lives and set the refill end 9000 s ahead.
        Assert.Equal(0, PlayerStats.Lives);
        Assert.InRange(PlayerStats.LivesEndTime - PlayerStats.Now(), 8999, 9000);
        PlayerStats.GainLife(1);
        Assert.Equal(1, PlayerStats.Lives);
        // With infinite lives unlocked, losing a life takes nothing.
        PlayerStats.UnlockInfiniteLives = true;
        PlayerStats.LoseLife(null, false);
        Assert.Equal(1, PlayerStats.Lives);
        PlayerStats.reset(false);
    }

    [Fact]
    public void RewardDataRoundTripAndClaims()
    {
        RewardDataBase reward = new RewardDataBase(7, "portal", "tx1", 2, 10, 1000);
        // Claiming 4 of an amount of 10 leaves the reward unclaimed.
        reward.claim(4, 2000);
        Assert.False(reward.claimed());
        // Copied through its JSON text; the copy writes identical JSON and keeps the partial
        // claim.
        RewardDataBase copy = new RewardDataBase(Json(reward.toJson().build().toString()));
        Assert.Equal(reward.toJson().build().toString(), copy.toJson().build().toString());
        Assert.Equal(4, copy.getAmountClaimed());
        // A further claim of 10 completes the reward and records its claim date.
        copy.claim(10, 3000);
        Assert.True(copy.claimed());
        Assert.Equal(3000, copy.getDateClaimed());
        // JSON with a claimed date but no claimed amount reads as fully claimed, with the whole
        // amount of 5.
        RewardDataBase old = new RewardDataBase(Json("{\"id\":1,\"source\":\"s\",\"dbid\":0,\"transaction\":\"t\",\"amount\":5,\"created\":1,\"claimed\":9}"));
        Assert.Equal(5, old.getAmountClaimed());
    }

    [Fact]
    public void NotificationTokenReachesTheServer()
    {
        EngineLoop.Reset();
        GameNotificationToken token = new GameNotificationToken(new ServerTime(1234), "tok", "android");
        GameNotificationToken copy = new GameNotificationToken();
        copy.fromJson(Json(token.buildJson().build().toString()));
        // The token must write the same JSON after a round trip through a new instance.
        Assert.Equal(token.buildJson().build().toString(), copy.buildJson().build().toString());

        GameServer server = StartServer();
        ServerCommand executed = null;
        Action<ServerCommand> seen = c => executed = c;
        GameServerState.Instance.OnCommandExecuted += seen;
        GameServerState.Instance.commandExecute(token);
        // commandExecute only queues the token; OnCommandExecuted fires with the same instance
        // once the server accepts it.
        Assert.Null(executed);
        Assert.True(GameServerState.Instance.hasUnprocessedCommands());
        Assert.True(Request(GameServerState.Instance.processUnprocessedCommands));
        GameServerState.Instance.OnCommandExecuted -= seen;
        Assert.Same(token, executed);
        Assert.False(GameServerState.Instance.hasUnprocessedCommands());
        Assert.Equal("tok", (string)server.commands.Single(c => c.name == "notification_token").json["notification_token"]);

        server.Stop();
        GameServerState.Instance.commandExecute(token);
        // With the server stopped, the request reports failure and the token stays queued.
        Assert.False(Request(GameServerState.Instance.processUnprocessedCommands));
        Assert.True(GameServerState.Instance.hasUnprocessedCommands());
        GameServerState.Instance.ClearAccountData();
    }

    [Fact]
    public void AddDiamondsReachTheAccountAndANewDayBringsThem()
    {
        EngineLoop.Reset();
        GameServer server = StartServer();
        // Without an account id the new day fails.
        Assert.False(Request(NewDay.Instance.HandleNewDay));
        GameServerState.Instance.accountId = server.AddAccount().id;
        GameServerState.Instance.commandExecute(new GameAddDiamonds(100, NewDay.NowTime()));
        GameServerState.Instance.commandExecute(new GameAddDiamonds(-1, NewDay.NowTime()));
        // Both queued commands go out in one processing pass, and the server sums them: 100 - 1 =
        // 99.
        Assert.True(Request(GameServerState.Instance.processUnprocessedCommands));
        Assert.Equal(99, server.accounts[0].diamonds);

        PlayerStats.reset(false);
        server.updateUrl = "http://127.0.0.1/update";
        // The new day copies the server balance into PlayerStats and, because the server has an
        // update URL, sets forceUpdate along with that URL.
        Assert.True(Request(NewDay.Instance.HandleNewDay));
        Assert.Equal(99, PlayerStats.Diamonds);
        Assert.True(GameServerState.Instance.forceUpdate);
        Assert.Equal(server.updateUrl, GameServerState.Instance.updateClientURL);
        server.Stop();
        GameServerState.Instance.ClearAccountData();
    }
}
