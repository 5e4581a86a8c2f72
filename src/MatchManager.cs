using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The running match: its type, clock and end, and the kills, deaths and XP of each player and
/// team. Lives with the main-menu managers.
/// </summary>
public class MatchManager : MonoBehaviour {
	// GameManager turns the position into the room's variant, so keep this order.
	public enum MatchType { DM, TDM, COOP, CTA }
	public enum KillType { NORMALKILL, CLOSEKILL, LONGKILL, MELEEKILL, EXPLOSIONKILL, FELLDOWN }

	[System.Serializable]
	public class ThisMatchScores {
		public int matchStartXP, closeKills, longDistanceKills, normalKills, killsWithMelee, killsWithGrenade;
	}

	public static MatchManager Instance;

	public static System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch ();
	public static bool ProceedToNextRound;

	public static int XPCloseKill = 150, XPFarKill = 200, XPNormalKill = 100, XPMeleeKill = 200, XPExplosionKill = 150;
	public static int XPWinningTeam = 300, XPBestPlayer = 200;

	[Header("Kill Distances")]
	public float closeKillDistance = 5;
	public float longKillDistance = 20;

	public ThisMatchScores thisMatchScore = new ThisMatchScores ();
	public bool matchRunning;
	public MatchType currentMatchType;

	Dictionary<string, int> kills = new Dictionary<string, int> ();
	Dictionary<string, int> deaths = new Dictionary<string, int> ();
	Dictionary<string, int> xp = new Dictionary<string, int> ();
	Dictionary<int, int> teamKills = new Dictionary<int, int> ();

	void OnEnable()
	{
		if (Instance == null) {
			Instance = this;
		}
	}

	public void StartMatch(MatchType type, int seconds, bool freshMap)
	{
		currentMatchType = type;
		thisMatchScore = new ThisMatchScores { matchStartXP = SettingsManager.XP };
		kills.Clear ();
		deaths.Clear ();
		xp.Clear ();
		teamKills.Clear ();

		HudManager.Instance.ClearUIForNewMatch ();

		if (freshMap) {
			FlagControl.Instance.MyStart (type == MatchType.CTA);
			PickupManager.Instance.MyStart ();
		}

		// The only coroutine here is the countdown.
		StopAllCoroutines ();
		timer.Reset ();
		timer.Start ();
		matchRunning = true;

		if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer) {
			HudManager.Instance.SetRemainingEnemies (EnemiesLeft ());
		} else {
			StartCoroutine (Countdown (seconds));
		}
	}

	IEnumerator Countdown(int seconds)
	{
		while (seconds > 0) {
			HudManager.Instance.SetRemainingTime (seconds);
			yield return new WaitForSeconds (1);
			seconds--;
		}

		HudManager.Instance.SetRemainingTime (0);
		RoundComplete ();
	}

	int EnemiesLeft()
	{
		return AIController.aiPlayers.Values.Count (ai => !ai.dead);
	}

	void StopMatch()
	{
		matchRunning = false;
		timer.Stop ();
		StopAllCoroutines ();
	}

	/// <summary>
	/// Runs after each death in single player. A dead local player only stops the match (Player
	/// shows the ending); the last enemy down wins it.
	/// </summary>
	public void EndRoundSinglePlayer()
	{
		if (Player.LocalInstance.dead) {
			StopMatch ();
			return;
		}

		int enemiesLeft = EnemiesLeft ();
		HudManager.Instance.SetRemainingEnemies (enemiesLeft);

		if (enemiesLeft == 0) {
			StopMatch ();
			GooglePlaySaver.PostSinglePlayerTime (GameManager.Instance.spPlaySceneName, GameManager.selectedDifficulty, timer.ElapsedMilliseconds);
			GameManager.Instance.OnMatchComplete ();
		}
	}

	/// <summary>
	/// The clock, the flags or the everyone-left dialog end the round; only the first of them
	/// counts, so the ending shows once.
	/// </summary>
	public void RoundComplete()
	{
		if (!matchRunning) {
			return;
		}

		StopMatch ();
		GameManager.Instance.OnMatchComplete ();
	}

	public void MatchExited()
	{
		StopMatch ();
	}

	public KillType GetKillTypeByDistance(float distance)
	{
		if (distance < closeKillDistance) {
			return KillType.CLOSEKILL;
		}
		if (distance > longKillDistance) {
			return KillType.LONGKILL;
		}
		return KillType.NORMALKILL;
	}

	int KillXP(KillType killType)
	{
		switch (killType) {
		case KillType.CLOSEKILL:
			return XPCloseKill;
		case KillType.LONGKILL:
			return XPFarKill;
		case KillType.NORMALKILL:
			return XPNormalKill;
		case KillType.MELEEKILL:
			return XPMeleeKill;
		case KillType.EXPLOSIONKILL:
			return XPExplosionKill;
		}
		return 0;
	}

	/// <summary>
	/// Not gated on matchRunning: Player calls this right after Die, which may already have ended
	/// a single player match. A self kill (a fall) counts only the death.
	/// </summary>
	public void AddPlayerKilledScore(string killerId, string victimId, KillType killType)
	{
		Player killer = PlayersManager.GetPlayer (killerId);
		Player victim = PlayersManager.GetPlayer (victimId);

		Count (deaths, victimId, 1);

		if (killerId != victimId) {
			Count (kills, killerId, 1);
			Count (xp, killerId, KillXP (killType));
			Count (teamKills, killer.teamID, 1);

			if (killerId == PlayersManager.localPlayerId) {
				switch (killType) {
				case KillType.CLOSEKILL:
					thisMatchScore.closeKills++;
					break;
				case KillType.LONGKILL:
					thisMatchScore.longDistanceKills++;
					break;
				case KillType.NORMALKILL:
					thisMatchScore.normalKills++;
					break;
				case KillType.MELEEKILL:
					thisMatchScore.killsWithMelee++;
					break;
				case KillType.EXPLOSIONKILL:
					thisMatchScore.killsWithGrenade++;
					break;
				}
				HudManager.Instance.SetXPCount (Get (xp, killerId));
			}

			if (killer.isAI && victimId == PlayersManager.localPlayerId) {
				AIVoice.Instance.SpeakForPlayerDeath (killerId);
			}

			ShowScore (killer);
		}

		ShowScore (victim);

		string gunName = killer.gunController.equippedGun != null ? killer.gunController.equippedGun.displayName : "";
		HudManager.Instance.AddKillTrackerEntry (DisplayName (killer), DisplayName (victim), gunName, killer.teamID, killer.isAI, victim.teamID);
	}

	void ShowScore(Player player)
	{
		string id = player.gameObject.name;
		HudManager.Instance.AddScoreEntry (id, DisplayName (player), Get (kills, id), Get (xp, id), Get (deaths, id), player.rank, player.teamID);
	}

	string DisplayName(Player player)
	{
		return player.isAI ? player.gameObject.name : PlayersManager.GetParticipant (player.gameObject.name).DisplayName;
	}

	static void Count<T>(Dictionary<T, int> tally, T key, int amount)
	{
		tally[key] = Get (tally, key) + amount;
	}

	static int Get<T>(Dictionary<T, int> tally, T key)
	{
		int value;
		tally.TryGetValue (key, out value);
		return value;
	}

	/// <summary>
	/// The team with more kills, 999 on a draw.
	/// </summary>
	public int WinningTeam()
	{
		int team0 = Get (teamKills, 0);
		int team1 = Get (teamKills, 1);

		if (team0 == team1) {
			return 999;
		}
		return team0 > team1 ? 0 : 1;
	}

	public int CTAWinningTeam()
	{
		return FlagControl.Instance.getDominatingTeam ();
	}

	/// <summary>
	/// The human with the most XP this match (ties: more kills, then who scored first); the local
	/// player when nobody scored. AIs are left out: the HUD names the best player's participant.
	/// </summary>
	public string BestPlayerID()
	{
		string best = null;

		foreach (KeyValuePair<string, int> entry in xp) {
			if (PlayersManager.GetPlayer (entry.Key).isAI) {
				continue;
			}
			if (best == null || entry.Value > xp[best] || (entry.Value == xp[best] && Get (kills, entry.Key) > Get (kills, best))) {
				best = entry.Key;
			}
		}

		return best ?? PlayersManager.localPlayerId;
	}
}
