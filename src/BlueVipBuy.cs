/*
 * Offers buy or renew buttons for the QQ blue membership on the QQClient publisher only; for any
 * other publisher the whole object is hidden.
 */
using UnityEngine;

public class BlueVipBuy : MonoBehaviour
{
    public SingleUIResponse buyVipBtn;
    public SingleUIResponse renewVipbtn;

    void Awake()
    {
        if (GameManager.publisher == Publisher.QQClient)
        {
            buyVipBtn.AddEvent(QQBP.QQBlueVip, UnityEngine.EventSystems.EventTriggerType.PointerClick);
            renewVipbtn.AddEvent(QQBP.QQBlueVip, UnityEngine.EventSystems.EventTriggerType.PointerClick);
        }
        else
        {
            this.Visible(false);
        }
    }

    void OnEnable()
    {
        // Checked again on every enable so the buttons swap when membership changes: members see
        // renew, everyone else sees buy.
        if (GameManager.publisher == Publisher.QQClient)
        {
            var info = QQBP.getInstance().QQUserInfo;
            bool b = info.is_blue_vip;
            buyVipBtn.Visible(!b);
            renewVipbtn.Visible(b);
        }
    }
}
