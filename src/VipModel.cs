/*
 * Holds the player's VIP ship tier and days left, resolves that tier's config data, and builds the
 * rich-text benefit lines the VIP view shows. The view subscribes through modelViewAction, and
 * ViewAction forwards events to it. A tier id of 0 means no VIP.
 */
using System.Collections.Generic;
using UnityEngine.Events;
public class VipModel
{
    public DataVip MyVipInfo = new DataVip();
    private DataVip vip = new DataVip();
    private int _vipShipId;
    public List<string> LanguageContent = new List<string>();
    public VipModel()
    {
        InitString();
    }
    public bool IsVip
    {
        get
        {
            return VipShipId > 0;
        }
    }
    public int VipShipId
    {
        get
        {
            return _vipShipId;
        }
        private set
        {
            _vipShipId = value;
        }
    }
    public int VipLeftDays;
    public UnityAction<VipShipView.VipViewActType, object[]> modelViewAction;
    public void ViewAction(VipShipView.VipViewActType type, params object[] objs)
    {
        if (modelViewAction != null)
            modelViewAction(type, objs);
    }
    public void SetVip(int id, int days)
    {
        VipShipId = id;
        VipLeftDays = days;
        // Id 0 falls back to the empty default DataVip; any other id is looked up in config.
        MyVipInfo = VipShipId == 0 ? vip : ConfigDataModel.getInstance().GetVipData(id);
    }
    void InitString()
    {
        ConfigDataModel dataModel = ConfigDataModel.getInstance();
        // Index 0 is empty so that indexes 1 to 7 match the right numbers used in a ColorKey.
        LanguageContent = new List<string>(){
            string.Empty,             
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right1),
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right2),
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right3),
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right4),
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right5),
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right6),
            dataModel.GetBpWord(LanguageConstantType.tip_ship_right7),
        };
    }
    /// <summary>
    /// Parallel to LanguageContent by index. Entries 0, 2 and 4 are empty, so the format strings at
    /// those indexes get an empty coloured value.
    /// </summary>
    List<string> infoStrList(DataVip data)
    {
        List<string> strs = new List<string>(){
            string.Empty,
            data.LevelRestNumMax.ToString(),
            string.Empty,
            data.RaceItemSale.ToString(),
            string.Empty,
            data.EndlessRecoverNumAdd.ToString(),
            data.CoreEnergyAdd.ToString(),
            data.CoreDurableAdd.ToString(),
        };
        return strs;
    }
    /// <summary>
    /// The key is a comma list of "index_flag" items, such as "3_0,5_1". For "3_0",
    /// LanguageContent[3] is formatted with RaceItemSale coloured EC7078. For "5_1", the whole
    /// formatted line is also wrapped in ca7325. Each line ends with "^", including the last. Items
    /// that don't split into exactly two parts are skipped.
    /// </summary>
    public string getColorContent(string key, DataVip data)
    {
        string s = string.Empty;
        string[] _arr = key.Split(',');
        foreach (var item in _arr)
        {
            string[] _tmp = item.Split('_');
            if (_tmp.Length == 2)
            {
                string tmp = string.Empty;
                List<string> strs = infoStrList(data);
                string tmp2 = string.Format(LanguageContent[int.Parse(_tmp[0])], uGUIPlayTool.RichTextColor("EC7078", strs[int.Parse(_tmp[0])]));
                if (_tmp[1] == "1")
                {
                    tmp = uGUIPlayTool.RichTextColor("ca7325", tmp2);
                }
                else
                {
                    tmp = tmp2;
                }
                s += tmp + "^";
            }
        }
        return s;
    }
}
