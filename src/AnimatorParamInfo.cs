/*
 * Captures one climb-state integer and eight animator flags from an Animator, so the pose can be
 * stored, sent and restored. Values come from a live Animator through InitWithAnimator or from a
 * ByteMessage through InitWithBm. GenBm writes them in the same order InitWithBm reads them, so
 * the two methods must change together. ResetData returns the snapshot to its initial state.
 */
using UnityEngine;

public class AnimatorParamInfo
{
	private int climbState;

	private bool isThrow;

	private bool isJump2ndEnd;

	private bool isCool1;

	private bool isCool2;

	private bool isStartCurve;

	private bool isJumpFall;

	private bool isEmotion;

	private bool isHit03;

	public int ClimbState
	{
		get
		{
			return this.climbState;
		}
	}

	public bool IsThrow
	{
		get
		{
			return this.isThrow;
		}
	}

	public bool IsJump2ndEnd
	{
		get
		{
			return this.isJump2ndEnd;
		}
	}

	public bool IsCool1
	{
		get
		{
			return this.isCool1;
		}
	}

	public bool IsCool2
	{
		get
		{
			return this.isCool2;
		}
	}

	public bool IsStartCurve
	{
		get
		{
			return this.isStartCurve;
		}
	}

	public bool IsJumpFall
	{
		get
		{
			return this.isJumpFall;
		}
	}

	public bool IsEmotion
	{
		get
		{
			return this.isEmotion;
		}
	}

	public bool IsHit03
	{
		get
		{
			return this.isHit03;
		}
	}

	public void InitWithAnimator(Animator animator)
	{
		// Each parameter is looked up by the name held in DalsarexConstant, so those names must
		// match the parameters defined in the animator controller.
		this.climbState = animator.GetInteger(DalsarexConstant.ANIMATOR_PARAM_CLIMB_STATE);
		this.isThrow = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_THROW);
		this.isJump2ndEnd = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_2ND_END);
		this.isCool1 = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_COOL1);
		this.isCool2 = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_COOL2);
		this.isStartCurve = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_START_CURVE);
		this.isJumpFall = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_JUMP_FALL);
		this.isEmotion = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_EMOTION);
		this.isHit03 = animator.GetBool(DalsarexConstant.ANIMATOR_PARAM_IS_HIT03);
	}

	/// <summary>
	/// Reads one int and then eight bools, in the exact order GenBm writes them. Reordering either
	/// method corrupts every round trip.
	/// </summary>
	public void InitWithBm(ByteMessage bm)
	{
		this.climbState = bm.readInt();
		this.isThrow = bm.readBool();
		this.isJump2ndEnd = bm.readBool();
		this.isCool1 = bm.readBool();
		this.isCool2 = bm.readBool();
		this.isStartCurve = bm.readBool();
		this.isJumpFall = bm.readBool();
		this.isEmotion = bm.readBool();
		this.isHit03 = bm.readBool();
	}

	/// <summary>
	/// Writes the layout InitWithBm expects: climbState first, then the eight flags from isThrow to
	/// isHit03.
	/// </summary>
	public void GenBm(ByteMessage bm)
	{
		bm.writeInt(this.climbState);
		bm.writeBool(this.isThrow);
		bm.writeBool(this.isJump2ndEnd);
		bm.writeBool(this.isCool1);
		bm.writeBool(this.isCool2);
		bm.writeBool(this.isStartCurve);
		bm.writeBool(this.isJumpFall);
		bm.writeBool(this.isEmotion);
		bm.writeBool(this.isHit03);
	}

	/// <summary>
	/// Leaves the object equal to a newly constructed one, because the field defaults are also zero
	/// and false.
	/// </summary>
	public void ResetData()
	{
		this.climbState = 0;
		this.isThrow = false;
		this.isJump2ndEnd = false;
		this.isCool1 = false;
		this.isCool2 = false;
		this.isStartCurve = false;
		this.isJumpFall = false;
		this.isEmotion = false;
		this.isHit03 = false;
	}
}
