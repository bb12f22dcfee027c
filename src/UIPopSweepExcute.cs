/*
 * Sweep result popup. Each render resets the panels, plays the animation for the main ship and
 * starts a 2.5 second coroutine that reveals the rewards. Clicking the response button before then
 * stops the wait and reveals them at once, and clicking after the reveal closes the popup. The
 * reveal reads para as an array of reward lists, uses the single panel for one list and the multi
 * panel otherwise, and reports the daily sweep quest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPopSweepExcute : UIScriptBase
{
    public Text tittle1;
    public Text tittle2;
    public GameObject sweepOne;
    public GameObject sweepFive;
    public UIPoSweep_Item oneSweep;
    public UIPoSweep_Item[] fiveSweeps;
    public SingleUIResponse response;
    public GrahpicAniSettle grahpic;

    public GameObject ShipAniPanel;
    public List<GameObject> shipAni=new List<GameObject>();
    

    /// <summary>
    /// Becomes true once the rewards are shown, so ShowPanel runs only once per render and the
    /// button switches from skip to close.
    /// </summary>
    private bool isOpen;

    protected override void Awake()
    {
        tittle1.text = this.GetLangConstant(LanguageConstantType.tip_sweep_tittle);
        tittle2.text = this.GetLangConstant(LanguageConstantType.tip_sweep_tittle);

        response.AddEvent(() =>
        {
            if (isOpen)
            {
                LuaCavManager.PopCavNode(UIRootType.PopSweep);
            }
            else
            {
                // Stopping by name works because the coroutine was started with the string
                // overload.
                StopCoroutine("WaitSecOpenPanel");
                ShowPanel();
            }
        });
        RestPanel(); //初始化
        base.Awake();
    }

    protected override void ImplentOnRender()
    {
        base.ImplentOnRender();
        RestPanel();
        ShowEFX();
        StartCoroutine("WaitSecOpenPanel");
    }
    IEnumerator WaitSecOpenPanel()
    {
        yield return new WaitForSeconds(2.5f);
        ShowPanel();
    }
    
    private void ShowEFX()
    {
        ShipAniPanel.Visible(true);
        // Ship ids count from 1 and the list from 0, so ship 3 uses shipAni[2]; an id outside the
        // list plays nothing.
        int shipId= GameManager._Player.MainShipId - 1;
        if (shipAni.ContianIndex(shipId))
        {
            // Turning the object off and on re-runs its enable, so the effect replays even if it
            // was already active.
            shipAni[shipId].SetActive(false);
            shipAni[shipId].SetActive(true);
        }
    }
    void ShowPanel()
    {
        if (isOpen)
        {
            return;
        }
        isOpen = true;
        ShipAniPanel.Visible(false);

        List<RewardItem>[] rewardLists = para as List<RewardItem>[];
        // Exactly one list uses the single panel; any other count, zero included, uses the multi
        // panel.
        bool isOne = rewardLists.Length == 1;
        sweepOne.SetActive(isOne);
        sweepFive.SetActive(!isOne);
        if (isOne)
        {
            DisposeOne(new RewardLocalCollection(rewardLists[0].ToArray()));
        }
        else
        {
            List<RewardLocalCollection> collections = new List<RewardLocalCollection>();
            for (int i = 0; i < rewardLists.Length; i++)
            {
                collections.Add(new RewardLocalCollection(rewardLists[i].ToArray()));
            }
            DisposeFive(collections);
        }

        // The daily sweep quest is reported once per reveal, after the rewards are filled.
        GalleTecPush.DoDailyQuestReward("Job.Daily.Game.Sweep", true);
    }
    void RestPanel()
    {
        sweepOne.gameObject.SetActive(false);
        sweepFive.gameObject.SetActive(false);
        this.isOpen = false;
        RestAni();
    }

    void RestAni()
    {
        foreach (var ani in shipAni)
        {
            ani.Visible(false);
        }
    }
    void DisposeOne(RewardLocalCollection rewardBase)
    {
        
        oneSweep.SetContent(rewardBase, this.GetLangConstant(LanguageConstantType.tip_already_get));
    }
    void DisposeFive(List<RewardLocalCollection> collection)
    {
        uGUIPlayTool.ToggleUnityComponent(fiveSweeps, 0, collection.Count);
        for (int i = 0; i < collection.Count; i++)
        {
            // Each row is titled with its 1-based sweep number, so the third collection gets 3 in
            // the format.
            string s = string.Format(this.GetLangConstant(LanguageConstantType.tip_sweep_time_reward), i + 1);
            fiveSweeps[i].SetContent(collection[i], s);
        }
    }
}
