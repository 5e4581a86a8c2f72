using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The health bar.
/// </summary>
public class UIBarScript : MonoBehaviour
{
	public Image fillImage;
	// Optional; shows "value/max" when set.
	public Text valueText;

	public void UpdateValue(int value, int max)
	{
		fillImage.fillAmount = (float)value / max;
		if (valueText != null)
			valueText.text = value + "/" + max;
	}
}
