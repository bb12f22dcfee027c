// The game-server stand-in's own lists for the hub (social.xml, embedded): the gift codes and their rewards, the
// system notices, the invite boxes (the invitee level that reaches each; rewards from configDatas/inviteRewardData.xml)
// and the rewards for entering an inviter's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class Social
    {
        public sealed class GiftCode { public string Code; public List<int[]> Rewards; }
        public sealed class InviteBox { public int Id, Level; public List<int[]> Rewards; }
        public sealed class Notice { public string Title, Content, Url; public int Button; }

        public List<GiftCode> GiftCodes = new List<GiftCode>();
        public List<InviteBox> InviteBoxes = new List<InviteBox>();
        public List<int[]> RepayRewards = new List<int[]>();
        public List<Notice> Notices = new List<Notice>();

        public static Social Load(string resourcesPath, Action<string> log)
        {
            Social s = new Social();
            XElement root;
            using (Stream st = Assembly.GetExecutingAssembly().GetManifestResourceStream("social.xml"))
                root = XDocument.Load(st).Root;
            s.GiftCodes = root.Elements("giftCode").Select(e => new GiftCode { Code = (string)e.Attribute("code"), Rewards = GameData.Rewards((string)e.Attribute("rewards")) }).ToList();
            s.RepayRewards = GameData.Rewards((string)root.Element("repay").Attribute("rewards"));
            s.Notices = root.Elements("notice").Select(e => new Notice
            {
                Title = (string)e.Attribute("title"), Content = (string)e.Attribute("content"),
                Button = (int?)e.Attribute("button") ?? 0, Url = (string)e.Attribute("url") ?? "",
            }).ToList();
            string config = Path.Combine(resourcesPath ?? "", "configDatas", "inviteRewardData.xml");
            Dictionary<int, string> boxRewards = File.Exists(config)
                ? XDocument.Load(config).Root.Elements().ToDictionary(e => (int)e.Attribute("invite_box_id"), e => (string)e.Attribute("invite_ui_reward"))
                : new Dictionary<int, string>();
            if (boxRewards.Count == 0) log("config: no invite boxes in " + config);
            s.InviteBoxes = root.Elements("inviteBox").Select(e => new InviteBox
            {
                Id = (int)e.Attribute("id"), Level = (int)e.Attribute("level"),
                Rewards = GameData.Rewards(boxRewards.ContainsKey((int)e.Attribute("id")) ? boxRewards[(int)e.Attribute("id")] : ""),
            }).ToList();
            return s;
        }

    }
}
