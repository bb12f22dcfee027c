/*
 * Fills a reward slot's widgets: icon, frame, background, count text, name, level and star badges,
 * and a double-reward mark. ShowIcon takes a RewardLocalBase, and Init, for grid views, forwards
 * to it. The other entry points are a resource-type overload, a count-only variant and a
 * placeholder. Most widgets are checked for null first, but the resource overload, ShowIconNum and
 * SetIconType write to _rewardTxt, equipLv, avatarStarImg, coreStarGo or name directly. Those
 * widgets must be assigned before these calls.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 根据奖励下面显示的icon 一种是icon,一种是icon和icon上面的数量
/// </summary>
public class uGUICommonIcon : MonoBehaviour, IItems<RewardLocalBase>
{
	public Image _icon;
	public Image _frame;
    public Image _bg;//用于显示icon的背景	
	public Text _rewardTxt;
    public Text name;
    public Text equipLv;
    public GameObject coreStarGo;
    public Image avatarStarImg;
    public GameObject doubleGold;

    public void ShowEmptyIcon()
    {
        // Placeholder state loads the empty icon with the default frame and background, and clears
        // the count.
        uGUIPlayTool.LoadTextruePrefab("empty_icon", _icon, true);
        if (_frame)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", _frame, true);
        }
        if (_bg)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_bg_mat", _bg, true);
        }
        if (_rewardTxt)
        {
            _rewardTxt.text = string.Empty;
        }
    }

    /// <summary>
    /// 显示类型一 根据reward里面的奖励物品显示对应的icon
    /// </summary>
    /// <param name="rewardLocalBase"></param>
    public void ShowIcon(RewardLocalBase rewardLocalBase)
	{		
		uGUIPlayTool.LoadTextruePrefab(rewardLocalBase.iconPath, _icon, true);
        if (_frame)
        {
            uGUIPlayTool.LoadTextruePrefab(rewardLocalBase.framePath, _frame, true);
        }
        if (_bg)
        {
            uGUIPlayTool.LoadTextruePrefab(rewardLocalBase.bgPath, _bg, true);
        }

        if (_rewardTxt)
        {
            // The count is hidden for Equip and EquipSplit rewards but is still written, so a
            // needNum of 5 gives "x5" either way.
            _rewardTxt.ToggleVisible(rewardLocalBase.type != BpRewardType.EquipSplit && rewardLocalBase.type != BpRewardType.Equip);
            _rewardTxt.text = "x" + rewardLocalBase.needNum.ToString();
        }
        if(name)
        {
            // Rich text is turned on so markup left in the looked-up name can render.
            name.supportRichText = true;
            // The name is looked up in the config by namePath, then passed through
            // BpUtil.ReplaceRichText before display.
            name.text = BpUtil.ReplaceRichText(ConfigDataModel.getInstance().GetBpWordById(rewardLocalBase.namePath));
        }
        if (doubleGold != null)
        {
            // The double mark is set on or off on every call, so reused slots don't keep an old
            // state.
            if (rewardLocalBase.isDouble)
            {
                doubleGold.SetActive(true);
            }
            else
            {
                doubleGold.SetActive(false);
            } 
        }
	}

    public void ShowIcon(int resType, int resNum,bool withX = true)
    {
        // The icon comes from the resource type and the frame is always the default one; no
        // background or name is set here.
        uGUIPlayTool.LoadResPrefab(resType, _icon);

        if (_frame)
        {
            uGUIPlayTool.LoadTextruePrefab("Frame/icon_normal", _frame, true);
        }
        // withX chooses between "x12" and "12" for a resNum of 12.
        if (withX)
        {
            _rewardTxt.text = "x" + resNum.ToString();
        }
        else
        {
            _rewardTxt.text = resNum.ToString();
        }
    }

    /// <summary>
    /// 初始化接口，方便对IGridView接口的数据传入公共的IItem脚本里
    /// </summary>
    /// <param name="info"></param>
    /// <param name="index"></param>
    /// <param name="obj"></param>
    public void Init(RewardLocalBase info, int index, object[] obj)
    {
        ShowIcon(info);
    }

    /// <summary>
    /// 显示类型二 显示icon和icon下面的数量
    /// </summary>
    /// <param name="info"></param>
    public void ShowIconNum(RewardLocalBase info)
    {
        uGUIPlayTool.LoadTextruePrefab(info.iconPath, _icon, true);
        // Unlike ShowIcon, the count has no "x" prefix and its visibility is left unchanged.
        _rewardTxt.text = info.needNum.ToString();
        if (name)
        {
            name.text = BpUtil.ReplaceRichText(ConfigDataModel.getInstance().GetBpWordById(info.namePath));
        }
    }

    /// <summary>
    /// 根据相应的类型来设置奖励的上角标是等级还是数量 还有是否用字
    /// </summary>
    /// <param name="rewardType"></param>
    public void SetIconType(BpRewardType rewardType, bool withNum, bool withName)
    {
        // Only the badge matching the reward type stays visible. Equip shows the level, Avatar the
        // star image, and NitroCore the core stars.
        equipLv.ToggleVisible(rewardType == BpRewardType.Equip);
        avatarStarImg.ToggleVisible(rewardType == BpRewardType.Avatar);
        coreStarGo.ToggleVisible(rewardType == BpRewardType.NitroCore);
        name.ToggleVisible(withName);
        _rewardTxt.ToggleVisible(withNum);
    }
}
