using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Swings the melee collider. Only the machine that runs the player (local or AI) deals the hits;
/// replayed swings of remote players only show.
/// </summary>
public class MeleeController : MonoBehaviour {
	public float meleeAnimDuration = 1f;

	Player player;
	MeleeColliderHandler handler;
	HashSet<string> hitThisSwing = new HashSet<string> ();

	public void MyStart(Player player)
	{
		this.player = player;
		handler = GetComponentInChildren<MeleeColliderHandler> (true);
		handler.MyStart (this);
	}

	public void UserInputMeleeButton()
	{
		if (player.CannotMove) {
			return;
		}

		DoMelee ();

		if (player.isLocal && GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
			MessageManager.Instance.SendDoMeleeMessage ();
		}
	}

	public void DoMelee()
	{
		player.playerAnimator.PlayMeleeAnim ();

		StopAllCoroutines ();
		StartCoroutine (Swing ());
	}

	IEnumerator Swing()
	{
		hitThisSwing.Clear ();
		// Turned off first so a new swing reaches players already inside the collider.
		handler.gameObject.SetActive (false);
		handler.gameObject.SetActive (true);

		yield return new WaitForSeconds (meleeAnimDuration);

		handler.gameObject.SetActive (false);
	}

	public void MeleeHitSomePlayer(string victimName, int damage)
	{
		if (!(player.isLocal || player.isAI) || victimName == gameObject.name || !hitThisSwing.Add (victimName)) {
			return;
		}

		Player victim = PlayersManager.GetPlayer (victimName);

		// The host takes the hits on its AI, as it does their bullet hits.
		if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer || victim.isAI && PlayersManager.IAmHost ()) {
			victim.TakeMeleeHit (gameObject.name, damage);
		} else {
			victim.SimulateMeleeHit (gameObject.name);
			MessageManager.Instance.SendMeleeHitPlayer (victimName, damage);
		}
	}
}
