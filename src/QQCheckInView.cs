/*
 * Shows a VIP check-in panel for the current VIP level. On render and on each OnUpdata, Init fills
 * three one-time reward items from config. It also swaps between a claim button and an
 * already-claimed marker according to the daily reward state for that level. The claim button
 * sends the pull request for the same level, and the second button opens an external web page in
 * the system browser.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QQCheckInView : UIScriptBase
{
    public ItemsGrid dailyGrid;
    public SingleUIResponse rewardCurrentBtn;
    public GameObject currentAlreadyBtn;
    public SingleUIResponse wwwBtn;
    public List<BlueVipDailyItem> oneceItems = new List<BlueVipDailyItem>();
    /// <summary>
    /// Both handlers are attached before base.Awake runs.
    /// </summary>
    protected override void Awake()
    {
        rewardCurrentBtn.AddEvent(() =>
        {
            Message_QQCheckIn.PullRwd(QQBP.getInstance().TmpQQCheckInVipLv);
        });
        wwwBtn.AddEvent(() =>
        {
            Application.OpenURL("http://gamevip.qq.com/index.shtml?ADTAG=VIP.WEB.LTKP");
        });
        base.Awake();
    }
    protected override void ImplentOnRender()
    {
        Init();
        base.ImplentOnRender();
    }

    private void Init()
    {
        dailyGrid.NoInfoCreate(7, true);
        var tmpLuxe = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Luxe);
        var tmpAnnual = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Annual);
        var tmpOnece = ConfigDataModel.getInstance().GetTencentDataByType(DataVipTencentReward.TencentRwdType.Onece);
        // oneceItems must hold at least three entries, filled in luxe, annual, one-time order, or
        // indexing throws.
        oneceItems[0].SetOneceContent(tmpLuxe);
        oneceItems[1].SetOneceContent(tmpAnnual);
        oneceItems[2].SetOneceContent(tmpOnece);
        //日常奖励
        var curDaily = ConfigDataModel.getInstance().GetTencentDailyData(QQBP.getInstance().TmpQQCheckInVipLv);
        // Claiming stays possible only when daily data exists and is not yet marked Already; a
        // null entry shows the already-claimed marker instead.
        var pullRwd = curDaily != null && curDaily.state != DataVipTencentReward.State.Already;
        rewardCurrentBtn.Visible(pullRwd);
        currentAlreadyBtn.Visible(!pullRwd);
    }
    protected override void CloseOnRender()
    {
        base.CloseOnRender();
    }
    protected override void OnUpdata()
    {
        Init();
        base.OnUpdata();
    }
}
