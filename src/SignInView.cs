/*
 * Drives the three tabs of the sign-in panel. Each tab click goes through TabCheck, which shows
 * the tab and queries GalleTec; the reply handlers then fill the view from
 * GalleTec.GetDailySignInInfo. Signing in shows the loading layer, calls GalleTec.SignIn and
 * reuses OnSignIn, whose slider animation ends in OnSliderAnimationComplete, where the day's
 * reward is granted once. The two reward lists are cached and rebuilt only when flagged stale; the
 * daily list is also rebuilt when the date changes.
 */
using JalraVio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Sign-in panel with three tabs: daily sign-in, daily rewards and cumulative rewards, each loaded
/// from GalleTec queries.
/// </summary>
public class SignInView : UIScriptModule
{
    public SingleUIResponse dailySignIn_Button;
    public SingleUIResponse dailyRewardIn_Button;
    public SingleUIResponse allRewardIn_Button;

    public GameObject dailySignAc_Button;
    public GameObject dailyRewardAc_Button;
    public GameObject allRewardAc_Button;

    public Text middleDescription_Text;
    public Text middleCondition_Text;

    public Slider middle_Slider;
    public Text middle_Text;
    /// <summary>
    /// The slider value and counter that the next animation starts from; OnSliderAnimationComplete
    /// stores the last end values here.
    /// </summary>
    public float original_Value;
    public float original_Text;

    public uGUICommonIcon[] daily_Icons;
    public uGUICommonIcon middle_Icon;

    public GameObject[] check_Array;

    public SingleUIResponse sign_Button;
    public GameObject cantSign_Button;
    public Text cantSign_Text;

    public Text[] allTime_Texts;

    public GameObject dailySign_Obj;
    public GameObject dailyReward_Obj;
    public GameObject allReward_Obj;

    public GameObject dailyReward_Prefab;
    public GameObject allReward_Prefab;

    private DateTime currentTime;
    /// <summary>
    /// Set when a sign-in reply should grant a reward; OnSliderAnimationComplete reads it and
    /// clears it.
    /// </summary>
    private bool shouldReward;
    private string middleDescriptionBase;

    private const string DAILY_SIGN = "daily_Sign";
    private const string DAILY_REWARD = "daily_Reward";
    private const string TOTAL_REWARD = "total_Reward";

    private List<DailyRewardItem> dailyRewardItems = new List<DailyRewardItem>();
    private List<AllRewardItem> _allRewardItems = new List<AllRewardItem>();

    /// <summary>
    /// Stale flags: a reward tab queries again while its flag is true, and clears the flag on a
    /// successful reply. A sign-in sets the total flag again.
    /// </summary>
    private bool shouldRefreshAll = true;
    private bool shouldRefreshDaily = true;

    /// <summary>
    /// Every read passes the list through ListRemoveNull first, so TabCheck and the item creator
    /// get the list after that cleanup.
    /// </summary>
    private List<AllRewardItem> allRewardItems
    {
        get
        {
            uGUIPlayTool.ListRemoveNull(_allRewardItems);
            return _allRewardItems;
        }
        set
        {
            _allRewardItems = value;
        }
    }

    private void Start()
    {
        // Starts on the sign-in tab, with all three contents hidden until a query reply shows one
        // of them.
        SetTab(true, false, false);
        InitButton();
    }

    private void InitButton()
    {
        dailySignIn_Button.AddEvent(() => TabCheck(DAILY_SIGN), EventTriggerType.PointerClick);
        dailyRewardIn_Button.AddEvent(() => TabCheck(DAILY_REWARD), EventTriggerType.PointerClick);
        allRewardIn_Button.AddEvent(() => TabCheck(TOTAL_REWARD), EventTriggerType.PointerClick);
        sign_Button.AddEvent(SignIn, EventTriggerType.PointerClick);
    }

    public override void OnImplent(UIScriptBase script)
    {
        base.OnImplent(script);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    private void SignIn()
    {
        GameManager.DynamicWin.DisplaySecondLayer(true);
        // The stored server preference number is sent as the user id string; a missing key gives
        // 0, which becomes "0".
        string userID = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER).ToString();
        // The false user data tells OnSignIn that this call came from an actual sign-in rather
        // than from a tab query, which passes true.
        GalleTec.SignIn(userID, OnSignIn, false);
    }

    private void OnSignIn(bool isSuccess, object userData)
    {
        // The loading layer opened before the query is closed first, on success and on failure
        // alike.
        GameManager.DynamicWin.CloseLoadingModule();

        if (isSuccess)
        {
            GalleTec.DailySignInInfo dailySignInfo = GalleTec.GetDailySignInInfo();
            string itemStr = dailySignInfo.totalSignInInfo.id + "_" + dailySignInfo.totalSignInInfo.reward_Count;
            RewardItem rewardItem = new RewardItem(itemStr);
            RewardLocalBase rewardBase = ResourceManager.PackRewardBasePara(rewardItem);
            middle_Icon.ShowIcon(rewardBase);
            // Appends the count to the original text, so only one " xN" suffix is ever shown.
            if (middleDescriptionBase == null)
            {
                middleDescriptionBase = middleDescription_Text.text;
            }
            middleDescription_Text.text = middleDescriptionBase + " x" + dailySignInfo.totalSignInInfo.reward_Count;
            string middleConditionStr = string.Format(ExtensionFunction.GetLanguage("invite_title_41"), "<color=#FF0000>" + dailySignInfo.totalSignInInfo.target_Count + "</color>");
            middleCondition_Text.text = middleConditionStr;

            // The loop runs over the icon slots, so signInInfos and check_Array need at least as
            // many entries. Each check mark follows its entry's status.
            for (int i = 0; i < daily_Icons.Length; i++)
            {
                string itemAgain = dailySignInfo.signInInfos[i].id + "_" + dailySignInfo.signInInfos[i].reward_Count;
                RewardItem rewardAgain = new RewardItem(itemAgain);
                RewardLocalBase rewardBaseAgain = ResourceManager.PackRewardBasePara(rewardAgain);
                daily_Icons[i].ShowIcon(rewardBaseAgain);
                check_Array[i].SetActive(dailySignInfo.signInInfos[i].status);
            }
            dailySign_Obj.SetActive(true);

            float originalValue = 0f;
            float originalText = 0f;

            // This is true when OnSignIn is called from a tab query and false when it is called
            // from SignIn. Only the false case, with a current reward id, animates from the stored
            // values and grants that reward.
            bool shouldDisplayAnimation = JalraVio.Utilities.LoadBool(userData, false);

            if (dailySignInfo.canSign)
            {
                sign_Button.gameObject.SetActive(true);
                cantSign_Button.SetActive(false);
            }
            else
            {
                sign_Button.gameObject.SetActive(false);
                // The can't-sign caption is the localized text followed by the next sign-in time
                // on a second line.
                string cantSignStr = ExtensionFunction.GetLanguage("invite_title_43") + "\n" + dailySignInfo.nextTime;
                cantSign_Text.text = cantSignStr;
                cantSign_Button.SetActive(true);
            }

            for (int i = 0; i < allTime_Texts.Length; i++)
            {
                allTime_Texts[i].text = dailySignInfo.allTimes[i];
            }

            // Otherwise the slider animates from 0 each time. After a sign-in it continues from
            // the previous end point, and the total list is marked stale.
            if (!shouldDisplayAnimation && !string.IsNullOrEmpty(dailySignInfo.currentSignInInfo.id))
            {
                originalValue = original_Value;
                originalText = original_Text;
                shouldRefreshAll = true;
                shouldReward = true;
            }
            
            // Example: 3 of 7 days gives a slider target of 3/7, about 0.43, and the text "3/7".
            SetSlider(originalValue, originalText, dailySignInfo.totalSignInInfo.current_Count, dailySignInfo.totalSignInInfo.target_Count);
        }
        else
        {
            ShowErrorMessage();
        }
    }

    private void SetSlider(float original, float originalText, float current, float max)
    {
        // Runs the slider and counter tweens together over 0.5 seconds, the slider with a back-out
        // ease, then calls OnSliderAnimationComplete with the whole current count as text.
        CocosAction.RunAction(gameObject, CCSequence.Create(
            CCSpawn.Create(
                CCEaseBackOut.Create((CCActionInterval)CCActionTween.Create(0.5f, gameObject, "OnSliderAnimation", middle_Slider, original, current / max)),
                CCActionTween.Create(0.5f, gameObject, "OnTextAnimation", new object[] { middle_Text, max }, originalText, (int)current)
                ),
            CCCallFunc.Create(gameObject, "OnSliderAnimationComplete", ((int)current).ToString())));
    }

    /// <summary>
    /// Tween callback: paras[0] is the current tweened value and paras[1] is the slider passed when
    /// the tween was created.
    /// </summary>
    private void OnSliderAnimation(object[] paras)
    {
        float value = JalraVio.Utilities.LoadFloat(paras[0], 0f);
        Slider slider = (Slider)paras[1];
        slider.value = value;
    }

    /// <summary>
    /// paras[0] is the tweened count and paras[1] is the {text, max} array passed to the tween; the
    /// output looks like "2/7".
    /// </summary>
    private void OnTextAnimation(object[] paras)
    {
        int result = JalraVio.Utilities.LoadInt(paras[0], 0);
        object[] paras2 = (object[])paras[1];
        Text text = (Text)paras2[0];
        int max = JalraVio.Utilities.LoadInt(paras2[1], 0);
        text.text = string.Format("{0}/{1}", result, max);
    }

    /// <summary>
    /// Saves the end state as the next start point. The arg is the whole-number string built in
    /// SetSlider, so int.Parse receives digits only.
    /// </summary>
    private void OnSliderAnimationComplete(string arg)
    {
        original_Value = middle_Slider.value;
        original_Text = int.Parse(arg);

        if (shouldReward)
        {
            this.shouldReward = false;
            GalleTec.DailySignInInfo dailySignInfo = GalleTec.GetDailySignInInfo();
            // The reward string uses the same "id_count" form as the icons, and the player's
            // assets are refreshed after the reward is queued for display.
            RewardLocalCollection back = new RewardLocalCollection(dailySignInfo.currentSignInInfo.id + "_" + dailySignInfo.currentSignInInfo.reward_Count);
            DalsarexEventController.AddRewardInfoToPlan(back, LanguageConstantType.tip_get_reward3);
            Message_Login.PlayerAssetRefresh(null);
        }
    }

    public void TabCheck(string type)
    {
        switch (type)
        {
            case DAILY_SIGN:
                SetTab(true, false, false);
                GameManager.DynamicWin.DisplaySecondLayer(true);
                GalleTec.QuerySignInInfo(OnSignIn, true);
                break;
            case DAILY_REWARD:
                SetTab(false, true, false);

                // A cached daily list is dropped when today differs from the day it was last
                // loaded. currentTime starts at DateTime's default value, so the first visit
                // always queries.
                if (DateTime.Today != currentTime)
                {
                    shouldRefreshDaily = true;
                }

                if (shouldRefreshDaily)
                {
                    // Old rows are hidden while the new query is pending.
                    foreach (DailyRewardItem item in dailyRewardItems)
                    {
                        item.Visible(false);
                    }
                    GameManager.DynamicWin.DisplaySecondLayer(true);
                    GalleTec.QueryDailySignInReward(OnQueryDailySignInReward, null);
                }
                else
                {
                    dailyReward_Obj.SetActive(true);
                }
                break;
            case TOTAL_REWARD:
                SetTab(false, false, true);

                if (shouldRefreshAll)
                {
                    foreach (AllRewardItem item in allRewardItems)
                    {
                        item.Visible(false);
                    }

                    GameManager.DynamicWin.DisplaySecondLayer(true);
                    GalleTec.QueryTotalSignInReward(OnQueryTotalSignInReward, null);
                }
                else
                {
                    allReward_Obj.SetActive(true);
                }
                break;
        }
    }

    private void OnQueryDailySignInReward(bool isSuccess, object userData)
    {
        GameManager.DynamicWin.CloseLoadingModule();

        if (isSuccess)
        {
            GalleTec.DailySignInInfo dailySignInfo = GalleTec.GetDailySignInInfo();
            List<GalleTec.DailySignInReward[]> rewardsParent = new List<GalleTec.DailySignInReward[]>();
            rewardsParent.AddRange(dailySignInfo.dailySignInRewards);
            ItemsCreater.getInstance().Create("DailySignInReward", dailyRewardItems, rewardsParent, dailyReward_Prefab);
            shouldRefreshDaily = false;
            // Records the day of this load so TabCheck can detect a date change.
            currentTime = DateTime.Today;
            dailyReward_Obj.SetActive(true);
        }
        else
        {
            ShowErrorMessage();
        }
    }

    private void OnQueryTotalSignInReward(bool isSuccess, object userData)
    {
        GameManager.DynamicWin.CloseLoadingModule();

        if (isSuccess)
        {
            GalleTec.DailySignInInfo dailySignInfo = GalleTec.GetDailySignInInfo();
            List<GalleTec.TotalSignInReward> rewardInfo = new List<GalleTec.TotalSignInReward>();
            rewardInfo.AddRange(dailySignInfo.totalSignInRewards);
            ItemsCreater.getInstance().Create("TotalSignInReward", allRewardItems, rewardInfo, allReward_Prefab);
            // The flag is cleared only on success, so a failed reply leaves the tab to query again
            // on the next visit.
            shouldRefreshAll = false;
            allReward_Obj.SetActive(true);
        }
        else
        {
            ShowErrorMessage();
        }
    }

    private void ShowErrorMessage()
    {
        MessageServerError messageServerError = MessageArgsFactory.CreateSrvErrorArg("system_busy_tip");
        GameManager.DynamicWin.ShowServerModule(messageServerError);
    }

    private void SetTab(bool signIn, bool dailyReward, bool allReward)
    {
        // Hides all three contents; each one is shown only after its data is ready, either in a
        // query reply or from the cache branch of TabCheck.
        dailySign_Obj.SetActive(false);
        dailyReward_Obj.SetActive(false);
        allReward_Obj.SetActive(false);

        // Each tab has an active and an inactive button; the selected tab shows its active one and
        // hides its clickable one.
        dailySignAc_Button.SetActive(signIn);
        dailySignIn_Button.gameObject.SetActive(!signIn);

        dailyRewardAc_Button.SetActive(dailyReward);
        dailyRewardIn_Button.gameObject.SetActive(!dailyReward);

        allRewardAc_Button.SetActive(allReward);
        allRewardIn_Button.gameObject.SetActive(!allReward);
    }
}
