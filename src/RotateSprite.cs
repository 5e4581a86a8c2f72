using UnityEngine;

/// <summary>
/// Turns only while enabled; HudManager enables it for the reload indicator.
/// </summary>
public class RotateSprite : MonoBehaviour
{
	// Degrees per second.
	public float speed = 360;

	void Update()
	{
		transform.Rotate(Vector3.back, speed * Time.deltaTime);
	}
}
