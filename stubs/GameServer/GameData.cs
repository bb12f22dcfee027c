// The game-server stand-in's view of the config: the ids it sends (rabbits, avatars, chapters, levels, items, cores,
// quests, system unlocks, start items), read at start from the same config XML as the client (configDatas/*.xml).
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
        public sealed class Level { public int Id, ChapterId, VitCost; public string UiReward; }
        public sealed class Chapter { public int Id, RewardRankS; public string UiReward; }
        public sealed class Region { public int Id, LevelIdStart, FriendStar, LevelStar; }

        public readonly List<Rabbit> Rabbits = new List<Rabbit>();
        public readonly List<int[]> Avatars = new List<int[]>();      // (avatar id, rabbit id)
        public readonly List<int> Chapters = new List<int>();
        public readonly List<Chapter> ChapterRows = new List<Chapter>();
        public readonly List<Region> Regions = new List<Region>();      // by region id = chapter id (ChapterInfo.InitWithData)
        public readonly List<Level> Levels = new List<Level>();
        public readonly HashSet<int> Items = new HashSet<int>();
        public readonly List<int[]> Cores = new List<int[]>();        // (core id, default star)
        public readonly List<int> Quests = new List<int>();
        public readonly List<int> SystemUnlocks = new List<int>();
        public readonly List<int> StartItems = new List<int>();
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
            {
                d.Chapters.Add(Int(e, "chapter_id"));
                d.ChapterRows.Add(new Chapter { Id = Int(e, "chapter_id"), RewardRankS = Int(e, "reward_rank_s_count"), UiReward = (string)e.Attribute("chapter_ui_reward") });
            }
            foreach (XElement e in Rows(dir, "levelRegionData.xml", log))
                d.Regions.Add(new Region { Id = Int(e, "region_id"), LevelIdStart = Int(e, "region_level_id_start"), FriendStar = Int(e, "region_friend_star"), LevelStar = Int(e, "region_level_star") });
            foreach (XElement e in Rows(dir, "LevelData.xml", log))
                d.Levels.Add(new Level { Id = Int(e, "level_id"), ChapterId = Int(e, "chapter_id"), VitCost = Int(e, "level_vit_cost"), UiReward = (string)e.Attribute("level_ui_reward") });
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
            if (!d.Levels.Any(l => l.Id == d.IntroLevel))
            {
                Level intro = d.Levels.FirstOrDefault(l => l.ChapterId == 0);
                if (intro != null) d.IntroLevel = intro.Id;
            }
            return d;
        }

        public IEnumerable<Level> LevelsOf(int chapterId) { return Levels.Where(l => l.ChapterId == chapterId); }

        public IEnumerable<int> AvatarsOf(int rabbitId) { return Avatars.Where(a => a[1] == rabbitId).Select(a => a[0]); }

        public Level LevelById(int id) { return Levels.FirstOrDefault(l => l.Id == id); }

        public Region RegionOf(int chapterId) { return Regions.FirstOrDefault(r => r.Id == chapterId); }

        /// <summary>A config reward list "type_id_num,..." as (type, id, num) triples.</summary>
        public static List<int[]> Rewards(string list)
        {
            return (list ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(r => r.Split('_').Select(int.Parse).ToArray()).Where(r => r.Length == 3).ToList();
        }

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

        private static int Int(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            int v;
            return a != null && int.TryParse(a.Value.Trim(), out v) ? v : 0;
        }
    }
}
