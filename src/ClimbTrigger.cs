/*
 * Marks a climb point and returns the generate id of the ObstacleModelBase on its parent, which is
 * looked up in Start.
 */
using UnityEngine;

public class ClimbTrigger : MonoBehaviour
{

    public Transform locClimbPoint;

    public bool isFailPass;

    private ObstacleModelBase _obstacleModel;

	// Use this for initialization
	void Start () {

        _obstacleModel = transform.parent.GetComponent<ObstacleModelBase>();
	}

    public string GetGenerateId()
    {
        return _obstacleModel.GetGenerateId();
    }
}
