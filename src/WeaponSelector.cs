/*
 * Shop and loadout picker for guns and throwables. An opener (SelectPrimaryWeapon,
 * SelectSecondaryWeapon or SelectThrowableWeapon) shows the panel, sets which slot a choice fills
 * and stores the caller's callback. A category method then rebuilds the list from GunDatabase, and
 * clicking a row shows its details with either a Select or a Purchase button. A purchase checks
 * the Black Gold balance held by Saver and confirms through UIManager's window. It then records
 * the item, deducts the cost and selects it, which writes SettingsManager, runs the stored
 * callback and closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelector : MonoBehaviour
{

	/// <summary>
	/// Callback stored by the openers and invoked by SelectWeapon and SelectThrowable after the
	/// choice is written to SettingsManager.
	/// </summary>
	public delegate void RefreshUI ();

	public GameObject GunsListItem, GunsListContainer;


	/// <summary>
	/// Row height used to size the list container. Example: 5 guns at 100 gives a height of 500.
	/// </summary>
	public int GunsListItemHeight = 100;

	[Header ("Weapon Display")]
	public Image icon;
	public Image throwableIcon;
	public GameObject WeaponDisplayObject, ThrowableDisplayObject;
	public Text Damage, Range, RPM, MagCapacity, ReloadTime, CostText, ThrowableDescription, ThrowableCost, TaareefText;
	public Button selectWeaponButton, purchaseWeaponButton;
	public GameObject weaponsPanel,throwablesPanel;


	[Header ("Black Gold")]
	public Text blackGoldAmount;

	public static WeaponSelector Instance;

	void Awake ()
	{
		if (Instance == null)
			Instance = this;
	}

	/// <summary>
	/// Every time the panel opens, the balance label is refreshed and the old list and details are
	/// cleared. ClearGunsList re-enables the container, so it is hidden again right after until a
	/// category is picked.
	/// </summary>
	void OnEnable ()
	{
		blackGoldAmount.text = SettingsManager.BGOLD + "";


		ClearGunsList ();
		GunsListContainer.SetActive (false);
		ThrowableDisplayObject.SetActive (false);

	}


	public void RefreshBlackGoldCount(){
		blackGoldAmount.text = SettingsManager.BGOLD+"";
	}
	
	// Update is called once per frame
	void Update ()
	{
	}


	/// <summary>
	/// Both buttons are shared by every row, so their listeners are removed first; otherwise one
	/// click would also run handlers left by earlier items. An owned throwable gets Select, and any
	/// other gets Purchase.
	/// </summary>
	public void ShowThrowableDetails(ThrowableController.ThrowableType type){
		ThrowableDisplayObject.SetActive (true);

		selectWeaponButton.onClick.RemoveAllListeners ();
		purchaseWeaponButton.onClick.RemoveAllListeners ();

		if (GunDatabase.Instance.isPurchased (type)) {
			purchaseWeaponButton.gameObject.SetActive (false);
			selectWeaponButton.gameObject.SetActive (true);

			selectWeaponButton.onClick.AddListener (() => {
				SelectThrowable(type);
			});
		} else {
			purchaseWeaponButton.gameObject.SetActive (true);
			selectWeaponButton.gameObject.SetActive (false);

			purchaseWeaponButton.onClick.AddListener (() => {
				PurchaseThrowable(type);
			});
		}

		throwableIcon.sprite = GunDatabase.Instance.GetThrowableIcon(type);
		ThrowableDescription.text = GunDatabase.Instance.GetThrowableDescription(type);
		ThrowableCost.text = GunDatabase.Instance.GetCost(type)+"";
	}

	/// <summary>
	/// Same button swap as ShowThrowableDetails, with ownership keyed by gun.name. The lambdas
	/// capture this gun, so the buttons act on the item shown last.
	/// </summary>
	public void ShowWeaponDetails (Gun gun)
	{
		WeaponDisplayObject.SetActive (true);

		selectWeaponButton.onClick.RemoveAllListeners ();
		purchaseWeaponButton.onClick.RemoveAllListeners ();

		if (GunDatabase.Instance.isPurchased (gun.name)) {
			purchaseWeaponButton.gameObject.SetActive (false);
			selectWeaponButton.gameObject.SetActive (true);

			selectWeaponButton.onClick.AddListener (() => {
				SelectWeapon (gun);
			});
		} else {
			purchaseWeaponButton.gameObject.SetActive (true);
			selectWeaponButton.gameObject.SetActive (false);

			purchaseWeaponButton.onClick.AddListener (() => {
				PurchaseWeapon (gun);
			});
		}


		icon.sprite = gun.icon;
		Damage.text = gun.perBulletDamage + "";
		Range.text = gun.range + "";
		RPM.text = gun.getRPM() + "";
		// Shown as per-mag over magAmmo. Example: 30 and 90 give "30/90".
		MagCapacity.text = gun.bulletsPerMag + "/" + gun.magAmmo;
		ReloadTime.text = gun.reloadTime + " sec";
		CostText.text = gun.cost + "";
		TaareefText.gameObject.SetActive(true);
		TaareefText.text = gun.taareef;


	}

	/// <summary>
	/// The balance is read once and compared with the cost. On confirm, the item is added and that
	/// balance minus the cost is saved. Example: 500 held, cost 200, saves 300. If the balance is
	/// too low, confirming instead closes this panel and opens the IAP screen.
	/// </summary>
	public void PurchaseThrowable(ThrowableController.ThrowableType type){
		int myBGold = Saver.GetInt ("bgold", 0);
		if (myBGold >= GunDatabase.Instance.GetCost (type)) {
			UIManager.Instance.WindowManager.ShowActionWindow ("Purchase " + type + "?", "You have " + myBGold + " Black Gold. Buy this for " + GunDatabase.Instance.GetCost (type) + "?",
				() => {
					// Throwables are stored by enum name in the same list and under the same key
					// as guns.
					GunDatabase.Instance.purchasedGuns.Add (type.ToString());
					Saver.SaveList ("weapons2", GunDatabase.Instance.purchasedGuns);

					//Deducting the Black Gold
					int newAmount = myBGold - GunDatabase.Instance.GetCost (type);
					Saver.SaveInt ("bgold", newAmount);

					SelectThrowable(type);
					UIManager.Instance.WindowManager.ShowInfoWindow ("Purchased!", "You have added " + type + " to your fine collection of weapons.");
				}, null);
		} else {
			UIManager.Instance.WindowManager.ShowActionWindow ("Not-Enough Black Gold!", "You have " + myBGold + ", " + type + " costs " + GunDatabase.Instance.GetCost (type) + ", want to buy Black Gold?",
				() => {
					UIManager.Instance.WeaponSelector.gameObject.SetActive (false);
					UIManager.Instance.ShowIAPScreen ();
				}, null);
		}
	}

	/// <summary>
	/// Same flow as PurchaseThrowable. The cost is cast to int for both the comparison and the
	/// deduction, which drops any fractional part.
	/// </summary>
	public void PurchaseWeapon(Gun gun){
		int myBGold = Saver.GetInt ("bgold", 0);
		if (myBGold >= (int)gun.cost) {
			UIManager.Instance.WindowManager.ShowActionWindow ("Purchase " + gun.displayName + "?", gun.taareef + " You have " + myBGold + " Black Gold. Buy this gun for " + gun.cost + "?",
				() => {
					GunDatabase.Instance.purchasedGuns.Add (gun.name);
					Saver.SaveList ("weapons2", GunDatabase.Instance.purchasedGuns);

					//Deducting the Black Gold
					int newAmount = myBGold - (int)gun.cost;
					Saver.SaveInt ("bgold", newAmount);

				    SelectWeapon(gun);	
				    UIManager.Instance.WindowManager.ShowInfoWindow ("Purchased!", "You have added " + gun.displayName + " to your fine collection of guns.");
				}, null);
		} else {
			UIManager.Instance.WindowManager.ShowActionWindow ("Not-Enough Black Gold!", "You have " + myBGold + ", " + gun.displayName + " costs " + gun.cost + ", want to buy Black Gold?",
				() => {
					UIManager.Instance.WeaponSelector.gameObject.SetActive (false);
					UIManager.Instance.ShowIAPScreen ();
				}, null);
		}
	}

	public void SelectThrowable(ThrowableController.ThrowableType throwable){
		SettingsManager.Throwable = throwable;
		refreshUI ();

		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// selectPrimary, set by the last opener, decides whether gun.name goes to the primary or the
	/// secondary slot. refreshUI must already have been set by an opener, because it is invoked
	/// without a null check before the panel closes.
	/// </summary>
	public void SelectWeapon (Gun gun)
	{

		if (selectPrimary) {
			SettingsManager.PrimaryWeapon = gun.name;
		} else {
			SettingsManager.SecondaryWeapon = gun.name;
		}

		refreshUI ();

		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// Each opener shows the panel, switches between the weapons and throwables sub-panels, and
	/// stores the callback for the next selection.
	/// </summary>
	public void SelectPrimaryWeapon(RefreshUI refreshUI){
		selectPrimary = true;
		gameObject.SetActive (true);
		weaponsPanel.SetActive (true);
		throwablesPanel.SetActive (false);
		this.refreshUI = refreshUI;
	}

	public void SelectSecondaryWeapon (RefreshUI refreshUI)
	{
		selectPrimary = false;
		gameObject.SetActive (true);
		weaponsPanel.SetActive (true);
		throwablesPanel.SetActive (false);
		this.refreshUI = refreshUI;
	}

	public void SelectThrowableWeapon (RefreshUI refreshUI)
	{
		selectPrimary = false;
		gameObject.SetActive (true);
		weaponsPanel.SetActive (false);
		throwablesPanel.SetActive (true);
		this.refreshUI = refreshUI;
	}


	/// <summary>
	/// Adds one row under the container. The child named "Text" shows gun.name, not displayName,
	/// and the "checkmark" child is shown only for owned guns.
	/// </summary>
	public void generateGunListItem (Gun gun)
	{
		GameObject newItem = Instantiate (GunsListItem);
		newItem.transform.SetParent (GunsListContainer.transform, false);

		newItem.transform.Find("Text").GetComponent<Text> ().text = gun.name;

		if (GunDatabase.Instance.isPurchased (gun.name))
			Helper.FindInChildren (newItem, "checkmark").SetActive (true);
		else
			Helper.FindInChildren (newItem, "checkmark").SetActive (false);

		Gun thisGun = gun;
		newItem.GetComponent<Button> ().onClick.AddListener (() => {
			ShowWeaponDetails (thisGun);
		});
	}

	public void generateThrowableListItem (ThrowableController.ThrowableType type)
	{
		GameObject newItem = Instantiate (GunsListItem);
		newItem.transform.SetParent (GunsListContainer.transform, false);

		newItem.transform.Find("Text").GetComponent<Text> ().text = type.ToString ();

		if (GunDatabase.Instance.isPurchased (type))
			Helper.FindInChildren (newItem, "checkmark").SetActive (true);
		else
			Helper.FindInChildren (newItem, "checkmark").SetActive (false);
		

		newItem.GetComponent<Button> ().onClick.AddListener (() => {
			ShowThrowableDetails (type);
		});
	}

	/// <summary>
	/// The throwable list is fixed to Grenade and C4, so the container is two rows high.
	/// </summary>
	public void ShowThrowables(){
		
		ClearGunsList ();
		generateThrowableListItem (ThrowableController.ThrowableType.Grenade);
		generateThrowableListItem (ThrowableController.ThrowableType.C4);
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, 2 * GunsListItemHeight);
	}

	/// <summary>
	/// Each category method clears the list, builds one row per entry in its GunDatabase list, and
	/// sets the container height to count × GunsListItemHeight while keeping its width.
	/// </summary>
	public void ShowAssaultRifles ()
	{
		
		ClearGunsList ();
		foreach (Gun gun in GunDatabase.Instance.AssaultRifles) {
			generateGunListItem (gun);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, GunDatabase.Instance.AssaultRifles.Count * GunsListItemHeight);
	}

	public void ShowShotguns ()
	{

		ClearGunsList ();
		foreach (Gun gun in GunDatabase.Instance.Shotguns) {
			generateGunListItem (gun);
		}

		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, GunDatabase.Instance.Shotguns.Count * GunsListItemHeight);
	}

	public void ShowSubMachineGuns ()
	{

		ClearGunsList ();
		foreach (Gun gun in GunDatabase.Instance.SMGs) {
			generateGunListItem (gun);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, GunDatabase.Instance.SMGs.Count * GunsListItemHeight);
	}

	public void ShowMachineGuns ()
	{

		ClearGunsList ();
		foreach (Gun gun in GunDatabase.Instance.MachineGuns) {
			generateGunListItem (gun);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, GunDatabase.Instance.MachineGuns.Count * GunsListItemHeight);
	}

	public void ShowSnipers ()
	{
		
		ClearGunsList ();
		foreach (Gun gun in GunDatabase.Instance.Snipers) {
			generateGunListItem (gun);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, GunDatabase.Instance.Snipers.Count * GunsListItemHeight);
	}

	public void ShowHandguns ()
	{
		
		ClearGunsList ();
		print ("Showing handguns , count = " + GunDatabase.Instance.Handguns.Count);
		foreach (Gun gun in GunDatabase.Instance.Handguns) {
			generateGunListItem (gun);
		}
		GunsListContainer.GetComponent<RectTransform> ().sizeDelta = new Vector2 (GunsListContainer.GetComponent<RectTransform> ().sizeDelta.x, GunDatabase.Instance.Handguns.Count * GunsListItemHeight);
	}

	/// <summary>
	/// Hides the details and both buttons, then destroys every row. Destroy is deferred to the end
	/// of the frame, which lets the loop walk the children while removing them.
	/// </summary>
	public void ClearGunsList ()
	{
		GunsListContainer.SetActive (false);
		WeaponDisplayObject.SetActive (false);
		TaareefText.gameObject.SetActive (false);
		purchaseWeaponButton.gameObject.SetActive (false);
		selectWeaponButton.gameObject.SetActive (false);
		foreach (Transform child in GunsListContainer.transform) {
			Destroy (child.gameObject);
		}
		GunsListContainer.SetActive (true);
	}

	public RefreshUI refreshUI;

	/// <summary>
	/// Stays on the primary slot until an opener changes it.
	/// </summary>
	public bool selectPrimary = true;

	///Select C4
	public GameObject selectC4Button;
}
