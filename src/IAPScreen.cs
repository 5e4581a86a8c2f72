using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Black Gold store. Its buttons call IAPManager.Instance.BuyBGold500() and the like directly.
/// </summary>
public class IAPScreen : MonoBehaviour
{
	public static IAPScreen Instance;

	public Text blackGoldAmount;

	void OnEnable()
	{
		if (Instance == null)
			Instance = this;
		RefreshUI();
	}

	public void RefreshUI()
	{
		blackGoldAmount.text = SettingsManager.BGOLD.ToString();
	}
}
