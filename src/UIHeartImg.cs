/*
 * Deactivates its own object when FinishAnimation is called.
 */
using UnityEngine;

public class UIHeartImg : MonoBehaviour {

    void FinishAnimation() {
        gameObject.SetActive(false);
    }
}
