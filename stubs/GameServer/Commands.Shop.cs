// The game-server stand-in's shop replies (C8-C14): the check-in push 6100 and claim 6101, QQ check-in 1015/1016,
// lottery 5200/5201, mall 2002/2003, diamond list 2001 and store packages 6200, VIP ship 1010, travel 5101-5104.
// Prices, rewards and odds come from the config rows (GameData.cs) and the stand-in's own tables (shop.xml); what the
// player cannot pay is refused (byte 0) with a 9000 GameAlert naming the client's own word (tip_gold_error, ...).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private ShopData _shop;
        /// <summary>The player who logged in last: the local user of the GalleTec stand-in (GalleTec.cs).</summary>
        private Player _lastLogin;

        private ShopData Shop { get { return _shop ?? (_shop = ShopData.Load()); } }

        private List<Frame> ShopCommand(int actId, NameValueCollection form)
        {
            Player p = ById(form["userId"]);
            switch (actId)
            {
                case 2000: return p == null ? null : One(PlayerAsset(p));   // PlayerAsset refresh (after a GalleTec sign-in)
                case 6101: return CheckInReward(p);
                case 1015: return QQCheckIn(p);
                case 1016: return QQCheckInClaim(p, Int(form["id"]));
                case 5200: return One(Lottery(p));
                case 5201: return LotteryDraw(p, Int(form["randomType"]));
                case 2002: return MallTab(p, Int(form["tabCode"]));
                case 2003: return MallBuy(p, Int(form["tabCode"]), Int(form["shopId"]));
                case 2001: return DiamondList();
                case 6200: return StoreBuy(p, Int(form["storeCode"]));
                case 1010: return BuyVip(p, Int(form["vipCode"]));
                case 5101: return Travel(p);
                case 5102: return TravelFriends(p);
                case 5103: return TravelBegin(p, form);
                case 5104: return Postcards(p);
                default: return null;
            }
        }


        private static string LackWord(int item) { return item == 1002 ? "tip_diamond_error" : item == 1001 ? "tip_gold_error" : "tip_need_stone"; }

        private static int Has(Player p, int item) { int n; return p.Assets.TryGetValue(item, out n) ? n : 0; }

        private static void Gain(Player p, int item, int num) { p.Assets[item] = Has(p, item) + num; }

        private static bool Pay(Player p, int item, int amount)
        {
            if (Has(p, item) < amount) return false;
            p.Assets[item] = Has(p, item) - amount;
            return true;
        }

        // 5000 RewardList: short n x (byte type, ...) as ResourceManager.HanlderRewardContentFromSrv reads them: gold 1,
        // diamonds 2, items 5, carrots 9, equip stones 14, endless keys 19: int id, int num; a rabbit 8: int id, its state;
        // an avatar 7: int rabbit, int avatar, byte 0 (no time limit); a core 13: int id, byte 1 (not owned before), int
        // star, its level. The player gets each "type_id_num".
        private Frame Rewards(Player p, IList<string> rewards)
        {
            Frame f = new Frame(5000).Short(rewards.Count);
            foreach (string reward in rewards)
            {
                string[] r = reward.Split('_');
                int type = int.Parse(r[0]), id = int.Parse(r[1]), num = int.Parse(r[2]);
                f.Byte(type);
                if (type == 8)
                {
                    GameData.Rabbit rabbit = _data.RabbitById(id);
                    p.Rabbits[id] = new Player.OwnedRabbit { Avatar = rabbit.DefaultAvId, Avatars = { rabbit.DefaultAvId } };
                    RabbitState(f.Int(id), p, rabbit);
                }
                else if (type == 7)
                {
                    GameData.Avatar av = _data.Avatars.First(a => a.Id == id);
                    p.Rabbits[av.RabbitId].Avatars.Add(id);
                    f.Int(av.RabbitId).Int(id).Byte(0);
                }
                else if (type == 13)
                {
                    GameData.Core core = _data.CoreById(id);
                    p.Cores[id] = new Player.OwnedCore { Star = core.DefaultStar };
                    CoreLevel(f.Int(id).Byte(1).Int(core.DefaultStar), core, 1);
                }
                else
                {
                    f.Int(id).Int(num);
                    Gain(p, id, num);
                }
            }
            return f;
        }

        /// <summary>Whether the player can take the reward "type_id_num": a rabbit, core or avatar not owned yet (an avatar of
        /// a rabbit owned).</summary>
        private bool CanTake(Player p, string reward)
        {
            string[] r = reward.Split('_');
            int type = int.Parse(r[0]), id = int.Parse(r[1]);
            if (type == 8 || type == 13) return !Owns(p, reward);
            if (type != 7) return true;
            GameData.Avatar av = _data.Avatars.FirstOrDefault(a => a.Id == id);
            return av != null && p.Rabbits.ContainsKey(av.RabbitId) && !Owns(p, reward);
        }

        /// <summary>The player holds this rabbit (8), avatar (7) or core (13).</summary>
        private bool Owns(Player p, string reward)
        {
            string[] r = reward.Split('_');
            int type = int.Parse(r[0]), id = int.Parse(r[1]);
            if (type == 8) return p.Rabbits.ContainsKey(id);
            if (type == 13) return p.Cores.ContainsKey(id);
            GameData.Avatar av = type == 7 ? _data.Avatars.FirstOrDefault(a => a.Id == id) : null;
            return av != null && p.Rabbits.ContainsKey(av.RabbitId) && p.Rabbits[av.RabbitId].Avatars.Contains(id);
        }

        // ---- C8 sign-in: one sign-in book per player (Player.SignedDays), kept by the GalleTec stand-in ----

        private static bool SignedToday(Player p) { return p.SignedDays.Count > 0 && p.SignedDays[p.SignedDays.Count - 1] == DateTime.Today; }

        /// <summary>The cycle day (signData row) of today's sign-in: the next one, or today's once signed.</summary>
        private int SignIndex(Player p) { return (p.SignedDays.Count - (SignedToday(p) ? 1 : 0)) % Math.Max(1, _data.Signs.Count); }

        /// <summary>Signs today: the day's reward and, on reaching a cumulative target, that one too; null when signed already.</summary>
        private List<string> SignToday(Player p)
        {
            if (SignedToday(p) || _data.Signs.Count == 0) return null;
            List<string> rewards = new List<string> { _data.Signs[SignIndex(p)] };
            p.SignedDays.Add(DateTime.Today);
            foreach (ShopData.SignLong l in Shop.SignLongs.Where(l => l.Days == p.SignedDays.Count))
                rewards.Add(l.Item + "_" + l.Num);
            return rewards;
        }

        // 6100 CheckInPush (login): short days in the cycle, short today's index, short days left in it, byte 1 = not
        // signed today (the hub then asks GalleTec and pops the sign-in window).
        private Frame CheckInPush(Player p)
        {
            int total = _data.Signs.Count, index = SignIndex(p);
            return new Frame(6100).Short(total).Short(index).Short(total - index - 1).Byte(SignedToday(p) ? 0 : 1);
        }

        // 6101 CheckInReward (signs today in the same book): byte 1 + the rewards (5000); byte 0 when signed already.
        private List<Frame> CheckInReward(Player p)
        {
            List<string> rewards = p == null ? null : SignToday(p);
            if (rewards == null) return One(new Frame(6101).Byte(0));
            return new List<Frame> { new Frame(6101).Byte(1), Rewards(p, rewards), PlayerAsset(p) };
        }

        // ---- C9 QQ check-in and blue VIP gifts (vipTencentRewardData: type 1 daily by level, 2 luxe, 3 annual, 4 once) ----

        private bool QQCanClaim(Player p, GameData.Tencent t)
        {
            DateTime on;
            switch (t.Type)
            {
                case 1: return t.Level == p.QQVipLevel && !(p.QQClaimedOn.TryGetValue(t.Id, out on) && on == DateTime.Today);
                case 2: return p.QQVipSuper && !(p.QQClaimedOn.TryGetValue(t.Id, out on) && on == DateTime.Today);
                case 3: return p.QQVipYear && !(p.QQClaimedOn.TryGetValue(t.Id, out on) && on == DateTime.Today);
                default: return !p.QQClaimed.Contains(t.Id);
            }
        }

        private bool QQCanClaim(Player p, int type) { return _data.Tencents.Any(t => t.Type == type && QQCanClaim(p, t)); }

        // 1015 QQCheckInEnter: byte 1, byte 1 (states follow), byte once-gift claimable, byte annual member [+ byte
        // claimable], byte super member [+ byte claimable], int QQ VIP level, byte today's daily gift claimable.
        private List<Frame> QQCheckIn(Player p)
        {
            if (p == null) return One(new Frame(1015).Byte(0));
            Frame f = new Frame(1015).Byte(1).Byte(1).Byte(QQCanClaim(p, 4) ? 1 : 0);
            f.Byte(p.QQVipYear ? 1 : 0);
            if (p.QQVipYear) f.Byte(QQCanClaim(p, 3) ? 1 : 0);
            f.Byte(p.QQVipSuper ? 1 : 0);
            if (p.QQVipSuper) f.Byte(QQCanClaim(p, 2) ? 1 : 0);
            return One(f.Int(p.QQVipLevel).Byte(QQCanClaim(p, 1) ? 1 : 0));
        }

        // 1016 QQCheckInGetRwd (id: tencent id): byte 1, int id, then the gift (5000); byte 0 when it is not the player's.
        private List<Frame> QQCheckInClaim(Player p, int id)
        {
            GameData.Tencent t = _data.Tencents.FirstOrDefault(x => x.Id == id);
            if (p == null || t == null || !QQCanClaim(p, t)) return One(new Frame(1016).Byte(0));
            if (t.Type == 4) p.QQClaimed.Add(t.Id);
            else p.QQClaimedOn[t.Id] = DateTime.Today;
            return new List<Frame> { new Frame(1016).Byte(1).Int(id), Rewards(p, t.Reward.Split(',')), PlayerAsset(p) };
        }

        /// <summary>The login's blue VIP flag: a QQ gift waits.</summary>
        private bool QQGiftWaits(Player p) { return _data.Tencents.Any(t => QQCanClaim(p, t)); }

        // ---- C10 lottery ----

        private static long MsLeft(DateTime at) { return Math.Max(0, (long)(at - DateTime.Now).TotalMilliseconds); }

        private int GoldFreeLeft(Player p) { return p.GoldFreeDay == DateTime.Today ? Shop.GoldFreeMax - p.GoldFreeUsed : Shop.GoldFreeMax; }

        // 5200 GetLottery: byte 1, int lucky item (chestActiveData), int gold x1 / x10 and diamond x1 / x10 prices, long ms to
        // the free gold draw, long ms to the free diamond draw, int free gold draws left today, int free gold draws a day.
        private Frame Lottery(Player p)
        {
            if (p == null) return new Frame(5200).Byte(0);
            ShopData s = Shop;
            return new Frame(5200).Byte(1).Int(s.LuckType).Int(s.GoldCost).Int(s.GoldTenCost).Int(s.DiamondCost).Int(s.DiamondTenCost)
                .Long(MsLeft(p.GoldFreeAt)).Long(MsLeft(p.DiamondFreeAt)).Int(GoldFreeLeft(p)).Int(s.GoldFreeMax);
        }

        // 5201 BuyLottery (randomType: 1 gold x1, 2 gold x10, 3 diamond x1, 4 diamond x10): byte 1, then the prizes (5000),
        // drawn by weight from the gold or diamond pool; a single draw is free when its timer has run out (gold: while free
        // draws are left today). Refused with tip_gold_error / tip_diamond_error when the player cannot pay.
        private List<Frame> LotteryDraw(Player p, int type)
        {
            if (p == null || type < 1 || type > 4) return One(new Frame(5201).Byte(0));
            ShopData s = Shop;
            bool gold = type <= 2, ten = type == 2 || type == 4;
            int item = gold ? 1001 : 1002;
            int cost = new[] { s.GoldCost, s.GoldTenCost, s.DiamondCost, s.DiamondTenCost }[type - 1];
            if (type == 1 && DateTime.Now >= p.GoldFreeAt && GoldFreeLeft(p) > 0)
            {
                if (p.GoldFreeDay != DateTime.Today) { p.GoldFreeDay = DateTime.Today; p.GoldFreeUsed = 0; }
                p.GoldFreeUsed++;
                p.GoldFreeAt = DateTime.Now.AddSeconds(s.GoldFreeSeconds);
            }
            else if (type == 3 && DateTime.Now >= p.DiamondFreeAt)
                p.DiamondFreeAt = DateTime.Now.AddSeconds(s.DiamondFreeSeconds);
            else if (!Pay(p, item, cost))
                return Refuse(5201, LackWord(item));
            List<ShopData.Prize> pool = s.Prizes.Where(x => x.Pool == (gold ? "gold" : "diamond")).ToList();
            List<string> prizes = new List<string>();
            for (int i = 0; i < (ten ? 10 : 1); i++)
            {
                int roll = _random.Next(pool.Sum(x => x.Weight));
                ShopData.Prize prize = pool.First(x => (roll -= x.Weight) < 0);
                prizes.Add(prize.Reward);
            }
            return new List<Frame> { new Frame(5201).Byte(1), Rewards(p, prizes), PlayerAsset(p) };
        }

        // ---- C11 mall: a good's tab follows its reward type (rabbit 8, avatar 7, core 13; the rest are on "Hot") ----

        private static int MallTabOf(GameData.Good g)
        {
            switch (int.Parse(g.Reward.Split('_')[0]))
            {
                case 8: return 1;
                case 7: return 2;
                case 13: return 3;
                default: return 0;
            }
        }

        // 2002 MallTabInfo (tabCode): byte 1, short n x (int shopId, byte tip 1 = hot (special) / 0 = none, byte limit:
        // 0 = none on "Hot", 3 = owned once for a rabbit, avatar or core, with int owned, int 1).
        private List<Frame> MallTab(Player p, int tab)
        {
            List<GameData.Good> goods = _data.Mall.Where(g => MallTabOf(g) == tab).ToList();
            Frame f = new Frame(2002).Byte(1).Short(goods.Count);
            foreach (GameData.Good g in goods)
            {
                f.Int(g.Id).Byte(g.Special ? 1 : 0);
                if (tab == 0) f.Byte(0);
                else f.Byte(3).Int(p != null && Owns(p, g.Reward) ? 1 : 0).Int(1);
            }
            return One(f);
        }

        // 2003 MallPurchase (tabCode, shopId): byte 1, the good (5000), the assets (2000); refused when the player cannot pay
        // or owns the rabbit, avatar or core already.
        private List<Frame> MallBuy(Player p, int tab, int shopId)
        {
            GameData.Good g = _data.Mall.FirstOrDefault(x => x.Id == shopId && MallTabOf(x) == tab);
            if (p == null || g == null || !CanTake(p, g.Reward)) return One(new Frame(2003).Byte(0));
            if (!Pay(p, g.PriceItem, g.Price)) return Refuse(2003, LackWord(g.PriceItem));
            return new List<Frame> { new Frame(2003).Byte(1), Rewards(p, new[] { g.Reward }), PlayerAsset(p) };
        }

        // ---- C12 store ----

        // 2001 DiamondStore: byte 1, short n x (int payId, int diamonds, int free diamonds, int price in yuan, string pay
        // code, string icon). Paying for them is the publisher's (SendRMBPayMsg).
        private List<Frame> DiamondList()
        {
            Frame f = new Frame(2001).Byte(1).Short(Shop.Diamonds.Count);
            foreach (ShopData.Diamond d in Shop.Diamonds) f.Int(d.PayId).Int(d.Diamonds).Int(d.Free).Int(d.Rmb).Str(d.PayCode).Str(d.Icon);
            return One(f);
        }

        // 6200 StorePurchase (storeCode: storeData id): byte 1, the package (5000), the assets (2000); refused when the
        // player cannot pay its price (store_item_price "item_amount").
        private List<Frame> StoreBuy(Player p, int storeId)
        {
            GameData.Good g = _data.Store.FirstOrDefault(x => x.Id == storeId);
            if (p == null || g == null) return One(new Frame(6200).Byte(0));
            if (!Pay(p, g.PriceItem, g.Price)) return Refuse(6200, LackWord(g.PriceItem));
            return new List<Frame> { new Frame(6200).Byte(1), Rewards(p, new[] { g.Reward }), PlayerAsset(p) };
        }

        // ---- C13 VIP ship ----

        private static int VipDaysLeft(Player p) { return p.VipShip == 0 ? 0 : Math.Max(0, (int)Math.Ceiling((p.VipEnd - DateTime.Now).TotalDays)); }

        // 1010 BuyVip (vipCode: ship id), paid in diamonds (ship_price) for ship_duration days: the same ship adds its days,
        // a higher one replaces the ship and keeps the days left. Reply: byte 1, int days left, int days carried over;
        // the assets (2000). Refused when the player owns a higher ship (byte 0) or cannot pay (tip_diamond_error).
        private List<Frame> BuyVip(Player p, int shipId)
        {
            GameData.Ship ship = _data.Ships.FirstOrDefault(x => x.Id == shipId);
            if (p == null || ship == null || p.VipShip > shipId) return One(new Frame(1010).Byte(0));
            if (!Pay(p, 1002, ship.Price)) return Refuse(1010, LackWord(1002));
            int carried = p.VipShip == shipId ? 0 : VipDaysLeft(p);
            DateTime from = p.VipShip != 0 && p.VipEnd > DateTime.Now ? p.VipEnd : DateTime.Now;
            p.VipShip = shipId;
            p.VipEnd = from.AddDays(ship.Days);
            return new List<Frame> { new Frame(1010).Byte(1).Int(VipDaysLeft(p)).Int(carried), PlayerAsset(p) };
        }

        // ---- C14 travel: a trip earns gold, equip stones and experience per rabbit (travelData, rabbits at level 1); the
        // experience opens the next place (travelCityData, travel_city_exp) and its postcard ----

        private int Place(Player p) { return p.TravelPlace != 0 ? p.TravelPlace : _data.TravelCities.Select(c => c[0]).FirstOrDefault(); }

        private int[] NextPlace(Player p)
        {
            int i = _data.TravelCities.FindIndex(c => c[0] == Place(p));
            return i >= 0 && i + 1 < _data.TravelCities.Count ? _data.TravelCities[i + 1] : null;
        }

        /// <summary>Login: ms left of the trip under way (0 when it is over), or -1 with no trip.</summary>
        private static long TravelLeft(Player p) { return p.TravelType == 0 ? -1 : MsLeft(p.TravelEnd); }

        // 5101 GetTraval: byte 1, int place, byte on a trip, byte new postcard; on a trip: byte over [+ int place reached]
        // or long ms left, long server time, int trip (travelData id); else float experience toward the next place (0-1).
        // The first 5101 after a trip ends pays it (5000) and moves on when the experience opens the next place.
        private List<Frame> Travel(Player p)
        {
            if (p == null) return One(new Frame(5101).Byte(0));
            if (p.Postcards.Count == 0 && Place(p) != 0) p.Postcards.Add(Place(p));
            if (p.TravelType != 0 && DateTime.Now >= p.TravelEnd)
            {
                GameData.Travel t = _data.Travels.First(x => x.Id == p.TravelType);
                List<string> rewards = TravelRewards(p, t);
                p.TravelType = 0;
                for (int[] next = NextPlace(p); next != null && p.TravelExp >= next[1]; next = NextPlace(p))
                {
                    p.TravelExp -= next[1];
                    p.TravelPlace = next[0];
                    p.Postcards.Add(next[0]);
                    p.NewPostcard = true;
                }
                Frame over = new Frame(5101).Byte(1).Int(Place(p)).Byte(1).Byte(p.NewPostcard ? 1 : 0).Byte(1).Int(Place(p));
                return new List<Frame> { over, Rewards(p, rewards), PlayerAsset(p) };
            }
            Frame f = new Frame(5101).Byte(1).Int(Place(p)).Byte(p.TravelType != 0 ? 1 : 0).Byte(p.NewPostcard ? 1 : 0);
            if (p.TravelType != 0) return One(f.Byte(0).Long(MsLeft(p.TravelEnd)).Long(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).Int(p.TravelType));
            int[] to = NextPlace(p);
            return One(f.Float(to == null ? 1f : Math.Min(1f, (float)p.TravelExp / to[1])));
        }

        /// <summary>A trip's pay for its rabbits (as TravalManager.CountReward reckons it); adds the experience.</summary>
        private List<string> TravelRewards(Player p, GameData.Travel t)
        {
            int gold = 0, stone = 0;
            foreach (int rabbitId in p.TravelRabbits)
            {
                GameData.Rabbit r = _data.RabbitById(rabbitId);
                float share = 1f / (r != null && r.MaxLv > 0 ? r.MaxLv : 10);
                gold += (int)(t.BaseGold * (1f + share * t.GoldRate));
                stone += (int)(t.BaseStone * (1f + share * t.StoneRate));
                p.TravelExp += (int)(t.BaseExp * (1f + share * t.ExpRate));
            }
            return new List<string> { "1_1001_" + gold, "14_1014_" + stone, t.Reward };
        }

        private void NewTravelDay(Player p)
        {
            if (p.TravelFriendsDay == DateTime.Today) return;
            p.TravelFriendsDay = DateTime.Today;
            p.TravelFriendsTaken.Clear();
        }

        // 5102 TravalGetFrdInfos: byte 1, short n x (string userId, string name, string icon, int vip ship, int rabbit,
        // int rabbit level, int avatar, int quality, byte 1 = taken on a trip today): the friends' racing rabbits.
        private List<Frame> TravelFriends(Player p)
        {
            if (p == null) return One(new Frame(5102).Byte(0));
            NewTravelDay(p);
            List<Player> friends = _players.Where(x => p.Friends.Contains(x.PlayerId)).ToList();
            Frame f = new Frame(5102).Byte(1).Short(friends.Count);
            foreach (Player q in friends)
                f.Str(q.PlayerId).Str(q.Name).Str("0|1").Int(q.VipShip).Int(RaceRabbit(q).Id).Int(1).Int(RaceRabbit(q).DefaultAvId).Int(1)
                    .Byte(p.TravelFriendsTaken.Contains(q.PlayerId) ? 1 : 0);
            return One(f);
        }

        // 5103 TravalBegin (travelCode, selfRabbitNumber + selfRabbitCode<i>, friendNumber + userId<i>): byte 1; byte 0
        // when a trip is under way or no rabbit (or a friend's, taken today) can go.
        private List<Frame> TravelBegin(Player p, NameValueCollection form)
        {
            GameData.Travel t = _data.Travels.FirstOrDefault(x => x.Id == Int(form["travelCode"]));
            if (p == null || t == null || p.TravelType != 0) return One(new Frame(5103).Byte(0));
            NewTravelDay(p);
            List<int> rabbits = Enumerable.Range(0, Int(form["selfRabbitNumber"])).Select(i => Int(form["selfRabbitCode" + i])).ToList();
            List<string> friends = Enumerable.Range(0, Int(form["friendNumber"])).Select(i => form["userId" + i]).ToList();
            bool ok = rabbits.Count + friends.Count > 0 && rabbits.All(id => _data.RabbitById(id) != null)
                && friends.All(id => p.Friends.Contains(id) && ById(id) != null && !p.TravelFriendsTaken.Contains(id));
            if (!ok) return One(new Frame(5103).Byte(0));
            p.TravelType = t.Id;
            p.TravelEnd = DateTime.Now.AddSeconds(t.Seconds);
            p.TravelRabbits = rabbits.Concat(friends.Select(id => RaceRabbit(ById(id)).Id)).ToList();
            p.TravelFriendsTaken.UnionWith(friends);
            return One(new Frame(5103).Byte(1));
        }

        // 5104 TravalGetPostcard: byte 1, short n x int place (travelCityData id) whose postcard the player has.
        private List<Frame> Postcards(Player p)
        {
            if (p == null) return One(new Frame(5104).Byte(0));
            p.NewPostcard = false;
            Frame f = new Frame(5104).Byte(1).Short(p.Postcards.Count);
            foreach (int id in p.Postcards) f.Int(id);
            return One(f);
        }
    }
}
