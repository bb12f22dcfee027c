// The game-server stand-in's own platform tables (platform.xml, embedded): the GalleTec web service's video-ad offers,
// daily jobs and Facebook rewards, and the share rewards of 6305.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class Platform
    {
        public sealed class Ad { public string RewardId; public int[] Reward; public int Daily, Hours; }
        public sealed class Job { public string Event; public int Times; public int[] Reward; }

        public readonly List<Ad> Ads = new List<Ad>();
        public readonly List<Job> Jobs = new List<Job>();
        public List<int[]> FirstShare, DailyShare, FacebookLink, Invite;
        public int DailyShares, MaxInvites, MaxFriends, RecallStamina;

        public static Platform Load()
        {
            XElement root;
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("platform.xml"))
                root = XDocument.Load(s).Root;
            Platform d = new Platform();
            d.Ads.AddRange(root.Elements("ad").Select(e => new Ad
            {
                RewardId = (string)e.Attribute("rewardId"), Reward = GameData.Rewards((string)e.Attribute("reward"))[0],
                Daily = (int)e.Attribute("daily"), Hours = (int)e.Attribute("hours"),
            }));
            d.Jobs.AddRange(root.Elements("job").Select(e => new Job
            {
                Event = (string)e.Attribute("event"), Times = (int)e.Attribute("times"), Reward = GameData.Rewards((string)e.Attribute("reward"))[0],
            }));
            XElement share = root.Element("share"), fb = root.Element("facebook");
            d.FirstShare = GameData.Rewards((string)share.Attribute("first"));
            d.DailyShare = GameData.Rewards((string)share.Attribute("daily"));
            d.DailyShares = (int)share.Attribute("dailyTimes");
            d.FacebookLink = GameData.Rewards((string)fb.Attribute("link"));
            d.Invite = GameData.Rewards((string)fb.Attribute("invite"));
            d.MaxInvites = (int)fb.Attribute("maxInvites");
            d.MaxFriends = (int)fb.Attribute("maxFriends");
            d.RecallStamina = (int)fb.Attribute("recall");
            return d;
        }
    }
}
