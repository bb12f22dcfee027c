// The game-server stand-in's platform replies (D1-D6): the QQ client's key check and user info (1013, 1012), the
// real-money orders and their confirmations (10000-10006) and the payment service that the billing stand-ins charge,
// shares (6305) and their pictures, and likes taken from a notification (5021). A purchase is paid only after a test's
// own call (TestPayNext); every other charge is refused, as an unpaid one.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public sealed partial class Server
    {
        private const string QQKeyRefused = "10008";     // word id: the connection was lost, log in again
        /// <summary>The first recharge's rewards (type, id, num), also sent in the profile's SystemConstant.</summary>
        private static readonly List<int[]> FirstRechargeRewards = new List<int[]> { new[] { 1, 1001, 1000 }, new[] { 2, 1002, 100 } };

        /// <summary>A real-money order: its channel (Mi, GalleTec, QQ), the diamond product, paid, its diamonds given.</summary>
        private sealed class Order { public string Id, PlayerId, Channel; public ShopData.Diamond Product; public bool Paid, Granted; }
        private readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
        private int _orderId = 5000, _testPays;

        /// <summary>For tests only: the next purchase charged is paid. Nothing else makes a purchase pay.</summary>
        public void TestPayNext() { lock (_lock) _testPays++; }

        private List<Frame> PlatformCommand(int actId, NameValueCollection form)
        {
            switch (actId)
            {
                case 1013: return One(QQIsLogin(form["OPENID"], form["OPENKEY"]));
                case 1012: return One(QQUserInfo(form["OPENID"], form["OPENKEY"]));
            }
            Player p = ById(form["userId"]);
            if (p == null) return null;
            switch (actId)
            {
                case 10000: return PayOrder(p, form["productCode"], Int(form["loginType"]));
                case 10001: return PayConfirm(p, 10001, form["orderId"]);
                case 10002: return One(new Frame(10002).Byte(0));
                case 10003: return PayConfirm(p, 10003, form["orderId"]);
                case 10005: return QQPay(p, form["payId"] ?? form["token"], form["OPENKEY"] != null);
                case 10006: return PayConfirm(p, 10006, form["orderId"]);
                case 6305: return Share(p);
                case 5021: return LikeBack(p, _players.FirstOrDefault(x => x.LoginId == form["likeLoginId"]));
                default: return null;
            }
        }

        // 1013 QQ_IS_LOGIN (loginType, OPENID, OPENKEY, PROCPARA): byte 1 when QQ accepts the open key (the QQ stand-in:
        // both given), else byte 0 and the word id of the error.
        private Frame QQIsLogin(string openId, string openKey)
        {
            if (string.IsNullOrEmpty(openId) || string.IsNullOrEmpty(openKey)) return new Frame(1013).Byte(0).Str(QQKeyRefused);
            return new Frame(1013).Byte(1);
        }

        // 1012 QQ_GET_USER_INFO (loginType, OPENID, OPENKEY): byte 1, string nickname, string figureurl, byte blue VIP
        // [byte yearly, byte super, int level]; a refused key: byte 0 and the word id. The QQ account of a player who
        // logs in with this open id is that player; any other is a new QQ user.
        private Frame QQUserInfo(string openId, string openKey)
        {
            if (string.IsNullOrEmpty(openId) || string.IsNullOrEmpty(openKey)) return new Frame(1012).Byte(0).Str(QQKeyRefused);
            Player p = _players.FirstOrDefault(x => x.LoginId == openId);
            Frame f = new Frame(1012).Byte(1).Str(p != null ? p.Name : "QQ " + openId).Str("http://avatar.example/" + openId + ".png");
            return f.BlueVip(p);
        }

        // 10000 PayOrder (loginType, productCode: the diamond product's pay code): byte 1, string the order id; byte 0 for
        // an unknown product.
        private List<Frame> PayOrder(Player p, string payCode, int loginType)
        {
            ShopData.Diamond d = Shop.Diamonds.FirstOrDefault(x => x.PayCode == payCode);
            if (d == null) return One(new Frame(10000).Byte(0));
            Order o = NewOrder(p, ((Publisher)loginType).ToString(), d);
            return One(new Frame(10000).Byte(1).Str(o.Id));
        }

        private enum Publisher { NoSDK, Mi, CM10086, QQClient, APPSTORE_BP, GalleTec }

        private Order NewOrder(Player p, string channel, ShopData.Diamond d)
        {
            Order o = new Order { Id = channel + (++_orderId), PlayerId = p.PlayerId, Channel = channel, Product = d };
            _orders[o.Id] = o;
            return o;
        }

        // The payment service (POST /billing/charge: channel, product pay code, player, [order]) that the billing stand-ins
        // charge: paid only when a test has made the next purchase pay, else refused as unpaid. {"paid", "order",
        // "diamonds", "cash"}.
        private string Charge(NameValueCollection form)
        {
            Player p = ById(form["player"]);
            Order o = form["order"] != null && _orders.ContainsKey(form["order"]) ? _orders[form["order"]] : null;
            ShopData.Diamond d = o != null ? o.Product : Shop.Diamonds.FirstOrDefault(x => x.PayCode == form["product"]);
            if (p == null || d == null) return JsonSerializer.Serialize(new { paid = false });
            if (o == null) o = NewOrder(p, form["channel"], d);
            o.Paid = _testPays > 0;
            if (o.Paid) _testPays--;
            if (!o.Paid) return JsonSerializer.Serialize(new { paid = false, order = o.Id });
            return JsonSerializer.Serialize(new { paid = true, order = o.Id, diamonds = d.Diamonds + d.Free, cash = d.Rmb.ToString() });
        }

        // 10001 PayResult, 10003 PaySMS, 10006 GalleTecBilling (orderId): byte 1, int diamonds, once the order is paid (the
        // diamonds, and on the first recharge its rewards (5000), go to the player: 2000); byte 0 when it is not paid.
        private List<Frame> PayConfirm(Player p, int actId, string orderId)
        {
            Order o = orderId != null && _orders.ContainsKey(orderId) ? _orders[orderId] : null;
            if (o == null || !o.Paid || o.PlayerId != p.PlayerId) return One(new Frame((short)actId).Byte(0));
            return Recharge(p, o, new Frame((short)actId).Byte(1).Int(o.Product.Diamonds + o.Product.Free));
        }

        private List<Frame> Recharge(Player p, Order o, Frame reply)
        {
            List<Frame> frames = One(reply);
            if (o.Granted) return frames;
            o.Granted = true;
            Grant(p, new List<int[]> { new[] { 2, 1002, o.Product.Diamonds + o.Product.Free } });
            if (!p.Recharged)
            {
                p.Recharged = true;
                Grant(p, FirstRechargeRewards);
                frames.Add(RewardList(FirstRechargeRewards));
            }
            frames.Add(PlayerAsset(p));
            return frames;
        }

        // 10005 PayQQ: the order (OPENID, OPENKEY, payId, rmb) and its checks (token: the payId): byte 1, int diamonds when
        // QQ has been paid (the diamonds go to the player: 2000); byte 0 when it is not paid; QQ bills the order at once.
        private List<Frame> QQPay(Player p, string payId, bool isOrder)
        {
            Order o = _orders.Values.LastOrDefault(x => x.PlayerId == p.PlayerId && x.Channel == "QQ" && x.Product.PayId.ToString() == payId);
            if (isOrder || o == null)
            {
                ShopData.Diamond d = Shop.Diamonds.FirstOrDefault(x => x.PayId.ToString() == payId);
                if (d == null) return One(new Frame(10005).Byte(0));
                o = NewOrder(p, "QQ", d);
                o.Paid = _testPays > 0;
                if (o.Paid) _testPays--;
            }
            if (!o.Paid) return One(new Frame(10005).Byte(0));
            return Recharge(p, o, new Frame(10005).Byte(1).Int(o.Product.Diamonds + o.Product.Free));
        }

        // 6305 ShareOk: the first share's reward, then a daily share's while daily shares are left: byte 1, the rewards (5000),
        // the assets (2000); byte 0 when no share is rewarded.
        private List<Frame> Share(Player p)
        {
            List<int[]> rewards;
            if (!p.Shared) { p.Shared = true; rewards = Lists.FirstShare; }
            else if (p.SharesToday < Lists.DailyShares) { p.SharesToday++; rewards = Lists.DailyShare; }
            else return One(new Frame(6305).Byte(0));
            Grant(p, rewards);
            return new List<Frame> { new Frame(6305).Byte(1), RewardList(rewards), PlayerAsset(p) };
        }

        // The share-picture generators (GET /Image/Game/Generator, /Image/Dalsarex/Generator: tt the card, p1.. its texts,
        // a/d/g the rabbit, core and scene): {"Uri": the picture's address}. No picture is drawn; the address names the card.
        private int _pictureId;

        private string ShareImage(NameValueCollection query)
        {
            return JsonSerializer.Serialize(new Dictionary<string, string> { { "Uri", "http://img.publisher.example/share/" + query["tt"] + "_" + (++_pictureId) + ".png" } });
        }

        // 5021 FriendLikeViaNotification (likeLoginId: who sent the notice): likes them back: byte 1, string their login
        // id (the notice back goes to it); byte 0 when they are liked already.
        private List<Frame> LikeBack(Player p, Player o)
        {
            if (o == null || o == p || o.LikedBy.Contains(p.PlayerId)) return One(new Frame(5021).Byte(0));
            o.LikedBy.Add(p.PlayerId);
            return One(new Frame(5021).Byte(1).Str(o.LoginId));
        }
    }
}
