/*
 * Keeps one instantiated effect object per EffectLoaderType, loading the prefab named after the
 * enum value from GlobalConstant.EFFECT_PATH the first time it is asked for. Later requests for
 * the same type return that same object, so callers share it and move it around rather than
 * getting copies.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

public static class EffectObjectLoader
{
    private static Dictionary<EffectLoaderType, GameObject> effectObjectDict = new Dictionary<EffectLoaderType, GameObject>();



    /// <summary>
    /// Only drops the cached references; the instantiated effect objects are not destroyed here.
    /// </summary>
    public static void Clear()
    {
        EffectObjectLoader.effectObjectDict.Clear();
    }

    public static GameObject LoadEffect(EffectLoaderType loadType)
    {
        if (loadType == EffectLoaderType.None)
        {
            return null;
        }
        GameObject effectObj;
        // Unity's overloaded == treats a destroyed object as null, so a cached effect that was
        // destroyed is instantiated again and replaces the dead entry.
        if (!EffectObjectLoader.effectObjectDict.TryGetValue(loadType, out effectObj) || effectObj == null)
        {
            UnityEngine.Object resObj = GameAssetManager.getInstance().LoadPrefab(GlobalConstant.EFFECT_PATH, loadType.ToString());
            effectObj = (UnityEngine.Object.Instantiate(resObj) as GameObject);
			EffectObjectLoader.effectObjectDict[loadType] = effectObj;
        }
        return effectObj;
    }

    /// <summary>
    /// Reparents the shared instance under parent and resets its local position and scale; on None,
    /// LoadEffect returns null and nothing else happens.
    /// </summary>
    public static GameObject LoadEffect(EffectLoaderType loadType, Transform parent, bool playImmediete)
    {
        GameObject obj = EffectObjectLoader.LoadEffect(loadType);
        if (obj)
        {
            obj.transform.parent = parent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            if (playImmediete)
            {
                obj.SendMessage("PlayEffect");
            }
        }
        return obj;
    }

    /// <summary>
    /// Uses the result without a null check, so type must not be None.
    /// </summary>
    public static void LoadEffectOnModel(EffectLoaderType type, Vector3 position)
    {
        GameObject obj = EffectObjectLoader.LoadEffect(type);
        obj.transform.position = position;
        obj.SetActive(true);
        obj.SendMessage("PlayEffect");
    }
}
