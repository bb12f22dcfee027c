/*
 * Drives a companion character that waits in the lose pose. Once ReadyFly is called, it is
 * launched from a given player transform along a random upward direction while turning, and it is
 * deactivated after two seconds. Update advances the flight each frame, and LateUpdate separately
 * moves the character to wpPos if it has been falling for more than five seconds with the motor
 * still on.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerFriendController : MonoBehaviour {

    public Animator animator;

    private CharacterMotor _motor;
    private CharacterController _controller;
    /// <summary>
    /// Time.time when the last fall began; 0 means no fall has been recorded.
    /// </summary>
    private float _fallTime;

    [HideInInspector]
    public Vector3 wpPos;

    //for send item
    private bool _isFlying = false;
    private Vector3 marioDirection; //first person to mario angle diff
    private float marioSpeed;
    private float marioTime;
    private float marioDuration;

	void Start () {
        _motor = this.GetComponent<CharacterMotor>();
        _controller = this.GetComponent<CharacterController>();

        animator.Play("FinishRaceLose");
        animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.FinishRaceLose);        
	}
	
	void Update () {
        DoFly();
	}

    void LateUpdate()
    {
        // Example: a fall at t=3 with the motor still on is stopped at the first LateUpdate after
        // t=8.
        if (_motor.enabled && _fallTime != 0 && (Time.time - _fallTime) > 5)
        {
            _motor.enabled = false;
            _controller.enabled = false;
            this.transform.position = wpPos;
        }
    }

    private void OnFall()
    {
        _fallTime = Time.time;
    }

    private void OnLand()
    {
        _motor.enabled = false;
        _controller.enabled = false;
    }

    public void ReadyFly(Transform playerTrans)
    {
        animator.SetInteger(DalsarexConstant.ANIMATOR_PARAM_PLAYER_STATE, (int)PlayerState.BonusFlyHit);
        animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);

        _isFlying = true;
        marioDuration = 2;
        Vector3 beginAngle = new Vector3(360, 0, 0);
        float rotateRand = Random.Range(0, 100);
        if (0 < rotateRand && rotateRand < 33)
        {
            beginAngle = new Vector3(0, 360, 0);
        }
        else if(33 <= rotateRand && rotateRand < 66)
        {
            beginAngle = new Vector3(0, 0, 360);
        }

        int flag = 1;
        // Three times in four the character goes to the player's left, because a flag of -1 flips
        // the right vector.
        if (Random.Range(0, 100) < 75)
        {
            flag = -1;
        }

        // Integer Random.Range excludes the upper bound, so the side part is 3 to 7, up is 2 to 4
        // and forward is 3 to 7. The vector is normalized below, so only the mix of these matters.
        Vector3 direction = flag * Random.Range(3, 8) * playerTrans.right + Random.Range(2, 5) * playerTrans.up + Random.Range(3, 8) * playerTrans.forward;
        marioDirection = direction.normalized;
        marioSpeed = Random.Range(15, 25);
        marioTime = 0;

        Quaternion targetRot = Quaternion.LookRotation(marioDirection);
        // Turns toward the flight direction over marioDuration, repeating with no loop limit.
        this.transform.DORotateQuaternion(targetRot, marioDuration).SetLoops(-1).SetEase(Ease.OutExpo);
    }

    public bool DoFly()
    {
        if (_isFlying)
        {
            this.transform.position += (marioSpeed * marioDirection * Time.deltaTime);
            // Slows by 2 units per second each second. Example: starting at 20, the speed is about
            // 16 when the 2-second flight ends, after roughly 36 units of travel.
            marioSpeed -= 2 * Time.deltaTime;

            marioTime += Time.deltaTime;
            if (marioTime >= marioDuration)
            {
                // DoFly returns true only on the frame the flight ends. The object is then
                // inactive, so Update stops calling DoFly.
                this.gameObject.SetActive(false);
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }
}
