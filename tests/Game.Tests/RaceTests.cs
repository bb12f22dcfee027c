/*
 * Runs race flows end to end: each fact starts a GameRun, logs a player in or starts a debug race,
 * steers the game with show, click and key console commands, and polls the printed scene tree with
 * WaitUntil until the expected text appears. EnterLevel and StartRace are the shared path from
 * login to a running race. HP is checked by counting "Full" icons with Count. Most facts also read
 * the run's server player (stamina, stars, scores, assets) and its request log to see what the
 * client sent. The last fact bypasses the client and posts encrypted level results straight to a
 * server it starts on its own port.
 */
using System;
using System.IO;
using System.Net.Http;
using Xunit;

// Jobs B2-B4, B7 and E1, each from the program's start, driven through its console against the game-server stand-in.
public class RaceTests
{
    private const string Ui = "RaceScene/UI", Hud = "RaceScene/UI/RaceUI", Result = "RaceScene/UI/ResultUI/Cav_RaceResult";

    /// <summary>
    /// Counts occurrences of part in text, overlaps included, because each search restarts one
    /// character after the last hit: "aaa" and "aa" give 2. The HP checks count "Full" in the
    /// printed HP bar, where hits cannot overlap.
    /// </summary>
    private static int Count(string text, string part)
    {
        int n = 0;
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
        return n;
    }

    // From the login to a level's race: the level map's chapter point, its LevelDetail window and the race button.
    private static void EnterLevel(GameRun run, string id, string chapter, int point)
    {
        run.LogIn(id);
        // The top bar is only listed once login has finished and the hub is built, so the level
        // map is not opened before that.
        Assert.True(run.WaitUntil(() => run.Run("show HomelandWin/Hang").Contains("Cav_TopBarLua"), 40));
        // Waits 2 so the system notice pop-up has appeared, then clicks its Black child to clear
        // it off the hub before wLevel is clicked.
        run.Run("wait 2", "click Cav_PopWIn/Hang/Cav_PopSysNotice/Black");
        run.Click("HomelandWin/Hang/Cav_BackgroundLua/Main/wLevel");
        // For chapter "Chapter_02" and point 3 this gives "Chapter_02(Clone)/LT_UI_Point_3", the
        // point inside the instantiated chapter map.
        string pointPath = chapter + "(Clone)/LT_UI_Point_" + point;
        // The chapter map is instantiated only after wLevel is clicked, so this polls until show
        // stops answering "no active object" for the point.
        Assert.True(run.WaitUntil(() => !run.Run("show " + pointPath).Contains("no active object"), 20));
        run.Click(pointPath);
        Assert.True(run.WaitUntil(() => run.Run("show HomelandWin/Hang/Cav_LevelDetailLua").Contains("wRace"), 20));
        run.Click("HomelandWin/Hang/Cav_LevelDetailLua/Detail/wRace");
    }

    // The scene show until the player taps the screen; then the race starts (a lone racer drops onto the start).
    private static void StartRace(GameRun run)
    {
        Assert.True(run.WaitUntil(() => run.Run("show " + Ui).Contains("Cav_RaceTargetReady(Clone)"), 60));
        // Click, wait and show go in one console call that is repeated on every poll, so a tap
        // that lands before the screen takes input is simply tried again.
        Assert.True(run.WaitUntil(() => run.Run("click " + Hud + "/Screen", "wait 1", "show " + Hud).Contains("LeftUp"), 30));
        // The Pause button marks the race as running, which the callers need before they use the
        // race HUD.
        Assert.True(run.WaitUntil(() => run.Run("show " + Hud).Contains("Pause"), 30));
    }

    [Fact]
    public void B7_NewIdRacesTheIntroAndReachesTheHub()
    {
        using (GameRun run = new GameRun())
        {
            run.LogIn("intro7");
            // The new id is never sent through EnterLevel; login alone must lead into the intro
            // race, seen here through its progress bar.
            Assert.True(run.WaitUntil(() => run.Run("show " + Ui + "/RaceUI/CenterUp/Progress").Contains("Devil"), 120));
            Assert.True(run.WaitUntil(() => run.Run("show " + Ui + "/Cav_Eye(Clone)").Contains("Meanwhile..."), 60));
            Assert.True(run.WaitUntil(() => run.Run("show HomelandWin/Hang").Contains("Cav_TopBarLua"), 40));
            // The server's player record has to show the intro as finished, and the log has to
            // hold the reply marker the server logged for it.
            Assert.True(run.Server.GetPlayer("intro7").FinishedIntro);
            Assert.Contains("-> 3024(1)", run.ServerLog);
        }
    }

    // The debug race's opening: level 1001's talk, its targets, then the race screen.
    private static void DebugRaceOpening(GameRun run)
    {
        Assert.True(run.WaitUntil(() => run.Run("show " + Ui).Contains("Cav_RaceTalk(Clone)"), 30));
        // Tapping the talk screen is retried on each poll until the targets panel appears.
        Assert.True(run.WaitUntil(() => run.Run("click " + Ui + "/Cav_RaceTalk(Clone)/Screen", "wait 1", "show " + Ui).Contains("Cav_RaceTargetReady(Clone)"), 20));
        Assert.True(run.WaitUntil(() => run.Run("click " + Hud + "/Screen", "wait 1", "show " + Hud).Contains("LeftUp"), 30));
    }

    [Fact]
    public void E1_DebugRaceSavesAReplayThatASecondRunRacesAgainst()
    {
        string replay;
        using (GameRun run = new GameRun(arguments: "--race-debug"))
        {
            DebugRaceOpening(run);
            // the count down, then the start key; the rookie guide stops the race before the wall: jump
            Assert.True(run.WaitUntil(() => run.Run("key W", "show " + Hud).Contains("Jump"), 40));
            Assert.True(run.WaitUntil(() => run.Run("show " + Ui + "/Guide").Contains("Canvas"), 40));
            // Space comes half a second after the guide shows, so it lands while the guide holds
            // the race before the wall.
            run.Run("wait 0.5", "key Space");
            string dir = Path.Combine(run.Data, "data", "Replay");
            // Exactly one .lrp file has to be written under the run's data/Replay; its path is
            // kept for the second run after this run is disposed.
            Assert.True(run.WaitUntil(() => Directory.GetFiles(dir, "*.lrp").Length == 1, 60));
            replay = Directory.GetFiles(dir, "*.lrp")[0];
        }
        // For a replay saved as "1001_x.lrp", name is "1001_x"; acts is the file's whole text,
        // compared later with the second run's output.
        string name = Path.GetFileNameWithoutExtension(replay), acts = File.ReadAllText(replay);
        Assert.StartsWith("1001_", name);
        // The prepare callback copies the replay into the new run's data/Replay under the same
        // name before the program starts, so "--race-debug name" can find it.
        using (GameRun run = new GameRun(arguments: "--race-debug " + name,
            prepare: data => { Directory.CreateDirectory(Path.Combine(data, "data", "Replay")); File.Copy(replay, Path.Combine(data, "data", "Replay", name + ".lrp")); }))
        {
            // the rival (p1) runs the saved replay as its AI: its jump clears the wall (z 39.2), and it runs on to the finish
            DebugRaceOpening(run);
            // The second run must print the replay's full text, showing that it loaded the saved
            // actions.
            Assert.Contains(acts, run.Output);
            // The regex needs player_2's third coordinate to begin with 5 and a digit, e.g.
            // "at=1.2,0.5,53.7", so the rival has got well past the wall at 39.2.
            Assert.True(run.WaitUntil(() => System.Text.RegularExpressions.Regex.IsMatch(run.Run("show player_2"), @"at=[-\d.]+,[-\d.]+,5\d"), 60));
        }
    }

    [Fact]
    public void B2_ALevelIsRacedFromTheLevelDetailAndWithoutStaminaRaceOpensTheStaminaOffer()
    {
        using (GameRun run = new GameRun())
        {
            // Stamina is zeroed on the server before login, so Race on the detail window cannot be
            // paid for.
            run.Server.GetPlayer("racer1").Stamina = 0;
            EnterLevel(run, "racer1", "Chapter_02", 3);
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_TipMessage").Contains("more stamina"), 10));
            // No actId=3001 request (the request the result fact's enter helper posts to enter a
            // level) may be logged, so the client never asked to enter the race.
            Assert.DoesNotContain("actId=3001", run.ServerLog);
        }
        using (GameRun run = new GameRun())
        {
            // This second run does not zero stamina, so the same path reaches a race.
            EnterLevel(run, "racer1", "Chapter_02", 3);
            StartRace(run);
            Assert.Equal(25, run.Server.GetPlayer("racer1").Stamina);
            string hud = run.Run("show " + Hud);
            Assert.Contains("Lap  text=\"1/1\"", hud);
            // A full bar prints 20 "Full" icons; the wall later takes exactly one.
            Assert.Equal(20, Count(run.Run("show " + Hud + "/LeftUp/Hp"), "Full"));
            // pause and resume
            run.Click(Hud + "/Pause");
            Assert.Contains("Resume", run.Run("show " + Hud + "/PauseMenu"));
            run.Click(Hud + "/PauseMenu/Resume");
            // the left curve: held for a Perfect, it scores
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/Curve").Contains("Left"), 60));
            // A is held for 1 while the Curve prompt shows; holding through the curve has to yield
            // a score of 40.
            run.Run("key A 1");
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/LeftUp").Contains("Score  text=\"40\""), 10));
            // the wall stops and hurts the rabbit; a double jump gets it over
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/RightUp").Contains("Speed  text=\"0\""), 30));
            Assert.True(run.WaitUntil(() => Count(run.Run("show " + Hud + "/LeftUp/Hp"), "Full") == 19, 5));
            // Two Space presses 0.3 apart make the double jump; a single jump is not enough to
            // clear the wall.
            run.Run("key Space", "wait 0.3", "key Space");
            Assert.True(run.WaitUntil(() => run.Run("show " + Result).Contains("WinFirst"), 60));
            // Every request of the race has to appear in the server log, among them 3001 for
            // entering the level.
            foreach (string act in new[] { "actId=3016", "actId=3001", "actId=3017", "actId=3018", "actId=3022" })
                Assert.Contains(act, run.ServerLog);
        }
    }

    [Fact]
    public void B3_AWonLevelShowsItsResultAndOpensTheNextLevel()
    {
        // The friend has 30 points on level 1002 and the two are friends of each other; the
        // winner's 3 stars on 1001 come before this level.
        Action<GameServer.Server> setup = server =>
        {
            server.SeedPlayer(new GameServer.Player { LoginId = "friend3", PlayerId = "300002", Name = "Friend", FinishedIntro = true, Named = true,
                Scores = { { 1002, 30 } }, Friends = { "300001" } });
            server.SeedPlayer(new GameServer.Player { LoginId = "winner3", PlayerId = "300001", Name = "Winner", FinishedIntro = true, Named = true,
                Stars = { { 1001, 3 } }, Friends = { "300002" } });
        };
        using (GameRun run = new GameRun(setup))
        {
            EnterLevel(run, "winner3", "Chapter_01", 2);
            StartRace(run);
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/Curve").Contains("Left"), 60));
            run.Run("key A 1");
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/RightUp").Contains("Speed  text=\"0\""), 30));
            run.Run("key Space", "wait 0.3", "key Space");
            Assert.True(run.WaitUntil(() => run.Run("show " + Result).Contains("WinFirst"), 60));
            // The winner scores 40 on the level, more than the friend's 30, which is why the
            // ranking window says the friend was passed.
            Assert.True(run.WaitUntil(() => run.Run("show " + Result + "/WinFirst").Contains("Score  text=\"40\""), 10));
            // the first layer goes on to the friend passed on the level (RaceRanking), then to the second layer
            run.Run("wait 6");
            run.Click(Result + "/WinFirst/Tap");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_RaceRankingLua").Contains("You passed Friend!"), 20));
            run.Click("Cav_PopWIn/Hang/Cav_RaceRankingLua/Ranking/wOk");
            Assert.True(run.WaitUntil(() => run.Run("show " + Result + "/WinSecond").Contains("Next"), 20));
            // Point 2 of Chapter_01 is level 1002, so the server has to hold the first star and
            // the score 40 under that id.
            Assert.Equal(1, run.Server.GetPlayer("winner3").Stars[1002]);
            Assert.Equal(40, run.Server.GetPlayer("winner3").Scores[1002]);
            // back on the map, the level the win opened (8000) is tapped: its detail opens
            run.Click(Result + "/WinSecond/Buttons/Back");
            // The click on the next point is retried each poll, because the map is rebuilt after
            // Back and the point may not yet take input.
            Assert.True(run.WaitUntil(() => run.Run("click Chapter_01(Clone)/LT_UI_Point_3", "wait 1", "show HomelandWin/Hang/Cav_LevelDetailLua").Contains("Meadow 1-3"), 40));
        }
    }

    [Fact]
    public void B4_ALostRaceIsRevivedAndGoesOn()
    {
        using (GameRun run = new GameRun())
        {
            EnterLevel(run, "racer1", "Chapter_02", 2);
            StartRace(run);
            // On point 2 of Chapter_02 the racer runs out of HP without any input, which brings up
            // the Respawn panel.
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/Respawn").Contains("Out of HP"), 60));
            // Waits 1 before counting so that the bar has emptied to 0 icons.
            Assert.Equal(0, Count(run.Run("wait 1", "show " + Hud + "/LeftUp/Hp"), "Full"));
            run.Click(Hud + "/Respawn/Respawn1");
            // the count down again, then the race goes on with half the HP back
            Assert.True(run.WaitUntil(() => Count(run.Run("show " + Hud + "/LeftUp/Hp"), "Full") == 10, 20));
            Assert.True(run.WaitUntil(() => run.Run("show " + Result).Contains("WinFirst"), 60));
            // racer1 has 200 of asset 1002 in the shop facts, so 190 means the revive took 10.
            Assert.Equal(190, run.Server.GetPlayer("racer1").Assets[1002]);
        }
    }

    [Fact]
    public void B4_ReviveWithoutDiamondsShowsTheTip()
    {
        // poor4 holds only 5 of asset 1002, too few for the revive.
        using (GameRun run = new GameRun(server => server.SeedPlayer(new GameServer.Player { LoginId = "poor4", PlayerId = "400001", Name = "Poor",
            FinishedIntro = true, Named = true, Stars = { { 1001, 3 }, { 1002, 3 }, { 1003, 3 }, { 1004, 3 }, { 1005, 3 } }, Assets = { [1002] = 5 } })))
        {
            EnterLevel(run, "poor4", "Chapter_02", 2);
            StartRace(run);
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/Respawn").Contains("Out of HP"), 60));
            run.Click(Hud + "/Respawn/Respawn1");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_DynamicMessage").Contains("Not enough diamonds"), 10));
            // The refused revive must leave the 5 untouched on the server.
            Assert.Equal(5, run.Server.GetPlayer("poor4").Assets[1002]);
        }
    }

    [Fact]
    public void B3_GetStrongerOnALostLevelOpensTheRabbitWindow()
    {
        using (GameRun run = new GameRun())
        {
            EnterLevel(run, "racer1", "Chapter_02", 2);
            StartRace(run);
            Assert.True(run.WaitUntil(() => run.Run("show " + Hud + "/Respawn").Contains("Out of HP"), 60));
            // GiveUp instead of Respawn ends the race as a loss, whose result panel offers
            // Stronger.
            run.Click(Hud + "/Respawn/GiveUp");
            Assert.True(run.WaitUntil(() => run.Run("show " + Result).Contains("Stronger"), 20));
            run.Click(Result + "/Lose/Stronger");
            run.Click(Result + "/Stronger/Rabbit");
            Assert.True(run.WaitUntil(() => run.Run("show HomelandWin/Hang/Cav_RabbitLua").Contains("Bunny - Racing"), 40));
        }
    }

    // The level result as the client sends it (SendLevelResultMessage's fields, no obstacles hit), encrypted.
    private static byte[] ResultBody(string playerId, int raceId, int levelId)
    {
        // Writes the fields in the order the server reads them; a missing, extra or resized field
        // shifts every later read.
        ByteMessage inner = new ByteMessage(CmdConstant.LevelResult);
        inner.writeInt(raceId);
        inner.writeInt(levelId);
        inner.writeInt(0);
        inner.writeInt(0);
        inner.writeBigString("");
        inner.writeByte(1);
        inner.writeInt(0);
        inner.writeByte(1);
        inner.writeFloat(30f);
        inner.writeFloat(0f);
        // Nine fields: floats at indexes 4 and 8, ints everywhere else.
        for (int i = 0; i < 9; i++) { if (i == 4 || i == 8) inner.writeFloat(0f); else inner.writeInt(0); }
        inner.writeFloat(400f);
        inner.writeFloat(56f);
        // Twenty-three fields: a byte at index 15, floats at 16 and 18, ints elsewhere.
        for (int i = 0; i < 23; i++) { if (i == 15) inner.writeByte(0); else if (i == 16 || i == 18) inner.writeFloat(0f); else inner.writeInt(0); }
        ByteMessage body = new ByteMessage();
        body.writeString(playerId);
        // The outer body is the plain player id followed by the inner message encrypted with the
        // game's own key and IV, the same wrapping ServerReadingTests uses.
        body.writeBigString(Encryption.Encrypt(inner.getData(), GameManager.encKey, GameManager.encIV));
        return body.getData();
    }

    [Fact]
    public void B3_AResultForNoRaceIsRefusedAndASettledOneIsAlreadyDone()
    {
        TestEnv.Init();
        // Takes the process id modulo 9, so the port lies between 18990 and 18998; pid 1234 gives
        // 1234 % 9 = 1 and port 18991.
        int port = 18990 + Environment.ProcessId % 9;
        GameServer.Server server = new GameServer.Server(port, UnityEngine.Engine.ResourcesPath, Path.Combine(TestEnv.Scratch, "result.log"));
        server.Start();
        try
        {
            server.SeedPlayer(new GameServer.Player { LoginId = "res1", PlayerId = "500001", Name = "R", FinishedIntro = true });
            System.Net.Http.HttpClient http = new System.Net.Http.HttpClient();
            // Posts raw bytes to level.lt and blocks on Result for the reply bytes.
            Func<byte[], byte[]> post = b => http.PostAsync("http://127.0.0.1:" + port + "/gameserver/level.lt", new ByteArrayContent(b)).Result.Content.ReadAsByteArrayAsync().Result;
            // Posts the form-encoded enter-level request (actId=3001) for user 500001 and the
            // given level.
            Func<string, byte[]> enter = level => http.PostAsync("http://127.0.0.1:" + port + "/gameserver/demo.do",
                new StringContent("actId=3001&userId=500001&levelId=" + level, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsByteArrayAsync().Result;
            // Byte 6 is the status after the leading int (4 bytes) and the short command id (2
            // bytes); race id 77 was never entered, so the status is 4.
            Assert.Equal(4, post(ResultBody("500001", 77, 1001))[6]);
            // The enter reply is read in the same layout: int, short, status byte 1, then the race
            // id the server assigned.
            ByteMessage entered = new ByteMessage(enter("1001"));
            entered.readInt();
            entered.readShort();
            Assert.Equal(1, entered.readByte());
            int raceId = entered.readInt();
            // The first result for the entered race is taken (status 1); a second one for the same
            // race answers 3.
            Assert.Equal(1, post(ResultBody("500001", raceId, 1001))[6]);
            Assert.Equal(3, post(ResultBody("500001", raceId, 1001))[6]);
            // Only one star ends up on level 1001, so the repeated result changed nothing.
            Assert.Equal(1, server.GetPlayer("res1").Stars[1001]);
        }
        finally { server.Stop(); }
    }
}
