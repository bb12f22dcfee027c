/*
 * Reward icon with per-quality effects: OnEnable hides every effect object, ShowIcon fills the
 * base icon and tints the name, and ShowEFX turns on one effect while Main stays hidden for the
 * delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EFXRewardItem : uGUICommonIcon {
    public GameObject Main;
    public List<GameObject> EFXList = new List<GameObject>();

    void OnEnable()
    {
        foreach ( var item in EFXList )
        {
            item.SetActive( false );
        }
    }

    public void ShowIcon(RewardLocalBase info)
    {
        base.ShowIcon( info );

        // Passes the base class's name Text; only NitroCore rewards are recoloured, and other
        // types keep the text as set.
        NameColor(info.type, name);
    }


    public void ShowEFX(int index, float delay = 0.3f)
    {
        if ( EFXList.ContianIndex(index))
        {
            EFXList[index].SetActive( true );
            StartCoroutine( WaitSecShowIcon( delay ) );
        }
    }

    System.Collections.IEnumerator WaitSecShowIcon(float delay)
    {
        Main.SetActive( false );
        yield return new WaitForSeconds( delay );
        Main.SetActive( true );
    }


    void NameColor(BpRewardType type, Text t)
    {
        switch (type)
        {
            case BpRewardType.NitroCore:
                t.text = uGUIPlayTool.RichTextColor("d174ed", t.text);
                break;
        }
    }
}
