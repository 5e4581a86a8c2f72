/*
 * Moves a pooled bullet forward each frame and resolves what it strikes. Before each step it
 * raycasts the distance it is about to travel, against players, AIs and scenery when
 * checkCollissions is set, or scenery only otherwise. Damage falls off linearly with distance from
 * gunTransform, and who applies it depends on connection mode, whether the shooter is an AI, and
 * whether this copy owns or hosts the target; the rest goes out through MessageManager. A hit, or
 * destroyTime running out, returns the bullet to ObjectPool.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	public LayerMask collissionMask, collissionMaskEnvironment;
	public string MyPlayerGOName = string.Empty;
	public float speed = 10;
	public int damage = 1;
	public float destroyTime = 1;
	public bool fromAI, checkCollissions = true;
	public float range = 100;
	public Transform gunTransform;
	private Ray ray;
	private string colliderTagName;
	private RaycastHit hit;
	private float proximity, effect;

	private void Update () {
		// Casting over this frame's travel before moving keeps a fast bullet from stepping over a
		// thin collider between frames.
		float moveDistance = speed * Time.deltaTime;
		if (checkCollissions) {
			CheckCollisions (moveDistance);
		} else {
			OnlyEnvironmentCollission (moveDistance);
		}
		transform.Translate (Vector3.forward * moveDistance);
	}

	private void CheckCollisions (float moveDistance) {
		ray = new Ray (transform.position, transform.forward);
		// Trigger colliders are ignored, so trigger volumes do not stop bullets.
		if (Physics.Raycast (ray,out hit,moveDistance,collissionMask, QueryTriggerInteraction.Ignore)) {
			colliderTagName = hit.collider.tag;
			if (colliderTagName == GameManager.TAG_PLAYER || colliderTagName == GameManager.TAG_AI) {
				proximity = (transform.position - gunTransform.position).magnitude;
				// Linear falloff: with range 100, a hit 25 units from the gun gives effect 0.75,
				// and damage 20 becomes 15. At or beyond range effect is 0 or less and nothing is
				// applied, but the bullet is still pooled.
				effect = 1 - proximity / range;
				if (effect > 0) {
					if (colliderTagName == GameManager.TAG_PLAYER) {
						if (fromAI) {
							if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer || PlayersManager.GetPlayer (hit.collider.name).isLocal) {
								// Single player, or online on the victim's own copy, applies damage
								// directly; otherwise the hit goes to the victim's copy through
								// MessageManager and only the visual is simulated here.
								PlayersManager.GetPlayer (hit.collider.name).TakeBulletHit (MyPlayerGOName, Mathf.RoundToInt (damage * effect), hit.point);
							} else {
								MessageManager.Instance.SendAIBulletHitPlayer (hit.collider.name, MyPlayerGOName, Mathf.RoundToInt (damage * effect), hit.point);
								//AIs are local, then simulate their bullet hit
								PlayersManager.GetPlayer (hit.collider.name).SimulateBulletHit (hit.point);
							}
						} else {
							// A player's shot on another player only shows the hit here; online,
							// the damage travels as a message.
							PlayersManager.GetPlayer (hit.collider.name).SimulateBulletHit (hit.point);
							if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer)
								MessageManager.Instance.SendBulletHitPlayer (hit.collider.name, Mathf.RoundToInt (damage * effect), hit.point);
						}
					} else {
						if (fromAI) {
							// This message is sent in every mode, single player included; online
							// the hit is also shown locally.
							MessageManager.Instance.SendAIBulletHitAI (hit.collider.name, MyPlayerGOName, Mathf.RoundToInt (damage * effect), hit.point);
							if (GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer)
								PlayersManager.GetAIPlayer (hit.collider.name).SimulateBulletHit (hit.point);
						} else {
							// The host resolves hits on AI (always so in single player); others send them to it.
							if (PlayersManager.IAmHost ()) {
								PlayersManager.GetPlayer (hit.collider.name).TakeBulletHit (MyPlayerGOName, Mathf.RoundToInt (damage * effect), hit.point);
							} else {
								MessageManager.Instance.SendBulletHitAI (hit.collider.name, Mathf.RoundToInt (damage * effect), hit.point);
								//AIs are local, then simulate their bullet hit
								PlayersManager.GetAIPlayer (hit.collider.name).SimulateBulletHit (hit.point);
							}
						}
					}
				}
			} else {
				proximity = (transform.position - gunTransform.position).magnitude;
				effect = 1 - proximity / range;
				if (effect > 0) {
					// The effect is nudged 1% of the way back toward the gun so it sits just off
					// the surface, facing along the hit normal.
					MapManager.Instance.ShowBulletHitEnvironment (hit.point + (gunTransform.position - hit.point) * 0.01f, Quaternion.LookRotation (hit.normal, gunTransform.up));
				}
			}
			dstry ();
		}
	}

	private void OnlyEnvironmentCollission (float moveDistance) {
		ray = new Ray (transform.position, transform.forward);
		if (Physics.Raycast (ray,out hit,moveDistance,collissionMaskEnvironment, QueryTriggerInteraction.Ignore)) {
			proximity = (transform.position - gunTransform.position).magnitude;
			effect = 1 - proximity / range;
			if (effect > 0) {
				MapManager.Instance.ShowBulletHitEnvironment (hit.point + (gunTransform.position - hit.point) * 0.01f, Quaternion.LookRotation (hit.normal, gunTransform.up));
			}
			dstry ();
		}
	}

	private void CheckCollisionsIfAI (float moveDistance) {
		
	}

	private void OnEnable () {
		// Each time the pool re-enables the bullet, its lifetime restarts.
		Invoke ("dstry",destroyTime);
	}

	private void OnDisable () {
		// Cancels the pending lifetime call so a bullet pooled early by a hit is not pooled again
		// by an old timer after reuse.
		CancelInvoke ();
	}

	private void dstry () {
		ObjectPool.Instance.PoolObject (gameObject);
	}
}
