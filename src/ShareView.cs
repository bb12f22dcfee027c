/*
 * Builds a result card from a title, joke, tag, avatar, core and city art, then shares it.
 * InitPanel must run first: it stores the ids used later, shows the publisher's buttons and wires
 * the button events once. Other publishers share a picture through the share service for each
 * platform. The GalleTec path asks an image server for a link built from the stored values and
 * posts that link to a feed. Both share paths hide the button panel, move the card to the origin
 * and show the QR code; ShowShareBtn(true) moves the card back.
 */
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using JalraVio;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Result card shared as a screenshot through the share service, or as a server-rendered image link
/// for the GalleTec publisher.
/// </summary>
public class ShareView : MonoBehaviour
{
    public Text Title;
    public Image TitleBg;
    public Text Jest;
    public Text Tag;
    public Transform RabbitParent;
    public Transform CoreParent;
    public Image CityImg;
    public GameObject QRCode;
    public GameObject ShareBtnPanel;
    public SingleUIResponse WechatCmuBtn;
    public SingleUIResponse WeiboBtn;
    public SingleUIResponse WechatBtn;
    public SingleUIResponse QQBtn;
    public SingleUIResponse FacebookBtn;

    public SingleUIResponse share_Back;

    public SingleUIResponse closeBg;

    /// <summary>
    /// Spawned art is cached by id, so later panels reactivate existing objects instead of loading
    /// them again.
    /// </summary>
    private Dictionary<int, GameObject> Rabbit2dDict = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> Core2dDict = new Dictionary<int, GameObject>();

    /// <summary>
    /// The anchored position and scale are captured on the first InitPanel and restored on later
    /// calls, which undoes the move to the origin made by a share.
    /// </summary>
    private Vector2 oriPos;

    private Vector2 oriScale;

    private bool Inited = false;

    /// <summary>
    /// Kept so the GalleTec image request can rebuild the same card on the server side.
    /// </summary>
    private int _avId;
    private int _coreId;
    private int _bgId;

    /// <summary>
    /// _titleType and _valueArr become the tt parameter and the numbered p1..pN parameters of the
    /// image request.
    /// </summary>
    private int _titleType;
    private object[] _valueArr;


    public void InitPanel(RaceType type ,string title, string jest, string tagStr, int avid, int coreid, int cityId,int titleType, object[] valueArr)
    {
        // Hides every platform button first, so only the set chosen for the publisher below stays
        // visible.
        RestBtn();

        _avId = avid;
        _coreId = coreid;
        _bgId = cityId;
        _titleType = titleType;
        _valueArr = valueArr;

        if (GameManager.publisher != Publisher.GalleTec)
        {
            ChangeToNormal();
        }
        else
        {
            ChangeTo9S();
        }

        RectTransform tr = transform as RectTransform;
        // Button events are added only on the first call, because adding them again would stack
        // duplicate handlers on each button.
        if (Inited)
        {
            tr.anchoredPosition = oriPos;
            tr.localScale = oriScale;
        }
        else
        {
            oriPos = tr.anchoredPosition;
            oriScale = tr.localScale;

            InitBtnEvent();
            Inited = true;
        }
        
        ShowShareBtn(true);

        Title.text = title;
        Jest.text = jest;
        Tag.text = tagStr;

        QRCode.SetActive(false);

        // Hides every cached avatar and core, so the loads below reactivate only the ones this
        // card needs.
        CloseAllImg();

        GetCityImg(cityId);
        GetRabbit2D(avid);
        GetCore2D(coreid);

        // An empty tag hides the tag's parent container.
        Tag.transform.parent.gameObject.SetActive(tagStr != string.Empty);
        // The title background is resized after the frame ends, once the title's layout has
        // reached its final width.
        StartCoroutine(WaitEndOfFrame(40f));
    }

    private IEnumerator WaitEndOfFrame(float difference)
    {
        yield return new WaitForEndOfFrame();
        BgFitter(difference);
    }

    private void BgFitter(float difference)
    {
        // Widens the background to the title width plus the margin; for example, a 200-unit title
        // with a margin of 40 gives 240.
        TitleBg.rectTransform.sizeDelta = new Vector2(Title.rectTransform.sizeDelta.x + difference, TitleBg.rectTransform.sizeDelta.y);
    }

    private void RestBtn()
    {
        WeiboBtn.Visible(false);
        WechatBtn.Visible(false);
        WechatCmuBtn.Visible(false);
        QQBtn.Visible(false);
        FacebookBtn.Visible(false);
    }

    private void ChangeTo9S()
    {
        FacebookBtn.Visible(true);
    }

    private void ChangeToNormal()
    {
        WeiboBtn.Visible(true);
        WechatBtn.Visible(true);
        WechatCmuBtn.Visible(true);
    }

    private void InitBtnEvent()
    {
        closeBg.AddEvent(() => this.Visible(false), EventTriggerType.PointerClick);

        share_Back.gameObject.SetActive(true);
        share_Back.AddEvent(() => this.Visible(false), EventTriggerType.PointerClick);

        WechatCmuBtn.AddEvent(() => DoShare(PlatformType.WeChatMoments), EventTriggerType.PointerClick);
        WechatBtn.AddEvent(() => DoShare(PlatformType.WeChat), EventTriggerType.PointerClick);
        WeiboBtn.AddEvent(() => DoShare(PlatformType.SinaWeibo), EventTriggerType.PointerClick);
        QQBtn.AddEvent(() => DoShare(PlatformType.QQ), EventTriggerType.PointerClick);

        FacebookBtn.AddEvent(DoShare9s, EventTriggerType.PointerClick);
    }


    private void CloseAllImg()
    {
        CloseAll(Rabbit2dDict);
        CloseAll(Core2dDict);
    }

    private void CloseAll(Dictionary<int, GameObject> dict)
    {
        foreach (var item in dict)
        {
            if (item.Value)
            {
                item.Value.SetActive(false);
            }
        }
    }

    void GetRabbit2D(int avId)
    {
        ResourceLoad("Sprite/Icon/Share/Rabbit2D/Share_RabbitAv_", avId, RabbitParent, Rabbit2dDict);
    }

    void GetCore2D(int coreId)
    {
        // A core id of 0 loads nothing, so the core area stays empty after CloseAllImg.
        if (coreId == 0)
        {
            return;
        }
        ResourceLoad("Sprite/Icon/Share/Core2D/Share_Core_", coreId, CoreParent, Core2dDict);
    }

    void ResourceLoad(string path, int id, Transform parent, Dictionary<int, GameObject> dict)
    {
        // A cached id is only reactivated. If its object has been destroyed, the id stays in the
        // dictionary and nothing is shown.
        if (dict.ContainsKey(id))
        {
            if (dict[id])
            {
                dict[id].SetActive(true);
            }
            return;
        }

        UnityEngine.Object o = GameAssetManager.getInstance().LoadPrefab(path + id, true);

        // A missing prefab is not cached, so the load is tried again the next time that id is
        // requested.
        if (!o) return;
        GameObject obj = uGUIPlayTool.AddChild(o, parent);
        if (obj)
        {
            dict.Add(id, obj);
            obj.SetActive(true);
        }
    }

    void GetCityImg(int cityId)
    {
        UnityEngine.Object o = GameAssetManager.getInstance().LoadPrefab("Sprite/ShareSceneBG/ShareScene_" + cityId, true);

        // The asset is used only if it is a Sprite; otherwise the previous city image stays.
        Sprite s = o as Sprite;

        if (s)
        {
            CityImg.overrideSprite = s;
        }
    }

    public void ShowShareBtn(bool onOff)
    {
        ShareBtnPanel.Visible(onOff);
        if (onOff)
        {
            (transform as RectTransform).anchoredPosition = oriPos;
        }
    }

    public void DoShare(PlatformType type)
    {
        ShowShareBtn(false);

        (transform as RectTransform).anchoredPosition = Vector2.zero;
        QRCode.Visible(true);
        ShareBP.getInstance().SharePic(type);
    }

    public void DoShare9s()
    {
        ShowShareBtn(false);

        (transform as RectTransform).anchoredPosition = Vector2.zero;
        QRCode.Visible(true);
        StartCoroutine(GenGalleTecImageUrl());
    }

    private IEnumerator GenGalleTecImageUrl()
    {
        string reqUrl = GlobalConstant.GALLETEC_IMG_SERVER + "?tt=" + _titleType;

        // Each value becomes a numbered parameter; for example, values {5, "abc"} give
        // "&p1=5&p2=abc" after escaping.
        for (int i = 0; i < _valueArr.Length; i++)
        {
            reqUrl += "&p" + (i + 1) + "=" + WWW.EscapeURL(_valueArr[i].ToString());
        }

        reqUrl += "&tag=" + WWW.EscapeURL(Tag.text) + "&joke=" + WWW.EscapeURL(Jest.text) + "&a=" + _avId + "&d=" +
                  _coreId + "&g=" + _bgId + "&lng=" + GameManager.languageShortName;

        WWW w = new WWW(reqUrl);

        // Polls every 0.01 seconds until the request finishes or reports an error.
        while (!w.isDone && w.error == null)
        {
            yield return new WaitForSeconds(0.01f);
        }

        if (w.error == null)
        {
            if (w.isDone)
            {
                string urlResult = w.text;
                Hashtable jsonHash = MiniJSON.jsonDecode(urlResult) as Hashtable;
                // The response is read as JSON with a "Uri" field, and that link is posted to the
                // feed together with the card's title.
                string url = (string) jsonHash["Uri"];

                ShareBP.getInstance().GalleTecFBFeed(Title.text, url, gameObject, true);
            }
        }
        else
        {
            Debug.Log(w.error);
        }
    }
}
