// The game-server stand-in's view of the config: the ids it sends (rabbits, avatars, chapters, levels, items, cores,
// quests, system unlocks, start items), the prices, pieces and rewards of the collection, the shop's rows (mall, store
// packages, VIP ships, sign-in and QQ rewards, travel) and the modes' rows (start item prices, ladder layers and shop,
// score rewards), read at start from the same config XML as the client
// (configDatas/*.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class GameData
    {
        public sealed class Rabbit { public int Id, DefaultAvId, MaxLv, ChipId; }
        public sealed class Level { public int Id, ChapterId, VitCost; public string UiReward, Wp; }
        public sealed class Chapter { public int Id, RewardRankS; public string UiReward; }
        public sealed class Region { public int Id, LevelIdStart, FriendStar, LevelStar; }
        /// <summary>An avatar: its price (item code, amount; afterunlock_price) and its attributes (attribute id, value).</summary>
        public sealed class Avatar { public int Id, RabbitId, PriceCode, Price, TicketPrice; public List<int[]> Attributes; }
        /// <summary>A bag item: item_add_num (of a rabbit's piece: the pieces that summon the rabbit).</summary>
        public sealed class Item { public int Id, AddNum; }
        public sealed class Equip { public int Id, ChipId, ChipCount; public List<int[]> Attributes; }
        /// <summary>A core; Stars: per star (1-based) the pieces to reach the next star and the gold per durability point.</summary>
        public sealed class Core { public int Id, PreviousId, ChipId, ChipCount, GoldCost, DiamondCost, DefaultStar; public List<int[]> Properties, Stars = new List<int[]>(); }
        /// <summary>A quest: task_type (1 achievement, 2 daily), task_target (kind, count), task_ui_reward (type, id, num).</summary>
        public sealed class Task { public int Id, Type, Target, Count, Weight; public int[] Reward; }
        /// <summary>A mall good (shopData) or store package (storeData): the reward "type_id_num", the price item and amount.</summary>
        public sealed class Good { public int Id, Type, PriceItem, Price; public string Reward; public bool Special; }
        public sealed class Ship { public int Id, Price, Days; }
        public sealed class Tencent { public int Id, Type, Level; public string Reward; }
        /// <summary>A trip (travelData): its length in seconds, gold, equip stones and experience per rabbit, the extra reward.</summary>
        public sealed class Travel { public int Id, Seconds, BaseGold, BaseStone, BaseExp; public float GoldRate, StoneRate, ExpRate; public string Reward; }

        /// <summary>A level's race rules: its three star targets ("targetId_value"), the gold it can give and its
        /// first-clear rewards ("type_id_num" items).</summary>
        public sealed class LevelRace { public string[] Targets; public int MaxCoin; public string FirstReward; }

        /// <summary>A ladder layer (ladderLevelData): type 2 is the king layer (a score, no stars); the stars that lift a
        /// player to the next layer, whether a loss costs a star, and the treasure of reaching it (ladder_ui_level_reward).</summary>
        public sealed class Ladder { public int Id, Type, Stars; public bool LoseStar; public string Reward; }
        /// <summary>A ladder shop row: what it gives ("type_id_num"), its price in ladder points (carrots) and the layer
        /// it needs (unlock_condition "1_layer").</summary>
        public sealed class LadderShop { public int Id, Price, NeedLayer; public string Item; }
        /// <summary>A score reward tier (score_type: a treasure space type or a piece run's rabbit id; above score_min,
        /// below score_max or -1 for no top).</summary>
        public sealed class ScoreReward { public int Type, Min, Max; public string Reward; }

        public readonly List<Rabbit> Rabbits = new List<Rabbit>();
        /// <summary>The devil who races the player in the intro race (rabbit 15, whose boss effects the race code
        /// keeps): no player's rabbit.</summary>
        public const int DevilId = 15;
        public Rabbit Devil;
        public readonly List<Avatar> Avatars = new List<Avatar>();
        public readonly List<int> Chapters = new List<int>();
        public readonly List<Chapter> ChapterRows = new List<Chapter>();
        public readonly List<Region> Regions = new List<Region>();      // by region id = chapter id (ChapterInfo.InitWithData)
        public readonly List<Level> Levels = new List<Level>();
        public readonly Dictionary<int, Item> Items = new Dictionary<int, Item>();
        public readonly List<Equip> Equips = new List<Equip>();
        public readonly List<Core> Cores = new List<Core>();
        public readonly List<Task> Quests = new List<Task>();
        public readonly List<int> SystemUnlocks = new List<int>();
        public readonly List<int> StartItems = new List<int>();
        /// <summary>Start item prices by start item id: (item code, amount) of start_item_price; (0, 0) for the treasure
        /// (start_item_type 3), priced by the race mode.</summary>
        public readonly Dictionary<int, int[]> StartItemPrices = new Dictionary<int, int[]>();
        public readonly List<Ladder> Ladders = new List<Ladder>();
        public readonly List<LadderShop> LadderShops = new List<LadderShop>();
        public readonly List<ScoreReward> ScoreRewards = new List<ScoreReward>();
        public readonly Dictionary<int, LevelRace> Races = new Dictionary<int, LevelRace>();
        public readonly List<Good> Mall = new List<Good>();
        public readonly List<Good> Store = new List<Good>();
        public readonly List<Ship> Ships = new List<Ship>();
        /// <summary>The daily sign-in rewards, day by day ("type_id_num").</summary>
        public readonly List<string> Signs = new List<string>();
        public readonly List<Tencent> Tencents = new List<Tencent>();
        public readonly List<Travel> Travels = new List<Travel>();
        public readonly List<int[]> TravelCities = new List<int[]>();  // (city id, experience to reach it), in order
        /// <summary>The intro ("show level") race: 4001 (data contract) or else the first level of no chapter.</summary>
        public int IntroLevel = 4001;

        public static GameData Load(string resourcesPath, Action<string> log)
        {
            GameData d = new GameData();
            string dir = Path.Combine(resourcesPath ?? "", "configDatas");
            foreach (XElement e in Rows(dir, "rabbitBaseData.xml", log))
            {
                Rabbit r = new Rabbit { Id = Int(e, "rabbit_id"), DefaultAvId = Int(e, "default_av_id"), MaxLv = Int(e, "max_lvl"), ChipId = Int(e, "rabbit_chip_id") };
                if (r.Id == DevilId) d.Devil = r;
                else d.Rabbits.Add(r);
            }
            foreach (XElement e in Rows(dir, "rabbitAvatarData.xml", log))
            {
                int[] price = Ints((string)e.Attribute("afterunlock_price"), '_');
                d.Avatars.Add(new Avatar { Id = Int(e, "avat_id"), RabbitId = Int(e, "rabbit_id"), PriceCode = price.Length == 2 ? price[0] : 0,
                    Price = price.Length == 2 ? price[1] : 0, TicketPrice = Int(e, "unlock_ticket_price"), Attributes = Pairs((string)e.Attribute("avat_attribute")) });
            }
            foreach (XElement e in Rows(dir, "ChapterData.xml", log))
            {
                d.Chapters.Add(Int(e, "chapter_id"));
                d.ChapterRows.Add(new Chapter { Id = Int(e, "chapter_id"), RewardRankS = Int(e, "reward_rank_s_count"), UiReward = (string)e.Attribute("chapter_ui_reward") });
            }
            foreach (XElement e in Rows(dir, "levelRegionData.xml", log))
                d.Regions.Add(new Region { Id = Int(e, "region_id"), LevelIdStart = Int(e, "region_level_id_start"), FriendStar = Int(e, "region_friend_star"), LevelStar = Int(e, "region_level_star") });
            foreach (XElement e in Rows(dir, "LevelData.xml", log))
                d.Levels.Add(new Level { Id = Int(e, "level_id"), ChapterId = Int(e, "chapter_id"), VitCost = Int(e, "level_vit_cost"), UiReward = (string)e.Attribute("level_ui_reward"),
                    Wp = (string)e.Attribute("level_wp") });
            foreach (XElement e in Rows(dir, "itemData.xml", log))
                d.Items[Int(e, "item_id")] = new Item { Id = Int(e, "item_id"), AddNum = Int(e, "item_add_num") };
            foreach (XElement e in Rows(dir, "equipBaseData.xml", log))
                d.Equips.Add(new Equip { Id = Int(e, "equip_id"), ChipId = Int(e, "equip_chip_id"), ChipCount = Int(e, "equip_chip_count"), Attributes = Pairs((string)e.Attribute("equip_attribute")) });
            foreach (XElement e in Rows(dir, "coreBaseData.xml", log))
                d.Cores.Add(new Core { Id = Int(e, "core_id"), PreviousId = Int(e, "previous_id"), ChipId = Int(e, "core_chip_id"), ChipCount = Int(e, "core_chip_count"),
                    GoldCost = Int(e, "gold_cost"), DiamondCost = Int(e, "diamon_cost"), DefaultStar = Math.Max(1, Int(e, "core_default_star")),
                    Properties = Pairs((string)e.Attribute("default_property")) });
            foreach (XElement e in Rows(dir, "coreStarData.xml", log))
            {
                Core core = d.Cores.FirstOrDefault(c => c.Id == Int(e, "core_id"));
                if (core != null) core.Stars.Add(new[] { Int(e, "upgrade_chip_count"), Int(e, "repair_coin_cost") });
            }
            foreach (XElement e in Rows(dir, "taskData.xml", log))
            {
                int[] target = Ints((string)e.Attribute("task_target"), '_');
                d.Quests.Add(new Task { Id = Int(e, "task_id"), Type = Int(e, "task_type"), Target = target[0], Count = target.Length > 1 ? target[1] : 1,
                    Weight = Int(e, "task_weight"), Reward = Ints((string)e.Attribute("task_ui_reward"), '_') });
            }
            foreach (XElement e in Rows(dir, "systemUnlockData.xml", log))
                d.SystemUnlocks.Add(Int(e, "unlock_system_id"));
            foreach (XElement e in Rows(dir, "startItemData.xml", log))
            {
                d.StartItems.Add(Int(e, "start_item_id"));
                int[] price = Ints((string)e.Attribute("start_item_price"), '_');
                d.StartItemPrices[Int(e, "start_item_id")] = Int(e, "start_item_type") != 3 && price.Length == 2 ? price : new[] { 0, 0 };
            }
            foreach (XElement e in Rows(dir, "ladderLevelData.xml", log))
                d.Ladders.Add(new Ladder { Id = Int(e, "ladder_id"), Type = Int(e, "ladder_type"), Stars = Int(e, "ladder_level_star"),
                    LoseStar = Int(e, "ladder_is_lose_star") == 1, Reward = (string)e.Attribute("ladder_ui_level_reward") });
            foreach (XElement e in Rows(dir, "ladderStoreData.xml", log))
            {
                int[] need = Ints((string)e.Attribute("unlock_condition"), '_');
                d.LadderShops.Add(new LadderShop { Id = Int(e, "ladder_store_id"), Price = Int(e, "ladder_item_price"),
                    NeedLayer = need.Length == 2 ? need[1] : 0, Item = (string)e.Attribute("ladder_conver_item") });
            }
            foreach (XElement e in Rows(dir, "scoreRewardData.xml", log))
                d.ScoreRewards.Add(new ScoreReward { Type = Int(e, "score_type"), Min = Int(e, "score_min"), Max = Int(e, "score_max"),
                    Reward = (string)e.Attribute("score_ui_reward") });
            foreach (XElement e in Rows(dir, "LevelData.xml", log))
                d.Races[Int(e, "level_id")] = new LevelRace
                {
                    Targets = new[] { "level_one_target", "level_two_target", "level_three_target" }.Select(a => (string)e.Attribute(a) ?? "").ToArray(),
                    MaxCoin = Int(e, "level_max_coin"),
                    FirstReward = (string)e.Attribute("level_ui_reward") ?? "",
                };
            foreach (XElement e in Rows(dir, "shopData.xml", log))
            {
                string[] price = ((string)e.Attribute("shop_item_price")).Split('_');
                d.Mall.Add(new Good
                {
                    Id = Int(e, "shop_id"), Reward = (string)e.Attribute("shop_item"), PriceItem = int.Parse(price[0]), Price = int.Parse(price[1]),
                    Special = Int(e, "shop_item_is_special") == 1,
                });
            }
            foreach (XElement e in Rows(dir, "storeData.xml", log))
            {
                string[] price = ((string)e.Attribute("store_item_price")).Split('_');
                d.Store.Add(new Good { Id = Int(e, "store_id"), Type = Int(e, "store_type"), Reward = (string)e.Attribute("store_item"), PriceItem = int.Parse(price[0]), Price = int.Parse(price[1]) });
            }
            foreach (XElement e in Rows(dir, "shipData.xml", log))
                d.Ships.Add(new Ship { Id = Int(e, "ship_id"), Price = Int(e, "ship_price"), Days = Int(e, "ship_duration") });
            foreach (XElement e in Rows(dir, "signData.xml", log))
                d.Signs.Add((string)e.Attribute("sign_ui_reward"));
            foreach (XElement e in Rows(dir, "vipTencentRewardData.xml", log))
                d.Tencents.Add(new Tencent { Id = Int(e, "tencent_id"), Type = Int(e, "tencent_type"), Level = Int(e, "tencent_level"), Reward = (string)e.Attribute("ui_reward") });
            foreach (XElement e in Rows(dir, "travelData.xml", log))
                d.Travels.Add(new Travel
                {
                    Id = Int(e, "travel_id"), Seconds = Int(e, "travel_time"), BaseGold = Int(e, "travel_base_gold"), BaseStone = Int(e, "travel_base_stone"),
                    BaseExp = Int(e, "travel_base_exp"), GoldRate = Float(e, "travel_gold_rate"), StoneRate = Float(e, "travel_stone_rate"),
                    ExpRate = Float(e, "travel_exp_rate"), Reward = (string)e.Attribute("travel_ui_reward"),
                });
            foreach (XElement e in Rows(dir, "travelCityData.xml", log))
                d.TravelCities.Add(new[] { Int(e, "travel_city_id"), Int(e, "travel_city_exp") });
            if (!d.Levels.Any(l => l.Id == d.IntroLevel))
            {
                Level intro = d.Levels.FirstOrDefault(l => l.ChapterId == 0);
                if (intro != null) d.IntroLevel = intro.Id;
            }
            return d;
        }

        public IEnumerable<Level> LevelsOf(int chapterId) { return Levels.Where(l => l.ChapterId == chapterId); }

        public Level LevelById(int id) { return Levels.FirstOrDefault(l => l.Id == id); }

        public Region RegionOf(int chapterId) { return Regions.FirstOrDefault(r => r.Id == chapterId); }

        /// <summary>A config reward list "type_id_num,..." as (type, id, num) triples.</summary>
        public static List<int[]> Rewards(string list)
        {
            return (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(r => r.Split('_').Select(int.Parse).ToArray()).Where(r => r.Length == 3).ToList();
        }

        public Rabbit RabbitById(int id) { return Rabbits.FirstOrDefault(r => r.Id == id); }

        public IEnumerable<Avatar> AvatarsOf(int rabbitId) { return Avatars.Where(a => a.RabbitId == rabbitId); }

        public Core CoreById(int id) { return Cores.FirstOrDefault(c => c.Id == id); }

        /// <summary>"a_b,c_d" as (a, b), (c, d); "a,b" lists as parsed by Ints.</summary>
        private static List<int[]> Pairs(string list)
        {
            return (list ?? "").Split(',').Select(p => Ints(p, '_')).Where(p => p.Length == 2).ToList();
        }

        private static int[] Ints(string list, char sep)
        {
            int v;
            return (list ?? "").Split(sep).Where(x => int.TryParse(x.Trim(), out v)).Select(x => int.Parse(x.Trim())).ToArray();
        }

        private static IEnumerable<XElement> Rows(string dir, string file, Action<string> log)
        {
            string path = Path.Combine(dir, file);
            if (!File.Exists(path))
            {
                log("config: no " + path);
                return new XElement[0];
            }
            return XDocument.Load(path).Root.Elements().ToList();
        }

        private static float Float(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            float v;
            return a != null && float.TryParse(a.Value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : 0;
        }

        private static int Int(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            int v;
            return a != null && int.TryParse(a.Value.Trim(), out v) ? v : 0;
        }
    }
}
