/*
 * Feeds a humanoid Animator from the player. Each physics step, the rigidbody velocity is turned
 * into camera-relative and then body-local terms to drive the blend parameters. Named triggers and
 * booleans play actions, and two hand targets drive position IK. MyStart must run before the other
 * calls because it caches the animator, the rigidbody and the camera yaw; Player.Start calls it.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour 
{
	public Vector3 positionIfTallest;

	[Header("IK")]
	public Transform leftHandTarget;
	public Transform rightHandTarget;
	Transform tempLeftHandTarget;
	Transform tempRightHandTarget;


	public float walkingSpeed = 5.0f;

	Vector3 localVel;

	public string horizontalParameter = "Horizontal";
	public string verticalParameter = "Vertical";
	public string weaponNumberAttribute = "WeaponNumber";

	[Header("Trigger Names")]
	public string ShootTriggerName = "Shoot";
	public string MeleeTriggerName = "Melee";
	public string MeleeReceiveTriggerName = "MeleeReceive";
	public string GrenadeTriggerName = "Grenade";
	public string ReloadTriggerName = "Reload";
	public string FallBoolName = "Fall";
	public string DieTriggerName = "Die";

	[Header("Booleans")]
	public string DeadBool = "isDead";

	Vector3 screenMovementForward;
	Vector3 screenMovementRight;
	Rigidbody rb;
	Animator animator;
	Quaternion screenMovementSpace;

	Player player;

	float legSize;

	public void MyStart(Player player)
	{
		this.player = player;
		animator = GetComponent<Animator> ();
		rb = GetComponent<Rigidbody> ();
		// Only the camera's yaw is kept, captured once, so later camera turns do not change the
		// mapping.
		screenMovementSpace = Quaternion.Euler (0, Camera.main.transform.eulerAngles.y, 0);
		screenMovementForward = screenMovementSpace * Vector3.forward;
		screenMovementRight = screenMovementSpace * Vector3.right;

		enabled = true;
	}

	void FixedUpdate()
	{
		// AI players are skipped, so for them the parameters change only through direct calls to
		// SetMovementParameters.
		if (!player.isAI) {
			localVel = getScreenSpaceVelocity (rb);
			SetMovementParameters (localVel.x, localVel.z);
		}
	}

	public void SetMovementParameters(float x, float z)
	{
		animator.SetFloat (horizontalParameter, x);
		animator.SetFloat (verticalParameter, z);
	}

	public void PlayMeleeReceiveAnim()
	{
		animator.SetTrigger (MeleeReceiveTriggerName);
	}

	public void PlayMeleeAnim()
	{
		animator.SetTrigger (MeleeTriggerName);

	}

	public void PlayGrenadeThrowAnim()
	{
		animator.SetTrigger (GrenadeTriggerName);
	}

	public void PlayShootAnim()
	{
		animator.SetTrigger (ShootTriggerName);
	}

	/// <summary>
	/// The targets are kept in temp fields so DisableIK can clear the active ones and EnableIK can
	/// restore them.
	/// </summary>
	public void SetIKTargets(Transform leftHandPosition, Transform rightHandPosition)
	{
		tempLeftHandTarget = leftHandPosition;
		tempRightHandTarget = rightHandPosition;

		EnableIK ();
	}

	public void EnableIK()
	{
		leftHandTarget = tempLeftHandTarget;
		rightHandTarget = tempRightHandTarget;
	}

	public void DisableIK()
	{
		leftHandTarget = null;
		rightHandTarget = null;
	}

	void OnAnimatorIK()
	{
		if (animator)
		{
			//left hand 
			if (leftHandTarget != null)
			{
				// Weight 1 pins the hand to the target position. With no target the weight drops
				// to 0 and the animation drives the hand; rotation weight is only ever zeroed.
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1f);
				animator.SetIKPosition(AvatarIKGoal.LeftHand, leftHandTarget.position);
			}
			else
			{
				animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0);
			}

			//right hand
			if (rightHandTarget != null)
			{
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1f);
				animator.SetIKPosition(AvatarIKGoal.RightHand, rightHandTarget.position);
			}
			else
			{
				animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0);
				animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0);
			}
		}
	}

    public void PlayReloadAnim()
    {
        animator.SetTrigger(ReloadTriggerName);
    }

	public void SetGunAnimType(Gun.GunAnimType gunAnimType)
	{
		float weaponNumber = GetWeaponNumber (gunAnimType);
		GetComponent<Animator> ().SetFloat (weaponNumberAttribute, weaponNumber);
	}

	/// <summary>
	/// Maps pistol to 0, assault rifle to 1 and shotgun to 2; any other type falls back to 1.
	/// </summary>
	float GetWeaponNumber(Gun.GunAnimType gunAnimType)
	{
		switch (gunAnimType) {
		case Gun.GunAnimType.PISTOL:
			return 0.0f;
		case Gun.GunAnimType.ASSAULTRIFLE:
			return 1.0f;
		case Gun.GunAnimType.SHOTGUN:
			return 2.0f;
		}

		return 1.0f;
	}

	Vector3 getScreenSpaceVelocity(Rigidbody rb) {

		// Velocity is scaled by 1/walkingSpeed, mapped through the camera yaw and taken into local
		// space. With walkingSpeed 5 and camera yaw 0, moving at 5 along world forward while
		// facing it gives (0, 0, 1).
		Vector3 rbScreenVelocity = screenMovementForward * rb.velocity.z * (1 / walkingSpeed) + screenMovementRight * rb.velocity.x * (1 / walkingSpeed);
		return transform.InverseTransformDirection(rbScreenVelocity);
	}

	public void PlayDeathAnim()
	{
		animator.SetTrigger (DieTriggerName);
		// The bool keeps the dead state after the Die trigger has been consumed.
		SetDeadBoolean (true);
	}

	public void Falling()
	{
		animator.SetBool (FallBoolName, true);
	}

	public void NotFalling()
	{
		animator.SetBool (FallBoolName, false);
	}

	public void SetDeadBoolean(bool value)
	{
		animator.SetBool (DeadBool, value);
	}
}
