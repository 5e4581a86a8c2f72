/*
 * After explodeAfter seconds the grenade places a pooled explosion effect at its position and
 * plays its sound. It damages every player or AI inside radius that it can see directly, and
 * pushes other rigidbodies in range. In single player it also alerts AI within twice the radius.
 * Finally it returns itself to the pool. OnEnable starts this sequence, so each time the pool
 * re-enables the grenade it is armed again.
 */
using System.Collections;
using UnityEngine;

public class GrenadeExplode : MonoBehaviour {

    public AudioClip explosionSound;

    public Player localPlayer;

    public float explodeAfter = 2.0f;
    public float radius = 5.0f;
    public float power = 10.0f;
    public float elevate = 3;
    public int grenadeDamage = 10;
    public string particlesPrefabName = "Explosion";
    public bool causeDamage = true;	

    public void OnEnable() {
        StartCoroutine(Begin());
    }

    private IEnumerator Begin() {
        yield return new WaitForSeconds(explodeAfter);

        GameObject explosionEffect = ObjectPool.Instance.GetObjectForType(particlesPrefabName, false);
        explosionEffect.transform.position = transform.position;
        print("Grenade exploded");

        if (explosionSound != null) {
            SanUtils.PlaySound(explosionSound, explosionEffect.GetComponent<AudioSource>());
        }

        Vector3 explosionPos = transform.position;
        Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
        foreach (Collider c in colliders) {
            if(c.tag == GameManager.TAG_PLAYER || c.tag == GameManager.TAG_AI) {
                if(causeDamage) {

                    RaycastHit hit;
                    bool shouldApply = false;
                    // The ray runs from the grenade toward the target's position. Damage applies
                    // only if the first collider hit is that target, so a wall or another body in
                    // between blocks it.
                    if(Physics.Raycast(transform.position, c.transform.position - transform.position, out hit)) {
                        Debug.LogError(hit.collider.name + " is between player and grenade");
                        shouldApply = hit.collider == c;
                    }

                    if(shouldApply) {
                        float dist = (transform.position - c.transform.position).magnitude;
                        // Damage falls off linearly with distance. With radius 5 and grenadeDamage
                        // 10, a target 2 away gets 0.6 × 10 = 6. A target 4.8 away gets 0.4, which
                        // rounds to 0 and is skipped below.
                        float damageMulti = 1.0f - (dist / radius);
                        
                        string hitPlayerGOName = c.gameObject.name;
                        int appliedDamage = Mathf.RoundToInt(grenadeDamage * damageMulti);

                        print("grenadeexplode damage: " + grenadeDamage + " applying: " + appliedDamage);

                        if(appliedDamage > 0) {
                            // Single player applies the hit directly. In multiplayer only the
                            // local player, and on the host an AI, takes real damage, other players
                            // get a simulated hit, and the hit is broadcast either way.
                            if(GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) {

                                // localPlayer's object name is passed as the attacker in every
                                // hit.
                                PlayersManager.GetPlayer(hitPlayerGOName).TakeGrenadeHit(localPlayer.gameObject.name, appliedDamage, transform.position);

                            } else {
                                
                                if(hitPlayerGOName == localPlayer.gameObject.name || c.tag == GameManager.TAG_AI && PlayersManager.IAmHost()) {
                                    PlayersManager.GetPlayer(hitPlayerGOName).TakeGrenadeHit(localPlayer.gameObject.name, appliedDamage, transform.position);
                                } else {
                                    PlayersManager.GetPlayer(hitPlayerGOName).SimulateGrenadeHit(transform.position, appliedDamage);
                                }

                                MessageManager.Instance.SendGrenadeHitPlayer(hitPlayerGOName, appliedDamage, transform.position);

                            }	

                        }
                    }
                }				
            } else {
                // Colliders that are neither players nor AI are only pushed. The elevate field is
                // the upwards modifier of the explosion force.
                Rigidbody rb = c.GetComponent<Rigidbody>();
                if(rb != null) {
                    rb.AddExplosionForce(power, explosionPos, radius, elevate);
                }
            }			
        }

        if(causeDamage) {
            // The hearing range is double the damage radius, and it applies only in single player.
            Collider[] nearColliders = Physics.OverlapSphere(explosionPos, radius * 2);
            foreach (Collider c in nearColliders) {
                if(c.tag == GameManager.TAG_AI && GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) {
                    c.GetComponent<AI>().HearSound(transform.position);
                }
            }	
        }


        // The grenade goes back to the pool instead of being destroyed, so a later enable reuses
        // it.
        ObjectPool.Instance.PoolObject(gameObject);
    }

}
