/*
 * A pickup trigger for the local player. A weapon pickup shows a pickup button with its gun icon,
 * and the pickup is then made through PickItUp. Any other type is reported to PickupManager as
 * soon as the player enters.
 */
using UnityEngine;

public class PickUp : MonoBehaviour {

    public GameObject prefab;
    public string prefabName = string.Empty;

    public PickupManager.pickupType type;
    public string myInitialName;

    private void Awake() {
        // Strips the "(Clone)" suffix Unity adds to instantiated copies, so "Ammo(Clone)" becomes
        // "Ammo".
        myInitialName = gameObject.name.Replace("(Clone)", string.Empty);

        if(prefab != null) {
            prefabName = prefab.name;
        } else {
            prefabName = string.Empty;
        }
    }

    public virtual void OnTriggerEnter(Collider other) {
        if(other.gameObject.layer == GameManager.LAYER_LocalPlayer) {
            // A dead local player touching a weapon takes the else branch and reports the pickup
            // directly.
            if(type == PickupManager.pickupType.WEAPON && !Player.LocalInstance.dead) {
                HudManager.Instance.ShowPickupButton(this, prefab.GetComponent<Gun>().icon);
            } else {
                PickupManager.Instance.PickedUpPickup(other.gameObject.name, type, prefabName, gameObject.name);
            }
        }
    }

    public virtual void OnTriggerExit(Collider other) {
        if(other.gameObject.layer == GameManager.LAYER_LocalPlayer) {
            if(type == PickupManager.pickupType.WEAPON) {
                HudManager.Instance.HidePickupButton();
            }
        }
    }

    public virtual void PickItUp(string playerGOName) {
        PickupManager.Instance.PickedUpPickup(playerGOName, type, prefabName, gameObject.name);
    }

}
