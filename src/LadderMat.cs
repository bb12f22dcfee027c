using UnityEngine;

/// <summary>
/// ModelObjectLoader casts ceil(ladderId / 3) to this: 0 is None (no material sent), ladders 1-3
/// Bronze, 4-6 Silver, 7-9 Gold.
/// </summary>
public enum LadderMatType
{
    None,
    Bronze,
    Silver,
    Gold
}

public class LadderMat : MonoBehaviour {
    MeshRenderer    _renderer;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void ChangeMat(LadderMatType matType)
    {
        if ( _renderer == null )
        {
            _renderer = GetComponent<MeshRenderer>();
        }

        // The texture holds the tiers side by side, picked by horizontal offset: Bronze 0.5,
        // Silver 0.25, and Gold, None and anything else 0.
        if ( matType == LadderMatType.Bronze )
        {
            // Going through .material creates a per-renderer material instance, so other renderers
            // sharing the material are left unchanged.
            _renderer.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0f));
        }
        else if ( matType == LadderMatType.Silver )
        {
            _renderer.material.SetTextureOffset( "_MainTex", new Vector2( 0.25f, 0f ) );
        }
        else
        {
            _renderer.material.SetTextureOffset( "_MainTex", new Vector2( 0f, 0f ) );
        }
    }

}
