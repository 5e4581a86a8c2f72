using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The health bar.
/// </summary>
public class UIBarScript : MonoBehaviour
{
	public Image fillImage;

	public void UpdateValue(int value, int max)
	{
		fillImage.fillAmount = (float)value / max;
	}
}
