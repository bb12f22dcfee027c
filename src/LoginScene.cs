/*
 * Runs the login screen. Awake sets up language, config, audio, publisher and server URL, and for
 * Publisher.QQClient reads launch parameters from the command line. StartPatch fetches a patch
 * description; OnUpdateInfo then sizes the new pieces and may ask before a large download off the
 * local network. DoPatchPiece fetches each piece through HttpClient, while OnPatchPieceDL reports
 * progress and sets each piece's opResult. Zip pieces are extracted after all downloads, and on
 * success FinishPatch loads config and base bundles, sets _isPatchDone and opens the login canvas
 * or signs in automatically. Login does nothing until that flag is set, and UpdateServerList and
 * ChooseServer pick and persist the server.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Net.Sockets;
using System.Security;
using UnityEngine.UI;
using UnityEngine.Events;
using ICSharpCode.SharpZipLib.Zip;
using DG.Tweening;
using System.Text;
using cn.sharesdk.unity3d;

public class LoginScene : MonoBehaviour
{
    [SerializeField] public string TestArgs;
    public bool isTestArgs = false;
    public Publisher publisher;
    public LoginSubType loginSubType;
    public bool isPatch = true;
    /// <summary>
    /// UI items kept in step with the server list by uGUIPlayTool.SyncDynamicScrList.
    /// </summary>
    private List<ServerItem> serverItemList = new List<ServerItem>();
    public bool isLoginId = false;
    public bool isLocal = false;
    public bool isQQTest = false;
    public bool isResetPatch = false;
    #region Patch
    
    public bool isShowServer = false;

    public GameObject patchPanel;
    public Text txtProgress;
    public Text txtPatchCount;
    public Text txtPatchInfo;
    public Text txtSpeed;
    public Text txtVersion;
    public Slider patchSlider;
    public SingleUIResponse btnResetPatch;
	public Text txtFool;
    public Text qqOpenTxt;
    public Text qqMsgTxt;
	public GameObject serverGo;
	public ServerItem curServer;
    public GameObject serverListGo;
    public GameObject serverItemPrefabGo;
    public bool isAuthing = false;

    public delegate void onUpdateInfo(string text);
    public delegate void onPatchPieceDL(float progress, int speed, PatchPieceInfo pp);
    #endregion

    private static LoginScene instance;
    /// <summary>
    /// Size of the pieces to download: bytes while OnUpdateInfo sums them, megabytes after it
    /// divides.
    /// </summary>
    private double _totalDownloadSize;
    /// <summary>
    /// Set when the user declines the large-download prompt; Login then shows a patch error instead
    /// of signing in.
    /// </summary>
    private bool _isCancelDownload;
    /// <summary>
    /// True only after FinishPatch; Login ignores calls until then.
    /// </summary>
    private bool _isPatchDone = false;
    /// <summary>
    /// The description just downloaded; _oldPatchInfo below holds the one saved after the last
    /// successful patch and is used to skip pieces that are not newer.
    /// </summary>
    private PatchInfo _patchInfo = null;
    private PatchInfo _oldPatchInfo = null;
    private LuaUICanvas _loginCav;

    public static LoginScene getInstance()
    {
        return LoginScene.instance;
    }

    void Awake()
    {
        instance = this;
        _isPatchDone = false;
        isAuthing = false;
        // A sleepTimeout of -1 keeps the screen from sleeping.
        Screen.sleepTimeout = -1;

        GameManager.InitLanguage();
        ConfigDataModel.getInstance().InitAssetData();
        AudioManager.GetInstance().InitSFXPool();
        AudioManager.GetInstance().PlayBgm("bgm_main", 0.5f);
        // Later code branches on GameManager.publisher, so the inspector value is copied here
        // before the server URL is chosen.
        GameManager.publisher = this.publisher;
        GameManager.publisherLua = (int)publisher;
        GameManager.isCheat = false;


        if (this.isLocal)
        {
            HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_LOCAL);
        }
        else
        {
            if (GameManager.publisher == Publisher.QQClient)
            {
                HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_DEFAULT_QQ);
            }
            else if (GameManager.publisher == Publisher.GalleTec)
            {
                HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_DEFAULT_GALLETEC);
            }
            else
            {
                HttpClient.getInstance().SetServerUrl(GlobalConstant.SERVER_DEFAULT);
            }
        }
    
		if (serverGo) {
            if (isShowServer || GameManager.publisher == Publisher.Mi || GameManager.publisher == Publisher.NoSDK)
            {
				serverGo.SetActive(true);
			} else {
				serverGo.SetActive(false);
			}
		}

	    if (GameManager.publisher == Publisher.QQClient)
	    {
            string[] para = System.Environment.GetCommandLineArgs();
            QQBP.QQClientEnterInfo openInfo = new QQBP.QQClientEnterInfo();
            if (!this.isQQTest) {
                // Parameters arrive as comma-separated key=value pairs from TestArgs or the second
                // command-line argument. For example, ID=a,Key=b sets openId to a and openKey to
                // b; unknown keys are ignored.
                string[] paras = this.isTestArgs ? this.TestArgs.Split(',') : para[1].Split(',');
                foreach (string pStr in paras)
                {
                    string[] keyVal = pStr.Split('=');
                    if (keyVal[0] == "ID")
                    {
                        openInfo.openId = keyVal[1];
                    }
                    else if (keyVal[0] == "Key")
                    {
                        openInfo.openKey = keyVal[1];
                    }
                    else if (keyVal[0] == "PROCPARA")
                    {
                        openInfo.procpara = keyVal[1];
                    }
                }
                QQBP.getInstance().OpenInfo = openInfo;
                if (!openInfo.OpenValible())
                {
                    // Application.Quit does not end this method, so the return stops the rest of
                    // Awake.
                    Application.Quit();
                    return;
                }
                ProtoFileLog.WriteInRrefs();
            }
            GameManager.SetCurrState(GameStateType.Game_QQLoading);
        }

        if (GameManager.publisher == Publisher.GalleTec)
        {
            this.txtFool.gameObject.SetActive(false);
        }

        ExtensionFunction.Visible(patchPanel, false);

        btnResetPatch.AddEvent(OnBtnResetPatchClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }



    void Start()
    {
        if (publisher == Publisher.GalleTec)
        {
            JalraVio.GalleTec.Init(false);
            JalraVio.GalleTec.EventLog("GAME_LOGIN", null);
        }

        Message_Game.SendGamePrewarm();

        // Directory.CreateDirectory does nothing for folders that already exist, so this can run
        // on every launch.
        Directory.CreateDirectory(GlobalConstant.PATCH_FILE_FOLDER);
        Directory.CreateDirectory(GlobalConstant.SCREENSHOT_FOLDER);
        Directory.CreateDirectory(GlobalConstant.HEAD_PIC_FOLDER);
        Directory.CreateDirectory(GlobalConstant.NOTICE_PIC_FOLDER); 
		Directory.CreateDirectory (GlobalConstant.FLAGS_FOLDER);

        MiBP.getInstance().InitBugly();
    }

    void OnDestroy()
    {
        // Checked first so that AudioManager.GetInstance is not reached when no AudioManager was
        // created.
        if (Singleton.IsCreatedInstance("AudioManager"))
        {
            AudioManager.GetInstance().StopAllCoroutines();
        }
    }

    #region Patch

    public void StartPatch()
    {
        _isPatchDone = false;
        if (!isPatch)
        {
            // With isPatch off, every previously downloaded patch file is deleted and FinishPatch
            // runs at once.
            string[] oldFileList = Directory.GetFileSystemEntries(GlobalConstant.PATCH_FILE_FOLDER);
            foreach (string file in oldFileList)
            {
                BpUtil.DeleteFile(file);
            }

            patchPanel.SetActive(false);

            txtVersion.text = GlobalConstant.CLIENT_VER;

            if (!_isPatchDone)
            {
                this.FinishPatch();
            }
        }
        else {
            // A reset deletes the patch files and the saved description, so every piece counts as
            // new and is downloaded again.
            if (this.isResetPatch) {
                string[] oldFileList = Directory.GetFileSystemEntries(GlobalConstant.PATCH_FILE_FOLDER);
                foreach (string file in oldFileList)
                {
                    BpUtil.DeleteFile(file);
                }
                PlayerPrefs.DeleteKey(GlobalConstant.PLAY_PREF_PATCH);
            }
            txtProgress.text = "0%";
            patchSlider.value = 0;
            txtSpeed.text = "0KB/s";

            // The saved description from the last successful patch decides which pieces are
            // already current; without it, all pieces are downloaded.
            string patchInfoStr = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_PATCH);
            if (!string.IsNullOrEmpty(patchInfoStr))
            {
                this._oldPatchInfo = new PatchInfo();
                this._oldPatchInfo.InitWithStr(patchInfoStr);
                txtVersion.text = GlobalConstant.CLIENT_VER + this._oldPatchInfo.versionCode.ToString();
            }
            else
            {
                this._oldPatchInfo = null;
                txtVersion.text = GlobalConstant.CLIENT_VER;
            }

            string patchUrl =  "http://ltpatch.patchhost.example/ab/android/update_001.xml";
            if (GameManager.publisher == Publisher.GalleTec)
            {
                patchUrl = "http://lt.cdn.partnerpatch.example/global/android/update_1_1_2.xml";
            }else   
            if (GameManager.serverType == ServerType.AppReview)
            {
                patchUrl = "http://ltpatchreview.patchhost.example/ab/ios/update_002.xml";
            }

            // GameManager.patchRandom is appended as a query, so the request URL changes with that
            // value and a cache keyed on the URL does not return an earlier copy.
            patchUrl = patchUrl + "?" + GameManager.patchRandom;

            HttpClient.getInstance().DownloadXml(patchUrl, this.OnUpdateInfo);
        }
    }

    public void OnUpdateInfo(string text)
    {
        SecurityElement xmlRoot =  XmlUtil.readXmlStr(text);
        this._patchInfo = new PatchInfo();
		_patchInfo.initWithXml(xmlRoot);

        this._totalDownloadSize = 0;
        // Only pieces newer than the saved description count. For example, new pieces of 1.5 MB
        // and 1 MB give 2.5 after the division below.
        for (int i = 0; i < _patchInfo.pieceList.Count; i++)
        {
            txtPatchCount.text = (i + 1) + "/" + _patchInfo.pieceList.Count;
            PatchPieceInfo pp = _patchInfo.pieceList[i];
            if (this._oldPatchInfo == null || this._oldPatchInfo.CheckPPVersionIsNew(pp))
            {
                this._totalDownloadSize += pp.fileSize;
            }
        }
        this._totalDownloadSize = this._totalDownloadSize / 1024.0 / 1024.0;
		
		// More than 2 MB while not on a local network asks first. Confirm continues with
		// DownloadPatchPiece; Cancel sets _isCancelDownload and leaves the patch unfinished.
		if (_totalDownloadSize > 2 && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
			string content = string.Format(ConfigDataModel.getInstance().GetBpWordById("tip_wifi"), _totalDownloadSize);
			LuaCavManager.PushCavNodeInRace(UIRootType.TipMessageRace, MessageArgsFactory.CreateNormalConfirmArg(
				content, ConfirmWordType.Confirm, CancelWordType.Cancel, delegate()
				{
					DownloadPatchPiece();
					return;
				}, new UnityAction(delegate()
				{
					this._isCancelDownload = true;
					LuaCavManager.PopCavNodeInRace();
				})));
		}
		else {
			this.DownloadPatchPiece();
		}
    }

	private void DownloadPatchPiece() {
		LuaCavManager.PopCavNodeInRace();
        // The panel is shown, scaling in from zero with DOTween, only when something must be
        // downloaded. The pieces are still walked, so deletions marked with versionCode -1 are
        // applied.
        if (_totalDownloadSize > 0)
        {
            txtPatchInfo.text = ExtensionFunction.GetLanguage("download_tip"); ;
            this.patchPanel.SetActive(true);
			this.patchPanel.transform.localScale = Vector3.zero;
			this.patchPanel.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        }

        if (_patchInfo.pieceList.Count > 0)
        {
            StartCoroutine(DoPatchPiece(_patchInfo.pieceList));
        }
        else
        {
            this.patchPanel.SetActive(false);

            if (!_isPatchDone)
            {
                this.FinishPatch();
            }
        }
    }

    /// <summary>
    /// Runs pieces in order and stops at the first failed download. opResult is 0 while pending, 1
    /// on success and negative on failure, and OnPatchPieceDL sets it.
    /// </summary>
    IEnumerator DoPatchPiece(List<PatchPieceInfo> list)
    {
        bool isSuccess = true;
        for (int i = 0, max = list.Count; i < max; ++i)
        {
            txtPatchCount.text = (i + 1) + "/" + max;
            PatchPieceInfo pp = list[i];
            // A versionCode of -1 removes the piece's bundle instead of downloading it: a file
            // name abc.xyz deletes abc.assetbundle in the patch folder.
            if (pp.versionCode == -1)
            {
                string[] arrFileNameName = pp.fileName.Split('.');
                string dst = GlobalConstant.PATCH_FILE_FOLDER + arrFileNameName[0] + ".assetbundle";
                BpUtil.DeleteFile(dst);
                pp.opResult = 1;
            }
            else
            {
                // Pieces that are not newer than the saved description are skipped.
                if (this._oldPatchInfo == null || this._oldPatchInfo.CheckPPVersionIsNew(pp))
                {
                    HttpClient.getInstance().Download(pp, OnPatchPieceDL);
                    // Polls once per frame until OnPatchPieceDL sets a result.
                    while (pp.opResult == 0)
                    {
                        yield return 0;
                    }

                    if (pp.opResult != 1)
                    {
                        isSuccess = false;
                        txtPatchInfo.text = "error(" + pp.patchPieceId + "_" + pp.opResult + ")";
                        break;
                    }
                }
            }
        }

        // OnPatchPieceDL only collected zip pieces during download; they are extracted here, after
        // the extra frames let the unzip text appear.
        if (_patchInfo.zipPieceList.Count > 0) {
            yield return new WaitForEndOfFrame();
            txtPatchInfo.text = ExtensionFunction.GetLanguage("unzip_tip");
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        for (int i = 0; i < _patchInfo.zipPieceList.Count; i++)
        {
            PatchPieceInfo pp = _patchInfo.zipPieceList[i];
			string zipFile = GlobalConstant.PATCH_FILE_FOLDER + pp.fileName;
			ZipEntry zip = null;
			ZipInputStream zipInStream = new ZipInputStream (File.OpenRead (zipFile));
			int index = 0;
			while ((zip = zipInStream.GetNextEntry()) != null)
			{
				BpUtil.UnzipFile (zip, zipInStream, GlobalConstant.PATCH_FILE_FOLDER);
				index++;
				// Progress per archive is entries done over pp.zipFileCount: 3 of 12 entries gives
				// 25.
				int temp = (int)(index * 1f / pp.zipFileCount * 100);

				txtProgress.text = temp + "%";
				this.patchSlider.value = temp;
				yield return new WaitForEndOfFrame();
			}
			zipInStream.Close ();
			// Each archive is deleted once its entries are extracted.
			BpUtil.DeleteFile (zipFile);
        }

        if (isSuccess)
        {
            txtPatchInfo.text = ExtensionFunction.GetLanguage("update_success");
            if (!_isPatchDone)
            {
                this.FinishPatch();
            }

            // Saving the description after success makes the next run download only pieces newer
            // than these.
            PlayerPrefs.SetString(GlobalConstant.PLAY_PREF_PATCH, _patchInfo.ToString());
            this._oldPatchInfo = this._patchInfo;
            txtVersion.text = GlobalConstant.CLIENT_VER + "." + this._oldPatchInfo.versionCode;
        }
        else
        {
            this.FailPatch();
        }
    }

    /// <summary>
    /// progress is 1 when a piece finishes, -1 when it fails and a fraction while it downloads;
    /// speed is shown in KB/s.
    /// </summary>
    public void OnPatchPieceDL(float progress, int speed, PatchPieceInfo pp)
    {
        if (progress == 1)
        {
            // Zip pieces are marked done here and extracted later by DoPatchPiece. Other pieces
            // are LZMA-decompressed at once into the name before the first dot plus .assetbundle,
            // with the old bundle removed first and the downloaded file removed after.
            if (pp.fileName.EndsWith(".zip"))
            {
                this._patchInfo.zipPieceList.Add(pp);
                pp.opResult = 1;
            }
            else
            {
                string[] arrFileName = pp.fileName.Split('.');
                string src = GlobalConstant.PATCH_FILE_FOLDER + pp.fileName;
                string dst = GlobalConstant.PATCH_FILE_FOLDER + arrFileName[0] + ".assetbundle";
                BpUtil.DeleteFile(dst);
                bool isOk = BpUtil.DecompressFileLZMA(src, dst);
                BpUtil.DeleteFile(src);
                if (isOk)
                {
                    pp.opResult = 1;
                }
                else
                {
                    // -2 marks a failed decompression and -1 a failed download; either makes
                    // DoPatchPiece stop and show error(id_result).
                    pp.opResult = -2;
                }
            }
            txtProgress.text = (int)(progress * 100) + "%";
            this.patchSlider.value = (int)(progress * 100);
            txtSpeed.text = "0KB/s";
		}
		else if(progress == -1)
		{
			pp.opResult = -1;
			txtSpeed.text = "0KB/s";
		}
        else
        {
            txtProgress.text = (int)(progress * 100) + "%";
            this.patchSlider.value = (int)(progress * 100);
            txtSpeed.text =  speed+"KB/s";
        }
    }

    private void FailPatch()
    {
    }

	/// <summary>
	/// Loads config data and base bundles, then sets _isPatchDone, which lets Login proceed.
	/// Callers check that flag, so this runs once per patch.
	/// </summary>
	private void FinishPatch()
	{
		//do loading after patch
        ConfigDataModel.getInstance().initData();

        GameAssetManager.getInstance ().LoadBaseAB();

        _isPatchDone = true;
        QQBP.QQLogin();
		// The panel scales down with DOTween and is hidden only when the tween completes.
		this.patchPanel.transform.DOScale(0f, 0.5f).SetEase(Ease.InBack).OnComplete(delegate()
		                                                                           {
			this.patchPanel.SetActive(false);
			return;
		});

		// For Publisher.APPSTORE_BP, a saved authorization type that ShareBP still reports as
		// authorized signs in directly with subtype 4, 3 or 2; otherwise the login canvas opens.
		// Publisher.QQClient gets no canvas here.
		if (GameManager.publisher == Publisher.APPSTORE_BP ) 
		{
			PlatformType authType = (PlatformType)PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_AUTH_TYPE);
			bool isAuthed = ShareBP.getInstance().IsAuthed(authType);
			if (isAuthed) {
				if (authType == PlatformType.SinaWeibo) {
					this.Login(string.Empty, 4);
				}
				else if (authType == PlatformType.QQ) {
					this.Login(string.Empty, 3);
				}
				else if (authType == PlatformType.WeChat) {
					this.Login(string.Empty, 2);
				}
				else
				{
					this.GenLoginCav();
				}
			}
			else
			{
				this.GenLoginCav();
			}
		} else if (GameManager.publisher != Publisher.QQClient) {
			this.GenLoginCav();
		}
	}

    private void OnBtnResetPatchClick()
    {
        // Ignored while the patch panel is visible, so a reset cannot start during a running
        // patch.
        if (this.patchPanel.activeSelf)
        {
            return;
        }
        LuaCavManager.PushCavNodeInRace(UIRootType.TipMessageRace, MessageArgsFactory.CreateNormalConfirmArg(
            ExtensionFunction.GetLanguage("redownload_tip"), ConfirmWordType.Confirm, CancelWordType.Cancel, new UnityAction(delegate()
        {
            this.isResetPatch = true;
            this.StartPatch();
            LuaCavManager.PopCavNodeInRace();
        }), new UnityAction(delegate()
        {
            LuaCavManager.PopCavNodeInRace();
        })));
    }
    

    #endregion
    /// <summary>
    /// Needs a scene object named Offset; without one nothing is shown. The canvas is created once
    /// and reused on later calls.
    /// </summary>
    private void GenLoginCav(){
        GameObject loginRoot = GameObject.Find("Offset");
        if (loginRoot)
        {
            if (this._loginCav == null)
            {
                this._loginCav = LuaCavManager.LoadUIPrefabSimple(UIRootType.LoginRoot);
                uGUIPlayTool.SetRectParentFrame(this._loginCav.transform, loginRoot.transform);
            }
            this._loginCav.Visible = true;
        }    
    }

    #region Login
    public void Login(string userId, int loginSubType = 0)
    {
        // Guards run in order: an open server list is closed instead of logging in, a declined
        // download shows a patch error with a reconnect action, and nothing happens before the
        // patch finishes.
        if (this.serverListGo != null && this.serverListGo.activeSelf) {
            this.HideServerList();
            return;
        }

        if (_isCancelDownload) {
            MessageServerError argsServerError = MessageArgsFactory.CreateSrvErrorArg("tip_patch_error", new UnityAction(GameManager.ReconnectServer));
            GameManager.DynamicWin.ShowServerModule(argsServerError);
            return;
        }

        if (!_isPatchDone)
        {
            return;
        }

        if (this.isLoginId)
        {
            // This branch sends the serialized field this.loginSubType, not the parameter with the
            // same name.
            Message_Login.SendRoleLoginMessage(userId, string.Empty, true, this.loginSubType);
        }
        else if(this.publisher == Publisher.Mi)
        {
            MiBP.getInstance().Login();
        }
        else if (this.publisher == Publisher.CM10086)
		{
            // Uses the IMSI as the login id and falls back to the device UDID when the IMSI is
            // empty.
            string imsi = MiBP.getInstance().GetIMSI();
			if(string.IsNullOrEmpty(imsi))
			{
				string udid = MiBP.getInstance().GetUDID();
				Message_Login.SendRoleLoginMessage(udid, string.Empty, true, LoginSubType.None);
			}
			else
			{
                Message_Login.SendRoleLoginMessage(imsi, string.Empty, true, LoginSubType.None);
			}

        }
        else if (this.publisher == Publisher.QQClient)
        {
            QQBP.getInstance().SendUserInfoMsg();
        }
		else if (this.publisher == Publisher.APPSTORE_BP)
		{
			// The login button does nothing (the window's ShareSDK buttons sign in); FinishPatch's saved authorization
			// (loginSubType 2 WeChat, 3 QQ, 4 SinaWeibo) signs in again through ShareBP.Auth.
			if (loginSubType != 0) ShareBP.getInstance().Auth(loginSubType == 4 ? PlatformType.SinaWeibo : loginSubType == 3 ? PlatformType.QQ : PlatformType.WeChat);
		}
        else if (this.publisher == Publisher.GalleTec)
        {
            ShareBP.getInstance().GalleTecLogin();
            // isAuthing is set here and, within this class, reset only in Awake.
            isAuthing = true;
        }
        else
        {
            Message_Login.SendRoleLoginMessage(userId, string.Empty, true, LoginSubType.None);
        }
    }

    #endregion

    public void UpdateServerList(List<ServerInfo> serverList)
    {
        // Choice order: a saved server id picks the matching entry. With no saved id (GetInt
        // returns 0), a missing saved user id picks the first default server, and a saved user id
        // picks the first non-default one. If nothing matches, the first entry is used; an empty
        // list chooses nothing.
        int lastSeverId  = PlayerPrefs.GetInt(GlobalConstant.PLAY_PREF_SERVER);
        string lastLoginUserId = PlayerPrefs.GetString(GlobalConstant.PLAY_PREF_LOGIN_UID); 

        bool isChooseLast = false;
        for (int i = 0; i < serverList.Count; ++i)
        {
            ServerInfo server = serverList[i];

            if (lastSeverId == 0)
            {
                if (string.IsNullOrEmpty(lastLoginUserId))
                {
                    if (server.isDefault) {
                        this.ChooseServer(server);
                        isChooseLast = true;
                        break;
                    }
                }
                else
                {
                    if (!server.isDefault)
                    {
                        this.ChooseServer(server);
                        isChooseLast = true;
                        break;
                    }
                }
            }
            else if (lastSeverId == server.serverId)
            {
                this.ChooseServer(server);
                isChooseLast = true;
                break;
            }
        }

        if (!isChooseLast && serverList.Count > 0)
        {
            this.ChooseServer(serverList[0]);
        }
		
        if (this.publisher != Publisher.QQClient)
        {
            // Publisher.QQClient skips the list UI, as ChooseServer also skips the current-server
            // display for it.
            uGUIPlayTool.SyncDynamicScrList<ServerItem, ServerInfo>(this.serverItemList, serverList, this.serverItemPrefabGo, null, true);
        }
    }

    public void ChooseServer(ServerInfo serverInfo)
    {
        if (this.publisher != Publisher.QQClient)
        {
            curServer.ShowCurServer(serverInfo);
            this.HideServerList();
        }
        // The server URL and saved id change for every publisher, and the next UpdateServerList
        // call prefers this id.
        HttpClient.getInstance().SetServerUrl(serverInfo.serverUrl);
        PlayerPrefs.SetInt(GlobalConstant.PLAY_PREF_SERVER, serverInfo.serverId);
        // Save writes the preference immediately instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }

    public void ShowServerList()
    {
        this.serverListGo.SetActive(true);
    }

    public void HideServerList()
    {
        this.serverListGo.SetActive(false);
    }
}
