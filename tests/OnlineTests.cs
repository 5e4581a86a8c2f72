// Online play over the Google Play stand-in, where a room holds only the local user; and the base of
// the tests that play such a match.
using System;
using System.Linq;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using Xunit;

public abstract class MatchTest : GameTest
{
	/// <summary>Signs in and plays a quick match of that type from the menu through both votes to its start.</summary>
	protected void StartOnlineMatch(string type = "Deathmatch")
	{
		// No vote is cast, so both vote timers run out. The 10.5 s covers the 5 s and 5.5 s waits
		// that the Team Deathmatch test steps through around its own votes.
		Run("click Sign In", "click " + type, "click Quick Match", "wait 10.5");
		Assert.True(MatchManager.Instance.matchRunning, Screen);
	}

	protected static void WaitUntil(Func<bool> done, float seconds)
	{
		// Steps one HostConsole.Step at a time until done or the time is spent. The final check
		// shows Screen, so a timeout fails the test instead of returning quietly.
		for (float t = 0; t < seconds && !done(); t += HostConsole.Step)
			HostConsole.Wait(HostConsole.Step);
		Assert.True(done(), Screen);
	}

	/// <summary>Holds the left stick towards the point until the local player stands there.</summary>
	protected static void WalkTo(float x, float z)
	{
		// The walk is capped at 600 steps, so an unreachable point ends it instead of hanging. The
		// caller has to check where the player ended up.
		for (int i = 0; i < 600; i++)
		{
			Vector3 d = new Vector3(x, 0, z) - Player.LocalInstance.transform.position;
			// Height is ignored, so standing above or below the point counts as arriving.
			d.y = 0;
			if (d.magnitude < 0.3f)
				break;
			// Beyond 1 m the stick is pushed at full length. Within 1 m the push shrinks with the
			// distance, for example 0.5 at half a metre, so the player slows down near the point.
			d = d.magnitude > 1 ? d.normalized : d;
			UnityHost.SetAxis("Horizontal", d.x);
			UnityHost.SetAxis("Vertical", d.z);
			HostConsole.Wait(HostConsole.Step);
		}
		// The axes are released and one more step is run, so the zero input takes effect before
		// the caller goes on.
		UnityHost.SetAxis("Horizontal", 0);
		UnityHost.SetAxis("Vertical", 0);
		HostConsole.Wait(HostConsole.Step);
	}
}

public class OnlineTests : MatchTest
{
	[Fact]
	public void QuickMatchVotesLoadsTheChoiceRespawnsAfterAFallAndEndsWithRewardsAndTheNextRoundCountdown()
	{
		PastFirstStart();
		Run("click Sign In", "click Team Deathmatch", "click Quick Match", "click Villa Vote");
		// The Villa vote is counted at once on the vote screen.
		Assert.Contains("Villa: Villa  1 Votes", Screen);
		Run("wait 5", "click 5 Minutes Vote", "wait 5.5");
		Assert.True(MatchManager.Instance.matchRunning);
		Assert.Equal("Villa", MapManager.Instance.name);
		Assert.Equal("5:00", HudManager.Instance.topMiddleText.text);

		// Off the east edge, where the floor ends between the walls.
		Player me = Player.LocalInstance;
		// Holds east until the fall kills the player, for at most 12 s.
		UnityHost.SetAxis("Horizontal", 1);
		WaitUntil(() => me.dead, 12);
		UnityHost.SetAxis("Horizontal", 0);
		Run("wait 5");
		Assert.Contains("Respawning in", Screen);
		// Half a second before the respawn time, counted from when the death was seen, the player
		// is still dead. A second later the player is alive, at full health and exactly on a spawn
		// point.
		Run("wait " + (GameManager.Instance.multiplayerRespawnTime - 5.5f));
		Assert.True(me.dead);
		Run("wait 1");
		Assert.False(me.dead);
		Assert.Equal(10, (int)me.health);
		Assert.Contains(PlayersManager.Instance.spawnPoints, p => p.position == me.transform.position);

		// The 5:00 round chosen above is left to run out, within up to 300 s of steps.
		WaitUntil(() => !MatchManager.Instance.matchRunning, 300);
		Assert.Equal("Issa Draw!!! Best Player is Player", HudManager.Instance.commonHeaderText.text);
		Assert.Contains("Online Kill Bonus = 100 XP, 100 Black Gold", HudManager.Instance.rewardsDescriptionText.text);
		Assert.Equal(300, SettingsManager.XP);
		Assert.Equal(300, SettingsManager.BGOLD);
		Assert.Contains("Starting | next | round | in | 15", Screen);

		// Waiting 16 s passes the 15 s countdown, and after Exit no new map vote must start.
		Run("click Exit", "wait 16");
		Assert.Contains("[Single Player]", Screen);
		Assert.DoesNotContain("Vote for a map", Screen);
		Assert.False(HudManager.Instance.wholeRoundEndingScreen.activeInHierarchy);
	}

	[Fact]
	public void CoopSoldiersAreArmedFightBackAndDieToTheHostsShots()
	{
		PastFirstStart();
		Run("click Medium");
		StartOnlineMatch("Co-op");
		// Medium was picked before the match. The co-op room then holds three soldiers, each
		// registered in PlayersManager under its own key and armed.
		Assert.Equal(3, AIController.aiPlayers.Count);
		Assert.All(AIController.aiPlayers, ai => Assert.True(PlayersManager.players[ai.Key] == ai.Value && ai.Value.gunController.equippedGun != null));

		// This room's only player is its host, which takes its own hits on a soldier; the soldiers' shots hurt it.
		Player soldier = AIController.aiPlayers["Soldier1"], me = Player.LocalInstance;
		// Each step puts the player 5 m south of the soldier and aims the right stick from the
		// muzzle to the soldier on the ground plane, so the aim follows the soldier as it moves.
		WaitUntil(() =>
		{
			me.transform.position = soldier.transform.position + new Vector3(0, 0, -5);
			Vector3 d = soldier.transform.position - me.gunController.equippedGun.bulletSpawnPosition.position;
			d = new Vector3(d.x, 0, d.z).normalized;
			UnityHost.SetAxis("Horizontal2", d.x);
			UnityHost.SetAxis("Vertical2", d.z);
			return soldier.dead;
		}, 10);
		UnityHost.SetAxis("Horizontal2", 0);
		UnityHost.SetAxis("Vertical2", 0);
		// After the kill, the soldiers' return fire must hurt the player within 30 s.
		WaitUntil(() => me.health < 10, 30);
		Assert.True(soldier.dead && me.health < 10, me.health + Screen);
		Assert.Contains("Player  [Galil-AR]  Soldier1", Screen);
		// At about 5 m the kill can fall on either side of the close/normal threshold, so either
		// kind may be counted, but the sum must be exactly one.
		Assert.Equal(1, MatchManager.Instance.thisMatchScore.closeKills + MatchManager.Instance.thisMatchScore.normalKills);
	}

	[Fact]
	public void CoopHostsC4HurtsASoldier()
	{
		PastFirstStart();
		SettingsManager.Throwable = ThrowableController.ThrowableType.C4;
		StartOnlineMatch("Co-op");
		// Because C4 was chosen before the match, the throw button lays a charge, which waits for
		// Blast.
		Run("press Grenade", "wait 3");
		Player soldier = AIController.aiPlayers["Soldier1"];
		Vector3 c4 = Active<C4Explode>().transform.position;
		soldier.transform.position = new Vector3(c4.x + 1.5f, 0, c4.z);
		Run("click Blast", "wait 0.1");
		// 0 is allowed, since the charge may kill the soldier outright.
		Assert.InRange((int)soldier.health, 0, 9);
	}

	[Fact]
	public void CoopHostsGrenadeAndMeleeHurtSoldiers()
	{
		PastFirstStart();
		StartOnlineMatch("Co-op");
		Player me = Player.LocalInstance, first = AIController.aiPlayers["Soldier1"], second = AIController.aiPlayers["Soldier2"];
		Run("press Grenade");
		// The grenade may take a few steps to appear.
		WaitUntil(() => Active<GrenadeExplode>() != null, 3);
		Transform grenade = Active<GrenadeExplode>().transform;
		// The soldier is moved beside the grenade on every step, because the grenade is still
		// moving, until the grenade object goes inactive.
		WaitUntil(() =>
		{
			first.transform.position = new Vector3(grenade.position.x + 1.5f, 0, grenade.position.z);
			return !grenade.gameObject.activeSelf;
		}, 6);
		Assert.InRange((int)first.health, 0, 9);
		second.transform.position = me.transform.position + me.transform.forward * 1.3f;
		Run("press Melee", "wait 1.2");
		// One swing takes the second soldier from 10 health to 6.
		Assert.Equal(6, (int)second.health);
	}

	[Fact]
	public void APlayerJoiningAFullScoreboardGetsARowOfItsOwn()
	{
		PastFirstStart();
		StartOnlineMatch();
		HudManager hud = HudManager.Instance;
		// Scores of 700, 600 and so on down to 100 fill seven rows. P8 then joins at 650, and P7
		// is entered again at 150.
		for (int i = 1; i <= 7; i++)
			hud.AddScoreEntry("p" + i, "P" + i, 0, 800 - 100 * i, 0, 1);
		hud.AddScoreEntry("p8", "P8", 0, 650, 0, 1);
		hud.AddScoreEntry("p7", "P7", 0, 150, 0, 1);
		Assert.Equal(new[] { "P1", "P8", "P2", "P3", "P4", "P5", "P7" }, hud.normalList.Cast<Transform>().Select(t => t.GetComponent<ScoresListItem>().nameText.text));
	}

	[Fact]
	public void InviteNeedsASignedInUserAndThenOpensTheMapVoteAndTheInboxHasNoInvitation()
	{
		PastFirstStart();
		Run("click Invite");
		Assert.Contains("You need to be logged in to play online.", Screen);
		Run("click OK", "click Inbox");
		Assert.Contains("Could not connect to a Google Play room.", Screen);
		// Once signed in, Invite goes to the map vote.
		Run("click OK", "click Sign In", "click Invite");
		Assert.Contains("Vote for a map", Screen);

		// A sign-in is kept: the game signs in again when it starts. No invitation comes without a server.
		Boot();
		Run("click Inbox");
		Assert.Contains("Could not connect to a Google Play room.", Screen);
		Run("click OK", "click Invite");
		Assert.Contains("Vote for a map", Screen);
	}

	[Fact]
	public void EveryoneLeavingEndsOnlyARunningRoundAndTheNextRoundFollowsTheCountdown()
	{
		PastFirstStart();
		// A participant built by hand with the Left status, since the room has no other player of
		// its own.
		Participant other = new Participant("Other", "p_other", Participant.ParticipantStatus.Left, null, false);
		Run("click Sign In");
		// A player leaving outside a round brings up no Everyone Left window.
		GooglePlayConnection.Instance.OnParticipantLeft(other);
		Assert.DoesNotContain("Everyone Left", Screen);

		StartOnlineMatch();
		// During a round, losing the other peer ends the round with that window and shows the
		// round's result.
		GooglePlayConnection.Instance.OnPeersDisconnected(new[] { other.ParticipantId });
		Assert.Contains("Every other player left.", Screen);
		Run("click OK");
		Assert.False(MatchManager.Instance.matchRunning);
		Assert.Contains("Best Player is Player", HudManager.Instance.commonHeaderText.text);
		// 15.5 s covers the 15 s countdown, after which the next round's map vote opens.
		Run("wait 15.5");
		Assert.Contains("Vote for a map", Screen);

		// Leaving the round that followed leaves its room.
		Run("wait 11", "click Pause", "click Leave Match", "click Yes");
		Assert.Null(GooglePlayGames.PlayGamesPlatform.Instance.RealTime.GetSelf());
		Assert.False(MatchManager.Instance.matchRunning);

		// Exit during the next round's vote: no match loads afterwards.
		StartOnlineMatch();
		GooglePlayConnection.Instance.OnPeersDisconnected(new[] { other.ParticipantId });
		// This time Exit is clicked on the vote that follows the countdown. The 11 s after it
		// would cover both votes, yet no match runs.
		Run("click OK", "wait 15.5", "click Exit", "wait 11");
		Assert.False(MatchManager.Instance.matchRunning);
		Assert.Contains("[Single Player]", Screen);
		Assert.DoesNotContain("Connecting", Screen);
	}
}
