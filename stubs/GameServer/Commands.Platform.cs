// The game-server stand-in's platform replies (D1-D6): the QQ client's key check and user info (1013, 1012), the
// real-money orders and their confirmations (10000-10006) and the payment service that the billing stand-ins charge,
// shares (6305) and likes taken from a notification (5021). A purchase is paid only after a test's own call
// (TestPayNext); every other charge is refused, as an unpaid one.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace GameServer
{
    public sealed partial class Server
    {
        private const string QQKeyRefused = "10008";     // word id: the connection was lost, log in again

        private List<Frame> PlatformCommand(int actId, NameValueCollection form)
        {
            switch (actId)
            {
                case 1013: return One(QQIsLogin(form["OPENID"], form["OPENKEY"]));
                case 1012: return One(QQUserInfo(form["OPENID"], form["OPENKEY"]));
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
            if (p == null || p.QQVipLevel == 0) return f.Byte(0);
            return f.Byte(1).Byte(p.QQVipYear ? 1 : 0).Byte(p.QQVipSuper ? 1 : 0).Int(p.QQVipLevel);
        }
    }
}
