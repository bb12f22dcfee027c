using UnityEngine;
using System.Collections;

/// <summary>
/// The rabbit mascot walking about the main ship: shows or hides its model, plays a PlayerState on its
/// Animator (playerState parameter), resets its effects, and can stroll between two points with pauses.
/// </summary>
public class PlayerAnimationController : MonoBehaviour
{
    private const float WALK_SPEED = 0.8f;
    private const float TURN_DAMPING = 8.0f;

    private Animator _animator;
    private Transform _walkPoint1;
    private Transform _walkPoint2;
    private Coroutine _walkCoroutine;

    void Awake()
    {
        _animator = GetComponentInChildren<Animator>();
    }

    public void Visible(bool isVisible)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++) {
            renderers[i].enabled = isVisible;
        }
    }

    /// <summary>
    /// Back to the idle animation at normal speed.
    /// </summary>
    public void RestAni()
    {
        SetAniState(PlayerState.Idle);
        if (_animator != null) {
            _animator.speed = 1.0f;
        }
    }

    /// <summary>
    /// Stops the particle effects on the mascot.
    /// </summary>
    public void RestEFX()
    {
        ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particles.Length; i++) {
            particles[i].Stop();
        }
    }

    public void SetAniState(PlayerState state)
    {
        if (_animator != null) {
            _animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)state);
        }
    }

    public void SetWalkPoint(Transform walkPoint1, Transform walkPoint2)
    {
        _walkPoint1 = walkPoint1;
        _walkPoint2 = walkPoint2;
    }

    /// <summary>
    /// Walks back and forth between the two walk points, resting 2 to 5 seconds at each.
    /// </summary>
    public void RandomWalk()
    {
        StopWalk();
        if (_walkPoint1 == null || _walkPoint2 == null || !gameObject.activeInHierarchy) {
            return;
        }
        _walkCoroutine = StartCoroutine(WalkCoroutine());
    }

    public void StopWalk()
    {
        if (_walkCoroutine != null) {
            StopCoroutine(_walkCoroutine);
            _walkCoroutine = null;
        }
        RestAni();
    }

    IEnumerator WalkCoroutine()
    {
        // Start towards the farther point, so the first walk is not a tiny step.
        bool toFirst = (_walkPoint1.position - transform.position).sqrMagnitude > (_walkPoint2.position - transform.position).sqrMagnitude;
        while (true) {
            Transform target = toFirst ? _walkPoint1 : _walkPoint2;
            SetAniState(PlayerState.Walk);
            while (true) {
                Vector3 toTarget = target.position - transform.position;
                toTarget.y = 0;
                float dist = toTarget.magnitude;
                float step = WALK_SPEED * Time.deltaTime;
                if (dist <= step) {
                    transform.position = new Vector3(target.position.x, transform.position.y, target.position.z);
                    break;
                }
                Vector3 dir = toTarget / dist;
                transform.position += dir * step;
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), Mathf.Min(1, TURN_DAMPING * Time.deltaTime));
                yield return null;
            }
            SetAniState(PlayerState.Idle);
            yield return new WaitForSeconds(Random.Range(2.0f, 5.0f));
            toFirst = !toFirst;
        }
    }
}
