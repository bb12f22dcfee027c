/*
 * Defines the data handed to info popups and message windows. The MessageInfoArgBase family stores
 * an id or reward base with a target Transform and offset, answers title and description from
 * config lookups, and turns the anchor into a world point through GetPos. MessageInfoPreviewModule
 * subclasses instead fill title, name, level, attributes and content lines in their constructors
 * from config and game data, and the window reads them through plain getters. The window args set
 * a MessageWndType and carry the callbacks a button runs, several of which pop the current canvas
 * node before opening a store or the mall.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


#region Message Info argment
/// <summary>
/// 賽道物件item介紹,Race
/// </summary>
public class RaceItemInfoPopArgs : MessageInfoArgBase
{
    private int raceItemId;

    /// <summary>
    /// Chains implicitly to the parameterless base constructor, which loads ConfigDataModel; the
    /// popup is offset 200 units right and 90 up in the parent's space.
    /// </summary>
    public RaceItemInfoPopArgs(int raceItemId, Transform target)
    {
        popType = InfoPopType.RaceItemDesc;
        this.raceItemId = raceItemId;
        this.target = target;
        offset = new Vector3(200f, 90, 0);
    }

    /// <summary>
    /// Two lookups: the config entry holds a word id, and GetBpWordById turns it into display text;
    /// the other config-backed arg classes resolve text the same way on every call.
    /// </summary>
    public override string GetDesc()
    {
        string key = model.GetRaceItem(raceItemId).startItemDesc;
        return model.GetBpWordById(key);
    }
}

/// <summary>
/// 道具來源查看
/// </summary>
public class LuaMatOriginInfoPopArgs : MessageInfoArgBase
{
    private int matId;

    /// <summary>
    /// The LuaUIObject's transform becomes the anchor, with the popup 120 units above it.
    /// </summary>
    public LuaMatOriginInfoPopArgs(int matId, LuaUIObject target)
    {
        popType = InfoPopType.MatDesc;
        this.matId = matId;
        this.target = target.transform;
        offset = Vector3.up * 120;
    }

    public override string GetDesc()
    {
        string key = model.GetItemInfo(matId).itemFromDes;
        return model.GetBpWordById(key);
    }
}

/// <summary>
/// 技能查看
/// </summary>
public class LuaSkillInfoPopArgs : MessageInfoArgBase
{
    private int rabbitSkillId;

    /// <summary>
    /// No offset is set, so it stays the zero vector and GetPos returns the target's own world
    /// position.
    /// </summary>
    public LuaSkillInfoPopArgs(int rabbitSkillId, LuaUIObject target)
    {
        popType = InfoPopType.SkilLDetail;
        this.rabbitSkillId = rabbitSkillId;
        this.target = target.transform;
    }

    public override string GetDesc()
    {
        string key = model.GetSkill(rabbitSkillId).skillDesc;
        return model.GetBpWordById(key);
    }

    public override string GetTittle()
    {
        string key = model.GetSkill(rabbitSkillId).skillName;
        return model.GetBpWordById(key);
    }
}

/// <summary>
/// 裝備信息展示窗口
/// </summary>
public class EquipInfoPopArgs : MessageInfoArgBase
{
    /// <summary>
    /// equipId drives title, description and attribute lookups; localBase only feeds
    /// GetRewardDisplay.
    /// </summary>
    private int equipId;

    private RewardLocalBase localBase;

    /// <summary>
    /// True from the LuaUIObject constructor, caller-chosen in the RewardLocalBase one, and left
    /// false by the int-and-Transform one.
    /// </summary>
    public bool isRightAnchorPoint;

    public EquipInfoPopArgs(int equipId, Transform target)
    {
        this.popType = InfoPopType.EquipDetail;
        this.equipId = equipId;
        this.target = target;
        // The display base is packed here from a RewardItem built from the id, whereas the next
        // constructor takes a prebuilt base and derives equipId from its rewardId.
        this.localBase = ResourceManager.PackRewardBasePara(new RewardItem(equipId, 6));
        this.offset = Vector3.up * 50;
    }

    /// <summary>
    /// Sets no offset, so this popup sits on the target itself.
    /// </summary>
    public EquipInfoPopArgs(RewardLocalBase localbase , Transform target ,bool isRightAnchor)
    {
        this.popType = InfoPopType.EquipDetail;
        this.localBase = localbase;
        this.equipId = localbase.rewardId;
        this.target = target;
        this.isRightAnchorPoint = isRightAnchor;
    }
    /// <summary>
    /// 打造窗口與解鍛窗口調用用,要固定右邊錨點
    /// </summary>
    /// <param name="equipId"></param>
    /// <param name="target"></param>
    public EquipInfoPopArgs(int equipId, LuaUIObject target)
    {
        this.popType = InfoPopType.EquipDetail;
        this.equipId = equipId;
        this.localBase = ResourceManager.PackRewardBasePara(new RewardItem(equipId, 6));
        this.target = target.transform;
        this.isRightAnchorPoint = true;
    }
    public override string GetDesc()
    {
        string key = model.GetEquipinfo(equipId).equipDes;
        return model.GetBpWordById(key);
    }

    public override string GetTittle()
    {
        string key = model.GetEquipinfo(equipId).equipName;
        return model.GetBpWordById(key);
    }

    /// <summary>
    /// Read from config on each call rather than stored on the arg.
    /// </summary>
    public List<AttributeReveal> GetAttributeList()
    {
       return model.GetEquipinfo(equipId).attributeList;
    }

    public RewardLocalBase GetRewardDisplay()
    {
        return localBase;
    }
}
/// <summary>
/// 各種獎勵訊息窗口
/// </summary>
public class RewardInfoPopArgs : MessageInfoArgBase
{
    private RewardLocalBase localBase;

    private Descinfo detail;

    public RewardInfoPopArgs(RewardItem item, Transform target)
    {
        this.popType = InfoPopType.RewardDetail;
        this.localBase = ResourceManager.PackRewardBasePara(item);
        this.target = target;
        // Name and description are resolved once here and cached in detail, unlike the other arg
        // classes, which look them up on each Get call.
        this.detail = ResourceManager.GetBpRewardDesc(item.rewardType, item.rewardId);
        this.offset = Vector3.up * 50;
    }

    public RewardInfoPopArgs(RewardLocalBase localBase, Transform target)
    {
        this.popType = InfoPopType.RewardDetail;
        this.localBase = localBase;
        this.target = target;
        this.detail = ResourceManager.GetBpRewardDesc(localBase.GetRewardType(),localBase.rewardId);
        this.offset = Vector3.up * 50;
    }


    public override string GetDesc()
    {
        return detail.desc;
    }

    public override string GetTittle()
    {
        return detail.name;
    }

    public RewardLocalBase GetRewardDisplay()
    {
        return localBase;
    }

}



/// <summary>
/// 信息窗口展示傳參基類
/// </summary>
public class MessageInfoArgBase
{
    /// <summary>
    /// Added to target.localPosition in GetPos; zero unless a subclass sets it.
    /// </summary>
    protected Vector3 offset;

    //保留
    public InfoPopType popType;

    //保留
    public BpRewardType rewardType;

    protected List<AttributeReveal> attributeList;

    protected RewardLocalBase rewardInfo;

    protected ConfigDataModel model;

    protected Transform target;

    public MessageInfoArgBase()
    {
        // Only this constructor assigns model, and every subclass in this file chains to it; the
        // GetDesc and GetTittle overrides that use model depend on it being set.
        model = ConfigDataModel.getInstance();
    }

    public MessageInfoArgBase(RewardItem item)
    {
        rewardInfo = ResourceManager.PackRewardBasePara(item);
    }

    public MessageInfoArgBase(RewardLocalBase reward)
    {
        rewardInfo = reward;
    }

    /// <summary>
    /// The base versions throw NotSupportedException, so a window may call only the getters its arg
    /// class overrides.
    /// </summary>
    public virtual string GetDesc()
    {
        throw new System.NotSupportedException();
    }

    public virtual string GetTittle()
    {
        throw new System.NotSupportedException();
    }

    public virtual string GetSkillDesc()
    {
        throw new System.NotSupportedException();
    }

    /// <summary>
    /// 處理UICamera 2和UICamera 1座標系轉換的固定代碼
    /// </summary>
    public virtual Vector3 GetPos()
    {
        // Maps target.localPosition plus offset from the parent's local space to world space: with
        // offset (0,120,0), local position (5,5,0) and an unrotated, unscaled parent at world
        // (10,0,0), the result is (15,125,0). A target with no parent throws
        // NullReferenceException.
        return target.parent.TransformPoint(target.localPosition + offset);
    }

    public List<AttributeReveal> GetAttributeReveals()
    {
        return attributeList;
    }
}

public class EquipInfoPopArg : MessageInfoArgBase
{
    public EquipInfoPopArg() : base()
    {

    }

    public override string GetSkillDesc()
    {
        return base.GetSkillDesc();
    }
}
#endregion 

#region Message Info module

/// <summary>
/// 訊息窗口展示模組
/// 
/// </summary>
public class MessageInfoPreviewModule
{
    /// <summary>
    /// title, name and OneContent start null, lv starts empty so GetLv returns "" for modules
    /// without a level, and the collections start non-null until a subclass replaces them.
    /// </summary>
    protected string title;

    protected string name;
    protected string lv = string.Empty;

    protected Dictionary<string, string> attributeDict = new Dictionary<string, string>();

    protected List<string> contentList = new List<string>();
    public bool hasHeart;
    protected RewardLocalBase localBase;
    protected string OneContent;
    protected List<RewardLocalBase> RewardList = new List<RewardLocalBase>();

    /// <summary>
    /// 記錄文件點擊的target和生產模組，適用於簡單的訊息注入...
    /// </summary>
    private Transform targeTransform;
    public InfoPopType PopType;

    public MessageInfoPreviewModule(Transform Trans)
    {
        targeTransform = Trans;
    }

    public virtual Vector3 GetPos()
    {
        // Same conversion as the arg base class but with no offset, so the popup anchors on the
        // clicked transform.
        return targeTransform.parent.TransformPoint(targeTransform.localPosition);
    }

    public string GetTitle()
    {
        return title;
    }

    public string GetName()
    {
        return name;
    }

    public RewardLocalBase GetLocalBase()
    {
        return localBase;
    }

    public Dictionary<string, string> GetAttributeDict()
    {
        return attributeDict;
    }

    public List<string> GetContentList()
    {
        return contentList;
    }

    public string GetLv()
    {
        return lv.ToString();
    }

    public List<RewardLocalBase> GetRewardLocalBaseList()
    {
        return RewardList;
    }

    public string GetOneContnent()
    {
        return OneContent;
    }
}

/// <summary>
/// Rabbit預覽信息窗口
/// </summary>
public class RabbitInfoPreview : MessageInfoPreviewModule
{
    /// <summary>
    /// Stats come from the player's rabbit at layer 0, while the skill lines come from its
    /// top-layer skill group.
    /// </summary>
    public RabbitInfoPreview(RewardLocalBase local, Transform Trans) :base(Trans)
    {
        PopType = InfoPopType.Rabbit;
        hasHeart = true;
        RabbitInfo rabbit = GameManager._Player.GetRabbit(local.rewardId);
        BaseProperty property = rabbit.GetPropertyAtLayer(0);
        title = ExtensionFunction.GetLanguage("btn_char");
        name = ExtensionFunction.GetLanguage(rabbit.BaseProp.rabbitName);
        localBase = local;
        ConfigDataModel model = ConfigDataModel.getInstance();
        // Replaces the field initializer's dictionary; the labels are localized words, and the
        // initializer's Add throws ArgumentException if two of them translate to the same text.
        attributeDict = new Dictionary<string, string> {
            {model.GetBpWord(LanguageAttriType.MaxHp),property.maxHp.ToString() },
            {model.GetBpWord(LanguageAttriType.MaxSpeed),  property.maxSpeed.ToString()},
            {model.GetBpWord(LanguageAttriType.Accelerate),  property.accelerate.ToString()},
            { model.GetBpWord(LanguageAttriType.ScoreAddition) , property.scoreAddition / 100 + "%"}
        };

        RabbitSkillItem[] skillGrp = rabbit.GetTopLayerSkillGrp();
        // One line per skill, numbered from 1: a size-22 label of the skill word with "1:", "2:"
        // and so on, then the localized description with symbols replaced.
        for (int i = 0; i < skillGrp.Length; i++)
        {
            string str = BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("tip_skill") +(i+1)+ ":", 22) + ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(model.GetSkill(skillGrp[i].rabbitSkillId).skillDesc));
            contentList.Add(str);
        }
    }
}



public class RabbitAvatarInfoPreview : MessageInfoPreviewModule
{
    public RabbitAvatarInfoPreview(RewardLocalBase rwdLocal , Transform Trans) : base(Trans)
    {
        PopType = InfoPopType.Avatar;
        DataRabbitAvatar avatar = ConfigDataModel.getInstance().GetRabbitAv(rwdLocal.rewardId);
        title = ExtensionFunction.GetLanguage("tip_mall_av");  //形象
        name = ExtensionFunction.GetLanguage(avatar.avatShowName);
        localBase = rwdLocal;
        // Each avatar attribute name becomes a key, so two attributes sharing a name throw on Add.
        attributeDict = new Dictionary<string, string>();
        for (int i = 0;i < avatar.attributeList.Count; i++)
        {
            attributeDict.Add(avatar.attributeList[i].name, avatar.attributeList[i].value);
        }
        contentList.Add(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(avatar.avatDes)));
    }
}

/// <summary>
/// 核心展示訊息窗口
/// </summary>
public class CoreInfoPreview : MessageInfoPreviewModule
{
    public CoreInfoPreview(int coreId ,Transform Trans ) :base(Trans)
    {
        PopType = InfoPopType.CoreDetail;
        NitroCoreInfo core = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
        localBase = ResourceManager.PackRewardBasePara(core);
        name = ExtensionFunction.GetLanguage(core.BaseInfo.coreName);
        title = ExtensionFunction.GetLanguage("tip_mall_core");
        // Ownership picks the data: an owned core shows NowLevel and NowProperty, an unowned one
        // an empty level and the base default property.
        lv = core.IsHas ? core.NowLevel.ToString() : string.Empty;
        NitroCoreProperty property = core.IsHas ? core.NowProperty : core.BaseInfo.defaultPropertyl;
        int maxNitro = property.maxNitro;
        int scoreAddition = property.scoreAddition;
        attributeDict.Clear();
        attributeDict.Add(ExtensionFunction.GetLanguage("attr_1007"), maxNitro.ToString());
        attributeDict.Add(ExtensionFunction.GetLanguage("attr_1023"), property.GetEmission());
        // Integer division drops the fraction, so a scoreAddition of 1550 shows as "15%".
        attributeDict.Add(ExtensionFunction.GetLanguage("attr_1018"), scoreAddition / 100 + "%");
        contentList.Clear();
        contentList.Add(BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("tip_skill") + ":", 22) 
        + BpUtil.ReplaceRichText(ExtensionFunction.GetLanguage(core.GetSkillDescId())));
    }
}

/// <summary>
/// 核心碎片展示窗口
/// </summary>
public class CoreSplitInfoPreview : MessageInfoPreviewModule
{
    public CoreSplitInfoPreview(RewardLocalBase local , Transform trans) : base(trans)
    {
        // Uses the RewardDetail pop type and puts the raw des text in OneContent rather than in
        // contentList, leaving lv empty.
        PopType = InfoPopType.RewardDetail;
        name = ExtensionFunction.GetLanguage(local.namePath);
        title = ExtensionFunction.GetLanguage("shop_name_40");
        lv = string.Empty;
        localBase = local;
        OneContent = local.des;
    }
}

/// <summary>
/// 一般道具訊息展示窗口
/// </summary>
public class NomalItemInfoPreview : MessageInfoPreviewModule
{
    public NomalItemInfoPreview(RewardLocalBase item ,Transform Trans) : base(Trans)
    {
        // Shares the CheckIn pop type and title word with CheckInPreview, but shows its text
        // through OneContent instead of contentList.
        PopType = InfoPopType.CheckIn;
        title = ExtensionFunction.GetLanguage("title_mall_stuff");
        name = ExtensionFunction.GetLanguage(item.namePath);
        localBase = item;
        OneContent = item.des;
    }
}

public class GfitInfoPreview : MessageInfoPreviewModule
{
    public GfitInfoPreview(List<RewardLocalBase> rewardLocalList,Transform Trans) : base(Trans)
    {
        PopType = InfoPopType.Gift;
        title = ExtensionFunction.GetLanguage("title_mall_giftbox");
        // Only title and the reward list are set; name stays null and the list is the caller's own
        // instance, not a copy.
        RewardList = rewardLocalList;
    }
}

public class SkillInfoPreview : MessageInfoPreviewModule
{
    public SkillInfoPreview(int skillId , Transform trans) : base(trans)
    {
        PopType = InfoPopType.SkilLDetail;
        //技能窗口,技能描述自適應
        title = ExtensionFunction.GetLanguage("tip_skill");
        // The skill config row supplies both the name and the description line, and
        // ResourceManager packs the display base from the same row.
        DataSkill skillRw = ConfigDataModel.getInstance().GetSkill(skillId);
        name = ExtensionFunction.GetLanguage(skillRw.skillName);
        RewardLocalBase local = ResourceManager.PackSkilLocalBase(skillRw);
        localBase = local;
        contentList.Add(BpUtil.RichtextFontSize(ExtensionFunction.GetLanguage("title_mall_skillinfo") + ":" ,22) + ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(skillRw.skillDesc)));
    }
}

public class CheckInPreview : MessageInfoPreviewModule
{
    public CheckInPreview(int checkInId, Transform trans) : base(trans)
    {
        PopType = InfoPopType.CheckIn;
        title = ExtensionFunction.GetLanguage("title_mall_stuff");
        // checkInId is passed to GetChceckInDataAtIndex; CreateCheckInArgs supplies its signIndex
        // here.
        DataSign signData = ConfigDataModel.getInstance().GetChceckInDataAtIndex(checkInId);
        name = ExtensionFunction.GetLanguage(signData.rewardLocal.namePath);
        localBase = signData.rewardLocal;
        contentList.Add(ExtensionFunction.ReplaceSymbol(ExtensionFunction.GetLanguage(signData.signUiDes)));
    }
}
#endregion

#region Message Wnd Arg 

public class MessageTipNorArg : MessageNoteArgBase
{
    /// <summary>
    /// Left null by the one-argument constructor.
    /// </summary>
    public string param;

    public MessageTipNorArg(string langId): base (langId)
    {
        wndType = MessageWndType.TipNormal;
    }

    public MessageTipNorArg(string langId, string param) : base(langId)
    {
        wndType = MessageWndType.TipNormal;
        this.param = param;
    }
}

public class MeesageResLinkArg : MessageNoteArgBase
{
    public UnityAction onErrorLink;

    public ResType resType;

    public MeesageResLinkArg(string langId, ResType resType) : base(langId)
    {
        wndType = MessageWndType.ResTipLink;
        this.resType = resType;
        // Carrot and any type not listed leave onErrorLink null; Diamond, CoreEnergy, Gold and
        // Stamina each open the store with a different argument, and EndlessKey opens the mall.
        switch (resType)
        {
            case ResType.Carrot:
                break;
            case ResType.Diamond:
                this.onErrorLink = delegate ()
                {
                    LuaCavManager.PopCavNode();
                    GameHomeland.Ghl.OnStoreEnter(3);
                };
                break;
            case ResType.CoreEnergy:
                this.onErrorLink = delegate ()
                {
                    LuaCavManager.PopCavNode();
                    GameHomeland.Ghl.OnStoreEnter(4);
                };
                break;
            case ResType.Gold:
                this.onErrorLink = delegate ()
                {
                    LuaCavManager.PopCavNode();
                    GameHomeland.Ghl.OnStoreEnter(2);
                };
                break;
            case ResType.Stamina:
                this.onErrorLink = delegate ()
                {
                    LuaCavManager.PopCavNode();
                    GameHomeland.Ghl.OnStoreEnter(1);
                };
                break;
            case ResType.EndlessKey:
                onErrorLink = () =>
                {
                    LuaCavManager.PopCavNode();
                    // Mall arguments come from item 1016's origin info only when it has exactly
                    // one entry; a missing item or any other count falls back to {0, 0}.
                    DataItem data = ConfigDataModel.getInstance().GetItemInfo(1016);
                    object[] o;
                    if (data != null)
                    {
                        ItemOriginArgInfo[] oInfo = data.OriginInfo;
                        if (oInfo.Length == 1)
                        {
                            o = new object[] { oInfo[0].arg1, oInfo[0].arg2 };
                        }
                        else
                        {
                            o = new object[] { 0, 0 };
                        }
                    }
                    else
                    {
                        o = new object[] { 0, 0 };
                    }
                    LuaCavManager.PushCavNode(UIRootType.Mall, (object)o);
                };
                break;
        }
    }
}

public class MessageCostConfirm : MessageNoteArgBase
{
    public int priceId;

    public int priceNum;

    public UnityAction luaCallBack;

    public MessageCostConfirm(string langId, int priceId, int priceNum, object onLua) : base(langId)
    {
        wndType = MessageWndType.CostConfirm;
        this.priceId = priceId;
        this.priceNum = priceNum;
        // The closure captures onLua and sends it through LuaCmdSender.OnLua only when the window
        // invokes luaCallBack.
        this.luaCallBack = () => {
            LuaCmdSender.OnLua(onLua);
        };
    }

    public MessageCostConfirm(string langId, int priceId, int priceNum, UnityAction action) : base(langId)
    {
        wndType = MessageWndType.CostConfirm;
        this.priceId = priceId;
        this.priceNum = priceNum;
        luaCallBack = action;
    }

}
#endregion
