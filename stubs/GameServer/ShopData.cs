// The game-server stand-in's own shop tables (shop.xml, embedded): the lottery's prices, free draws and prize pools,
// the diamond list, and the sign-in book's cumulative rewards; the rest of the shop reads the config (GameData.cs).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace GameServer
{
    public sealed class ShopData
    {
        public sealed class Prize { public string Pool, Reward; public int Weight; }
        public sealed class Diamond { public int PayId, Diamonds, Free, Rmb; public string PayCode, Icon; }
        public sealed class SignLong { public int Days, Num; public string Item; }

        public int LuckType, GoldCost, GoldTenCost, DiamondCost, DiamondTenCost, GoldFreeSeconds, DiamondFreeSeconds, GoldFreeMax;
        public readonly List<Prize> Prizes = new List<Prize>();
        public readonly List<Diamond> Diamonds = new List<Diamond>();
        public readonly List<SignLong> SignLongs = new List<SignLong>();

        public static ShopData Load()
        {
            XElement root;
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("shop.xml"))
                root = XDocument.Load(s).Root;
            XElement l = root.Element("lottery");
            ShopData d = new ShopData
            {
                LuckType = (int)l.Attribute("luckType"), GoldCost = (int)l.Attribute("goldCost"), GoldTenCost = (int)l.Attribute("goldTenCost"),
                DiamondCost = (int)l.Attribute("diamondCost"), DiamondTenCost = (int)l.Attribute("diamondTenCost"),
                GoldFreeSeconds = (int)l.Attribute("goldFreeSeconds"), DiamondFreeSeconds = (int)l.Attribute("diamondFreeSeconds"),
                GoldFreeMax = (int)l.Attribute("goldFreeMax"),
            };
            d.Prizes.AddRange(l.Elements("prize").Select(e => new Prize { Pool = (string)e.Attribute("pool"), Reward = (string)e.Attribute("reward"), Weight = (int)e.Attribute("weight") }));
            d.Diamonds.AddRange(root.Elements("diamond").Select(e => new Diamond
            {
                PayId = (int)e.Attribute("payId"), Diamonds = (int)e.Attribute("diamonds"), Free = (int)e.Attribute("free"), Rmb = (int)e.Attribute("rmb"),
                PayCode = (string)e.Attribute("payCode"), Icon = (string)e.Attribute("icon"),
            }));
            d.SignLongs.AddRange(root.Elements("signLong").Select(e => new SignLong { Days = (int)e.Attribute("days"), Item = (string)e.Attribute("item"), Num = (int)e.Attribute("num") }));
            return d;
        }
    }
}
