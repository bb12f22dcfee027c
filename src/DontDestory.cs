/*
 * Keeps this GameObject, with its children, alive across scene loads.
 */
using UnityEngine;

public class DontDestory : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
