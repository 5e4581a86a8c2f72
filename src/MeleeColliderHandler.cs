/*
 * A melee hit trigger. MyStart links the controller and deactivates the object, so it reports hits
 * only once it is active again. Any player or AI entering it is then passed to the controller by
 * object name, along with damage.
 */
using UnityEngine;

public class MeleeColliderHandler : MonoBehaviour {

    private MeleeController myController;
    public int damage = 5;

    public void MyStart(MeleeController myController) {
        this.myController = myController;
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider other) {
        if(other.CompareTag(GameManager.TAG_PLAYER) || other.CompareTag(GameManager.TAG_AI)) {
            string victimPlayerGOName = other.gameObject.name;
            myController.MeleeHitSomePlayer(victimPlayerGOName, damage);
        }
    }

}
