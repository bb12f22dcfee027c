using UnityEngine;

/// <summary>
/// A nitro core's model (its prefab is DataCoreBase.modelPath) worn on the rabbit's Bip001 bone. It
/// brings the core's head effect (effect1, placed for the rabbit) and its tail flame (the effect name
/// the caller picks by stars), and is hidden until the nitro shows it.
/// </summary>
public class NitroEquipmentController : MonoBehaviour
{
    private const string EFFECT_DIR = "iArts/Effect";

    private GameObject _headEffectGo;
    private GameObject _tailEffectGo;
    private float _tailShowTime = -1.0f;

    /// <summary>
    /// Set up for a racer: the tail flame follows the racer's core stars.
    /// </summary>
    public void Init(RacePlayerInfo racePlayerInfo, PlayerController playerController, Transform parent)
    {
        string tailEffectName = racePlayerInfo.GetNitroTailEffectName(false);
        InitWithBase(racePlayerInfo.nitroEquipment, racePlayerInfo.rabbitBase, tailEffectName, playerController.transform, parent, true, false);
    }

    /// <summary>
    /// Hangs the model on parent (the Bip001 bone; on the rabbit's root for the special rabbits) and
    /// creates its effects. Starts hidden.
    /// </summary>
    public void InitWithBase(DataCoreBase coreBase, DataRabbitBase rabbitBase, string tailEffectName, Transform root, Transform parent, bool isRace, bool isSpecial)
    {
        Transform mount = (isSpecial || parent == null) ? root : parent;
        transform.parent = mount;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;

        DestroyEffect(ref _headEffectGo);
        DestroyEffect(ref _tailEffectGo);
        if (coreBase != null && !string.IsNullOrEmpty(coreBase.effect1)) {
            _headEffectGo = CreateEffect(coreBase.effect1, transform);
            if (_headEffectGo != null && rabbitBase != null) {
                _headEffectGo.transform.localPosition = coreBase.GetEffect1PosAdjust(rabbitBase.rabbitId);
            }
        }
        if (!string.IsNullOrEmpty(tailEffectName)) {
            _tailEffectGo = CreateEffect(tailEffectName, transform);
        }
        Hide();
    }

    private GameObject CreateEffect(string effectName, Transform parent)
    {
        Object prefab = GameAssetManager.getInstance().LoadPrefab(EFFECT_DIR, effectName);
        if (prefab == null) {
            return null;
        }
        GameObject go = Instantiate(prefab) as GameObject;
        if (go == null) {
            return null;
        }
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.SendMessage("PrewarmEffect", SendMessageOptions.DontRequireReceiver);
        return go;
    }

    private void DestroyEffect(ref GameObject go)
    {
        if (go != null) {
            Destroy(go);
            go = null;
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        if (_headEffectGo != null) {
            _headEffectGo.SetActive(true);
        }
    }

    public void Hide()
    {
        HideTail();
        if (_headEffectGo != null) {
            _headEffectGo.SetActive(false);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Lights the tail flame after delay seconds (at once for 0).
    /// </summary>
    public void ShowTail(float delay)
    {
        if (delay > 0) {
            _tailShowTime = Time.time + delay;
            return;
        }
        _tailShowTime = -1.0f;
        if (_tailEffectGo != null) {
            _tailEffectGo.SetActive(true);
            _tailEffectGo.SendMessage("PlayEffect", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void HideTail()
    {
        _tailShowTime = -1.0f;
        if (_tailEffectGo != null) {
            _tailEffectGo.SetActive(false);
        }
    }

    void Update()
    {
        if (_tailShowTime > 0 && Time.time >= _tailShowTime) {
            ShowTail(0);
        }
    }
}
