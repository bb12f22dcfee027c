/*
 * Static helpers shared across the game: loading Lua bytes and prefabs, building argument arrays,
 * escaping URLs, walking folders and running shell commands, saving a Hashtable with
 * BinaryFormatter, formatting times and percentages, parsing colors and vectors, merging rewards,
 * and packing files with LZMA or unpacking zip entries. Most methods stand alone. The shared state
 * is the static ignoreMetaFile flag read by iterateFiles and the cached mDecodeMatch used by
 * EscapeURLWithReg. CompressFileLZMA and DecompressFileLZMA must agree on one header layout, and
 * UnzipFile checks each entry with IsInsideFolder and IsDirectory before writing it.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Object = UnityEngine.Object;

public class BpUtil
{
    /// <summary>
    /// Uppercases the whole text of each regex match; it is built once and reused by every
    /// EscapeURLWithReg call.
    /// </summary>
    static private MatchEvaluator mDecodeMatch = new MatchEvaluator(m => ((Capture)m).Value.ToUpperInvariant());
    //suggested that "Ture" -> Release, "False" -> Debug Version
    public static bool ignoreMetaFile = true;

    public static byte[] LoadLuaSource(string luaFilePath)
    {
        // Lua sources are looked up under the luaBin folder, so "game/main" becomes
        // "luaBin/game/main". If the loaded object is not a TextAsset, the as cast gives null and
        // reading bytes throws a NullReferenceException.
        string assetPath = string.Format("luaBin/{0}", luaFilePath);
        TextAsset asset = GameAssetManager.getInstance().LoadPrefab(assetPath, true) as TextAsset;
        return asset.bytes;
    }

    /// <summary>
    /// Returns a new array with arg1 in front of argArray's items, so appendArgs("a", [1, 2]) gives
    /// ["a", 1, 2]; a null argArray counts as empty and gives [arg1].
    /// </summary>
    public static object[] appendArgs(object arg1, object[] argArray)
    {
        object[] args;
        if (argArray != null)
        {
            args = new object[argArray.Length + 1];
            argArray.CopyTo(args, 1);
        }
        else
        {
            args = new object[1];
        }
        args[0] = arg1;
        return args;
    }

    /// <summary>
    /// Same as the one-argument form with two leading items: appendArgs(a, b, [c]) gives [a, b, c],
    /// and a null argArray gives [a, b].
    /// </summary>
    public static object[] appendArgs(object arg1, object arg2, object[] argArray)
    {
        object[] args;
        if (argArray != null)
        {
            args = new object[argArray.Length + 2];
            argArray.CopyTo(args, 2);
        }
        else
        {
            args = new object[2];
        }
        args[0] = arg1;
        args[1] = arg2;
        return args;
    }

    /// <summary>
    /// Three leading items followed by argArray's items; a null argArray yields just [arg1, arg2,
    /// arg3].
    /// </summary>
    public static object[] appendArgs(object arg1, object arg2, object arg3, object[] argArray)
    {
        object[] args;
        if (argArray != null)
        {
            args = new object[argArray.Length + 3];
            argArray.CopyTo(args, 3);
        }
        else
        {
            args = new object[3];
        }
        args[0] = arg1;
        args[1] = arg2;
        args[2] = arg3;
        return args;
    }

    public static object[] appendArgs(object[] argArray, params object[] args)
    {
        // With a null argArray the params array itself is returned, not a copy, so the caller
        // shares it.
        if(argArray == null)
        {
            return args;
        }
        // Otherwise argArray's items come first and args follow: ([1, 2], 3, 4) gives [1, 2, 3,
        // 4].
        object[] newArgs = new object[argArray.Length + args.Length];
        argArray.CopyTo(newArgs, 0);
        args.CopyTo(newArgs, argArray.Length);
        return newArgs;
    }

    // 对URL进行二次编码
    public static string EscapeURLWithReg(string s)
    {
        // EscapeURL writes percent escapes; the regex then finds those with lowercase hex digits
        // and mDecodeMatch uppercases them, so "%2f" becomes "%2F". Escapes made only of digits,
        // such as "%20", also match but come out unchanged.
        string result = WWW.EscapeURL(s, System.Text.Encoding.UTF8);
        Regex reg = new Regex("%[a-f0-9]{2}");
        result = reg.Replace(result, mDecodeMatch);

        return result;
    }

    public static string dataPath
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "jar:file://" + Application.dataPath + "!/assets";
                case RuntimePlatform.IPhonePlayer:
                    return Application.dataPath + "/Raw";
                default:
                    return "file://" + Application.dataPath;
            }
        }
    }

    /// <summary>
    /// Callback for iterateFiles: it receives the folder being walked and the full path of one
    /// file, both with forward slashes, and returns false to stop the whole walk.
    /// </summary>
    public delegate bool itFileDeletegate(string dir, string fullpath);
    static public bool iterateFiles(string path, bool isRecursive, itFileDeletegate cb)
    {
        // Backslashes become forward slashes at each level, including the subfolder paths that
        // GetDirectories returns, so callbacks always see '/' separators.
        path = path.Replace('\\', '/');
        // 操作文件列表
        string[] arrFile = Directory.GetFiles(path);
        // A folder's files are handled before its subfolders, so the walk is depth-first with
        // files first; order within a folder is whatever the file system returns.
        foreach (string fullpath in arrFile)
        {
            if (ignoreMetaFile)
            {
                if (Path.GetExtension(fullpath).Equals(".meta"))
                    continue;
            }
            string tmpFullpath = fullpath.Replace('\\', '/');
            if (!cb(path, tmpFullpath))
            {
                return false;
            }
        }
        if (isRecursive)
        {
            string[] arrDir = Directory.GetDirectories(path);
            foreach (string dir in arrDir)
            {
                // A false from any nested walk is passed straight up, ending the walk at every
                // level.
                if (!iterateFiles(dir, isRecursive, cb))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Runs a shell command and blocks until it exits. In the Windows editor it runs cmd /C with
    /// the command; elsewhere the string is given to /bin/bash as its arguments without -c, so bash
    /// treats its first word as a script file to run.
    /// </summary>
    static public bool sysCmd(string command, bool useShellExecute = false, bool noWindow = true)
    {      
        System.Diagnostics.Process process = new System.Diagnostics.Process();
       
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            process.StartInfo.FileName = "cmd";
            process.StartInfo.Arguments = "/C " + command;
        }
        else
        {
            process.StartInfo.FileName = "/bin/bash";
            process.StartInfo.Arguments = command;
        }

        process.StartInfo.UseShellExecute = useShellExecute;
        process.StartInfo.CreateNoWindow = noWindow;     //不创建cmd窗口
        process.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
        process.Start();
        process.WaitForExit();
        // The success rules differ. Under cmd only exit code 0 counts as success. Under bash only
        // exit code 127, which bash uses when a command is not found, counts as failure, so any
        // other nonzero code still returns true.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {          
            return process.ExitCode == 0 ? true : false;
        }
        else
        {
            return  process.ExitCode == 127 ? false : true;
        }  
    }

    /// <summary>
    /// Starts bash with the command as its arguments and returns at once without waiting, so the
    /// result is true whatever the script does.
    /// </summary>
    static public bool sysCmdMac(string command)
    {
        //执行脚本
        System.Diagnostics.Process process = System.Diagnostics.Process.Start("/bin/bash", command);
        return true;
    }

    /// <summary>
    /// Writes the Hashtable with BinaryFormatter, replacing any file at path; every key and value
    /// must be serializable or a SerializationException propagates. The ref parameter is only read.
    /// </summary>
    public static void serialize(string path, ref Hashtable ht)
    {
        FileStream sw = new FileStream(path, FileMode.Create);
        BinaryFormatter bf = new BinaryFormatter();
        try
        {
            bf.Serialize(sw, ht);
        }
        catch (SerializationException)
        {
            throw;
        }
        finally
        {
            // The stream is closed even when serialization throws, which releases the partly
            // written file.
            sw.Close();
        }
    }

    /// <summary>
    /// Reads back a Hashtable written by serialize. A missing file returns null. Serialization
    /// errors, other IO errors and content that is not a Hashtable (an InvalidCastException)
    /// propagate to the caller.
    /// </summary>
    public static Hashtable unserialize(string path)
    {
        Hashtable ht = null;
        FileStream sr = null;

        try
        {
            sr = new FileStream(path, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            ht = (Hashtable)bf.Deserialize(sr);
        }
        catch (FileNotFoundException)
        {
            return null;
        }
        catch (SerializationException)
        {
            throw;
        }
        finally
        {
            if (sr != null)
            {
                sr.Close();
            }
        }
        return ht;
    }

    static public bool isNetwork
    {
        // True for any reachability other than NotReachable, which covers both carrier data and
        // local network.
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    static public bool isWifi
    {
        // True only when Unity reports reachability via local area network, not via carrier data.
        get { return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    /// <summary>
    /// Prints minutes, an apostrophe, then seconds with two decimals taken from the unrounded
    /// float: 125.5 floors to 125, giving 2 minutes and 5.5 seconds, shown as "2'05.50".
    /// </summary>
    static public string TimeToString(float timeInSec)
    {
        int timeInt = (int)Math.Floor(timeInSec);
        int intmin = timeInt / 60;
        float times = timeInSec - intmin * 60;
        string temps = string.Format("{0}'{1:00.00}", intmin, times);
        return temps;
    }
    
    /// <summary>
    /// Same split as TimeToString, with Chinese unit labels; under one minute the minutes part is
    /// dropped, so 45.25 gives "45.25秒" and 75.5 gives "1分15.50秒".
    /// </summary>
    static public string TimeToStringChn(float timeInSec)
    {
        int timeInt = (int)Math.Floor(timeInSec);
        int intmin = timeInt / 60;
        float times = timeInSec - intmin * 60;
        string temps;
        if (intmin == 0)
        {
            temps = string.Format("{0:00.00}秒", times);
        }
        else
        {
            temps = string.Format("{0}分{1:00.00}秒", intmin, times);
        }
        return temps;
    }

    /// <summary>
    /// Whole minutes and seconds with no decimals; the {1:00} format rounds the seconds instead of
    /// truncating them, so 125.4 gives "2'05" and 125.6 gives "2'06".
    /// </summary>
    static public string TimeToUIString(float timeInSec)
    {
        int timeInt = (int)Math.Floor(timeInSec);
        int intmin = timeInt / 60;
        float times = timeInSec - intmin * 60;
        string temps = string.Format("{0:0}'{1:00}", intmin, times);
        return temps;
    }

    /// <summary>
    /// Clock-style m:ss that truncates before splitting, so 125.9 gives "2:05"; minutes are not
    /// capped at 59, so 3700 gives "61:40".
    /// </summary>
    static public string TimeToUITickString(float timeInSec)
    {
        int timeInt = (int)Math.Floor(timeInSec);

        int intmin = timeInt / 60;
        int times = timeInt - intmin * 60;
        string temps = string.Format("{0}:{1:00}", intmin, times);
        return temps;
    }

    /// <summary>
    /// Shows whole days and hours. Leftover minutes and seconds are dropped, and a zero hour count
    /// is shown as 1. For example, 90061 seconds is 1 day plus 3661 seconds, hour 1, giving "1d1h";
    /// 1800 gives "1h", and 86400 also gives "1d1h".
    /// </summary>
    static public string TimeToUIDayString(long sec)
    {
        string retS;
        long day = sec / (60 * 60 * 24);
        int temp = (int)day;
        sec = sec % (60 * 60 * 24);
        int hour = (int)(sec) / 3600;
        if (hour == 0)
        {
            hour = 1;
        }

        if (temp == 0)
        {
            retS = string.Format("{0}h", hour);
        }
        else
        {
            retS = string.Format("{0}d{1}h", temp, hour);
        }
        return retS;
    }

    /// <summary>
    /// Seconds only, padded to two integer digits and rounded to three decimals: 5.1234 gives
    /// "05.123", and values of 100 or more keep all their digits.
    /// </summary>
    static public string TimeToStringNoMin(float timeInSec)
    {
        float times = timeInSec;
        string temps = string.Format("{0:00.000}", times);
        return temps;
    }


    /// <summary>
    /// Maps every '[' to '&lt;' and every ']' to '&gt;', so "[b]hi[/b]" becomes the Unity rich-text
    /// tag "&lt;b&gt;hi&lt;/b&gt;"; brackets meant as plain text are converted too.
    /// </summary>
    static public string ReplaceRichText(string s)
    {
        s = s.Replace('[', '<');
        s = s.Replace(']', '>');
        return s;
    }

    static public string RichtextFontSize(string str, int size)
    {
        return ExtensionFunction.RichtextFontSize(str, size);
    }

    static public bool ArrayContains(Array arr, object obj)
    {
        // Uses Array.IndexOf, which compares with Equals, so boxed values match by value and a
        // null obj matches a null element.
        return Array.IndexOf(arr, obj) >= 0 ? true : false;
    }

    /// <summary>
    /// Expects four comma-separated integers from 0 to 255 in r,g,b,a order and scales each to
    /// 0..1, so "255,128,0,255" gives (1, 0.502, 0, 1). Fewer than four parts throw
    /// IndexOutOfRangeException, and values are not clamped.
    /// </summary>
    static public Color GetColorWithRGBA(string rgba)
    {
        string[] rgbaAry = rgba.Split(',');
        int r = int.Parse(rgbaAry[0]);
        int g = int.Parse(rgbaAry[1]);
        int b = int.Parse(rgbaAry[2]);
        int a = int.Parse(rgbaAry[3]);
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>
    /// Expects "x,y,z", such as "1.5,0,-2". Extra parts are ignored, and float.Parse uses the
    /// current culture's number format.
    /// </summary>
    static public Vector3 GetVectorWithStr(string s)
    {
        string[] rgbaAry = s.Split(',');
        float x = float.Parse(rgbaAry[0]);
        float y = float.Parse(rgbaAry[1]);
        float z = float.Parse(rgbaAry[2]);
        return new Vector3(x, y, z);
    }

    /// <summary>
    /// Merges entries that share rewardType and rewardId by summing rewardNum, then refills the
    /// same list. For example, (1,100,5), (1,100,3) and (2,7,1) become key "1_100" with 8 and key
    /// "2_7" with 1.
    /// </summary>
    static public void MergeReward(List<RewardItem> list)
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        int i;
        for (i = 0; i < list.Count; i++)
        {
            string t = list[i].rewardType + "_" + list[i].rewardId;

            if (dic.ContainsKey(t))
            {
                dic[t] = dic[t] + list[i].rewardNum;
            }
            else
            {
                dic.Add(t, list[i].rewardNum);
            }
        }
        list.Clear();
        foreach (KeyValuePair<string, int> kv in dic)
        {
            // Each merged item is rebuilt from a "type_id_num" string such as "1_100_8", the form
            // handed to the RewardItem string constructor; the original item objects are
            // discarded.
            string temp = kv.Key + "_" + kv.Value;
            list.Add(new RewardItem(temp));
        }
    }

    /// <summary>
    /// Waits in unscaled real time, checked once per frame, so it still ends while Time.timeScale
    /// is 0; a time of 0 or less finishes without yielding.
    /// </summary>
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Looks for the component on the object itself, then on its parent, then in its children. The
    /// parent step reads transform.parent directly, so a root object without the component throws a
    /// NullReferenceException.
    /// </summary>
    public static ObstacleModelBase GetObstacleModel(Transform transform)
    {
        ObstacleModelBase model = transform.GetComponent<ObstacleModelBase>();
        if (model == null)
        {
            model = transform.parent.GetComponent<ObstacleModelBase>();
            if (model == null)
            {
                model = transform.GetComponentInChildren<ObstacleModelBase>();
            }
        }
        return model;
    }

    /// <summary>
    /// Loads the prefab, clones it under parent, moves it to the end of the sibling list so UI
    /// draws it on top, and resets its local position to zero.
    /// </summary>
    public static GameObject InstantiateObject(string path, Transform parent)
    {
        Object avPrefab = GameAssetManager.getInstance().LoadPrefab(path, true);
        GameObject go = uGUIPlayTool.CloneSingleObject(avPrefab, parent);
        go.transform.SetAsLastSibling();
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    public static Vector3 GetStartingLinePos(Transform wp, int trackId)
    {
        return GetStartingLinePos(wp, trackId, 2f);
    }

    /// <summary>
    /// Treats para as hundredths of a percent: 1250 gives "12.5%".
    /// </summary>
    public static string GetAdditonWord(double para)
    {
        return string.Format("{0}%", para / 100);
    }

    /// <summary>
    /// Spreads the racers evenly over width along wp.right, centered on wp: track 1 sits at
    /// +width/2 and the last track at -width/2. With width 2 and 3 players the step is 1, so tracks
    /// 1, 2 and 3 land at +1, 0 and -1 along wp.right.
    /// </summary>
    public static Vector3 GetStartingLinePos(Transform wp, int trackId, float width)
    {
        int totalPlayerCount = RaceScene.getInstance().raceInfo.totalPlayerCount;
        // A lone racer stands at the waypoint itself, which also keeps the step calculation below
        // from dividing by zero.
        if (totalPlayerCount == 1)
        {
            return wp.position;
        }

        float step = width / (totalPlayerCount - 1);
        Vector3 dir = wp.right;
        Vector3 offset1 = wp.position + dir * width / 2;
        return offset1 - dir * (trackId - 1) * step;
    }

    /// <summary>
    /// Sets the layer on obj and every descendant, inactive ones included, walking the hierarchy
    /// depth-first.
    /// </summary>
    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        for (int i = 0, imax = obj.transform.childCount; i < imax; i++)
        {
            SetLayerRecursively(obj.transform.GetChild(i).gameObject, layer);
        }
    }

    public static string ReplaceNew(string s)
    {
        return ExtensionFunction.ReplaceNewLine(s);
    }

    /// <summary>
    /// The Unix epoch in UTC; CurrentTimeMilli returns the whole milliseconds elapsed since it,
    /// truncated toward zero.
    /// </summary>
    static readonly DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long CurrentTimeMilli()
    {
        return (long)((DateTime.UtcNow - Jan1st1970).TotalMilliseconds);
    }

    /// <summary>
    /// Describes how long ago dt was in the largest unit that fits: a day or more uses the day text
    /// with whole days, an hour or more the hour text, and a minute or more the minute text. Less
    /// than a minute, and a dt in the future, both report 1 minute. dt should be local time,
    /// because DateTime subtraction ignores DateTimeKind.
    /// </summary>
    public static string GetTimeLeft(DateTime dt)
    {
        string temp1 = ExtensionFunction.GetLanguage("ladder_tip8");//每时前, 或("{0}小时前"
        string temp2 = ExtensionFunction.GetLanguage("ladder_tip9");//每分前,或("{0}分钟前"
        string temp3 = ExtensionFunction.GetLanguage("ladder_tip10");//每天前或 ("{0}天前"

        TimeSpan ballTimer = DateTime.Now - dt;
        if (ballTimer.TotalDays >= 1)
        {
            return  string.Format(temp3, ballTimer.Days);
        }
        else if (ballTimer.TotalHours >= 1)
        {
            return string.Format(temp1, (int)ballTimer.TotalHours);
        }
        else if (ballTimer.TotalMinutes >= 1) 
        {
            return string.Format(temp2, (int)ballTimer.TotalMinutes);  
        }    
        return string.Format(temp2, 1);
    }

    public static string GetAdditionStr(float addition)
    {
        // Turns a multiplier into a signed percentage, since the % format multiplies by 100: 1.25
        // gives "25%", 1.125 gives "12.5%" and 0.9 gives "-10%".
        return (addition - 1).ToString("0.##%");
    }

    /// <summary>
    /// 把unityevent转换为bool
    /// </summary>
    /// <param name="act"></param>
    public static bool DoAction(UnityAction act)
    {
        // A null action returns false and runs nothing; otherwise the action runs and true is
        // returned.
        if (act == null)
        {
            return false;
        }

        act();
        return true;
    }

    #region 压缩文件
    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="inFile"></param>
    /// <param name="outFile"></param>
    public static void CompressFileLZMA(string inFile, string outFile)
    {
        SevenZip.Compression.LZMA.Encoder encoder = new SevenZip.Compression.LZMA.Encoder();
        System.IO.FileStream source = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
        System.IO.FileStream dest = new System.IO.FileStream(outFile, System.IO.FileMode.Create);

        encoder.WriteCoderProperties(dest);
        // The stored length tells the decoder exactly how many bytes to produce.
        dest.Write(BitConverter.GetBytes(source.Length), 0, 8);
        encoder.Code(source, dest, source.Length, -1, null);
        dest.Flush();
        dest.Close();
        source.Close();
    }

    /// <summary>
    /// 解压文件
    /// </summary>
    /// <param name="inFile"></param>
    /// <param name="outFile"></param>
    /// <returns></returns>
    public static bool DecompressFileLZMA(string inFile, string outFile)
    {
        System.IO.FileStream source = null;
        System.IO.FileStream dest = null;
        bool ret = false;
        try
        {
            SevenZip.Compression.LZMA.Decoder decoder = new SevenZip.Compression.LZMA.Decoder();
            source = new System.IO.FileStream(inFile, System.IO.FileMode.Open);
            dest = new System.IO.FileStream(outFile, System.IO.FileMode.Create);
            byte[] properties = new byte[5];
            source.Read(properties, 0, 5);

            byte[] fileLengthBytes = new byte[8];
            source.Read(fileLengthBytes, 0, 8);
            long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);
            decoder.SetDecoderProperties(properties);
            decoder.Code(source, dest, source.Length, fileLength, null);
            dest.Flush();
            ret = true;
        }
        catch (System.Exception)
        {
        }
        finally
        {
            // Both streams are closed on success and failure alike; the null checks cover a
            // failure that happens before either stream was opened.
            if (dest != null)
            {
                dest.Close();
            }
            if (source != null)
            {
                source.Close();
            }
        }
        return ret;
    }
    #endregion

    #region ZipFile
    /// <summary>
    /// Writes one zip entry under dirPath, reading its bytes from zipInStream, which must already
    /// be positioned at that entry. Names ending in '/' become folders, and any other name replaces
    /// an existing file at the same path. File entries do not create missing parent folders.
    /// </summary>
    public static void UnzipFile(ICSharpCode.SharpZipLib.Zip.ZipEntry zip,ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInStream,string dirPath)
    {
        try
        {
            if (!String.IsNullOrEmpty(zip.Name))
            {
                String fileDir = dirPath;
                fileDir = fileDir + "/" + zip.Name;
                // Entry names that resolve outside dirPath, such as "../a.txt", are rejected
                // before anything is written.
                if (!IsInsideFolder(dirPath, fileDir))
                {
                    throw new IOException(zip.Name);
                }
                if (IsDirectory(fileDir))
                {
                    if (!System.IO.Directory.Exists(fileDir))
                    {
                        System.IO.Directory.CreateDirectory(fileDir);
                    }
                }
                else
                {
                    System.IO.FileStream fileStream = null;
                    if (System.IO.File.Exists(fileDir))
                    {
                        System.IO.File.Delete(fileDir);
                    }
                    fileStream = System.IO.File.Create(fileDir);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    // Copies the entry in 2048-byte chunks until Read returns 0, which marks the
                    // end of the current entry.
                    while (true)
                    {
                        size = zipInStream.Read(data, 0, data.Length);
                        if (size > 0)
                            fileStream.Write(data, 0, size);
                        else
                            break;
                    }
                    fileStream.Close();
                }
            }
        }
        catch (Exception)
        {
            // Any failure, including the outside-folder check, is rethrown as a plain Exception,
            // so the original type and message do not reach the caller.
            throw new Exception();
        }
    }

    /// <summary>
    /// Compares full paths. The base gets a trailing separator first, so a sibling such as "out2"
    /// does not pass as inside "out". The comparison is ordinal and therefore case-sensitive.
    /// </summary>
    static private bool IsInsideFolder(String basePath, String path)
    {
        String baseFull = Path.GetFullPath(basePath + "/");
        String targetFull = Path.GetFullPath(path);
        return targetFull.StartsWith(baseFull, StringComparison.Ordinal);
    }

    /// <summary>
    /// True when the path ends in '/', the zip convention for folder entries; an empty string would
    /// throw, but UnzipFile always passes a non-empty path.
    /// </summary>
    static private bool IsDirectory(String path)
    {
        if (path[path.Length - 1] == '/')
        {
            return true;
        }
        return false;

    }
    /// <summary>
    /// Replaces path/name with exactly the given bytes; the folder must already exist.
    /// </summary>
    public static void WriteFile(string path, string name, byte[] info)
    {
        System.IO.FileInfo t = new System.IO.FileInfo(path + "/" + name);
        if (t.Exists)
        {
            t.Delete();
        }
        System.IO.Stream s = t.Create();
        s.Write(info, 0, info.Length);
        s.Close();
        s.Dispose();
    }
    #endregion

    /// <summary>
    /// Does nothing when the file is absent, so callers need not check first.
    /// </summary>
    public static void DeleteFile(string file)
    {
        if (File.Exists(file))
        {
            File.Delete(file);
        }
    }

   
}
