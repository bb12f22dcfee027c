using System;
using System.Security;

/// <summary>
/// Race scene resources: prefab, lightmaps, sky, fog, light and the scene's effect/music suffix.
/// </summary>
public class DataSceneRes
{
    public int sceneResId;
    public string prefabName;
    /// <summary>Scene theme: "des", "for", "ice" or "cit". Picks effects, music and material offsets.</summary>
    public string effectSuffix;
    public int hasLow;
    public int lightmapCount;
    /// <summary>-1 keeps the normal lightmaps on low quality.</summary>
    public int lightmapCountLow;
    public string lightmapName;
    public string skyBoxName;
    public int fogType;
    /// <summary>"r,g,b,a" in 0-255, or "0" for no fog.</summary>
    public string fogColor;
    public float fogDensity;
    public string ambientLight;
    public string finishPrefab;

    /// <summary>
    /// Horizontal texture offset of the shared obstacle material: the texture holds one quarter per
    /// theme, in the order des, for, ice, cit. Another suffix gives 0.
    /// </summary>
    public float GetMatOffset()
    {
        switch (effectSuffix)
        {
            case "for":
                return 0.25f;
            case "ice":
                return 0.5f;
            case "cit":
                return 0.75f;
            default:
                return 0f;
        }
    }

    /// <summary>Music of the camera path before the race, e.g. "bgm_cp_ice".</summary>
    public string GetCamPathBGM()
    {
        return SoundConstant.BGM_CP_PREFIX + effectSuffix;
    }

    /// <summary>Race music, e.g. "bgm_race_ice".</summary>
    public string GetRaceBGM()
    {
        return SoundConstant.BGM_RACE_PREFIX + effectSuffix;
    }

    public void initWithXml(SecurityElement child)
    {
        sceneResId = int.Parse(child.Attribute("scene_res_id"));
        prefabName = child.Attribute("prefab_name");
        effectSuffix = child.Attribute("effect_suffix");
        hasLow = int.Parse(child.Attribute("has_low"));
        lightmapCount = int.Parse(child.Attribute("lightmap_count"));
        lightmapCountLow = int.Parse(child.Attribute("lightmap_count_low"));
        lightmapName = child.Attribute("lightmap_name");
        skyBoxName = child.Attribute("sky_box_name");
        fogType = int.Parse(child.Attribute("fog_type"));
        fogColor = child.Attribute("fog_color");
        fogDensity = float.Parse(child.Attribute("fog_density"));
        ambientLight = child.Attribute("ambient_light");
        finishPrefab = child.Attribute("finish_prefab");
    }
}
