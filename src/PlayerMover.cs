using UnityEngine;

/// <summary>
/// Moves the local player's Rigidbody along the directions PlayerInput sets each frame.
/// </summary>
public class PlayerMover : MonoBehaviour {
	[HideInInspector]
	public Vector3 movementDirection;
	[HideInInspector]
	public Vector3 facingDirection;

	Player player;
	Rigidbody rb;

	// Off until MyStart, like PlayerInput: only the local player's mover runs.
	void Awake()
	{
		enabled = false;
	}

	public void MyStart()
	{
		player = GetComponent<Player> ();
		rb = GetComponent<Rigidbody> ();
		enabled = true;
	}

	// Called by Player.CannotMove on every player, started or not.
	public void BringToRest()
	{
		movementDirection = Vector3.zero;
		facingDirection = Vector3.zero;
		GetComponent<Rigidbody> ().velocity = Vector3.zero;
	}

	void FixedUpdate()
	{
		// Stunned, falling or dead: the body is left to physics (Die does not call BringToRest).
		if (player.CannotMove) {
			return;
		}

		// The vertical speed is kept so gravity still pulls.
		Vector3 velocity = movementDirection * player.speed;
		velocity.y = rb.velocity.y;
		rb.velocity = velocity;

		Vector3 look = facingDirection != Vector3.zero ? facingDirection : movementDirection;
		look.y = 0;
		if (look != Vector3.zero) {
			rb.MoveRotation (Quaternion.LookRotation (look));
		}
	}
}
