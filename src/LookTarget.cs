/*
 * Rotates this object every frame to face the target transform.
 */
using UnityEngine;

public class LookTarget : MonoBehaviour{

    public Transform target;

    void  Start(){

    }


    void  Update(){

        transform.LookAt (target);
    }

}
