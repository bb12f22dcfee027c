// The game-server stand-in's collection replies (C4 rabbits, C5 equipment, C6 nitro cores, C7 quests) and the login
// pushes they rest on (rabbits, bag, cores, equipment, quests): computed from the player's collection (Player.cs) and
// the config (GameData.cs). What the player cannot afford is refused (status byte 0) with a 9000 GameAlert naming the
// client's word for it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private const int DailyEnergy = 100, EnergyPerDiamond = 10, FatigueSeconds = 60, MaxFatigue = 100;
        private const int EquipMaxLevel = 10, CoreMaxLevel = 10, DailyQuestCount = 2;
        /// <summary>Quest targets (task_target kinds) the stand-in counts: levels won; rabbit upgrades.</summary>
        private const int TargetLevelsWon = 200, TargetRabbitUpgrades = 203;
        private static readonly short[] CollectionActs = { 1003, 1004, 1005, 1006, 1007, 2011, 2012, 2013, 2014, 2015, 4002, 4003, 8101, 8102, 8104, 8105, 8106, 8107, 8109 };

        private List<Frame> CollectionCommand(int actId, NameValueCollection form)
        {
            if (!CollectionActs.Contains((short)actId)) return null;
            Player p = ById(form["userId"]);
            if (p == null) return One(new Frame((short)actId).Byte(0));
            int rabbit = Int(form["rabbitCode"]), core = Int(form["nitroCoreCode"]), quest = Int(form["taskCode"]);
            Player.OwnedEquip equip = p.Equips.FirstOrDefault(e => e.Inst == form["equipId"]);
            switch (actId)
            {
                case 1003: return RabbitUpgrade(p, rabbit);
                case 1004: return RabbitSummon(p, rabbit);
                case 1005: return RabbitRace(p, rabbit);
                case 1006: return RabbitDress(p, rabbit, Int(form["avId"]));
                case 1007: return AvatarBuy(p, rabbit, Int(form["avCode"]), Int(form["buyType"]));
                case 2011: return EquipUpgrade(p, equip);
                case 2012: return EquipDress(p, equip, rabbit, Int(form["index"]));
                case 2013: return EquipRemove(p, rabbit, Int(form["index"]));
                case 2014: return EquipSell(p, equip);
                case 2015: return EquipForge(p, Int(form["equipCode"]));
                case 4002: return QuestRefresh(p, quest);
                case 4003: return QuestClaim(p, quest);
                case 8101: return CoreUpgrade(p, core);
                case 8102: return CoreWear(p, core);
                case 8104: return EnergyBuy(p);
                case 8105: return CoreForge(p, core);
                case 8106: return CoreRepair(p, core);
                case 8107: return CoreEvolve(p, core);
                case 8109: return CoreBuy(p, core);
                default: return null;
            }
        }

        /// <summary>A refusal: the reply's status byte 0, and (with a word) a 9000 GameAlert that shows it.</summary>
        private static List<Frame> Refuse(int actId, string word = null)
        {
            List<Frame> frames = One(new Frame((short)actId).Byte(0));
            if (word != null) frames.Add(new Frame(9000).Str(word));
            return frames;
        }

        /// <summary>The client's word for lacking a currency (item code).</summary>
        private static string Lacking(int code)
        {
            switch (code)
            {
                case 1001: return "tip_gold_error";
                case 1002: return "10032";
                case 1012: return "tip_need_exchangeTicket";
                case 1014: return "tip_need_stone";
                default: return "10050";
            }
        }

        private static int Has(Dictionary<int, int> bag, int code) { return bag.ContainsKey(code) ? bag[code] : 0; }

        private static void Add(Dictionary<int, int> bag, int code, int num) { bag[code] = Has(bag, code) + num; }

        /// <summary>A player without rabbits gets the config's first rabbit, first core and the first daily quests.</summary>
        private void OwnDefaults(Player p)
        {
            GameData.Rabbit first = _data.Rabbits.FirstOrDefault();
            if (p.Rabbits.Count == 0 && first != null)
            {
                p.Rabbits[first.Id] = new Player.OwnedRabbit { Avatar = first.DefaultAvId, Avatars = { first.DefaultAvId } };
                p.Racer = first.Id;
            }
            GameData.Core core = _data.Cores.FirstOrDefault();
            if (p.Cores.Count == 0 && core != null)
            {
                p.Cores[core.Id] = new Player.OwnedCore { Star = core.DefaultStar, Fatigue = p.SeedFatigue };
                p.WornCore = core.Id;
            }
            if (p.DailyQuests.Count == 0)
                p.DailyQuests.AddRange(_data.Quests.Where(q => q.Type == 2).Take(DailyQuestCount).Select(q => q.Id));
        }

        // ---- C4 rabbits ----

        private static readonly List<int[]> RabbitMaxProps = new List<int[]> { new[] { 10001, 1000 }, new[] { 10031, 30 }, new[] { 10041, 900 }, new[] { 10183, 2000 } };

        private static int UpgradeGold(int level) { return 100 * level; }

        /// <summary>A rabbit's properties (attribute id, value): its level's, plus its avatar's and its equipment's.</summary>
        private List<int[]> RabbitProps(Player p, int rabbitId)
        {
            Player.OwnedRabbit o = p.Rabbits.ContainsKey(rabbitId) ? p.Rabbits[rabbitId] : null;
            int lv = o == null ? 1 : o.Level;
            Dictionary<int, int> props = new Dictionary<int, int> { { 10001, 400 + 20 * (lv - 1) }, { 10031, 10 + (lv - 1) }, { 10041, 500 + 10 * (lv - 1) }, { 10183, 0 } };
            if (o != null)
            {
                foreach (int[] a in _data.Avatars.Where(a => a.Id == o.Avatar).SelectMany(a => a.Attributes)) Add(props, a[0], a[1]);
                foreach (Player.OwnedEquip e in p.Equips.Where(e => e.Rabbit == rabbitId))
                    foreach (int[] a in EquipAttributes(e.Id, e.Level)) Add(props, a[0], a[1]);
            }
            return props.Select(kv => new[] { kv.Key, kv.Value }).ToList();
        }

        /// <summary>The equipment slots open to a rabbit: the first, the second from level 5, the third from level 10.</summary>
        private static List<int> OpenSlots(int level) { return new[] { 0, 5, 10 }.Select((min, slot) => level >= min ? slot : -1).Where(s => s >= 0).ToList(); }

        // MessagePackFactory.SyncRabbitBase: int lv, int quality, int max lv of the quality, int avatar, short n x byte
        // open equip slot, max property; then SyncRabbitLv: property, byte 1 (not max level) + int next quality +
        // short n x (int code, int num) upgrade cost + byte 0 (no evolution), or byte 0 at the max level.
        private void RabbitState(Frame f, Player p, GameData.Rabbit r)
        {
            Player.OwnedRabbit o = p.Rabbits.ContainsKey(r.Id) ? p.Rabbits[r.Id] : null;
            int lv = o == null ? 1 : o.Level, max = r.MaxLv > 0 ? r.MaxLv : 10;
            List<int> slots = OpenSlots(lv);
            f.Int(lv).Int(1).Int(max).Int(o == null ? r.DefaultAvId : o.Avatar).Short(slots.Count);
            foreach (int s in slots) f.Byte(s);
            f.Pairs(RabbitMaxProps).Pairs(RabbitProps(p, r.Id));
            if (lv < max) f.Byte(1).Int(2).Pairs(new List<int[]> { new[] { 1001, UpgradeGold(lv) } }).Byte(0);
            else f.Byte(0);
        }

        // One rabbit of the login profile (Message_Login.AnalyzeRabits): int id, int avatar, int top avatar, short n x
        // avatar (int id, byte own; own: byte 0 (no time limit); else: byte 0 (no time), byte 1 unlocked, byte 0 no
        // discount), byte own; own: the state + short 0 skills; not own: byte 1 unlocked, byte 0 no discount, the state.
        private void Rabbit(Frame f, Player p, GameData.Rabbit r)
        {
            Player.OwnedRabbit o = p.Rabbits.ContainsKey(r.Id) ? p.Rabbits[r.Id] : null;
            List<GameData.Avatar> avatars = _data.AvatarsOf(r.Id).ToList();
            f.Int(r.Id).Int(o == null ? r.DefaultAvId : o.Avatar).Int(r.DefaultAvId).Short(avatars.Count);
            foreach (GameData.Avatar av in avatars)
            {
                bool avOwn = o != null && o.Avatars.Contains(av.Id);
                f.Int(av.Id).Byte(avOwn ? 1 : 0);
                if (avOwn) f.Byte(0);
                else f.Byte(0).Byte(1).Byte(0);
            }
            f.Byte(o != null ? 1 : 0);
            if (o == null) f.Byte(1).Byte(0);
            RabbitState(f, p, r);
            if (o != null) f.Short(0);
        }

        // 1003 RabbitUpgrade (rabbitCode): byte 1, int lv, the rabbit's state; 100 gold per level. Quest progress follows.
        private List<Frame> RabbitUpgrade(Player p, int rabbitId)
        {
            GameData.Rabbit r = _data.RabbitById(rabbitId);
            if (r == null || !p.Rabbits.ContainsKey(rabbitId) || p.Rabbits[rabbitId].Level >= r.MaxLv) return Refuse(1003);
            int cost = UpgradeGold(p.Rabbits[rabbitId].Level);
            if (Has(p.Assets, 1001) < cost) return Refuse(1003, Lacking(1001));
            Add(p.Assets, 1001, -cost);
            p.Rabbits[rabbitId].Level++;
            Frame f = new Frame(1003).Byte(1).Int(p.Rabbits[rabbitId].Level);
            RabbitState(f, p, r);
            List<Frame> frames = One(f);
            Frame progress = QuestProgress(p, TargetRabbitUpgrades);
            if (progress != null) frames.Add(progress);
            return frames;
        }

        // 1004 RabbutSummon (rabbitCode): byte 1, the rabbit's state; costs the rabbit's pieces (item_add_num of its piece).
        private List<Frame> RabbitSummon(Player p, int rabbitId)
        {
            GameData.Rabbit r = _data.RabbitById(rabbitId);
            if (r == null || p.Rabbits.ContainsKey(rabbitId) || !_data.Items.ContainsKey(r.ChipId)) return Refuse(1004);
            int need = _data.Items[r.ChipId].AddNum;
            if (Has(p.Items, r.ChipId) < need) return Refuse(1004, Lacking(r.ChipId));
            Add(p.Items, r.ChipId, -need);
            p.Rabbits[rabbitId] = new Player.OwnedRabbit { Avatar = r.DefaultAvId, Avatars = { r.DefaultAvId } };
            Frame f = new Frame(1004).Byte(1);
            RabbitState(f, p, r);
            return One(f);
        }

        // 1005 RabbitGoRace (rabbitCode): byte 1.
        private List<Frame> RabbitRace(Player p, int rabbitId)
        {
            if (!p.Rabbits.ContainsKey(rabbitId)) return Refuse(1005);
            p.Racer = rabbitId;
            return One(new Frame(1005).Byte(1));
        }

        // 1006 RabbitDress (rabbitCode, avId): byte 1, the rabbit's property.
        private List<Frame> RabbitDress(Player p, int rabbitId, int avatar)
        {
            if (!p.Rabbits.ContainsKey(rabbitId) || !p.Rabbits[rabbitId].Avatars.Contains(avatar)) return Refuse(1006);
            p.Rabbits[rabbitId].Avatar = avatar;
            return One(new Frame(1006).Byte(1).Pairs(RabbitProps(p, rabbitId)));
        }

        // 1007 RabbitAvPurchase (rabbitCode, avCode, buyType 0: its price, else exchange tickets): byte 1, byte 0 (no
        // avatar replaced); the assets follow.
        private List<Frame> AvatarBuy(Player p, int rabbitId, int avatar, int buyType)
        {
            GameData.Avatar av = _data.Avatars.FirstOrDefault(a => a.Id == avatar && a.RabbitId == rabbitId);
            if (av == null || !p.Rabbits.ContainsKey(rabbitId) || p.Rabbits[rabbitId].Avatars.Contains(avatar)) return Refuse(1007);
            int code = buyType == 0 ? av.PriceCode : 1012, price = buyType == 0 ? av.Price : av.TicketPrice;
            if (price <= 0) return Refuse(1007);
            if (Has(p.Assets, code) < price) return Refuse(1007, Lacking(code));
            Add(p.Assets, code, -price);
            p.Rabbits[rabbitId].Avatars.Add(avatar);
            return new List<Frame> { new Frame(1007).Byte(1).Byte(0), PlayerAsset(p) };
        }

        // ---- C5 equipment ----

        private List<int[]> EquipAttributes(int equipId, int level)
        {
            GameData.Equip e = _data.Equips.FirstOrDefault(x => x.Id == equipId);
            return e == null ? new List<int[]>() : e.Attributes.Select(a => new[] { a[0], a[1] * level }).ToList();
        }

        // MessagePackFactory.SyncEquipLv: int lv, short n x (int code, int num) sell price, attributes, byte 1 at the max
        // level, else byte 0 + next level's attributes + int stones, int gold, int diamonds to upgrade.
        private void EquipLevel(Frame f, Player.OwnedEquip e)
        {
            f.Int(e.Level).Pairs(new List<int[]> { new[] { 1001, 50 * e.Level } }).Pairs(EquipAttributes(e.Id, e.Level));
            if (e.Level >= EquipMaxLevel) f.Byte(1);
            else f.Byte(0).Pairs(EquipAttributes(e.Id, e.Level + 1)).Int(5 * e.Level).Int(100 * e.Level).Int(0);
        }

        // MessagePackFactory.SyncEquipBase: string instance, int id, short n x (int rabbit, byte slot) wearing it, byte
        // 1 (seen; 0 marks it new); then its level.
        private void Equip(Frame f, Player.OwnedEquip e, bool isNew)
        {
            f.Str(e.Inst).Int(e.Id);
            if (e.Rabbit != 0) f.Short(1).Int(e.Rabbit).Byte(e.Slot);
            else f.Short(0);
            f.Byte(isNew ? 0 : 1);
            EquipLevel(f, e);
        }

        // 2010 EquipPacket (last of the login): short n x equipment, short m x int equipment id owned.
        private Frame EquipList(Player p)
        {
            Frame f = new Frame(2010).Short(p.Equips.Count);
            foreach (Player.OwnedEquip e in p.Equips) Equip(f, e, false);
            List<int> owned = p.Equips.Select(e => e.Id).Distinct().ToList();
            f.Short(owned.Count);
            foreach (int id in owned) f.Int(id);
            return f;
        }

        /// <summary>short n x (int rabbit, property) of the rabbit wearing the equipment (SyncRabbitProp).</summary>
        private void Wearer(Frame f, Player p, int rabbitId)
        {
            if (rabbitId == 0) f.Short(0);
            else f.Short(1).Int(rabbitId).Pairs(RabbitProps(p, rabbitId));
        }

        // 2011 EquipUpgrade (equipId): byte 1, its level, its wearer; costs the level's stones and gold.
        private List<Frame> EquipUpgrade(Player p, Player.OwnedEquip e)
        {
            if (e == null || e.Level >= EquipMaxLevel) return Refuse(2011);
            int stones = 5 * e.Level, gold = 100 * e.Level;
            if (Has(p.Assets, 1014) < stones) return Refuse(2011, Lacking(1014));
            if (Has(p.Assets, 1001) < gold) return Refuse(2011, Lacking(1001));
            Add(p.Assets, 1014, -stones);
            Add(p.Assets, 1001, -gold);
            e.Level++;
            Frame f = new Frame(2011).Byte(1);
            EquipLevel(f, e);
            Wearer(f, p, e.Rabbit);
            return One(f);
        }

        // 2012 EquipDress (equipId, rabbitCode, index): byte 1, the rabbit's property. Equipment in that slot comes off.
        private List<Frame> EquipDress(Player p, Player.OwnedEquip e, int rabbitId, int slot)
        {
            if (e == null || !p.Rabbits.ContainsKey(rabbitId) || !OpenSlots(p.Rabbits[rabbitId].Level).Contains(slot)) return Refuse(2012);
            foreach (Player.OwnedEquip other in p.Equips.Where(x => x.Rabbit == rabbitId && x.Slot == slot)) other.Rabbit = 0;
            e.Rabbit = rabbitId;
            e.Slot = slot;
            return One(new Frame(2012).Byte(1).Pairs(RabbitProps(p, rabbitId)));
        }

        // 2013 EquipRemove (rabbitCode, index): byte 1, the rabbit's property.
        private List<Frame> EquipRemove(Player p, int rabbitId, int slot)
        {
            Player.OwnedEquip e = p.Equips.FirstOrDefault(x => x.Rabbit == rabbitId && x.Slot == slot);
            if (e == null) return Refuse(2013);
            e.Rabbit = 0;
            return One(new Frame(2013).Byte(1).Pairs(RabbitProps(p, rabbitId)));
        }

        // 2014 EquipSell (equipId): byte 1, its former wearer; then 5000 RewardList with the sell price (byte 1 gold,
        // int code, int num).
        private List<Frame> EquipSell(Player p, Player.OwnedEquip e)
        {
            if (e == null) return Refuse(2014);
            int gold = 50 * e.Level, wearer = e.Rabbit;
            p.Equips.Remove(e);
            Add(p.Assets, 1001, gold);
            Frame f = new Frame(2014).Byte(1);
            Wearer(f, p, wearer);
            return new List<Frame> { f, new Frame(5000).Short(1).Byte(1).Int(1001).Int(gold) };
        }

        // 2015 EquipForge (equipCode): byte 1, the new equipment (new); costs the equipment's pieces.
        private List<Frame> EquipForge(Player p, int equipId)
        {
            GameData.Equip cfg = _data.Equips.FirstOrDefault(x => x.Id == equipId);
            if (cfg == null) return Refuse(2015);
            if (Has(p.Items, cfg.ChipId) < cfg.ChipCount) return Refuse(2015, Lacking(cfg.ChipId));
            Add(p.Items, cfg.ChipId, -cfg.ChipCount);
            int next = p.Equips.Select(x => { int n; return int.TryParse(x.Inst.TrimStart('e'), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1;
            Player.OwnedEquip e = new Player.OwnedEquip { Inst = "e" + next, Id = equipId };
            p.Equips.Add(e);
            Frame f = new Frame(2015).Byte(1);
            Equip(f, e, true);
            return One(f);
        }

        // ---- C6 nitro cores ----

        private List<int[]> CoreProps(GameData.Core c, int level) { return c.Properties.Select(a => new[] { a[0], a[1] * (9 + level) / 10 }).ToList(); }

        // MessagePackFactory.SyncCoreLv: int lv, property, byte max; not max: next level's property, int gold to upgrade.
        private void CoreLevel(Frame f, GameData.Core c, int level)
        {
            f.Int(level).Pairs(CoreProps(c, level)).Byte(level >= CoreMaxLevel ? 1 : 0);
            if (level < CoreMaxLevel) f.Pairs(CoreProps(c, level + 1)).Int(100 * level);
        }

        // 8100 CoreList (NitroCoreInfoController.ConstrucstCoreData): int worn, short n x (int id, byte have; have: int
        // star + its level; else byte 1 + byte price kind (0 gold, 1 diamonds), or byte 0 with no price).
        private Frame CoreList(Player p)
        {
            Frame f = new Frame(8100).Int(p.WornCore).Short(_data.Cores.Count);
            foreach (GameData.Core c in _data.Cores)
            {
                f.Int(c.Id).Byte(p.Cores.ContainsKey(c.Id) ? 1 : 0);
                if (p.Cores.ContainsKey(c.Id))
                {
                    f.Int(p.Cores[c.Id].Star);
                    CoreLevel(f, c, p.Cores[c.Id].Level);
                }
                else if (c.GoldCost > 0 || c.DiamondCost > 0) f.Byte(1).Byte(c.GoldCost > 0 ? 0 : 1);
                else f.Byte(0);
            }
            return f;
        }

        // 8101 CoreUpgrade (nitroCoreCode): byte 1, its level, short 0 rabbits, short 0 cores opened; the assets follow.
        private List<Frame> CoreUpgrade(Player p, int coreId)
        {
            GameData.Core c = _data.CoreById(coreId);
            if (c == null || !p.Cores.ContainsKey(coreId) || p.Cores[coreId].Level >= CoreMaxLevel) return Refuse(8101);
            int cost = 100 * p.Cores[coreId].Level;
            if (Has(p.Assets, 1001) < cost) return Refuse(8101, Lacking(1001));
            Add(p.Assets, 1001, -cost);
            Frame f = new Frame(8101).Byte(1);
            CoreLevel(f, c, ++p.Cores[coreId].Level);
            return new List<Frame> { f.Short(0).Short(0), PlayerAsset(p) };
        }

        // 8102 CoreWear (nitroCoreCode): byte 1, short 0 rabbits.
        private List<Frame> CoreWear(Player p, int coreId)
        {
            if (!p.Cores.ContainsKey(coreId)) return Refuse(8102);
            p.WornCore = coreId;
            return One(new Frame(8102).Byte(1).Short(0));
        }

        // 8104 CoreEnergyPurchase: byte 1; fills today's energy for 1 diamond per EnergyPerDiamond (rounded up), as
        // CoreEnergyInfo.GetLerpEnergyCost counts; the assets follow.
        private List<Frame> EnergyBuy(Player p)
        {
            int missing = DailyEnergy - p.EnergyToday, cost = (missing + EnergyPerDiamond - 1) / EnergyPerDiamond;
            if (missing <= 0) return Refuse(8104);
            if (Has(p.Assets, 1002) < cost) return Refuse(8104, Lacking(1002));
            Add(p.Assets, 1002, -cost);
            p.Energy += missing;
            p.EnergyToday = DailyEnergy;
            return new List<Frame> { new Frame(8104).Byte(1), PlayerAsset(p) };
        }

        // 8105 CoreForge (nitroCoreCode): byte 1, int id, its level; costs the core's pieces.
        private List<Frame> CoreForge(Player p, int coreId)
        {
            GameData.Core c = _data.CoreById(coreId);
            if (c == null || p.Cores.ContainsKey(coreId)) return Refuse(8105);
            if (Has(p.Items, c.ChipId) < c.ChipCount) return Refuse(8105, Lacking(c.ChipId));
            Add(p.Items, c.ChipId, -c.ChipCount);
            p.Cores[coreId] = new Player.OwnedCore { Star = c.DefaultStar };
            Frame f = new Frame(8105).Byte(1).Int(coreId);
            CoreLevel(f, c, 1);
            return One(f);
        }

        // 8106 CoreRepair (nitroCoreCode): byte 1, short 0 rabbits; the star's gold per missing point; the assets follow.
        private List<Frame> CoreRepair(Player p, int coreId)
        {
            GameData.Core c = _data.CoreById(coreId);
            if (c == null || !p.Cores.ContainsKey(coreId) || p.Cores[coreId].Fatigue >= MaxFatigue) return Refuse(8106);
            Player.OwnedCore o = p.Cores[coreId];
            int cost = (MaxFatigue - o.Fatigue) * (o.Star <= c.Stars.Count ? c.Stars[o.Star - 1][1] : 0);
            if (Has(p.Assets, 1001) < cost) return Refuse(8106, Lacking(1001));
            Add(p.Assets, 1001, -cost);
            o.Fatigue = MaxFatigue;
            return new List<Frame> { new Frame(8106).Byte(1).Short(0), PlayerAsset(p) };
        }

        // 8107 CoreEvolute (nitroCoreCode): byte 1, its level, short 0 rabbits, short 0 cores opened; costs the star's
        // pieces.
        private List<Frame> CoreEvolve(Player p, int coreId)
        {
            GameData.Core c = _data.CoreById(coreId);
            if (c == null || !p.Cores.ContainsKey(coreId) || p.Cores[coreId].Star >= c.Stars.Count) return Refuse(8107);
            Player.OwnedCore o = p.Cores[coreId];
            int need = c.Stars[o.Star - 1][0];
            if (Has(p.Items, c.ChipId) < need) return Refuse(8107, Lacking(c.ChipId));
            Add(p.Items, c.ChipId, -need);
            o.Star++;
            Frame f = new Frame(8107).Byte(1);
            CoreLevel(f, c, o.Level);
            return One(f.Short(0).Short(0));
        }

        // 8109 NitroCoreBuy (nitroCoreCode): byte 1, int id, its level, short 0 cores opened; gold_cost or diamon_cost,
        // once the previous core is owned; the assets follow.
        private List<Frame> CoreBuy(Player p, int coreId)
        {
            GameData.Core c = _data.CoreById(coreId);
            if (c == null || p.Cores.ContainsKey(coreId) || (c.PreviousId != 0 && !p.Cores.ContainsKey(c.PreviousId))) return Refuse(8109);
            int code = c.GoldCost > 0 ? 1001 : 1002, price = c.GoldCost > 0 ? c.GoldCost : c.DiamondCost;
            if (Has(p.Assets, code) < price) return Refuse(8109, Lacking(code));
            Add(p.Assets, code, -price);
            p.Cores[coreId] = new Player.OwnedCore { Star = c.DefaultStar };
            Frame f = new Frame(8109).Byte(1).Int(coreId);
            CoreLevel(f, c, 1);
            return new List<Frame> { f.Short(0), PlayerAsset(p) };
        }

        // ---- C7 quests ----

        /// <summary>The player's quests: every achievement, then the daily quests.</summary>
        private List<GameData.Task> QuestsOf(Player p)
        {
            return _data.Quests.Where(q => q.Type == 1).Concat(p.DailyQuests.Select(id => _data.Quests.First(q => q.Id == id))).ToList();
        }

        private Player.Quest QuestState(Player p, GameData.Task q)
        {
            if (!p.Quests.ContainsKey(q.Id)) p.Quests[q.Id] = new Player.Quest();
            Player.Quest s = p.Quests[q.Id];
            if (q.Target == TargetLevelsWon) s.Progress = Math.Min(p.Stars.Count, q.Count);
            if (s.Status == 1 && s.Progress >= q.Count) s.Status = 2;
            return s;
        }

        // One quest (MessagePackFactory.SynaQuestInfoBase): int id, byte status, int progress [, long time received].
        private void QuestRecord(Frame f, Player p, GameData.Task q)
        {
            Player.Quest s = QuestState(p, q);
            f.Int(q.Id).Byte(s.Status).Int(s.Progress);
            if (s.Status == 3) f.Long(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }

        // 4000 QuestList: short n x quest, byte refreshes left today, byte 0, byte 0 (no new-quest marks).
        private Frame QuestList(Player p)
        {
            List<GameData.Task> quests = QuestsOf(p);
            Frame f = new Frame(4000).Short(quests.Count);
            foreach (GameData.Task q in quests) QuestRecord(f, p, q);
            return f.Byte(p.QuestRefreshes).Byte(0).Byte(0);
        }

        // 4001 QuestProcessPush: short n x quest, for the open quests of a target that moved on one; null when none.
        private Frame QuestProgress(Player p, int target)
        {
            List<GameData.Task> moved = QuestsOf(p).Where(q => q.Target == target && QuestState(p, q).Status == 1).ToList();
            if (moved.Count == 0) return null;
            Frame f = new Frame(4001).Short(moved.Count);
            foreach (GameData.Task q in moved)
            {
                p.Quests[q.Id].Progress++;
                QuestRecord(f, p, q);
            }
            return f;
        }

        // 4002 QuestRefresh (taskCode): byte 1, the daily quest drawn in its place (by task_weight), byte refreshes left.
        private List<Frame> QuestRefresh(Player p, int questId)
        {
            int at = p.DailyQuests.IndexOf(questId);
            List<GameData.Task> pool = _data.Quests.Where(q => q.Type == 2 && !p.DailyQuests.Contains(q.Id)).ToList();
            if (at < 0 || p.QuestRefreshes <= 0 || pool.Count == 0 || QuestState(p, _data.Quests.First(q => q.Id == questId)).Status != 1) return Refuse(4002);
            int draw = _random.Next(Math.Max(1, pool.Sum(q => q.Weight)));
            GameData.Task drawn = pool.FirstOrDefault(q => (draw -= q.Weight) < 0) ?? pool[0];
            p.DailyQuests[at] = drawn.Id;
            p.Quests[drawn.Id] = new Player.Quest();
            p.QuestRefreshes--;
            Frame f = new Frame(4002).Byte(1);
            QuestRecord(f, p, drawn);
            return One(f.Byte(p.QuestRefreshes));
        }

        // 4003 AchieveReceive (taskCode): byte 1; then 5000 RewardList with the quest's reward (byte type, int id, int num).
        private List<Frame> QuestClaim(Player p, int questId)
        {
            GameData.Task q = QuestsOf(p).FirstOrDefault(x => x.Id == questId);
            if (q == null || QuestState(p, q).Status != 2 || q.Reward.Length != 3) return Refuse(4003);
            p.Quests[q.Id].Status = 3;
            Add(q.Reward[0] == 5 ? p.Items : p.Assets, q.Reward[1], q.Reward[2]);
            return new List<Frame> { new Frame(4003).Byte(1), new Frame(5000).Short(1).Byte(q.Reward[0]).Int(q.Reward[1]).Int(q.Reward[2]) };
        }

        // ---- the bag ----

        // 2020 ItemList: short n x (int code, int count) of the bag items (pieces; the currencies go in 2000).
        private Frame ItemList(Player p)
        {
            return new Frame(2020).Pairs(p.Items.Where(i => i.Value > 0).Select(i => new[] { i.Key, i.Value }).ToList());
        }
    }
}
