/*
 * Checks that the offline name is trimmed, kept across restarts and left alone when a blank name
 * is entered. Also checks that the character customizer writes slots, overlay colours and height
 * DNA into the UMA recipe, saves it, and rebuilds it after a restart and on the player's avatar in
 * a match. The static helpers read the recipe straight off the single UMAData under a transform: a
 * slot name by index, and the first colour of a named overlay as hex. PickColour opens a picker
 * from a button, types the hex and selects it.
 */
using System.Linq;
using UMA;
using UnityEngine;
using Xunit;

public class NameAndCustomizerTests : GameTest
{
	/// <summary>
	/// Single throws unless exactly one UMAData lies under the parent, so a second avatar under it
	/// fails the test here.
	/// </summary>
	static UMAData Avatar(Transform parent) => parent.GetComponentsInChildren<UMAData>().Single();
	/// <summary>
	/// An empty slot is null in slotDataList, and the ?. turns it into a null name instead of
	/// throwing.
	/// </summary>
	static string Slot(UMAData uma, int i) => uma.umaRecipe.slotDataList[i]?.slotName;
	static string Hex(UMAData uma, int slot, string overlay) => ElvaroUtils.ColorToHex(uma.umaRecipe.slotDataList[slot].GetOverlay(overlay).GetColor(0));
	static UMAData Customizer => Avatar(CharacterCustomizer.Instance.parent);

	void PickColour(string button, string hex)
	{
		Run("click " + button, "type " + hex, "click Select", "wait 0.1");
	}

	[Fact]
	public void NameIsTrimmedAndKeptAndABlankEntryLeavesIt()
	{
		PastFirstStart();
		Run("click Change Name");
		Assert.Equal("Tester", UIManager.Instance.WindowManager.inputField.text);
		// Leading spaces and a trailing tab surround the name. Only the inner text is kept,
		// including its inner space.
		Run("type   Ace Pilot \t", "click Done");
		Assert.Equal("Ace Pilot", SettingsManager.NameOffline);

		// Boot restarts the game, so the field now shows the saved name.
		Boot();
		Run("click Change Name");
		Assert.Equal("Ace Pilot", UIManager.Instance.WindowManager.inputField.text);
		// An entry of spaces only leaves the name as it was, and no prompt asks for a name again.
		Run("type    ", "click Done");
		Assert.Equal("Ace Pilot", SettingsManager.NameOffline);
		Assert.DoesNotContain("Enter your name", Screen);
	}

	[Fact]
	public void CustomizedAvatarIsSavedRebuiltAndWornInAMatch()
	{
		// Leaves the first start with the customizer open, which is the avatar Customizer reads.
		Run("click OK", "type Tester", "click Done", "click No Thanks", "wait 0.1");
		UMAData uma = Customizer;
		Assert.Equal("HumanMale", uma.umaRecipe.raceData.raceName);
		// In the default recipe, slot 1 is empty and slot 7 holds the red cap.
		Assert.Equal(new[] { "MaleEyes", null, "MaleFace", "MaleTorso", "MaleHands", "Pants", "shoes", "HatRedBlack" }, uma.umaRecipe.slotDataList.Take(8).Select(s => s?.slotName));

		Run("click Tops");
		PickColour("T-Shirt", "#2040C0FF");
		Assert.Equal("Torso Tee", Slot(uma, 3));
		// Picking a T-shirt swaps the torso slot for Torso Tee and adds the shirt in slot 9, in
		// the picked colour.
		Assert.Equal("MaleTshirt", Slot(uma, 9));
		Assert.Equal("2040C0FF", Hex(uma, 9, "TshirtOverlay"));
		Run("click Hats", "click Red Cap");
		Assert.Equal("HatRedBlack", Slot(uma, 7));
		// No Hat empties slot 7, and the beanie then fills it again with its own overlay.
		Run("click No Hat");
		Assert.Null(Slot(uma, 7));
		PickColour("Beanie", "#00FF00FF");
		Assert.Equal("00FF00FF", Hex(uma, 7, "BeanieOverlay"));
		PickColour("Shoe Colour", "#101010FF");
		PickColour("Pants Colour", "#805020FF");
		PickColour("Skin Tone", "#603020FF");
		Assert.Equal("101010FF", Hex(uma, 6, "shoes"));
		Assert.Equal("805020FF", Hex(uma, 5, "Pants Brown"));
		// The skin tone reaches the head slot and both body slots.
		Assert.Equal(new[] { "603020FF", "603020FF", "603020FF" }, new[] { Hex(uma, 2, "MaleHead02"), Hex(uma, 3, "MaleBody01"), Hex(uma, 4, "MaleBody01") });

		// A body slider only reshapes the avatar once it has been left alone for valueUpdateRefreshRate.
		Run("slider Height 0.8", "wait 0.5");
		Assert.Equal(0.5f, uma.umaRecipe.GetDna<UMADnaHumanoid>().height);
		// Moving the slider again restarts the wait. 0.8 s later the height is still the default
		// 0.5, and only by 1.2 s has 0.9 landed, so the 0.8 value is never applied.
		Run("slider Height 0.9", "wait 0.8");
		Assert.Equal(0.5f, uma.umaRecipe.GetDna<UMADnaHumanoid>().height);
		Run("wait 0.4");
		Assert.Equal(0.9f, uma.umaRecipe.GetDna<UMADnaHumanoid>().height);

		Run("click Save", "click Close Customizer");
		Assert.Contains("MaleTshirt", SettingsManager.Recipe);
		Boot();
		// Once saved, the customizer no longer opens on start.
		Assert.DoesNotContain("Character Customizer", Screen);
		Run("click Customize", "wait 0.1");
		uma = Customizer;
		Assert.Equal("MaleTshirt", Slot(uma, 9));
		Assert.Equal("00FF00FF", Hex(uma, 7, "BeanieOverlay"));
		Assert.Equal("805020FF", Hex(uma, 5, "Pants Brown"));
		// Each saved change comes back after the restart, the height included.
		Assert.Equal(0.9f, uma.umaRecipe.GetDna<UMADnaHumanoid>().height);

		Run("click Close Customizer", "click Carnage", "click Easy", "click Single Player", "wait 2");
		// The local player in the match wears the saved recipe on its MyUMA child, T-shirt colour
		// included.
		UMAData worn = Player.LocalInstance.transform.Find("MyUMA").GetComponent<UMAData>();
		Assert.Equal("MaleTshirt", Slot(worn, 9));
		Assert.Equal("2040C0FF", Hex(worn, 9, "TshirtOverlay"));
		Assert.Equal(0.9f, worn.umaRecipe.GetDna<UMADnaHumanoid>().height);
	}

	[Fact]
	public void EachKindOfTopSetsItsSlots()
	{
		Run("click OK", "type Tester", "click Done", "click No Thanks", "wait 0.1", "click Tops");
		UMAData uma = Customizer;
		Run("click Hoodie");
		// A hoodie opens no colour picker. It replaces the torso, keeps the hands and clears the
		// T-shirt slot.
		Assert.DoesNotContain("Pick a colour", Screen);
		Assert.Equal(new[] { "MaleHoodie", "MaleHands", null }, new[] { Slot(uma, 3), Slot(uma, 4), Slot(uma, 9) });
		PickColour("Skin Tone", "#603020FF");
		PickColour("Jacket", "#AA0000FF");
		// A jacket also clears the hands slot.
		Assert.Equal(new[] { "MaleJacket", null, null }, new[] { Slot(uma, 3), Slot(uma, 4), Slot(uma, 9) });
		Assert.Equal("AA0000FF", Hex(uma, 3, "JacketOverlay"));
		PickColour("Skin Tone", "#503020FF");
		// The skin tone still reaches the head while the jacket is worn.
		Assert.Equal("503020FF", Hex(uma, 2, "MaleHead02"));
		Run("click Shirtless");
		Assert.Equal(new[] { "MaleTorso", "MaleHands", null }, new[] { Slot(uma, 3), Slot(uma, 4), Slot(uma, 9) });
		// Shirtless brings back the torso and hands in the latest skin tone, 503020FF, not the
		// earlier 603020FF.
		Assert.Equal("503020FF", Hex(uma, 3, "MaleBody01"));
		Assert.Equal("503020FF", Hex(uma, 4, "MaleBody01"));
	}
}
