/*
 * Shows one piece slot in a list. Init fills the name, the icon and a gold or energy tag from a
 * TreasureSpaceInfo. It then chooses the locked look, the unlocked look, or a one-time unlock
 * animation that starts locked and switches after a delay. ShowLock and ShowUnlock read the stored
 * info, so Init has to run before either of them. A click on an unlocked slot records the slot's
 * index with the manager and opens the ready screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PieceItem : MonoBehaviour, IItems<TreasureSpaceInfo>
{
    public Image imgBg;
    public Text lbRabbitName;
    public Image pieceIcon;
    public Image imgGoldTag;
    public Text lbGoldNameTag;
    public Image imgEnergyTag;
    public Text lbEnergyNameTag;

    public GameObject pieceLock;
    public Text lbUnlockInfo;
    public Animator lockAnimator;
    public GameObject doubleReward;
    public SingleUIResponse btnPiece;

    /// <summary>
    /// Set by Init and read by ShowLock, ShowUnlock and the coroutine, so Init must run before
    /// either show method.
    /// </summary>
    private TreasureSpaceInfo _curInfo;
    /// <summary>
    /// List position handed to SetCurPiece when the slot is clicked.
    /// </summary>
    private int _index;

    void Start()
    {
        btnPiece.AddEvent(OnBtnPieceClick, UnityEngine.EventSystems.EventTriggerType.PointerClick);
    }

    public void Init(TreasureSpaceInfo info, int index, object[] objs)
    {
        _curInfo = info;
        _index = index;
        DataRabbitBase drBase = ConfigDataModel.getInstance().GetRabbitBase(info.pieceRabbitId);
        lbRabbitName.text = ExtensionFunction.GetLanguage(drBase.rabbitName);
        uGUIPlayTool.LoadTextruePrefab("piece_big_" + info.pieceRabbitId, pieceIcon, true);
        // A type other than Gold or Energy leaves both tags in whatever state they already had.
        if (info.tsType == TreasureSpaceType.Gold)
        {
            imgGoldTag.gameObject.SetActive(true);
            imgEnergyTag.gameObject.SetActive(false);
            lbGoldNameTag.text = ExtensionFunction.GetLanguage("gold_banner_title");
        }
        else if (info.tsType == TreasureSpaceType.Energy)
        {
            imgGoldTag.gameObject.SetActive(false);
            imgEnergyTag.gameObject.SetActive(true);
            lbEnergyNameTag.text = ExtensionFunction.GetLanguage("energy_banner_title");
        }

        if (info.isUnlock)
        {
            // First Init after unlocking: the slot starts in the locked look, plays the animation
            // and reports to the server, then switches to the unlocked look after the coroutine's
            // delay. The flag is set so that a later Init receiving it set goes straight to
            // ShowUnlock.
            if (!info.isEffectPlayed)
            {
                ShowLock();
                lockAnimator.Play("ui_jiesuo");
                NewStatusManager.Instance.PushSystemOpenToSrv(_curInfo.sysId);
                StartCoroutine(ShowUnlockCoroutine());
                _curInfo.isEffectPlayed = true;
            }
            else
            {
                ShowUnlock();
            }
        }
        else
        {
            ShowLock();
        }
    }

    /// <summary>
    /// Waits 1.05 seconds of scaled time and then shows the unlocked look. Until then the button
    /// stays hidden, because ShowLock turned it off.
    /// </summary>
    IEnumerator ShowUnlockCoroutine()
    {
        yield return new WaitForSeconds(1.05f);
        ShowUnlock();
    }

    /// <summary>
    /// Clears the materials that ShowLock set and restores the name colour and the tag shadow. The
    /// double reward marker appears only when doubleType is 1.
    /// </summary>
    public void ShowUnlock()
    {
        imgBg.material = null;
        lbRabbitName.color = new UnityEngine.Color(0.05882353f, 0.47058824f, 0.6039216f);
        pieceIcon.material = null;
        if (_curInfo.tsType == TreasureSpaceType.Gold)
        {
            imgGoldTag.material = null;
            lbGoldNameTag.GetComponent<ShadowBP>().enabled = true;
        }
        else if (_curInfo.tsType == TreasureSpaceType.Energy)
        {
            imgEnergyTag.material = null;
            lbEnergyNameTag.GetComponent<ShadowBP>().enabled = true;
        }
        pieceLock.SetActive(false);
        if (_curInfo.doubleType == 1)
        {
            doubleReward.SetActive(true);
        }
        else
        {
            doubleReward.SetActive(false);
        }
        btnPiece.gameObject.SetActive(true);
    }

    public void ShowLock()
    {
        // A single grayscale material is loaded and assigned to each image that ShowUnlock later
        // clears back to null.
        Material mtr = GameAssetManager.getInstance().LoadPrefab("iShader/UIGrayScale", true) as Material;
        imgBg.material = mtr;
        lbRabbitName.color = UnityEngine.Color.white;
        pieceIcon.material = mtr;
        if (_curInfo.tsType == TreasureSpaceType.Gold)
        {
            imgGoldTag.material = mtr;
            lbGoldNameTag.GetComponent<ShadowBP>().enabled = false;
        }
        else if (_curInfo.tsType == TreasureSpaceType.Energy)
        {
            imgEnergyTag.material = mtr;
            lbEnergyNameTag.GetComponent<ShadowBP>().enabled = false;
        }

        lbUnlockInfo.text = ExtensionFunction.GetLanguage("unlock_char_" + _curInfo.pieceRabbitId);
        pieceLock.SetActive(true);
        doubleReward.SetActive(false);
        // Hiding the button keeps clicks on a locked slot from reaching OnBtnPieceClick.
        btnPiece.gameObject.SetActive(false);
    }

    private void OnBtnPieceClick()
    {
        TreasureSpaceManager.getInstance().SetCurPiece(_index);
        GameManager.PushCavNode(UIRootType.TreasureReady);
    }
}
