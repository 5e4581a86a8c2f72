/*
 * Checks that kills score XP by kind while a fall only counts a death, and that the round's
 * rewards lift the player's rank. Also checks that the kill kind follows distance thresholds, and
 * that Saver restores progress from its JSON, with keys missing from it falling back to defaults.
 * Each test drives MatchManager or Saver directly and reads the result off the HUD, the screen
 * text or SettingsManager.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using KillType = MatchManager.KillType;

public class ScoringTests : GameTest
{
	[Fact]
	public void KillsScoreByTypeAFallOnlyCountsADeathAndTheRewardsReachTheNextRank()
	{
		PastFirstStart();
		SettingsManager.XP = 400;
		Run("click Carnage", "click Easy", "click Single Player", "wait 2");
		MatchManager match = MatchManager.Instance;
		string me = PlayersManager.localPlayerId;
		// A fall onto oneself adds no XP, so the count stays at 0.
		match.AddPlayerKilledScore(me, me, KillType.FELLDOWN);
		Assert.Equal(999, match.WinningTeam());
		Assert.Equal("0", HudManager.Instance.xpCountText.text);
		foreach (var (victim, type) in new[] { ("Soldier1", KillType.CLOSEKILL), ("Soldier2", KillType.NORMALKILL), ("Soldier3", KillType.LONGKILL), ("Soldier1", KillType.MELEEKILL), ("Soldier2", KillType.EXPLOSIONKILL) })
			match.AddPlayerKilledScore(me, victim, type);
		MatchManager.ThisMatchScores s = match.thisMatchScore;
		Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { s.closeKills, s.normalKills, s.longDistanceKills, s.killsWithMelee, s.killsWithGrenade });
		// 150 + 100 + 200 + 200 + 150 = 800, the per-kind rewards listed on the round-end screen.
		Assert.Equal("800", HudManager.Instance.xpCountText.text);

		match.RoundComplete();
		Run("wait 4");
		// Four seconds into the end screen the rank still reads 1 Recruit. By seven seconds the
		// 800 earned has lifted XP from 400 to 1200, giving rank 2 Private with the next rank at
		// 1500.
		Assert.Contains("Black Gold Earned = 800  1  Recruit", Screen);
		Run("wait 3");
		string screen = Screen;
		Assert.Contains("Rewards: 1 X Close Kills = 150 XP | 1 X Long Distance Kills = 200 XP | 1 X Normal Kills = 100 XP | 1 X Melee Kills = 200 XP | 1 X Explosive Kills = 150 XP | Black Gold Earned = 800  2  Private  1200XP  1500XP", screen);
		Assert.Equal((1200, 800), (SettingsManager.XP, SettingsManager.BGOLD));
	}

	[Fact]
	public void KillTypeFollowsTheDistanceThresholds()
	{
		MatchManager match = MatchManager.Instance;
		// Distances below 5 are close kills, 5 to 20 inclusive are normal, and above 20 are long.
		Assert.Equal(new[] { KillType.CLOSEKILL, KillType.NORMALKILL, KillType.NORMALKILL, KillType.LONGKILL },
			new[] { 4.99f, 5f, 20f, 20.01f }.Select(match.GetKillTypeByDistance));
	}

	[Fact]
	public void SaverReloadsProgressFromItsJsonAndAnOlderSaveKeepsDefaults()
	{
		PastFirstStart();
		(SettingsManager.XP, SettingsManager.BGOLD, SettingsManager.GRENADES, SettingsManager.C4s) = (1234, 567, 7, 3);
		Saver.SaveList("weapons2", new List<string> { "AK-47", "C4" });
		// A snapshot of the whole save, taken before the next load overwrites it.
		string json = Saver.GetJsonData();

		// A save holding only xp resets the rest: 0 black gold, 20 grenades, 10 C4s and no AK-47
		// bought.
		Saver.SaveFromJson("{\"xp\":900}");
		Assert.Equal((900, 0, 20, 10), (SettingsManager.XP, SettingsManager.BGOLD, SettingsManager.GRENADES, SettingsManager.C4s));
		Assert.False(GunDatabase.Instance.isPurchased("AK-47"));

		Saver.SaveFromJson(json);
		Assert.True(GunDatabase.Instance.isPurchased("AK-47"));
		Assert.True(GunDatabase.Instance.isPurchased(ThrowableController.ThrowableType.C4));
		// Boot reloads from the stored save, which holds the restored values and the current save
		// version.
		Boot();
		Assert.Equal((1234, 567, 7, 3), (SettingsManager.XP, SettingsManager.BGOLD, SettingsManager.GRENADES, SettingsManager.C4s));
		Assert.Equal(GameManager.Instance.CompatibleSaveVersion, Saver.GetInt("saveVersion", 0));
		Assert.True(GunDatabase.Instance.isPurchased("AK-47"));
	}
}
