/*
 * Loads the game's configuration tables from XML files into in-memory dictionaries and lists, then
 * answers lookups against them. initData clears the collections through ResetDataResult and then
 * reads each table through XmlUtil.readConfigXml. For each child element it builds a row object
 * with initWithXml and hands it to the PackCommand overload for that row type, which files it into
 * a dictionary, a grouped list or a plain list. Some steps must follow particular tables:
 * PackEquipBaseFinal after the equipment rows, and the rank-reward and rookie-guide sorts after
 * their tables. The getters read these shared collections, and many index a dictionary directly,
 * so an unknown id throws KeyNotFoundException rather than returning null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;

public class ConfigDataModel : MonoBehaviour
{
	/// <summary>
	/// Keys for gameConfigMap, which maps each table to its XML file name. Some members, such as
	/// Section, RandomTemplate, CharLv and RabbitQuality, have no map entry, so looking them up in
	/// gameConfigMap would throw KeyNotFoundException.
	/// </summary>
	enum GameConfigStr{
		ObstaclePrefab,
		Section,
		RandomTemplate,
		Buff,
		Nitro,
		CharNormal,
		CharLv,
		EquipNormal,
		Item,
		Level,
		Chapter,
		Tollgate,
		RabbitAv,	
		SceneRes,
		Language,
		RabbitQuality,
		Condition,
		Target,
		Task,
		Ladder,
		LadderShop,		
		RaceItem,	
		Skill,
		SkillRabbit,
		CheckIn,
		Guide,
		Store,
		SystemUnlock,
		RookieGuide,
		GuideDialog,	
		RandamItem,
		CoreBase,
		CoreStar,		
		TravelData,
		TravelCityData,
		Vip,
		LevelRegion,
		LotteryLuckyItem,
		EndlessShare,
		RankReward,
		Talk,
		InviteRwd,
        AssetPrefab,
        Mall,
		GiftDt,	
		ShipBgAni,	
		ShipBgUpAni,	
		DevilTalk,
		ScoreReward,
		VipTencent,
		leagueReward,
	}
		
	/// <summary>
	/// Keyed by prefabName and filled by InitAssetData, which initData calls but which can also be
	/// run on its own to reload just this table.
	/// </summary>
	private Dictionary<string, DataAssetPrefab> assetPrefabDict = new Dictionary<string, DataAssetPrefab>();
	private Dictionary<int, DataBuff> buffDict = new Dictionary<int,DataBuff>();
	/// <summary>
	/// Obstacle rows grouped by obstacleType; GetObstacleEle finds the group and then scans it for
	/// the obstacleId.
	/// </summary>
	private Dictionary<int, List<DataObstaclePrefab>> obstaclePrefabeDict = new Dictionary<int, List<DataObstaclePrefab>>();
	private Dictionary<int, DataRabbitBase> rabbitBaseDict = new Dictionary<int, DataRabbitBase>();
	private Dictionary<int, List<DataCharLevel>> charLvInfoDict = new Dictionary<int, List<DataCharLevel>>();
	private Dictionary<int, DataEquipBase> equipBaseInfoDict = new Dictionary<int, DataEquipBase>();
	private Dictionary<int, DataItem> itemInfoDict = new Dictionary<int, DataItem>();
	private Dictionary<int, DataGift> giftInfoDict = new Dictionary<int, DataGift>();
	private Dictionary<int, DataLevel> levelDict = new Dictionary<int, DataLevel>();
	private Dictionary<int, DataChapter> chapterDict = new Dictionary<int, DataChapter>();
	/// <summary>
	/// Chapters in file order, kept alongside chapterDict so the order of the XML survives for
	/// GetChapterList.
	/// </summary>
	private List<DataChapter> chapterList = new List<DataChapter>();	
	/// <summary>
	/// Levels in file order; GetLevelInfolist hands out a copy of this list.
	/// </summary>
	private List<DataLevel> levelList = new List<DataLevel>();
	private Dictionary<int, DataNitro> nitroDict = new Dictionary<int, DataNitro>();
	private Dictionary<int, DataRabbitAvatar> rabbitAvDict = new Dictionary<int, DataRabbitAvatar>();
	private Dictionary<int, DataSceneRes> sceneResDict = new Dictionary<int, DataSceneRes>();
	private Dictionary<string, DataLanguage> languageDict = new Dictionary<string, DataLanguage>();
	private Dictionary<int, DataRabbitQuality> rbtQualityDict = new Dictionary<int, DataRabbitQuality>();
	private Dictionary<int, DataCondition> conditionDict = new Dictionary<int, DataCondition>();
	private Dictionary<int, DataTarget> targetDict = new Dictionary<int, DataTarget>();
	private Dictionary<int, DataTask> taskDict = new Dictionary<int, DataTask>();
	private Dictionary<int, DataLadderLevel> ladderLevelDict = new Dictionary<int, DataLadderLevel>();
	private Dictionary<int, DataLadderStore> ladderShopDict = new Dictionary<int, DataLadderStore>();
	private Dictionary<int, DataStartItem> raceItemDict = new Dictionary<int, DataStartItem>();
	private Dictionary<string, DataSkill> skillDict = new Dictionary<string, DataSkill>();
	private Dictionary<int, DataRabbitSkill> skillRabbitDict = new Dictionary<int, DataRabbitSkill>();
	private Dictionary<int, DataGuide> guideDict = new Dictionary<int, DataGuide>();
	/// <summary>
	/// A list despite its name, kept in file order and read by position through
	/// GetChceckInDataAtIndex.
	/// </summary>
	private List<DataSign> checkInDict = new List<DataSign>();
	/// <summary>
	/// Five store groups indexed by storeType. A slot stays null until a row of that type is
	/// packed, and a storeType outside 0 to 4 makes PackCommand throw IndexOutOfRangeException.
	/// </summary>
	private List<DataStore>[] storeInfoGrp = new List<DataStore>[5];
	private Dictionary<int, DataSystemUnlock> unlockDict = new Dictionary<int, DataSystemUnlock>();
	private Dictionary<int, DataRookieGuide> guideRookieDict = new Dictionary<int, DataRookieGuide>();
	/// <summary>
	/// Maps a rookie-guide groupId to the guideIds in that group, sorted ascending by
	/// SortRookieGuide once the table is loaded.
	/// </summary>
	private Dictionary<int, List<int>> guideRookieGourpDict = new Dictionary<int, List<int>>();
	private Dictionary<int, DataDialog> gameDialogDict = new Dictionary<int, DataDialog>();
	/// <summary>
	/// Keyed by boxId and itemId joined with an underscore, so box 3, item 12 is stored under
	/// "3_12".
	/// </summary>
	private Dictionary<string, DataRandomItem> ufoItemDict = new Dictionary<string, DataRandomItem>();//UFO道具
	private Dictionary<int, DataCoreBase> coreBaseDict = new Dictionary<int, DataCoreBase>();
	private Dictionary<int, List<DataCoreStar>> coreStarDict = new Dictionary<int, List<DataCoreStar>>();
	private Dictionary<int, DataTravel> travelDataDict = new Dictionary<int, DataTravel>();
	private Dictionary<int, DataTravelCity> travelCityDict = new Dictionary<int, DataTravelCity>();
	private List<DataVip>vipList = new List<DataVip>();
	private Dictionary<int, DataLevelRegion>  regionDict =new Dictionary<int, DataLevelRegion>();
	/// <summary>
	/// The same equipment rows as equipBaseInfoDict, indexed by equipChipId instead of equipId, so
	/// two rows sharing a chip id make the load throw.
	/// </summary>
	private Dictionary<int, DataEquipBase> splitEquipInfoDict = new Dictionary<int, DataEquipBase>();
	private Dictionary<int, DataChestActive> LotteryLuckyItems = new Dictionary<int, DataChestActive>();//抽奖中幸运道具
	/// <summary>
	/// Share rows in file order; GetEndlessShare scans from the end, so it relies on Distance
	/// rising through the file.
	/// </summary>
	private List<DataEndlessShare> EndlessShare = new List<DataEndlessShare>();	
	/// <summary>
	/// Rank rewards whose rankType is 0, returned for WorldOrFriend.World; rankRewardType1 takes
	/// every other rankType.
	/// </summary>
	private List<DataEndlessRankReward> rankRewardType0 = new List<DataEndlessRankReward>();
	private List<DataEndlessRankReward> rankRewardType1 = new List<DataEndlessRankReward>();
	/// <summary>
	/// Level talks split by showType: rows with 0 go here by levelId, and all other showType values
	/// go to talkEndDict.
	/// </summary>
	private Dictionary<int, List<DataTalk>> talkStartDict = new Dictionary<int, List<DataTalk>>();
	private Dictionary<int, List<DataTalk>> talkEndDict = new Dictionary<int, List<DataTalk>>();
	private Dictionary<int, DataShop> mallDict = new Dictionary<int, DataShop>();
	private List<DataInviteReward> inviteRewards = new List<DataInviteReward>();
	private List<DataShipBgAni> shipBgAni = new List<DataShipBgAni>();
	private List<DataShipUpAni> shipBgUpAni = new List<DataShipUpAni>();
	/// <summary>
	/// Devil talks are split by talkType straight in initData: type 1 into this list, 2 into the
	/// fly list, 3 into the level dictionary and 4 into the single list.
	/// </summary>
	private List<DataDevilTalk> devilTalkRandomList = new List<DataDevilTalk>();
	private Dictionary<int, DataDevilTalk> devilTalkLevelDict = new Dictionary<int, DataDevilTalk>();
	private List<DataDevilTalk> devilTalkFlyRandomList = new List<DataDevilTalk>();
	private List<DataDevilTalk> devilTalkSingleRandomList = new List<DataDevilTalk>();
	/// <summary>
	/// Score rewards grouped by scoreType, each group in file order.
	/// </summary>
	private Dictionary<int, List<DataScoreReward>> scoreRewardDict = new Dictionary<int, List<DataScoreReward>>();
	private Dictionary<int, DataVipTencentReward> tencentVipDict = new Dictionary<int, DataVipTencentReward>();
	private List<DataLeagueReward> leagueRewardList = new List<DataLeagueReward>();
	/// <summary>
	/// Language keys indexed by LanguageAttriType or a raw int. There are 18 entries, so a valid
	/// index runs from 0 to 17, and anything beyond that throws IndexOutOfRangeException.
	/// </summary>
	private string[] languageQue = new string[] {"attr_1000", "attr_1002", "attr_1003", "attr_1004", "attr_1005", "attr_1007", "attr_1012", "attr_1013", "attr_1014", "attr_1015", "attr_1016", "attr_1017", "attr_1018", "attr_1019", "attr_1020", "attr_1021", "attr_1022", "attr_1023"};
	/// <summary>
	/// Lookups here throw for enum members that have no entry, and the file names are passed as
	/// given to XmlUtil.readConfigXml.
	/// </summary>
	Dictionary<GameConfigStr, string> gameConfigMap = new Dictionary<GameConfigStr, string> () {
		    {GameConfigStr.ObstaclePrefab, "obstaclePrefabData.xml"},
			{GameConfigStr.AssetPrefab, "assetPrefabData.xml"},
			{GameConfigStr.Buff, "buffData.xml"},
			{GameConfigStr.CharNormal, "rabbitBaseData.xml"},
			{GameConfigStr.EquipNormal, "equipBaseData.xml"},
			{GameConfigStr.Item, "itemData.xml"},
			{GameConfigStr.Level, "LevelData.xml"},
			{GameConfigStr.Chapter, "ChapterData.xml"},
			{GameConfigStr.Nitro, "nitroData.xml"},
			{GameConfigStr.Tollgate, "tollgateData.xml"},
			{GameConfigStr.RabbitAv, "rabbitAvatarData.xml"},
			{GameConfigStr.SceneRes, "sceneResData.xml"},
			{GameConfigStr.Language, "languageData.xml"},
			{GameConfigStr.RabbitQuality, "rabbitQualityData.xml"},
			{GameConfigStr.Condition, "conditionData.xml"},
			{GameConfigStr.Task, "taskData.xml"},
		    {GameConfigStr.Target, "targetData.xml"},
		    {GameConfigStr.RaceItem, "startItemData.xml"},
		    {GameConfigStr.Ladder, "ladderLevelData.xml"},
		    {GameConfigStr.LadderShop, "ladderStoreData.xml"},
			{GameConfigStr.Skill, "skillData.xml"},
			{GameConfigStr.SkillRabbit, "rabbitSkillData.xml"},
			{GameConfigStr.CheckIn, "signData.xml"},
			{GameConfigStr.Guide, "guideData.xml"},
			{GameConfigStr.Store, "storeData.xml"},
			{GameConfigStr.SystemUnlock,"systemUnlockData.xml"},
			{GameConfigStr.RookieGuide,"rookieGuideData.xml"},
			{GameConfigStr.GuideDialog,"dialogData.xml"},
			{GameConfigStr.RandamItem,"randomItemData.xml"},
			{GameConfigStr.CoreBase,"coreBaseData.xml"},
			{GameConfigStr.CoreStar,"coreStarData.xml"},
			{GameConfigStr.TravelData,"travelData.xml"},
			{GameConfigStr.TravelCityData,"travelCityData.xml"},
			{GameConfigStr.LevelRegion,"levelRegionData.xml"},
			{GameConfigStr.Vip,"shipData.xml"},
			{GameConfigStr.LotteryLuckyItem,"chestActiveData.xml"},
			{GameConfigStr.EndlessShare,"shareEvaluateData.xml"},		
			{GameConfigStr.RankReward, "endlessRankRewardData.xml"},
			{GameConfigStr.Talk, "talkData.xml"},
			{GameConfigStr.InviteRwd, "inviteRewardData.xml"},	
			{GameConfigStr.GiftDt, "giftData.xml"},
			{GameConfigStr.Mall, "shopData.xml"},
			{GameConfigStr.ShipBgAni, "shipBgAniData.xml"},	
			{GameConfigStr.ShipBgUpAni, "shipUpAniData.xml"},	
			{GameConfigStr.DevilTalk, "devilTalkData.xml"},	
			{GameConfigStr.ScoreReward, "scoreRewardData.xml"},	
			{GameConfigStr.VipTencent, "vipTencentRewardData.xml"},	
			{GameConfigStr.leagueReward, "leagueRewardData.xml"},
		};

    /// <summary>
    /// Resolves the shared instance by name through Singleton; the as cast yields null if the
    /// object registered under that name is not a ConfigDataModel.
    /// </summary>
    public static ConfigDataModel getInstance()
    {
        ConfigDataModel instance = Singleton.getInstance("ConfigDataModel") as ConfigDataModel;
        return instance;
    }

    /// <summary>
    /// Clears and refills assetPrefabDict. Unlike the other loaders it checks Children for null,
    /// since a root element with no child elements has null Children.
    /// </summary>
    public void InitAssetData()
    {
        assetPrefabDict.Clear();
        SecurityElement xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.AssetPrefab]);
        if (xml.Children != null)
        {
            foreach (SecurityElement se in xml.Children)
            {
                DataAssetPrefab prefabData = new DataAssetPrefab();
                prefabData.initWithXml(se);
                PackCommand(prefabData);
            }
        }
    }

    /// <summary>
    /// Builds the file name from GameManager.languageShortName, so a short name of "en" reads
    /// languageData_en.xml. Clearing first lets a language switch reload the words without
    /// duplicate-key failures.
    /// </summary>
    public void InitLanguage()
    {
        languageDict.Clear();        
		string xmlName = "languageData_"+GameManager.languageShortName+".xml";
        SecurityElement xml = XmlUtil.readConfigXml(xmlName);
        // No null check on Children here, so the language file must contain at least one row.
        foreach (SecurityElement se in xml.Children)
        {
            DataLanguage singleData = new DataLanguage();
            singleData.initWithXml(se);
            PackCommand(singleData);
        }
		
    }

    /// <summary>
    /// Reloads every table in a fixed order. Each loop after the first relies on its file having
    /// child elements, because an empty root leaves Children null and the foreach would throw.
    /// </summary>
    public void initData()
    {
        // Must run first: almost every PackCommand uses Dictionary.Add, so a second call without
        // clearing would throw on the first repeated id.
        ResetDataResult();
		//SystemUnlockData
        string xmlName = gameConfigMap[GameConfigStr.SystemUnlock];
        SecurityElement xml = XmlUtil.readConfigXml(xmlName);
        foreach (SecurityElement se in xml.Children)
        {
            DataSystemUnlock singleData = new DataSystemUnlock();
            singleData.initWithXml(se);
			PackCommand(singleData);
        }

        // Clears assetPrefabDict a second time on its own, which is harmless after the reset.
        InitAssetData();//assetPrefab

		InitLanguage();		
		//obstaclePrefab
		xmlName = gameConfigMap[GameConfigStr.ObstaclePrefab];
		xml = XmlUtil.readConfigXml(xmlName);
        // Each row is grouped under its obstacleType by the DataObstaclePrefab overload.
        foreach (SecurityElement se in xml.Children)
        {
            DataObstaclePrefab singleData = new DataObstaclePrefab();
            singleData.initWithXml(se);
			PackCommand(singleData);
        }			
		//giftInfo
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.GiftDt]);
		foreach(SecurityElement se in xml.Children)
		{
			DataGift gd = new DataGift();
			gd.initWithXml(se);
			PackCommand(gd);
		}
		//condfig
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Condition]);
		foreach(SecurityElement se in xml.Children){
			DataCondition conditionData = new DataCondition();
			conditionData.initWithXml(se);
			PackCommand(conditionData);
		}
        //skillRabbit
        xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.SkillRabbit]);
        foreach (SecurityElement se in xml.Children)
        {
            DataRabbitSkill dt = new DataRabbitSkill();
            dt.initWithXml(se);
            PackCommand(dt);
        }
		//buff
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Buff]);
		foreach(SecurityElement se in xml.Children)
		{
			DataBuff buff = new DataBuff();
			buff.initWithXml(se);
			PackCommand(buff);
		}
		//itemInfo
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Item]);
		foreach (SecurityElement se in xml.Children)
		{
            DataItem itemData = new DataItem();
            itemData.initWithXml(se);
            PackCommand(itemData);
		}
		//equipInfo
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.EquipNormal]);
		// Each equipment row is stored twice, once by equipId and once by equipChipId.
		foreach (SecurityElement se in xml.Children)
		{
            DataEquipBase itemData = new DataEquipBase();
            itemData.initWithXml(se);
            PackCommand(itemData);
		}
        // Derived data (the attribute list) is built once every equipment row is packed.
        PackEquipBaseFinal();		
		//nitro
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Nitro]);
		foreach (SecurityElement se in xml.Children)
		{
            DataNitro itemData = new DataNitro();
            itemData.initWithXml(se);
            PackCommand(itemData);
		}
		//sceneRes
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.SceneRes]);
		foreach (SecurityElement se in xml.Children)
		{
            DataSceneRes itemData = new DataSceneRes();
            itemData.initWithXml(se);
            PackCommand(itemData);
		}
		//rabbitAv
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.RabbitAv]);
		foreach (SecurityElement se in xml.Children)
		{
            DataRabbitAvatar itemData = new DataRabbitAvatar();
            itemData.initWithXml(se);
            PackCommand(itemData);
		}
		//target
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Target]);
		foreach (SecurityElement se in xml.Children)
		{
			DataTarget tg = new DataTarget();
			tg.initWithXml(se);
			PackCommand(tg);
		}		
		//task
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Task]);
		foreach (SecurityElement se in xml.Children)
		{
			DataTask tk = new DataTask();
			tk.initWithXml(se);
			PackCommand(tk);
		}
		//rabbitBase
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.CharNormal]);
		foreach (SecurityElement se in xml.Children)
		{
			DataRabbitBase itemData = new DataRabbitBase();
			itemData.initWithXml(se);
			PackCommand(itemData);
		}		
		//chapter
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Chapter]);
		foreach (SecurityElement se in xml.Children)
		{
			DataChapter itemData = new DataChapter();
			itemData.initWithXml(se);
			PackCommand(itemData);
		}
		//levelData
        xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Level]);
        // Levels go into both levelDict and levelList so lookup by id and file order are both
        // available.
        foreach (SecurityElement se in xml.Children)
        {
			DataLevel itemData = new DataLevel();
			itemData.initWithXml(se);
			PackCommand(itemData);
        }	
		//levelRegion
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.LevelRegion]);
		foreach (SecurityElement se in xml.Children)
		{
			DataLevelRegion dt = new DataLevelRegion();
			dt.initWithXml(se);
			PackCommand(dt);
		}	
		//layerForTrace
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Ladder]);
		foreach (SecurityElement se in xml.Children)
		{
			DataLadderLevel ld = new DataLadderLevel();
			ld.initWithXml(se);
			PackCommand(ld);
		}		
		
		//raceItem
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.RaceItem]);
		foreach (SecurityElement se in xml.Children)
		{
			DataStartItem dt = new DataStartItem();
			dt.initWithXml(se);
			PackCommand(dt);
		}		
		//layerForTraceShop
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.LadderShop]);
		foreach (SecurityElement se in xml.Children)
		{
			DataLadderStore ld = new DataLadderStore();
			ld.initWithXml(se);
			PackCommand(ld);
		}		
		//skill
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Skill]);
		foreach (SecurityElement se in xml.Children)
		{
			DataSkill skill = new DataSkill();
			skill.initWithXml(se);
			PackCommand(skill);
		}
		//guide
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Guide]);
		foreach (SecurityElement se in xml.Children)
		{
			DataGuide skill = new DataGuide();
			skill.initWithXml(se);
			PackCommand(skill);
		}
		//storeInfo
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Store]);
        // Store rows are bucketed into storeInfoGrp by storeType.
        foreach (SecurityElement se in xml.Children)
        {
			DataStore itemData = new DataStore();
			itemData.initWithXml(se);
			PackCommand(itemData);
		}
		//rookieDialog
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.GuideDialog]);
		foreach(SecurityElement se in xml.Children)
		{
			DataDialog ddata = new DataDialog();
			ddata.initWithXml(se);
			PackCommand(ddata);
		}
		//rookieGuide
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.RookieGuide]);
		foreach (SecurityElement se in xml.Children)
		{
			DataRookieGuide guide = new DataRookieGuide();
			guide.initWithXml(se);
			PackCommand(guide);
		}
		//UFOItem
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.RandamItem]);
		foreach (SecurityElement se in xml.Children)
		{
			DataRandomItem dt = new DataRandomItem();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//coreBase
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.CoreBase]);
		foreach (SecurityElement se in xml.Children)
		{
			DataCoreBase dt = new DataCoreBase();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//coreStar
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.CoreStar]);
		foreach (SecurityElement se in xml.Children)
		{
			DataCoreStar dt = new DataCoreStar();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//travelData
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.TravelData]);
		foreach (SecurityElement se in xml.Children)
		{
			DataTravel dt = new DataTravel();
			dt.initWithXml(se);
			PackCommand(dt);
		}		
		//inviteReward
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.InviteRwd]);
		foreach (SecurityElement se in xml.Children)
		{
			DataInviteReward cb = new DataInviteReward();
			cb.initWithXml(se);
			PackCommand(cb);
		}		
		//EndlessShare
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.EndlessShare]);
		foreach(SecurityElement se in xml.Children)	{
			DataEndlessShare cb = new DataEndlessShare();
			cb.initWithXml(se);
			PackCommand(cb);
		}		
		//LotteryLuckyItem
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.LotteryLuckyItem]);
		foreach(SecurityElement se in xml.Children)
		{
			DataChestActive cg = new DataChestActive();
			cg.initWithXml(se);
			PackCommand(cg);
		}		
		//travelCity
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.TravelCityData]);
		foreach (SecurityElement se in xml.Children)
		{
			DataTravelCity dt = new DataTravelCity();
			dt.initWithXml(se);
			PackCommand(dt);
		}	
		//shipData
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Vip]);
		foreach (SecurityElement se in xml.Children)
		{
			DataVip dt = new DataVip();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//rankReward
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.RankReward]);
		foreach (SecurityElement se in xml.Children)
		{
			DataEndlessRankReward dt = new DataEndlessRankReward();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		// Sorted only after the whole rank-reward table is read, because PackCommand just appends
		// rows to the two lists.
		rankRewardType0.Sort(CompareCmd.DoCompare);
		rankRewardType1.Sort(CompareCmd.DoCompare);		
		
		// Must follow the rookie-guide load, since it sorts the group lists that PackCommand
		// built.
		SortRookieGuide();	
		//talk
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Talk]);
		foreach(SecurityElement se in xml.Children)
		{
			DataTalk dt = new DataTalk();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//signData
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.CheckIn]);
		foreach (SecurityElement se in xml.Children)
		{
			DataSign dt = new DataSign();
            dt.initWithXml(se);
			PackCommand(dt);
		}	
		//shopData
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.Mall]);
		foreach(SecurityElement se in xml.Children)
		{
			DataShop dt = new DataShop();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//shipBgAniData
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.ShipBgAni]);
		foreach (SecurityElement se in xml.Children)
		{
			DataShipBgAni dt = new DataShipBgAni();
			dt.initWithXml(se);
			PackCommand(dt);
		}
		//shipUpAniData
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.ShipBgUpAni]);
		foreach (SecurityElement se in xml.Children)
		{
			DataShipUpAni dt = new DataShipUpAni();
			dt.initWithXml(se);
			PackCommand(dt);
			// Sits inside the loop, so MainShipManager is handed the list once per row as it
			// grows, and only the last call sees every row.
			MainShipManager.getInstance().InitPartInfo(shipBgUpAni);
		}
		//devilTalk
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.DevilTalk]);
		// Devil-talk rows skip PackCommand and are routed on talkType here. Rows with a talkType
		// other than 1 to 4 are dropped, and two type-3 rows with the same levelId throw on Add.
		foreach (SecurityElement se in xml.Children)
		{
			DataDevilTalk dt = new DataDevilTalk();
			dt.initWithXml(se);
			if(dt.talkType == 1){
				devilTalkRandomList.Add(dt);
			}else if(dt.talkType == 2){
				devilTalkFlyRandomList.Add(dt);
			}else if(dt.talkType == 3){
				devilTalkLevelDict.Add(dt.levelId, dt);
			}else if(dt.talkType == 4){
				devilTalkSingleRandomList.Add(dt);
			}
		}
		//scoreReward
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.ScoreReward]);
		foreach (SecurityElement se in xml.Children)
		{
			DataScoreReward sc = new DataScoreReward();
			sc.initWithXml(se);
			PackCommand(sc);
		}
		//VipTencent
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.VipTencent]);
		foreach (SecurityElement se in xml.Children)
		{
			DataVipTencentReward sc = new DataVipTencentReward();
			sc.initWithXml(se);
			PackCommand(sc);
		}
		//leagueReward
		xml = XmlUtil.readConfigXml(gameConfigMap[GameConfigStr.leagueReward]);
		foreach (SecurityElement se in xml.Children)
		{
			DataLeagueReward sc = new DataLeagueReward();
			sc.initWithXml(se);
			PackCommand(sc);
		}

		// Runs after the last table is read, releasing the asset bundle that holds the config XML
		// files.
		GameAssetManager.getInstance().UnloadAssetBundle (GlobalConstant.CONFIG_XML_DIR);
    }

	private void PackCommand(DataShipBgAni dt)
	{
		shipBgAni.Add(dt);
	}

	private void PackCommand(DataShipUpAni dt)
	{
		shipBgUpAni.Add(dt);
	}
	
	private void PackCommand(DataInviteReward dt)
	{
		inviteRewards.Add(dt);
	}

	/// <summary>
	/// Only rankType 0 goes to the World list; any other value, not just 1, goes to
	/// rankRewardType1.
	/// </summary>
	private void PackCommand(DataEndlessRankReward dt)
	{
		if (dt.rankType == 0)
			rankRewardType0.Add(dt);
		else
			rankRewardType1.Add(dt);
	}

	/// <summary>
	/// Creates the list for a new obstacleType on first sight and stores it in the dictionary
	/// before adding, so later rows of that type append to the same list.
	/// </summary>
	private void PackCommand(DataObstaclePrefab dop)
	{
		List<DataObstaclePrefab> tmpList;
		if( !obstaclePrefabeDict.TryGetValue(dop.obstacleType, out tmpList))
		{
			tmpList = new List<DataObstaclePrefab>();
			obstaclePrefabeDict[dop.obstacleType] = tmpList;
		}
		
		tmpList.Add(dop);
	}
	
	private void PackCommand(DataBuff buff)
	{
		buffDict.Add(buff.buffId, buff);
	}
	
 	private void PackCommand(DataRabbitSkill dt) {
        skillRabbitDict.Add(dt.rabbitSkillId, dt);
    }

	private void PackCommand(DataSign dt) {
        checkInDict.Add(dt);
	} 

	private void PackCommand(DataShop dt) {
        mallDict.Add(dt.shopId, dt);
	}
	/// <summary>
	/// Creates the bucket for a storeType when its first row arrives; later rows of that type
	/// append in file order.
	/// </summary>
	private void PackCommand(DataStore dt) {
		if (storeInfoGrp[dt.storeType] == null) {
			storeInfoGrp[dt.storeType] = new List<DataStore>();
		}
		storeInfoGrp[dt.storeType].Add(dt);
	}
    
	private void PackCommand(DataRabbitBase dc)
	{
		rabbitBaseDict.Add(dc.rabbitId, dc);
	}

	private void PackCommand(DataGuide dt) {
		guideDict.Add(dt.guideId,dt);
	}
	
	private void PackCommand(DataCharLevel dl)
	{
		List<DataCharLevel> tmpList;
		if( !charLvInfoDict.TryGetValue(dl.charId, out tmpList))
		{
			tmpList = new List<DataCharLevel>();
			charLvInfoDict[dl.charId] = tmpList;
		}
		
		tmpList.Add(dl);
	}
	
	/// <summary>
	/// A duplicate equipId or a duplicate equipChipId throws ArgumentException and stops initData.
	/// </summary>
	private void PackCommand(DataEquipBase de){
		equipBaseInfoDict.Add(de.equipId, de);
        splitEquipInfoDict.Add(de.equipChipId, de);
	}
	
    /// <summary>
    /// Calls InitSubXml on every equipment row. It is called from initData only after the whole
    /// equipment table is packed.
    /// </summary>
    private void PackEquipBaseFinal() {
        foreach (DataEquipBase equip in equipBaseInfoDict.Values)
        {
            equip.InitSubXml();
        }
    }
	
	private void PackCommand(DataNitro de){
		// Keyed by nitroStage; GetNotriStage clamps requests to the entry count, which assumes the
		// stages are numbered from 1 up to that count.
		nitroDict.Add(de.nitroStage, de);
	}
	
	private void PackCommand(DataRabbitAvatar dr)
	{
		rabbitAvDict.Add(dr.avatId, dr);
	}
    private void PackCommand(DataCondition cd)
    {
        conditionDict.Add(cd.conditionId, cd);
    }
    private void PackCommand(DataTarget tg)
    {
        targetDict.Add(tg.targetId, tg);
    }
	private void PackCommand(DataTask dt)
	{
		taskDict.Add(dt.taskId, dt);
	}
   
    private void PackCommand(DataStartItem dt)
    {
        raceItemDict.Add(dt.startItemId, dt);
    }
    
    private void PackCommand(DataLadderLevel dt)
    {
        ladderLevelDict.Add(dt.ladderId, dt);
    }
    
    private void PackCommand(DataLadderStore dt)
    {
        ladderShopDict.Add(dt.ladderStoreId, dt);
    }
	
	private void PackCommand(DataRabbitQuality dr){
		rbtQualityDict.Add(dr.rabbitQuality, dr);
	}
	
	/// <summary>
	/// A duplicate wordId is caught and logged rather than aborting the load, so the first row with
	/// that id wins.
	/// </summary>
	private void PackCommand(DataLanguage dl){
		try
		{
			languageDict.Add(dl.wordId, dl);
		}
		catch{
			Debug.Log(dl.wordId);
		}
	}

    //systemUnlockData
    private void PackCommand(DataSystemUnlock dl)
    {
        unlockDict.Add(dl.unlockSystemId, dl);
    }
    //vipTencentReward
    private void PackCommand(DataVipTencentReward dl)
    {
        tencentVipDict.Add(dl.tencentId, dl);
    }
    private void PackCommand(DataEndlessShare dt)
    {
        EndlessShare.Add(dt);
    }
    //RookieGuide
    private void PackCommand(DataRookieGuide dl)
    {
        // Adds the guide to guideRookieDict and appends its id to the list for
        // classifyItem.groupId, creating that list on the group's first row.
        guideRookieDict.Add(dl.guideId, dl);
        List<int> guideGroupList;
        if (!guideRookieGourpDict.TryGetValue(dl.classifyItem.groupId, out guideGroupList))
        {
            guideGroupList = new List<int>();
            guideRookieGourpDict.Add(dl.classifyItem.groupId, guideGroupList);
        }        
        guideGroupList.Add(dl.guideId);
    }
    /// <summary>
    /// Sorts each group's ids as integers, so a group's guides follow guideId order rather than
    /// file order.
    /// </summary>
    private void SortRookieGuide()
    {        
            foreach (int guideGroup in guideRookieGourpDict.Keys)
            {
                List<int> originList = guideRookieGourpDict[guideGroup];
                originList.Sort();
            }
        
    }

    /// <summary>
    /// Reorders a group by sorting the matching DataRookieGuide rows with CompareCmd.DoCompare and
    /// writing their guideIds back into the same list. An id missing from guideRookieDict throws.
    /// </summary>
    private void SortRookieGuide(ref List<int> originList)
    {
        List<DataRookieGuide> dataList = new List<DataRookieGuide>();
        for(int i=0;i < originList.Count;i++)
        {
            dataList.Add(guideRookieDict[originList[i]]);
        }
        dataList.Sort(CompareCmd.DoCompare);
        originList.Clear();
        for (int i = 0; i < dataList.Count; i++)
        {
            originList.Add(dataList[i].guideId);
        }
    }
    //GuideDialog
    private void PackCommand(DataDialog dlg){
        gameDialogDict.Add(dlg.dialogID,dlg);
    }
    //itemdata
    private void PackCommand(DataItem dl)
    {
        itemInfoDict.Add(dl.itemId, dl);
    }
    //giftdata
    private void PackCommand(DataGift dl)
    {
        giftInfoDict.Add(dl.giftId, dl);
    }
    //levelData
    private void PackCommand(DataLevel data)
    {
        // The dictionary Add runs first, so a duplicate levelId throws before the row reaches
        // levelList.
        levelDict.Add(data.levelId, data);
        levelList.Add(data);
    }
	//chapterData
	private void PackCommand(DataChapter data)
	{
		chapterDict.Add(data.chapterId, data);
		chapterList.Add(data);
	}
	
	private void PackCommand(DataCoreBase dt)
	{
		coreBaseDict.Add(dt.coreId, dt);
	}
	
	private void PackCommand(DataCoreStar dt)
	{
		List<DataCoreStar> starList;
		if( !coreStarDict.TryGetValue(dt.coreId, out starList))
		{
			starList = new List<DataCoreStar>();
			coreStarDict.Add(dt.coreId,starList);
		}
		
		starList.Add(dt);
	}
	
		//PackCommand
	private void PackCommand(DataSceneRes data)
	{
		sceneResDict.Add(data.sceneResId, data);
	}
	
	
	//UFO道具
	private void PackCommand(DataRandomItem data)
	{
        // Same composite key that GetRandomItem builds, so box 3, item 12 is stored under "3_12".
        ufoItemDict.Add(data.boxId + "_" + data.itemId, data);	
	}
    private void PackCommand(DataSkill data)
    {
        // Key is skillId and skillLevel joined by an underscore, matching GetSkill, so skill 7 at
        // level 2 is stored under "7_2".
        skillDict.Add(data.skillId+"_"+data.skillLevel, data);
    }
	 private void PackCommand(DataAssetPrefab data)
    {
        assetPrefabDict.Add(data.prefabName, data);
    }
	 private void PackCommand(DataTravel dt)
	{
		travelDataDict.Add(dt.travelId, dt);
	}
	
	 private void PackCommand(DataTravelCity dt)
	{
		travelCityDict.Add(dt.travelCityId, dt);
	}
	
	 private void PackCommand(DataLevelRegion dt)
	{
		regionDict.Add(dt.regionId, dt);
	}

    private void PackCommand(DataVip dt)
    {
        vipList.Add(dt);
    }

	 private void PackCommand(DataChestActive dt)
	{
		LotteryLuckyItems.Add(dt.Id, dt);
	}

	/// <summary>
	/// showType 0 marks talk for the start of a level and any other value talk for its end. Both
	/// dictionaries group rows by levelId in file order.
	/// </summary>
	private void PackCommand(DataTalk dt)
	{
		if(dt.showType == 0){
			List<DataTalk> levelStartList;
			if(talkStartDict.ContainsKey(dt.levelId)){
				levelStartList = talkStartDict[dt.levelId];
			}else{
				levelStartList = new List<DataTalk>();
				talkStartDict.Add(dt.levelId, levelStartList);
			}
			levelStartList.Add(dt);
		}else{
			List<DataTalk> levelEndList;
			if(talkEndDict.ContainsKey(dt.levelId)){
				levelEndList = talkEndDict[dt.levelId];
			}else{
				levelEndList = new List<DataTalk>();
				talkEndDict.Add(dt.levelId, levelEndList);
			}
			levelEndList.Add(dt);
		}
	}	

	private void PackCommand(DataScoreReward dt)
	{
		List<DataScoreReward> scoreRewardList;
		if(scoreRewardDict.ContainsKey(dt.scoreType)){
			scoreRewardList = scoreRewardDict[dt.scoreType];
		}else{
			scoreRewardList = new List<DataScoreReward>();
			scoreRewardDict.Add(dt.scoreType, scoreRewardList);
		}
		scoreRewardList.Add(dt);
	}

	private void PackCommand(DataLeagueReward dt)
	{
		leagueRewardList.Add(dt);
	}

	/// <summary>
	/// Clears the collections before a reload. Array.Clear sets every store slot back to null so
	/// PackCommand recreates the buckets.
	/// </summary>
	private void ResetDataResult() {
        unlockDict.Clear();
		buffDict.Clear();
		obstaclePrefabeDict.Clear();
		rabbitBaseDict.Clear();
        guideDict.Clear();
		charLvInfoDict.Clear();
        assetPrefabDict.Clear();
        itemInfoDict.Clear();
        giftInfoDict.Clear();
		equipBaseInfoDict.Clear();
        splitEquipInfoDict.Clear();
		levelDict.Clear();
        levelList.Clear();
		nitroDict.Clear();
        skillRabbitDict.Clear();
        checkInDict.Clear();
        skillDict.Clear();
		rabbitAvDict.Clear();
		sceneResDict.Clear();
		rbtQualityDict.Clear();
		languageDict.Clear();
        conditionDict.Clear();
        taskDict.Clear();
        targetDict.Clear();
        ladderShopDict.Clear();
        ladderLevelDict.Clear();
        raceItemDict.Clear();
        guideRookieGourpDict.Clear();
        guideRookieDict.Clear();
        gameDialogDict.Clear();
		travelDataDict.Clear();
		travelCityDict.Clear();
		regionDict.Clear();
        vipList.Clear();
		LotteryLuckyItems.Clear();
		EndlessShare.Clear();
		rankRewardType0.Clear();
		rankRewardType1.Clear();
		talkStartDict.Clear();
		talkEndDict.Clear();
		inviteRewards.Clear();
        shipBgAni.Clear();
		chapterDict.Clear();
		chapterList.Clear();
        ufoItemDict.Clear();//UFO道具
        coreBaseDict.Clear();
        coreStarDict.Clear();
        Array.Clear(storeInfoGrp, 0, storeInfoGrp.Length);
        mallDict.Clear();
        shipBgUpAni.Clear();
		devilTalkRandomList.Clear();
		devilTalkLevelDict.Clear();
		devilTalkFlyRandomList.Clear();
		devilTalkSingleRandomList.Clear();
		scoreRewardDict.Clear();
		leagueRewardList.Clear();
		tencentVipDict.Clear();
    }

	/// <summary>
    /// 获得每日 过期礼包 和 大陆贵宾信息
    /// </summary>
    public DataVipTencentReward GetTencentDataByType(DataVipTencentReward.TencentRwdType type)
    {
		// Returns the first row whose tencentType equals the enum value, in the dictionary's
		// enumeration order, or null if none match.
		foreach(DataVipTencentReward data in tencentVipDict.Values)
		{
			if(data.tencentType == (int)type)
			{
                return data;
			}
		}
        return null;
    }
    /// <summary>
    /// 获得每日 过期礼包 和 大陆贵宾信息
    /// </summary>
    public DataVipTencentReward GetTencentDailyDataById(int id)
    {
        foreach (DataVipTencentReward data in tencentVipDict.Values)
        {
            if (data.tencentId == id)
            {
                return data;
            }
        }
        return null;
    }
    /// <summary>
    /// 获得每日 vip 礼包 信息
    /// </summary>
    public DataVipTencentReward GetTencentDailyData(int vipLv)
    {
        // Only rows with tencentType 1 are considered, matched on tencentLevel against the given
        // VIP level.
        foreach (DataVipTencentReward data in tencentVipDict.Values)
        {
            if (data.tencentType == 1 && data.tencentLevel == vipLv)
            {
                return data;
            }
        }
        return null;
    }
    /// <summary>
    /// 是否有待领取的 领取腾讯会员奖励
    /// </summary>
    public bool HaveTencentVipRwd()
    {
        // state is a mutable field on the shared config rows, so it reflects whatever
        // RestTencentVipRwd or other callers last set.
        foreach (DataVipTencentReward data in tencentVipDict.Values)
        {
            if (data.state == DataVipTencentReward.State.Can)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 玩家收到推送的时候调用，
    /// 直接把当天and大陆贵宾的可领取状态置为不可领取
    /// </summary>
    public void RestTencentVipRwd()
    {
        // Resets every reward row to Normal; this lasts until something sets the state again or
        // initData rebuilds the rows.
        foreach (DataVipTencentReward data in tencentVipDict.Values)
        {
            data.state = DataVipTencentReward.State.Normal;
        }
    }

    public DataLeagueReward GetLeagueReward(int group,int rank)
    {
        // Linear scan over the league rewards for the first row matching both group and rank; null
        // if none.
        foreach (DataLeagueReward data in leagueRewardList)
        {
            if (data.leagueType == group && data.leagueRank == rank)
            {
                return data;
            }
        }
        return null;
    }	
	
    public List<DataShipBgAni> GetShipBgAni()
	{
		// Returns the internal list itself, so changes a caller makes show up for every other
		// reader.
		return shipBgAni;
	}
    /// <summary>
    /// 获得商城信息
    /// </summary>
    public DataShop GetMallInfo(int mallId)
    {
        // Indexes directly, so an unknown mallId throws KeyNotFoundException.
        return mallDict[mallId];
    }
  

    public DataAssetPrefab getDataAssetPrefab(string prefabName)
    {
        // Returns null for an unknown prefab name instead of throwing.
        if (assetPrefabDict.ContainsKey(prefabName))
        {
            return assetPrefabDict[prefabName];
        }
        return null; 
    }
    //获得兔子技能
	public DataRabbitSkill GetRabbitSkill(int id)
	{
		// Throws KeyNotFoundException for an unknown id; GetSkill, GetSkillIconFromRbtSkill and
		// GetSkillRabbitCondition all pass through here.
		return skillRabbitDict[id];
	}
	//获得引导
	public DataGuide GetGuide(int id)
	{
		if( guideDict.ContainsKey(id) ){
			return guideDict[id];
		}
		
		return null;		
	}
	
	public DataNitro GetNotriStage(int stage)
	{
		// Clamps stage to the number of nitro entries: with 5 entries, a request for stage 9 reads
		// stage 5. Values below the lowest key are not clamped and throw.
		stage= Mathf.Min(stage,nitroDict.Count);
		
		return nitroDict[stage];
	}
	
	public List<Int32> GetNotriStageBuffs(int stage)
	{
		// Same clamp as GetNotriStage, then returns that stage's buff list itself rather than a
		// copy.
		stage= Mathf.Min(stage,nitroDict.Count);
		return nitroDict[stage].buffList;		
	}

    public List<RewardLocalBase> GetInviteReward(int id)
    {

        // Returns the Rewards of the first entry whose BoxId matches, or null when none does.
        foreach (DataInviteReward cerStep in inviteRewards)
        {
            if (cerStep.BoxId == id)
                return cerStep.Rewards;

        }
        return null;
    }

    public List<DataInviteReward> GetInviteDatas()
    {
        return inviteRewards;

    }

    public List<DataVip> GetVipDatas()
    {
        return vipList;
    }

    public DataVip GetVipData(int id)
    {
        // Linear scan on ShipId; null when no row matches.
        for (int i = 0; i < vipList.Count; i++)
        {
            if (vipList[i].ShipId == id)
            {
                return vipList[i];
            }
        }
        return null;
    }


    public DataEndlessShare GetEndlessShare(int dis)
    {
        // Walks from the last entry back and returns the first one whose Distance is at most dis.
        // With distances 0, 500 and 1000, a dis of 700 returns the 500 row. If none qualifies it
        // returns the first entry, and an empty list throws ArgumentOutOfRangeException.
        for (int i = EndlessShare.Count - 1; i >= 0; i--)
        {
            if (dis >= EndlessShare[i].Distance)
            {
                return EndlessShare[i];
            }
        }
        return EndlessShare[0];
    }

    // 从LotteryLuckyItem表里取得固定消耗物品
    public DataChestActive GetLotteryLuckyItem(int id)
    {
        if (LotteryLuckyItems.ContainsKey(id))
        {
            return LotteryLuckyItems[id];
        }
        return null;
    }

    public Dictionary<int, DataTravel> GeTravelDatas()
    {
        return travelDataDict;
    }
    
    //获得旅行地名字
    public string GetTravalCityName(int id)
    {
        // Returns string.Empty rather than throwing for an unknown city.
        if (travelCityDict.ContainsKey(id))
        {
            return travelCityDict[id].travelCityName;
        }
        return string.Empty;
    }

    public Dictionary<int, DataTravelCity> GetTravelCities()
    {
        return travelCityDict;
    }
    
    //获得buff信息
	public DataBuff GetBuff(int id)
	{
		return buffDict[id];
	}
	
	//获得障碍物data
	public DataObstaclePrefab GetObstacleEle(int type, int id)
	{
		// An unknown type throws KeyNotFoundException, while a known type with no matching
		// obstacleId returns null.
		List<DataObstaclePrefab> tmpList = obstaclePrefabeDict[type];
		
		foreach(DataObstaclePrefab singleData in tmpList)
		{
			if( singleData.obstacleId == id)
			{
				return singleData;
			}	
		}
		
		return null;
	}
	//获得rabbitBase导表
	public DataRabbitBase GetRabbitBase(int id)
	{
		return rabbitBaseDict[id];
	}
	
	public DataCharLevel GetCharLvInfo(int charId, int lv)
	{
		// Levels are 1-based positions in the character's list, clamped to its length: with 10
		// rows, level 12 reads index 9. A level of 0 or less gives a negative index and throws.
		lv =  Mathf.Min(lv,charLvInfoDict[charId].Count);
		return charLvInfoDict[charId][lv - 1];
	}
	
	public DataChapter GetChapter(int chapterId)
	{
		if(chapterDict.ContainsKey(chapterId))
		{
			return chapterDict[chapterId];
		}
		return null;
	}
	
	public List<DataChapter> GetChapterList()
	{
		return chapterList;
	}
	
	public DataLevel GetLevelInfo(int levelId)
	{
		return levelDict[levelId];
	}
	
	public bool ContianLevelInfo(int levelId)
	{
		return levelDict.ContainsKey(levelId);
	}
	
	public List<DataLevel> GetLevelInfolist()
	{
		// Returns a copy, so callers can sort or edit the result without disturbing levelList.
		return new List<DataLevel>(levelList);
	}
	
	public DataSceneRes GetSceneRes(int sceneResId)
	{
		return sceneResDict[sceneResId];
	}
	
	public DataSkill GetSkill(int skillId, int skillLevel)
	{
		return skillDict[skillId+"_"+skillLevel];
	}
	
	//获得兔子的贴图id
	public DataRabbitAvatar GetRabbitAv(int avId)
	{
		return rabbitAvDict[avId];
	}
	
	public DataRabbitAvatar GetRabbitAvAtId(int avId)
	{
		DataRabbitAvatar dr = rabbitAvDict[avId];
	
		return dr;
	}

	
	//获得某兔子的搭配的衣服
	public List<Int32> GetRabbitAvList(int rbtId)
	{
		List<Int32> returnValue = new List<Int32>();
		
		// Full scan of the avatar table, collecting the avatId of every row tied to this rabbit.
		foreach(DataRabbitAvatar singleDr in rabbitAvDict.Values)
		{
			if ( singleDr.rabbitId == rbtId)
			{
				returnValue.Add(singleDr.avatId);
			}
		}
		
		return returnValue;
	}

	//获得到某类型的level模板区域	
    public List<DataLevel> CollectLevelTempalteData(byte type)
    {
        List<DataLevel> returnValue = new List<DataLevel>();

        foreach (DataLevel singleLv in levelDict.Values)
        {
            // Leaves out rows with levelId above 1100, then orders the rest with
            // CompareCmd.DoCompare.
            if (singleLv.levelId > 1100)//let level_template invisable        
                continue; 


            returnValue.Add(singleLv);
        }

        returnValue.Sort(CompareCmd.DoCompare);

        return returnValue;
    }

	//获得品阶资料
	public DataRabbitQuality GetRabbitQualityData(int id)
	{
		return rbtQualityDict[id];
	}
	
	//获得bp文字
	public string GetBpWordById(string id)
	{
		// Falls back to the key itself, so a missing "attr_1000" comes back as "attr_1000" rather
		// than as null.
		if(languageDict.ContainsKey(id)){
			return languageDict[id].language;
		}
		
		return id;
	}

    

    //判断一个词文是否存在
    public bool CheckExsistLanguageById(string id)
    {
        return languageDict.ContainsKey(id);
    }

    //获得一种格式的文本信息
    public string GetFormatLang(string lid, object obj)
    {
        // Resolves lid through its GetLanguage extension and substitutes obj into the {0}
        // placeholder; a format string with more placeholders than arguments throws
        // FormatException.
        return string.Format(lid.GetLanguage(), obj);
    }

	/// <summary>
	/// 获得bp重要属性列表
	/// </summary>
	public string GetBpWord(LanguageAttriType lType)
	{	
		// Uses the enum's integer value as the position in languageQue, so enum members must stay
		// in step with that array's order.
		return GetBpWordById(languageQue[(int)lType]);
	}

    /// <summary>
    /// 获得游戏常用属性
    /// </summary>
    public string GetBpWord(LanguageConstantType lType)
    {
        // Uses the enum member's name as the language key, so renaming a member changes which word
        // is looked up.
        return GetBpWordById(lType.ToString());
    }

	//获得bp文字
	public string GetBpWordByType(int type)
	{
		return GetBpWordById(languageQue[type]);
	}
	
	//获得条件信息
	public string GetConditionWord(int conditionId)
	{
		// The condition row stores a language key, which is translated through GetBpWordById; an
		// unknown conditionId throws.
		return GetBpWordById(conditionDict[conditionId].condition);
	}

    public string GetConditionWord(int conditionId,object value)
    {
        // Substitutes value into the translated condition text, e.g. a text with {0} and a value
        // of 3 reads with 3 in its place.
        return string.Format(GetConditionWord(conditionId), value);
    }
	
    //获得对应目标的描述文本
	public string GetTargetWord(int targetId)
	{
        DataTarget dt = targetDict[targetId];
		return GetBpWordById(dt.targetDes);		
	}
    //获得对应的目标信息
    public DataTarget GetTargetInfo(int targetId)
    {
        return targetDict[targetId];
    }
	
    	//获得装备信息
	public DataEquipBase GetEquipinfo(int eid)
	{
		return equipBaseInfoDict[eid];
	}
    //获得装备通过片段id
    public DataEquipBase GetEquipBySplitId(int sid)
    {
        return splitEquipInfoDict[sid];
    }
    //获得装备排序列表
    public List<int> GetEquipSortedList()
    {
        List<DataEquipBase> tmpList = new List<DataEquipBase>();
        List<int> tmpIdlist = new List<int>(); 

        // Copies the equipment rows into a list, sorts them with CompareCmd.DoCompare and returns
        // only their equipIds in that order.
        foreach (DataEquipBase singleEq in equipBaseInfoDict.Values)
        {
            tmpList.Add(singleEq);
        }

        tmpList.Sort(CompareCmd.DoCompare);

        foreach (DataEquipBase singleEq in tmpList)
        {
            tmpIdlist.Add(singleEq.equipId);
        }

        return tmpIdlist;
    }
    public DataItem GetItemInfo(int id)
    {
        return itemInfoDict[id];
    }
    public DataGift GetGiftInfo(int id)
    {
        return giftInfoDict[id];
    }
    //获得指定id的任务信息
    public DataTask GetTaskInfo(int id)
    {
        return taskDict[id];
    }
    //获得所有任务中最高章节信息
    public Dictionary<int, DataTask> GetTaskHighGroupLayerList()
    {
        Dictionary<int,DataTask> resultDic = new Dictionary<int, DataTask>();
        // Among tasks with taskType 1, keeps one per groupArgs.id: the one with the largest
        // groupArgs.para. Paras 3 and 5 in the same group keep the 5 task, and on a tie the first
        // one seen stays.
        foreach (DataTask singleTask in taskDict.Values)
        {
            if (singleTask.taskType == 1)
            {
                if (!resultDic.ContainsKey(singleTask.groupArgs.id))
                {
                    resultDic.Add(singleTask.groupArgs.id, singleTask);
                }
                else if (singleTask.groupArgs.para > resultDic[singleTask.groupArgs.id].groupArgs.para)
                {
                    resultDic[singleTask.groupArgs.id] = singleTask;
                }
            }
        }

        return resultDic;
    }
	
	public bool IsEvoluteQuest(int id)
	{
		// Throws for an unknown id instead of returning false.
		return taskDict[id].taskType == 3;
	}
    
    //获得具体序章item
    public DataStartItem GetRaceItem(int id)
    {
        return raceItemDict[id];
    }
    //获得字典
    public Dictionary<int, DataStartItem> GetStartItem()
    {
        return raceItemDict;
    }
    //获得环形天梯层级数据
    public Dictionary<int, DataLadderLevel>.ValueCollection GetLadderLayerData()
    {
        return ladderLevelDict.Values;
    }
    //获得环形天梯的层级信息
    public int GetLadderListIndexOfId(int id)
    {
        int _index = -1;
        // Counts zero-based positions in the dictionary's enumeration order, skipping type-3 rows.
        // With rows A (type 1), B (type 3) and C (type 1), id C gives 1. If the id is absent or
        // belongs to a type-3 row, the result is the last counted position, or -1 when nothing was
        // counted.
        foreach (DataLadderLevel layerData in ladderLevelDict.Values)
        {
            if (layerData.ladderType == 3)
            {//层数已包括level1060所以继承占位
                continue;
            }
            _index++;
            if (layerData.ladderId == id)
            {
                break;
            }
        }

        return _index;
    }
    //获得环形天梯的商店数据
    public Dictionary<int, DataLadderStore>.ValueCollection GetLadderShopData()
    {
        return ladderShopDict.Values;
    }
    //获得环形天梯的层级信息
    public DataLadderLevel GetLadderLayerData(int id)
    {
        return ladderLevelDict[id];
    }
    //获得环形天梯的层级信息
    public DataLadderStore GetLadderShopData(int id)
    {
        return ladderShopDict[id];
    }
    //仅获得飞行物
    public List<DataStartItem> GetRaceItemData()
    {
        List<DataStartItem> tmpList = new List<DataStartItem>();

        // Excludes startItemType 2 and returns the other start items in a new list.
        foreach (DataStartItem singleItem in raceItemDict.Values)
        {
            if (singleItem.startItemType == 2)
            {
                continue;
            }
            tmpList.Add(singleItem);
        }

        return tmpList;
    }

    public string GetSkillIconFromRbtSkill(int id)
    {
        DataRabbitSkill ds = GetRabbitSkill(id);
        // Resolves the rabbit skill to its skillId and skillLevel, then looks up the composite key
        // in skillDict; either step throws for an unknown id.
        return GetSkill(ds.skillId, ds.skillLevel).skillIcon;
    }
    //根据雇佣技能id获得技能
    public DataSkill GetSkill(int rabbitSkillId)
    {        
        DataRabbitSkill rs = GetRabbitSkill(rabbitSkillId);
        return GetSkill(rs.skillId, rs.skillLevel);
    }

    public string GetSkillRabbitCondition(int id)
    {      
        return GetRabbitSkill(id).conditonLang;
    } 

    //获得单个环形天梯的商店物品	
    public DataLadderStore GetLadderShopItem(int id)
    {
        return ladderShopDict[id];        
    }

	public DataSign GetChceckInDataAtIndex(int index)
	{
		// Reads by position in file order, so index must lie between 0 and GetCheckInItemLength()
		// minus 1.
		return checkInDict[index];
	}

	public int GetCheckInItemLength()
	{
		return checkInDict.Count;
	}

	public List<DataStore> GetSotreList(int type)
	{
		// Returns the stored bucket itself, or null when no row of that type was loaded.
		List<DataStore> storeList = storeInfoGrp[type];
		//特殊处理搞人品点会出现的充值推送
		if (type == 1 && storeList.Count > 0 && storeList[0].storeId != 999)
		{
			storeList.Insert(0, new DataStore() {
				storeId = 999,
			});
		}
		return storeList;
	}

	public DataStore GetSotreInfo(int id)
	{
		// Searches every non-null bucket in storeType order and returns the first row with a
		// matching storeId, or null.
		foreach(List<DataStore> itemTmpList in storeInfoGrp)
		{
			if (itemTmpList == null)
				continue;
			for (int i = 0; i < itemTmpList.Count; ++i)
			{
				if (itemTmpList[i].storeId == id)
					return itemTmpList[i];
			}
			
		}
		
		return null;
	}

	/// <summary>
	/// 得到系统解锁文字
	/// </summary>
    public string GetUnlockDesc(int type)
    {
        // The unlock row holds a language key that is translated through GetBpWordById; an unknown
        // type throws.
        return GetBpWordById(unlockDict[type].unlockSystemDes);
    }
    /// <summary>
    /// 得到系统解锁标题
    /// </summary>
    public string GetUnlockTittle(int type)
    {
        return GetBpWordById(unlockDict[type].unlockSystemTitle);
    }
    //RookieGuide
    public DataRookieGuide GetGuideInfo(int guideId)
    {
        return guideRookieDict[guideId];
    }
    //GetGroup
    public List<int> GetGuideGroupList(int groupId)
    {
        // Returns the stored list, sorted by guideId during load; an unknown groupId throws.
        return guideRookieGourpDict[groupId];
    }
    public DataDialog GetDialogInfo(int dialogId){
        return gameDialogDict[dialogId];
    }

    //UFO道具
    public DataRandomItem GetRandomItem(int boxId,int itemId)
    {
        // Builds the same boxId_itemId key as PackCommand and returns null for a missing pair.
        if (ufoItemDict.ContainsKey(boxId + "_" + itemId))
        {
            return ufoItemDict[boxId + "_" + itemId];
        }
        return null;	
    }
    //获得核心
    public DataCoreBase GetCoreBaseInfo(int coreId)
    {
        return coreBaseDict[coreId];
    }
    //获得核心星级信息
    public DataCoreStar GetCoreStarInfo(int coreId,int starNo)
    {
        // starNo is 1-based into the core's star rows in file order, so star 1 reads index 0.
        return coreStarDict[coreId][starNo -1];
    }

    public LinkedList<int> GetCoreIdList()
    {
        LinkedList<int> returnValue = new LinkedList<int>();
        // Copies the core ids in the dictionary's enumeration order into a new linked list.
        foreach (int coreId in coreBaseDict.Keys)
        {
            returnValue.AddLast(coreId);
        }

        return returnValue;
    }
    public DataLevelRegion GetRegionInfo(int id)
    {
        return regionDict[id];
    }
    //获得对应id下的核心个数
    public int GetCoreStarNum(int coreId)
    {
        return coreStarDict[coreId].Count;
    }
    public int GetResionFromLevel(int levelId)
    {
        int resultId = 0;
        // Picks the largest regionId among regions that start at or below levelId. With region 1
        // starting at level 1 and region 2 at level 50, level 60 gives 2. If no region qualifies
        // the result is 0.
        foreach (DataLevelRegion _data in regionDict.Values)
        {
            if (_data.regionLevelIdStart <= levelId)
            {
                resultId = Mathf.Max(resultId, _data.regionId);
            }
        }
        return resultId;
    }
    /// <summary>
    /// 获得获得排行数据
    /// </summary>
    /// <returns></returns>
    public List<DataEndlessRankReward> GetRankRewardByType(WorldOrFriend type)
    {
        // World maps to the rankType 0 list and any other value to the other list; both lists are
        // returned by reference.
        if (type == WorldOrFriend.World)
            return rankRewardType0;
        return rankRewardType1;
    }

	public List<DataTalk> GetStartTalkListByLevelId(int levelId)
	{
		// Returns null, not an empty list, when a level has no start talk.
		if (talkStartDict.ContainsKey(levelId))
		{
			return talkStartDict[levelId];
		}
		return null;
	}

	public List<DataTalk> GetEndTalkListByLevelId(int levelId)
	{
		if (talkEndDict.ContainsKey(levelId))
		{
			return talkEndDict[levelId];
		}
		return null;
	}

	public DataDevilTalk GetFlyDevilTalk()
	{
		if(devilTalkFlyRandomList.Count > 0){
			// The integer Random.Range excludes its maximum, so the index stays within the list.
			int index = UnityEngine.Random.Range(0, devilTalkFlyRandomList.Count);
			return devilTalkFlyRandomList[index];
		}
		return null;
	}
	
	public DataDevilTalk GetSingleDevilTalk()
	{
		if(devilTalkSingleRandomList.Count > 0){
			int index = UnityEngine.Random.Range(0, devilTalkSingleRandomList.Count);
			return devilTalkSingleRandomList[index];
		}
		return null;
	}

	public DataDevilTalk GetLevelDevilTalk(int levelId)
	{
		// A talk tied to the level wins; otherwise a random row comes from the general list. With
		// that list empty, Range(0, 0) returns 0 and indexing it throws
		// ArgumentOutOfRangeException.
		if(devilTalkLevelDict.ContainsKey(levelId)){
			return devilTalkLevelDict[levelId];
		}
		int index = UnityEngine.Random.Range(0, devilTalkRandomList.Count);
		return devilTalkRandomList[index];
	}

	public List<DataScoreReward> GetScoreRewardList(int scoreType)
	{
		// Returns the stored list for the score type, or null when the type has no rewards.
		if(scoreRewardDict.ContainsKey(scoreType)){
			return scoreRewardDict[scoreType];
		}
		return null;
	}
}
