/*
 * Builds the argument objects that popup and confirmation windows consume, most helpers simply
 * forwarding their parameters to the matching constructor. Some do more: the info-preview helpers
 * hand a preview module straight to GameManager.DynamicWin and return nothing, and the stamina and
 * app-store helpers attach closures that pop the current canvas node before moving to friends, the
 * store, a rewarded video or the support service. The stamina video path chains two asynchronous
 * callbacks, one for the ad and one for the reward request. Each callback ends by calling
 * CloseLoadingModule, after DisplaySecondLayer(true) was shown before its call started.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using JalraVio;

public struct MessageArgsFactory
{
    /// <summary>
    /// 創建一個指定的資源不足警告窗口參數
    /// </summary>
    public static MeesageResLinkArg CreateResErrorArg(ResType res, LanguageConstantType constant)
    {
        // The enum member's name, not its number, becomes the language id, so renaming a
        // LanguageConstantType member changes which text the window looks up.
        MeesageResLinkArg arg = new MeesageResLinkArg(constant.ToString(), res);
        return arg;
    }

    /// <summary>
    /// note提示窗口的參數
    /// </summary>
    public static MessageTipNorArg CreateErrorNorArg(LanguageConstantType constant)
    {
        return CreateErrorNorArg(constant.ToString());
    }

    public static MessageTipNorArg CreateErrorNorArg(LanguageConstantType constant, object value)
    {
        return CreateErrorNorArg(constant.ToString());
    }

    /// <summary>
    /// Both enum overloads end here; the MessageTipNorArg constructor sets the TipNormal window
    /// type.
    /// </summary>
    public static MessageTipNorArg CreateErrorNorArg(string id)
    {
        MessageTipNorArg arg = new MessageTipNorArg(id);
        return arg;
    }

    public static MessageCostConfirm CreateCostConfirmArg(string langId, int priceId, int priceNum, object onLua)
    {
        // The object overload wraps onLua in a closure that forwards it to LuaCmdSender.OnLua when
        // the window runs it, giving both overloads the same UnityAction shape.
        MessageCostConfirm arg = new MessageCostConfirm(langId, priceId, priceNum, onLua);
        return arg;
    }

    public static MessageCostConfirm CreateCostConfirmArg(string langId, int priceId, int priceNum, UnityAction action)
    {
        MessageCostConfirm arg = new MessageCostConfirm(langId, priceId, priceNum, action);
        return arg;
    }

    //獲取後端錯誤碼的參數
    public static MessageServerError CreateSrvErrorArg(string langId, UnityAction callback = null)
    {
        // The constructor takes the callback first and langId second; callback is null when the
        // caller passes none.
        MessageServerError arg = new MessageServerError(callback, langId);
        return arg;
    }

    public static MessageServerError CreateSrvErrorArg1(string langWord)
    {
        MessageServerError arg = new MessageServerError(langWord);
        return arg;
    }

    //一般確認窗口參數類(綁定ok和cancel的委託)
    public static MessageNormalConfirm CreateNormalConfirmArg(string word, UnityAction yesAction, UnityAction noAction)
    {
        MessageNormalConfirm arg = new MessageNormalConfirm(word, yesAction, noAction);
        return arg;
    }

    public static MessageNormalConfirm CreateNormalConfirmArg(string word, ConfirmWordType wordType, CancelWordType cwordType, UnityAction yesAction, UnityAction noAction)
    {
        MessageNormalConfirm arg = new MessageNormalConfirm(word,wordType,cwordType, yesAction, noAction);
        return arg;
    }

    public static MessageNormalConfirm CreateNormalConfirmArg1(string word, object yesAction)
    {
        MessageNormalConfirm arg = new MessageNormalConfirm(word, yesAction);
        return arg;
    }

    /// <summary>
    /// 創建去哪裡獲取訊息窗口參數的函數
    /// </summary>
    public static MessageInfoArgBase CreateMatArgs(RewardLocalBase localBase, LuaUIObject target)
    {
        // Equip and EquipSplit rewards get no origin popup and return null, so callers must check
        // the result; every other type gets one keyed by rewardId.
        if (localBase.type == BpRewardType.Equip || localBase.type == BpRewardType.EquipSplit)
        {
            return null;
        }
        LuaMatOriginInfoPopArgs arg = new LuaMatOriginInfoPopArgs(localBase.rewardId, target);
        return arg;
    }

    public static void CreateCheckInArgs(int signIndex ,LuaUIObject target)
    {
        // Unlike the Create...Arg helpers, this and the next two show their preview at once
        // through DynamicWin.ShowPopInfoModule instead of returning it; signIndex is passed on to
        // GetChceckInDataAtIndex.
        GameManager.DynamicWin.ShowPopInfoModule(new CheckInPreview(signIndex, target.transform));
    }

    public static void CreateSkillInfoArgs(int rabbitSkillId, LuaUIObject target)
    {
        GameManager.DynamicWin.ShowPopInfoModule(new SkillInfoPreview(rabbitSkillId, target.transform));
    }

    public static void CreateRewardArgs(RewardLocalBase localbase,Transform target)
    {
        GameManager.DynamicWin.ShowPopInfoModule(new NomalItemInfoPreview(localbase, target.transform));
    }

    /// <summary>
    /// 創建一個體力不足窗口參數
    /// </summary>
    /// <param name="word"></param>
    public static MessageStaminaConfirm CreateStaminaConfirmArg(string word)
    {
        // The normal-coin CPM counters supply the pair formatted into extraWord, e.g. gotNum 2 and
        // maxNum 5 fill {0} and {1}.
        GalleTec.CPMInfo cpm = GalleTecPush.QueryCPM(GalleTecPush.CpmActType.NormalCoin);
        // 是否要套上額外訊息
        bool isLackStamina = true;
        string extraWord = string.Format(ExtensionFunction.GetLanguage("tw_3"), cpm.gotNum, cpm.maxNum);// 需要影片{0}/{1}
        if (isLackStamina)
        {
            word = ExtensionFunction.GetLanguage("tw_1");   // 需要影片才能獲得更多體力
        }
        // AskStamina opens the friend screen and BuyStamina the store with argument 1; the last
        // closure starts a rewarded video. Each pops the current canvas node first.
        MessageStaminaConfirm arg = new MessageStaminaConfirm(word, ConfirmWordType.AskStamina, () => {
            LuaCavManager.PopCavNode();
            GameHomeland.Ghl.OnFriendEnter();
        }, ConfirmWordType.BuyStamina, () =>
        {
            LuaCavManager.PopCavNode();
            GameHomeland.Ghl.OnStoreEnter(1);
        }, isLackStamina, extraWord,
        // 額外的回呼(串接看影片)
        () => {
            LuaCavManager.PopCavNode();
            GameManager.DynamicWin.DisplaySecondLayer(true);
            // CloseLoadingModule runs first in every outcome; an unsuccessful ad and a successful
            // one without reward both end in the system_busy_tip server error window.
            GalleTec.ShowVideoAd(AdType.Stamina, (isSuccess, userData) => {
                GalleTec.DebugLog("MessageStaminaConfirm callback isSuccess=" + isSuccess);
                MessageServerError errorArg = null;
                GameManager.DynamicWin.CloseLoadingModule();
                if (isSuccess)
                {
                    GalleTec.VideoAdRewardInfo adReward = GalleTec.GetVideoAdRewardInfo();
                    if (adReward.hasReward)
                    {
                        GalleTec.DebugLog("Go to ask CPM reward API");
                        // PlayerPrefs.GetInt returns 0 when no server was saved, so the request
                        // then carries "0".
                        string strServerId = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
                        string rewardId = GalleTecPush.CpmRewardId[1];
                        GalleTec.DebugLog("rewardId=" + rewardId);
                        GameManager.DynamicWin.DisplaySecondLayer(true);
                        // The callback reads itemId and itemNum from the returned Hashtable with
                        // empty-string fallbacks, plays the reward effect only on success, and
                        // closes the loading module either way.
                        GalleTec.DoCPMReward((isSucc, retUserData) => {
                            if (isSucc)
                            {
                                Hashtable table = (Hashtable)retUserData;
                                string itemId = Utilities.LoadString(table["itemId"], string.Empty);
                                string itemNum = Utilities.LoadString(table["itemNum"], string.Empty);
                                GalleTec.DebugLog("reward itemId=" + itemId);
                                GalleTec.DebugLog("reward itemNum=" + itemNum);
                                GalleTecPush.getInstance().CPMRewardEffect(itemId, itemNum);
                            }
                            GameManager.DynamicWin.CloseLoadingModule();
                        }, rewardId, strServerId, null);
                        // Called after DoCPMReward returns rather than inside its callback, so it
                        // does not depend on isSucc.
                        GalleTecPush.DoDailyQuestReward("Job.Daily.Advertisement.Movie", true);
                    }
                    else
                    {
                        errorArg = CreateSrvErrorArg("system_busy_tip");
                        GameManager.DynamicWin.ShowServerModule(errorArg);
                    }
                }
                else
                {
                    errorArg = CreateSrvErrorArg("system_busy_tip");
                    GameManager.DynamicWin.ShowServerModule(errorArg);
                }
            }, null);
        });
        return arg;
    }

    /// <summary>
    /// 前往app store
    /// </summary>
    /// <param name="word"></param>
    public static MessageNormalConfirm CreateGoToAppStoreConfirmArg(string word)
    {
        // Like opens the store page; Dislike opens the GalleTec support service with the saved
        // server id and short user id.
        MessageNormalConfirm arg = new MessageNormalConfirm(word, ConfirmWordType.Like, CancelWordType.Dislike, () => {
            LuaCavManager.PopCavNode();
            GalleTec.OpenStore();
        }, () => {
            LuaCavManager.PopCavNode();
            // 跳出提示框後按取消會帶入GalleTec問與答服務
            string strServerId = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
            // The saved server id follows the same PlayerPrefs rule as the stamina path,
            // defaulting to "0".
            GalleTec.GalleTecSupport(strServerId, GameManager._Player.ShortUserId);
        });
        return arg;
    }

    public static MessageRewardConfirm CreateRewardConfirmArg(string word, ResType resType, int num)
    {
        // These last two are plain pass-throughs; only the ex-reward form carries an OK callback.
        MessageRewardConfirm arg = new MessageRewardConfirm(word, resType, num);
        return arg;
    }

    public static MessageExRewardConfirm CreateExRewardConfirmArg(string word, string rewardItemId, int num, UnityAction okCallback)
    {
        MessageExRewardConfirm arg = new MessageExRewardConfirm(word, rewardItemId, num, okCallback);
        return arg;
    }


}
