/*
 * Runs the shop and social jobs end to end through GameRun's console: AtHub logs racer1 in and
 * clears or keeps the sign-in pop-up, then each fact clicks through one window and waits for its
 * text with Shows. The Player returned by AtHub is the server's live record, so checks of its
 * assets, days and flags see what the server did. racer1 reaches the hub with 5000 of asset 1001
 * (gold in the top bar) and 200 of asset 1002 (diamonds), which the worked numbers below start
 * from. The last fact posts a VIP purchase straight to a server on its own port and reads the
 * refusal frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

// Jobs C8-C14 (sign-in, QQ check-in, lottery, mall, store, VIP ship, travel), each from the hub of a player at login,
// driven through the program's console against the game-server stand-in.
public class ShopTests
{
    /// <summary>
    /// Window path prefixes that end in "/", so child names are appended directly.
    /// </summary>
    private const string Pop = "Cav_PopWIn/Hang/", Hub = "HomelandWin/Hang/", TopBar = "HomelandWin/Hang/Cav_TopBarLua/TopBar/";

    /// <summary>Logs racer1 in; the sign-in window pops up (today not signed); closes it unless asked to keep it.</summary>
    private static GameServer.Player AtHub(GameRun run, bool keepSignIn = false)
    {
        run.LogIn("racer1");
        // SignBtn is listed only once the sign-in pop-up is built, so closing it before that would
        // miss.
        Assert.True(run.WaitUntil(() => run.Run("show " + Pop + "Cav_SignIn").Contains("SignBtn"), 40));
        if (!keepSignIn) run.Click(Pop + "Cav_SignIn/Black");
        return run.Server.GetPlayer("racer1");
    }

    /// <summary>
    /// Polls show on the path until the text appears, with the same wait of 20 for every check.
    /// </summary>
    private static bool Shows(GameRun run, string path, string text) { return run.WaitUntil(() => run.Run("show " + path).Contains(text), 20); }

    [Fact]
    public void C8_SigningInGivesTheDaysRewardAndCountsTheDay()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = AtHub(run, true);
            run.Click(Pop + "Cav_SignIn/View/Sign/SignBtn");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Gold x200"));
            // Gold goes from 5000 to 5200 with the day's 200.
            Assert.True(Shows(run, TopBar + "wGold", "\"5200\""));
            Assert.Contains("Next check-in", run.Run("show " + Pop + "Cav_SignIn/View/Sign/CantSign"));
            string total = run.Run("show " + Pop + "Cav_SignIn/View/Sign/Total");
            Assert.Contains("Count  text=\"1/7\"", total);
            Assert.Contains("text=\"Total reward x50\"", total);                // the count once, after the sign as before it
            // The server keeps exactly one signed day, today.
            Assert.Equal(new List<DateTime> { DateTime.Today }, p.SignedDays);
            Assert.Equal(5200, p.Assets[1001]);
        }
    }

    [Fact]
    public void C9_QQCheckInClaimsTodaysGiftOfThePlayersLevel()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = AtHub(run);
            run.Click(Hub + "Cav_BackgroundLua/Main/wQQCheckIn");
            Assert.True(Shows(run, Pop + "Cav_QQCheckIn", "Claim today's gift"));
            // Current is clicked for today's gift; the diamonds go from 200 to 220.
            run.Click(Pop + "Cav_QQCheckIn/Current");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Diamond x20"));
            Assert.True(Shows(run, Pop + "Cav_QQCheckIn", "Today's gift claimed"));
            Assert.Contains("\"220\"", run.Run("show " + TopBar + "wDiamond"));
            Assert.Equal(DateTime.Today, p.QQClaimedOn[3]);
        }
    }

    [Fact]
    public void C9_TheQQClientsBlueVipSeesRenewItsBadgeAndTheBlueVipPrice()
    {
        // Logs in through the launch arguments instead of LogIn, so the sign-in pop-up is awaited
        // straight away.
        using (GameRun run = new GameRun(null, "ID=qq_racer1,Key=k1,PROCPARA=p1 --publisher QQClient"))
        {
            Assert.True(run.WaitUntil(() => run.Run("show " + Pop + "Cav_SignIn").Contains("SignBtn"), 40));
            run.Click(Pop + "Cav_SignIn/Black");
            run.Click(Hub + "Cav_BackgroundLua/Main/wRank");
            Assert.True(Shows(run, Hub + "Cav_Rank/List/Grid/child1004", "Penguin"));       // unranked, last
            Assert.Contains("BlueVip", run.Run("show " + Hub + "Cav_Rank/List/Grid/child1004"));
            string bolt = run.Run("show " + Hub + "Cav_Rank/List/Grid/child1000");            // no blue VIP
            Assert.Contains("Bolt", bolt);
            Assert.DoesNotContain("BlueVip", bolt);
            run.Click(Hub + "Cav_Rank/Back");
            run.Click(Hub + "Cav_BackgroundLua/Main/wQQCheckIn");
            Assert.True(Shows(run, Pop + "Cav_QQCheckIn/Buy", "Renew blue VIP"));
            run.Click("Cav_PopWIn/BackBtn");
            run.Click(TopBar + "wPlayer");
            Assert.True(Shows(run, Pop + "Cav_PlayerInfo/Head", "BlueVip"));
            run.Click(Pop + "Cav_PlayerInfo/Close");
            // Each friend list below, found through Connect, the vitality ask tab and the add
            // list, must show its row without an exception in the output.
            const string friends = Pop + "Cav_PopFriend/Panel/";                       // rows that set their blue VIP badge
            run.Click(Hub + "Cav_BackgroundLua/Main/wFriend");
            Assert.True(Shows(run, friends + "View/NoFriend", "Find friends"));
            run.Click(friends + "View/NoFriend/Connect");
            // Connect asks for confirmation through the tip pop-up first.
            run.Click(Pop + "Cav_TipMessage/Confirm");
            Assert.True(Shows(run, friends + "View/Friends", "Bolt"));
            run.Click(friends + "View/AskVit");
            Assert.True(Shows(run, friends + "Ask/Grid", "Bolt"));
            run.Click(Pop + "Cav_PopFriend/Black");
            run.Click(Hub + "Cav_BackgroundLua/Main/wFriendAdd");
            Assert.True(Shows(run, friends + "Add/Grid", "Hopper"));
            run.Click(Pop + "Cav_PopFriend/Black");
            run.Click(Hub + "Cav_BackgroundLua/Main/wMall");
            Assert.True(Shows(run, Hub + "Cav_Mall/Goods/Grid/child1000", "BlueVipPrice"));
            // Any exception while building the rows with their badges is printed as "[exception]",
            // so none may appear.
            Assert.DoesNotContain("[exception]", run.Output);
        }
    }

    [Fact]
    public void C10_TheFirstGoldDrawIsFreeTheNextIsPaidAndTenDiamondDrawsAreRefused()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.ShopData shop = GameServer.ShopData.Load();
            // For each gold-pool prize, the amount of asset 1001 from rewards formatted
            // "1_1001_n", else 0; every gold change must equal one of these.
            List<int> goldWins = shop.Prizes.Where(x => x.Pool == "gold").Select(x => x.Reward.StartsWith("1_1001_") ? int.Parse(x.Reward.Split('_')[2]) : 0).ToList();
            GameServer.Player p = AtHub(run);
            run.Click(Hub + "Cav_BackgroundLua/Main/wLottery");
            // The gold draw shows 5/5 free draws, so the first draw costs nothing.
            Assert.True(Shows(run, Hub + "Cav_Lottery/Bottom/GoldFree", "5/5"));
            run.Click(Hub + "Cav_Lottery/Bottom/GoldOne");
            Assert.True(Shows(run, Pop + "Cav_PopLotteryRwd/One", "Name"));
            Assert.Contains(p.Assets[1001] - 5000, goldWins);                      // free: only the prize counts
            Assert.Contains("后免费", run.Run("show " + Hub + "Cav_Lottery/Bottom/GoldTime"));
            int before = p.Assets[1001];
            run.Click(Pop + "Cav_PopLotteryRwd/ReBuy");
            // The Player is the live server record, so this waits for the paid draw to change the
            // gold.
            Assert.True(run.WaitUntil(() => p.Assets[1001] != before, 20));
            Assert.Contains(p.Assets[1001] - before + shop.GoldCost, goldWins);   // paid this time
            Assert.True(Shows(run, TopBar + "wGold", "\"" + p.Assets[1001] + "\""));
            run.Click(Hub + "Cav_Lottery/Bottom/DiamondTen");
            Assert.True(Shows(run, Pop + "Cav_TipMessage", "Not enough diamonds."));
            // The ten-draw is refused: the 200 diamonds stay.
            Assert.Equal(200, p.Assets[1002]);
        }
    }

    [Fact]
    public void C11_BuyingInTheMallGivesTheGoodTakesItsPriceAndAnOwnedGoodIsNotSoldAgain()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = AtHub(run);
            run.Click(Hub + "Cav_BackgroundLua/Main/wMall");
            Assert.True(Shows(run, Hub + "Cav_Mall/Goods/Grid", "Equip Stones"));
            run.Click(Hub + "Cav_Mall/Goods/Grid/child1000/Buy");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Equip Stone x10"));
            // The first good costs 1000 gold, 5000 to 4000, and asset 1014 ends at 60 after the 10
            // stones.
            Assert.True(Shows(run, TopBar + "wGold", "\"4000\""));
            Assert.Equal(60, p.Assets[1014]);
            string[] goods = { "Dalsarex", "Bunny Racer Outfit", "Turbo Core" };     // the Rabbit, Avatar and Core tabs
            string[] got = { "Dalsarex x1", "Bunny Racer x1", "Turbo Core x1" };
            for (int tab = 1; tab <= 3; tab++)
            {
                // The reward pop-up from the previous buy is closed before the next tab is opened.
                run.Click(Pop + "Cav_RewardPopLua/RewardPop/wOk");
                run.Click(Hub + "Cav_Mall/Tabs/Tab" + tab + "/In");
                Assert.True(Shows(run, Hub + "Cav_Mall/Goods/Grid/child1000/Name", goods[tab - 1]));
                run.Click(Hub + "Cav_Mall/Goods/Grid/child1000/Buy");
                Assert.True(Shows(run, Pop + "Cav_RewardPopLua", got[tab - 1]));
            }
            // The three tab goods take another 1000 gold together, 4000 to 3000, and all 200
            // diamonds.
            Assert.True(Shows(run, TopBar + "wGold", "\"3000\""));
            Assert.True(p.Rabbits.ContainsKey(2) && p.Rabbits[1].Avatars.Contains(102) && p.Cores.ContainsKey(3));
            Assert.Equal(0, p.Assets[1002]);
            Assert.True(Shows(run, Hub + "Cav_Mall/Goods/Grid/child1000/Limit", "1/1"));    // owned once: no second buy
            run.Click(Hub + "Cav_Mall/Goods/Grid/child1000/Buy");
            run.Run("wait 2");
            // The second buy of the owned good must leave gold at 3000 after 2 more.
            Assert.Equal(3000, p.Assets[1001]);
        }
    }

    [Fact]
    public void C12_TheStoreSellsPackagesAndListsDiamondsAndFirstRechargeOpensThem()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = AtHub(run);
            run.Click(Hub + "Cav_BackgroundLua/Main/wStore");
            Assert.True(Shows(run, Hub + "Cav_StoreLua/Store/wRow1", "Gold x2000  20 Diamond"));
            run.Click(Hub + "Cav_StoreLua/Store/wRow1");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Purchase complete!"));
            // The package costs 20 diamonds, 200 to 180, and adds 2000 gold, 5000 to 7000.
            Assert.True(Shows(run, TopBar + "wDiamond", "\"180\""));
            Assert.Equal(7000, p.Assets[1001]);
            run.Click(TopBar + "wBack");
            run.Click(Hub + "Cav_BackgroundLua/Main/wFirstRecharge");
            Assert.True(Shows(run, Pop + "Cav_FirstRecharge", "x1000"));
            run.Click(Pop + "Cav_FirstRecharge/Go");
            // Go on the first recharge pop-up must open the store at its diamond list.
            Assert.True(Shows(run, Hub + "Cav_StoreLua/Store", "980 (+120) Diamond  98 yuan"));
        }
    }

    [Fact]
    public void C13_BuyingTheVipShipSetsTheShipAndItsDays()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = AtHub(run);
            run.Click(Hub + "Cav_BackgroundLua/Main/wVip");
            Assert.True(Shows(run, Pop + "Cav_Vip/Main/Cost", "\"150\""));
            run.Click(Pop + "Cav_Vip/Main/Buy");
            // The ship costs 150 diamonds, 200 to 50.
            Assert.True(Shows(run, TopBar + "wDiamond", "\"50\""));
            // After the buy the Vip window is moved off-screen, not removed.
            Assert.True(run.WaitUntil(() => run.Run("show " + Pop).Contains("Cav_Vip  (off-screen)"), 10));
            run.Click(Hub + "Cav_BackgroundLua/Main/wVip");
            // Reopening the window shows the countdown of the bought days, 30.
            Assert.True(Shows(run, Pop + "Cav_Vip/Main/CountDown", "30"));
            Assert.Equal(1, p.VipShip);
        }
    }

    [Fact]
    public void C14_ATripWithAFriendPaysAndOpensTheNextPlacesPostcard()
    {
        using (GameRun run = new GameRun())
        {
            GameServer.Player p = AtHub(run);
            const string travel = Hub + "Cav_Traval/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wTravel");
            Assert.True(Shows(run, travel + "NoTravel/Place", "Carrot Town"));
            run.Click(travel + "NoTravel/Me/Slot1/Add");
            run.Click(travel + "ChooseMe/List/Item(Clone)");
            run.Click(travel + "ChooseMe/Ok");
            run.Click(travel + "NoTravel/Friend/Slot1/Add");
            Assert.True(Shows(run, travel + "ChooseFriend/List", "Newbie"));
            run.Click(travel + "ChooseFriend/List/Item(Clone)");
            run.Click(travel + "ChooseFriend/Ok");
            // The trip with one own rabbit and one friend pays 202 gold.
            Assert.True(Shows(run, travel + "NoTravel/Gold", "x202"));
            run.Click(travel + "NoTravel/Go");
            Assert.True(run.WaitUntil(() => run.Run("show " + travel + "Travel").Contains("Time"), 30));
            Assert.Equal(1, p.TravelType);
            p.TravelEnd = DateTime.Now;                                   // the trip's minute has passed
            run.Click(TopBar + "wBack");
            run.Click(Hub + "Cav_BackgroundLua/Main/wTravel");
            Assert.True(Shows(run, Pop + "Cav_RewardPopLua", "Gold x202"));
            Assert.Contains("获得奖励", run.Run("show " + Pop + "Cav_RewardPopLua"));
            Assert.True(Shows(run, travel + "NoTravel/Place", "Snow Peak"));
            Assert.Contains("New postcard!", run.Run("show " + travel + "NewTip"));
            run.Click(travel + "Postcards");
            // Counts "Card(Clone)" by splitting the album's output; two cards give three pieces,
            // so 3 - 1 = 2.
            Assert.True(run.WaitUntil(() => run.Run("show " + travel + "Album/Cards").Split("Card(Clone)").Length - 1 == 2, 20));
            Assert.Equal(new[] { 1, 2 }, new SortedSet<int>(p.Postcards));
            // 5000 gold plus the 202 of the trip.
            Assert.Equal(5202, p.Assets[1001]);
        }
    }

    [Fact]
    public void ServerRefusesAShipThePlayerCannotPayWithTheClientsWord()
    {
        TestEnv.Init();
        // Process id modulo 9 gives a port between 18990 and 18998.
        int port = 18990 + Environment.ProcessId % 9;
        GameServer.Server server = new GameServer.Server(port, UnityEngine.Engine.ResourcesPath, Path.Combine(TestEnv.Scratch, "vip.log"));
        server.Start();
        try
        {
            // racer1 exists on a fresh server without seeding, with its 200 diamonds.
            GameServer.Player p = server.GetPlayer("racer1");
            // Posts the VIP purchase with vipCode 2 as a form to demo.do, as the client would.
            FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { { "actId", "1010" }, { "userId", p.PlayerId }, { "vipCode", "2" } });
            byte[] reply = new System.Net.Http.HttpClient().PostAsync("http://127.0.0.1:" + port + "/gameserver/demo.do", form).Result.Content.ReadAsByteArrayAsync().Result;

            ByteMessage frames = new ByteMessage(reply);
            // The reply frame carries the BuyVip command with status 0, an int that is skipped,
            // then a short 9000 and the client's tip word.
            Assert.Equal(3, frames.readInt());
            Assert.Equal(CmdConstant.BuyVip, frames.readShort());
            Assert.Equal(0, frames.readByte());
            frames.readInt();
            Assert.Equal((short)9000, frames.readShort());
            Assert.Equal("tip_diamond_error", frames.readString());
            // The refused purchase leaves the diamonds at 200 and no ship set.
            Assert.Equal(200, p.Assets[1002]);
            Assert.Equal(0, p.VipShip);
        }
        finally { server.Stop(); }
    }
}
