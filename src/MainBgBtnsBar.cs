/*
 * Exposes a button bar's background transform through an inspector-assigned field.
 */
using UnityEngine;

public class MainBgBtnsBar : MonoBehaviour
{
    public Transform barBg;
}
