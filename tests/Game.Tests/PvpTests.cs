using System.Globalization;
using System.Text.RegularExpressions;
using Xunit;

// Job B10, the PvP race, from the hub's button through the console: the prices (7009), the match over the PvP sockets
// (7001/7003) with the stand-in's replay rival, the race with the rival's places arriving, the result (7008), left for the hub; and the
// paths the code handles when the match is cancelled or the socket closes.
public class PvpTests
{
    private const string Hub = "HomelandWin/Hang/", Pvp = Hub + "Cav_Pvp/", Prepare = Hub + "Cav_RacePrepare/Prepare/", Race = "RaceScene/UI/";

    private static bool Shows(GameRun run, string path, string text, float seconds = 10)
    {
        return run.WaitUntil(() => run.Run("show " + path).Contains(text), seconds);
    }

    /// <summary>From the hub to the match screen: the first (gold) price's Go, then Match on the race preparation.</summary>
    private static void Match(GameRun run)
    {
        run.LogIn("racer1");
        Assert.True(Shows(run, "Cav_PopWIn/Hang", "Cav_SignIn", 40));
        run.Click("Cav_PopWIn/Hang/Cav_SignIn/Black");
        run.Click(Hub + "Cav_BackgroundLua/Main/wPvp");
        Assert.True(Shows(run, Pvp + "Main/First", "Enter"));
        string prices = run.Run("show " + Pvp + "Main");
        Assert.Contains("Num  text=\"500\"", prices);                 // gold: 500, the winner gets 1000
        Assert.Contains("Num  text=\"x1000\"", prices);
        Assert.Contains("Num  text=\"10\"", prices);                  // diamonds: 10, the winner gets 20
        Assert.Contains("Num  text=\"x20\"", prices);
        run.Click(Pvp + "Main/First/Go");
        Assert.True(Shows(run, Prepare + "Match", "Match"));
        run.Click(Prepare + "Match");
        Assert.True(Shows(run, Pvp + "FightLoading/Player1/Name", "Racer"));
        Assert.True(run.WaitUntil(() => run.ServerLog.Contains("100001 <- 7001"), 10));     // in the queue
    }

    /// <summary>Where a racer is along the track (the console's at=x,y,z), or -1 while it is not there.</summary>
    private static float Z(GameRun run, string racer)
    {
        Match m = Regex.Match(run.Run("show " + racer), @"at=[-\d.]+,[-\d.]+,([-\d.]+)");
        return m.Success ? float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
    }

    [Fact]
    public void B10_ThePvpRaceAgainstTheReplayRivalFromTheHubEndsInItsResult()
    {
        using (GameRun run = new GameRun(s => s.PvpBotWait = 1))
        {
            Match(run);
            Assert.True(Shows(run, Pvp + "FightLoading/Player2/Name", "Newbie", 15));    // the rival's card
            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(4500, p.Assets[1001]);
            // the race: the intro tapped away, started once the count-down is over
            Assert.True(Shows(run, Race + "RaceUI", "Screen", 40));
            Assert.True(run.WaitUntil(() => run.Run("click " + Race + "RaceUI/Screen").Contains("no active object"), 30));   // taps count once the scene shows
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("100001 <- 7004"), 30));    // both loaded: the count-down
            Assert.True(run.WaitUntil(() => { run.Run("key W"); return Z(run, "player_1") > 1; }, 20));
            float rival = Z(run, "player_2");
            run.Run("wait 1");
            Assert.True(Z(run, "player_2") > rival + 1);                                 // its places arrive as it runs
            Assert.True(Shows(run, Race + "RaceUI/Curve", "Left", 30));
            run.Run("key A 1");
            Assert.True(Shows(run, Race + "RaceUI/RightUp/Speed", "text=\"0\"", 30));    // stopped at the wall
            run.Run("key Space", "wait 0.3", "key Space");
            // the result from both runs (the replay's 15.9 s against the player's): the winner's screen and 1000 gold
            Assert.True(run.WaitUntil(() => Regex.IsMatch(run.Run("show " + Race + "ResultUI"), "WinFirst|Lose"), 60));
            bool won = run.Run("show " + Race + "ResultUI").Contains("WinFirst");
            Assert.Contains("100001 <- 7008", run.ServerLog);
            Assert.Contains(won ? "result: 1 100001" : "result: 1 100002", run.ServerLog);
            Assert.Equal(won ? 5500 : 4500, p.Assets[1001]);
            // leaving the result (the race scene closes the socket on its way out) reaches the hub with no exception
            string result = Race + "ResultUI/Cav_RaceResult/", from = run.Output;
            if (won) Assert.True(run.WaitUntil(() => run.Run("click " + result + "WinFirst/Tap", "show " + result).Contains("WinSecond"), 20));
            run.Click(result + (won ? "WinSecond/Buttons/Back" : "Lose/Back"));
            Assert.True(Shows(run, Hub, "Cav_TopBarLua", 40));
            Assert.DoesNotContain("[exception]", run.Output.Substring(from.Length));
        }
    }

    [Fact]
    public void B10_CancellingTheMatchClosesTheSocketAndCostsNothing()
    {
        using (GameRun run = new GameRun(s => s.PvpBotWait = 3))
        {
            Match(run);
            run.Click(Hub + "Cav_TopBarLua/TopBar/wBack");
            Assert.True(Shows(run, Prepare + "Match", "Match"));
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("100001 closed"), 10));
            run.Run("wait 4");
            Assert.DoesNotContain("<- 7003", run.ServerLog);
            Assert.Equal(5000, run.Server.GetPlayer("racer1").Assets[1001]);
        }
    }

    [Fact]
    public void B10_TheSocketClosingWhileMatchingShowsTheLostConnectionAndClosesTheMatch()
    {
        using (GameRun run = new GameRun(s => s.PvpBotWait = 30))
        {
            Match(run);
            run.Server.Stop();
            Assert.True(Shows(run, "Cav_DynamicMessage/Server", "The connection was lost.", 10));
            run.Click("Cav_DynamicMessage/Server/Button");
            Assert.True(Shows(run, Prepare + "Match", "Match"));                            // the match screen is closed
        }
    }
}
