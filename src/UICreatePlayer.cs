/*
 * Drives the character-creation screen: while open it keeps a static instance, sends random-name
 * and rename requests from its two buttons, and offers public methods to refill the name,
 * re-enable the create button, slide the input away or show a speech bubble over the current
 * model. DOTween slides the input panel in on Start and out on HideInput, whose completion pops
 * the canvas node, resets the main ship camera and shows the top bar.
 */
using DG.Tweening;
using JalraVio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UICreatePlayer : UIScriptBase
{
    public InputField playerNameInput;
    public RectTransform inputTrans;
    public SingleUIResponse btnRandom;
    public SingleUIResponse btnCreate;
    public RectTransform talkBubble;
    public Text lbTalk;

    private static UICreatePlayer _instance;

    public static UICreatePlayer getInstance()
    {
        return _instance;
    }

    protected override void Awake()
    {
        // _instance is cleared in CloseOnRender, so getInstance returns null once the screen has
        // closed.
        _instance = this;
        btnRandom.AddEvent(OnBtnRandomClick, EventTriggerType.PointerClick);
        btnCreate.AddEvent(OnBtnCreateClick, EventTriggerType.PointerClick);
        if(GameManager.publisher == Publisher.APPSTORE_BP)
        {
        }
        else
        {
            playerNameInput.text = GameManager._Player.RandomName;
        }
        base.Awake();
    }

    void Start()
    {
        inputTrans.DOAnchorPosY(140, 0.5f).SetEase(Ease.OutBack);
        talkBubble.localScale = Vector3.zero;
    }

    void Update()
    {

    }

    protected override void CloseOnRender()
    {
        _instance = null;
        MainShipManager.getInstance().CreateRoleDone();
        base.CloseOnRender();
    }

    void OnBtnRandomClick()
    {
        Message_Login.SendRoleNameRandomMessage();
    }

    void OnBtnCreateClick()
    {
        if (GameManager.publisher == Publisher.APPSTORE_BP)
        {
            Message_Login.SendChangeNameMessage(playerNameInput.text);
        }
        else
        {
            Message_Login.SendChangeNameMessage(playerNameInput.text);
        }
        // Disabled until ResetInput re-enables it, blocking repeat requests meanwhile.
        btnCreate.enabled = false;
    }

    public void ResetInput()
    {
        playerNameInput.text = GameManager._Player.RandomName;
        btnCreate.enabled = true;
    }

    public void UpdatePlayerNameInput()
    {
        playerNameInput.text = GameManager._Player.RandomName;
    }

    public void HideInput()
    {
        inputTrans.DOAnchorPosY(-160, 0.5f).SetEase(Ease.InBack).OnComplete(FinishHideInput);
    }

    void FinishHideInput()
    {
        LuaCavManager.PopCavNode();
        GameManager.HomelandWin.RestMainShipCmr(true);
        LuaCmdSender.SendLuaCommander(LuaCmdType.ShowTopBar);
    }

    public void ShowBubble()
    {
        lbTalk.text = ConfigDataModel.getInstance().GetBpWordById("create_char");
        Vector3 pos = ModelObjectLoader.Instance.GetCurrent().transform.position;
        RectTransform rect = transform.parent.GetComponent<RectTransform>();
        Vector2 vec = Camera.main.WorldToViewportPoint(pos);
        // Viewport coordinates run 0 to 1 and are scaled to the parent rect, then shifted 100 left
        // and 280 up; viewport (0.5, 0.4) in a 1080×1920 rect gives (440, 1048).
        Vector2 uiPos = new Vector2(vec.x * rect.rect.width - 100, vec.y * rect.rect.height + 280);

        talkBubble.anchoredPosition = uiPos;
        talkBubble.DOScale(1, 0.5f).SetEase(Ease.OutBack);
    }
}
