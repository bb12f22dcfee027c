/*
 * Holds four nitro core stats as integers. It fills them from text such as "id_value,id_value" or
 * from a message array of id and value pairs, and skips ids it does not track. Emission and score
 * addition are stored scaled by 100 and shown as percentages with at most one decimal.
 * LerpProperty subtracts one set from another, field by field, for display.
 */
using UnityEngine;

public struct NitroCoreProperty
{
    public int maxNitro;    //最大氮气
    public int scoreAddition;   //分数加成
    public int customSpeed; //自定义速度
    public int emissionSpeed;   //氮气核喷射速度

    public string GetEmission()
    {
        // emissionSpeed 1250 gives 12.5 and shows "12.5%", while 1200 shows "12%" because "0.#"
        // drops a zero decimal.
        return string.Format("{0}%", (emissionSpeed / 100F).ToString("0.#"));
    }
    /// <summary> 获得分数加成 </summary>
    public string GetScoreAddition()
    {
        return string.Format("{0}%", (scoreAddition / 100F).ToString("0.#"));
    }

    public void Clear()
    {
        maxNitro = 0;
        emissionSpeed = 0;
        customSpeed = 0;
        scoreAddition = 0;
    }
    //构造
    public void ConstructProperty(string coreAttr)
    {
        // Fields whose ids are absent keep their earlier values, so Clear gives a fresh start. A
        // repeated id overwrites the earlier value, and a part that is not an integer makes
        // int.Parse throw FormatException.
        string[] attrs = coreAttr.Split(',');
        for (int i = 0; i < attrs.Length; i++)
        {
            string[] items = attrs[i].Split('_');
            int id = int.Parse(items[0]);
            int val = int.Parse(items[1]);
            switch ((BpAttributeType)id)
            {
                case BpAttributeType.NitroCustomSpd:
                    customSpeed = val;
                    break;
                case BpAttributeType.MaxNitroFinal:
                    maxNitro = val;
                    break;
                case BpAttributeType.ScoreAddition:
                    scoreAddition = val;
                    break;
                case BpAttributeType.NitroEmissionSpeed:
                    emissionSpeed = val;
                    break;
                default:
                    break;
            }
        }
    }
    //从消息包构造属性
    public void ConstructProperty(ByteMessage bm)
    {
        // Each entry is an id followed by an int value. For an id not handled here, the value is
        // read and skipped.
        short length = bm.readArrLength();
        // As with the text form, ids that are missing leave their fields unchanged, and a repeated
        // id keeps its last value.
        for (short i = 0; i < length; i++)
        {
            int attId = bm.readInt();
            switch ((BpAttributeType)attId)
            {
                case BpAttributeType.NitroCustomSpd:
                    customSpeed = bm.readInt();
                    break;
                case BpAttributeType.MaxNitroFinal:
                    maxNitro = bm.readInt();
                    break;
                case BpAttributeType.ScoreAddition:
                    scoreAddition = bm.readInt();
                    break;
                case BpAttributeType.NitroEmissionSpeed:
                    emissionSpeed = bm.readInt();
                    break;
                default:
                    bm.readInt();
                    break;
            }
        }
    }

    /// <summary>
    /// 将左边的数值减去右边的数值（用于装备属性做展示）
    /// </summary>
    public static void LerpProperty(ref NitroCoreProperty left, NitroCoreProperty right)
    {
        // left is changed through ref while right is a struct copy; left 1500 minus right 1000
        // leaves 500 in that field.
        left.customSpeed -= right.customSpeed;
        left.emissionSpeed -= right.emissionSpeed;
        left.maxNitro -= right.maxNitro;
        left.scoreAddition -= right.scoreAddition;
    }
}
