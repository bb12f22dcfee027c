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

    private const string Result = "RaceScene/UI/ResultUI/Cav_RaceResult/";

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
            run.Click(Result + "Endless/Down/Back");                          // back asks for the league again
            Assert.True(run.WaitUntil(() => run.ServerLog.LastIndexOf("actId=3032") > run.ServerLog.IndexOf("level.lt"), 20));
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
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(24, p.Stamina);
            StartRace(run);
            Assert.True(Shows(run, Result + "Treasure", "Back", 90));       // the space's time runs out or its end is reached
            string result = run.Run("show " + Result + "Treasure");
            Assert.Contains("Gold+10%", result);                              // the worn core's star
            Assert.Equal(2, p.TreasureRuns[1]);
            Assert.True(p.TreasureBest[1] > 0);
            Assert.True(p.Assets[1001] > 5000);                               // the gold collected with its bonus, and the tier's
            run.Click(Result + "Treasure/Back");
            Assert.True(Shows(run, TopBar + "wGold", "text=\"" + p.Assets[1001] + "\"", 30));
            run.Click(Hub + "Cav_BackgroundLua/Main/wPiece");
            const string pieces = Hub + "Cav_PieceMain/";
            Assert.True(Shows(run, pieces + "List", "Dalsarex"));            // 30 of its pieces held: open
            Assert.Contains("Collect chips to unlock Xiaohua.", run.Run("show " + pieces + "List"));
            Assert.Contains("Runs left: 5", run.Run("show " + pieces + "Runs"));
        }
    }
}
