/*
 * Each time it is enabled, the shell is pushed forward with a random force between forceMin and
 * forceMax and spun with a random torque of the same size.
 */
using UnityEngine;

public class Shell : MonoBehaviour {

    public Rigidbody rb;
    public float forceMin;
    public float forceMax;

    Quaternion initialRotation;

	void OnEnable () {
        initialRotation = transform.rotation;

        float force = Random.Range(forceMin, forceMax);
        rb.AddForce(transform.forward * force);
        rb.AddTorque(Random.insideUnitSphere * force);
    }

}
