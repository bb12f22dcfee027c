/*
 * Tests sign-in, purchases, shares, video offers, reminders, friends and the login's start
 * switches by starting the program with options and driving it through console commands. Shows
 * polls a "show" of a path until a text appears. EnterHub logs in and dismisses the popups the hub
 * may open, and most tests start with it. The server's log keeps growing across StartAgain within
 * one run, which lets a test count or order requests over two starts. Player records read from the
 * server are compared with what the screen shows.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Jobs A3 (the App Store sign-in), D1-D6 and E2 from the program's start, driven through its console against the
// game-server stand-in; the publisher and the dev switches are start options, the QQ client's launch parameters the
// first argument.
public class PlatformTests
{
    /// <summary>
    /// These path prefixes end in a slash so a child name can be appended. TrimEnd('/') turns one
    /// back into the object's own path.
    /// </summary>
    private const string Hub = "HomelandWin/Hang/Cav_BackgroundLua/Main/";
    private const string TopBar = "HomelandWin/Hang/Cav_TopBarLua/TopBar/";
    private const string Pop = "Cav_PopWIn/Hang/";
    private const string Login = "LoginScene/Offset/Cav_LoginRootLua/Login/";

    /// <summary>
    /// Returns false on a timeout instead of failing, so callers either assert the result or use it
    /// to test whether a popup appeared.
    /// </summary>
    private static bool Shows(GameRun run, string path, string text, float seconds = 10)
    {
        return run.WaitUntil(() => run.Run("show " + path).Contains(text), seconds);
    }

    // Logs in (the id typed, or signed in by the publisher's SDK) and closes what opens on the hub.
    private static void EnterHub(GameRun run, string id)
    {
        // The top bar's wGold shows that the hub is up, and the login is given 40 seconds for it.
        // The sign-in and notice popups get only 3 and 2 seconds and are not asserted, because
        // they may not open at all.
        run.LogIn(id);
        Assert.True(Shows(run, TopBar.TrimEnd('/'), "wGold", 40));
        if (Shows(run, Pop + "Cav_SignIn", "SignBtn", 3)) run.Click(Pop + "Cav_SignIn/Black");
        if (Shows(run, Pop + "Cav_PopSysNotice", "Tab(Clone)", 2)) run.Click(Pop + "Cav_PopSysNotice/Black");
    }

    [Fact]
    public void D1_AGalleTecPurchaseIsUnpaidUntilATestPaysThenTheDiamondsArriveAndFirstRechargeCloses()
    {
        using (GameRun run = new GameRun(null, "--publisher GalleTec"))
        {
            // An empty id leaves the sign-in to the publisher's SDK, and the server's gt_tester is
            // then the player.
            EnterHub(run, "");
            GameServer.Player p = run.Server.GetPlayer("gt_tester");
            run.Click(Hub + "wFirstRecharge");
            run.Click(Pop + "Cav_FirstRecharge/Go");
            const string store = "HomelandWin/Hang/Cav_StoreLua/Store/";
            Assert.True(Shows(run, store + "wRow1", "60 (+0) Diamond"));
            run.Click(store + "wRow1");
            // Until a payment is marked as paid, the charge is requested but fails. No actId=10006
            // follows, and the player's diamonds stay at 200.
            Assert.True(Shows(run, "Cav_DynamicMessage/Server", "Purchase failed."));
            Assert.Contains("/billing/charge channel=GalleTec product=diamond_60", run.ServerLog);
            Assert.DoesNotContain("actId=10006", run.ServerLog);
            Assert.Equal(200, p.Assets[1002]);
            run.Click("Cav_DynamicMessage/Server/Button");

            // TestPayNext lets the next charge go through, so the same row now buys: 200 + 60
            // bought + 100 from the first recharge = 360.
            run.Server.TestPayNext();
            run.Click(store + "wRow1");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Diamond x60"));
            Assert.True(Shows(run, TopBar + "wDiamond", "\"360\""));      // 60 bought, 100 the first recharge's
            Assert.DoesNotContain("wFirstRecharge", run.Run("show " + Hub.TrimEnd('/')));
            Assert.True(p.Recharged);
            Assert.Equal(360, p.Assets[1002]);
        }
    }

    [Fact]
    public void D2_AShareIsRewardedFirstThenDaily()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            GameServer.Player p = run.Server.GetPlayer("racer1");
            // Gold and diamonds are taken before any share so the rewards can be checked as
            // differences.
            int diamonds = p.Assets[1002], gold = p.Assets[1001];
            run.Click(Hub + "wInvite");
            Assert.True(Shows(run, Pop + "Cav_PopInvite/Panel/Invite", "Invite"));
            run.Click(Pop + "Cav_PopInvite/Panel/Invite");
            Assert.True(Shows(run, "Cav_DynamicMessage/Tips", "Shared!"));
            // The first share gives 50 diamonds.
            Assert.True(Shows(run, TopBar + "wDiamond", "\"" + (diamonds + 50) + "\""));
            Assert.True(p.Shared);
            run.Click(Pop + "Cav_PopInvite/Panel/Invite");
            // The second share counts as the day's first daily share and pays 200 gold instead.
            Assert.True(Shows(run, "Cav_DynamicMessage/Tips", "Shared! Reward sent."));
            Assert.Equal(1, p.SharesToday);
            Assert.Equal(gold + 200, p.Assets[1001]);
        }
    }

    // racer1's endless run, given up, to its result's share card.
    private static void ShareEndlessResult(GameRun run)
    {
        EnterHub(run, "racer1");
        run.Click(Hub + "wEndless");
        run.Click("HomelandWin/Hang/Cav_Endless/Go");
        Assert.True(Shows(run, "RaceScene/UI/RaceUI", "Screen", 40));
        // Taps the screen, waits a second and shows the race UI again, until the Screen child,
        // indented by two spaces, is gone. The 30-second limit is not asserted.
        run.WaitUntil(() => run.Run("click RaceScene/UI/RaceUI/Screen", "wait 1", "show RaceScene/UI/RaceUI").IndexOf("  Screen") < 0, 30);
        Assert.True(Shows(run, "RaceScene/UI/ResultEndless/Detail1", "Give up", 120));
        run.Click("RaceScene/UI/ResultEndless/Detail1/GiveUp");
        const string result = "RaceScene/UI/ResultUI/Cav_RaceResult/";
        Assert.True(Shows(run, result + "WinFirst", "Endless result", 20));
        // The result needs two taps before the endless panel's share button appears.
        run.Click(result + "WinFirst/Tap");
        run.Click(result + "WinFirst/Tap");
        Assert.True(Shows(run, result + "Endless/Down", "ShareFriends"));
        run.Click(result + "Endless/Down/ShareFriends");
        Assert.True(Shows(run, "Share_Win/View", "Racer ran"));
    }

    [Fact]
    public void D2_AnEndlessResultsShareIsRewardedAndTheRunCountsForItsDailyJob()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = run.Server.GetPlayer("racer1");
            int diamonds = p.Assets[1002];
            ShareEndlessResult(run);
            run.Click("Share_Win/View/Buttons/Wechat");
            Assert.True(run.WaitUntil(() => p.Shared, 10));
            Assert.Equal(diamonds + 50, p.Assets[1002]);
            Assert.Equal(1, p.JobProgress["Job.Daily.Game.Endless"]);
        }
    }

    [Fact]
    public void D2_UnderGalleTecAResultsShareConfirmsTheFacebookSignInInTheRaceAndItsFeedIsRewarded()
    {
        using (GameRun run = new GameRun(null, "--publisher GalleTec --login-id"))
        {
            GameServer.Player p = run.Server.GetPlayer("racer1");
            int diamonds = p.Assets[1002];
            ShareEndlessResult(run);
            run.Click("Share_Win/View/Buttons/Facebook");
            run.Click(Pop + "Cav_TipMessage/Confirm");
            Assert.True(run.WaitUntil(() => p.Shared, 10));
            // 50 for the first share plus 5 for the daily Facebook Wall job.
            Assert.Equal(diamonds + 50 + 5, p.Assets[1002]);            // the first share's, the Wall job's
            Assert.Equal(1, p.JobProgress["Job.Daily.Facebook.Wall"]);
            Assert.DoesNotContain("Exception", run.Output);
        }
    }

    [Fact]
    public void D3_TheShipsVideoGiftAndTheStaminaOfferGiveTheirRewardsAndCountTheVideos()
    {
        const string detail = "HomelandWin/Hang/Cav_LevelDetailLua/Detail/";
        using (GameRun run = new GameRun())                // NoSDK: the offers are asked at the first login too
        {
            // Stamina is emptied before the login, so the sweep below opens the stamina offer with
            // its video counter at 0/5.
            run.Server.GetPlayer("racer1").Stamina = 0;
            EnterHub(run, "racer1");
            run.Click(Hub + "wLevel");
            Assert.True(Shows(run, "Chapter_02(Clone)", "LT_UI_Point_1"));
            run.Click("Chapter_02(Clone)/LT_UI_Point_1");
            Assert.True(Shows(run, detail + "wSweep", "\"Sweep\""));
            run.Click(detail + "wSweep");
            Assert.True(Shows(run, Pop + "Cav_TipMessage/Cpm", "Videos 0/5"));
        }
        using (GameRun run = new GameRun(null, "--publisher GalleTec"))
        {
            GameServer.Player p = run.Server.GetPlayer("gt_tester");
            p.Stamina = 0;
            // gt_tester is read before its SDK login and set to 0 stamina, so the gift and stamina
            // checks start from empty.
            EnterHub(run, "");                      // the day's first login: the sign-in window opens as the hub asks for the offers
            Assert.True(Shows(run, Hub + "wCPMGift", "Gift"));
            run.Click(Hub + "wCPMGift");
            run.Click(Pop + "Cav_TipMessage/Ok");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Video reward"));
            // The gift's views are summed over every key starting with reward.lt.gift, so the test
            // passes whatever suffix the key carries.
            Assert.Equal(1, p.AdViews.Where(v => v.Key.StartsWith("reward.lt.gift")).Sum(v => v.Value));
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");

            run.Click(Hub + "wLevel");
            run.Click("Chapter_01(Clone)/LT_UI_Point_1");
            Assert.True(Shows(run, detail + "wSweepAll", "Sweep all"));
            run.Click(detail + "wSweepAll");
            Assert.True(Shows(run, Pop + "Cav_TipMessage/Cpm", "Videos 0/5"));
            run.Click(Pop + "Cav_TipMessage/Cpm");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Stamina x5"));
            // The stamina video gives 5, and the player started at 0.
            Assert.Equal(5, p.Stamina);
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
            run.Click(detail + "wSweepAll");
            Assert.True(Shows(run, Pop + "Cav_TipMessage/Cpm", "Videos 1/5"));
            // Two videos counted: the ship's gift and the stamina offer. The offer now reads 1/5.
            Assert.Equal(2, p.JobProgress["Job.Daily.Advertisement.Movie"]);
            run.Click(Pop + "Cav_TipMessage/Close");
            // 5 stamina is enough for one sweep, and the daily sweep job's key appears once the
            // sweep is done.
            run.Click(detail + "wSweep");                                   // the video's stamina sweeps once
            Assert.True(run.WaitUntil(() => p.JobProgress.ContainsKey("Job.Daily.Game.Sweep"), 10));
        }
    }

    [Fact]
    public void D3_TheTreasuresAdOfferOpensAndItsVideoBuysTheItemNotPickedThenTheRunStarts()
    {
        const string options = "--publisher GalleTec --login-id";
        using (GameRun run = new GameRun(null, options))
        {
            GameServer.Player p = run.Server.GetPlayer("racer1");
            const string offer = Pop + "Cav_TipMessageAdLua/Ad/";
            // the offer opens on about 4 of 5 Go's (the code's draw); a run entered without it: the next start tries again
            Func<int> entered = () => Regex.Matches(run.ServerLog, "actId=3001").Count;
            // Tries up to five starts and stops as soon as the offer shows wVideo. Every try after
            // the first quits and starts the program again with the same options.
            for (int i = 0; i < 5 && !run.Run("show " + offer).Contains("wVideo"); i++)
            {
                if (i > 0) { Assert.True(run.Exits("quit", 10)); run.StartAgain(options); }
                EnterHub(run, "racer1");
                // Three treasure runs are set on each try before the treasure window opens, so
                // every try can enter.
                p.TreasureRuns[1] = 3;
                run.Click(Hub + "wTreasure");
                run.Click("HomelandWin/Hang/Cav_TreasureMainLua/Main/wGold");
                int runs = entered();
                run.Click("HomelandWin/Hang/Cav_TreasureReady/Go");
                // Waits for either outcome, the offer or a new run, without asserting which one
                // came.
                run.WaitUntil(() => run.Run("show " + offer).Contains("wVideo") || entered() > runs, 20);
            }
            run.Click(offer + "wVideo");
            Assert.True(Shows(run, "RaceScene/UI/RaceUI", "Screen", 40));
            Assert.Equal(1, p.AdViews["reward.lt.item"]);
            // The log must show an item code of 2 for the item not picked, followed by a space.
            Assert.Matches("preMatchItemCode\\d=2 ", run.ServerLog);          // the item not picked, bought and taken along
        }
    }

    [Fact]
    public void D4_RemindersAreSetAndClearedAndALikeReachesTheOtherPlayersNotifications()
    {
        const string options = "--publisher GalleTec --login-id";
        using (GameRun run = new GameRun(null, options))
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wRank");
            run.Click("HomelandWin/Hang/Cav_Rank/List/Grid/child1000/Icon");
            Assert.True(Shows(run, Pop + "Cav_PlayerInfo/Head", "Bolt"));
            run.Click(Pop + "Cav_PlayerInfo/Like");
            // The like lands as exactly one notice for racer2 on the server.
            Assert.True(run.WaitUntil(() => run.Server.GetPlayer("racer2").Notices.Count == 1, 10));

            string away = run.Run("focus off");
            // Losing focus schedules ten local notifications, each given as an id and a delay in
            // seconds.
            Assert.Equal(10, Regex.Matches(away, "local notification \\d+ in \\d+ s").Count);
            // Regaining focus after a second clears the same ten.
            Assert.Contains("local notifications cleared (10)", run.Run("wait 1", "focus on"));
            run.Click(Hub + "wConfig");
            run.Click(Pop + "Cav_Config/Language/jp");
            // Confirming a new language returns to the login within this run, which lets racer2
            // log in next.
            run.Click(Pop + "Cav_Config/Panel/Confirm");        // a new language: back to the login

            EnterHub(run, "racer2");
            run.Click(Hub + "wMail");
            run.Click(Pop + "Cav_PopMail/Mail/Tabs/Notification");
            const string row = Pop + "Cav_PopMail/Mail/Notification/Grid/Row(Clone)";
            Assert.True(Shows(run, row, "liked your profile!"));
            Assert.Contains("text=\"Racer\"", run.Run("show " + row));
            run.Click(row + "/Action");
            // Acting on the notification records racer1 as liked by "100003", removes racer2's
            // notice, and leaves racer1 one notice whose Content is 4.
            Assert.True(run.WaitUntil(() => run.Server.GetPlayer("racer1").LikedBy.Contains("100003"), 10));
            Assert.Empty(run.Server.GetPlayer("racer2").Notices);
            Assert.Equal(4, run.Server.GetPlayer("racer1").Notices.Single().Content);
        }
    }

    [Fact]
    public void D5_FacebookSignsInListsTheFriendsAndInvitesRecallsAndAsksForStaminaWithRewards()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            GameServer.Player p = run.Server.GetPlayer("racer1");
            int diamonds = p.Assets[1002];
            run.Click(Hub + "wFriend");
            const string view = Pop + "Cav_PopFriend/Panel/View/";
            Assert.True(Shows(run, view + "NoFriend", "Find friends"));
            run.Click(view + "NoFriend/Connect");
            run.Click(Pop + "Cav_TipMessage/Confirm");
            Assert.True(Shows(run, view + "Friends", "Bolt"));
            // The Facebook sign-in stores the player's icon and Facebook id.
            Assert.Equal("1|http://avatar.example/test_user.png", p.Icon);
            Assert.Equal("100000000000001", p.FacebookId);
            // After the sign-in the friends are looked up by login id, and racer2 appears as the
            // first.
            Assert.Contains("loginId0=racer2", run.ServerLog);

            run.Click(view + "Social/InviteFB");
            Assert.True(Shows(run, "Cav_DynamicMessage/Server", "Invite sent!"));
            run.Click("Cav_DynamicMessage/Server/Button");
            // The invite counter reads 1 out of 100.
            Assert.True(Shows(run, view + "Reward/Count", "1/100"));

            run.Click(view + "Social/AskAll");
            Assert.True(Shows(run, "Cav_DynamicMessage/Server", "Request sent!"));
            run.Click("Cav_DynamicMessage/Server/Button");
            Assert.True(run.WaitUntil(() => p.JobProgress.ContainsKey("Job.Daily.Friend.Stamina"), 10));

            run.Click(view + "Tabs/Recall");
            Assert.True(Shows(run, view + "RecallList", "Bolt"));
            run.Click(view + "SocialRecall/Recall");
            run.Click("Cav_DynamicMessage/Server/Button");
            Assert.True(Shows(run, Pop + "Cav_TipMessage/Price", "X5"));
            // The recall ends with 35 stamina on the server.
            Assert.Equal(35, p.Stamina);
            // 20 + 10 + 5 + 5 = 40 diamonds above the start.
            Assert.Equal(diamonds + 20 + 10 + 5 + 5, p.Assets[1002]);     // the first link, the invite, the daily jobs of asking and recalling
        }
    }

    [Fact]
    public void D6_TheQQClientsLaunchLogsInAndItsPaymentIsUnpaid_WithoutItTheGameQuits()
    {
        // The first argument carries the QQ client's launch parameters; the publisher comes after
        // them as an option.
        using (GameRun run = new GameRun(null, "ID=qq_racer1,Key=k123,PROCPARA=p9 --publisher QQClient"))
        {
            Assert.True(Shows(run, TopBar + "wPlayer", "Penguin", 40));
            string log = run.ServerLog;
            Assert.Contains("OPENKEY=k123", log);
            // The log must hold actId=1013, then 1012, then 1000 in that order, each found by its
            // first occurrence.
            Assert.True(log.IndexOf("actId=1013") < log.IndexOf("actId=1012") && log.IndexOf("actId=1012") < log.IndexOf("actId=1000"));
            Assert.Contains("loginId=qq_racer1", log);
            if (Shows(run, Pop + "Cav_SignIn", "SignBtn", 3)) run.Click(Pop + "Cav_SignIn/Black");
            run.Click(Hub + "wFirstRecharge");
            run.Click(Pop + "Cav_FirstRecharge/Go");
            Assert.True(Shows(run, "HomelandWin/Hang/Cav_StoreLua/Store/wRow1", "60 (+0) Diamond"));
            run.Click("HomelandWin/Hang/Cav_StoreLua/Store/wRow1");
            Assert.True(run.WaitUntil(() => run.ServerLog.Contains("actId=10005"), 10));
            // Gives any further payment checks three seconds to arrive before the count below.
            run.Run("wait 3");
            Assert.Equal(200, run.Server.GetPlayer("qq_racer1").Assets[1002]);
            // The charge is asked for just once and the diamonds stay at 200.
            Assert.Single(Regex.Matches(run.ServerLog, "actId=10005"));      // refused at once: no checks after it
        }
        using (GameRun run = new GameRun(null, "--publisher QQClient"))
        {
            // Without launch parameters the program must end within 20 seconds, before sending
            // actId=1013.
            Assert.True(run.Ends(20));
            Assert.DoesNotContain("actId=1013", run.ServerLog);
        }
    }

    [Fact]
    public void A3_TheAppStoreSignsInThroughShareSdkAndTheNextStartLogsInWithoutTheWindow()
    {
        using (GameRun run = new GameRun(null, "--publisher APPSTORE_BP"))
        {
            Assert.True(Shows(run, "LoginScene/Offset", "wWeChat", 30));
            run.Click(Login + "wWeChat");
            Assert.True(Shows(run, TopBar + "wPlayer", "TestUser", 40));
            // The program must quit within 10 seconds, so the second start begins from the sign-in
            // the first one stored.
            Assert.True(run.Exits("quit", 10));

            run.StartAgain("--publisher APPSTORE_BP");
            Assert.True(Shows(run, TopBar + "wPlayer", "TestUser", 40));
            // The log spans both starts, so there are two login lines. Each carries the same local
            // login id and sub-type, matched with spaces on both sides so that only whole fields
            // count.
            string[] logins = run.ServerLog.Split('\n').Where(l => l.Contains("actId=1000")).ToArray();
            Assert.Equal(2, logins.Length);
            Assert.All(logins, l => Assert.True(l.Contains(" loginId=local_test_user ") && l.Contains(" loginSubType=2 ")));
        }
    }

    [Fact]
    public void E2_TheLoginScenesSwitchesDoWhatTheCodeDoesWithThem()
    {
        using (GameRun run = new GameRun(null, "--publisher GalleTec --no-local --show-server"))
        {
            Assert.True(Shows(run, "LoginScene/Offset", "wLogin", 30));
            // --show-server adds a Server child to the login scene, shown indented by two spaces.
            Assert.Contains("\n  Server", run.Run("show LoginScene/Offset"));
            // The first start sends actId=9994 to the publisher's web host.
            Assert.Matches(" web.publisher.example:8080/gameserver/demo.do .*actId=9994", run.ServerLog);
            // The pieces downloaded by the first start are counted from its GET /ab/ requests.
            int pieces = Regex.Matches(run.ServerLog, "GET /ab/").Count;
            Assert.True(pieces > 0);
            Assert.True(run.Exits("quit", 10));

            run.StartAgain("--publisher GalleTec --login-id --reset-patch");
            Assert.True(Shows(run, "LoginScene/Offset", "wLogin", 30));
            Assert.DoesNotContain("\n  Server", run.Run("show LoginScene/Offset"));
            // --reset-patch makes the second start download every piece again, so the log that
            // spans both starts holds twice the count.
            Assert.Equal(2 * pieces, Regex.Matches(run.ServerLog, "GET /ab/").Count);
            // The second start's actId=9994 line has only the time before the path, with no host.
            // It is the last such line in the log.
            Assert.Matches("^[0-9:.]+ /gameserver/demo.do ", run.ServerLog.Split('\n').Last(l => l.Contains("actId=9994")));
            EnterHub(run, "racer1");
            Assert.Contains("text=\"Racer\"", run.Run("show " + TopBar + "wPlayer"));
            // The first start never logged in, so the log's first actId=1000 line belongs to the
            // second start and must carry loginType=5.
            Assert.Contains("loginType=5", run.ServerLog.Split('\n').First(l => l.Contains("actId=1000")));
        }
    }
}
