/*
 * Displays system notices. Each render resets the view and requests the notice list. When the
 * reply arrives, the Create callback registered in Start builds one toggle per notice and selects
 * the first. Selecting a tab shows that notice's text, bundled image or downloaded image, and
 * labels the action button by its jump type. Create and RestScrollPos depend on the model and the
 * starting position that Start stores.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SysNoticeManager : UIScriptBase
{
    //标签按钮
    public GameObject Prefab;

    public List<NoticeBtnItem> _BtnItems = new List<NoticeBtnItem>();

    public List<NoticeBtnItem> BtnItems
    {
        get { uGUIPlayTool.ListRemoveNull(_BtnItems); return _BtnItems; }
        set { _BtnItems = value; }
    }
    public ToggleGroup TogGroup;


    public Button GoToBtn;
    public Text BtnText;
    private const string str1 = "前往";
    private const string str2 = "领取";
    private const string str3 = "充值";

    public Text Content;
    public Image PicImage;
    public WWWDownloadImg PicDownloader;

    public Button Black;//黑色区域

    public GameObject ContentPanel;
    public GameObject ImagePanel;

    private SysNoticeModel _model;

    void Start()
    {
        _model = GameManager._Player.GetNotice;
        Message_SysNotice.GetNoticeOkAction = Create;
        // Stores the text's starting local position so that RestScrollPos can move it back each
        // time a text tab is shown.
        grideOriPos = Content.transform.localPosition;
        Black.onClick.AddListener(() =>
        {
            LuaCavManager.PopCavNode(UIRootType.PopSysNotice, () =>
            {
             if(specialPop && QuestInfoController.Instance.DailyQuestUnfinished)
             {
             }
            });
        });
    }

    protected override void ImplentOnRender()
    {
        var pra = GetPara();
        if (pra != null)
        {
            // The render parameter is cast to string, and only "1" sets specialPop. When no
            // parameter is passed, specialPop keeps its value from the previous render.
            string tempPra = (string) pra;
            specialPop = tempPra == "1";
        }
        Rest();
        base.ImplentOnRender();
        GetMessageInfo();
    }

    protected override void CloseOnRender()
    {
        Rest();
        base.CloseOnRender();
    }

    private void Rest()
    {
        PicImage.gameObject.SetActive(false);
        Content.text = string.Empty;
    }

    private void GetMessageInfo()
    {
        Message_SysNotice.GetSysNotice();
    }

    /// <summary>
    ///     创建显示信息
    /// </summary>
    private void Create()
    {
        List<SysNoticeInfo> list = _model.SysNoticeInfos;
        //列表控制
        uGUIPlayTool.SyncDynamicScrList<NoticeBtnItem, SysNoticeInfo>(BtnItems, list, Prefab, null, true, TogGroup, new UnityEngine.Events.UnityAction<SysNoticeInfo,string>(SelectPanel));
        if (BtnItems.ContianIndex(0))
        {
            // The toggle is switched off and then on so that a value change fires even if it was
            // already on. This runs SelectPanel for the first notice.
            BtnItems[0].MyToggle.isOn = false;
            BtnItems[0].MyToggle.isOn = true;
        }
    }

    private void SelectPanel(SysNoticeInfo info, string url)
    {
        // Both panels and the picture are hidden first, so only the branch matching the tab type
        // shows anything.
        ContentPanel.SetActive(false);
        ImagePanel.SetActive(false);
        PicImage.Visible(false);
        switch (info.TabType)
        {
            case SysNoticeTabType.Text:
                ContentPanel.Visible(true);
                RestScrollPos(Content.gameObject);
                Content.text = info.Content.ReplaceSymbol();
                break;
            case SysNoticeTabType.LocalImg:
                // The first two characters of Content are dropped, and the rest is used as a path
                // under NoticePic. Content shorter than two characters makes Substring throw.
                string tempUrl = "NoticePic/" +
                                 info.Content.Substring(2);
                uGUIPlayTool.LoadTextruePrefab(tempUrl, PicImage, true);
                PicImage.SetNativeSize();
                PicImage.Visible(true);
                ImagePanel.Visible(true);
                break;
            case SysNoticeTabType.UrlImg:
                ImagePanel.Visible(true);
                string tempUrl2 = info.Content.Substring(2);
                // The picture stays hidden until the download callback runs, which also sizes it
                // to the image.
                PicDownloader.DownloadPicture(tempUrl2, GlobalConstant.NOTICE_PIC_FOLDER, PicImage, () =>
                    {
                        PicImage.SetNativeSize();
                        PicImage.Visible(true);
                    });
                break;
        }
        GoToBtn.gameObject.SetActive(info.HaveBtn);
        string str = string.Empty;
        // Jump types not listed here leave the button label empty.
        switch (info.JumpType)
        {
            case SysNoticeJumpType.reward:
                str = str2;
                break;
            case SysNoticeJumpType.recharge:
                str = str3;
                break;
            case SysNoticeJumpType.goShop:
            case SysNoticeJumpType.goSweep:
                str = str1;
                break;
        }
        BtnText.text = str;
    }

    private Vector3 grideOriPos;

    private void RestScrollPos(GameObject gride)
    {
        gride.transform.localPosition = grideOriPos;
    }

    private bool specialPop;
}
