/*
 * Holds one top-rank model with its 2D slot, label and depth value, and finds the model's head
 * child to give a world-space head position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRank_Model
{
    GameObject rankModel;

    public GameObject RankModel
    {
        get { return rankModel; }
        set
        {
            rankModel = value;
            // The head child is cached when a model is set; HeadPoint retries the lookup and
            // returns Vector3.zero if there is no head.
            if ((bool)rankModel)
            {
                headTrans = rankModel.transform.FindChild("head");
            }
        }
    }

    public Transform slot2d;

    public GameObject textGo;
    public Text text;

    public float zAxisSettle;

    Transform headTrans;

    public Vector3 HeadPoint
    {
        get
        {
            if (headTrans == null)
            {
                headTrans = rankModel.transform.FindChild("head");
            }
            if (headTrans == null)
            {
                return Vector3.zero;
            }
            return headTrans.position;
        }
    }

    public bool ActiveSelf
    {
        get{ return rankModel && rankModel.activeSelf; }
    }
}
