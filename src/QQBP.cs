using UnityEngine;
using UnityEngine.Events;
using System.Collections;

/// <summary>Bridge for the QQ PC game client (publisher QQClient), beside MiBP, ShareBP and JPushBP.</summary>
// The QQ client starts the game with the player's openId/openKey (LoginScene puts them in OpenInfo); the
// game server checks them with QQ (QQ_IS_LOGIN), supplies the QQ user info (QQ_GET_USER_INFO) and bills
// QQ payments (PayQQ). Nothing here grants anything by itself.
public class QQBP : MonoBehaviour
{
    public class QQClientEnterInfo
    {
        public string openId = string.Empty;
        public string openKey = string.Empty;
        public string procpara = string.Empty;

        /// <summary>The QQ client must have passed both the open id and the open key.</summary>
        public bool OpenValible()
        {
            return !string.IsNullOrEmpty(openId) && !string.IsNullOrEmpty(openKey);
        }
    }

    // The QQ game VIP (blue diamond) page, opened in the browser to buy or renew.
    private const string BLUE_VIP_URL = "http://gamevip.qq.com/index.shtml?ADTAG=VIP.WEB.LTKP";
    // The open key is re-checked (and so kept alive) at most this often, in seconds.
    private const float SYNC_ONLINE_INTERVAL = 600f;
    // A pending QQ payment is asked about every PAY_CHECK_INTERVAL seconds, at most PAY_CHECK_MAX times.
    private const float PAY_CHECK_INTERVAL = 2f;
    private const int PAY_CHECK_MAX = 60;

    // Set from the PayQQ replies (Message_Pay.OnQQpayRcv): QQPayWait while pending, QQPayOk once paid.
    public static bool QQPayWait;
    public static bool QQPayOk;

    public QQClientEnterInfo OpenInfo = new QQClientEnterInfo();
    public QQUserInfo QQUserInfo = new QQUserInfo();
    // The QQ VIP level the last check-in reply gave; daily check-in rewards are looked up and claimed with it.
    public int TmpQQCheckInVipLv;

    private static QQBP _instance;
    private static float _lastSyncTime = -1f;

    public static QQBP getInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("QQBP");
            _instance = go.AddComponent<QQBP>();
        }
        return _instance;
    }

    void Awake()
    {
        _instance = this;
        // The last launch's parameters (ProtoFileLog.WriteInRrefs); LoginScene replaces them with
        // the command line's unless isQQTest is set.
        OpenInfo.openId = PlayerPrefs.GetString("OpenId");
        OpenInfo.openKey = PlayerPrefs.GetString("OpenKey");
        OpenInfo.procpara = PlayerPrefs.GetString("Process");
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>After the patch, for QQClient: has the server check the open key, then logs in.</summary>
    public static void QQLogin()
    {
        if (GameManager.publisher != Publisher.QQClient)
        {
            return;
        }
        _lastSyncTime = Time.realtimeSinceStartup;
        Message_QQ.SendQQIsLoginMessage(getInstance().OpenInfo, true);
    }

    /// <summary>On server time pushes: re-checks the open key now and then to keep the QQ session alive.</summary>
    public static void SyncQQOnLine()
    {
        if (GameManager.publisher != Publisher.QQClient)
        {
            return;
        }
        if (_lastSyncTime >= 0f && Time.realtimeSinceStartup - _lastSyncTime < SYNC_ONLINE_INTERVAL)
        {
            return;
        }
        _lastSyncTime = Time.realtimeSinceStartup;
        Message_QQ.SendQQIsLoginMessage(getInstance().OpenInfo, false);
    }

    /// <summary>QQ_IS_LOGIN reply: byte 1, or another byte and a string error id.</summary>
    // While logging in, success goes on to the user info; a refused key ends the game (restart from QQ).
    public static void OnIsLoginMsgRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (bm.readByte() == 1)
        {
            if (GameManager.CurrState == GameStateType.Game_QQLoading)
            {
                getInstance().SendUserInfoMsg();
            }
        }
        else
        {
            ShowErrorAndQuit(bm.readString());
        }
    }

    public void SendUserInfoMsg()
    {
        Message_QQ.SendQQUserInfoMessage(this.OpenInfo);
    }

    /// <summary>QQ_GET_USER_INFO reply: byte 1 and QQUserInfo, or another byte and a string error id.</summary>
    public static void OnUserInfoRcv(Notification notify)
    {
        ByteMessage bm = notify.GetBm();
        if (bm.readByte() == 1)
        {
            QQBP bp = getInstance();
            bp.QQUserInfo.Unpack(bm);
            if (GameManager.CurrState == GameStateType.Game_QQLoading)
            {
                Message_Login.SendQQRoleLoginMsgOneKey(bp.OpenInfo.openId);
            }
        }
        else
        {
            ShowErrorAndQuit(bm.readString());
        }
    }

    private static void ShowErrorAndQuit(string errorId)
    {
        MessageServerError errorArg = MessageArgsFactory.CreateSrvErrorArg(errorId, new UnityAction(Application.Quit));
        GameManager.DynamicWin.ShowServerModule(errorArg);
        GameManager.CurrEvent.enabled = true;
    }

    /// <summary>Buy/renew blue VIP button: the purchase happens on the QQ VIP page.</summary>
    public static void QQBlueVip()
    {
        Application.OpenURL(BLUE_VIP_URL);
    }

    /// <summary>Diamond top-up, billed by the server with QQ; one payment at a time.</summary>
    // Orders the product, then asks about it until the server reports it paid or failed (or the checks
    // run out). Diamonds come only from the server.
    public static void QQRMBPurchase(string payId, string rmb)
    {
        if (QQPayWait)
        {
            return;
        }
        QQPayOk = false;
        QQPayWait = true;
        Message_QQ.SendQQPayMessage(payId, rmb);
        QQBP bp = getInstance();
        bp.StartCoroutine(bp.PayCheckCoroutine(payId));
    }

    private IEnumerator PayCheckCoroutine(string payId)
    {
        for (int i = 0; i < PAY_CHECK_MAX && QQPayWait; i++)
        {
            yield return new WaitForSeconds(PAY_CHECK_INTERVAL);
            if (QQPayWait)
            {
                Message_Pay.SendQQPayCheck(payId);
            }
        }
        QQPayWait = false;
    }
}
