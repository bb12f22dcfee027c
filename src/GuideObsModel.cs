/*
 * Holds a guide object whose only visible part is an effect object, which is shown and hidden with
 * the obstacle; the guide can also move its whole hierarchy onto a given layer.
 */
using UnityEngine;

public class GuideObsModel : ObstacleModelBase
{

    public GameObject effect;

    void Start()
    {}

    void Update()
    {}

    public override void InitObstacle()
    {
        // The effect stays off until ShowObstacle is called.
        HideObstacle();
    }

    public override void FinishGenObstacle()
    { }

    public override void ShowObstacle()
    {
        effect.SetActive(true);
    }

    public override void HideObstacle()
    {
        effect.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        
    }

    public override void DisableCollider()
    {
        
    }

    public override void SetLayer4Guide(int layerId)
    {
        // The layer is set recursively, so every child object takes it too.
        BpUtil.SetLayerRecursively(gameObject,layerId);
    }

    public override void MovementFinish()
    {
        
    }

    public override void MovementReverseFinish()
    {
        
    }

    public override void DoSoul()
    {
      
    }

    public override void ResetSoul()
    {
        
    }
}
