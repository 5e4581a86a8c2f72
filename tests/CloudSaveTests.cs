// Cloud save over the Google Play stand-in's saved games, and the first-time upgrade of XP into Black Gold.
using Xunit;

public class CloudSaveTests : GameTest
{
	/// <summary>
	/// The text of the cloud save panel's status line.
	/// </summary>
	static string Status => SettingsManager.Instance.cloudSaveStatusText.text;

	/// <summary>
	/// Writes the phone's XP and Black Gold straight into SettingsManager, as progress made in play
	/// would.
	/// </summary>
	void Progress(int xp, int blackGold)
	{
		SettingsManager.XP = xp;
		SettingsManager.BGOLD = blackGold;
	}

	[Fact]
	public void SignedInPlayersSaveCompareWithThePhoneAndLoad()
	{
		PastFirstStart();
		Progress(900, 50);
		Run("click Cloud Save");
		Assert.Contains("Error : You are not authenticated", Status);
		// Save To Cloud before signing in stores nothing, so after signing in the fresh, empty
		// cloud shows no saved XP.
		Run("click Save To Cloud", "click Sign In", "click Cloud Save");
		Assert.DoesNotContain("XP saved on cloud", Status);

		Run("click Save To Cloud");
		Assert.Contains("XP saved on cloud= 900", Status);
		Progress(600, 20);
		Run("click Cloud Save");
		Assert.Contains("XP saved on phone= 600 | XP saved on cloud= 900 | BlackGold saved on phone= 20 | BlackGold saved on cloud= 50", Screen);
		Run("click Load From Cloud");
		// No confirmation is asked, since the cloud's 900 XP and 50 Black Gold exceed the phone's
		// 600 and 20.
		Assert.DoesNotContain("Confirm overwrite?", Screen);
		Assert.Contains("Successfully loaded", Status);
		Assert.Equal(900, SettingsManager.XP);
		Assert.Equal(50, SettingsManager.BGOLD);
	}

	[Fact]
	public void TheCloudOutlivesThePhoneAndAnotherPhoneAdoptsItOnUpgradeOrLoadsIt()
	{
		PastFirstStart();
		Progress(900, 50);
		Run("click Sign In", "click Cloud Save", "click Save To Cloud");

		// A new Phone name gives a new PlayerPrefs file but the same cloud file, so this phone
		// starts at 0 XP while the cloud holds 900.
		Phone = "second";
		Boot();
		Assert.Contains("You have 0 xp on this phone.", Screen);
		// Signing in during the upgrade takes the cloud's 900 XP and 50 Black Gold rather than
		// converting this phone's 0 XP.
		Run("click Sign In And Convert");
		Assert.Equal(900, SettingsManager.XP);
		Assert.Equal(50, SettingsManager.BGOLD);

		Phone = "third";
		Boot();
		PastFirstStart();
		Run("click Sign In", "click Cloud Save", "click Load From Cloud");
		Assert.Contains("Successfully loaded", Status);
		Assert.Equal(900, SettingsManager.XP);
		Assert.Equal(50, SettingsManager.BGOLD);
	}

	[Fact]
	public void LoadingLessXpOrBlackGoldThanThePhoneHasAsksFirst()
	{
		PastFirstStart();
		Progress(900, 50);
		Run("click Sign In", "click Cloud Save", "click Save To Cloud");

		Progress(1200, 50);
		Run("click Load From Cloud");
		// The phone's 1200 XP exceeds the cloud's 900, so loading asks first, and No keeps 1200.
		Assert.Contains("XP points on cloud are less", Screen);
		Run("click No");
		Assert.Equal(1200, SettingsManager.XP);

		Progress(1200, 80);
		Run("click Load From Cloud");
		// Here both cloud values are lower, 900 against 1200 and 50 against 80, and the prompt
		// names Black Gold; Yes loads both.
		Assert.Contains("Black Gold amount on cloud is less", Screen);
		Run("click Yes");
		Assert.Equal(900, SettingsManager.XP);
		Assert.Equal(50, SettingsManager.BGOLD);
	}

	[Fact]
	public void UpgradeWithoutSignInTurnsXpIntoBlackGoldOnce()
	{
		// XP is set before Boot so that the upgrade offer sees it.
		SettingsManager.XP = 900;
		Boot();
		Assert.Contains("You have 900 xp on this phone.", Screen);
		Run("click No Thanks");
		// 900 XP turns into 300 Black Gold, and a second Boot neither offers the upgrade again nor
		// changes that amount.
		Assert.Equal(300, SettingsManager.BGOLD);
		Assert.DoesNotContain("xp on this phone", Screen);
		Boot();
		Assert.DoesNotContain("xp on this phone", Screen);
		Assert.Equal(300, SettingsManager.BGOLD);
	}

	[Fact]
	public void UpgradeWithSignInAndNoCloudFileTurnsXpIntoBlackGoldAndSavesItToTheCloud()
	{
		SettingsManager.XP = 900;
		Boot();
		Run("click Sign In And Convert");
		Assert.Equal(300, SettingsManager.BGOLD);
		Assert.DoesNotContain("xp on this phone", Screen);
		Run("click Cloud Save");
		// The saved file keeps the 900 XP alongside the 300 Black Gold it was turned into.
		Assert.Contains("XP saved on cloud= 900", Status);
		Assert.Contains("BlackGold saved on cloud= 300", Status);
		Boot();
		Assert.DoesNotContain("xp on this phone", Screen);
	}
}
