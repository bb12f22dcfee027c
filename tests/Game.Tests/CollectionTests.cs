using Xunit;

// Jobs C4-C7 (rabbits, equipment, nitro cores, quests), each from the hub, driven through the console against the
// game-server stand-in; the seeded racer1 holds the pieces, the equipment and the worn core's durability they use.
public class CollectionTests
{
    /// <summary>
    /// Widget paths under the hub and the popup layer; Reward is the popup each grant opens, and it
    /// is closed with wOk before the next click.
    /// </summary>
    private const string Hub = "HomelandWin/Hang/", TopBar = Hub + "Cav_TopBarLua", Pop = "Cav_PopWIn/Hang/", Reward = Pop + "Cav_RewardPopLua/RewardPop";

    /// <summary>Logs in and closes the notices that open on the hub.</summary>
    private static void ToHub(GameRun run, string id)
    {
        // The 40-second wait covers login and the hub's loading; only the sign-in popup is
        // expected here, unlike HubTests' EnterHub, which also accepts the notices.
        run.LogIn(id);
        Assert.True(run.WaitUntil(() => run.Run("show " + Pop).Contains("Cav_SignIn"), 40));   // the day's sign-in opens at login
        run.Click(Pop + "Cav_SignIn/Black");
    }

    private static bool Shows(GameRun run, string path, string text)
    {
        // Polls the shown subtree for up to 10 seconds and gives false on timeout, which is why
        // every call sits inside Assert.True.
        return run.WaitUntil(() => run.Run("show " + path).Contains(text), 10);
    }

    [Fact]
    public void C4_RabbitsAreUpgradedSummonedDressedAndChosenToRace()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_RabbitLua/Rabbit/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wRabbit");
            Assert.True(Shows(run, w + "wName", "Bunny"));
            run.Click(w + "wUpgrade");
            Assert.True(Shows(run, w + "wLevel", "Lv.2"));
            // Seeded gold 5000 less the upgrade's 100 leaves 4900; a single read is enough because
            // the level change was already awaited.
            Assert.Contains("text=\"4900\"", run.Run("show " + TopBar + "/TopBar/wGold"));

            run.Click(w + "wAvatars/Grid/child1001/_Name");               // Bunny Racer, 100 diamonds
            Assert.True(Shows(run, Reward, "Bunny Racer x1"));
            // Diamonds fall by the avatar's 100, leaving the 100 that Assets[1002] still holds at
            // the end.
            Assert.Contains("text=\"100\"", run.Run("show " + TopBar + "/TopBar/wDiamond"));
            run.Click(Reward + "/wOk");
            run.Click(w + "wAvatars/Grid/child1000/_Name");               // owned now: worn
            Assert.True(Shows(run, w + "wAvatars", "Bunny Racer - Worn"));

            run.Click(w + "wList/Grid/child1001/_Name");                  // Dalsarex: 30 pieces
            run.Click(w + "wSummon");
            Assert.True(Shows(run, Reward, "Dalsarex x1"));
            run.Click(Reward + "/wOk");
            run.Click(w + "wRace");
            Assert.True(Shows(run, w + "wList", "Dalsarex - Racing"));
            run.Click(TopBar + "/TopBar/wBack");
            // Back on the hub, the racing rabbit's model loads as Rabbit_2(Clone), in line with
            // Racer 2 on the server.
            Assert.True(Shows(run, "Rabbit_2(Clone)", "PlayerModel"));

            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(2, p.Rabbits[1].Level);
            Assert.Equal(102, p.Rabbits[1].Avatar);
            Assert.Equal(2, p.Racer);
            // The summon used up the pieces, leaving item 4102 at 0.
            Assert.Equal(0, p.Items[4102]);
            Assert.Equal(100, p.Assets[1002]);
        }
    }

    [Fact]
    public void C5_EquipmentIsWornUpgradedRemovedSoldAndForged()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_EquipLua/Equip/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wEquip");
            Assert.True(Shows(run, w + "wEquips", "Rocket Boots Lv.1"));
            run.Click(w + "wEquips/Grid/child1000/_Dress");
            // Wearing the Lv.1 boots lifts HP from 400 to 450; removing them later brings it back
            // to 400.
            Assert.True(Shows(run, w + "wHp", "HP 450"));
            Assert.Contains("Slot 1: Rocket Boots Lv.1", run.Run("show " + w + "wSlots"));
            run.Click(w + "wEquips/Grid/child1000/_Upgrade");
            Assert.True(Shows(run, w + "wEquips", "Rocket Boots Lv.2 - HP +100 - Worn"));
            // The upgrade costs 100 gold: 5000 down to 4900.
            Assert.Contains("text=\"4900\"", run.Run("show " + TopBar + "/TopBar/wGold"));
            run.Click(w + "wSlots/Grid/child1000/_Remove");
            Assert.True(Shows(run, w + "wHp", "HP 400"));

            run.Click(w + "wEquips/Grid/child1000/_Sell");
            Assert.True(Shows(run, Reward, "Gold x100"));
            // Selling returns 100 gold, 4900 back to 5000, which the server's Assets[1001] also
            // holds at the end.
            Assert.Contains("text=\"5000\"", run.Run("show " + TopBar + "/TopBar/wGold"));
            run.Click(Reward + "/wOk");
            run.Click(w + "wForge/Grid/child1000/_Forge");                // Iron Helmet: 20 pieces
            Assert.True(Shows(run, Reward, "Iron Helmet"));
            run.Click(Reward + "/wOk");
            Assert.True(Shows(run, w + "wEquips", "Iron Helmet Lv.1"));

            GameServer.Player p = run.Server.GetPlayer("racer1");
            // The boots were sold, so the forged helmet is the only equipment left.
            GameServer.Player.OwnedEquip helmet = Assert.Single(p.Equips);
            Assert.Equal(2002, helmet.Id);
            Assert.Equal(5000, p.Assets[1001]);
            Assert.Equal(45, p.Assets[1014]);
        }
    }

    [Fact]
    public void C6_CoresEvolveUpgradeRepairAreBoughtWornAndEnergyIsBought()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_Core/", popCore = Pop + "Cav_PopCoreLua/PopCore/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wCore");
            // The worn core starts at 60% durability; the repair later lifts it to 100%, which the
            // server stores as Fatigue 100.
            Assert.True(Shows(run, w + "Durability", "Durability:60%"));
            run.Click(w + "Evolve");
            Assert.True(Shows(run, popCore, "Basic Core evolved!"));
            Assert.Contains("Stars 2/3", run.Run("show " + popCore));
            run.Click(popCore + "wUpgrade");
            Assert.True(Shows(run, popCore + "wLevel", "Lv.2"));
            Assert.Contains("text=\"4900\"", run.Run("show " + TopBar + "/TopBar/wGold"));
            run.Click(popCore + "wClose");
            Assert.True(Shows(run, w + "Lv", "Lv.2"));

            run.Click(w + "Durability/Fix");
            Assert.True(Shows(run, Pop + "Cav_TipMessage", "Repair for 800 gold?"));
            run.Click(Pop + "Cav_TipMessage/Confirm");
            Assert.True(Shows(run, w + "Durability", "Durability:100%"));
            // Gold after the core upgrade, 4900, less the 800 repair leaves 4100; the core-tree
            // purchase then takes 1000 more, down to 3100.
            Assert.Contains("text=\"4100\"", run.Run("show " + TopBar + "/TopBar/wGold"));

            run.Click(w + "Tree");
            Assert.True(Shows(run, Hub + "Cav_CoreTree/BG/Survival", "Cost  text=\"1000\""));
            run.Click(Hub + "Cav_CoreTree/BG/Survival/Item(Clone)/Buy");
            Assert.True(Shows(run, TopBar + "/TopBar/wGold", "3100"));
            run.Click(TopBar + "/TopBar/wBack");
            // The row named Item(Clone)#2 is clicked twice before it shows Worn; WornCore 2 on the
            // server matches it.
            run.Click(w + "List/Item(Clone)#2");
            run.Click(w + "List/Item(Clone)#2");
            Assert.True(Shows(run, w + "List/Item(Clone)#2", "Worn"));
            run.Click(TopBar + "/TopBar/wBack");

            run.Click(Hub + "Cav_BackgroundLua/Main/wEnergy");
            run.Click(Pop + "Cav_PopEnergy/Buy");
            // 200 diamonds less 10 leaves 190, and energy ends at 150.
            Assert.True(Shows(run, TopBar + "/TopBar/wDiamond", "190"));

            GameServer.Player p = run.Server.GetPlayer("racer1");
            Assert.Equal(2, p.Cores[1].Star);
            Assert.Equal(2, p.Cores[1].Level);
            Assert.Equal(100, p.Cores[1].Fatigue);
            Assert.Equal(2, p.WornCore);
            Assert.Equal(150, p.Energy);
        }
    }

    [Fact]
    public void C6_EnergyThePlayerCannotAffordShowsItsTip()
    {
        // Only 5 diamonds, too few for the purchase that took 10 from racer1.
        using (GameRun run = new GameRun(server => server.SeedPlayer(new GameServer.Player
        {
            LoginId = "poor1", PlayerId = "100009", Name = "Poor", FinishedIntro = true, Named = true,
            Assets = { [1002] = 5 },
        })))
        {
            ToHub(run, "poor1");
            run.Click(Hub + "Cav_BackgroundLua/Main/wEnergy");
            run.Click(Pop + "Cav_PopEnergy/Buy");
            Assert.True(Shows(run, Pop + "Cav_TipMessage", "Not enough diamonds."));
            // Both the request log and the balance are checked, so a refusal that came only after
            // a server round trip would also fail the test.
            Assert.DoesNotContain("actId=8104", run.ServerLog);
            Assert.Equal(5, run.Server.GetPlayer("poor1").Assets[1002]);
        }
    }

    [Fact]
    public void C7_QuestsAreClaimedRefreshedAndMoveOn()
    {
        using (GameRun run = new GameRun())
        {
            ToHub(run, "racer1");
            const string w = Hub + "Cav_QuestLua/Quest/";
            run.Click(Hub + "Cav_BackgroundLua/Main/wQuest");
            // racer1 has already cleared two levels, so this achievement is complete and can be
            // claimed.
            Assert.True(Shows(run, w + "wAchieve", "First Steps: Clear 2 levels 2/2"));
            run.Click(w + "wAchieve/Grid/child1000/_Claim");
            Assert.True(Shows(run, Reward, "Gold x200"));
            run.Click(Reward + "/wOk");
            Assert.True(Shows(run, w + "wAchieve", "2/2 - Claimed"));
            // 5000 plus the 200 claimed gives 5200.
            Assert.Contains("text=\"5200\"", run.Run("show " + TopBar + "/TopBar/wGold"));

            run.Click(w + "wDaily/Grid/child1000/_Refresh");              // Daily Race out, another drawn in
            Assert.True(Shows(run, w + "wRefreshes", "2/3"));
            Assert.DoesNotContain("Daily Race", run.Run("show " + w + "wDaily"));

            run.Click(TopBar + "/TopBar/wBack");                           // a rabbit upgrade moves Daily Training on
            run.Click(Hub + "Cav_BackgroundLua/Main/wRabbit");
            run.Click(Hub + "Cav_RabbitLua/Rabbit/wUpgrade");
            Assert.True(Shows(run, Hub + "Cav_RabbitLua/Rabbit/wLevel", "Lv.2"));
            run.Click(TopBar + "/TopBar/wBack");
            run.Click(Hub + "Cav_BackgroundLua/Main/wQuest");
            // The upgrade done on the rabbit screen counts toward the daily quest, now complete at
            // 1/1.
            Assert.True(Shows(run, w + "wDaily", "Upgrade a rabbit today 1/1"));
            run.Click(w + "wDaily/Grid/child1001/_Claim");
            Assert.True(Shows(run, Reward, "Carrot x20"));

            GameServer.Player p = run.Server.GetPlayer("racer1");
            // Both claimed quests end with status 3; 100 carrots plus the 20 claimed give 120 of
            // asset 1003.
            Assert.Equal(3, p.Quests[1].Status);
            Assert.Equal(3, p.Quests[3].Status);
            Assert.Equal(120, p.Assets[1003]);
            Assert.Equal(2, p.QuestRefreshes);
        }
    }
}
