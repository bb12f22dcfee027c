/*
 * Turns this object's BoxCollider into a trigger and forwards its message string to the race scene
 * when a race player enters; with isPlayer set, only a controller flagged isPlayer counts.
 */
using UnityEngine;

public class SceneTrigger : MonoBehaviour
{

    public string message;
    public bool isPlayer = false;
    private BoxCollider _boxCollider;


    // Use this for initialization
    void Start()
    {
        _boxCollider = GetComponent<BoxCollider>();
        // Without a BoxCollider the collider setup is left as it is.
        if (_boxCollider != null)
        {
            _boxCollider.isTrigger = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            if (isPlayer == true)
            {
                PlayerController pCtler=other.GetComponent<PlayerController>();
                if (pCtler.isPlayer)
                {
                    RaceScene.getInstance().SendMessageToScene(message);
                }
            }
            else
            {
                RaceScene.getInstance().SendMessageToScene(message);
            }
        }  
    }

}
