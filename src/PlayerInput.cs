/*
 * Reads the local player's virtual sticks and buttons each frame and turns them into mover
 * directions, shots, melee, throws and HUD actions. It stays disabled from Awake until MyStart
 * caches the player's components, and it skips every frame while the player's CannotMove is true.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	Vector3 screenMovementForward;
	Vector3 screenMovementRight;

	[HideInInspector]
	public Player myPlayer;
	PlayerMover motor;
	GunController myGunController;
	ThrowableController myThrowableController;
	Quaternion screenMovementSpace;

	/// <summary>
	/// Squared right-stick length needed to fire; MyStart replaces it with the saved setting,
	/// default 0.8.
	/// </summary>
	public static float shootIfInputGreaterThan = 0.8f;

	Vector3 rightJoyStickInput;

	void Awake()
	{
		enabled = false;
	}

	public void MyStart(Player myPlayer)
	{
		this.myPlayer = myPlayer;

		motor = myPlayer.mover;
		screenMovementSpace = Quaternion.Euler (0, Camera.main.transform.eulerAngles.y, 0);
		screenMovementForward = screenMovementSpace * Vector3.forward;
		screenMovementRight = screenMovementSpace * Vector3.right;
		myGunController = myPlayer.gunController;
		myThrowableController = myPlayer.throwableController;

		enabled = true;


		shootIfInputGreaterThan = Saver.GetFloat ("ShootSensitivity2", 0.8f); //0.8f is default value

	}

	void Update()
	{
		if (myPlayer.CannotMove)
			return;
		
		motor.movementDirection = CnControls.CnInputManager.GetAxis ("Horizontal") * screenMovementRight + CnControls.CnInputManager.GetAxis ("Vertical") * screenMovementForward;

		// Diagonal input like (1, 1) has squared length 2 and is normalized to 1, so it moves no
		// faster than straight input.
		if (motor.movementDirection.sqrMagnitude > 1) {
			motor.movementDirection.Normalize ();
		}

		rightJoyStickInput = new Vector3 (CnControls.CnInputManager.GetAxis ("Horizontal2"), 0, CnControls.CnInputManager.GetAxis ("Vertical2"));
		motor.facingDirection = rightJoyStickInput.x * screenMovementRight + rightJoyStickInput.z * screenMovementForward;

		// The squared magnitude is compared, so 0.8 needs a stick deflection above about 0.89.
		if (rightJoyStickInput.sqrMagnitude > shootIfInputGreaterThan) {
			myGunController.Shoot ();
		}

		if (Input.GetButtonDown ("Melee")) {
			myPlayer.meleeController.UserInputMeleeButton ();
		}

		if (Input.GetButtonDown ("Grenade")) {
			myThrowableController.UserInputThrowButton ();

		}

		if (Input.GetButtonDown ("Switch")) {
			HudManager.Instance.UserInputSwitchGun ();
		}

		if (Input.GetButtonDown ("PickUp")) {
			// The pickup and flag buttons act only while the HUD shows them.
			if (HudManager.Instance.IsPickupButtonActive ()) {
				HudManager.Instance.UserInputPickupButton ();
			}
		}

		if (Input.GetButtonDown ("Flag")) {
			if (HudManager.Instance.IsFlagButtonActive ()) {
				HudManager.Instance.UserInputFlagButton ();
			}
		}
	}
}
