/*
 * Runs a tall wall obstacle that can shatter when the player draws near. Each frame, once the wall
 * is visible and within 10 units of the main camera, and the graphics setting allows explosions,
 * it moves the shared Exploder instance onto itself and asks it to crack the wall, once per
 * activation. Every frame it also runs the base class hit check, choosing the wall variant when
 * explosions are allowed. ActiveObstacle re-enables all colliders and lets the wall crack again.
 */
using UnityEngine;

public class HighWallModel : ObstacleModelBase
{
    public Renderer wallRenderer;
    public Collider[] colliderArr;
    public GameObject[] explodeGoArr;

    /// <summary>
    /// Set when Crack returns true or OnCracked runs; cleared only by ActiveObstacle, so the shared
    /// exploder gets one crack request per activation.
    /// </summary>
    private bool _isCracked;

    void Start()
    {
        ObstacleManager.getInstance().GetObsSceneMat();
    }

    void Update()
    {
        // isVisible counts any camera, so distance is measured to the main camera: a wall 12 units
        // away is skipped, one 9.5 units away goes on to crack.
        if (wallRenderer.isVisible)
        {
            float disToCam = Vector3.Distance(transform.position, Camera.main.transform.position);
            if (disToCam < 10)
            {
                if (GameManager.graphicSetting.canExplode && !_isCracked)
                {
                    // The exploder is one shared instance, so it is switched on, aimed backward
                    // from the wall and moved onto it before every request.
                    Exploder.Utils.ExploderSingleton.ExploderInstance.gameObject.SetActive(true);
                    Exploder.Utils.ExploderSingleton.ExploderInstance.ForceVector = -transform.forward;
                    Exploder.Utils.ExploderSingleton.ExploderInstance.transform.position = transform.position;
                    bool isCrack = Exploder.Utils.ExploderSingleton.ExploderInstance.Crack(OnCracked);
                    if (isCrack)
                    {
                        _isCracked = true;
                    }
                }
            }
        }
        // Runs whether or not the wall is visible or cracked.
        if (GameManager.graphicSetting.canExplode)
        {
            DoMarioHit4Wall();
        }
        else
        {
            DoMarioHit(false);
        }
    }

    private void OnCracked()
    {
        _isCracked = true;
    }

    public override void InitObstacle()
    {
        HideObstacle();
    }

    public override void FinishGenObstacle()
    {
    }

    public override void ShowObstacle()
    {
        wallRenderer.gameObject.SetActive(true);
        // Triggers come back only if their flags are on, while HideObstacle turns off both
        // unconditionally.
        if (perfectIsOn) perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn) goodTrigger.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        wallRenderer.gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        for (int i = 0; i < colliderArr.Length; i++)
        {
            colliderArr[i].enabled = true;
        }
        // Clearing the flag lets a reused wall be cracked again the next time it nears the camera.
        _isCracked = false;
    }

    public override void DisableCollider()
    {
        for (int i = 0; i < colliderArr.Length; i++)
        {
            colliderArr[i].enabled = false;
        }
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

    public void DisposeHighClimbResult(HurdleCrossAction action)
    {
        if (action == HurdleCrossAction.ClimbAction)
        {
        }
        else if (action == HurdleCrossAction.StumbleAction)
        {
        }
    }
}
