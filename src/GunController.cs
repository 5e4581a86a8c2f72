using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One player's gun: equips it from GunDatabase, fires it and keeps its rounds, bulletsPerMag in
/// the magazine and magAmmo spare. A gun switched away keeps its rounds until the next spawn.
/// </summary>
public class GunController : MonoBehaviour {
	public Gun equippedGun;
	public Transform weaponPosition;
	public bool lazerAllowed = true;
	[HideInInspector]
	public bool IsInsideWall;

	Player player;
	string startGunName;
	string currentGunName;
	int roundsInMag;
	int spareRounds;
	bool reloading;
	float nextShotTime;
	// Magazine and spare rounds of each gun switched away, by gun name.
	Dictionary<string, int[]> carriedRounds = new Dictionary<string, int[]> ();

	public void MyStart(Player player, string gunPrefabName)
	{
		this.player = player;
		startGunName = gunPrefabName;
		Equip (gunPrefabName);
		carriedRounds.Clear ();
	}

	public void EquipGun(string gunName, bool received)
	{
		Equip (gunName);

		int[] rounds;
		if (carriedRounds.TryGetValue (gunName, out rounds)) {
			roundsInMag = rounds [0];
			spareRounds = rounds [1];
			ShowAmmo ();
		}

		if (!received && GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
			MessageManager.Instance.SendEquipGunMessage (player.gameObject.name, gunName);
		}
	}

	// PickupManager runs this on every client, so nothing is sent.
	public void PickedUpGun(string gunName)
	{
		Equip (gunName);
	}

	public void SwitchGun()
	{
		if (!player.dead) {
			EquipGun (OtherGunName (), false);
		}
	}

	// The secondary weapon, or back to the gun MyStart gave when the secondary is in hand.
	string OtherGunName()
	{
		return currentGunName == SettingsManager.SecondaryWeapon ? startGunName : SettingsManager.SecondaryWeapon;
	}

	void Equip(string gunName)
	{
		// A reload still running for the old gun must not fill the new one.
		StopAllCoroutines ();
		reloading = false;
		HudManager.Instance.StopReloadingIndicator (player);

		if (equippedGun != null) {
			carriedRounds [currentGunName] = new int[] { roundsInMag, spareRounds };
			Destroy (equippedGun.gameObject);
		}

		currentGunName = gunName;
		equippedGun = Instantiate (GunDatabase.Instance.GetGun (gunName), weaponPosition);
		equippedGun.transform.localPosition = Vector3.zero;
		equippedGun.transform.localRotation = Quaternion.identity;
		equippedGun.player = player;

		player.playerAnimator.SetGunAnimType (equippedGun.gunAnimType);
		player.playerAnimator.SetIKTargets (equippedGun.leftHandPosition, equippedGun.rightHandPosition);

		if (equippedGun.lazer != null) {
			if (lazerAllowed && equippedGun.hasLazer) {
				equippedGun.lazer.showLazer ();
			} else {
				equippedGun.lazer.hideLazer ();
			}
		}

		foreach (GunCollissionHandler handler in equippedGun.GetComponentsInChildren<GunCollissionHandler> (true)) {
			handler.myGunController = this;
		}

		HudManager.Instance.SetGunIcon (player, equippedGun.icon);
		HudManager.Instance.SetSecondaryGunIcon (player, GunDatabase.Instance.GetGunIcon (OtherGunName ()));

		RefillAmmo ();
	}

	public void Shoot()
	{
		if (reloading || IsInsideWall || player.CannotMove || Time.time < nextShotTime) {
			return;
		}

		if (roundsInMag > 0) {
			nextShotTime = Time.time + equippedGun.msBetweenShots / 1000f;
			roundsInMag--;
			equippedGun.OneShot ();
			HudManager.Instance.SetAmmo (player, roundsInMag);

			if (player.isLocal && GameManager.connectionMode != GameManager.ConnectionModes.SinglePlayer) {
				MessageManager.Instance.SendShootMessage ();
			}

			if (roundsInMag == 0) {
				Reload ();
			}
		} else {
			// An empty magazine that is not reloading means no spare rounds either.
			equippedGun.PlayClipEmptySound ();
		}
	}

	// Replays another client's shot: bullets that hurt nobody, no rounds counted.
	public void FakeShoot()
	{
		// An unreliable shot can arrive after the death that removed the gun.
		if (equippedGun != null) {
			equippedGun.FakeShot ();
		}
	}

	public void Reload()
	{
		if (reloading || equippedGun == null || roundsInMag == equippedGun.bulletsPerMag || spareRounds == 0) {
			return;
		}

		StartCoroutine (ReloadCoroutine ());
	}

	IEnumerator ReloadCoroutine()
	{
		reloading = true;
		// Read now: a death during the reload destroys the gun.
		int bulletsPerMag = equippedGun.bulletsPerMag;

		HudManager.Instance.StartReloadingIndicator (player);
		player.playerAnimator.PlayReloadAnim ();
		equippedGun.PlayReloadingSound ();

		yield return new WaitForSeconds (equippedGun.reloadTime);

		int rounds = Mathf.Min (bulletsPerMag - roundsInMag, spareRounds);
		roundsInMag += rounds;
		spareRounds -= rounds;
		reloading = false;

		HudManager.Instance.StopReloadingIndicator (player);
		ShowAmmo ();
	}

	public void RefillAmmo()
	{
		roundsInMag = equippedGun.bulletsPerMag;
		spareRounds = equippedGun.magAmmo;
		ShowAmmo ();
	}

	void ShowAmmo()
	{
		HudManager.Instance.SetAmmo (player, roundsInMag);
		HudManager.Instance.SetMags (player, spareRounds);
	}
}
