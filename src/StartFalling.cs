/*
 * Tells the Player component of any player or AI entering this trigger that it touched the
 * start-falling plane.
 */
using UnityEngine;

public class StartFalling : MonoBehaviour {

    void OnTriggerEnter(Collider other) {
        if(other.tag == GameManager.TAG_PLAYER || other.tag == GameManager.TAG_AI) {
            other.GetComponent<Player>().TouchedStartFallingPlane();
        }
    }

}
