/*
 * Pops a star in. ShowStar shows the star at scale zero, bounces it to full size after the given
 * delay and spawns the Effect_ui_star prefab under this object. The tween's OnStart calls
 * ShowStarEffect to tell that effect to play.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIStarAction : MonoBehaviour {

    public Image lightStar;

    GameObject effectGo;
	// Use this for initialization
	void Awake () {
        HideStar();
	}

    public void ShowStar(float delay)
    {
        lightStar.gameObject.SetActive(true);
        lightStar.transform.localScale = Vector3.zero;
        Tweener tweener;
        tweener = lightStar.transform.DOScale(new Vector3(1, 1, 1), 0.6f).SetEase(Ease.OutBounce).OnStart(ShowStarEffect).SetDelay(delay);

        Object prefab = GameAssetManager.getInstance().LoadPrefab("iArts/Effect", "Effect_ui_star");
        // The effect is created in this same call, before the tween can start, so ShowStarEffect
        // finds effectGo set.
        effectGo = (GameObject)Instantiate(prefab);
        effectGo.transform.parent = this.transform;
        effectGo.transform.localPosition = Vector3.zero;
        effectGo.transform.localRotation = Quaternion.identity;
        effectGo.transform.localScale = Vector3.one;
    }

    public void ShowStarEffect()
    {
        effectGo.SendMessage("PlayEffect");
    }

    public void HideStar()
    {
        lightStar.gameObject.SetActive(false);
    }
}
