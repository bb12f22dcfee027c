using Xunit;

// Jobs B1, B5, B6: the level map from the hub's Levels button, driven through the console against the server stand-in.
public class LevelMapTests
{
    /// <summary>
    /// Console paths of the map window and of a point's detail panel, used by both show and click.
    /// </summary>
    private const string Level = "HomelandWin/Hang/Cav_Level", Detail = "HomelandWin/Hang/Cav_LevelDetailLua/Detail";

    /// <summary>
    /// Waits up to 40 s for the hub's wLevel button, then up to 20 s for the map's points to list
    /// an EvaS entry.
    /// </summary>
    private static void OpenMap(GameRun run, string id)
    {
        run.LogIn(id);
        Assert.True(run.WaitUntil(() => run.Run("show HomelandWin").Contains("wLevel"), 40));
        run.Click("HomelandWin/Hang/Cav_BackgroundLua/Main/wLevel");
        Assert.True(run.WaitUntil(() => run.Run("show " + Level + "/Points").Contains("EvaS"), 20));
    }

    private static void OpenDetail(GameRun run, int point)
    {
        // Sent through Run rather than Click, so a point only under the Chapter_02 clone is
        // tapped; the wait for wName confirms the detail opened.
        run.Run("click Chapter_02(Clone)/LT_UI_Point_" + point);
        Assert.True(run.WaitUntil(() => run.Run("show " + Detail).Contains("wName"), 10));
    }

    // a returning player, named, whose chapter 2 is open: level_stars_eva as in players.xml
    private static GameServer.Player Seed(GameRun run, string id, params int[][] won)
    {
        // PlayerId is "2000" followed by the login id's length, so "tired1" and "short1" both get
        // "20006".
        GameServer.Player p = new GameServer.Player { LoginId = id, PlayerId = "2000" + id.Length, Name = id, FinishedIntro = true, Named = true };
        // Each array is {level, stars, evas}, so {1001, 3, 4} sets Stars[1001] = 3 and Evas[1001]
        // = 4.
        foreach (int[] l in won) { p.Stars[l[0]] = l[1]; p.Evas[l[0]] = l[2]; }
        p.Regions.Add(1);
        // Returns the seeded player so a caller can still change it, as the stamina test does,
        // before logging in.
        return run.Server.SeedPlayer(p);
    }

    [Fact]
    public void B1_TheMapShowsTheChapterAndATappedPointOpensItsDetail()
    {
        using (GameRun run = new GameRun())
        {
            OpenMap(run, "racer1");
            string points = run.Run("show " + Level);
            // The shown counts pair a coloured current value with the requirement, here 20 stars
            // against 18.
            Assert.Contains("20</color>/18", points);          // stars against the region's need
            Assert.Contains("1</color>/4", points);            // S ranks against the treasure's need
            Assert.Contains("Friend(Clone)", points);          // newbie1 is on this chapter
            Assert.Contains("text=\"8/12\"", points);           // the chapter list's counter
            OpenDetail(run, 2);
            string detail = run.Run("show " + Detail);
            Assert.Contains("text=\"Forest 2-2\"", detail);
            Assert.Contains("text=\"Stars 2/3\"", detail);
            Assert.Contains("text=\"Sweeps 0\"", detail);                 // sweeps come with three stars: none offered
            Assert.DoesNotContain("wSweepAll", detail);
            // The Race button's request is checked only by its actId reaching the server log.
            run.Click(Detail + "/wRace");
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("actId=3016"), 10));
        }
    }

    [Fact]
    public void B1_ALevelSourceTeleportsToItsPointAndATapDuringTheTeleportIsIgnored()
    {
        using (GameRun run = new GameRun())
        {
            run.LogIn("racer1");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang").Contains("Cav_SignIn"), 40));
            run.Click("Cav_PopWIn/Hang/Cav_SignIn/Black");
            run.Click("HomelandWin/Hang/Cav_BackgroundLua/Main/wCore");
            run.Click("HomelandWin/Hang/Cav_Core/Split/Add");                  // a core chip's sources: level 1-3 first
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_PopGuide/Layout/Source0").Contains("Open"), 10));
            run.Click("Cav_PopWIn/Hang/Cav_PopGuide/Layout/Source0/Open");
            const string point1 = "click Chapter_01(Clone)/LT_UI_Point_1";  // tapped as soon as the map shows
            // The tap is retried until it hits an active object and is no longer refused as
            // blocked input; the detail must then show level 1-3, not point 1.
            Assert.True(run.WaitUntil(() => { string r = run.Run(point1); return !r.Contains("no active object") && !r.Contains("input is blocked"); }, 10, 0));
            Assert.True(run.WaitUntil(() => run.Run("show " + Detail).Contains("wName"), 10));
            Assert.Contains("text=\"Meadow 1-3\"", run.Run("show " + Detail));
            // After the teleport has finished, the same tap moves to point 1 and its detail.
            run.Run(point1);                                                    // once there, a tap walks again
            Assert.True(run.WaitUntil(() => run.Run("show " + Detail).Contains("text=\"Meadow 1-1\""), 10));
        }
    }

    [Fact]
    public void B5_SweepingListsEachSweepSpendsStaminaAndResetGivesAttemptsBack()
    {
        using (GameRun run = new GameRun())
        {
            // Set on the server record before login so the client receives it.
            run.Server.GetPlayer("racer1").VipShip = 1;       // a ship's level resets
            OpenMap(run, "racer1");
            OpenDetail(run, 1);
            run.Click(Detail + "/wSweepAll");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_PopSweep").Contains("Sweep 3"), 10));
            Assert.DoesNotContain("text=\"30/30\"", run.Run("show HomelandWin/Hang/Cav_TopBarLua/TopBar/wStamina"));
            // The sweep's stamina cost is checked on the server record, while the top bar is only
            // checked to have left 30/30.
            Assert.Equal(15, run.Server.GetPlayer("racer1").Stamina);
            Assert.Contains("text=\"5300\"", run.Run("show HomelandWin/Hang/Cav_TopBarLua/TopBar/wGold"));
            // The server's count reads 1 after the sweep-all, while the detail shows Sweeps 2.
            Assert.Equal(1, run.Server.GetPlayer("racer1").Sweeps[1005]);    // a sweep reply spends one count, here as there
            run.Click("Cav_PopWIn/Hang/Cav_PopSweep/Black");
            Assert.True(run.WaitUntil(() => run.Run("show " + Detail).Contains("Sweeps 2"), 10));
            run.Click(Detail + "/wSweep");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_PopSweep").Contains("Received"), 10));
            // A single sweep raises the server count to 2 while the detail drops to Sweeps 1.
            Assert.Equal(2, run.Server.GetPlayer("racer1").Sweeps[1005]);
            run.Click("Cav_PopWIn/Hang/Cav_PopSweep/Black");
            Assert.True(run.WaitUntil(() => run.Run("show " + Detail).Contains("Sweeps 1"), 10));
            run.Click(Detail + "/wReset");
            // Reset brings attempts back to 5/5, and the diamond count afterwards is 180.
            Assert.True(run.WaitUntil(() => run.Run("show " + Detail).Contains("Attempts 5/5"), 10));
            Assert.Contains("text=\"180\"", run.Run("show HomelandWin/Hang/Cav_TopBarLua/TopBar/wDiamond"));
        }
    }

    [Fact]
    public void B5_SweepingWithoutStaminaShowsTheStaminaOfferAndSendsNothing()
    {
        using (GameRun run = new GameRun())
        {
            // Five levels each with 3 stars and 4 evas, but only 2 stamina, set on the returned
            // player before login.
            Seed(run, "tired1", new[] { 1001, 3, 4 }, new[] { 1002, 3, 4 }, new[] { 1003, 3, 4 }, new[] { 1004, 3, 4 }, new[] { 1005, 3, 4 }).Stamina = 2;
            OpenMap(run, "tired1");
            OpenDetail(run, 1);
            run.Click(Detail + "/wSweep");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_TipMessage").Contains("more stamina"), 10), run.Output);
            // No actId=3008 in the log shows that no sweep request left the client.
            Assert.DoesNotContain("actId=3008", run.ServerLog);
        }
    }

    [Fact]
    public void B6_TheRegionOpensAndTheTreasureOfAFullChapterIsTaken()
    {
        using (GameRun run = new GameRun())
        {
            OpenMap(run, "racer1");
            // With 1 of 4 S ranks the box does not open, and the popup says how many are missing.
            run.Click(Level + "/Points/TreasurePoint/Box");     // 1 of 4 S ranks: the popup tells what is missing
            Assert.Contains("3 more S ranks", run.Run("show Cav_PopWIn/Hang/Cav_PopLevel"));
            run.Click("Cav_PopWIn/Hang/Cav_PopLevel/Select/Close");
            run.Click(Level + "/Points/LockPoint/Unlock");
            // The lock point's disappearing from the map shows that the region opened.
            Assert.True(run.WaitUntil(() => !run.Run("show " + Level + "/Points").Contains("LockPoint"), 10));
            Assert.Contains(2, run.Server.GetPlayer("racer1").Regions);
            run.Click(Level + "/ChapterPanel/Tab");
            // Switching to the other chapter in the chapter list is what shows 4 of 4 S ranks.
            run.Click(Level + "/ChapterPanel/Content/Chapter(Clone)/Icon");
            Assert.True(run.WaitUntil(() => run.Run("show " + Level + "/Points").Contains("4</color>/4"), 10));
            run.Click(Level + "/Points/TreasurePoint/Box");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang").Contains("Diamond x30"), 10));
            // The treasure's 30 diamonds raise the shown count to 230, and the server records
            // treasure 1 as taken.
            Assert.Contains("text=\"230\"", run.Run("show HomelandWin/Hang/Cav_TopBarLua/TopBar/wDiamond"));
            Assert.Contains(1, run.Server.GetPlayer("racer1").Treasures);
        }
    }

    [Fact]
    public void B6_ARegionWithoutThePreviousLevelIsRefusedWithTheCodesTip()
    {
        using (GameRun run = new GameRun())
        {
            // Every level has only 1 star and 1 eva, so the previous level counts as not cleared.
            Seed(run, "short1", new[] { 1001, 1, 1 }, new[] { 1002, 1, 1 }, new[] { 1003, 1, 1 }, new[] { 1004, 1, 1 }, new[] { 1005, 1, 1 });
            OpenMap(run, "short1");
            run.Click(Level + "/Points/LockPoint/Unlock");
            Assert.Contains("Clear the previous level first.", run.Run("show Cav_DynamicMessage/Tips"));
            // The refusal comes from the client alone: no actId=3012 reaches the server.
            Assert.DoesNotContain("actId=3012", run.ServerLog);
        }
    }

    [Fact]
    public void B6_ARegionWithTooFewStarsLetsFriendsBeAskedForHelp()
    {
        using (GameRun run = new GameRun())
        {
            // Read before login so the test can later check that the request reached this player's
            // Asked list.
            GameServer.Player p = run.Server.GetPlayer("racer5");             // seeded: 1003 won, 4 of region 1's 6 stars
            OpenMap(run, "racer5");
            run.Click(Level + "/Points/LockPoint/Unlock");
            Assert.Contains("2 more stars", run.Run("show Cav_PopWIn/Hang/Cav_PopLevel/Select/Friend/NeedStar"));
            run.Click("Cav_PopWIn/Hang/Cav_PopLevel/Select/Friend/Ask");
            Assert.True(run.WaitUntil(() => run.Run("show Cav_PopWIn/Hang/Cav_PopLevel/FriendHelp").Contains("text=\"Hopper\""), 10));
            run.Click("Cav_PopWIn/Hang/Cav_PopLevel/FriendHelp/Request");
            // The help request succeeds once "100005" appears in the seeded player's Asked list.
            Assert.True(run.WaitUntil(() => p.Asked.Contains("100005"), 10));
        }
    }
}
