using System;
using System.IO;
using System.Net.Http;
using Xunit;

// Jobs B8, B9, B11, B12 (endless run, cake league, ladder, treasure spaces and piece runs), each from the hub's button,
// driven through the console against the game-server stand-in; the seeded racer1 holds start items, keys and a full
// ladder layer, its friend newbie1 an endless best and a league score.
public class ModesTests
{
    private const string Hub = "HomelandWin/Hang/", TopBar = Hub + "Cav_TopBarLua/TopBar/", Pop = "Cav_PopWIn/Hang/";

    /// <summary>Logs in and closes the sign-in window that opens on the hub.</summary>
    private static void ToHub(GameRun run, string id)
    {
        run.LogIn(id);
        Assert.True(run.WaitUntil(() => run.Run("show " + Pop).Contains("Cav_SignIn"), 40));
        run.Click(Pop + "Cav_SignIn/Black");
    }

    private static bool Shows(GameRun run, string path, string text, float seconds = 10)
    {
        return run.WaitUntil(() => run.Run("show " + path).Contains(text), seconds);
    }

    private const string Result = "RaceScene/UI/ResultUI/Cav_RaceResult/", Hud = "RaceScene/UI/RaceUI";

    /// <summary>Where a racer is along the track (the console's at=x,y,z): its z, or -1.</summary>
    private static float Z(GameRun run, string racer)
    {
        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(run.Run("show " + racer), @"at=[-\d.]+,[-\d.]+,([-\d.]+)");
        return m.Success ? float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) : -1;
    }

    /// <summary>Taps the race screen once the scene has shown (the tap that starts a lone racer's race hides it).</summary>
    private static void StartRace(GameRun run)
    {
        Assert.True(Shows(run, "RaceScene/UI/RaceUI", "Screen", 40));
        Assert.True(run.WaitUntil(() => run.Run("click RaceScene/UI/RaceUI/Screen", "wait 1", "show RaceScene/UI/RaceUI").IndexOf("  Screen") < 0, 30));
    }

    /// <summary>Starts the race once its scene shows (a tap on the screen) and waits for the endless run's time to run
    /// out; gives up the revive, and goes from the first result layer to the endless one.</summary>
    private static void RunEndless(GameRun run)
    {
        StartRace(run);
        Assert.True(Shows(run, "RaceScene/UI/ResultEndless/Detail1", "Give up", 120));
        run.Click("RaceScene/UI/ResultEndless/Detail1/GiveUp");
        Assert.True(Shows(run, Result + "WinFirst", "Endless result", 20));
        run.Click(Result + "WinFirst/Tap");
        run.Click(Result + "WinFirst/Tap");
        Assert.True(Shows(run, Result + "Endless", "Distance"));
    }

    [Fact]
    public void B8_TheEndlessRunBuysAStartItemAndSpendsAKeyAndTheItemsOnEntering()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_Endless/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wEndless");
            Assert.True(Shows(run, w + "Keys", "Keys: 5"));
            Assert.Contains("x2", run.Run("show " + w + "Items/raceItem_1"));
            run.Click(w + "Items/raceItem_2/Icon");                       // none held: bought for 800 gold, and picked
            Assert.True(Shows(run, w + "Items/raceItem_2", "Picked"));
            Assert.Contains("text=\"4200\"", run.Run("show " + TopBar + "wGold"));
            run.Click(w + "Go");
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=999"), 15));
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(4, p.EndlessKeys);
            Assert.Equal(1, p.StartItems[1]);
            Assert.Equal(0, p.StartItems[2]);
            RunEndless(run);
            Assert.Contains("Best: 1200", run.Run("show " + Result + "Endless/Up"));   // racer1's best stands
            Assert.True(p.Assets[1001] > 4200);
            Assert.True(Shows(run, Result + "Endless/Down/Rewards", "x" + (p.Assets[1001] - 4200) + "\""));   // the gold collected, given
            Assert.True(p.EndlessBestDistance > 0);
            run.Click(Result + "Endless/Down/Back");
            Assert.True(Shows(run, TopBar + "wGold", "text=\"" + p.Assets[1001] + "\"", 30));
        }
    }

    [Fact]
    public void B8_WithoutAKeyTheRunShowsTheCodesTipAndSendsNothing()
    {
        using (GameRun run = new GameRun())
        {
            run.Server.GetPlayer("racer1").EndlessKeys = 0;
            ToHub(run, "racer1");
            run.Click(Hub + "Cav_BackgroundLua/Main/wEndless");
            Assert.True(Shows(run, Hub + "Cav_Endless/Keys", "Keys: 0"));
            run.Click(Hub + "Cav_Endless/Go");
            Assert.True(Shows(run, Pop + "Cav_TipMessage", "Not enough endless keys."));
            Assert.DoesNotContain("actId=3016", run.ServerLog);
            Assert.DoesNotContain("actId=3001", run.ServerLog);
        }
    }

    [Fact]
    public void B9_TheCakeLeagueRanksTheGroupAndFriendsAndRunsInTheLeague()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_CakeReady/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wCake");
            Assert.True(Shows(run, w + "Ranks", "MyName"));
            string league = run.Run("show " + w);
            Assert.Contains("Round 1  Group 1", league);
            Assert.Contains("Ends in", league);
            Assert.True(league.IndexOf("text=\"Newbie\"") < league.IndexOf("text=\"Racer\""));   // 800 before 0
            Assert.Contains("LeagueRank", league);
            run.Click(w + "Tabs/Friend/Off");
            Assert.True(Shows(run, w + "Ranks", "FriendRank"));
            Assert.Contains("applyMatchType=2", run.ServerLog);
            run.Click(w + "Tabs/League/Off");
            Assert.True(Shows(run, w + "Ranks", "text=\"Hopper\""));          // the league again (Hopper is no friend)
            run.Click(w + "Go");
            Assert.True(Shows(run, Hub + "Cav_Endless/Keys", "Keys: 5"));
            run.Click(Hub + "Cav_Endless/Go");
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=999"), 15));
            Assert.Contains("matchType=1", run.ServerLog.Substring(run.ServerLog.IndexOf("levelId=999") - 200));
            RunEndless(run);
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.True(p.CakeScore > 0);                                   // the league run's score is the round's
            Assert.Contains("text=\"" + p.CakeScore + "\"", run.Run("show " + Result + "Endless/Up/Score"));
            run.Click(Result + "Endless/Down/Back");                          // back to the league's window
            Assert.True(Shows(run, w + "Ranks", "MyName", 40));
        }
    }

    [Fact]
    public void B11_TheLadderShopSpendsPointsTheRivalJumpsTheWallAndAWonLayerOpensTheShieldsRow()
    {
        using (GameRun run = new GameRun())
        {
            run.Server.GetPlayer("racer1").Assets[1003] = 300;
            ToHub(run, "racer1");
            const string w = Hub + "Cav_Ladder/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wLadder");
            Assert.True(Shows(run, w + "List/Counts", "total_time  text=\"0\""));
            run.Click(w + "List/Shop");
            Assert.True(Shows(run, w + "Shop/Points", "300"));
            run.Click(w + "Shop/Grid/child1000/Exchange");                 // 100 ladder points for 2 chips
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua/RewardPop", "x2"));
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(200, p.Assets[1003]);
            Assert.Contains(1, p.LadderBought);
            run.Click(TopBar + "wBack");
            run.Click(TopBar + "wBack");
            run.Click(Hub + "Cav_BackgroundLua/Main/wLadder");                // opened again: its shop list comes once
            run.Click(w + "List/Race");
            Assert.True(Shows(run, Hub + "Cav_RacePrepare/Prepare/Match", "Match"));
            run.Click(Hub + "Cav_RacePrepare/Prepare/Match");
            Assert.True(Shows(run, w + "Fight/Rival/Name", "Newbie"));
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=998"), 15));
            Assert.Equal(25, p.Stamina);
            StartRace(run);
            Assert.True(Shows(run, Hud + "/CenterUp/Progress", "Newbie", 20));      // the rival runs its replay of level 1007
            // the start key once the count-down is over, the left curve, the nitro, and a running jump just before the wall
            // (which stops racers at about 38.7); the rival's replay jumps it too, close behind
            Assert.True(run.WaitUntil(() => { run.Run("key W"); return Z(run, "player_1") > 1; }, 20, 0));
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/Curve").Contains("Left"), 30, 0));
            run.Run("key A 1", "key S");
            Assert.True(run.WaitUntil(() => Z(run, "player_1") >= 37f, 30, 0));
            run.Run("key Space");
            Assert.True(run.WaitUntil(() => Z(run, "player_2") > 40, 10));
            Assert.True(Shows(run, Result, "WinFirst", 60));
            Assert.Equal(1, p.LadderWins);
            Assert.Equal(2, p.LadderId);                                       // its 3 stars were full: up a layer
            Assert.Equal(2, p.LadderTreasure);
            Assert.Equal(220, p.Assets[1003]);                                 // a win's ladder points
            // layer 2 opens the Shield's shop row (8000), which then sells
            Assert.True(run.WaitUntil(() => run.Run("click " + Result + "WinFirst/Tap", "show " + Result).Contains("WinSecond"), 20));
            run.Click(Result + "WinSecond/Buttons/Back");
            Assert.True(Shows(run, Hub, "Cav_TopBarLua", 40));
            run.Click(TopBar + "wBack");
            run.Click(Hub + "Cav_BackgroundLua/Main/wLadder");
            run.Click(w + "List/Shop");
            Assert.True(Shows(run, w + "Shop/Points", "220"));
            run.Click(w + "Shop/Grid/child1001/Exchange");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua/RewardPop", "Shield x1"));
            Assert.Equal(20, p.Assets[1003]);
        }
    }

    [Fact]
    public void B12_ATreasureSpaceAndAPieceRunEachSpendTheirApOnEntering()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            run.Click(Hub + "Cav_BackgroundLua/Main/wTreasure");
            const string main = Hub + "Cav_TreasureMainLua/Main/", ready = Hub + "Cav_TreasureReady/";
            Assert.True(Shows(run, main + "wGoldRuns", "Runs left: 3"));
            Assert.Contains("Locked", run.Run("show " + main + "wBoxRuns"));
            run.Click(main + "wGold");
            Assert.True(Shows(run, ready + "Title", "Gold Treasure"));
            run.Click(ready + "MoreRewards");
            Assert.True(Shows(run, Pop + "Cav_PopTreasureReward/List", "Gold"));
            run.Click(Pop + "Cav_PopTreasureReward/Close");
            run.Click(ready + "Go");
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=1 ") || run.Run("show " + Pop).Contains("Cav_TipMessageAdLua"), 15));
            if (!run.ServerLog.Contains("levelId=1 ")) run.Click(Pop + "Cav_TipMessageAdLua/Ad/wGo");   // the ad offer (most Go's)
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=1 "), 15));
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(24, p.Stamina);
            StartRace(run);
            Assert.True(Shows(run, Result + "Treasure", "Back", 90));       // the space's time runs out or its end is reached
            string result = run.Run("show " + Result + "Treasure");
            Assert.Contains("Gold+10%", result);                              // the worn core's star
            Assert.Contains("Score bonus+5%", result);                        // the racing rabbit's level, as on the Ready window
            Assert.Contains("Score  text=\"" + p.TreasureBest[1] + "\"", result);   // counted up to the run's total
            Assert.Equal(2, p.TreasureRuns[1]);
            Assert.True(p.TreasureBest[1] > 0);
            Assert.True(p.Assets[1001] > 5000);                               // the gold collected with its bonus, and the tier's
            run.Click(Result + "Treasure/Back");                              // back to the space's window
            Assert.True(Shows(run, ready + "Title", "Gold Treasure", 40));
            Assert.Contains("text=\"" + p.Assets[1001] + "\"", run.Run("show " + TopBar + "wGold"));
            run.Click(Hub + "Cav_BackgroundLua/Main/wPiece");
            const string pieces = Hub + "Cav_PieceMain/";
            Assert.True(Shows(run, pieces + "List", "Dalsarex"));            // 30 of its pieces held: open
            Assert.Contains("Collect chips to unlock Xiaohua.", run.Run("show " + pieces + "List"));
            Assert.Contains("Runs left: 5", run.Run("show " + pieces + "Runs"));
        }
    }
    // A ladder race's result as the client sends it (SendLevelResultMessage up to the gold), encrypted, for a player who
    // came in first and finished.
    private static byte[] LadderWin(string playerId, int raceId)
    {
        ByteMessage inner = new ByteMessage(CmdConstant.LevelResult);
        inner.writeInt(raceId);
        inner.writeInt(998);
        inner.writeInt(0);
        inner.writeInt(0);
        inner.writeBigString("");
        inner.writeByte(1);
        inner.writeInt(0);
        inner.writeByte(1);
        inner.writeFloat(30f);
        inner.writeFloat(0f);
        for (int i = 0; i < 9; i++) { if (i == 4 || i == 8) inner.writeFloat(0f); else inner.writeInt(0); }
        inner.writeFloat(400f);
        inner.writeFloat(56f);
        inner.writeInt(0);
        inner.writeInt(0);
        ByteMessage body = new ByteMessage();
        body.writeString(playerId);
        body.writeBigString(Encryption.Encrypt(inner.getData(), GameManager.encKey, GameManager.encIV));
        return body.getData();
    }

    [Fact]
    public void B11_AWinOnAFullLayerLiftsThePlayerWhoseNewLayersTreasureOpensOnce()
    {
        TestEnv.Init();
        int port = 18970 + Environment.ProcessId % 9;
        GameServer.Server server = new GameServer.Server(port, UnityEngine.Engine.ResourcesPath, Path.Combine(TestEnv.Scratch, "ladder.log"));
        server.Start();
        try
        {
            System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
            string url = "http://127.0.0.1:" + port + "/gameserver/";
            Func<string, byte[]> act = form => http.PostAsync(url + "demo.do", new StringContent("userId=100001&" + form,
                System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsByteArrayAsync().Result;
            GameServer.Player p = server.GetPlayer("racer1");                  // layer 1, its 3 stars full
            Assert.Equal(1, act("actId=6002")[6]);
            ByteMessage entered = new ByteMessage(act("actId=3001&levelId=998"));
            entered.readInt();
            entered.readShort();
            Assert.Equal(1, entered.readByte());
            int raceId = entered.readInt();
            byte[] result = http.PostAsync(url + "level.lt", new ByteArrayContent(LadderWin("100001", raceId))).Result.Content.ReadAsByteArrayAsync().Result;
            Assert.Equal(1, result[6]);
            Assert.Equal(1, result[7]);                                        // won
            Assert.Equal(2, p.LadderId);
            Assert.Equal(0, p.LadderStar);
            Assert.Equal(2, p.LadderTreasure);
            Assert.Equal(120, p.Assets[1003]);
            Assert.Equal(1, act("actId=6004")[6]);
            Assert.Equal(5400, p.Assets[1001]);                                // layer 2's treasure: 400 gold
            Assert.Equal(0, act("actId=6004")[6]);
        }
        finally { server.Stop(); }
    }
}
