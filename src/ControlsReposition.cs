using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The controls layout screen. Each control is dragged to a new place (UNCDraggable saves it under
/// its Key, which HUD.RefreshUI reads) or put back by RestoreDefaults.
/// </summary>
public class ControlsReposition : MonoBehaviour
{
	public static ControlsReposition Instance;

	public UNCDraggable grenadeButton, meleeButton, leftJS, rightJS;
	public Toggle fixedJoysticksToggle;
	public Slider shootSensitivitySlider;
	// Shown while the layout differs from the default.
	public GameObject restoreButton;

	static readonly string[] keys = { "GrenadeButtonPosition2", "MeleeButtonPosition2", "LeftJSPosition2", "RightJSPosition2" };
	UNCDraggable[] draggables;
	Vector3[] defaultPositions;

	void OnEnable()
	{
		if (Instance == null)
			Instance = this;

		// The places the screen was built with are the defaults, taken before any saved place moves them.
		if (defaultPositions == null)
		{
			draggables = new UNCDraggable[] { grenadeButton, meleeButton, leftJS, rightJS };
			defaultPositions = new Vector3[draggables.Length];
			for (int i = 0; i < draggables.Length; i++)
			{
				draggables[i].Key = keys[i];
				defaultPositions[i] = draggables[i].transform.localPosition;
			}
		}

		// Zero means nothing saved, as in HUD.RefreshUI.
		bool moved = false;
		for (int i = 0; i < draggables.Length; i++)
		{
			Vector3 saved = Saver.GetVector3(keys[i]);
			if (saved != Vector3.zero)
			{
				draggables[i].transform.localPosition = saved;
				moved |= saved != defaultPositions[i];
			}
		}
		restoreButton.SetActive(moved);

		fixedJoysticksToggle.isOn = SettingsManager.FixedJoysticks;
		shootSensitivitySlider.value = Saver.GetFloat("ShootSensitivity2", 0.8f);
	}

	public void SetDirty()
	{
		restoreButton.SetActive(true);
	}

	public void ToggleFixedJoysticks(bool value)
	{
		SettingsManager.FixedJoysticks = value;
	}

	public void OnShootSensitivityChanged(float value)
	{
		Saver.SaveFloat("ShootSensitivity2", value);
	}

	// The default places are saved (not zero, which HUD.RefreshUI reads as "leave it where it is"),
	// so the HUD's controls go back too.
	public void RestoreDefaults()
	{
		for (int i = 0; i < draggables.Length; i++)
		{
			draggables[i].transform.localPosition = defaultPositions[i];
			Saver.SaveVector3(keys[i], defaultPositions[i]);
		}
		restoreButton.SetActive(false);
	}
}
