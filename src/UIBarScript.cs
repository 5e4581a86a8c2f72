using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The health bar.
/// </summary>
public class UIBarScript : MonoBehaviour
{
	public Image fillImage;
	// Shows "value/max".
	public Text valueText;

	public void UpdateValue(int value, int max)
	{
		fillImage.fillAmount = (float)value / max;
		valueText.text = value + "/" + max;
	}
}
