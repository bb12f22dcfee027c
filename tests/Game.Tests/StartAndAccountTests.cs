/*
 * Runs the start and account jobs end to end: each fact starts a GameRun (some with a server
 * set-up callback), drives the login scene through the console and checks the scene tree, the
 * run's saved prefs, its data folder, the server log and the server's player records. Prefs are
 * checked as tab-separated lines of a type letter, key and value.
 */
using System.IO;
using Xunit;

// Jobs A1-A5, each from the program's start, driven through its console against the game-server stand-in.
public class StartAndAccountTests
{
    [Fact]
    public void A1_PatchIsInstalledAndTheLoginWindowOpens()
    {
        using (GameRun run = new GameRun())
        {
            Assert.True(run.WaitUntil(() => run.Run("show LoginScene/Offset").Contains("Cav_LoginRootLua"), 30));
            string ab = Path.Combine(run.Data, "persistent", "ab");
            Assert.Equal(File.ReadAllBytes(Path.Combine(TestEnv.Repo, "stubs", "GameServer", "patch", "readme.txt")), File.ReadAllBytes(Path.Combine(ab, "readme.assetbundle")));
            Assert.True(File.Exists(Path.Combine(ab, "notice.txt")));
            // The installed patch record is saved in prefs under patchInfo.
            Assert.Contains("patchInfo\t<patch version_code=\"1\">", run.Prefs);
        }
    }

    [Fact]
    public void A1_BuildBelowTheServersMinimumShowsTheUpdateDialog()
    {
        // A minimum build of 99 from the server stops start-up at the update dialog.
        using (GameRun run = new GameRun(server => server.MinBuild = 99))
        {
            Assert.True(run.WaitUntil(() => run.Run("show Cav_DynamicMessage/Server").Contains("A new version"), 30));
            Assert.DoesNotContain("Cav_LoginRootLua", run.Run("show LoginScene"));
            // The patch list is never requested, so no patch download began.
            Assert.DoesNotContain("update_001.xml", run.ServerLog);
        }
    }

    [Fact]
    public void A2_ChoosingAServerChangesTheLabelTheUrlAndThePrefs()
    {
        using (GameRun run = new GameRun())
        {
            run.WaitUntil(() => run.Run("show LoginScene/Offset/Server").Contains("Carrot Valley"), 30);
            run.Click("LoginScene/Offset/Server/Current");
            // "#2" picks the second item of the server list.
            run.Click("LoginScene/Offset/Server/List/Item(Clone)#2");
            Assert.Contains("text=\"Clover Hill\"", run.Run("show LoginScene/Offset/Server/Current"));
            // The choice is saved in prefs as server 2.
            Assert.Contains("i\tserver\t2", run.Prefs);
            run.LogIn("racer1");
            // Login then goes to the second server's path, gameserver2.
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("/gameserver2/demo.do"), 20));
        }
    }

    [Fact]
    public void A3_ReturningPlayerReachesTheHomeHub()
    {
        using (GameRun run = new GameRun())
        {
            run.LogIn("racer1");
            Assert.True(run.WaitUntil(() => run.Run("show HomelandWin").Contains("Cav_TopBarLua"), 40));
            string hub = run.Run("show HomelandWin");
            Assert.Contains("Cav_BackgroundLua", hub);
            Assert.Contains("text=\"Racer\"", hub);
            // The login id is saved in prefs for the next start.
            Assert.Contains("s\tloginUId\tracer1", run.Prefs);
        }
    }

    [Fact]
    public void A3_AnEmptyIdIsRefused()
    {
        using (GameRun run = new GameRun())
        {
            run.LogIn("");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_DynamicMessage/Server").Contains("Please enter your id"), 20));
            Assert.Contains("Cav_LoginRootLua", run.Run("show LoginScene/Offset"));
            // The empty id is refused before any player is created on the server.
            Assert.Null(run.Server.GetPlayer(""));
        }
    }

    [Fact]
    public void A4_NewPlayerIsCreatedAndTheIntroRaceIsAskedFor()
    {
        using (GameRun run = new GameRun())
        {
            run.LogIn("fresh42");
            Assert.True(run.WaitUntil(() => run.Run("show CreatePlayerScene").Contains("CreatePlayerScene"), 30));
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("actId=3023"), 60));
            GameServer.Player created = run.Server.GetPlayer("fresh42");
            Assert.NotNull(created);
            Assert.False(created.FinishedIntro);
            // The player is created (1001) before the intro race is asked for (3023).
            Assert.True(run.ServerLog.IndexOf("actId=1001") < run.ServerLog.IndexOf("actId=3023"));
        }
    }

    [Fact]
    public void A5_NamingOnTheHubSetsTheNameAndClosesTheWindow()
    {
        using (GameRun run = new GameRun())
        {
            run.LogIn("newbie1");
            const string window = "Cav_PopWIn/Hang/Cav_CreatePlayer";
            Assert.True(run.WaitUntil(() => run.Run("show " + window).Contains("Dice"), 40));
            run.Click(window + "/Input/Dice");
            // The Dice button must ask the server for a name (1002) before one is typed.
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("actId=1002"), 10));
            run.Run("type " + window + "/Input/Name Moon Rider");
            run.Click(window + "/Input/Create");
            Assert.True(run.WaitUntil(() => run.Run("show HomelandWin/Hang/Cav_TopBarLua").Contains("text=\"Moon Rider\""), 10));
            // The naming window ends off-screen, and the server keeps the typed name.
            Assert.Contains("(off-screen)", run.Run("show Cav_PopWIn"));
            Assert.Equal("Moon Rider", run.Server.GetPlayer("newbie1").Name);
        }
    }
}
