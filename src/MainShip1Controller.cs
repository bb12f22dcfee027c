/*
 * Drives one ship prefab's parts. Each DataShipUpAni entry refers by index to old and new part
 * objects and to old and new effects in the serialized lists; a negative oldPart, oldEfx or newEfx
 * means none. MainShip calls GotPart or RestPart to set a part's resting state, and ShowAni to
 * play an upgrade. ShowAni runs either a UV reveal (through MainShipUVAni) or a move (through
 * MainShipAni); both end in ChangePart, which swaps old and new visibility and hides the old
 * effect.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class MainShip1Controller : MonoBehaviour
{
    public int shipId;

    public Transform originCmrPoint;

    public float scrollSpeed = 0.5f;

    public List<Transform> qieLaoBanPositionList = new List<Transform>();
    public List<Transform> rabbitPositionList = new List<Transform>();
    public List<GameObject> oldPartList = new List<GameObject>();
    public List<GameObject> newPartList = new List<GameObject>();
    public List<GameObject> efxList = new List<GameObject>();
    public List<GameObject> newEfxList = new List<GameObject>();

    public Material DoneMaterial;

    /// <summary>
    /// The running upgrade routine, so a new ShowAni stops the previous one first.
    /// </summary>
    Coroutine tmpCoroutine;

    void Awake()
    {
        // Only ship 1 loads DoneMaterial here; other ships keep whatever the prefab assigns.
        if (shipId == 1)
        {
            DoneMaterial = GameAssetManager.getInstance().LoadPrefab("iArts/LT_UI_Feichuan/MESHES/Materials", "LT_Build_rocket_N") as Material; ;
        }
    }

    public void RestEfx()
    {
        foreach (var item in newEfxList)
        {
            item.Visible(false);
        }
    }

    public void GotPart(DataShipUpAni data)
    {
        ChangePart(true, data);
    }

    public void ShowAni(DataShipUpAni data)
    {
        if (tmpCoroutine != null)
        {
            StopCoroutine(tmpCoroutine);
        }

        switch (data.aniType)
        {
            case ShipUpAniInfo.ShipAniType.UvAni:
                tmpCoroutine = StartCoroutine(ShowUVChangeAni(data));
                break;
            case ShipUpAniInfo.ShipAniType.Normal:
                tmpCoroutine = StartCoroutine(ShowGainAni(data));
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// After 2 s, the reveal runs only when uvOffsetMax is above 0, and ChangePart waits for the
    /// reveal's end callback. The new effect and sound start 0.3 s after the reveal begins, not
    /// when it ends.
    /// </summary>
    IEnumerator ShowUVChangeAni(DataShipUpAni data)
    {
        yield return new WaitForSeconds(2f);

        if (data.uvOffsetMax > 0)
        {
            showUvAni(newPartList[data.newPart], data.uvOffsetMax, () =>
            {
                ChangePart(true, data);
            });
        }

        yield return new WaitForSeconds(0.3f);
        newEfxShow(data);
    }

    /// <summary>
    /// The new effect starts 0.1 s before the move ends (duration 1 gives 0.9 s). ChangePart runs
    /// whether or not the part has MainShipAni.
    /// </summary>
    IEnumerator ShowGainAni(DataShipUpAni data)
    {
        yield return new WaitForSeconds(2f);

        var sc = newPartList[data.newPart].GetComponent<MainShipAni>();
        if (sc)
        {
            sc.ShowAni();
            yield return new WaitForSeconds(sc.duration-0.1f);
            newEfxShow(data);
        }

        ChangePart(true, data);
    }

    /// <summary>
    /// Shows the old part if there is one and hides the new one; effects are left alone.
    /// </summary>
    public void RestPart(DataShipUpAni data)
    {
        if (data.oldPart >= 0)
        {
            oldPartList[data.oldPart].Visible(true);
        }
        newPartList[data.newPart].Visible(false);
    }

    public Transform GetQlbPosition(int index)
    {
        return qieLaoBanPositionList[index];
    }


    void ChangePart(bool got, DataShipUpAni data)
    {
        if (data.oldPart >= 0)
        {
            oldPartList[data.oldPart].Visible(!got);
        }
        newPartList[data.newPart].Visible(got);
        oldEfxShow(data, got);

        // UvAni parts get DoneMaterial once swapped in.
        if (data.aniType == ShipUpAniInfo.ShipAniType.UvAni)
        {
            newPartList[data.newPart].renderer.material = DoneMaterial;
        }
    }

    void showUvAni(GameObject go, float uvOffsetMax, UnityAction act)
    {
        go.Visible(true);
        // Adds a fresh MainShipUVAni on every call; it disables itself when done.
        var mat = go.AddComponent<MainShipUVAni>();
        mat.StartUvAni(act, uvOffsetMax, scrollSpeed);
    }


    void oldEfxShow(DataShipUpAni data, bool got)
    {
        if (data.oldEfx >= 0)
        {
            efxList[data.oldEfx].Visible(!got);
        }
    }

    void newEfxShow(DataShipUpAni data)
    {
        if (data.newEfx >= 0)
        {
            // Switched off before on so the effect re-activates even if it was already visible.
            newEfxList[data.newEfx].Visible(false);
            newEfxList[data.newEfx].Visible(true);
        }

        AudioManager.GetInstance().Play2DEffect("sound_mainShip_repair");
    }

}
