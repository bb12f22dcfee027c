/*
 * Turns a modifier's attribute id and raw parameter into display data: a localized name, a
 * formatted value string, the numeric value and a percent flag. The constructor gets the attribute
 * kind from id / 10 and looks up its name through the config singleton. It picks percent or plain
 * formatting from the remainder of id divided by that kind, then adds a plus sign unless the kind
 * is listed in the static exception list.
 */
using System;
using System.Collections.Generic;

public struct AttributeReveal
{
    //纯属属性数值显示用的
    public string name;
    public string value;
    public float originValue;
    public bool isPercent;
    /// <summary>
    /// Attribute kinds whose value text gets no leading "+".
    /// </summary>
    static List<LanguageAttriType> withOutSignAttri = new List<LanguageAttriType>()
    {
        LanguageAttriType.NitroConsume,
    };

    //一个修饰器带来的基础属性抛光公式
    public AttributeReveal(int id, int para)
    {
        ConfigDataModel cfg = ConfigDataModel.getInstance();

        // Integer division drops the last digit, so id 10002 gives 1000 (MaxHp); a kind with no
        // case leaves lan as None, and None is what the name lookup receives.
        int attriType = id / 10;
        LanguageAttriType lan = LanguageAttriType.None;
        switch (attriType)
        {
            case 1000:
                lan = LanguageAttriType.MaxHp;
                break;
            case 1002:
                lan = LanguageAttriType.Attack;
                break;
            case 1003:
                lan = LanguageAttriType.Accelerate;
                break;
            case 1004:
                lan = LanguageAttriType.MaxSpeed;
                break;
            case 1005:
                lan = LanguageAttriType.BeginSpd;
                break;
            case 1007:
                lan = LanguageAttriType.MaxNitro;
                break;
            case 1012: lan = LanguageAttriType.JumpHeight;
                break;
            case 1013:
                lan = LanguageAttriType.FallSpd;
                break;
            case 1014:
                lan = LanguageAttriType.FallSlipSpd;
                break;
            case 1015:
                lan = LanguageAttriType.ResultNitro;
                break;
            case 1016:
                lan = LanguageAttriType.ItemNitro;
                break;
            case 1017:
                lan = LanguageAttriType.GoldAddition;
                break;
            case 1018:
                lan = LanguageAttriType.ScoreAddition;
                break;
            case 1019:
                lan = LanguageAttriType.ExpAddition;
                break;
            case 1020:
                lan = LanguageAttriType.QTESpd;
                break;
            case 1021:
                lan = LanguageAttriType.NitroConsume;
                break;
            case 1022:
                lan = LanguageAttriType.InitalNitro;
                break;
            case 1023:
                lan = LanguageAttriType.NitroSprintAddition;
                break;
        }
        name = cfg.GetBpWord(lan);

        // The divisor is attriType: for id 10002 this is 10002 % 1000 = 2, which selects the
        // percent branch.
        int ind = id % attriType;
        if (ind == 2 || ind == 3)
        {
            // para is divided by 100 as an integer before the cast, so 250 becomes 2 and shows
            // "2%"; the fraction is lost and para itself is overwritten.
            float per = (float)(para = para / 100);
            originValue = per;
            value = per.ToString() + "%";
            isPercent = true;
        }
        else
        {
            value = para.ToString();
            originValue = para;
            isPercent = false;
        }
        // This gives for example "+2%"; NitroConsume values stay unsigned.
        if (!withOutSignAttri.Contains(lan)) value = "+" + value;
    }
}
