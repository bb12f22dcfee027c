/*
 * Shows one row of blue-membership rewards: its icon, its reward grid and the layer that matches
 * the record's state. The row's button claims the reward by the stored tencent id. A row is filled
 * either by list index through Init or directly from a record through SetOneceContent.
 */
using JalraVio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlueVipDailyItem : UIItemsBase
{
    public Image vipIcon;
    public SingleUIResponse rwdBtn;
    public ItemsGrid rwdGrid;
    public Text title;
    public List<GameObject> layers = new List<GameObject>();

    int id;
    void Awake()
    {
        rwdBtn.AddEvent(OnRwdBtn, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    public override void Init(int index)
    {
        // List indexes start at 0, but icon assets and daily config entries are numbered from 1,
        // so index 0 loads BlueVip1 and daily entry 1.
        int iconIndex = index + 1;
        string path = "QQGame/BlueVipIcon/BlueVip" + iconIndex;

        DataVipTencentReward data = ConfigDataModel.getInstance().GetTencentDailyData(iconIndex);

        id = data.tencentId;
        uGUIPlayTool.LoadTextruePrefab(path, vipIcon, true);

        var reward = data.rewardList;
        SetReward(reward);
        ChangeLayer(data.state);
    }

    public void SetOneceContent(DataVipTencentReward data)
    {
        id = data.tencentId;
        title.text = ExtensionFunction.GetLanguage("qq_vip_title" + data.tencentType);

        var reward = data.rewardList;
        SetReward(reward);
        ChangeLayer(data.state);
    }

    private void SetReward(List<RewardLocalBase> rwd)
    {
        rwdGrid.Create<uGUICommonIcon, RewardLocalBase>(rwd);
    }

    /// <summary>
    /// Keeps visible only the layer whose list position equals the state's numeric value.
    /// </summary>
    private void ChangeLayer(DataVipTencentReward.State type)
    {
        for (int i = 0; i < layers.Count; i++)
        {
            layers[i].Visible((int)type == i);
        }
    }

    public void OnRwdBtn()
    {
        Message_QQCheckIn.PullRwd(id);
    }
}
