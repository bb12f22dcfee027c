/*
 * A pooled sign that keeps turning to face the main camera and returns itself to the waypoint pool
 * three seconds after a race player leaves its trigger.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class TrafficSigns : MonoBehaviour
{
    public MeshRenderer signRenderer;

    private Material _signMat;

    void Awake()
    {
        // Reading renderer.material gives this sign its own material instance, so offset changes
        // don't spread to other signs sharing the asset.
        _signMat = signRenderer.material;
    }

    void Update()
    {
        Vector3 direction = Camera.main.transform.position - transform.position;
        // Dropping y keeps the sign upright, turning only about the vertical axis.
        direction.y = 0.0f;
        Quaternion lookRot = Quaternion.LookRotation(direction);
        transform.rotation = lookRot;
    }

    private void Show(int signType)
    {
        if (signType == 1)
        {
            _signMat.SetTextureOffset("_MainTex", new Vector2(0.0f, 0.0f));
        }
        else if (signType == 2)
        {
            _signMat.SetTextureOffset("_MainTex", new Vector2(0.125f, -0.125f));
        }
        else if (signType == 3)
        {
            _signMat.SetTextureOffset("_MainTex", new Vector2(0.0f, -0.125f));
        }
        else if (signType == 4)
        {
            _signMat.SetTextureOffset("_MainTex", new Vector2(0.125f, 0.0f));
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(DalsarexConstant.TAG_RACE_PLAYER))
        {
            StartCoroutine(HideCoroutine());
        }
    }

    private IEnumerator HideCoroutine()
    {
        yield return new WaitForSeconds(3.0f);
        PoolManager.Pools[DalsarexConstant.BP_WP_POOL].Despawn(transform);
    }
}
