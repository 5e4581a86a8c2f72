// Stand-in for Unity's Standard Assets: the Grayscale and ColorCorrectionCurves image effects (only switched on and off here) and the SmoothFollow camera.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Grayscale : MonoBehaviour { }
	public class ColorCorrectionCurves : MonoBehaviour { }
}

namespace UnityStandardAssets.Utility
{
	// Keeps the camera `distance` behind its target along the camera's own yaw and `height` above it, easing
	// towards both (heightDamping, rotationDamping per second; 0 holds the current value), looking at the target.
	public class SmoothFollow : MonoBehaviour
	{
		public Transform target;
		public float distance = 10.0f;
		public float height = 5.0f;
		public float rotationDamping;
		public float heightDamping;

		void LateUpdate()
		{
			if (target == null) return;
			Vector3 to = target.position;
			Vector3 flat = transform.position - to;
			flat.y = 0;
			float d = Mathf.Lerp(flat.magnitude, distance, rotationDamping * Time.deltaTime);
			float y = Mathf.Lerp(transform.position.y, to.y + height, heightDamping * Time.deltaTime);
			transform.position = new Vector3(to.x, y, to.z) + Quaternion.Euler(0, transform.eulerAngles.y, 0) * Vector3.back * d;
			transform.LookAt(target);
		}
	}
}
