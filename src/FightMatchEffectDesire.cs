/*
 * Randomizes the icon and name of one of three player items per call; SetPlayer3 maps to items[0],
 * and enabling the object runs it.
 */
using UnityEngine;

public class FightMatchEffectDesire : MonoBehaviour {

    public UIPlayerIconItem[] items;

    public void SetPlayer1()
    {
        items[1].SetRandomContent();
        items[1].SetRandomNameTxt();
    }
    public void SetPlayer2()
    {
        items[2].SetRandomContent();
        items[2].SetRandomNameTxt();
    }
    public void SetPlayer3()
    {
        items[0].SetRandomContent();
        items[0].SetRandomNameTxt();
    }

    void OnEnable()
    {
        SetPlayer3();
    }
}
