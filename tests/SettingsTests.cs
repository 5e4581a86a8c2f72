// Settings from the menu, the controls layout screen and the pause panel, and what the game does with them.
using System.Linq;
using CnControls;
using UnityEngine;
using UnityStandardAssets.Utility;
using Xunit;

public class SettingsTests : MatchTest
{
	/// <summary>
	/// Music reads the volume of the AudioSource on the AudioManager object, while the effects
	/// level is checked through AudioListener.volume.
	/// </summary>
	static float Music => AudioManager.Instance.GetComponent<AudioSource>().volume;
	/// <summary>
	/// The true argument includes inactive children, so the HUD's joysticks can be read even while
	/// the HUD object is hidden.
	/// </summary>
	static HUD Controls => HudManager.Instance.GetComponentInChildren<HUD>(true);

	[Fact]
	public void VolumeSlidersInTheMenuAndPausePanelSetMusicAndEffectsAndAreKept()
	{
		PastFirstStart();
		Run("click Settings", "slider MusicVolume 0.3", "slider SfxVolume 0.4");
		Assert.Equal(0.3f, Music);
		Assert.Contains("music menu0 volume 0.3", Screen);
		Assert.Equal(0.4f, AudioListener.volume);

		// Boot restarts the game, so both volumes must have been stored and not only held in
		// memory.
		Boot();
		Assert.Equal(0.3f, Music);
		Assert.Equal(0.4f, AudioListener.volume);
		StartOnlineMatch();
		Run("click Pause");
		// The pause panel's sliders open at the stored values, not at their defaults.
		Assert.Equal(0.3f, HudManager.Instance.musicVolumeSliderHud.value);
		Assert.Equal(0.4f, HudManager.Instance.sfxVolumeSliderHud.value);
		Run("slider MusicVolume 0.7", "slider SfxVolume 0.2");
		Assert.Equal(0.7f, Music);
		// In a match the music track is named after the map, and the volume set in the pause panel
		// applies to it.
		Assert.Contains("music " + MapManager.Instance.name + "Music0 volume 0.7", Screen);
		Assert.Equal(0.2f, AudioListener.volume);
		Assert.Equal(0.7f, SettingsManager.MusicVolume);
		Assert.Equal(0.2f, SettingsManager.SfxVolume);

		// The menu's settings show what was set in the match, so setting them back takes effect.
		Run("toggle ImpactParticles off", "click Leave Match", "click Yes", "wait 0.1", "click Settings", "slider MusicVolume 0.3", "toggle ImpactParticles on");
		Assert.Equal(0.3f, Music);
		Assert.True(SettingsManager.Instance.EnvironmentImpactParticles);
	}

	[Fact]
	public void CameraJoysticksSensitivityAndDraggedControlsTakeEffectInTheNextMatchAndRestorePutsThemBack()
	{
		PastFirstStart();
		Run("click Settings", "toggle MoveCameraWhileShooting off", "click Settings");
		Run("click Controls", "toggle FixedJoysticks on", "slider ShootSensitivity 0.3", "drag LeftJS 50 30");
		Assert.Contains("[Restore]", Screen);
		Run("click Close Controls");

		StartOnlineMatch();
		// With MoveCameraWhileShooting off, the SmoothFollow camera's target is the local player's
		// transform.
		Assert.Same(Player.LocalInstance.transform, Camera.main.GetComponent<SmoothFollow>().target);
		Assert.False(Controls.LeftJS.GetComponent<SimpleJoystick>().SnapsToFinger);
		Assert.False(Controls.RightJS.GetComponent<SimpleJoystick>().SnapsToFinger);
		// Dragging LeftJS by 50, 30 from its default of (-350, -200) puts it at (-300, -170).
		Assert.Equal(new Vector3(-300, -170, 0), Controls.LeftJS.transform.localPosition);
		// A push of 0.6 (0.36 squared) shoots above a sensitivity of 0.3 and not at the default 0.8.
		Assert.Equal(0.3f, PlayerInput.shootIfInputGreaterThan);
		Run("axis Horizontal2 0.6", "wait 0.5", "axis Horizontal2 0");
		// A HUD ammo count below a full magazine shows the gun fired.
		Assert.True(Player.LocalInstance.gunController.equippedGun.bulletsPerMag > int.Parse(HudManager.Instance.remainingAmmo.text));

		Run("click Pause", "click Leave Match", "click Yes", "wait 0.1", "click Controls", "click Restore");
		UNCDraggable leftJS = ControlsReposition.Instance.leftJS;
		// Restore puts the left stick back at its default and hides the Restore button again.
		Assert.Equal(new Vector3(-350, -200, 0), leftJS.transform.localPosition);
		Assert.DoesNotContain("[Restore]", Screen);
		Run("click Close Controls");
		StartOnlineMatch();
		Assert.Equal(new Vector3(-350, -200, 0), Controls.LeftJS.transform.localPosition);
	}

	[Fact]
	public void ImpactParticlesShowOnWallsOnlyWhenTurnedOn()
	{
		PastFirstStart();
		StartOnlineMatch();
		// Impacts counts active scene-root objects named Environment_BulletImpact.
		int Impacts() => UnityHost.SceneRoots.Count(g => g.name == "Environment_BulletImpact" && g.activeSelf);
		// The final one-second wait gives the shots time to reach a wall before impacts are
		// counted.
		Run("axis Horizontal2 -1", "wait 0.5", "axis Horizontal2 0", "wait 1");
		Assert.Equal(0, Impacts());
		Run("click Pause", "toggle ImpactParticles on", "click Resume");
		Run("axis Horizontal2 -1", "wait 0.5", "axis Horizontal2 0", "wait 1");
		Assert.True(Impacts() > 0);
		Assert.True(SettingsManager.Instance.EnvironmentImpactParticles);
	}
}
