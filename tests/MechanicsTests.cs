using UnityEngine;
using Xunit;

public class MechanicsTests : GameTest
{
	static Player Me => Player.LocalInstance;
	static Player Soldier(int i) => PlayersManager.GetPlayer("Soldier" + i);
	static HudManager Hud => HudManager.Instance;
	static (string, string, string) Gun => (Me.gunController.equippedGun.displayName, Hud.remainingAmmo.text, Hud.remainingMags.text);

	void StartMatch()
	{
		PastFirstStart();
		Run("click Carnage", "click Easy", "click Single Player", "wait 2");
	}

	/// <summary>Holds the right stick to the east for a moment: three rounds of the Galil-AR.</summary>
	void Fire(float seconds = 0.3f) => Run("axis Horizontal2 1", "wait " + seconds, "axis Horizontal2 0");

	/// <summary>Spawns a pickup as the host's PickupManager would, under the name of a free spawn point.</summary>
	static void Drop(string prefab, Vector3 at) => PickupManager.Instance.SpawnPickup(at, prefab, PickupManager.Instance.availableSpawnPts[0].name + " Pickup");

	[Fact]
	public void PlayerMovesSwitchesPicksUpReloadsThrowsAGrenadeAndMelees()
	{
		StartMatch();
		Vector3 start = Me.transform.position;
		Run("axis Vertical 1", "wait 0.5", "axis Vertical 0");
		Assert.InRange(Me.transform.position.z - start.z, 2, 3);
		Assert.Equal(start.x, Me.transform.position.x, 1);
		// Footsteps at about 5 m/s of the 6 m/s top: about 0.2 + 5/6 of the way to 1.
		Assert.InRange(Me.GetComponentInChildren<VelocityBasedAudio>().GetComponent<AudioSource>().volume, 0.8f, 0.9f);

		Run("press Switch");
		Assert.Equal(("P250", "12", "48"), Gun);
		Run("click Switch");
		Assert.Equal(("Galil-AR", "35", "105"), Gun);

		Me.health = 3;
		Drop("HealthPickup", Me.transform.position);
		Run("wait 0.1");
		Assert.Equal(10, (int)Me.health);
		Assert.Equal(1f, Hud.healthBar.fillImage.fillAmount);

		// In the south-west corner no soldier is within earshot of the shots.
		Me.transform.position = new Vector3(-17, 0, -17);
		Fire();
		Assert.Equal(("Galil-AR", "32", "105"), Gun);
		Run("click Reload", "wait 1");
		Assert.Equal(("Galil-AR", "32", "105"), Gun);
		Assert.True(Hud.rotateReloadSprite.enabled);
		Run("wait 1.6");
		Assert.Equal(("Galil-AR", "35", "102"), Gun);
		Assert.False(Hud.rotateReloadSprite.enabled);

		// An ammo pickup walked into refills the gun; a weapon pickup waits for the Pick Up button.
		Fire();
		Drop("AmmoPickup", Me.transform.position + new Vector3(0, 0, 3));
		Run("axis Vertical 1", "wait 0.8", "axis Vertical 0");
		Assert.Equal(("Galil-AR", "35", "105"), Gun);
		Drop("WeaponPickup", Me.transform.position);
		Run("wait 0.1");
		Assert.Contains("[Pick Up]", Screen);
		Run("press PickUp");
		Assert.Equal(("XM1014", "7", "28"), Gun);
		Assert.DoesNotContain("[Pick Up]", Screen);

		// The grenade flies ahead and goes off after its fuse: a soldier beside it is hurt, one further off (out of
		// sight of the player, who walked back) hears it.
		Run("press Grenade");
		Assert.Equal(("7", 19), (Hud.throwableAmmoText.text, SettingsManager.GRENADES));
		Run("wait 1", "axis Vertical -1", "wait 1.2", "axis Vertical 0");
		Vector3 blast = Active<GrenadeExplode>().transform.position;
		Assert.InRange(blast.z - Me.transform.position.z, 10, 25);
		Soldier(1).transform.position = new Vector3(blast.x + 1.5f, 0, blast.z);
		Soldier(2).transform.position = new Vector3(blast.x, 0, blast.z + 7);
		Run("wait 0.4");
		Assert.Null(Active<GrenadeExplode>());
		Assert.InRange((int)Soldier(1).health, 1, 9);
		Assert.Equal(10, (int)Soldier(2).health);
		Run("wait 5"); // the first sighting's alert slows the game meanwhile
		Assert.Equal(AI.EnemyStates.HEARDPLAYER, Soldier(2).GetComponent<AI>().currentState);

		// One swing hits a soldier in front of the player once.
		Soldier(3).transform.position = Me.transform.position + Me.transform.forward * 1.3f;
		Run("press Melee", "wait 1.2");
		Assert.Equal(6, (int)Soldier(3).health);

		// The soldier knocked down by the blast landed a few metres off, inside the map, and stood up there.
		Assert.InRange(Vector3.Distance(Soldier(1).transform.position, new Vector3(blast.x + 1.5f, 0, blast.z)), 0.5f, 4);
		Assert.InRange(Soldier(1).transform.position.y, -0.1f, 0.1f);

		// The next grenade, from the pool, flies as aimed; the player beside it is thrown a few metres, gets
		// up there, and shoots from the hand again.
		Run("axis Vertical 0.3", "wait 0.2", "axis Vertical 0", "press Grenade", "wait 1.5");
		Vector3 second = Active<GrenadeExplode>().transform.position;
		Assert.InRange(second.z - Me.transform.position.z, 6, 10);
		Assert.InRange(second.y, 0, 0.5f);
		Me.health = 100; // so that the soldiers' shots meanwhile do not kill him
		Me.transform.position = second + new Vector3(0, -second.y, -1.5f);
		Run("wait 6");
		Assert.InRange(Vector3.Distance(Me.transform.position, second), 2, 6);
		Assert.False(Me.CannotMove);
		Assert.InRange(Me.gunController.equippedGun.bulletSpawnPosition.position.y - Me.transform.position.y, 1, 2);

		// Each gun keeps its rounds when switched away and back.
		Me.transform.position = new Vector3(15, 0, 15);
		Run("click Switch");
		Fire();
		(string, string, string) shot = Gun;
		Run("click Switch", "click Switch");
		Assert.Equal(shot, Gun);
		Assert.Equal(("P250", "11", "48"), shot);
	}

	[Fact]
	public void ShotsAreRefusedWhileReloadingOrInsideAWallAndC4WaitsForTheBlastButton()
	{
		SettingsManager.Throwable = ThrowableController.ThrowableType.C4;
		StartMatch();
		Me.transform.position = new Vector3(-17, 0, -17);
		Run("click Reload");
		Assert.False(Hud.rotateReloadSprite.enabled);

		Fire();
		Run("click Reload");
		Fire(2.3f);
		Assert.Equal(("Galil-AR", "32", "105"), Gun);
		Run("wait 0.3");
		Assert.Equal(("Galil-AR", "35", "102"), Gun);

		// Facing the west wall from up close puts the muzzle inside it; a step back frees it.
		Me.transform.position = new Vector3(-19.3f, 0, -17);
		Run("axis Horizontal2 -0.5", "wait 0.3");
		string rounds = Hud.remainingAmmo.text;
		Run("axis Horizontal2 -1", "wait 0.5", "axis Horizontal2 0");
		Assert.Equal(rounds, Hud.remainingAmmo.text);
		Me.transform.position = new Vector3(-16, 0, -17);
		Run("axis Horizontal2 -1", "wait 0.3", "axis Horizontal2 0");
		Assert.NotEqual(rounds, Hud.remainingAmmo.text);

		// A charge thrown north lies still until the Blast button sets it off.
		Assert.Equal("8", Hud.throwableAmmoText.text);
		Assert.DoesNotContain("[Blast]", Screen);
		Run("axis Vertical 0.3", "wait 0.2", "axis Vertical 0", "press Grenade", "wait 3");
		Assert.Equal(("7", 9), (Hud.throwableAmmoText.text, SettingsManager.C4s));
		Assert.Contains("[Blast]", Screen);
		Vector3 c4 = Active<C4Explode>().transform.position;
		Soldier(1).transform.position = new Vector3(c4.x + 1.5f, 0, c4.z);
		Run("click Blast", "wait 0.1");
		Assert.Null(Active<C4Explode>());
		Assert.InRange((int)Soldier(1).health, 1, 9);
		Assert.DoesNotContain("[Blast]", Screen);
	}
}
