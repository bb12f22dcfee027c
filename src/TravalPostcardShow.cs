/*
 * Detail view for one postcard: shows the card sprite, or the id 0 sprite plus a lock text when
 * the card is not got; a missing sprite leaves the previous image in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class TravalPostcardShow : MonoBehaviour
{
    public Image CardBg;
    public Text LockText;
    string languageStr1="还未获得明信片";
    public void Show(TravalPostcardInfo info)
    {
        var id = info.Got? info.CardId : 0;
        LockText.gameObject.SetActive(!info.Got);
        var sp = GameManager._Player.GetTraval.GetSprite(id);
        if (sp)
        {
            CardBg.overrideSprite = sp;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
