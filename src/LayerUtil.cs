/*
 * Sets the layer of a GameObject and every descendant, inactive ones included. The string overload
 * resolves the name with LayerMask.NameToLayer.
 */
using System;
using UnityEngine;

public class LayerUtil
{

    public static void changeLayer(GameObject gameObject, String layerName)
    {
        changeLayer(gameObject, LayerMask.NameToLayer(layerName));
    }

    public static void changeLayer(GameObject gameObject, int layerIndex)
    {
        Transform[] transArr = gameObject.GetComponentsInChildren<Transform>(true);

        foreach (Transform t in transArr)
        {
            t.gameObject.layer = layerIndex;
        }
    }
}
