// The game's scenes, as its scene files would hold them: "MainMenu" with the managers (kept across
// loads under GameManager's object, built once) and one plain map layout for every play scene.
using System;
using System.Reflection;
using UMA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using UnityStandardAssets.Utility;
using static Build;

public static class Scenes
{
	/// <summary>
	/// These names serve as GameManager.sceneNames, as the scene names HostConsole.Boot registers,
	/// and for the map and vote buttons.
	/// </summary>
	public static readonly string[] MapNames = { "Carnage", "Company", "Theater", "Villa", "Apocalypse", "Faller" };
	public static string LanAddress = "127.0.0.1";
	// Where the grenade and melee buttons and the two sticks sit, on the HUD and on the layout screen alike.
	static readonly Vector3[] ControlPlaces = { new Vector3(300, -150, 0), new Vector3(380, -60, 0), new Vector3(-350, -200, 0), new Vector3(350, -200, 0) };
	/// <summary>
	/// LanAddress and LanPort are set by Boot before MainMenu runs and are copied into
	/// MyNetManager.
	/// </summary>
	public static int LanPort = 7777;

	public static void MainMenu()
	{
		// Building happens once. When MainMenu loads again, the managers kept under GameManager's
		// object are already there, so nothing is built twice.
		if (GameManager.Instance != null)
			return;

		GameObject uma = Obj("UMA");
		uma.AddComponent<UMAAssets>();
		uma.AddComponent<UMAContext>();

		// The root holds the AudioManager and GameManager; the managers and the whole canvas
		// become its children.
		GameObject root = Obj("GameManager");
		root.AddComponent<AudioSource>();
		AudioManager audio = root.AddComponent<AudioManager>();
		// Each music list holds a single blank clip, such as "menu0".
		audio.mainMenuBgm = Clips("menu");
		audio.matchLoadingMusic = Clips("loading");
		audio.matchEndMusic = Clips("matchEnd");
		audio.spWinMusic = Clips("win");
		audio.spLoseMusic = Clips("lose");
		GameManager game = root.AddComponent<GameManager>();
		game.playerPrefab = Prefabs.Player;
		game.sceneNames = MapNames;
		// These durations match the four time-voting rows and buttons: 3, 5, 10 and 15.
		game.durationsInMinutes = new[] { 3, 5, 10, 15 };
		game.singlePlayerDeathSound = Clip("spDeath");
		game.currentCharacterCreatorVersion = 1;

		// Order matters: the HUD is built before UIManager, which stores it; the windows before
		// Settings, which borrows their input field; and Settings before MenuButtons, which finds
		// SettingsPanel and CloudSave by name. FillAll runs last, so only fields still null get
		// defaults.
		Managers(root.transform);
		GameObject canvas = Ui("Canvas", root.transform);
		GameObject menu = Ui("MainMenu", canvas.transform);
		Label(menu.transform, "Title", "Main Menu");
		HudManager hud = Hud(canvas.transform);
		// Found by name under the HUD; it starts inactive.
		GameObject hudCanvas = hud.transform.Find("HUDCanvas").gameObject;
		game.OnMatchBeginEvent = new UnityEvent();
		// Starting a match hides the menu and shows the HUD; going back to the main menu swaps
		// them again.
		game.OnMatchBeginEvent.AddListener(() => { menu.SetActive(false); hudCanvas.SetActive(true); });
		game.OnBackToMainMenuEvent = new UnityEvent();
		game.OnBackToMainMenuEvent.AddListener(() => { hudCanvas.SetActive(false); menu.SetActive(true); });

		UIManager ui = canvas.AddComponent<UIManager>();
		ui.hudManager = hud;
		ui.WindowManager = Windows(canvas.transform);
		Menus(ui, menu.transform, canvas.transform, uma);
		// Read after Menus, which creates the customizer.
		game.characterCustomizer = ui.wholeCharacterCustomizer.GetComponent<CharacterCustomizer>();
		Settings(canvas.transform, menu.transform, ui.WindowManager);
		MenuButtons(menu.transform, canvas.transform);
		FillAll(root);
		FillAll(uma);
	}

	static void Managers(Transform parent)
	{
		GameObject go = Obj("Managers", parent);
		go.AddComponent<PlayersManager>();
		go.AddComponent<MessageManager>();
		go.AddComponent<MatchManager>();
		go.AddComponent<IAPManager>();
		go.AddComponent<MapImages>();
		// Takes a snapshot of Prefabs.Pooled, so BuildAll must already have run.
		go.AddComponent<ObjectPool>().objectPrefabs = Prefabs.Pooled.ToArray();
		Obj("AIController", go.transform).AddComponent<AIController>().mgsAlertAudio = Clip("alert");
		AIVoice voice = Obj("AIVoice", go.transform).AddComponent<AIVoice>();
		foreach (string lines in new[] { "GetAlerted", "EngageEnemy", "Curses", "RunForCover", "LookingForPlayer", "PlayerDied", "FellowTerroristDied", "PlayerNotFound" })
			typeof(AIVoice).GetField(lines).SetValue(voice, Clips(lines, 2));

		GunDatabase guns = go.AddComponent<GunDatabase>();
		guns.allGuns = Prefabs.Guns.ToArray();
		guns.grenadeIcon = BlankSprite;
		guns.c4Icon = BlankSprite;
		guns.c4Cost = 1000;
		// The same XM1014 the weapon pickup carries.
		guns.biggestShotgun = Prefabs.Guns.Find(g => g.name == "XM1014");

		RankManager ranks = go.AddComponent<RankManager>();
		string[] names = { "Recruit", "Private", "Corporal", "Sergeant", "Lieutenant", "Captain", "Major", "Colonel", "General" };
		// Parallel to names, index by index: Sergeant, index 3, needs 3000 xp, and General, index
		// 8, needs 80000. Both arrays must keep the same length.
		int[] xps = { 0, 500, 1500, 3000, 6000, 10000, 20000, 40000, 80000 };
		ranks.ranks = new RankManager.Rank[names.Length];
		for (int i = 0; i < names.Length; i++)
			ranks.ranks[i] = new RankManager.Rank { name = names[i], xp = xps[i], icon = BlankSprite, saveKeysOfUnlockedItems = new string[0] };

		GameObject flags = Obj("FlagControl", go.transform);
		flags.AddComponent<AudioSource>();
		FlagControl flagControl = flags.AddComponent<FlagControl>();
		flagControl.countdownStartAudio = Clip("countdownStart");
		flagControl.countdownStopAudio = Clip("countdownStop");
		flagControl.flagCaptureAudio = Clip("capture");

		PickupManager pickups = go.AddComponent<PickupManager>();
		pickups.pickupPrefabs = Prefabs.Pickups.ToArray();
		// A straight line from (0,0) to (1,1).
		pickups.probabilityCurve = AnimationCurve.Linear(0, 0, 1, 1);
		pickups.maxPickupsInLevel = 4;

		go.AddComponent<GooglePlayConnection>();
		MyNetManager net = go.AddComponent<MyNetManager>();
		net.hostAddress = LanAddress;
		net.port = LanPort;
		go.AddComponent<LANPlayersManager>();
		go.AddComponent<LANMessages>();
	}

	static Window Windows(Transform canvas)
	{
		// The window root and every window under it start inactive.
		GameObject go = Ui("Window", canvas, false);
		Window w = go.AddComponent<Window>();
		w.InfoWindow = Ui("InfoWindow", go.transform, false);
		w.infoWindowTitle = Label(w.InfoWindow.transform, "Title");
		w.infoWindowMatter = Label(w.InfoWindow.transform, "Matter");
		Button(w.InfoWindow.transform, "OK", w.Done);
		w.WaitWindow = Ui("WaitWindow", go.transform, false);
		w.waitWindowMatter = Label(w.WaitWindow.transform, "Matter");
		Ui("Spinner", w.WaitWindow.transform).AddComponent<LoadingRotatingImage>();
		w.ActionWindow = Ui("ActionWindow", go.transform, false);
		w.actionWindowTitle = Label(w.ActionWindow.transform, "Title");
		w.actionWindowMatter = Label(w.ActionWindow.transform, "Matter");
		Button(w.ActionWindow.transform, "Yes", w.OnClickPositiveButton);
		Button(w.ActionWindow.transform, "No", w.OnClickNegativeButton);
		w.EnterNameWindow = Ui("EnterNameWindow", go.transform, false);
		Label(w.EnterNameWindow.transform, "Title", "Enter your name");
		w.inputField = Ui("NameInput", w.EnterNameWindow.transform).AddComponent<InputField>();
		// SettingsManager.Instance is looked up when the button is clicked, not when the window is
		// built.
		Button(w.EnterNameWindow.transform, "Done", () => { SettingsManager.Instance.DoneEnteringName(); w.HideAllWindows(); });
		w.ColorSelectWindow = Ui("ColorSelectWindow", go.transform, false);
		Label(w.ColorSelectWindow.transform, "Title", "Pick a colour");
		w.colorPicker = Ui("ColorPicker", w.ColorSelectWindow.transform).AddComponent<ColorPicker>();
		// The picker's hex field: shows the colour on opening; a colour typed there (RRGGBBAA) is picked.
		InputField hex = Ui("ColorHex", w.ColorSelectWindow.transform).AddComponent<InputField>();
		// The colour changes only when the text differs from the current colour's hex, so the text
		// written on opening does not set the colour again. A leading '#' is stripped before
		// HexToColor.
		hex.onValueChanged.AddListener(text => { if (text != ElvaroUtils.ColorToHex(w.colorPicker.CurrentColor)) w.colorPicker.CurrentColor = ElvaroUtils.HexToColor(text.TrimStart('#')); });
		w.OnWindowShow = new UnityEvent();
		// Each time a window is shown, the hex field is refreshed from the picker's colour.
		w.OnWindowShow.AddListener(() => hex.text = ElvaroUtils.ColorToHex(w.colorPicker.CurrentColor));
		Button(w.ColorSelectWindow.transform, "Select", w.OnClickSelectColorButton);
		return w;
	}

	static void Menus(UIManager ui, Transform menu, Transform canvas, GameObject uma)
	{
		// Both voting panels hang off the canvas, not the menu, and start hidden.
		GameObject voting = Ui("MapVoting", canvas, false);
		ui.wholeMapVotingSystem = voting;
		Label(voting.transform, "Title", "Vote for a map");
		// Each VoteRow adds a hidden row and returns its "Votes" label, which UIManager keeps.
		ui.CarnageVotes = VoteRow(voting.transform, "Carnage");
		ui.CompanyVotes = VoteRow(voting.transform, "Company");
		ui.TheaterVotes = VoteRow(voting.transform, "Theater");
		ui.VillaVotes = VoteRow(voting.transform, "Villa");
		ui.ApocalypseVotes = VoteRow(voting.transform, "Apocalypse");
		ui.FallerVotes = VoteRow(voting.transform, "Faller");
		ui.mapTimerImage = Ui("Timer", voting.transform).AddComponent<Image>();
		GameObject timeVoting = Ui("TimeVoting", canvas, false);
		ui.wholeTimeVotingSystem = timeVoting;
		Label(timeVoting.transform, "Title", "Vote for the round time");
		ui.threeMinute = VoteRow(timeVoting.transform, "3 Minutes");
		ui.FiveMinute = VoteRow(timeVoting.transform, "5 Minutes");
		ui.TenMinute = VoteRow(timeVoting.transform, "10 Minutes");
		ui.FifteenMinute = VoteRow(timeVoting.transform, "15 Minutes");
		ui.timeVotingTimerImage = Ui("Timer", timeVoting.transform).AddComponent<Image>();
		ui.disableVotingGO = Ui("VoteCast", canvas, false);
		Label(ui.disableVotingGO.transform, "Text", "Vote cast");

		GameObject iap = Ui("IAPScreen", menu, false);
		ui.IAPScreen = iap;
		IAPScreen iapScreen = iap.AddComponent<IAPScreen>();
		Label(iap.transform, "Title", "Black Gold Store");
		iapScreen.blackGoldAmount = Label(iap.transform, "Balance");
		// The store buttons resolve IAPManager.Instance at click time.
		Button(iap.transform, "Buy 500", () => IAPManager.Instance.BuyBGold500());
		Button(iap.transform, "Buy 2000", () => IAPManager.Instance.BuyBGold2000());
		Button(iap.transform, "Buy 3600", () => IAPManager.Instance.BuyBGold3600());
		Button(iap.transform, "Buy 8000", () => IAPManager.Instance.BuyBGold8000());
		Button(iap.transform, "Buy 20000", () => IAPManager.Instance.BuyBGold20000());
		Button(iap.transform, "Close Store", () => iap.SetActive(false));

		ui.WeaponSelector = Weapons(menu);
		ui.wholeCharacterCustomizer = Customizer(menu, uma);
		ControlsLayout(menu);
		ui.lanCompatibleText = Label(menu, "LanVersion");
		ui.lanCompatibleText2 = Label(menu, "LanVersion2");
		// Any UIManager fields still null receive child elements named after themselves.
		Fill(ui, true);
	}

	/// <summary>The main menu's buttons, each wired to what the scene's button calls.</summary>
	static void MenuButtons(Transform menu, Transform canvas)
	{
		// Both children exist only after Settings has run; without them Find returns null and
		// .gameObject throws.
		GameObject settings = menu.Find("SettingsPanel").gameObject, cloud = menu.Find("CloudSave").gameObject;
		Button(menu, "Change Name", () => UIManager.Instance.OnClickChangeNameButton());
		Button(menu, "Customize", () => UIManager.Instance.wholeCharacterCustomizer.SetActive(true));
		Button(menu, "Primary Weapon", () => UIManager.Instance.WeaponSelector.SelectPrimaryWeapon(UIManager.Instance.WeaponSelector.RefreshBlackGoldCount));
		Button(menu, "Secondary Weapon", () => UIManager.Instance.WeaponSelector.SelectSecondaryWeapon(UIManager.Instance.WeaponSelector.RefreshBlackGoldCount));
		Button(menu, "Throwable", () => UIManager.Instance.WeaponSelector.SelectThrowableWeapon(UIManager.Instance.WeaponSelector.RefreshBlackGoldCount));
		Button(menu, "Black Gold", () => UIManager.Instance.ShowIAPScreen());
		Button(menu, "Settings", () => settings.SetActive(!settings.activeSelf));
		// The controls layout screen is found by name when the button is clicked.
		Button(menu, "Controls", () => menu.Find("ControlsReposition").gameObject.SetActive(true));
		Button(menu, "Cloud Save", () => { cloud.SetActive(true); SettingsManager.Instance.OnEnableCloudSaveMenu(); });
		Button(cloud.transform, "Save To Cloud", () => SettingsManager.Instance.OnSaveButtonPress());
		Button(cloud.transform, "Load From Cloud", () => SettingsManager.Instance.OnLoadButtonPress());
		Button(cloud.transform, "Saved Games", () => SettingsManager.Instance.ShowSelectUI());
		Button(cloud.transform, "Close Cloud", () => cloud.SetActive(false));
		foreach (string map in MapNames)
			Button(menu, map, () => UIManager.Instance.SetPlaySceneSinglePlayer(map));
		Button(menu, "Easy", () => GameManager.Instance.SetDifficulty(GameManager.DIFFICULTY_EASY));
		Button(menu, "Medium", () => GameManager.Instance.SetDifficulty(GameManager.DIFFICULTY_MEDIUM));
		Button(menu, "Realistic", () => GameManager.Instance.SetDifficulty(GameManager.DIFFICULTY_REALISTIC));
		Button(menu, "Single Player", () => UIManager.Instance.OnSinglePlayerButton());
		Button(menu, "Sign In", () => GooglePlayConnection.Instance.LogIn());
		Button(menu, "Deathmatch", () => GameManager.Instance.SetMatchTypeDM());
		Button(menu, "Team Deathmatch", () => GameManager.Instance.SetMatchTypeTDM());
		Button(menu, "Co-op", () => GameManager.Instance.SetMatchTypeCOOP());
		Button(menu, "Capture The Area", () => GameManager.Instance.SetMatchTypeCTA());
		Button(menu, "Quick Match", () => UIManager.Instance.OnQuickMatchButton());
		Button(menu, "Invite", () => UIManager.Instance.OnCustomMatchButton());
		Button(menu, "Inbox", () => UIManager.Instance.OnShowInboxButton());
		Button(menu, "LAN", () => { SettingsManager.Instance.ShowLANHelpIfDoesntKnow(); UIManager.Instance.ShowLANCompatibleVersion(); });
		Button(menu, "Host LAN", () => MyNetManager.Instance.HostGame());
		Button(menu, "Join LAN", () => MyNetManager.Instance.JoinGame());
		Button(menu, "Start LAN Match", () => MyNetManager.Instance.StartLANMatch());
		Button(menu, "Exit", () => UIManager.Instance.OnPressExitButton());
		foreach (string map in MapNames)
			Button(canvas.Find("MapVoting"), map + " Vote", () => GameManager.Instance.SendMyMapVote(map));
		foreach (int minutes in new[] { 3, 5, 10, 15 })
			Button(canvas.Find("TimeVoting"), minutes + " Minutes Vote", () => GameManager.Instance.SendMyTimeVote(minutes));
	}

	static Text VoteRow(Transform parent, string title)
	{
		// Each row starts hidden.
		GameObject row = Ui(title, parent, false);
		Label(row.transform, "Title", title);
		return Label(row.transform, "Votes");
	}

	static WeaponSelector Weapons(Transform parent)
	{
		GameObject go = Ui("WeaponSelector", parent, false);
		WeaponSelector w = go.AddComponent<WeaponSelector>();
		Label(go.transform, "Title", "Weapons");
		w.blackGoldAmount = Label(go.transform, "BlackGold");
		w.GunsListItem = Prefabs.GunsListItem;
		w.GunsListContainer = Ui("GunsList", go.transform);
		w.weaponsPanel = Ui("WeaponKinds", go.transform, false);
		w.throwablesPanel = Ui("ThrowableKinds", go.transform, false);
		w.WeaponDisplayObject = Ui("WeaponDisplay", go.transform, false);
		Transform d = w.WeaponDisplayObject.transform;
		w.icon = Ui("Icon", d).AddComponent<Image>();
		w.Damage = Label(d, "Damage");
		w.Range = Label(d, "Range");
		w.RPM = Label(d, "RPM");
		w.MagCapacity = Label(d, "MagCapacity");
		w.ReloadTime = Label(d, "ReloadTime");
		w.CostText = Label(d, "Cost");
		w.TaareefText = Label(go.transform, "Taareef");
		w.ThrowableDisplayObject = Ui("ThrowableDisplay", go.transform, false);
		Transform t = w.ThrowableDisplayObject.transform;
		w.throwableIcon = Ui("Icon", t).AddComponent<Image>();
		w.ThrowableDescription = Label(t, "Description");
		w.ThrowableCost = Label(t, "Cost");
		// Select and Purchase are built here without click actions.
		w.selectWeaponButton = Button(go.transform, "Select");
		w.purchaseWeaponButton = Button(go.transform, "Purchase");
		Button(w.weaponsPanel.transform, "Assault Rifles", w.ShowAssaultRifles);
		Button(w.weaponsPanel.transform, "Shotguns", w.ShowShotguns);
		Button(w.weaponsPanel.transform, "SMGs", w.ShowSubMachineGuns);
		Button(w.weaponsPanel.transform, "Machine Guns", w.ShowMachineGuns);
		Button(w.weaponsPanel.transform, "Snipers", w.ShowSnipers);
		Button(w.weaponsPanel.transform, "Handguns", w.ShowHandguns);
		Button(w.throwablesPanel.transform, "Throwables", w.ShowThrowables);
		Button(go.transform, "Close Weapons", () => go.SetActive(false));
		// Runs after the explicit wiring, so only leftover UI fields get generated children.
		Fill(w, true);
		return w;
	}

	static GameObject Customizer(Transform parent, GameObject uma)
	{
		GameObject go = Ui("CharacterCustomizer", parent, false);
		CharacterCustomizer c = go.AddComponent<CharacterCustomizer>();
		Label(go.transform, "Title", "Character Customizer");
		c.parent = Obj("CharacterPosition", go.transform).transform;
		// The UMA generator and libraries go on the separate UMA object, not on the customizer.
		c.generator = uma.AddComponent<UMAGeneratorBase>();
		c.slotLibrary = uma.AddComponent<SlotLibrary>();
		c.overlayLibrary = uma.AddComponent<OverlayLibrary>();
		c.raceLibrary = uma.AddComponent<RaceLibrary>();
		c.animController = new RuntimeAnimatorController();
		c.rightHandBoneName = "RightHand";
		c.defaultSkinToneColor = new Color(0.87f, 0.67f, 0.52f);
		// Shirtless passes no texture names, so its params array is empty.
		c.clothesTops = new[]
		{
			Top("T-Shirt", "MaleTshirt", CharacterCustomizer.TopType.HALFSLEEVE, true, "TshirtOverlay"),
			Top("Hoodie", "MaleHoodie", CharacterCustomizer.TopType.FULLSLEEVE, false, "HoodieOverlay"),
			Top("Jacket", "MaleJacket", CharacterCustomizer.TopType.FULLSLEEVEWITHHANDS, true, "JacketOverlay"),
			Top("Shirtless", string.Empty, CharacterCustomizer.TopType.NONE, false),
		};
		c.hats = new[]
		{
			new CharacterCustomizer.Hat { displayName = "No Hat", slotName = string.Empty, textureNames = new string[0] },
			new CharacterCustomizer.Hat { displayName = "Red Cap", slotName = "HatRedBlack", textureNames = new[] { "HatRedBlack" } },
			new CharacterCustomizer.Hat { displayName = "Beanie", slotName = "Beanie", isColorable = true, textureNames = new[] { "BeanieOverlay" } },
		};
		c.topsListItem = Prefabs.ClothesListItem;
		// Tops and hats share one list item prefab.
		c.hatsListItem = Prefabs.ClothesListItem;
		c.topsList = Ui("TopsList", go.transform);
		c.hatsList = Ui("HatsList", go.transform);
		Button(go.transform, "Tops", c.PopulateTopsList);
		Button(go.transform, "Hats", c.PopulateHatsList);
		Button(go.transform, "Shoe Colour", c.SelectShoeColor);
		Button(go.transform, "Pants Colour", c.SelectPantsColor);
		Button(go.transform, "Skin Tone", c.SelectSkinToneColor);
		Button(go.transform, "Save", c.Save);
		Button(go.transform, "Close Customizer", () => go.SetActive(false));
		Fill(c, true);
		// Fill has already made a slider for each null public Slider field. Every public Slider
		// field now calls updateShapeAttrs when it changes.
		foreach (FieldInfo f in typeof(CharacterCustomizer).GetFields())
			if (f.FieldType == typeof(Slider))
				((Slider)f.GetValue(c)).onValueChanged.AddListener(v => c.updateShapeAttrs());
		return go;
	}

	static CharacterCustomizer.ClothesTop Top(string name, string slot, CharacterCustomizer.TopType type, bool colorable, params string[] textures)
	{
		return new CharacterCustomizer.ClothesTop { displayName = name, slotName = slot, type = type, colorable = colorable, textureNames = textures };
	}

	static void ControlsLayout(Transform parent)
	{
		GameObject go = Ui("ControlsReposition", parent, false);
		Label(go.transform, "Title", "Drag the controls where you want them");
		ControlsReposition c = go.AddComponent<ControlsReposition>();
		// ControlPlaces indices: 0 grenade, 1 melee, 2 left stick, 3 right stick, the same places
		// the HUD uses.
		c.grenadeButton = Draggable(go.transform, "GrenadeButton", ControlPlaces[0]);
		c.meleeButton = Draggable(go.transform, "MeleeButton", ControlPlaces[1]);
		c.leftJS = Draggable(go.transform, "LeftJS", ControlPlaces[2]);
		c.rightJS = Draggable(go.transform, "RightJS", ControlPlaces[3]);
		c.fixedJoysticksToggle = Ui("FixedJoysticks", go.transform).AddComponent<Toggle>();
		c.fixedJoysticksToggle.onValueChanged.AddListener(c.ToggleFixedJoysticks);
		c.shootSensitivitySlider = Ui("ShootSensitivity", go.transform).AddComponent<Slider>();
		c.shootSensitivitySlider.onValueChanged.AddListener(c.OnShootSensitivityChanged);
		c.restoreButton = Button(go.transform, "Restore", c.RestoreDefaults).gameObject;
		// The restore button starts hidden.
		c.restoreButton.SetActive(false);
		Button(go.transform, "Close Controls", () => go.SetActive(false));
	}

	static UNCDraggable Draggable(Transform parent, string name, Vector3 position)
	{
		GameObject go = Ui(name, parent);
		// Set after parenting, so the place is relative to the layout screen.
		go.transform.localPosition = position;
		UNCDraggable d = go.AddComponent<UNCDraggable>();
		d.ghost = Ui("Ghost", go.transform).AddComponent<Image>();
		return d;
	}

	static void Settings(Transform canvas, Transform menu, Window window)
	{
		GameObject go = Ui("Settings", canvas);
		go.AddComponent<AudioSource>();
		SettingsManager s = go.AddComponent<SettingsManager>();
		// The settings share the name window's InputField.
		s.inputField = window.inputField;
		s.lanHelpText = "Both phones on the same network: one hosts, the other joins the host's address.";
		s.knowBetaText = "This is a development build. Things may change or break.";
		s.addCurrencySound = Clip("coins");
		// The settings panel and cloud save panel sit under the menu and start hidden.
		GameObject panel = Ui("SettingsPanel", menu, false);
		s.moveCameraWhileShooting = Ui("MoveCameraWhileShooting", panel.transform).AddComponent<Toggle>();
		s.moveCameraWhileShooting.onValueChanged.AddListener(s.ToggleMoveCameraWhileShooting);
		s.environmentImpactParticles = Ui("ImpactParticles", panel.transform).AddComponent<Toggle>();
		s.environmentImpactParticles.onValueChanged.AddListener(v => s.EnvironmentImpactParticles = v);
		s.chatPopups = Ui("ChatPopups", panel.transform).AddComponent<Toggle>();
		s.chatPopups.onValueChanged.AddListener(s.ToggleChatPopups);
		s.musicVolumeSlider = Ui("MusicVolume", panel.transform).AddComponent<Slider>();
		s.musicVolumeSlider.onValueChanged.AddListener(s.OnMusicVolumeSliderChange);
		s.sfxVolumeSlider = Ui("SfxVolume", panel.transform).AddComponent<Slider>();
		s.sfxVolumeSlider.onValueChanged.AddListener(s.OnSFXVolumeSliderChange);
		GameObject cloud = Ui("CloudSave", menu, false);
		Label(cloud.transform, "Title", "Cloud Save");
		s.cloudSaveStatusText = Label(cloud.transform, "Status");
		s.upgradeProcess = Ui("UpgradeProcess", go.transform, false);
		s.upgradeBox = Ui("UpgradeBox", s.upgradeProcess.transform);
		s.upgradeBoxMatter = Label(s.upgradeBox.transform, "Matter", "Sign in with Google Play to turn it into Black Gold with your cloud save, or choose No to convert it on this phone.");
		Button(s.upgradeBox.transform, "Sign In And Convert", s.OnUpgradeBoxSignInButtonClicked);
		Button(s.upgradeBox.transform, "No Thanks", s.OnUpgradeBoxNoButtonClicked);
		s.upgradePleaseWaitScreen = Ui("PleaseWait", s.upgradeProcess.transform, false);
		Label(s.upgradePleaseWaitScreen.transform, "Text", "Please wait...");
		s.wholeBlackGoldScreen = Ui("BlackGoldAdded", go.transform, false);
		Label(s.wholeBlackGoldScreen.transform, "Title", "Black Gold");
		s.blackGoldAmountText = Label(s.wholeBlackGoldScreen.transform, "Amount");
		Button(s.wholeBlackGoldScreen.transform, "Collect", () => s.wholeBlackGoldScreen.SetActive(false));
		// The menu's settings panel carries a SettingsManager of its own, so each time it opens its OnEnable
		// puts the current values on the controls; the one above, always active, stays Instance. Its Start's
		// first-run checks find the same windows, but the upgrade text it would prefix again is its own, unseen.
		SettingsManager shown = panel.AddComponent<SettingsManager>();
		// Every public field is copied, so both SettingsManagers point at the same toggles,
		// sliders, texts and screens. Only upgradeBoxMatter is replaced below.
		foreach (FieldInfo f in typeof(SettingsManager).GetFields(BindingFlags.Public | BindingFlags.Instance))
			f.SetValue(shown, f.GetValue(s));
		shown.upgradeBoxMatter = Label(Ui("UpgradeBoxMatter", panel.transform, false).transform, "Matter");
	}

	static HudManager Hud(Transform canvas)
	{
		GameObject go = Ui("HUD", canvas);
		go.AddComponent<AudioSource>();
		HudManager h = go.AddComponent<HudManager>();
		// Hidden until a match begins.
		GameObject c = Ui("HUDCanvas", go.transform, false);
		Transform t = c.transform;
		HUD controls = c.AddComponent<HUD>();
		h.healthBar = Ui("HealthBar", t).AddComponent<UIBarScript>();
		h.healthBar.fillImage = h.healthBar.gameObject.AddComponent<Image>();
		h.rotateReloadSprite = Ui("Reloading", t).AddComponent<RotateSprite>();
		// The reload spinner starts switched off.
		h.rotateReloadSprite.enabled = false;
		h.topMiddleText = Label(t, "TopMiddle");
		h.xpCountText = Label(t, "XP");
		h.remainingAmmo = Label(t, "Ammo");
		h.remainingMags = Label(t, "Mags");
		h.throwableAmmoText = Label(t, "Throwables");
		h.flagTimer = Label(t, "FlagTimer");
		// Three distances paired index by index with three heights.
		h.distances = new[] { 7f, 10f, 14f };
		h.heights = new[] { 12f, 18f, 25f };
		h.grenadeIcon = BlankSprite;
		h.c4Icon = BlankSprite;
		// The chained assignments make all these fields share BlankSprite.
		h.flagA = h.flagB = h.flagNone = BlankSprite;
		h.zoomInSprite = h.zoomOutSprite = BlankSprite;
		h.chatNotificationSound = Clip("chat");
		h.levelUpSound = Clip("levelUp");
		h.killTrackerListItemPrefab = Prefabs.KillTrackerListItem;
		h.chatListItemPrefab = Prefabs.ChatListItem;
		h.scoresListItemPrefab = Prefabs.ScoresListItem;
		h.killTrackerList = Ui("KillTracker", t).transform;
		h.blastButton = Button(t, "Blast", h.UserInputBlastButton).gameObject;
		h.pickupButton = Button(t, "Pick Up", h.UserInputPickupButton).gameObject;
		h.flagButton = Button(t, "Capture", h.UserInputFlagButton).gameObject;
		// The context buttons start hidden.
		h.blastButton.SetActive(false);
		h.pickupButton.SetActive(false);
		h.flagButton.SetActive(false);
		h.overallFlagUI = Ui("Flags", t, false);
		h.flag1 = Ui("FlagIcon1", h.overallFlagUI.transform).AddComponent<Image>();
		h.flag2 = Ui("FlagIcon2", h.overallFlagUI.transform).AddComponent<Image>();
		h.flag3 = Ui("FlagIcon3", h.overallFlagUI.transform).AddComponent<Image>();
		h.overallProgressIndicator = Ui("Capturing", t, false);
		Label(h.overallProgressIndicator.transform, "Text", "Capturing...");
		h.progressImage = h.overallProgressIndicator.AddComponent<Image>();
		Button(t, "Pause", h.BtnPause);
		Button(t, "Zoom", h.UserInputZoomButton);
		Button(t, "Reload", h.UserInputReloadButton);
		Button(t, "Switch", h.UserInputSwitchGun);
		controls.GrenadeButton = Button(t, "Grenade", h.UserInputGrenade).gameObject;
		controls.MeleeButton = Button(t, "Melee", h.UserInputMeleeButton).gameObject;
		controls.BlastButton = h.blastButton;
		controls.LeftJS = Ui("LeftJS", t);
		controls.LeftJS.AddComponent<CnControls.SimpleJoystick>();
		controls.RightJS = Ui("RightJS", t);
		controls.RightJS.AddComponent<CnControls.SimpleJoystick>();
		GameObject[] placed = { controls.GrenadeButton, controls.MeleeButton, controls.LeftJS, controls.RightJS, controls.BlastButton };
		for (int i = 0; i < placed.Length; i++)
			placed[i].transform.localPosition = ControlPlaces[i % 4];
		controls.TutorialScreen = Ui("Tutorial", t, false);
		Label(controls.TutorialScreen.transform, "Text", "Left stick moves, right stick aims and shoots.");
		Button(controls.TutorialScreen.transform, "Got It", () => controls.TutorialScreen.SetActive(false));

		h.wholeCommonHeader = Ui("CommonHeader", t, false);
		h.commonHeaderText = Label(h.wholeCommonHeader.transform, "Text");

		h.wholePausePanel = Ui("Pause", t, false);
		Transform p = h.wholePausePanel.transform;
		Label(p, "Title", "Paused");
		h.chatList = Ui("Chat", p).transform;
		h.chatInputField = Ui("ChatInput", p).AddComponent<InputField>();
		Button(p, "Send All", h.SendChatMessageToAll);
		Button(p, "Send Team", h.SendChatMessageToTeam);
		h.musicVolumeSliderHud = Ui("MusicVolume", p).AddComponent<Slider>();
		// The pause panel's controls forward to SettingsManager.Instance at change time.
		h.musicVolumeSliderHud.onValueChanged.AddListener(v => SettingsManager.Instance.OnMusicVolumeSliderChange(v));
		h.sfxVolumeSliderHud = Ui("SfxVolume", p).AddComponent<Slider>();
		h.sfxVolumeSliderHud.onValueChanged.AddListener(v => SettingsManager.Instance.OnSFXVolumeSliderChange(v));
		h.envImpactParticlesToggle = Ui("ImpactParticles", p).AddComponent<Toggle>();
		h.envImpactParticlesToggle.onValueChanged.AddListener(v => SettingsManager.Instance.EnvironmentImpactParticles = v);
		Button(p, "Resume", h.BtnResume);
		Button(p, "Leave Match", h.BtnLeaveMatch);

		h.wholeScoreBoard = Ui("Scoreboard", t, false);
		h.normalScoreboard = Ui("Players", h.wholeScoreBoard.transform, false);
		h.normalList = Ui("List", h.normalScoreboard.transform).transform;
		h.teamScoreboard = Ui("Teams", h.wholeScoreBoard.transform, false);
		Label(h.teamScoreboard.transform, "TeamA", "Team A");
		h.team0List = Ui("TeamAList", h.teamScoreboard.transform).transform;
		Label(h.teamScoreboard.transform, "TeamB", "Team B");
		h.team1List = Ui("TeamBList", h.teamScoreboard.transform).transform;
		Button(h.wholeScoreBoard.transform, "Close Scores", () => h.wholeScoreBoard.SetActive(false));

		h.roundEndingBackground = Ui("RoundEndingBackground", t, false);
		h.wholeRoundEndingScreen = Ui("RoundEnding", t, false);
		Transform r = h.wholeRoundEndingScreen.transform;
		h.nextRoundText = Label(r, "NextRound");
		h.RewardsScreen = Ui("Rewards", r, false);
		Transform rw = h.RewardsScreen.transform;
		h.rewardsDescriptionText = Label(rw, "Description");
		h.levelNumber = Label(rw, "Level");
		h.rankName = Label(rw, "Rank");
		h.currentXP = Label(rw, "CurrentXP");
		h.nextLevelXP = Label(rw, "NextLevelXP");
		h.rewardsSlider = Ui("Progress", rw).AddComponent<Image>();
		// The rewards button hides the scoreboard and shows the rewards screen.
		h.rewardsButton = Button(r, "Rewards", () => { h.wholeScoreBoard.SetActive(false); h.RewardsScreen.SetActive(true); }).gameObject;
		h.scoresButton = Button(r, "Scores", h.ShowScoreboard).gameObject;
		h.exitButton = Button(r, "Exit", h.Btn_BackToMainMenu).gameObject;
		h.singlePlayerButtons = Ui("SinglePlayerButtons", r, false);
		Transform sp = h.singlePlayerButtons.transform;
		Button(sp, "Play Again", h.BtnPlayAgain);
		h.shotgunButton = Button(sp, "Play With Shotgun", h.OnClickPlayWithShotgunButton).gameObject;
		h.doubleGoldButton = Button(sp, "Double Black Gold", h.OnClickDoubleBlackGoldButton).gameObject;
		h.showLeaderboardButton = Button(sp, "Leaderboard", h.ShowLeaderboardOfCurrentMap).gameObject;
		Button(sp, "Main Menu", h.Btn_BackToMainMenu);
		// Both fills run after the explicit wiring.
		Fill(h, true);
		Fill(controls, true);
		return h;
	}

	/// <summary>
	/// One plain map layout serves every play scene name.
	/// </summary>
	public static void Map(string name)
	{
		int env = GameManager.LAYER_Environment;
		GameObject level = Obj(name);
		// A 1-thick floor centred at y −0.5 puts its top at 0. At 40 wide it spans −20 to 20 on
		// both X and Z.
		GameObject floor = Obj("Floor", level.transform, new Vector3(0, -0.5f, 0), "Untagged", env);
		Box<BoxCollider>(floor, new Vector3(40, 1, 40));
		// Walls 1 thick at ±20.5 hug the floor edges. At 3 tall, centred at 1.5, they stand from 0
		// to 3, and a length of 42 covers the corners.
		Wall(level, "WallNorth", new Vector3(0, 1.5f, 20.5f), new Vector3(42, 3, 1));
		Wall(level, "WallSouth", new Vector3(0, 1.5f, -20.5f), new Vector3(42, 3, 1));
		Wall(level, "WallWest", new Vector3(-20.5f, 1.5f, 0), new Vector3(1, 3, 42));
		// The east wall has a gap in the middle where the floor ends and a player can fall off.
		Wall(level, "WallEast1", new Vector3(20.5f, 1.5f, 12), new Vector3(1, 3, 18));
		// The east segments span z 3 to 21 and z −21 to −3, leaving a 6-wide gap from −3 to 3.
		Wall(level, "WallEast2", new Vector3(20.5f, 1.5f, -12), new Vector3(1, 3, 18));
		// Crates and the barrier are made with Wall, so they sit on the environment layer and are
		// hidable.
		Wall(level, "Crate1", new Vector3(-6, 1, 4), new Vector3(2, 2, 2));
		Wall(level, "Crate2", new Vector3(7, 1, 2), new Vector3(2, 2, 2));
		Wall(level, "Barrier", new Vector3(0, 1, 9), new Vector3(8, 2, 1));

		// Both planes are 200 × 200 triggers below the floor. Anything leaving it passes the
		// falling plane at y −3 before the death plane at −15.
		GameObject falling = Obj("FallingPlane", level.transform, new Vector3(0, -3, 0), "Untagged", Prefabs.IgnoreRaycast);
		Box<BoxCollider>(falling, new Vector3(200, 1, 200), true);
		falling.AddComponent<StartFalling>();
		GameObject death = Obj("DeathPlane", level.transform, new Vector3(0, -15, 0), "Untagged", Prefabs.IgnoreRaycast);
		Box<BoxCollider>(death, new Vector3(200, 1, 200), true);
		death.AddComponent<DeathPlane>();

		MapManager map = level.AddComponent<MapManager>();
		map.singlePlayerSpawnPoint = Obj("SinglePlayerSpawn", level.transform, new Vector3(0, 0, -15)).transform;
		// Eight spawn points, named SpawnPoint1 to SpawnPoint8.
		Vector3[] spawns = { new Vector3(-15, 0, -15), new Vector3(15, 0, -15), new Vector3(-15, 0, 15), new Vector3(15, 0, 15), new Vector3(0, 0, -10), new Vector3(0, 0, 15), new Vector3(-12, 0, 0), new Vector3(12, 0, -4) };
		map.spawnPoints = new Transform[spawns.Length];
		for (int i = 0; i < spawns.Length; i++)
			map.spawnPoints[i] = Obj("SpawnPoint" + (i + 1), level.transform, spawns[i]).transform;
		// One music clip, named after the map with "Music0" appended.
		map.mapBGMs = Clips(name + "Music");

		// The covers flank the crates and sit behind the barrier. Crate1 spans x −7 to −5, with
		// covers at −8 and −4; Crate2 spans 6 to 8, with covers at 5 and 9. The barrier spans z
		// 8.5 to 9.5, with covers at z 10.
		Vector3[] covers = { new Vector3(-8, 0, 4), new Vector3(-4, 0, 4), new Vector3(5, 0, 2), new Vector3(9, 0, 2), new Vector3(-3, 0, 10), new Vector3(3, 0, 10) };
		for (int i = 0; i < covers.Length; i++)
		{
			GameObject cover = Obj("Cover" + (i + 1), level.transform, covers[i], GameManager.TAG_COVER, Prefabs.IgnoreRaycast);
			Box<BoxCollider>(cover, new Vector3(0.5f, 0.5f, 0.5f), true);
		}
		Vector3[] pickups = { new Vector3(-16, 0, -4), new Vector3(16, 0, 6), new Vector3(-10, 0, 16), new Vector3(8, 0, -16), new Vector3(0, 0, 5), new Vector3(-16, 0, 10) };
		for (int i = 0; i < pickups.Length; i++)
			Obj("PickupSpawn" + (i + 1), level.transform, pickups[i], "PickUpSpawnPoint", 0);
		Vector3[] flags = { new Vector3(-12, 0, 8), new Vector3(0, 0, 0), new Vector3(12, 0, 8) };
		for (int i = 0; i < flags.Length; i++)
		{
			GameObject f = Obj("Flag" + (i + 1), level.transform, flags[i], "Flag", Prefabs.IgnoreRaycast);
			// Each flag has a 3 × 2 × 3 trigger centred 1 up, with three child markers for A, B
			// and none.
			Box<BoxCollider>(f, new Vector3(3, 2, 3), true, new Vector3(0, 1, 0));
			Flag flag = f.AddComponent<Flag>();
			flag.flagA = Obj("FlagA", f.transform);
			flag.flagB = Obj("FlagB", f.transform);
			flag.flagNone = Obj("FlagNone", f.transform);
		}

		// The single-player spawn is out of every soldier's sight while they patrol.
		Vector3[] soldiers = { new Vector3(-10, 0, 12), new Vector3(10, 0, 12), new Vector3(0, 0, 17) };
		for (int i = 0; i < soldiers.Length; i++)
		{
			GameObject soldier = UnityEngine.Object.Instantiate(Prefabs.AISoldier, level.transform);
			soldier.name = "Soldier" + (i + 1);
			soldier.transform.position = soldiers[i];
			// Turned 180° to face −Z. All three soldiers are on team 1.
			soldier.transform.rotation = Quaternion.Euler(0, 180, 0);
			soldier.GetComponent<Player>().teamID = 1;
			// Each soldier patrols between its start and a point 4 along X; the soldier at x 10 (i
			// = 1) goes −4 so it stays inside. This gives (−10,12)→(−6,12), (10,12)→(6,12) and
			// (0,17)→(4,17).
			Transform[] patrol = { Obj(soldier.name + "Patrol1", level.transform, soldiers[i]).transform, Obj(soldier.name + "Patrol2", level.transform, soldiers[i] + new Vector3(i == 1 ? -4 : 4, 0, 0)).transform };
			soldier.GetComponent<AI>().patrolWaypoints = patrol;
		}

		// Tagged MainCamera, so Camera.main finds it, which is how Screen reports its
		// SmoothFollow.
		GameObject cam = Obj("Main Camera", level.transform, new Vector3(0, 12, -22), "MainCamera", 0);
		cam.AddComponent<Camera>();
		SmoothFollow follow = cam.AddComponent<SmoothFollow>();
		follow.rotationDamping = 3;
		follow.heightDamping = 2;
		// The grayscale and colour correction effects start switched off.
		cam.AddComponent<Grayscale>().enabled = false;
		cam.AddComponent<ColorCorrectionCurves>().enabled = false;
		cam.AddComponent<ClearSight>();
		// Runs after every component is added, so only fields still null get defaults.
		FillAll(level);
		FillAll(cam);
	}

	static void Wall(GameObject level, string name, Vector3 position, Vector3 size)
	{
		// Each wall is an environment-layer box with a blank-material renderer and Hidable.
		GameObject wall = Obj(name, level.transform, position, "Untagged", GameManager.LAYER_Environment);
		Box<BoxCollider>(wall, size);
		wall.AddComponent<MeshRenderer>().material = Build.BlankMaterial;
		wall.AddComponent<Hidable>();
	}
}
