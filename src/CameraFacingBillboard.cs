/*
 * Each frame aligns this object with the camera's forward and up axes, defaulting to Camera.main.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour {

	public Camera m_Camera;
	
	void Start()
	{
		if (m_Camera == null)
		{
			m_Camera = Camera.main;
		}
	}

	void Update()
	{
		transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
			m_Camera.transform.rotation * Vector3.up);
	}
}
