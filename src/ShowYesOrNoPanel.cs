/*
 * Shows a confirmation popup. InitPopupWin stores the player id and puts the player's name,
 * coloured with the hex D1ADE1, into the friend_SureDelete language text. Both buttons only hide
 * the panel, and they are wired once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 弹框
/// </summary>
public class ShowYesOrNoPanel : MonoBehaviour
{

    public GameObject OKBtn;
    public GameObject CancelBtn;

    public Text InfoText;

    private string _playerID = string.Empty;
    private string nameColorHex = "D1ADE1";


    void Start() {


        EventTriggerListener.Get(OKBtn).onClick = (go) => {
            gameObject.SetActive(false);

        };

        EventTriggerListener.Get(CancelBtn).onClick = (go) => {
            gameObject.SetActive(false);
        };
    }

    public void InitPopupWin(string playerName, string playerId, Action action)
    {
        _playerID = playerId;
        string name = uGUIPlayTool.RichTextColor(nameColorHex, playerName);
        string info = string.Format(uGUIPlayTool.FormatLang(LanguageConstantType.friend_SureDelete), name);

        InfoText.text = info;
    }


}
