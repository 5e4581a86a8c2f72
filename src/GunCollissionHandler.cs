/*
 * Turns its capsule collider into a trigger on enable. It sets IsInsideWall on the linked
 * GunController while the trigger overlaps anything on the environment layer, and clears it when
 * such an object leaves.
 */
using UnityEngine;

public class GunCollissionHandler : MonoBehaviour {

    public GunController myGunController;

    private void OnEnable() {
        GetComponent<CapsuleCollider>().isTrigger = true;
    }

    private void OnTriggerStay(Collider other) {
        if(myGunController != null && other.gameObject.layer == GameManager.LAYER_Environment) {
            myGunController.IsInsideWall = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if(myGunController != null && other.gameObject.layer == GameManager.LAYER_Environment) {
            myGunController.IsInsideWall = false;
        }
    }

}
