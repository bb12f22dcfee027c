/*
 * Keeps a ring of five clones of qteResultBase and hands each QTE result to the next clone in
 * turn. The result picks the sprite and fruit count, and fruitType picks the fruit icon.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIQTEResultGroup : MonoBehaviour
{
    public UIQTEResult qteResultBase;

    public Image imgPerfect;
    public Image imgGood;
    public Image imgBad;
    public Image imgFruit1;
    public Image imgFruit2;
    public Image imgFruit3;

    private List<UIQTEResult> _qteResultList;
    private int _qteResultIndex;


	void Awake ()
    {
        _qteResultIndex = 0;
        _qteResultList = new List<UIQTEResult>();
        // The five clones are parked at x = -5000 until Show moves them, and the base is hidden so
        // only clones appear.
        for (int i = 0; i < 5; ++ i)
        {
            GameObject go = uGUIPlayTool.CloneSingleObject(qteResultBase.gameObject, this.transform);
            go.name = "Effect_QTE_Result_" + i;
            RectTransform rect = go.GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(-5000, 0, 0);
            UIQTEResult userInfoItem = go.GetComponent<UIQTEResult>();
            _qteResultList.Add(userInfoItem);
        }
        qteResultBase.gameObject.SetActive(false);
	}
	
    public void Show(QTEResult result, int fruitType, Vector2 pos)
    {
        UIQTEResult showItem; 
        // Round robin: when the index reaches 5 it wraps to 0, so the sixth call reuses the first
        // clone even if it is still playing.
        if (_qteResultIndex < _qteResultList.Count)
        {
            showItem = _qteResultList[_qteResultIndex];
        }
        else
        {
            _qteResultIndex = 0;
            showItem = _qteResultList[_qteResultIndex];
        }

        _qteResultIndex ++ ;

        //显示水果图片
        Image imgFruit = null;
        // A fruitType outside 1–3 leaves imgFruit null, so no fruit icons show.
        if (fruitType == 1)
        {
            imgFruit = this.imgFruit1;
        }
        else if (fruitType == 2)
        {
            imgFruit = this.imgFruit2;
        }
        else if (fruitType == 3)
        {
            imgFruit = this.imgFruit3;
        }

        if (result == QTEResult.Perfect)
        {	           
            // Perfect shows two fruits, Good one, and Bad zero, since a count of 0 hides both. Any
            // other result shows nothing but still advances the index.
            showItem.Show(this.imgPerfect, imgFruit, 2, pos);
        }
        else if (result == QTEResult.Good)
        {
            showItem.Show(this.imgGood, imgFruit, 1, pos);
        }
        else if (result == QTEResult.Bad)
        {
            showItem.Show(this.imgBad, imgFruit, 0, pos);
        }
    }
}
