/*
 * Drives the weapon shop and the Black Gold store through menu clicks and checks the balance, the
 * chosen items and the purchases in SettingsManager and GunDatabase. Marked reads the checkmark of
 * an entry in the gun list. Purchases deduct the shown price from BGOLD, and Boot then checks what
 * was kept. The store test captures Console output to count purchase attempts, then calls
 * IAPManager.ProcessPurchase directly to show that only a known product adds black gold.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
	static bool Marked(string item)
	{
		// Waiting one host step lets the list show the state left by the previous click; Single
		// throws if no entry, or more than one, has that text.
		HostConsole.Wait(HostConsole.Step);
		return UIManager.Instance.WeaponSelector.GunsListContainer.transform.Cast<Transform>()
			.Single(t => t.Find("Text").GetComponent<Text>().text == item).Find("checkmark").gameObject.activeSelf;
	}

	[Fact]
	public void GunsAndThrowablesAreBoughtWithBlackGoldMarkedChosenAndKept()
	{
		PastFirstStart();
		// 2500 pays for the AK-47 at 1500 and the C4, leaving 1000 and then exactly 0.
		SettingsManager.BGOLD = 2500;
		Run("click Primary Weapon", "click Assault Rifles");
		Assert.True(Marked("Galil-AR"));
		Assert.False(Marked("AK-47"));
		Run("click AK-47");
		// The display line ends in 1500, the price the purchase below deducts.
		Assert.Contains("WeaponDisplay: 3  100  600  30/90  2.5 sec  1500", Screen);
		Run("click Purchase");
		Assert.Contains("Purchase AK-47?", Screen);
		Run("click Yes");
		Assert.Contains("Purchased!", Screen);
		Run("click OK");
		Assert.Equal(1000, SettingsManager.BGOLD);
		Assert.Equal("AK-47", SettingsManager.PrimaryWeapon);

		Run("click Secondary Weapon", "click Assault Rifles");
		Assert.True(Marked("AK-47"));
		Run("click Galil-AR", "click Select");
		Run("click Throwable", "click Throwables");
		Assert.True(Marked("Grenade"));
		Assert.False(Marked("C4"));
		Run("click C4", "click Purchase", "click Yes", "click OK");
		Assert.Equal(0, SettingsManager.BGOLD);
		Assert.Equal("0", UIManager.Instance.WeaponSelector.blackGoldAmount.text);

		Boot();
		Assert.Equal(("AK-47", "Galil-AR", ThrowableController.ThrowableType.C4), (SettingsManager.PrimaryWeapon, SettingsManager.SecondaryWeapon, SettingsManager.Throwable));
		Assert.Equal(0, SettingsManager.BGOLD);
		Run("click Throwable", "click Throwables");
		Assert.True(Marked("C4"));
		Run("click C4");
		// An owned item offers Select in place of Purchase.
		Assert.Contains("[Select]", Screen);
		Assert.DoesNotContain("[Purchase]", Screen);
	}

	[Fact]
	public void TooLittleBlackGoldOffersTheStoreAndBuysNothing()
	{
		PastFirstStart();
		// 1499 is one below the AK-47's price of 1500, so the purchase is refused.
		SettingsManager.BGOLD = 1499;
		Run("click Primary Weapon", "click Assault Rifles", "click AK-47", "click Purchase");
		Assert.Contains("Not-Enough Black Gold!", Screen);
		Run("click Yes");
		Assert.Contains("Black Gold Store", Screen);
		Assert.Contains("1499", Screen);
		// Accepting the offer closes the weapon selector and opens the store without changing the
		// balance, the primary weapon or ownership.
		Assert.False(UIManager.Instance.WeaponSelector.gameObject.activeSelf);
		Assert.Equal(1499, SettingsManager.BGOLD);
		Assert.Equal("Galil-AR", SettingsManager.PrimaryWeapon);
		Assert.False(GunDatabase.Instance.isPurchased("AK-47"));
	}

	[Fact]
	public void StoreAddsBlackGoldOnlyForADeliveredPurchase()
	{
		PastFirstStart();
		Run("click Black Gold");
		Assert.Contains("Black Gold Store", Screen);
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		// Output is redirected so the purchase log lines can be counted, and finally restores it
		// even if a click throws.
		Console.SetOut(log);
		try
		{
			foreach (int amount in new[] { 500, 2000, 3600, 8000, 20000 })
				Run("click Buy " + amount);
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(5, log.ToString().Split('\n').Count(l => l.StartsWith("Purchasing product")));
		// No store click adds black gold, and the 20000 product fails with PaymentDeclined.
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'bgold20000', PurchaseFailureReason: PaymentDeclined", log.ToString());
		Assert.Equal(0, SettingsManager.BGOLD);
		// AddBlackGold cannot be called from the host console.
		Assert.StartsWith("unknown command", HostConsole.Execute("call SettingsManager.AddBlackGold 20000"));

		IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("bgold3600", ProductType.Consumable))));
		// bgold99 adds nothing, so the balance ends at exactly 3600 from the first event.
		IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("bgold99", ProductType.Consumable))));
		// The wait gives the credit time to reach the balance, the store label and the message.
		Run("wait 1.2");
		Assert.Equal(3600, SettingsManager.BGOLD);
		Assert.Equal("3600", IAPScreen.Instance.blackGoldAmount.text);
		Assert.Contains("BlackGoldAdded: Black Gold  3600", Screen);
	}
}
