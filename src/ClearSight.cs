using UnityEngine;
using UnityStandardAssets.Utility;

public class ClearSight : MonoBehaviour {

	private SmoothFollow smoothFollow;
	public static ClearSight Instance;
	public float DistanceToPlayer = 5f;
	public float recalculateDistanceIn = 2f;


	void Start()
	{
		smoothFollow = GetComponent<SmoothFollow>();

		Instance = this;
	}

	public void SetCameraZoom(float height, float distance)
	{
		smoothFollow.height = height;
		smoothFollow.distance = distance;
		// The distance is measured again after recalculateDistanceIn seconds, because SmoothFollow
		// only moves the camera toward the new height and distance over time.
		Invoke("findDistanceToPlayer",recalculateDistanceIn);
		
	}

	void findDistanceToPlayer()
	{
		print("successfully set distance in ClearSight script");
		DistanceToPlayer = Vector3.Distance(smoothFollow.target.transform.position, this.transform.position) - 2f;//subtracting 2 as transform.position is somewhere at the center of the bounds of camera, so while camera is moving forward we still need to run the raycast backward even in case the distance from this position to player becomes less than 0.
	}

	void Update()
	{
		// This runs every frame. Every Hidable under each hit collider is enabled and made
		// transparent.
		RaycastHit[] hits = Physics.RaycastAll(this.transform.position, transform.forward, DistanceToPlayer);
		foreach (var hit in hits)
		{
			Hidable[] hideScripts = hit.collider.GetComponentsInChildren<Hidable>();

			foreach (var hideScript in hideScripts)
			{
				hideScript.enabled = true;//to be sure that its enabled 
				hideScript.BeTransparent();
			}
		}
	}
}
