/*
 * Runs a drop-in UFO reward: it bounces into place and cycles item icons while it waits for
 * SetBoxIdItemId to deliver a box and item id. It then shows the chosen item's icon, applies its
 * buffs to the given player and flies back up before deactivating. If no ids arrive in time it
 * leaves without giving anything. Update drives the icon cycling through _isRolling and
 * _rollingIndex, which the result coroutine sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UFOBig : MonoBehaviour
{
    public Animator effectAnimator;
    public ParticleSystem effectIcon;

    /// <summary>
    /// Zero in either id means no result yet; ShowUFOBig resets both, so ids have to be set after
    /// it is called.
    /// </summary>
    private int _boxId = 0;
    private int _itemId = 0;

    private Dictionary<string, Texture> _textureDict;
    private bool _isRolling;
    private int _rollingIndex;

    void Start()
    {
        _isRolling = false;
        _textureDict = new Dictionary<string, Texture>();
        for (int i = 1; i <= 5; i++)
        {
            string textureName = "ufo_item_0" + i;
            Texture iconTexture = GameAssetManager.getInstance().LoadPrefab("Obstacle/Textures/" + textureName, true) as Texture;
            _textureDict.Add(textureName, iconTexture);
        }
    }

    void Update()
    {
        // Swaps the icon every second frame, cycling textures 1 to 5: after index 5 is shown it
        // wraps back to 1.
        if (_isRolling && Time.frameCount % 2 == 0)
        {
            string textureName = "ufo_item_0" + _rollingIndex;
            effectIcon.renderer.material.mainTexture = _textureDict[textureName];
            _rollingIndex++;
            if (_rollingIndex > 5)
            {
                _rollingIndex = 1;
            }
        }
    }

    public void ShowUFOBig(PlayerBuffController playerBuffController)
    {
        gameObject.SetActive(true);
        effectIcon.gameObject.SetActive(false);
        effectAnimator.gameObject.SetActive(false);

        _boxId = 0;
        _itemId = 0;

        transform.localPosition = new Vector3(0, 2.5f, 0);
        // Starts at local y 2.5 and bounces down to 1.27 over one second, matching the first wait
        // in the coroutine.
        transform.DOLocalMove(new Vector3(0, 1.27f, 0), 1.0f).SetEase(Ease.OutBounce);

        StartCoroutine(DoShowUFOBigResult(playerBuffController));
    }

    private IEnumerator DoShowUFOBigResult(PlayerBuffController playerBuffController)
    {
        yield return new WaitForSeconds(1.0f);

        effectIcon.gameObject.SetActive(true);
        effectAnimator.gameObject.SetActive(true);
        effectAnimator.Play("feidieguangshan");

        _isRolling = true;
        _rollingIndex = 1;

        yield return new WaitForSeconds(1.0f);

        int count = 0;
        // Polls every 0.5 s; after the fourth check, about two seconds, it stops waiting and
        // hides.
        while (_boxId == 0 || _itemId == 0)
        {
            yield return new WaitForSeconds(0.5f);
            count++;
            if (count >= 4)
            {
                StartCoroutine(DoHideUFOBig(false));
                break;
            }
        }

        if (_boxId != 0 && _itemId != 0)
        {
            _isRolling = false;

            DataRandomItem randomItem = ConfigDataModel.getInstance().GetRandomItem(_boxId, _itemId);

            if (randomItem.icon == "ufo_item_05")
            {
                effectAnimator.Play("feidieguangshan2");
            }

            // Icons outside the five preloaded ones are loaded on demand.
            Texture iconTexture;
            if (_textureDict.ContainsKey(randomItem.icon))
            {
                iconTexture = _textureDict[randomItem.icon];
            }
            else
            {
                iconTexture = GameAssetManager.getInstance().LoadPrefab("Obstacle/Textures/" + randomItem.icon, true) as Texture;
            }
            effectIcon.renderer.material.mainTexture = iconTexture;

            // Each buff id of the item is added to the player, with null passed as the skill info.
            int max = randomItem.buffIdList.Count;
            for (int i = 0; i < max; i++)
            {
                playerBuffController.ConstructBuffTaskNode(randomItem.buffIdList[i], (RacePlayerSkillInfo)null, true);
            }

            StartCoroutine(DoHideUFOBig(true));
        }
        else
        {
            _isRolling = false;
            StartCoroutine(DoHideUFOBig(false));
        }
    }

    private IEnumerator DoHideUFOBig(bool isWait)
    {
        if (isWait)
        {
            // The 2 s wait keeps the result icon visible; without ids the UFO leaves at once.
            yield return new WaitForSeconds(2.0f);
        }

        effectIcon.gameObject.SetActive(false);
        effectAnimator.gameObject.SetActive(false);

        transform.DOLocalMove(new Vector3(0, 2.5f, 0), 1.0f).SetEase(Ease.InBounce);

        yield return new WaitForSeconds(1.0f);

        gameObject.SetActive(false);
    }

    public void SetBoxIdItemId(int boxId, int itemId)
    {
        _boxId = boxId;
        _itemId = itemId;
    }
}
