/*
 * Connects the game to an Android Mi SDK wrapper through a static AndroidJavaObject, adds a
 * CM10086 billing path, and runs the purchase flow. Awake sets the singleton and keeps it across
 * scenes. On Android it also creates the Java bridge and registers this object's name and
 * "_MiCallback" for callbacks. PayOrder stores the product and amounts and sends an order message.
 * PaySDK takes an order id and starts the SDK or CM charge. Results arrive in _MiCallback or
 * OnBillingResult, and a success starts PayResultCoroutine, which polls the server until FinishPay
 * or FailPay settles _orderResult.
 */
using UnityEngine;
using System.Collections;

public class MiBP : MonoBehaviour {
    public string appId  = "YOUR_MI_APP_ID";
    public string appKey = "YOUR_MI_APP_KEY";

    public delegate void MiEvent(int result, long uid, string sessionId);

    /// <summary>
    /// PayOrder sets this, and only FinishPay or FailPay clears it. While it is true, ExitMi does
    /// nothing.
    /// </summary>
    public bool _isPaying;
    private string _orderId;
    /// <summary>
    /// Holds 0 while a result is pending, 1 after FinishPay and -1 after FailPay.
    /// PayResultCoroutine keeps polling while it is 0.
    /// </summary>
    private int _orderResult;
    private string _productCode;
    private int _money;
    private int _diamond;
    /// <summary>
    /// True while a result query is outstanding. FinishPay, FailPay and DoingPay clear it so the
    /// poller may send again.
    /// </summary>
    private bool _isChecking;
    private int _checkTime;
    
    private static MiBP _instance;

    /// <summary>
    /// This is assigned only in Awake on Android, and every method that calls it depends on that
    /// having happened.
    /// </summary>
    private static AndroidJavaObject _bridge;

    public static MiBP getInstance() {
        return _instance;
    }

    public static void Clean() {
        if (_instance != null) {
            Destroy(_instance.gameObject);
        }
    }

    void Awake() {
        _instance = this;
        if (Application.platform == RuntimePlatform.Android) {
            AndroidJavaClass jc = new AndroidJavaClass("com.brivonex.dalsarex3d.MiBridge");
            _bridge = jc.CallStatic<AndroidJavaObject>("getInstance");
            _bridge.Call("InitMi", gameObject.name, "_MiCallback", appId, appKey);
        }
        // CM billing is initialized on any platform when the publisher is CM10086.
        if (GameManager.publisher == Publisher.CM10086) {
            CmBillingAndroid.Instance.InitializeApp();
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Data has the form "&lt;target&gt;_&lt;result&gt;". For example, "pay_0" gives target "pay"
    /// and result "0", and "0" means success for every target handled here.
    /// </summary>
    void _MiCallback(string data) {
        string[] results = data.Split('_');
        string target = results[0];
        string result = results[1];
        if (target == "login") {
            GameManager.DynamicWin.CloseLoadingModule();
            if (result == "0") {
                //成功
                Debug.Log("login success");
                // The SDK user id comes back as a long and is sent to the login message as a
                // string.
                string uid = _bridge.Call<long>("getSdkUserId").ToString();
                string sessionId = _bridge.Call<string>("getSdkSessionId");
                Message_Login.SendRoleLoginMessage(uid, sessionId, true, LoginSubType.None);
            } else {
                Debug.Log("login fail:" + result);
            }
        } else if (target == "pay") {
            if (result == "0") {
                //成功
                Debug.Log("pay success");
                // An SDK success is not final. The coroutine polls the server until FinishPay or
                // FailPay records the outcome.
                StartCoroutine(PayResultCoroutine());
            } else {
                Debug.Log("pay fail:" + result);
                FailPay();
            }
        } else if (target == "exit") {
            if (result == "0") {
                Application.Quit();
            }
        }
    }

    public string GetIMSI() {
        return _bridge.Call<string>("getIMSI");
    }
    public string GetMac() {
        return _bridge.Call<string>("getMac");
    }
    public string GetIP() {
        return _bridge.Call<string>("getIP");
    }
    public string GetUDID() {
        return _bridge.Call<string>("getUDID");
    }
    public string GetAndroidVer() {
        return _bridge.Call<string>("getAndroidVer");
    }
    public string GetDeviceModel() {
        return _bridge.Call<string>("getDeviceModel");
    }

    public void Login() {
        // This shows the loading layer, which _MiCallback closes when the login result arrives.
        GameManager.DynamicWin.DisplaySecondLayer(true);
        _bridge.Call("LoginMi");
    }

    public void ExitMi() {
        if (_isPaying) {
            return;
        }
        _bridge.Call("ExitMi");
    }

    /// <summary>
    /// The amounts are kept for PaySDK and FinishPay. rmb is multiplied by 100 for the Mi recharge
    /// events, so 6 becomes 600 cent.
    /// </summary>
    public void PayOrder(string productCode, int rmb, int diamond) {
        _productCode = productCode;
        _money = rmb;
        _diamond = diamond;
        GameManager.DynamicWin.DisplaySecondLayer(true);
        Message_Pay.SendPayOrderMessage(_productCode);
        _isPaying = true;
    }

    public void PaySDK(string orderId) {
        // Resetting to 0 makes a later PayResultCoroutine wait for this order's outcome.
        _orderResult = 0;
        _orderId = orderId;
        if (GameManager.publisher == Publisher.Mi) {
            MiDataBeforeRecharge(GameManager._Player.PlayerId, GameManager._Player.GetMaxLvRabbit().NowLv, _money*100);
            _bridge.Call("PayMi", _orderId, _productCode, GameManager._Player.PlayerName, GameManager._Player.PlayerId, _diamond, GameManager._Player.GetVipLv());
        } else if (GameManager.publisher == Publisher.CM10086) {
            
            // The CM result is delivered to OnBillingResult on this object by name.
            CmBillingAndroid.Instance.DoBilling(true, true, "005", string.Empty, gameObject.name, "OnBillingResult");

        }
    }

    public void FinishPay(int diamond) {
        _isChecking = false;
        _orderResult = 1;
        // The reward is built from "2_1002_" plus the diamond count, for example "2_1002_60".
        RewardLocalCollection rewardInfo = new RewardLocalCollection("2_1002_"+diamond);
        DalsarexEventController.AddRewardInfoToPlan(rewardInfo, LanguageConstantType.tip_buy_success);
        GameManager.DynamicWin.CloseLoadingModule();
        _isPaying = false;
        MiDataAfterRecharge(GameManager._Player.PlayerId, GameManager._Player.GetMaxLvRabbit().NowLv, _money*100);
    }

    /// <summary>
    /// Clearing _isChecking lets PayResultCoroutine send another result query on its next tick.
    /// </summary>
    public void DoingPay() {
        _isChecking = false;
    }

    public void FailPay() {
        _isChecking = false;
        _orderResult = -1;
        GameManager.DynamicWin.CloseLoadingModule();
        _isPaying = false;
    }

    /// <summary>
    /// Every 0.5 s it sends a query if none is outstanding or once _checkTime reaches 2. Trace:
    /// tick 1 sends and sets _checkTime to 1, and later ticks skip until DoingPay clears
    /// _isChecking. The next send makes _checkTime 2, and from then on every tick sends until
    /// _orderResult is nonzero.
    /// </summary>
    private IEnumerator PayResultCoroutine() {
        _checkTime = 0;
        while (_orderResult == 0) {
            yield return new WaitForSeconds(0.5f);
            if (!_isChecking || _checkTime >= 2) {
                Message_Pay.SendPayResultMessage(_orderId);
                _checkTime++;
                _isChecking = true;
            }
        }
    }

    public void InitBugly() {
        // The global flag keeps Bugly from being initialized more than once per run.
        if (!GlobalConstant.INIT_BUGLY_DONE) {
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.InitWithAppId("YOUR_BUGLY_APP_ID");
            BuglyAgent.EnableExceptionHandler();
            GlobalConstant.INIT_BUGLY_DONE = true;
        }
    }

    public void MiDataCreatePlayer(string playerId) {
        _bridge.Call("MiDataCreatePlayer", playerId);
    }
    public void MiDataRoleLevelUpgrade(string playerId, int level) {
        _bridge.Call("MiDataRoleLevelUpgrade", playerId, level);
    }
    public void MiDataLogin(string playerId, int level) { 
        _bridge.Call("MiDataLogin", playerId, level);
    }
    public void MiDataBeforeRecharge(string playerId, int level, int cent) { 
        _bridge.Call("MiDataBeforeRecharge", playerId, level, cent);
    }
    public void MiDataAfterRecharge(string playerId, int level, int cent) { 
        _bridge.Call("MiDataAfterRecharge", playerId, level, cent);
    }
    //恢复，切回
    public void MiDataOnResume() { 
        _bridge.Call("MiDataOnResume");
    }
    //暂停，切后台用
    public void MiDataOnPause() { 
        _bridge.Call("MiDataOnPause");
    }

    /******************************CM********************************/

    public void ExitCM() {
        // OnExitCM receives the dialog's answer and quits only on "1".
        CmBillingAndroid.Instance.ExitWithUI(gameObject.name, "OnExitCM");
    }

    void OnExitCM(string result) {
        Debug.Log("OnExitCM=" + result);
        if (result == "1") {
            Application.Quit();
        }
    }

    /// <summary>
    /// The result is '|'-separated. A second field of "1" reports the SMS payment with the stored
    /// order id and product code, and anything else calls FailPay.
    /// </summary>
    void OnBillingResult(string result) {
        Debug.Log("BillingResult=" + result);
        string[] results = result.Split('|');
        if ("1" == results[1]) {
            Debug.Log("BillingResult=success");
            Message_Pay.SendPaySMSMessage(_orderId, _productCode);
        } else {
            FailPay();
        }
    }

    public void CopyToClipboard(string content) {
        _bridge.Call("CopyToClipboard", content);
    }

    /// <summary>
    /// After delay seconds, the coroutine posts a GalleTecBilling request carrying the player id
    /// and order id.
    /// </summary>
    public void PurchaseUpdate(string orderID, float delay) {
        StartCoroutine(PurchaseCoroutine(orderID, delay));
    }

    private IEnumerator PurchaseCoroutine(string orderID, float delay) {
        yield return new WaitForSeconds(delay);
        Hashtable hash = new Hashtable();
        hash.Add("actId", CmdConstant.GalleTecBilling);
        hash.Add("userId", GameManager._Player.PlayerId);
        hash.Add("orderId", orderID);
        HttpClient.getInstance().post(hash);
    }

}
