/*
 * Explodes a charge after one frame: it spawns a pooled explosion effect, damages Player- and
 * AI-tagged colliders in radius that it has a clear line to, pushes other rigidbodies away, and in
 * single player makes nearby AIs hear the blast. The charge then returns to ObjectPool.
 * localPlayer must be set, since its object name is passed as the damage source.
 */
using UnityEngine;
using System.Collections;

public class C4Explode : MonoBehaviour {
	public AudioClip explosionSound;
	public Player localPlayer;
	public float radius = 5f;
	public float power = 10f;
	public float elevate = 3f;
	public int grenadeDamage = 10;
	public string particlesPrefabName = "Explosion";
	public bool causeDamage = true;
	public void Explode () {
		StartCoroutine (ExplosionCoroutine ());
	}

	public void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.layer == GameManager.LAYER_Environment) {
			//make it kinematic..
			Rigidbody rg = GetComponent<Rigidbody> ();
			// Making it kinematic on touching the environment layer leaves the charge stuck where
			// it landed.
			rg.isKinematic = true;
		}
	}

	IEnumerator ExplosionCoroutine () {
		yield return null;
		GameObject explosionEffect = ObjectPool.Instance.GetObjectForType (particlesPrefabName, false);
		explosionEffect.transform.position = transform.position;
		print ("Grenade exploded");
		if (explosionSound != null) {
			SanUtils.PlaySound (explosionSound, explosionEffect.GetComponent <AudioSource> ());
		}
		Vector3 explosionPos = transform.position;
		Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
		foreach (Collider hit in colliders) {
			if (hit.tag == GameManager.TAG_PLAYER || hit.tag == GameManager.TAG_AI) {
				if (causeDamage) {
					RaycastHit rayHit;
					bool applyDamage = false;
					// Damage needs a clear line: the first collider hit on the way to the target's
					// origin must be the target itself, so anything between them blocks it.
					if (Physics.Raycast (transform.position, hit.transform.position - transform.position, out rayHit)) {
						applyDamage = hit == rayHit.collider;
					} 
					if (applyDamage) {
						float distance = (transform.position - hit.transform.position).magnitude;
						// Linear falloff: radius 5 and grenadeDamage 10 give 6 damage at distance
						// 2; at 4.8 the 0.4 rounds to 0 and no hit is applied.
						float effect = 1f - (distance / radius);
						string hitPlayerName = hit.gameObject.name;
						print ("grenadeexplode damage: " + grenadeDamage + " applying: " + Mathf.RoundToInt (grenadeDamage * effect));
						int damage = Mathf.RoundToInt (grenadeDamage * effect);
						if (damage > 0) {
							if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) {
								PlayersManager.GetPlayer (hitPlayerName).TakeGrenadeHit (localPlayer.gameObject.name, damage, transform.position);
							} else {
								// Online, only the local player, and on the host an AI, takes real
								// damage; other targets are simulated, and a message is sent for
								// every target hit.
								if (hitPlayerName == localPlayer.gameObject.name || hit.tag == GameManager.TAG_AI && PlayersManager.IAmHost ()) {
									//It's me, or an AI I host! Take this grenade hit here
									PlayersManager.GetPlayer (hitPlayerName).TakeGrenadeHit (localPlayer.gameObject.name, damage, transform.position);
								} else {
									//Don't take grenade damage if I am not the one who has been hit
									PlayersManager.GetPlayer(hitPlayerName).SimulateGrenadeHit(transform.position, damage);
								}
								MessageManager.Instance.SendGrenadeHitPlayer (hitPlayerName, damage, transform.position);
							}
						}
					}
				}
			} else {
				// Colliders without a Rigidbody are skipped; elevate lifts the pushed bodies
				// upward as well as outward.
				Rigidbody rg = hit.GetComponent<Rigidbody> ();
				if (rg != null)
					rg.AddExplosionForce (power, explosionPos, radius, elevate);
					
			}
		}
		//Atract enemies to explosion's position
		if (causeDamage) {
			// Enemies are drawn from twice the damage radius, and only in single player.
			Collider[] nearColliders = Physics.OverlapSphere (explosionPos, radius * 2f);
			foreach (Collider hit in nearColliders) {
				if (hit.tag == GameManager.TAG_AI && GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) {
					hit.GetComponent <AI> ().HearSound (transform.position);
				}
			}
		}
		// Pooled inside the coroutine, after every collider has been handled.
		ObjectPool.Instance.PoolObject (gameObject);
	}
}
