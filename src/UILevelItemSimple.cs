/*
 * Loads the level point sprite named from a two-digit index, so index 7 loads level_point_07.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelItemSimple : MonoBehaviour
{
    public Image imgLevelPoint;
    public SingleUIResponse btnLevelItem;

    public void InitWithLevelPointIndex(int index)
    {
        string textureName = string.Format("level_point_{0:00}", index);
        uGUIPlayTool.LoadTextruePrefab(textureName, imgLevelPoint);
    }
}
