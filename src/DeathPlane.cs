/*
 * Reports any Player- or AI-tagged collider entering this trigger to its Player.
 */
using UnityEngine;

public class DeathPlane : MonoBehaviour {
	void OnTriggerEnter (Collider other) {
		if (other.tag == GameManager.TAG_PLAYER || other.tag == GameManager.TAG_AI) {
			other.GetComponent <Player> ().TouchedDeathPlane ();
		}
	}
}
