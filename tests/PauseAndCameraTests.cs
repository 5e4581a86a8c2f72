// Pause and resume, leaving a match, exiting the game, the Escape key, and the camera's zoom levels.
using UnityEngine;
using Xunit;

public class PauseAndCameraTests : MatchTest
{
	[Fact]
	public void PauseFreezesSinglePlayerUntilResumedLeaveMatchGoesToTheMenuAndExitQuits()
	{
		PastFirstStart();
		Run("click Carnage", "click Single Player", "wait 2", "click Pause");
		// In single player, pause stops time itself, so a soldier stays put for the whole second.
		Assert.Equal(0, Time.timeScale);
		Transform soldier = AIController.Instance.AllAis[0].transform;
		Vector3 there = soldier.position;
		Run("wait 1");
		Assert.Equal(there, soldier.position);
		Run("click Resume", "wait 1");
		Assert.Equal(1, Time.timeScale);
		Assert.NotEqual(there, soldier.position);

		Run("click Pause", "click Leave Match", "click Yes", "wait 0.1");
		// Leaving from the pause menu restores normal time.
		Assert.Equal(1, Time.timeScale);
		Assert.False(MatchManager.Instance.matchRunning);
		Assert.Contains("[Single Player]", Screen);
		Assert.DoesNotContain("[Pause]", Screen);

		Run("click Exit");
		Assert.Contains("Sure you want to close this game?", Screen);
		Run("click Yes");
		// Confirming Exit sets the host's quit flag.
		Assert.True(UnityHost.QuitRequested);
	}

	[Fact]
	public void EscapeAsksBeforeExitingOrEndingAMatchAndOnlinePauseKeepsTheClock()
	{
		PastFirstStart();
		Run("key Escape");
		Assert.Contains("Sure you want to close this game?", Screen);
		Run("click No", "wait 0.1");
		Assert.False(UnityHost.QuitRequested);

		StartOnlineMatch();
		Run("click Pause", "wait 1");
		// Online, pause leaves time running, so after a second the round clock has already moved
		// off its start.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("2:59", HudManager.Instance.topMiddleText.text);
		Run("key Escape");
		Assert.Contains("Sure you want to go back to main menu?", Screen);
		Run("click No", "wait 0.1");
		// Escape during a match asks before leaving. No keeps the match running, and Yes ends it.
		Assert.True(MatchManager.Instance.matchRunning);
		Run("key Escape", "click Yes", "wait 0.1");
		Assert.False(MatchManager.Instance.matchRunning);
		Assert.Contains("[Single Player]", Screen);
	}

	[Fact]
	public void ZoomCyclesThroughTheLevelsAndWrapsAndShowsThem()
	{
		PastFirstStart();
		StartOnlineMatch();
		HudManager hud = HudManager.Instance;
		// Going through levels 0, 1, 2 and back to 0 shows that a press after the last level wraps
		// around. After the four presses the level is 1.
		foreach (int level in new[] { 0, 1, 2, 0 })
		{
			Assert.Contains("camera height " + hud.heights[level] + " distance " + hud.distances[level], Screen);
			Run("click Zoom");
		}
		// Left at level 1; the next match starts at level 0 and its first press goes to level 1.
		Run("key Escape", "click Yes", "wait 0.1", "click Carnage", "click Single Player", "wait 2");
		// A new match starts at level 0, whatever level the last one was left at.
		Assert.Contains("camera height " + hud.heights[0] + " distance " + hud.distances[0], Screen);
		Run("click Zoom");
		Assert.Contains("camera height " + hud.heights[1] + " distance " + hud.distances[1], Screen);
	}
}
