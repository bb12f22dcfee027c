/*
 * Groups a racer's skills by trigger type and applies or reverts their effects when triggers fire.
 * InitSkillInfo must run first, since Update reads _raceInfo. It caches sibling controllers and
 * the race info, buckets each skill in skillDict by its trigger type, and spawns each skill's
 * effect prefab in a stopped state. DoTrigger decides for each skill in a bucket whether to call
 * DoStartSkillEffect or DoEndSkillEffect. isTriggered makes a repeated start or end a no-op, and
 * oldValue carries the nitro value that End restores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSkillController : MonoBehaviour {

    private RaceInfo _raceInfo;
    private RacePlayerInfo _racePlayerInfo;
    /// <summary>
    /// Keys are (int)triggerType. Each list keeps skills in the order of the player's
    /// skillInfoList.
    /// </summary>
    private Dictionary<int, List<RacePlayerSkillInfo>> skillDict = new Dictionary<int, List<RacePlayerSkillInfo>>();

    private PlayerBuffController _playerBuffController;
    private PlayerController _playerController;

    /// <summary>
    /// If several skills have a non-zero fxType, the last one wins, and only its FX is driven by
    /// DoSkillFXStart and DoSkillFXStop.
    /// </summary>
    private RacePlayerSkillInfo _nitroSkillInfo;
    /// <summary>
    /// This holds delayed nitro starts so they can be cancelled when nitro ends.
    /// </summary>
    private List<Coroutine> _nitroCoroutineList = new List<Coroutine>();

    void Update () {
        // 触发计时的技能
        if (_raceInfo.raceState == RaceState.Racing && _racePlayerInfo.isStart && skillDict.ContainsKey(1)) {
            List<RacePlayerSkillInfo> skillInfoList = skillDict[1];
            for (int i = 0, c = skillInfoList.Count; i < c; i++) {
                RacePlayerSkillInfo skillInfo = skillInfoList[i];
                skillInfo.Update(this);
            }
        }
    }

    /// <summary>
    /// isShader comes out true if any skill has id 112, which is the skill that swaps the player
    /// material on start.
    /// </summary>
    public void InitSkillInfo(RacePlayerInfo racePlayerInfo, out bool isShader) {
        _playerBuffController = GetComponent<PlayerBuffController>();
        _playerController = GetComponent<PlayerController>();
        _raceInfo = RaceScene.getInstance().raceInfo;
        _racePlayerInfo = racePlayerInfo;
        isShader = false;

        for (int i = 0; i < _racePlayerInfo.skillInfoList.Count; i++) {
            RacePlayerSkillInfo skillInfo = _racePlayerInfo.skillInfoList[i];
            List<RacePlayerSkillInfo> skillInfoList;
            if (skillDict.ContainsKey((int)skillInfo.triggerType)) {
                skillInfoList = skillDict[(int)skillInfo.triggerType];
            } else {
                skillInfoList = new List<RacePlayerSkillInfo>();
                skillDict.Add((int)skillInfo.triggerType, skillInfoList);
            }
            skillInfoList.Add(skillInfo);


            // The FX is parented at this object's origin and stopped at once, so it shows only
            // when the skill starts or its fxType is signalled.
            if (!string.IsNullOrEmpty(skillInfo.dataSkill.fxPrefab)) {
                Object fxPre = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", skillInfo.dataSkill.fxPrefab);
                GameObject go = Instantiate(fxPre) as GameObject;
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                skillInfo.effectGo = go;

                skillInfo.StopSkillFX();
            }

            if (skillInfo.dataSkill.fxType != 0) {
                _nitroSkillInfo = skillInfo;
            }

            if (skillInfo.skillId == 112) {
                isShader = true;
            }
        }
    }

    public void DoTrigger(SkillTriggerType triggerType, float value) {
        if (skillDict.ContainsKey((int)triggerType)) {
            List<RacePlayerSkillInfo> skillInfoList = skillDict[(int)triggerType];
            for (int i = 0, c = skillInfoList.Count; i < c; i++) {
                RacePlayerSkillInfo skillInfo = skillInfoList[i];
                // A negative triggerValue means "below". With -0.4, a value of 0.3 starts the
                // skill and 0.5 ends it. With 0.6, a value of 0.7 starts it. A value equal to the
                // threshold ends it in both cases.
                if (triggerType == SkillTriggerType.HpPercent) {
                    // -0.4就是体力小于40%，体量小于多少触发
                    bool isLess = skillInfo.triggerValue < 0;
                    float percent = Mathf.Abs(skillInfo.triggerValue);
                    if (isLess) {
                        if (value < percent) {
                            DoStartSkillEffect(skillInfo);
                        } else {
                            DoEndSkillEffect(skillInfo);
                        }
                    } else {
                        if (value > percent) {
                            DoStartSkillEffect(skillInfo);
                        } else {
                            DoEndSkillEffect(skillInfo);
                        }
                    }
                } else if (triggerType == SkillTriggerType.Nitro) {
                    // A value of -1 ends nitro. The first skill in the bucket stops and clears
                    // every pending delayed start, so later skills find the list empty.
                    if (value == -1) {
                        for (int j = 0; j < _nitroCoroutineList.Count; j++) {
                            if (_nitroCoroutineList[j] != null) {
                                StopCoroutine(_nitroCoroutineList[j]);
                            }
                        }
                        _nitroCoroutineList.Clear();
                        DoEndSkillEffect(skillInfo);
                    } else {
                        // A triggerValue of 0 starts the skill at once. Otherwise it is a delay in
                        // seconds, so 2 starts the skill 2 s after nitro unless nitro ends first.
                        if (skillInfo.triggerValue == 0) {
                            DoStartSkillEffect(skillInfo);
                        } else {
                            _nitroCoroutineList.Add(StartCoroutine(DoNitroTriggerCoroutine(skillInfo)));
                        }
                    }
                } else {
                    // Other trigger types need an exact float match, and any other value ends the
                    // skill.
                    if (value == skillInfo.triggerValue) {
                        DoStartSkillEffect(skillInfo);
                    } else {
                        DoEndSkillEffect(skillInfo);
                    }
                }
                
            }
        }
    }

    private IEnumerator DoNitroTriggerCoroutine(RacePlayerSkillInfo skillInfo) {
        yield return new WaitForSeconds(skillInfo.triggerValue);
        DoStartSkillEffect(skillInfo);
    }

    public void DoStartSkillEffect(RacePlayerSkillInfo skillInfo) {
        if (skillInfo.isTriggered) {
            return;
        }
        for (int i = 0; i < skillInfo.dataSkill.effectTypeList.Count; i++) {
            SkillEffectType effectType = (SkillEffectType)skillInfo.dataSkill.effectTypeList[i];
            switch (effectType) {
                case SkillEffectType.Buff:
                    DoStartBuffEffect(skillInfo);
                    break;
                case SkillEffectType.MotorSpeed:
                    // This assigns rather than adds, and DoEndSkillEffect resets it to 0.
                    _racePlayerInfo.extraPercentMotorSpeed = skillInfo.effectValueSpecial;
                    break;
                case SkillEffectType.ObstacleType:
                    _racePlayerInfo.AddIgnoreObsDict(skillInfo.dataSkill.effectValue);
                    break;
                case SkillEffectType.NitroConsume:
                    // The old speed is saved before scaling. With 10 and an effectValueSpecial of
                    // 0.2 it becomes 12, and End restores 10.
                    skillInfo.oldValue = _racePlayerInfo.nitroMgr.nitroConsumeSpeed;
                    _racePlayerInfo.nitroMgr.nitroConsumeSpeed = _racePlayerInfo.nitroMgr.nitroConsumeSpeed * (1 + skillInfo.effectValueSpecial);
                    break;
                case SkillEffectType.NitroSpeed:
                    skillInfo.oldValue = _racePlayerInfo.nitroMgr.nitroSpeed;
                    _racePlayerInfo.nitroMgr.nitroSpeed = _racePlayerInfo.nitroMgr.nitroSpeed * (1 + skillInfo.effectValueSpecial);
                    _playerController.RefreshNitroSpeed();
                    break;
                case SkillEffectType.NitroHp:
                    skillInfo.oldValue = _racePlayerInfo.nitroMgr.nitroHpConsumeSpeed;
                    // This replaces the HP consumption speed instead of scaling it, and End
                    // restores the saved value.
                    _racePlayerInfo.nitroMgr.nitroHpConsumeSpeed = skillInfo.effectValueSpecial;
                    break;
                default:
                    break;
            }
        }
        skillInfo.isTriggered = true;
        // A skill with non-zero fxType leaves its FX to DoSkillFXStart and DoSkillFXStop.
        if (skillInfo.dataSkill.fxType == 0) {
            skillInfo.PlaySkillFX();
        }
        if (skillInfo.skillId == 112) {
            _playerController.ChangeMatToSkillShader();
        }
    }

    /// <summary>
    /// Each created buff task is kept so DoEndBuffEffect can remove it.
    /// </summary>
    private void DoStartBuffEffect(RacePlayerSkillInfo skillInfo) {
        for (int i = 0; i < skillInfo.effectBuffIdArr.Count; i++) {
            BuffTask buffTask = _playerBuffController.ConstructBuffTaskNode(skillInfo.effectBuffIdArr[i], skillInfo);
            skillInfo.buffTaskList.Add(buffTask);
        }
    }

    /// <summary>
    /// Mirrors DoStartSkillEffect step by step, restoring saved values or zeroing what Start set.
    /// </summary>
    public void DoEndSkillEffect(RacePlayerSkillInfo skillInfo) {
        if (!skillInfo.isTriggered) {
            return;
        }
        for (int i = 0; i < skillInfo.dataSkill.effectTypeList.Count; i++) {
            SkillEffectType effectType = (SkillEffectType)skillInfo.dataSkill.effectTypeList[i];
            switch (effectType) {
                case SkillEffectType.Buff:
                    DoEndBuffEffect(skillInfo);
                    break;
                case SkillEffectType.MotorSpeed:
                    _racePlayerInfo.extraPercentMotorSpeed = 0;
                    break;
                case SkillEffectType.ObstacleType:
                    // This calls ClearIgnoreObsDict rather than removing only this skill's
                    // obstacle value.
                    _racePlayerInfo.ClearIgnoreObsDict();
                    break;
                case SkillEffectType.NitroConsume:
                    _racePlayerInfo.nitroMgr.nitroConsumeSpeed = skillInfo.oldValue;
                    break;
                case SkillEffectType.NitroSpeed:
                    _racePlayerInfo.nitroMgr.nitroSpeed = skillInfo.oldValue;
                    _playerController.RefreshNitroSpeed();
                    break;
                case SkillEffectType.NitroHp:
                    _racePlayerInfo.nitroMgr.nitroHpConsumeSpeed = skillInfo.oldValue;
                    break;
                default:
                    break;
            }
        }
        skillInfo.isTriggered = false;
        if (skillInfo.dataSkill.fxType == 0) {
            skillInfo.StopSkillFX();
        }
        if (skillInfo.skillId == 112) {
            _playerController.ResetMat();
        }
    }

    /// <summary>
    /// With no task, it removes every buff task through the buff controller. With a task, it only
    /// drops that task from the list. When the list empties, it clears isTriggered directly without
    /// the other reversals or stopping FX.
    /// </summary>
    public void DoEndBuffEffect(RacePlayerSkillInfo skillInfo, BuffTask buffTask = null) {
        if (buffTask == null) {
            for (int i = 0; i < skillInfo.buffTaskList.Count; i++) {
                _playerBuffController.RemoveBuffTask(skillInfo.buffTaskList[i]);
            }
            skillInfo.buffTaskList.Clear();
        } else {
            skillInfo.buffTaskList.Remove(buffTask);
            if (skillInfo.buffTaskList.Count == 0) {
                skillInfo.isTriggered = false;
            }
        }
    }

    public void DoSkillFXStart(int fxType) {
        if (_nitroSkillInfo == null) {
            return;
        }
        // The FX plays only when the signalled fxType matches the stored skill's type.
        if (fxType == _nitroSkillInfo.dataSkill.fxType) {
            _nitroSkillInfo.PlaySkillFX();
        }
    }

    public void DoSkillFXStop(int fxType) {
        if (_nitroSkillInfo == null) {
            return;
        }
        if (fxType == _nitroSkillInfo.dataSkill.fxType) {
            _nitroSkillInfo.StopSkillFX();
        }
    }

}
