/*
 * Plays single-player Carnage matches against three AI soldiers and checks winning, losing,
 * rewards, restarts and falling off the map. StartMatch sets XP and the AK-47 as primary before
 * clicking into the match, so each test starts from known values. ShootDead aims the right stick
 * at a soldier from the gun's muzzle on each host step, and AssertFreshEnemies checks that all
 * three soldiers are alive at a given health with a P250. Kills come either from direct hit calls
 * or from real shooting, and rewards are read from the end screen and from SettingsManager.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SinglePlayerTests : GameTest
{
	static Player Me => Player.LocalInstance;
	/// <summary>
	/// Soldiers are looked up by name, as Soldier1 to Soldier3.
	/// </summary>
	static Player Soldier(int i) => PlayersManager.GetPlayer("Soldier" + i);

	void StartMatch(string difficulty, int xp = 0)
	{
		PastFirstStart();
		SettingsManager.XP = xp;
		SettingsManager.PrimaryWeapon = "AK-47";
		// The two-second wait gives the match time to start before the tests act on it.
		Run("click Carnage", "click " + difficulty, "click Single Player", "wait 2");
	}

	/// <summary>Stands the player a few metres from the soldier and holds the right stick on it, from the muzzle, until it dies.</summary>
	static void ShootDead(Player target, float metres)
	{
		Me.transform.position = target.transform.position + new Vector3(-metres, 0, 0);
		// At most 150 steps are taken, so a missed target ends the loop and fails the caller's
		// assertion instead of hanging; the loop stops early once the target is dead.
		for (int i = 0; i < 150 && !target.dead; i++)
		{
			Vector3 d = target.transform.position - Me.gunController.equippedGun.bulletSpawnPosition.position;
			// Height is dropped and the vector normalised, so the stick is pushed fully toward the
			// target on the ground plane; a target straight along +x gives Horizontal2 1 and
			// Vertical2 0.
			d.y = 0;
			d.Normalize();
			UnityHost.SetAxis("Horizontal2", d.x);
			UnityHost.SetAxis("Vertical2", d.z);
			HostConsole.Wait(HostConsole.Step);
		}
		// Releasing both axes stops the shooting.
		UnityHost.SetAxis("Horizontal2", 0);
		UnityHost.SetAxis("Vertical2", 0);
	}

	static void AssertFreshEnemies(int health)
	{
		Assert.Equal(3, AIController.aiPlayers.Count);
		// Each soldier is formatted as "alive <health> <gun>", so one comparison shows which part
		// differs; ?. gives an empty gun name if none is equipped.
		Assert.All(AIController.aiPlayers.Values, ai => Assert.Equal("alive " + health + " P250", (ai.dead ? "dead " : "alive ") + (int)ai.health + " " + ai.gunController.equippedGun?.displayName));
		Assert.Contains("3 left", Screen);
	}

	[Fact]
	public void WinningAgainstEverySoldierPaysRewardsAndDoubleGoldThenBackToMenu()
	{
		StartMatch("Realistic", 100);
		Assert.Equal("Carnage", SceneManager.GetActiveScene().name);
		Assert.Equal("AK-47", Me.gunController.equippedGun.displayName);
		Assert.Equal(10, (int)Me.health);
		AssertFreshEnemies(15);

		// The direct bullet hit is paid as a long-distance kill, the melee hit as a melee kill,
		// and ShootDead from 3 m as a close kill.
		Soldier(1).TakeBulletHit(Me.name, 100, Soldier(1).transform.position);
		Soldier(2).TakeMeleeHit(Me.name, 100);
		Assert.Contains("1 left", Screen);
		ShootDead(Soldier(3), 3);
		Assert.True(Soldier(3).dead);
		Assert.False(Me.dead);
		Run("wait 5");
		string screen = Screen;
		Assert.Contains("You WON in", screen);
		// 150 + 200 + 200 + 200 = 750 XP on top of the starting 100 gives 850, and the black gold
		// earned is also 750.
		Assert.Contains("Rewards: 1 X Close Kills = 150 XP | 1 X Long Distance Kills = 200 XP | 1 X Melee Kills = 200 XP | Realistic Difficulty Bonus = 200 XP, 200 Black Gold | Black Gold Earned = 750", screen);
		Assert.DoesNotContain("[Play With Shotgun]", screen);
		Assert.Equal((850, 750), (SettingsManager.XP, SettingsManager.BGOLD));

		// Doubling adds another 750, making 1500, and the button is removed so it works only once.
		Run("click Double Black Gold");
		Assert.Equal(1500, SettingsManager.BGOLD);
		Assert.Contains("Bonus Black Gold = 750", Screen);
		Assert.DoesNotContain("[Double Black Gold]", Screen);

		Run("click Main Menu", "wait 0.2");
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
		Assert.Contains("[Single Player]", Screen);
		Assert.DoesNotContain("player ", Screen);
		Assert.False(MatchManager.Instance.matchRunning);
		Assert.Contains("menu", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void LossOffersAShotgunRetryAndPlayAgainResetsTheEnemies()
	{
		StartMatch("Realistic");
		Soldier(1).TakeBulletHit(Me.name, 100, Soldier(1).transform.position);
		// Soldier2 kills the local player, ending the match in a loss.
		Me.TakeBulletHit("Soldier2", 100, Me.transform.position);
		Run("wait 5");
		string screen = Screen;
		Assert.Contains("You were KILLED!!!", screen);
		// Only the long-distance kill pays: 200 XP and 200 black gold.
		Assert.Contains("Rewards: 1 X Long Distance Kills = 200 XP | Black Gold Earned = 200", screen);
		Assert.Contains("SinglePlayerButtons: [Play Again]  [Play With Shotgun]  [Main Menu]", screen);
		Assert.Equal((200, 200), (SettingsManager.XP, SettingsManager.BGOLD));

		Run("click Play With Shotgun", "wait 0.2");
		AssertFreshEnemies(15);
		// Each soldier is back within 1 m of its initial position.
		Assert.All(AIController.aiPlayers.Values, ai => Assert.InRange(Vector3.Distance(ai.transform.position, ai.GetComponent<AI>().initialPosition), 0, 1));
		Assert.Equal("XM1014", Me.gunController.equippedGun.displayName);
		Assert.Equal((10, false), ((int)Me.health, Me.dead));
		// The skeleton is back in its pose: shots leave from the hand and hit the soldier aimed at.
		Assert.InRange(Me.gunController.equippedGun.bulletSpawnPosition.position.y, 1, 2);
		ShootDead(Soldier(1), 4);
		Assert.True(Soldier(1).dead);
		Assert.DoesNotContain("KILLED", Screen);
		Assert.True(MatchManager.Instance.matchRunning);

		Soldier(3).TakeBulletHit(Me.name, 100, Soldier(3).transform.position);
		Me.TakeBulletHit("Soldier2", 100, Me.transform.position);
		Run("wait 5", "click Play Again", "wait 0.2");
		AssertFreshEnemies(15);
		// Play Again brings back the chosen AK-47; the shotgun comes only from Play With Shotgun.
		Assert.Equal("AK-47", Me.gunController.equippedGun.displayName);
	}

	[Fact]
	public void ASoldierRestartedWithThePlayerInSightGoesIntoCombat()
	{
		StartMatch("Easy");
		AI soldier = Soldier(1).GetComponent<AI>();
		// Standing 6 m along -z from soldier 1's start and resetting the AIs puts that soldier in
		// COMBAT, while soldier 2 stays IDLE.
		Me.transform.position = soldier.initialPosition + new Vector3(0, 0, -6);
		AIController.Instance.ResetAIs(); // as Play Again restarts them
		Assert.Equal(AI.EnemyStates.COMBAT, soldier.currentState);
		Assert.Equal(AI.EnemyStates.IDLE, Soldier(2).GetComponent<AI>().currentState);
	}

	[Fact]
	public void ASoldierFallingOffTheEastEdgeDiesAndCountsAsGoneForTheWin()
	{
		StartMatch("Easy");
		// x = 22 is past the east edge; within 5 s the soldier is dead and no longer counted among
		// those left.
		Soldier(3).transform.position = new Vector3(22, 0, 0);
		Run("wait 5");
		Assert.True(Soldier(3).dead);
		Assert.Contains("2 left", Screen);
		Soldier(1).TakeBulletHit(Me.name, 100, Soldier(1).transform.position);
		Soldier(2).TakeMeleeHit(Me.name, 100);
		Run("wait 5");
		Assert.Contains("You WON in", Screen);
		// Only the two direct hits are paid, 200 + 200 = 400 black gold, with no difficulty bonus
		// on Easy.
		Assert.Contains("Rewards: 1 X Long Distance Kills = 200 XP | 1 X Melee Kills = 200 XP | Black Gold Earned = 400", Screen);
	}

	[Fact]
	public void WalkingOffTheEastEdgeFallsToDeathWithoutAKill()
	{
		StartMatch("Easy");
		// Starting at x = 17 and holding east for 2 s carries the player over the edge, where
		// CannotMove turns true.
		Me.transform.position = new Vector3(17, 0, 0);
		Run("axis Horizontal 1", "wait 2");
		Assert.True(Me.CannotMove);
		Run("axis Horizontal 0", "wait 8"); // a soldier's first sighting slows the game meanwhile
		Assert.True(Me.dead);
		Assert.Contains("You were KILLED!!!", Screen);
		Assert.Contains("Black Gold Earned = 0", Screen);
		// No kill was made, so no XP or black gold is paid and all three soldiers stay alive.
		Assert.Equal((0, 0), (SettingsManager.XP, SettingsManager.BGOLD));
		Assert.Equal(3, AIController.aiPlayers.Values.Count(ai => !ai.dead));
	}
}
