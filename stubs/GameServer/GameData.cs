// The game-server stand-in's view of the config: the ids it sends (rabbits, avatars, chapters, levels, items, cores,
// quests, system unlocks, start items) and the shop's rows (mall, store packages, VIP ships, sign-in and QQ rewards,
// travel), read at start from the same config XML as the client (configDatas/*.xml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class GameData
    {
        public sealed class Rabbit { public int Id, DefaultAvId, MaxLv; }
        public sealed class Level { public int Id, ChapterId, VitCost; }
        /// <summary>A mall good (shopData) or store package (storeData): the reward "type_id_num", the price item and amount.</summary>
        public sealed class Good { public int Id, Type, PriceItem, Price; public string Reward; public bool Special; }
        public sealed class Ship { public int Id, Price, Days; }
        public sealed class Tencent { public int Id, Type, Level; public string Reward; }
        /// <summary>A trip (travelData): its length in seconds, gold, equip stones and experience per rabbit, the extra reward.</summary>
        public sealed class Travel { public int Id, Seconds, BaseGold, BaseStone, BaseExp; public float GoldRate, StoneRate, ExpRate; public string Reward; }

        public readonly List<Rabbit> Rabbits = new List<Rabbit>();
        public readonly List<int[]> Avatars = new List<int[]>();      // (avatar id, rabbit id)
        public readonly List<int> Chapters = new List<int>();
        public readonly List<Level> Levels = new List<Level>();
        public readonly HashSet<int> Items = new HashSet<int>();
        public readonly List<int[]> Cores = new List<int[]>();        // (core id, default star)
        public readonly List<int> Quests = new List<int>();
        public readonly List<int> SystemUnlocks = new List<int>();
        public readonly List<int> StartItems = new List<int>();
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
                d.Rabbits.Add(new Rabbit { Id = Int(e, "rabbit_id"), DefaultAvId = Int(e, "default_av_id"), MaxLv = Int(e, "max_lvl") });
            foreach (XElement e in Rows(dir, "rabbitAvatarData.xml", log))
                d.Avatars.Add(new[] { Int(e, "avat_id"), Int(e, "rabbit_id") });
            foreach (XElement e in Rows(dir, "ChapterData.xml", log))
                d.Chapters.Add(Int(e, "chapter_id"));
            foreach (XElement e in Rows(dir, "LevelData.xml", log))
                d.Levels.Add(new Level { Id = Int(e, "level_id"), ChapterId = Int(e, "chapter_id"), VitCost = Int(e, "level_vit_cost") });
            foreach (XElement e in Rows(dir, "itemData.xml", log))
                d.Items.Add(Int(e, "item_id"));
            foreach (XElement e in Rows(dir, "coreBaseData.xml", log))
                d.Cores.Add(new[] { Int(e, "core_id"), Math.Max(1, Int(e, "core_default_star")) });
            foreach (XElement e in Rows(dir, "taskData.xml", log))
                d.Quests.Add(Int(e, "task_id"));
            foreach (XElement e in Rows(dir, "systemUnlockData.xml", log))
                d.SystemUnlocks.Add(Int(e, "unlock_system_id"));
            foreach (XElement e in Rows(dir, "startItemData.xml", log))
                d.StartItems.Add(Int(e, "start_item_id"));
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

        public IEnumerable<int> AvatarsOf(int rabbitId) { return Avatars.Where(a => a[1] == rabbitId).Select(a => a[0]); }

        public Rabbit RabbitById(int id) { return Rabbits.FirstOrDefault(r => r.Id == id); }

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
