using UnityEngine;

/// <summary>
/// Made see-through by ClearSight while it blocks the camera's view of the player. The first frame
/// without a BeTransparent call brings the opaque colour back and disables this until ClearSight
/// enables it again.
/// </summary>
public class Hidable : MonoBehaviour
{
	public float transparentAlpha = 0.3f;

	Material mat;
	Color opaqueColor;
	bool calledThisFrame;

	public void BeTransparent()
	{
		if (mat == null)
		{
			mat = GetComponent<Renderer>().material;
			opaqueColor = mat.color;
		}
		calledThisFrame = true;
		mat.color = new Color(opaqueColor.r, opaqueColor.g, opaqueColor.b, transparentAlpha);
	}

	void LateUpdate()
	{
		if (!calledThisFrame)
		{
			if (mat != null)
				mat.color = opaqueColor;
			enabled = false;
		}
		calledThisFrame = false;
	}
}
