/*
 * Writes network logs to disk in two independent ways. OnGameInitFile picks a per-session text
 * file under dalsarexLog/<date>, and OnWriteTxt appends lines to it. OnSendFileWrite and
 * OnRecFileWrite format a send or receive entry for a proto task and write it through the
 * singleton FileLog into Application.dataPath/iLog/<stage>.
 */
using System;
using System.IO;
using UnityEngine;

public class ProtoFileLog
{
    private static string curFilePath;
    private static int i;
    private string[] gameStage = new string[]
    {
        "login",
        "system",
        "fight"
    };
    private FileStream[] streamDict = new FileStream[3];

    private static ProtoFileLog fileLog = new ProtoFileLog();

    public static ProtoFileLog FileLog
    {
        get
        {
            return fileLog;
        }
    }

    /// <summary>
    /// Copies the open id, open key and process parameter into PlayerPrefs.
    /// </summary>
    public static void WriteInRrefs()
    {
        PlayerPrefs.SetString("OpenId", QQBP.getInstance().OpenInfo.openId);
        PlayerPrefs.SetString("OpenKey", QQBP.getInstance().OpenInfo.openKey);
        PlayerPrefs.SetString("Process", QQBP.getInstance().OpenInfo.procpara);
    }
    /// <summary>
    /// Does nothing unless uGUIPlayTool.fileAccess is set, and until it runs curFilePath stays
    /// null, so OnWriteTxt writes nothing. "{0:M}" gives the culture's month-day pattern, and hour
    /// and minute are not padded, so 14:05 gives the file "14h5m _NetLog".
    /// </summary>
    public static void OnGameInitFile()
    {
        if (!uGUIPlayTool.fileAccess)
            return;

        DateTime now = DateTime.Now;
        string curDate = string.Format("{0:M}", now);
        string fileName = string.Format("{0}h{1}m _NetLog", now.Hour.ToString(), now.Minute.ToString());
        curFilePath = "dalsarexLog/" + curDate;
        if (!Directory.Exists(curFilePath))
            Directory.CreateDirectory(curFilePath);

        curFilePath = curFilePath + "/" + fileName;
    }

    /// <summary>
    /// Opens, writes one line to and closes the file on every call, creating the file on first use.
    /// </summary>
    public static void OnWriteTxt(string str)
    {
        if (string.IsNullOrEmpty(curFilePath))
            return;

        FileInfo fileInfo = new FileInfo(curFilePath);
        StreamWriter streamWriter;
        if (!fileInfo.Exists)
        {
            streamWriter = fileInfo.CreateText();
        }
        else
        {
            streamWriter = fileInfo.AppendText();
        }
        streamWriter.WriteLine(str);
        streamWriter.Close();
        streamWriter.Dispose();
    }

    /// <summary>
    /// Proto ids 50 through 9000 go to the system folder and all others to login, so 1010 is logged
    /// as system and 9996 as login. Neither writer picks the fight stage.
    /// </summary>
    public static void OnSendFileWrite(TaskProtoMgr.TaskInfo var)
    {
        GameStage gameStage;
        if (var.protoid >= 50 && var.protoid <= 9000)
        {
            // system stage
            gameStage = GameStage.System;
        }
        else
        {
            // login stage
            gameStage = GameStage.Login;
        }
        DateTime now = DateTime.Now;
        string realTime = now.ToString("yyyyMMdd-HHmmss");
        string log = string.Format("SEND==> taskId:{0},protoId:{1},realSetTime:{2},_RealTime:{3}",
            var.taskid, CmdMessage.getCmd((short)var.protoid), var.realsettime, realTime);
        ProtoFileLog.FileLog.Write(gameStage, log);
    }
    /// <summary>
    /// Same stage split as OnSendFileWrite, but logging the total delta time instead of the set
    /// time.
    /// </summary>
    public static void OnRecFileWrite(TaskProtoMgr.TaskInfo var)
    {
        GameStage gameStage;
        if (var.protoid >= 50 && var.protoid <= 9000)
        {
            // system stage
            gameStage = GameStage.System;
        }
        else
        {
            // login stage
            gameStage = GameStage.Login;
        }
        DateTime now = DateTime.Now;
        string realTime = now.ToString("yyyyMMdd-HHmmss");
        string log = string.Format("RECEIVE==>taskId:{0},protoId:{1},totalDeltaTime:{2},_RealTime:{3}",
            var.taskid, CmdMessage.getCmd((short)var.protoid), var.totaldetaltime, realTime);
        ProtoFileLog.FileLog.Write(gameStage, log);
    }

    private FileStream OpenLogFile(GameStage stage, string value)
    {
        i++;
        string path = Application.dataPath + "/iLog";
        // The GameStage value, cast to int, indexes gameStage, so the enum order must match
        // "login", "system", "fight".
        string stageDirPath = path + "/" + gameStage[(int)stage].ToString();
        if (!Directory.Exists(stageDirPath))
        {
            Directory.CreateDirectory(stageDirPath);
        }
        // The log text, with characters not allowed in file names replaced, is used as the file
        // name, so each entry opens its own file.
        string fileName = stageDirPath + "/" + string.Join("_", value.Split(Path.GetInvalidFileNameChars()));
        return new FileStream(fileName, FileMode.OpenOrCreate);
    }

    private void Write(GameStage stage, string var)
    {
        using (FileStream fs = OpenLogFile(stage, var))
        {
            // Uses the platform's default encoding, so non-ASCII text depends on the machine.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(var);
            fs.Write(bytes, 0, bytes.Length);
            fs.Flush();
        }
    }

}
