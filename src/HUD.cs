/*
 * Sets up the on-screen touch controls each time this HUD is enabled. Saved control positions are
 * restored, and both joysticks are told whether to snap to the finger based on the fixed-joystick
 * setting. The tutorial screen shows only on the first enable, because the flag is set right after
 * it appears.
 */
using UnityEngine;
using UnityEngine.UI;
using CnControls;

public class HUD : MonoBehaviour {

	public GameObject GrenadeButton;
	public GameObject MeleeButton;

	public GameObject LeftJS;
	public GameObject RightJS;

	public GameObject BlastButton;

	public GameObject TutorialScreen;

	void OnEnable()
	{
		RefreshUI();

		if (!SettingsManager.KnowsControls)
		{
			TutorialScreen.SetActive(true);
			SettingsManager.KnowsControls = true;
		}
		else
		{
			TutorialScreen.SetActive(false);
		}
	}

	public void RefreshUI()
	{
		// A zero vector counts as "nothing saved", so a control saved exactly at the local origin
		// keeps its default position.
		if (Saver.GetVector3("GrenadeButtonPosition2") != Vector3.zero)
			GrenadeButton.transform.localPosition = Saver.GetVector3("GrenadeButtonPosition2");

		if (Saver.GetVector3("GrenadeButtonPosition2") != Vector3.zero)
			BlastButton.transform.localPosition = Saver.GetVector3("GrenadeButtonPosition2");

		if (Saver.GetVector3("MeleeButtonPosition2") != Vector3.zero)
			MeleeButton.transform.localPosition = Saver.GetVector3("MeleeButtonPosition2");

		if (Saver.GetVector3("LeftJSPosition2") != Vector3.zero)
			LeftJS.transform.localPosition = Saver.GetVector3("LeftJSPosition2");

		if (Saver.GetVector3("RightJSPosition2") != Vector3.zero)
			RightJS.transform.localPosition = Saver.GetVector3("RightJSPosition2");

		// RefreshUI is public, so it can be called again after a settings change without
		// re-enabling the HUD.
		if (SettingsManager.FixedJoysticks)
		{
			LeftJS.GetComponent<SimpleJoystick>().SnapsToFinger = false;
			RightJS.GetComponent<SimpleJoystick>().SnapsToFinger = false;
		}
		else
		{
			LeftJS.GetComponent<SimpleJoystick>().SnapsToFinger = true;
			RightJS.GetComponent<SimpleJoystick>().SnapsToFinger = true;
		}
	}
}
