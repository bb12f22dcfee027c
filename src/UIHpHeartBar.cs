/*
 * Builds a row of hearts from a template and maps a health value onto them. InitHp clones one
 * heart per HP_ONE_HEART of total health, spaced 66 units apart, then hides the template. UpdateHp
 * fills the hearts below the whole-heart count, makes the next heart half when there is a
 * remainder, and empties the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHpHeartBar : MonoBehaviour {
    public UIHpHeart hpHeartBase;

    int curHeartIndex;

    List<UIHpHeart> hpHeartList = new List<UIHpHeart>();

	// Use this for initialization
	void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    public void InitHp(float curHp, float totalHp) {
        RectTransform baseRect = hpHeartBase.gameObject.GetComponent<RectTransform>();

        // The int cast drops any part of the total below a whole heart. For example, 250 with 100
        // per heart gives 2 hearts.
        int count = (int)(totalHp / DalsarexConstant.HP_ONE_HEART);

        for (int i = 0; i < count; i++) {
            GameObject cloneObj = uGUIPlayTool.CloneSingleObject(hpHeartBase.gameObject, transform);
            cloneObj.name = "heart_" + i;
            RectTransform cloneRect = cloneObj.GetComponent<RectTransform>();
            cloneRect.anchoredPosition3D = Vector3.zero;
            cloneRect.anchoredPosition = baseRect.anchoredPosition + Vector2.right * 66f * i;
            UIHpHeart hpHeart = cloneObj.GetComponent<UIHpHeart>();

            hpHeartList.Add(hpHeart);
        }

        UpdateHp(curHp, totalHp);

        hpHeartBase.gameObject.SetActive(false);
    }

    public void UpdateHp(float value, float totalValue, float deltaValue = 0) {
        int fullIndex = (int)(value / DalsarexConstant.HP_ONE_HEART);
        // Example: 150 with 100 per heart across 3 hearts gives fullIndex 1 and a remainder of 50,
        // so heart 0 is full, heart 1 is half and heart 2 is empty. A remainder below 1 truncates
        // to 0 and counts as none.
        int halfOfHeart = (int)(value % DalsarexConstant.HP_ONE_HEART);

        for (int i = 0; i < hpHeartList.Count; i++) {
            if (i < fullIndex) {
                hpHeartList[i].FullHeart();
            }
            else if (i == fullIndex && halfOfHeart != 0) {
                hpHeartList[i].HalfHeart();
            }
            else {
                hpHeartList[i].EmptyHeart();
            }
        }

        // At one heart of health or less, the first heart flashes.
        if (value <= DalsarexConstant.HP_ONE_HEART) {
            hpHeartList[0].FlashHeart();
        }

        curHeartIndex = fullIndex - 1;

    }

}
