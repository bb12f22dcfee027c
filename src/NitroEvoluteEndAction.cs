/*
 * Deactivates evolute3dGo when OnEvoluteEnd is called.
 */
using UnityEngine;

public class NitroEvoluteEndAction : MonoBehaviour
{

    public GameObject evolute3dGo;

    public void OnEvoluteEnd()
    {
        evolute3dGo.SetActive(false);
    }
}
