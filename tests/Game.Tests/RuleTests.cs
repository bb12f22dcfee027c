/*
 * Checks, without running the game, rules the game classes must keep: every command id has a
 * matching handler name, the masked number types do plain arithmetic, a patch record survives
 * being written and read back and still decides which pieces are new, and a level config row loads
 * into DataLevel with the same values as the raw XML. TestEnv.Init runs before each fact; the
 * config fact also builds the engine and loads language and config data before comparing.
 */
using System.Linq;
using System.Reflection;
using Xunit;

// Rules that the jobs rest on, in the game's own classes.
public class RuleTests
{
    /// <summary>
    /// xUnit creates a new instance for every fact, so TestEnv.Init runs before each one.
    /// </summary>
    public RuleTests() { TestEnv.Init(); }

    [Fact]
    public void EveryCommandIdMapsToItsHandlerName()
    {
        CmdMessage.init();
        Assert.Equal("doGameLogin", CmdMessage.getCmd(CmdConstant.GameLogin));
        // Takes every short field of CmdConstant; each must map to "do" plus a field name, and
        // that field must hold the same id, e.g. GameLogin gives "doGameLogin" and back to
        // GameLogin.
        foreach (FieldInfo f in typeof(CmdConstant).GetFields().Where(f => f.FieldType == typeof(short)))
        {
            string name = CmdMessage.getCmd((short)f.GetValue(null));
            Assert.StartsWith("do", name);
            Assert.Equal((short)f.GetValue(null), (short)typeof(CmdConstant).GetField(name.Substring(2)).GetValue(null));
        }
    }

    [Fact]
    public void MaskedStatsKeepTheirValueThroughArithmetic()
    {
        BpInt hp = new BpInt(5);
        // 5 plus -7 must read back as -2, so negative results survive the masking.
        hp.AddValue(-7);
        Assert.Equal(-2, hp.GetValue());
        BpFloat speed = new BpFloat(400f);
        // 400 × 1.5 = 600, minus 100 is 500, divided by 4 is 125.
        speed.MultiValue(1.5f);
        speed.AddValue(-100f);
        speed.DivisionValue(4f);
        Assert.Equal(125f, speed.GetValue());
    }

    [Fact]
    public void PatchRecordDecidesWhichPiecesToDownload()
    {
        PatchInfo installed = new PatchInfo();
        installed.InitWithStr("<patch version_code=\"2\"><piece patch_piece_id=\"1\" version_code=\"2\" file_name=\"a.lzma\" file_size=\"10\" patch_piece_url=\"http://h/a.lzma\"/></patch>");
        PatchInfo saved = new PatchInfo();
        // The saved record is rebuilt from installed.ToString(), so the piece checks also prove
        // that the string form keeps ids, versions and URLs.
        saved.InitWithStr(installed.ToString());

        PatchPieceInfo same = new PatchPieceInfo { patchPieceId = 1, versionCode = 2 };
        PatchPieceInfo newer = new PatchPieceInfo { patchPieceId = 1, versionCode = 3 };
        PatchPieceInfo other = new PatchPieceInfo { patchPieceId = 2, versionCode = 1 };
        // A piece is new when its id is unknown or its version is higher than the saved one; same
        // id and same version is not new.
        Assert.False(saved.CheckPPVersionIsNew(same));
        Assert.True(saved.CheckPPVersionIsNew(newer));
        Assert.True(saved.CheckPPVersionIsNew(other));
        Assert.Equal("http://h/a.lzma", saved.pieceList[0].patchPieceUrl);
    }
}

// The config rows as ConfigDataModel loads them through XmlUtil from Assets/Resources/configDatas.
public class ConfigLoadingTests
{
    [Fact]
    public void LevelRowIsLoadedWithItsAttributes()
    {
        TestEnv.Init();
        // Loads the language table before the config data, so level names can be resolved by
        // GetBpWordById below.
        UnityEngine.Engine.Build(() =>
        {
            GameManager.InitLanguage();
            ConfigDataModel.getInstance().initData();
        });
        System.Security.SecurityElement row = null;
        // Keeps the last raw row with level_id 1001; with no such row, row stays null and the
        // attribute reads below fail the test.
        foreach (System.Security.SecurityElement e in XmlUtil.readConfigXml("LevelData").Children)
            if (e.Attribute("level_id") == "1001") row = e;
        DataLevel level = ConfigDataModel.getInstance().GetLevelInfo(1001);
        Assert.Equal(int.Parse(row.Attribute("chapter_id")), level.chapterId);
        Assert.Equal(row.Attribute("level_wp"), level.levelWp);
        Assert.Equal(int.Parse(row.Attribute("level_vit_cost")), level.levelVitCost);
        // The resolved name must differ from its key, so the language words were actually loaded.
        Assert.NotEqual("level_name_1001", ConfigDataModel.getInstance().GetBpWordById(level.levelName));
    }
}
