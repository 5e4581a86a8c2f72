/*
 * Checks the first launch: menu music plays, the development notice, customizer and xp message
 * show, OK asks for a name, and after PastFirstStart and a reboot none of these appear again.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void FirstStartAsksForNameOpensCustomizerShowsNoticeOnceAndOffersUpgrade()
	{
		Assert.True(AudioManager.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.Contains("menu", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
		Assert.Contains("Development Build", Screen);
		Assert.Contains("Character Customizer", Screen);
		Assert.Contains("You have 0 xp on this phone.", Screen);
		Run("click OK");
		Assert.Contains("Enter your name", Screen);

		PastFirstStart();
		Boot();
		Assert.DoesNotContain("Development Build", Screen);
		Assert.DoesNotContain("Enter your name", Screen);
		Assert.DoesNotContain("xp on this phone", Screen);
		Assert.DoesNotContain("Character Customizer", Screen);
	}
}
