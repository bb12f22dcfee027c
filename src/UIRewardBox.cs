using UnityEngine;

/// <summary>
/// Box model that plays its open animation and an optional effect.
/// </summary>
public class UIRewardBox : MonoBehaviour {

    public GameObject openEffect;

    Animation animation;

	// Use this for initialization
	void Awake () {
        animation = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OpenBox()
    {
        animation.Play();

        if (openEffect != null)
        {
            openEffect.SendMessage("PlayEffect");
        }
    }
}
