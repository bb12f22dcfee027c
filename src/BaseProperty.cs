/*
 * Collects numeric stats keyed by BpAttributeType ids, either from an array of SpawnBase entries
 * or from a ByteMessage stream of id/value pairs. BaseProperty is a struct, so assigning it or
 * passing it by value copies every field, which the subtraction operator relies on. BpAllProperty
 * is a separate, larger set of public stats plus a list of ids that IsIdValuable tests for
 * membership.
 */
using UnityEngine;
using System.Collections.Generic;

public struct BaseProperty
{
    public int maxHp;

    public int accelerate;

    public int maxSpeed;

    public int scoreAddition;

    /// <summary>
    /// 额外金币倍率
    /// </summary>
    public int FinalGoldModelPer;
    /// <summary>
    /// 额外体力倍率
    /// </summary>
    public int FinalEnergyModelPer;
    /// <summary>
    /// 最大速度倍率
    /// </summary>
    public int FinalMaxSpeedModelPer;
    /// <summary>
    /// 额外金币
    /// </summary>
    public int RaceResultGoldAddtion;

    /// <summary>
    /// Resets only the first four stats; the four multiplier and gold fields keep whatever values
    /// they already had.
    /// </summary>
    public void Clear()
    {
        maxHp = 0;
        accelerate = 0;
        maxSpeed = 0;
        scoreAddition = 0;
    }

    /// <summary>
    /// Starts from Clear, then assigns each matching entry's para. If an id appears more than once,
    /// the later entry wins. Ids other than the four handled here are ignored, so the multiplier
    /// fields are never set on this path.
    /// </summary>
    public void ReComposeProp(SpawnBase[] spList)
    {
        Clear();

        foreach (SpawnBase spawn in spList)
        {
            BpAttributeType attributeType = (BpAttributeType)spawn.id;
            switch (attributeType)
            {
                case BpAttributeType.MaxHpFinal:
                    maxHp = spawn.para;
                    break;

                case BpAttributeType.ScoreAddition:
                    scoreAddition = spawn.para;
                    break;

                case BpAttributeType.AcceSpdFinal:
                    accelerate = spawn.para;
                    break;

                case BpAttributeType.MaxSpdFinal:
                    maxSpeed = spawn.para;
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Treats scoreAddition as hundredths of a percent: 1250 becomes 12.5 and prints as "12.5%",
    /// while 1200 prints as "12%" because the "0.#" format drops a zero decimal.
    /// </summary>
    public string GetScoreAddition()
    {
        return string.Format("{0}%", ((float)scoreAddition / 100).ToString("0.#"));
    }

    /// <summary>
    /// Expects a length prefix followed by that many (int id, int value) pairs. It does not clear
    /// first, so stats missing from the message keep their earlier values.
    /// </summary>
    public void ConstructProperty(ByteMessage bm)
    {
        short paraSize = bm.readArrLength();

        for (short i = 0; i < paraSize; i++)
        {
            int id = bm.readInt();
            
            // The id is read here and the value is read inside GetPropertyByType, so these two
            // reads must stay in this order to keep the stream aligned.
            GetPropertyByType(id, bm);
        }
    }

    /// <summary>
    /// Always consumes one int from bm, even for an unknown id, so the stream stays aligned with
    /// the next pair.
    /// </summary>
    public void GetPropertyByType(int id, ByteMessage bm)
    {
        int value = bm.readInt();

        BpAttributeType attributeId = (BpAttributeType)id;

        switch (attributeId)
        {
            case BpAttributeType.MaxHpFinal:
                maxHp = value;
                break;
            case BpAttributeType.ScoreAddition:
                scoreAddition = value;
                break;
            case BpAttributeType.AcceSpdFinal:
                accelerate = value;
                break;
            case BpAttributeType.MaxSpdFinal:
                maxSpeed = value;
                break;
            case BpAttributeType.FinalGoldModelPer:
                FinalGoldModelPer = value;
                break;
            case BpAttributeType.FinalEnergyModelPer:
                FinalEnergyModelPer = value;
                break;
            case BpAttributeType.FinalMaxSpeedModelPer:
                FinalMaxSpeedModelPer = value;
                break;
            case BpAttributeType.RaceResultGoldAddtion:
                RaceResultGoldAddtion = value;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Subtracts only maxHp, accelerate, maxSpeed and scoreAddition; the other four fields come
    /// from left unchanged. Since left is a copy, the caller's value is not modified.
    /// </summary>
    public static BaseProperty operator -(BaseProperty left, BaseProperty right)
    {
        left.maxHp -= right.maxHp;

        left.accelerate -= right.accelerate;

        left.maxSpeed -= right.maxSpeed;

        left.scoreAddition -= right.scoreAddition;
        return left;
    }
}

public class BpAllProperty
{
    /// <summary>
    /// 最大血量
    /// </summary>
    public int MaxHp;
    /// <summary>
    /// 当前血量
    /// </summary>
    public int CurrHp;
    /// <summary>
    /// 攻击力
    /// </summary>
    public int Atk;
    /// <summary>
    /// 加速度
    /// </summary>
    public int AcceSpd;
    /// <summary>
    /// 最大速度
    /// </summary>
    public int MaxSpd;
    /// <summary>
    /// 当前速度
    /// </summary>
    public int CurrSpd;
    /// <summary>
    /// 氮气总量
    /// </summary>
    public int NitroGross;
    /// <summary>
    /// 一段氮气
    /// </summary>
    public int OneStageNitro;
    /// <summary>
    /// 二段氮气
    /// </summary>
    public int TwoStageNitro;
    /// <summary>
    /// 三段氮气
    /// </summary>
    public int ThreeStageNitro;
    /// <summary>
    /// 跳跃高度
    /// </summary>
    public int JumpHeight;
    /// <summary>
    /// 下落速度
    /// </summary>
    public int FallSpd;
    /// <summary>
    /// 滑翔下落速度
    /// </summary>
    public int GlideFallSpd;
    /// <summary>
    /// 竞速获得额外氮气
    /// </summary>
    public int NitroAddPer_Rlt;
    /// <summary>
    /// 冲刺获得额外氮气
    /// </summary>
    public int NitroAddPer_Spr;
    /// <summary>
    /// 金币加成百分比
    /// </summary>
    public int GoldAddper;
    /// <summary>
    /// 分数加成百分比
    /// </summary>
    public int ScoreAddper;
    /// <summary>
    /// 经验值加成百分比
    /// </summary>
    public int ExpAddper;
    /// <summary>
    /// 比赛开跑监速率
    /// </summary>
    public int BeginRaceAccePer;

    /// <summary>
    /// 不显示的属性
    /// </summary>
    public List<int> valuableList = new List<int>();

    public BpAllProperty()
    {
    }

    /// <summary>
    /// Performs a linear search of valuableList. It returns false while the list is still empty.
    /// </summary>
    public bool IsIdValuable(int id)
    {
        return valuableList.Contains(id);
    }
}
