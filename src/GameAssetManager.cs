using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads assets by path from Resources and keeps each loaded asset until its bundle (the first
/// folder of the path, e.g. "configDatas") or everything is unloaded. Assets loaded as resident
/// survive UnloadAll.
/// </summary>
public class GameAssetManager
{
    private static GameAssetManager _instance;

    private Dictionary<string, Object> assetDict = new Dictionary<string, Object>();
    private HashSet<string> residentSet = new HashSet<string>();

    /// <summary>
    /// The kind of asset a path holds, for the folders whose callers cast the result to something
    /// other than a GameObject: first the folders a path starts with, then names a path contains.
    /// Anything else is a view (GameObject).
    /// </summary>
    private static readonly KeyValuePair<string, Type>[] rootKinds = new KeyValuePair<string, Type>[]
    {
        new KeyValuePair<string, Type>("luaBin/", typeof(TextAsset)),
        new KeyValuePair<string, Type>(GlobalConstant.CONFIG_XML_DIR + "/", typeof(TextAsset)),
        new KeyValuePair<string, Type>(GlobalConstant.OB_XML_DIR + "/", typeof(TextAsset)),
        new KeyValuePair<string, Type>(GlobalConstant.WP_XML_DIR + "/", typeof(TextAsset)),
        new KeyValuePair<string, Type>("Sound/", typeof(AudioClip)),
        new KeyValuePair<string, Type>("iShader/", typeof(Material)),
        new KeyValuePair<string, Type>("LevelScene/LT_UI_Point_", typeof(Material)),
        new KeyValuePair<string, Type>("Scene/LT_Scene_", typeof(Texture2D)),
        new KeyValuePair<string, Type>("iArts/ReadyShow/", typeof(AnimationClip)),
        new KeyValuePair<string, Type>("Sprite/ShareSceneBG/", typeof(Sprite)),
    };

    private static readonly KeyValuePair<string, Type>[] nameKinds = new KeyValuePair<string, Type>[]
    {
        new KeyValuePair<string, Type>("/Materials/", typeof(Material)),
        new KeyValuePair<string, Type>("Skybox/", typeof(Material)),
        new KeyValuePair<string, Type>("/Textures/", typeof(Texture2D)),
        new KeyValuePair<string, Type>("Lightmap", typeof(Texture2D)),
    };

    public static GameAssetManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new GameAssetManager();
        }
        return _instance;
    }

    public Object LoadPrefab(string dir, string name)
    {
        return LoadPrefab(dir + "/" + name, false);
    }

    /// <summary>
    /// Returns the cached asset or loads it; null only when a text asset (Lua, XML) has no file.
    /// </summary>
    public Object LoadPrefab(string path, bool isResident = false)
    {
        Object asset;
        if (!assetDict.TryGetValue(path, out asset) || !asset)
        {
            asset = Resources.Load(path, KindOf(path));
            if (asset == null)
            {
                Debug.LogWarning("GameAssetManager: no asset at " + path);
                return null;
            }
            assetDict[path] = asset;
        }
        if (isResident)
        {
            residentSet.Add(path);
        }
        return asset;
    }

    /// <summary>
    /// The base bundle is Resources itself here, so loading it means starting from a clean cache:
    /// assets cached before the patch step are dropped and read again on their next load.
    /// </summary>
    public void LoadBaseAB()
    {
        residentSet.Clear();
        UnloadAll();
    }

    /// <summary>
    /// Drops every cached asset of one bundle, resident or not.
    /// </summary>
    public void UnloadAssetBundle(string bundleName)
    {
        string prefix = bundleName.TrimEnd('/') + "/";
        List<string> paths = new List<string>();
        foreach (string path in assetDict.Keys)
        {
            if (path.StartsWith(prefix, StringComparison.Ordinal))
            {
                paths.Add(path);
            }
        }
        foreach (string path in paths)
        {
            Release(path);
            residentSet.Remove(path);
        }
    }

    /// <summary>
    /// Drops every cached asset that was not loaded as resident.
    /// </summary>
    public void UnloadAll()
    {
        List<string> paths = new List<string>();
        foreach (string path in assetDict.Keys)
        {
            if (!residentSet.Contains(path))
            {
                paths.Add(path);
            }
        }
        foreach (string path in paths)
        {
            Release(path);
        }
    }

    private void Release(string path)
    {
        Object asset = assetDict[path];
        assetDict.Remove(path);
        // Views (GameObjects) may still be referenced by pools; only plain assets are unloaded.
        if (asset && !(asset is GameObject))
        {
            Resources.UnloadAsset(asset);
        }
    }

    private static Type KindOf(string path)
    {
        foreach (KeyValuePair<string, Type> kind in rootKinds)
        {
            if (path.StartsWith(kind.Key, StringComparison.OrdinalIgnoreCase))
            {
                return kind.Value;
            }
        }
        foreach (KeyValuePair<string, Type> kind in nameKinds)
        {
            if (path.IndexOf(kind.Key, StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return kind.Value;
            }
        }
        return typeof(GameObject);
    }
}
