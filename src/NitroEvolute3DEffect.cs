/*
 * Shows the evolution model for a core id under modelHangTrans and hides the other ne children.
 * The prefab is loaded and renamed the first time, so later calls reuse it. Play then starts the
 * model effect and lights the star animators: the earlier stars at once and the newest after 2 s.
 * OnDisable turns every star off again.
 */
using UnityEngine;
using System.Collections;


public class NitroEvolute3DEffect : MonoBehaviour
{
    public Transform modelHangTrans;
    public Animator modelEffectAni;
    public EffectLife modelEffect;
    public GameObject starGo;
    public Animator[] starAniList = new Animator[6];// 1-6个星

    public void Play(int coreId)
    {
        // 没有对应上的模型设置false
        string modelName = string.Format("ne_{0}_ui", coreId);
        Transform selectTrans = null;
        for (int i = 0; i < modelHangTrans.childCount; ++i)
        {
            Transform t = modelHangTrans.GetChild(i);
            // Children whose names don't start with ne are left alone. Every child name needs at
            // least two characters, or Substring throws. For example, coreId 12 looks for
            // ne_12_ui.
            if (t.name.Substring(0, 2) == "ne")
            {
                if (t.name == modelName)
                    selectTrans = t;
                else
                    t.gameObject.SetActive(false);
            }
        }

        NitroCoreInfo info = NitroCoreInfoController.Instance.GetCoreInfo(coreId);
        // 设置模型开启 第一次没有这个模型需要实例化
        if (selectTrans == null)
        {
            string path = info.BaseInfo.modelPath;
            Object cloneObj = GameAssetManager.getInstance().LoadPrefab(path + "_ui", true);
            GameObject cloneGo = Instantiate(cloneObj) as GameObject;
            selectTrans = cloneGo.transform;
            selectTrans.SetParent(modelHangTrans);
            selectTrans.localPosition = Vector3.zero;
            selectTrans.localEulerAngles = info.BaseInfo.coreEvoRocate;
            selectTrans.localScale = info.BaseInfo.coreEvoScale;
            // Named modelName so the next Play with the same id finds and reuses this instance.
            selectTrans.transform.name = modelName;

            LayerUtil.changeLayer(cloneGo, "DynamicCamGo");
        }

        selectTrans.gameObject.SetActive(true);

        modelEffect.PlayEffect();
        modelEffectAni.SetTrigger("Play");

        // 前面亮起
        for (int i = 0; i < info.NowStar - 1; ++i)
        {
            starAniList[i].gameObject.SetActive(true);
        }

        StartCoroutine(DelayStarEffect(info.NowStar - 1));
    }

    IEnumerator DelayStarEffect(int index)
    {
        yield return new WaitForSeconds(2);
        starAniList[index].gameObject.SetActive(true);
        // Plain SendMessage logs an error if nothing on the first child handles PlayEffect.
        starAniList[index].transform.GetChild(0).SendMessage("PlayEffect");
    }

    void OnDisable()
    {
        for (int i = 0; i < 6; ++i)
        {
            starAniList[i].gameObject.SetActive(false);
            // Also resets each star's rotation, so the next Play starts them from zero rotation.
            starAniList[i].transform.localEulerAngles = Vector3.zero;
        }

    }

}
