using System.Linq;
using Xunit;

// Jobs A6, B13, C1-C3 and C15-C20 from the home hub, driven through the program's console against the game-server
// stand-in's seeded players (racer1 with friends, mail, invitees and ranks; rookie1 at the start of the home tutorial).
public class HubTests
{
    /// <summary>
    /// Hub holds the main screen's buttons, TopBar the gold and diamond labels, and Pop is the
    /// layer where popups open.
    /// </summary>
    private const string Hub = "HomelandWin/Hang/Cav_BackgroundLua/Main/";
    private const string TopBar = "HomelandWin/Hang/Cav_TopBarLua";
    private const string Pop = "Cav_PopWIn/Hang/";

    // Logs in and waits for the hub; the notices that open on the first entry are closed.
    private static void EnterHub(GameRun run, string id)
    {
        // Arrival is judged by the top bar's gold label. Either the sign-in or the notices may
        // open next; if neither appears within 5 seconds, nothing is clicked.
        run.LogIn(id);
        Assert.True(run.WaitUntil(() => run.Run("show " + TopBar).Contains("wGold"), 40));
        // login opens the day's sign-in, or else the notices
        if (run.WaitUntil(() => run.Run("show " + Pop).Contains("Cav_SignIn") || run.Run("show " + Pop + "Cav_PopSysNotice").Contains("Tab(Clone)"), 5))
            run.Click(Pop + (run.Run("show " + Pop).Contains("Cav_SignIn") ? "Cav_SignIn/Black" : "Cav_PopSysNotice/Black"));
    }

    /// <summary>
    /// The same polling as in CollectionTests with a default of 10 seconds; callers pass 20 or 40
    /// where a scene load or a round trip takes longer.
    /// </summary>
    private static bool Shows(GameRun run, string path, string text, float seconds = 10)
    {
        return run.WaitUntil(() => run.Run("show " + path).Contains(text), seconds);
    }

    [Fact]
    public void A6_TheMusicGoesOnSettingsAreSavedANewLanguageQuitsToTheLoginAndTheQuitConfirmCancels()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            Assert.Contains("playing=True", run.Run("show BgmGo(Clone)"));      // the login's music goes on
            run.Click(Hub + "wConfig");
            const string config = Pop + "Cav_Config/";
            // Music is on at first, so the first click turns it off and writes the pref at once,
            // with isBGMOn at -1.
            Assert.True(Shows(run, config + "Bgm", "on=True"));
            run.Click(config + "Bgm");
            Assert.Contains("i\tisBGMOn\t-1", run.Prefs);
            Assert.True(Shows(run, "BgmGo(Clone)", "playing=False"));
            run.Click(config + "Bgm");
            Assert.True(Shows(run, "BgmGo(Clone)", "playing=True"));
            run.Click(config + "Bgm");
            run.Click(config + "Bgm");                                          // off and at once on again: the music stays
            // Three seconds pass before the single read, so a stop that lags behind the quick off
            // and on would still be seen.
            run.Run("wait 3");
            Assert.Contains("playing=True", run.Run("show BgmGo(Clone)"));
            run.Click(config + "Scene/High");
            run.Click(config + "Language/chs");
            run.Click(config + "Panel/Confirm");
            // Confirming with a new language returns to the login scene within 20 seconds, and the
            // High graphics choice and the language are saved as graphic1 3 and language 1.
            Assert.True(Shows(run, "LoginScene/Offset", "wLogin", 20));
            Assert.Contains("i\tgraphic1\t3", run.Prefs);
            Assert.Contains("i\tlanguage\t1", run.Prefs);

            // After the second login the settings title shows in the chosen language.
            run.LogIn("racer1");
            Assert.True(Shows(run, TopBar, "text=\"5000\"", 40));
            run.Click(Hub + "wConfig");
            Assert.True(Shows(run, config + "Title", "设置"));

            run.Click("Cav_PopWIn/BackBtn");
            // Escape with no popup open asks whether to quit; Cancel moves the tip off-screen
            // instead of removing it, and a second Escape brings the same tip back.
            run.Run("wait 1", "key Escape", "wait 1");
            Assert.True(Shows(run, Pop + "Cav_TipMessage/Main", "Quit the game?"));
            run.Click(Pop + "Cav_TipMessage/Cancel");
            Assert.True(Shows(run, Pop + "Cav_TipMessage", "(off-screen)"));
            run.Run("key Escape", "wait 1");
            Assert.DoesNotContain("(off-screen)", run.Run("show " + Pop + "Cav_TipMessage"));
            // Confirm is expected to end the program within 10 seconds.
            Assert.True(run.Exits("click " + Pop + "Cav_TipMessage/Confirm", 10));
        }
    }

    [Fact]
    public void B13_TheHomeTutorialHighlightsEachStagesWidgetAndSavesTheStage()
    {
        using (GameRun run = new GameRun())
        {
            // rookie1 starts in the home tutorial, which opens in place of the notices, so
            // EnterHub is not used.
            run.LogIn("rookie1");
            const string guide = Pop + "Cav_RookieGuide";
            Assert.True(Shows(run, guide, "Welcome aboard", 40));
            run.Click(guide + "/Dialog/Close");
            // Closing the welcome dialog moves the first highlighted widget, wNotice, into the
            // guide's Shadow layer.
            Assert.True(Shows(run, guide + "/Shadow", "wNotice"));
            run.Click(guide + "/Shadow/wNotice");
            Assert.True(Shows(run, guide + "/Shadow", "wMail"));
            // Clicking it moves the guide on to wMail, saves stage 1 on the server and puts
            // wNotice back on the hub.
            Assert.Equal(1, run.Server.GetPlayer("rookie1").GuideStage);
            Assert.DoesNotContain("wNotice", run.Run("show " + guide));
            Assert.Contains("wNotice", run.Run("show " + Hub));
        }
    }

    [Fact]
    public void B13_TheLastStageEndsTheTutorial()
    {
        // Seeded at stage 12, one step from the end, with the tutorial still on.
        using (GameRun run = new GameRun(server => server.SeedPlayer(new GameServer.Player
        {
            LoginId = "rookie12", PlayerId = "100012", Name = "Almost", FinishedIntro = true, Named = true, GuideOn = true, GuideStage = 12,
        })))
        {
            run.LogIn("rookie12");
            const string guide = Pop + "Cav_RookieGuide";
            Assert.True(Shows(run, guide, "Off you go", 40));
            run.Click(guide + "/Dialog/Close");
            Assert.True(run.WaitUntil(() => !run.Run("show " + guide).Contains("Dialog"), 10));
            // Closing the last dialog turns the tutorial off on the server, and the hub's buttons
            // work again: the mail popup opens.
            Assert.False(run.Server.GetPlayer("rookie12").GuideOn);
            run.Click(Hub + "wMail");
            Assert.True(Shows(run, Pop + "Cav_PopMail", "System"));
        }
    }

    [Fact]
    public void C1_MailRewardsAreClaimedUnlockAsksAnsweredAndTheRedDotClears()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            // racer1's seeded mail gives the mail button its red dot.
            Assert.Contains("wMailDot", run.Run("show " + Hub + "wMail"));
            run.Click(Hub + "wMail");
            const string mail = Pop + "Cav_PopMail/Mail/";
            Assert.True(Shows(run, mail + "System", "A gift from the race office"));
            run.Click(mail + "System/Grid/Row(Clone)/Claim");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Gold x300"));
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
            // 5000 plus the 300 gold claimed gives 5300.
            Assert.Contains("text=\"5300\"", run.Run("show " + TopBar));
            run.Click(mail + "Tabs/Unlock");
            Assert.True(Shows(run, mail + "Unlock", "Bolt"));
            run.Click(mail + "Unlock/AllAgree");
            // Agreeing to every unlock ask empties the list, shown as x0.
            Assert.True(Shows(run, mail + "Unlock/Count", "x0"));
            run.Click("Cav_PopWIn/BackBtn");
            // The dot clears only after the popup closes; of racer1's mail only m2 is left, marked
            // read.
            Assert.True(run.WaitUntil(() => !run.Run("show " + Hub + "wMail").Contains("wMailDot"), 10));
            GameServer.Player racer = run.Server.GetPlayer("racer1");
            Assert.Equal(new[] { "m2" }, racer.Mails.Select(m => m.Id).ToArray());
            Assert.True(racer.Mails[0].Read);
        }
    }

    [Fact]
    public void C2_FriendsAreListedAskedForStaminaAndAddedFromTheRecommendations()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wFriend");
            const string view = Pop + "Cav_PopFriend/Panel/View/";
            Assert.True(Shows(run, view + "NoFriend", "Find friends"));
            // With no friends listed, Connect and its confirm fill the list; the 20-second wait
            // covers that round trip.
            run.Click(view + "NoFriend/Connect");
            run.Click(Pop + "Cav_TipMessage/Confirm");
            Assert.True(Shows(run, view + "Friends", "Clover", 20));
            Assert.Contains("text=\"3/50\"", run.Run("show " + view + "Count"));
            run.Click(view + "AskVit");
            run.Click(Pop + "Cav_PopFriend/Panel/Ask/Send");
            // Asking all three friends for stamina leaves a type 2 ask mail from racer1's id,
            // 100001, in racer2's box.
            Assert.True(Shows(run, Pop + "Cav_PopFriend/Panel/Ask/Asked", "3/3"));
            Assert.Contains(run.Server.GetPlayer("racer2").Mails, m => m.Type == 2 && m.Ask && m.From == "100001");
            run.Click(view + "Friends/Grid/Row(Clone)#3/Profile");
            Assert.True(Shows(run, Pop + "Cav_PlayerInfo/Head", "Clover"));
            run.Click(Pop + "Cav_PlayerInfo/Close");
            run.Click(Pop + "Cav_PopFriend/Black");

            // Recommended players open from wFriendAdd; adding Hopper leaves a type 1 mail from
            // racer1 in racer4's box.
            run.Click(Hub + "wFriendAdd");
            Assert.True(Shows(run, Pop + "Cav_PopFriend/Panel/Add/Grid", "Hopper"));
            run.Click(Pop + "Cav_PopFriend/Panel/Add/Grid/Row(Clone)/Add");
            Assert.True(run.WaitUntil(() => run.Server.GetPlayer("racer4").Mails.Any(m => m.Type == 1 && m.From == "100001"), 10));
        }
    }

    [Fact]
    public void C3_TheProfileChangesItsPortraitAnotherPlayerIsLikedAndAStrangerIsAskedToBeAFriend()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(TopBar + "/TopBar/wPlayer");
            const string info = Pop + "Cav_PlayerInfo/";
            // racer1's endless score, 1200, shows on its own card.
            Assert.True(Shows(run, info + "Stats/Endless", "1200"));
            run.Click(info + "Head/Icon");
            run.Click(info + "IconSelect/Grid/child1003");
            run.Click(info + "IconSelect/Confirm");
            // The new portrait is checked only on the server record, with up to 10 seconds for the
            // request to land.
            Assert.True(run.WaitUntil(() => run.Server.GetPlayer("racer1").Icon == "0|4", 10));
            run.Click(info + "Close");

            run.Click(Hub + "wRank");
            // The board's first row is Bolt, racer2; clicking its icon opens Bolt's card.
            Assert.True(Shows(run, "HomelandWin/Hang/Cav_Rank/List/Grid/child1000", "Bolt"));
            run.Click("HomelandWin/Hang/Cav_Rank/List/Grid/child1000/Icon");
            Assert.True(Shows(run, info + "Head", "Bolt"));
            run.Click(info + "Like");
            // One like shows as 1 and is stored in racer2's LikedBy under racer1's id.
            Assert.True(Shows(run, info + "Likes/Count", "text=\"1\""));
            Assert.Equal(new[] { "100001" }, run.Server.GetPlayer("racer2").LikedBy.ToArray());
            run.Click(info + "Close");
            run.Click("HomelandWin/Hang/Cav_Rank/List/Grid/child1003/Icon");    // Hopper is no friend of racer1's
            Assert.True(Shows(run, info + "Head", "Hopper"));
            run.Click(info + "AddFriend");
            Assert.True(run.WaitUntil(() => run.Server.GetPlayer("racer4").Mails.Any(m => m.Type == 1 && m.From == "100001"), 10));
        }
    }

    [Fact]
    public void C15_AnInviteesBoxIsOpenedAndAnInvitersCodeIsBound()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wInvite");
            const string panel = Pop + "Cav_PopInvite/Panel/";
            // Opening Hopper's second box grants 20 diamonds and is recorded as 100004_2.
            Assert.True(Shows(run, panel + "Grid", "Hopper"));
            run.Click(panel + "Grid/Row(Clone)/Box2");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Diamond x20"));
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
            run.Click(panel + "Bind");
            // Binding an inviter offers 200 gold; entering 100003 raises gold from 5000 to 5200,
            // removes the Bind button and records the inviter.
            Assert.True(Shows(run, panel + "Repay", "x200"));
            run.Run("type " + panel + "Repay/Code 100003");
            run.Click(panel + "Repay/Ok");
            Assert.True(Shows(run, TopBar, "text=\"5200\""));
            Assert.DoesNotContain("Bind", run.Run("show " + panel));
            GameServer.Player racer = run.Server.GetPlayer("racer1");
            Assert.Equal("100003", racer.InvitedBy);
            Assert.Equal(new[] { "100004_2" }, racer.InviteBoxesOpened.ToArray());
        }
    }

    [Fact]
    public void C16_AGoodGiftCodeRewardsOnceAndABadOneShowsTheError()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wInvtCode");
            const string code = Pop + "Cav_PopInvtCode/";
            // Confirming with the input still empty gives the invalid-code tip.
            run.Click(code + "Confirm");
            Assert.True(Shows(run, "Cav_DynamicMessage/Tips", "Invalid gift code."));
            run.Run("type " + code + "Input CARROT100");
            run.Click(code + "Confirm");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Gold x100"));
            Assert.True(Shows(run, TopBar, "text=\"5100\""));
            run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
            // The same code a second time is refused and gold stays at 5100, so the reward is
            // given only once.
            run.Click(code + "Confirm");
            Assert.True(Shows(run, "Cav_DynamicMessage/Tips", "This gift code has been used."));
            Assert.Equal(5100, run.Server.GetPlayer("racer1").Assets[1001]);
        }
    }

    [Fact]
    public void C17_TheEndlessAndLadderBoardsListThePlayersAndMyRank()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wRank");
            const string grid = "HomelandWin/Hang/Cav_Rank/List/Grid/";
            // On the endless board Bolt's 2500 is in the top row and racer1, named Racer, is in
            // the second row under the NameSelf label.
            Assert.True(Shows(run, grid + "child1003", "Hopper"));
            Assert.Contains("text=\"2500\"", run.Run("show " + grid + "child1000"));
            Assert.Contains("NameSelf  text=\"Racer\"", run.Run("show " + grid + "child1001"));
            // The Ladder tab refills the same rows with ladder scores, 320 at the top and 90 in
            // the third row, and must reach the server, whose log holds type=2.
            run.Click("HomelandWin/Hang/Cav_Rank/Tabs/Ladder");
            Assert.True(Shows(run, grid + "child1002", "text=\"90\""));
            Assert.Contains("text=\"320\"", run.Run("show " + grid + "child1000"));
            string rows = run.Run("show " + grid);                              // the reused rows: this board's medals
            Assert.True(rows.Contains("Medal2") && rows.Contains("Self2") && !rows.Contains("Medal1") && !rows.Contains("Self1"));
            Assert.Contains("type=2", run.ServerLog);
        }
    }

    [Fact]
    public void C18_TheNoticesShowTheirTabsTextAndButton()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wNotice");
            const string notice = Pop + "Cav_PopSysNotice/";
            // Notices load within 40 seconds; the first tab has no GoTo button and the second
            // tab's notice does.
            Assert.True(Shows(run, notice + "Tabs", "New outfits", 40));
            Assert.DoesNotContain("GoTo", run.Run("show " + notice + "ContentPanel"));
            run.Click(notice + "Tabs/Tab(Clone)#2");
            Assert.True(Shows(run, notice + "ContentPanel", "a bag of gold"));
            Assert.Contains("GoTo", run.Run("show " + notice + "ContentPanel"));
        }
    }

    [Fact]
    public void C19_AKeyPressedIsBoundAndSavedToThePrefs()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wSetKey");
            const string keys = Pop + "Cav_QQSetKey/";
            // Jump starts on Space; clicking it opens the change-key prompt, and the next key
            // pressed, J, becomes the binding.
            Assert.True(Shows(run, keys + "Grid/Jump", "Space"));
            run.Click(keys + "Grid/Jump");
            Assert.True(Shows(run, Pop + "Cav_QQChangeKey/Text", "Press a key"));
            run.Run("key J");
            Assert.True(Shows(run, keys + "Grid/Jump", "text=\"J\""));
            run.Click(keys + "Confirm");
            // Only Confirm saves, writing 106 under keyOrder2 for the J binding.
            Assert.Contains("i\tkeyOrder2\t106", run.Prefs);
        }
    }

    [Fact]
    public void C20_SourcesLeadToTheMallTheStarTreasureAndTheTreasuresAndALockedSourceStaysShut()
    {
        using (GameRun run = new GameRun())
        {
            EnterHub(run, "racer1");
            run.Click(Hub + "wRabbit");
            const string rabbits = "HomelandWin/Hang/Cav_RabbitLua/Rabbit/";
            // Xiaohua has none of its 30 pieces, so summoning asks to collect it, and confirming
            // opens the list of piece sources.
            Assert.True(Shows(run, rabbits + "wList/Grid/child1002", "Xiaohua - Pieces 0/30"));
            run.Click(rabbits + "wList/Grid/child1002/_Name");
            run.Click(rabbits + "wSummon");
            Assert.True(Shows(run, Pop + "Cav_TipMessage", "Collect Xiaohua"));
            run.Click(Pop + "Cav_TipMessage/Confirm");
            const string guide = Pop + "Cav_PopGuide/Layout/";
            Assert.True(Shows(run, guide + "Source0", "Mall"));
            run.Click(guide + "Source0/Open");
            // Source0 leads to the mall with Xiaohua on sale; Back returns to the sources popup,
            // still open.
            Assert.True(Shows(run, "HomelandWin/Hang/Cav_Mall/Goods/Grid/child1001", "Xiaohua"));
            run.Click("HomelandWin/Hang/Cav_Mall/Back");
            Assert.True(Shows(run, Pop + "Cav_PopGuide", "Xiaohua pieces"));
            run.Click(guide + "Source1/Locked");                                // its piece runs are shut
            // Two seconds pass so that a request sent by the locked source would have reached the
            // log.
            run.Run("wait 2");
            Assert.DoesNotContain("actId=3031", run.ServerLog);
            run.Click(guide + "Source4/Open");                                  // Star treasure: the chapter's treasure
            Assert.True(Shows(run, Pop + "Cav_PopLevel/Select", "Chapter treasure"));
            Assert.DoesNotContain("actId=9001", run.ServerLog);
            run.Click(Pop + "Cav_PopLevel/Select/Close");
            run.Click(TopBar + "/TopBar/wBack");
            run.Click(Hub + "wCore");                                           // a core chip's popup reuses the rows
            run.Click("HomelandWin/Hang/Cav_Core/Split/Add");
            // From a core chip the same popup fills its rows anew: Source1 is now an open gold
            // treasure that leads to the treasure screen, again without the locked source's
            // request.
            Assert.True(Shows(run, guide + "Source1", "Gold treasure"));
            run.Click(guide + "Source1/Open");
            Assert.True(Shows(run, "HomelandWin/Hang/Cav_TreasureMainLua", "Gold Treasure"));
            Assert.DoesNotContain("actId=3031", run.ServerLog);
            // The whole walk must leave no exception or error in the program's output.
            Assert.DoesNotContain("[exception]", run.Output);
            Assert.DoesNotContain("[error]", run.Output);
        }
    }
}

// Logging in again (GameManager.QuitApp -> GameLogin -> LoginScene.FinishPatch) loads the config a second time.
public class ConfigReloadTests
{
    [Fact]
    public void ASecondInitDataLeavesEveryTableSingle()
    {
        TestEnv.Init();
        // The language is set first, then initData runs twice in a row, as a second login would,
        // on the same instance.
        UnityEngine.Engine.Build(() =>
        {
            GameManager.InitLanguage();
            ConfigDataModel.getInstance().initData();
            ConfigDataModel.getInstance().initData();
        });
        ConfigDataModel config = ConfigDataModel.getInstance();
        // rows counts the elements of a config XML file that match a filter, giving the size each
        // table should have after a single load.
        System.Func<string, System.Func<System.Security.SecurityElement, bool>, int> rows =
            (file, where) => XmlUtil.readConfigXml(file).Children.Cast<System.Security.SecurityElement>().Count(where);
        // Had the second load appended its rows again, the chapter list, core 1's star count and
        // store type 0's list would each come out double their file's count.
        Assert.Equal(rows("ChapterData", e => true), config.GetChapterList().Count);
        Assert.Equal(rows("coreStarData", e => e.Attribute("core_id") == "1"), config.GetCoreStarNum(1));
        Assert.Equal(rows("storeData", e => e.Attribute("store_type") == "0"), config.GetSotreList(0).Count);
    }
}
