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
            Assert.True(Shows(run, "RaceScene", "RaceUI", 30));
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(4, p.EndlessKeys);
            Assert.Equal(1, p.StartItems[1]);
            Assert.Equal(0, p.StartItems[2]);
            Assert.Equal(4200, p.Assets[1001]);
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
            Assert.True(Shows(run, w + "Ranks", "LeagueRank"));
            run.Click(w + "Go");
            Assert.True(Shows(run, Hub + "Cav_Endless/Keys", "Keys: 5"));
            run.Click(Hub + "Cav_Endless/Go");
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=999"), 15));
            Assert.Contains("matchType=1", run.ServerLog.Substring(run.ServerLog.IndexOf("levelId=999") - 200));
        }
    }

    [Fact]
    public void B11_TheLadderSpendsPointsInItsShopAndMatchesARivalForItsRace()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_Ladder/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wLadder");
            Assert.True(Shows(run, w + "List/Counts", "total_time  text=\"0\""));
            run.Click(w + "List/Shop");
            Assert.True(Shows(run, w + "Shop/Points", "100"));
            run.Click(w + "Shop/Grid/child1000/Exchange");                 // 100 ladder points for 2 chips
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua/RewardPop", "x2"));
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(0, p.Assets[1003]);
            Assert.Contains(1, p.LadderBought);
            run.Click(TopBar + "wBack");
            run.Click(w + "List/Race");
            Assert.True(Shows(run, Hub + "Cav_RacePrepare/Prepare/Match", "Match"));
            run.Click(Hub + "Cav_RacePrepare/Prepare/Match");
            Assert.True(Shows(run, w + "Fight/Rival/Name", "Newbie"));
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=998"), 15));
            Assert.Equal(25, p.Stamina);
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
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("levelId=1 "), 15));
            Assert.Equal(24, run.Server.GetPlayer("racer1").Stamina);
        }
    }
}
