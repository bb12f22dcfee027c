/*
 * Shows or hides a model. PlayLookAct activates it, sets AniState to 5 and shifts the second
 * material's main texture offset.
 */
using UnityEngine;

public class QieController : MonoBehaviour {
    public SkinnedMeshRenderer qieRenderer;
    private Animator _animator;

    private void Awake() {
        _animator = GetComponent<Animator>();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void PlayLookAct() {
        gameObject.SetActive(true);
        _animator.SetInteger("AniState", 5);
        qieRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.25f, 0.0f));
    }
}
