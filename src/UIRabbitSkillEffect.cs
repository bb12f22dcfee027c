/*
 * Shows a popup when a skill is unlocked or upgraded. Play fills the title, icon, background,
 * frame and name from the skill config. YieldPlay then shows effectGo, fires the animator's Play
 * trigger and hides effectGo again after a fixed wait. A request that arrives while effectGo is
 * visible is parked in one pending slot and played when the current popup ends, so only the latest
 * parked request survives.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIRabbitSkillEffect : UIScriptItem
{
    /// <summary>
    /// One pending slot; a second request made while another is parked overwrites it.
    /// </summary>
    private LuaRabbitSkillEffectInfo nextSkillEffect;
    private bool haveNext = false;

    public Animator ani;
    public GameObject effectGo;
    public Image iconPath;
    public Image iconFrame;
    public Text name;
    public Image iconBg;
    public Text tittle;

    private void Play(LuaRabbitSkillEffectInfo info)
    {
        // effectGo stays visible for the whole YieldPlay run, so its active state serves as the
        // busy flag.
        if(effectGo.activeSelf)
        {
            nextSkillEffect = info;
            haveNext = true;
            return;
        }

        DataSkill config = ConfigDataModel.getInstance().GetSkill(info.rabbitSkillId);
        //升级时
        if(info.isUpgrade)
        {
            string language = GetLangConstant(LanguageConstantType.tip_skill_upgrade);
            tittle.text = language;
        }
        //新获得时
        else
        {
            string language = GetLangConstant(LanguageConstantType.tip_skill_unlock);
            tittle.text = language;
        }
        uGUIPlayTool.LoadTextruePrefab(config.skillIcon, iconPath);

        // Only level 1 uses the first background and frame; any other level, such as 2 or 3, uses
        // the second pair.
        switch (config.skillLevel)
        {
            //普通
            case 1:
                uGUIPlayTool.LoadTextruePrefab("skill_bg1", iconBg);
                uGUIPlayTool.LoadTextruePrefab("skill_frame1", iconFrame);
                break;
            //精英
            default:
                uGUIPlayTool.LoadTextruePrefab("skill_bg2", iconBg);
                uGUIPlayTool.LoadTextruePrefab("skill_frame2", iconFrame);
                break;
        }
        name.text = GetLangConstant(config.skillName);
        StartCoroutine(YieldPlay());
    }

    private void Close()
    {
        uGUIPlayTool.ToggleVisible(effectGo, false);
    }

    private IEnumerator YieldPlay()
    {
        uGUIPlayTool.ToggleVisible(effectGo, true);
        ani.SetTrigger("Play");
        // the aniamtion contain one anim
        yield return new WaitForSeconds(0.56666666f);
        uGUIPlayTool.ToggleVisible(effectGo, false);
        // effectGo is already hidden here, so Play shows the parked request instead of parking it
        // again.
        if(haveNext)
        {
            haveNext = false;
            Play(nextSkillEffect);
        }
    }
}
