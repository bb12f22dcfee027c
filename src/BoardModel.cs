/*
 * Shows or hides a board obstacle's renderer object and gives it the scene material supplied by
 * ObstacleManager.
 */
using UnityEngine;

public class BoardModel : ObstacleModelBase
{

    public Renderer boardRenderer;

	// Use this for initialization
	void Start ()
	{
        // Each board takes the shared obstacle scene material when it starts.
        boardRenderer.material = ObstacleManager.getInstance().GetObsSceneMat();
	}

    public override void InitObstacle()
    {
        // The board stays hidden until ShowObstacle turns the renderer object back on.
        HideObstacle();
        
    }

    public override void FinishGenObstacle()
    {
        
    }

    public override void ShowObstacle()
    {
        boardRenderer.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        boardRenderer.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        
    }

    public override void DisableCollider()
    {
        
    }

    public override void SetLayer4Guide(int layerId)
    {
        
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
