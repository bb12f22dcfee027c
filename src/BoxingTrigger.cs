/*
 * Forwards every trigger entry on this collider to the assigned BoxingModel's DoTrigger.
 */
using UnityEngine;

public class BoxingTrigger : MonoBehaviour
{

    public BoxingModel boxingModel;

    void OnTriggerEnter(Collider other)
    {
        boxingModel.DoTrigger(other);
    }
}
