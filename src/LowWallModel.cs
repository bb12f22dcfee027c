/*
 * Runs a low wall obstacle with the same crack-near-camera and per-frame hit logic as the tall
 * wall, but with one collider and a renderer that may be left unset. When the renderer is missing,
 * Start, Update, ActiveObstacle and DisableCollider return early, so such a wall never cracks and
 * its collider and fragments are left as they are. OnCracked does nothing, so only a true return
 * from Crack marks the wall as cracked. ActiveObstacle also reactivates every object in
 * explodeGoArr.
 */
using UnityEngine;

public class LowWallModel : ObstacleModelBase
{
    public Renderer wallRenderer;
    public Collider collider;
    public GameObject[] explodeGoArr;

    /// <summary>
    /// Set only when Crack returns true and cleared only by ActiveObstacle.
    /// </summary>
    private bool _isCracked;

    void Start()
    {
        // Without a renderer the scene material request is skipped as well.
        if (wallRenderer == null)
        {
            return;
        }
        ObstacleManager.getInstance().GetObsSceneMat();
    }

    void Update()
    {
        // Guards Update because the renderer may be unset on this prefab; ShowObstacle
        // and SetLayer4Guide have no such guard.
        if (wallRenderer == null)
        {
            return;
        }
        if (wallRenderer.isVisible)
        {
            float disToCam = Vector3.Distance(transform.position, Camera.main.transform.position);
            if (disToCam < 10)
            {
                if (GameManager.graphicSetting.canExplode && !_isCracked)
                {
                    Exploder.Utils.ExploderSingleton.ExploderInstance.gameObject.SetActive(true);
                    Exploder.Utils.ExploderSingleton.ExploderInstance.ForceVector = -transform.forward;
                    Exploder.Utils.ExploderSingleton.ExploderInstance.transform.position = transform.position;
                    // OnCracked is empty here, so this return value is the only thing that sets
                    // the flag.
                    bool isCrack = Exploder.Utils.ExploderSingleton.ExploderInstance.Crack(OnCracked);
                    if (isCrack)
                    {
                        _isCracked = true;
                    }
                }
            }
        }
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
        if (perfectIsOn) perfectTrigger.gameObject.SetActive(true);
        if (goodIsOn) goodTrigger.gameObject.SetActive(true);
    }

    public override void HideObstacle()
    {
        // HideObstacle tolerates a missing renderer, so InitObstacle can still hide the triggers.
        if (wallRenderer != null) wallRenderer.gameObject.SetActive(false);
        perfectTrigger.gameObject.SetActive(false);
        goodTrigger.gameObject.SetActive(false);
    }

    public override void ActiveObstacle()
    {
        // Returning here leaves the collider state, the cracked flag and the fragments untouched
        // for a renderer-less wall.
        if (wallRenderer == null)
        {
            return;
        }
        collider.enabled = true;
        _isCracked = false;

        // Reactivates every fragment object so a reused wall appears whole again.
        for (int i = 0; i < explodeGoArr.Length; i++)
        {
            explodeGoArr[i].SetActive(true);
        }
    }

    public override void DisableCollider()
    {
        if (wallRenderer == null)
        {
            return;
        }
        collider.enabled = false;
    }

    public override void SetLayer4Guide(int layerId)
    {
        // Only the renderer's object changes layer; colliders and triggers keep theirs.
        wallRenderer.gameObject.layer = layerId;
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
