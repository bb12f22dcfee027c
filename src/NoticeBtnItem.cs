/*
 * A notice tab button. Init takes a ToggleGroup from objs[0] and a panel callback from objs[1]. Fg
 * is shown only while the toggle is on, and the callback gets the notice and its URL only when the
 * toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class NoticeBtnItem : MonoBehaviour, IItems<SysNoticeInfo>
{
    private SysNoticeInfo _info;
    public Text FgText;
    public Text BgText;
    public GameObject Fg;

    public Toggle MyToggle;
    UnityAction<SysNoticeInfo, string> _ChangePanelAction;
    void InitBtnState()
    {
        // A missing toggle counts as off.
        if(MyToggle != null && MyToggle.isOn)
        {
            Fg.SetActive(true);
        }
        else
        {
            Fg.SetActive(false);
        }
    }
	public void Init(SysNoticeInfo info, int index, object[] objs)
	{
        ToggleGroup group = objs [0] as ToggleGroup;

        UnityAction<SysNoticeInfo, string> changePanelAction = objs [1] as UnityAction<SysNoticeInfo, string>;
        _info = info;
        
        MyToggle.group = group;

        FgText.text = BgText.text = _info.Title;

        InitBtnState();

        _ChangePanelAction = changePanelAction;
		MyToggle.onValueChanged.AddListener (
			(bool b) => {
                InitBtnState();
                // Turning off only updates Fg; it does not switch panels.
                if (!b)
                    return;
                if (_ChangePanelAction == null)
                    return;
                _ChangePanelAction .Invoke( _info, _info.URL);		
			}
		);	
	}
}
