// Capture the Area in an online match: flags captured over 5 s, the countdown while one team holds all
// three, and the winner.
using UnityEngine;
using Xunit;

public class CaptureTheAreaTests : MatchTest
{
	/// <summary>
	/// Finds the flag named "Flag" plus n among FlagControl's flags; if no flag has that name,
	/// Array.Find returns null and the GetComponent call throws.
	/// </summary>
	static Flag Flag(int n) => System.Array.Find(FlagControl.Instance.flags, f => f.name == "Flag" + n).GetComponent<Flag>();

	/// <summary>
	/// Expects the player to stand within reach of a flag already, since it first checks that the
	/// Capture prompt is shown.
	/// </summary>
	void Capture()
	{
		Assert.Contains("[Capture]", Screen);
		Run("click Capture", "wait 1");
		Assert.True(Player.LocalInstance.CannotMove);
		Assert.Contains("Capturing...", Screen);
		// The 1 s before plus 4.1 s here makes 5.1 s, so the checks below fall just after the 5 s
		// capture, with room for the frame the capture ends on.
		Run("wait 4.1");
		Assert.False(Player.LocalInstance.CannotMove);
		Assert.DoesNotContain("Capturing...", Screen);
	}

	/// <summary>A flag change as another player's game sends it.</summary>
	static void Received(string flag, int team)
	{
		// The packet holds the message id, then the flag's name, then the team, and is handed over
		// as if it came from the player "p_other".
		PacketWriter w = new PacketWriter();
		w.AddInt(MessageManager.MsgFlagChanged);
		w.AddString(flag);
		w.AddInt(team);
		MessageManager.Instance.OnMessageReceived(true, "p_other", w.GetBytes());
	}

	[Fact]
	public void CapturingAllThreeFlagsStartsTheCountdownThatWinsTheRound()
	{
		PastFirstStart();
		StartOnlineMatch("Capture The Area");
		// At the spawn point no flag is within reach, so no prompt shows.
		Assert.DoesNotContain("[Capture]", Screen);

		WalkTo(0, 0);
		Capture();
		Assert.Equal(0, Flag(2).getOwnerTeamID());
		// With one flag held, the countdown is not running and its text stays empty.
		Assert.Equal("", HudManager.Instance.flagTimer.text);
		WalkTo(12, 8);
		Capture();
		WalkTo(4, 6);
		WalkTo(-12, 6);
		WalkTo(-12, 8);
		Capture();
		// Only after the third flag is taken does the countdown start at 30.
		Assert.Equal("30", HudManager.Instance.flagTimer.text);

		// After 29 s the match still runs and shows "1", and one more second ends it with team 0,
		// the local team, as Team A.
		Run("wait 29");
		Assert.True(MatchManager.Instance.matchRunning);
		Assert.Equal("1", HudManager.Instance.flagTimer.text);
		Run("wait 1");
		Assert.False(MatchManager.Instance.matchRunning);
		Assert.Equal("Team A Wins", HudManager.Instance.nextRoundText.text);
		Assert.StartsWith("Your Team Won!!!", HudManager.Instance.commonHeaderText.text);
		Assert.Contains("Winning Team Bonus = 300 XP", HudManager.Instance.rewardsDescriptionText.text);
	}

	[Fact]
	public void DeathDuringTheCaptureLeavesTheFlagAsItWas()
	{
		PastFirstStart();
		StartOnlineMatch("Capture The Area");
		WalkTo(0, 0);
		Run("click Capture", "wait 1");
		Player me = Player.LocalInstance;
		me.TakeBulletHit(me.name, 100, me.transform.position);
		Run("wait 5");
		// A death during the capture leaves 999, the owner Flag2 had at match start.
		Assert.Equal(999, Flag(2).getOwnerTeamID());
		Assert.DoesNotContain("Capturing...", Screen);
	}

	[Fact]
	public void ReceivedFlagChangesRunTheCountdownOnlyWhileOneTeamHoldsAllAndTheMajorityWins()
	{
		PastFirstStart();
		StartOnlineMatch("Capture The Area");
		Received("Flag1", 1);
		// One flag for team 1 and none for others makes team 1 the leader; one flag each for teams
		// 1 and 0 gives 999 instead.
		Assert.Equal(1, MatchManager.Instance.CTAWinningTeam());
		Received("Flag2", 0);
		Assert.Equal(999, MatchManager.Instance.CTAWinningTeam());
		Received("Flag3", 1);
		Assert.Equal(1, MatchManager.Instance.CTAWinningTeam());
		Assert.Equal("", HudManager.Instance.flagTimer.text);
		Received("Flag2", 1);
		Assert.Equal("30", HudManager.Instance.flagTimer.text);
		// A teammate finishing the same capture restarts the countdown, which still ticks once a second.
		Received("Flag2", 1);
		Run("wait 2");
		Assert.Equal("28", HudManager.Instance.flagTimer.text);
		// Team 0 taking Flag2 back clears the countdown, and the next 30 s end nothing.
		Received("Flag2", 0);
		Assert.Equal("", HudManager.Instance.flagTimer.text);
		Run("wait 30");
		Assert.True(MatchManager.Instance.matchRunning);

		// The match then ends on its own within 180 s; team 1 holds Flag1 and Flag3 against team
		// 0's Flag2, so the local team loses.
		WaitUntil(() => !MatchManager.Instance.matchRunning, 180);
		Assert.StartsWith("Your Team Lost.", HudManager.Instance.commonHeaderText.text);

		// The countdown of a match left while it runs does not end the next match.
		Run("click Exit", "wait 16");
		StartOnlineMatch("Capture The Area");
		Received("Flag1", 1);
		Received("Flag2", 1);
		Received("Flag3", 1);
		// The match is left while all three flags belong to team 1, so its countdown is still
		// running.
		Run("click Pause", "click Leave Match", "click Yes");
		StartOnlineMatch();
		// The new match starts with an empty countdown and is still running after 25 s.
		Assert.Equal("", HudManager.Instance.flagTimer.text);
		Run("wait 25");
		Assert.True(MatchManager.Instance.matchRunning);
	}
}
