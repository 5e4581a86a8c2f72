/*
 * Spins the attached Image by speed degrees every fixed step, so the rate follows the physics
 * timestep, not the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LoadingRotatingImage : MonoBehaviour
{
    private Image image;

    public float speed = 1;

    private void Start()
	{
		image = GetComponent<Image>();

    }

    private void FixedUpdate()
	{
        image.rectTransform.Rotate(Vector3.back, speed);
    }
}
