using UnityEngine;

public class DisposedPickup : PickUp {
	public string gunPrefabName;
	public Sprite icon;
	public Transform gunModel;
	GameObject dummy;

	public void Prepare (string gunPrefabName, Sprite icon) {
		this.gunPrefabName = gunPrefabName;
		this.icon = icon;

		//instantiate dummy gun in front of the player
		if (dummy != null)
			Destroy (dummy);
		dummy = ObjectPool.Instance.GetObjectForType (gunPrefabName, false);
		dummy.GetComponent <Gun> ().lazer.hideLazer ();
		// Disabled so the display copy does not read fire input.
		dummy.GetComponent <Gun> ().enabled = false; //clear the script that checks input for fire
		dummy.transform.parent = transform;
		dummy.transform.position = gunModel.position;
		dummy.transform.rotation = gunModel.rotation;

		// The placeholder is hidden once the dummy takes its pose.
		gunModel.gameObject.SetActive (false);
	}

	public override void OnTriggerEnter (Collider other) {
		// Only the local player's layer shows the button; remote players entering the trigger do
		// nothing here.
		if (other.gameObject.layer == GameManager.LAYER_LocalPlayer) {
			//ask hud manager to show pickup button
			HudManager.Instance.ShowPickupButton (this, icon);
		}
	}

	public override void OnTriggerExit (Collider other) {
		if (other.gameObject.layer == GameManager.LAYER_LocalPlayer) {
			//ask hud manager to  hide pickup button
			HudManager.Instance.HidePickupButton ();
		}
	}

	public override void PickItUp (string playerGOName) {
		//notify global that I picked up this item
		MessageManager.Instance.SendPickedUpDisposedPickupMessage (playerGOName, gunPrefabName, this.gameObject.name);
		//give benefits of the weapon
		PickupManager.Instance.GiveBenefitsOfDisposedPickup (playerGOName, gunPrefabName, this.gameObject.name);
	}
}
