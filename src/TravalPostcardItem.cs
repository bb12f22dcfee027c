/*
 * Album tile for one postcard: shows the card's sprite, or the id 0 sprite while it is not got,
 * and forwards clicks to OpenShowAction with the current Info.
 */
using UnityEngine;
using UnityEngine.UI;

public class TravalPostcardItem : MonoBehaviour, IItems<TravalPostcardInfo>
{
    public Image CardImage;
    public SingleUIResponse Self;

    public TravalPostcardInfo Info;
    public UnityEngine.Events.UnityAction<TravalPostcardInfo> OpenShowAction;

    public void Init(TravalPostcardInfo infomation, int index, object[] obj)
    {
        Info = infomation;
        var id =  infomation.Got ? infomation.CardId : 0;
        var sp = GameManager._Player.GetTraval.GetSprite(id);
        // If no sprite loads, the image keeps whatever sprite it showed before.
        if (sp)
        {
            CardImage.overrideSprite = sp;
        }

        Self.AddEvent(() =>
        {
            if(OpenShowAction != null)
            {
                // Reads the field at click time, so after a later Init the new info is sent.
                OpenShowAction(Info);
            }
        });
    }
}
