/*
 * Keeps the player's settings and progress as properties over Saver keys, binds them to the
 * settings UI, and copies save data to and from one Google Play Games saved-game slot. Start runs
 * the first-launch checks: the upgrade panel for saves older than FirstBlackGoldVersion, name
 * entry, character creation and the beta notice. Cloud work is a chain of callbacks: an Open
 * helper picks the opened-handler, which then reads or commits UTF-8 JSON from Saver. The isSaving
 * flag, set by the save and load buttons, tells OnSavedGameOpened which way to go. Upgrading turns
 * XP into black gold and then saves to the cloud.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in OnEnable only while still null, so the first instance enabled keeps it.
    /// </summary>
    public static SettingsManager Instance;
    /// <summary>
    /// The fallback is read from GameManager.Instance on every get, because the argument is
    /// evaluated before the lookup, so GameManager must exist even when a weapon is stored.
    /// </summary>
    public static string PrimaryWeapon
    {
        get { return Saver.GetString("newprimaryWeapon2", GameManager.Instance.defaultPrimaryGun); }
        set { Saver.SaveString("newprimaryWeapon2", value); }
    }

    public static string SecondaryWeapon
    {
        get { return Saver.GetString("newsecondaryWeapon2", GameManager.Instance.defaultSecondaryGun);}
        set { Saver.SaveString("newsecondaryWeapon2", value); }
    }

    /// <summary>
    /// Stored as the enum member's name; Enum.Parse throws if the stored string names no member,
    /// and Grenade is used when nothing is stored.
    /// </summary>
    public static ThrowableController.ThrowableType Throwable
    {
        get
        {
            return (ThrowableController.ThrowableType) Enum.Parse(typeof(ThrowableController.ThrowableType),
                    Saver.GetString("newthrowableWeapon", ThrowableController.ThrowableType.Grenade.ToString()));
        }
        set { Saver.SaveString("newthrowableWeapon", value.ToString()); }
    }

    /// <summary>
    /// Unset names read as the fallback here, while isNameSaved reads the same key with an empty
    /// fallback and so reports them as not saved.
    /// </summary>
    public static string NameOffline
    {
        get { return Saver.GetString("name", "Noobster"); }
        set { Saver.SaveString("name", value); }
    }

    public static string SkinTone
    {
        get { return Saver.GetString("skinTone", string.Empty); }
        set { Saver.SaveString("skinTone", value); }
    }

    /// <summary>
    /// Start compares this with GameManager's current creator version to decide whether the stored
    /// recipe must be rebuilt.
    /// </summary>
    public static int CharacterCreatorVersion
    {
        get { return Saver.GetInt("charVersion", 0); }
        set { Saver.SaveInt("charVersion", value); }
    }

    public static int XP
    {
        get { return Saver.GetInt("xp", 0); }
        set { Saver.SaveInt("xp", value); }
    }

    /// <summary>
    /// Black gold balance; AddBlackGold writes it, and the cloud read handlers compare the cloud
    /// value against it before overwriting.
    /// </summary>
    public static int BGOLD
    {
        get { return Saver.GetInt("bgold", 0); }
        set { Saver.SaveInt("bgold", value); }
    }

    public static int GRENADES
    {
        get { return Saver.GetInt("grn", 20); }
        set { Saver.SaveInt("grn", value); }
    }

    /// <summary>
    /// Kept under the key "res", and reads as 10 until a value is stored.
    /// </summary>
    public static int C4s
    {
        get { return Saver.GetInt("res", 10); }
        set { Saver.SaveInt("res", value); }
    }

    public static string Recipe
    {
        get { return Saver.GetString("characterRecipe", string.Empty); }
        set { Saver.SaveString("characterRecipe", value); }
    }

    /// <summary>
    /// Booleans in this class are stored as 1 or 0, and only a stored 1 reads as true; this one
    /// defaults to on.
    /// </summary>
    public static bool MoveCameraWhileShooting
    {
        get { return Saver.GetInt("MoveCameraShooting", 1) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("MoveCameraShooting", 1);
            else
                Saver.SaveInt("MoveCameraShooting", 0);
        }
    }

    /// <summary>
    /// Instance property, unlike most here, so callers need SettingsManager.Instance; it defaults
    /// to on.
    /// </summary>
    public bool ShowChatPopups
    {
        get { return Saver.GetInt("ChatPopups", 1) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("ChatPopups", 1);
            else
                Saver.SaveInt("ChatPopups", 0);
        }
    }

    public static bool LoginAtStart
    {
        get { return Saver.GetInt("kls", 0) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("kls", 1);
            else
                Saver.SaveInt("kls", 0);
        }
    }

    /// <summary>
    /// Set to true by windowDoneLANTutorial once the LAN help window is closed.
    /// </summary>
    public static bool KnowsLocalMultiplayer
    {
        get { return Saver.GetInt("klm", 0) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("klm", 1);
            else
                Saver.SaveInt("klm", 0);
        }
    }

    /// <summary>
    /// Set in the callback of the beta notice opened from Start, so the notice keeps appearing on
    /// each launch until it is closed.
    /// </summary>
    public static bool KnowsItsBeta
    {
        get { return Saver.GetInt("kkb", 0) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("kkb", 1);
            else
                Saver.SaveInt("kkb", 0);
        }
    }

    public static bool KnowsControls
    {
        get { return Saver.GetInt("kkc", 0) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("kkc", 1);
            else
                Saver.SaveInt("kkc", 0);
        }
    }

    public static bool FixedJoysticks
    {
        get { return Saver.GetInt("JSFixed", 0) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("JSFixed", 1);
            else
                Saver.SaveInt("JSFixed", 0);
        }
    }

    /// <summary>
    /// The setter pushes the value to AudioManager.Instance before saving, so that object must
    /// exist; the getter only reads the stored value.
    /// </summary>
    public static float MusicVolume
    {
        get { return Saver.GetFloat("musicvolume", 1f); }
        set { AudioManager.Instance.SetVolume(value);
            Saver.SaveFloat("musicvolume", value);
        }
    }

    public static float SfxVolume
    {
        get { return Saver.GetFloat("sfxvolume", 1f); }
        // AudioListener.volume is the global listener volume, so this scales all audio, not only
        // sound effects.
        set {
            AudioListener.volume = value;
            Saver.SaveFloat("sfxvolume", value);
        }
    }

    public bool EnvironmentImpactParticles
    {
        get { return Saver.GetInt("envImpactParticles", 0) == 1; }
        set
        {
            if (value)
                Saver.SaveInt("envImpactParticles", 1);
            else
                Saver.SaveInt("envImpactParticles", 0);
        }
    }

    /// <summary>
    /// The single cloud slot name that every Open helper receives.
    /// </summary>
    public string savedGameName = "ShadesSave1";

    public bool clearPrefsOnStart;

	// Use this for initialization
	void Start () {
		// Wipes all ObscuredPrefs data before the checks below, so they run as on a first launch.
		if(clearPrefsOnStart)
            ObscuredPrefs.DeleteAll();
        
        // A missing version reads as 0, so any save without a stamp shows the upgrade panel. Its
        // text gains the local XP as a prefix, e.g. 120 XP gives "You have 120 xp on this phone. "
        // ahead of the existing text.
        if (Saver.GetInt("saveVersion", 0) < GameManager.Instance.FirstBlackGoldVersion)
        {
            upgradeProcess.SetActive(true);
            upgradeBoxMatter.text = "You have " + XP + " xp on this phone. " + upgradeBoxMatter.text;
        }

        if (!isNameSaved())
        {
            UIManager.Instance.OnClickChangeNameButton();
        }

	    // The version is stamped as soon as the customizer opens, so on later launches it reopens
	    // only if Recipe is still empty.
	    if (Recipe == string.Empty || CharacterCreatorVersion < GameManager.Instance.currentCharacterCreatorVersion)
	    {
	        Recipe = string.Empty;
            UIManager.Instance.wholeCharacterCustomizer.SetActive(true);
            CharacterCreatorVersion = GameManager.Instance.currentCharacterCreatorVersion;
	    }

        if (!KnowsItsBeta)
        {
            // The callback checks the name again after the notice closes, so the name prompt
            // returns if no name was saved meanwhile.
            UIManager.Instance.WindowManager.ShowInfoWindow(knowBetaTitle, knowBetaText, () =>
            {
                KnowsItsBeta = true;
                if (!isNameSaved())
                {
                    UIManager.Instance.OnClickChangeNameButton();
                }
            });
        }
    }

    /// <summary>
    /// Any non-empty stored name counts; the "Noobster" fallback of NameOffline does not.
    /// </summary>
    public bool isNameSaved()
    {
        if (Saver.GetString("name", string.Empty) != string.Empty)
            return true;
        else
            return false;
    }
    
    public void OnMusicVolumeSliderChange(float volume)
    {
        MusicVolume = volume;
    }

    public void OnSFXVolumeSliderChange(float volume)
    {
        SfxVolume = volume;
    }

    /// <summary>
    /// Setting isOn and value fires the controls' change events, so any handlers wired to them run
    /// with the values that are already stored.
    /// </summary>
    private void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        moveCameraWhileShooting.isOn = MoveCameraWhileShooting;
        environmentImpactParticles.isOn = EnvironmentImpactParticles;
	    chatPopups.isOn = ShowChatPopups;
        musicVolumeSlider.value = MusicVolume;
        sfxVolumeSlider.value = SfxVolume;
	}

    #region FOR LAN HELP

    /// <summary>
    /// Static, so every instance shares one delegate that marks the LAN help as seen when its
    /// window finishes.
    /// </summary>
    private static Window.OnWindowDone windowDoneLANTutorial = () => KnowsLocalMultiplayer = true;

    [Multiline]
    public string lanHelpText;
    [Multiline]
    public string knowBetaText;

    public Text cloudSaveStatusText;
    public Toggle moveCameraWhileShooting;
    public Toggle environmentImpactParticles;
    public Toggle chatPopups;

    public Slider musicVolumeSlider, sfxVolumeSlider;
    

    public void ShowLANHelp()
    { 
        UIManager.Instance.WindowManager.ShowInfoWindow("LAN Game", lanHelpText, windowDoneLANTutorial);
    }

    /// <summary>
    /// Shows the LAN help only until the player has closed it once.
    /// </summary>
    public void ShowLANHelpIfDoesntKnow()
    {
        if(!KnowsLocalMultiplayer)
            ShowLANHelp();
    }

    #endregion

    public string knowBetaTitle = "Development Build";

    [Header("Enter-Name Window")]
    public InputField inputField;
    /// <summary>
    /// Surrounding whitespace is trimmed, e.g. "  Ace  " is saved as "Ace"; blank input leaves the
    /// stored name unchanged.
    /// </summary>
    public void DoneEnteringName()
    {
        string tName = inputField.text;

        //check for errors and trim
        tName = tName.Trim();

        if (tName.Length > 0)
        {
            NameOffline = tName;
        }
    }

    public void OnEnableCloudSaveMenu()
    {
        // The status is cleared here because SetStatus only appends. The wait window stays up
        // until a SetStatus call from the display chain hides all windows.
        cloudSaveStatusText.text = string.Empty;

        if (Social.localUser.authenticated)
        {
            UIManager.Instance.WindowManager.ShowWaitWindow("Please Wait...");
            OpenSavedGameForDisplay(savedGameName);
        }
        else
        {
            print("Cloud save error");
            SetStatus("Error : You are not authenticated with Google Play Services. To use cloud save feature you need to be logged in with Google Play Game Services.");
        }
    }

    public void ToggleMoveCameraWhileShooting(bool value)
    {
        MoveCameraWhileShooting = value;
    }

    public void ToggleChatPopups(bool value)
    {
        ShowChatPopups = value;
    }

    /// <summary>
    /// Appends on a new line, so messages pile up until the cloud menu is reopened; it also closes
    /// whatever wait window is open.
    /// </summary>
    public void SetStatus(string text)
    {
        UIManager.Instance.WindowManager.HideAllWindows();
        cloudSaveStatusText.text += "\n"+text;
    }

    #region shittyNativeCode

    /// <summary>
    /// Written only by OnSaveButtonPress and OnLoadButtonPress and read in OnSavedGameOpened, so
    /// the direction of each open follows the most recent button call.
    /// </summary>
    private bool isSaving;

    /// <summary>
    /// Opens the platform's picker with up to 5 saves, deletion allowed and no new slot; the choice
    /// is only reported through SetStatus.
    /// </summary>
    public void ShowSelectUI()
    {
        uint maxNumToDisplay = 5;
        bool allowCreateNew = false;
        bool allowDelete = true;

        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ShowSelectSavedGameUI("Select saved game",
            maxNumToDisplay,
            allowCreateNew,
            allowDelete,
            OnSavedGameSelected);
    }

    public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game)
    {
        if (status == SelectUIStatus.SavedGameSelected)
        {
            print("Saved Game Selected!");
            // handle selected game save
            SetStatus("Default UI saved game selected");
        }
        else
        {
            // handle cancel or error
            print("Cancel or Error");
            SetStatus("Default UI error while selecting saved game.");
        }
    }


    private void OpenSavedGame(string filename)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        // The three Open helpers differ only in their callback; each reads from cache or network
        // and resolves conflicts by keeping the save with the longest play time.
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpened);
    }

    //handles opening during upgrade
    private void OpenSavedGameForUpgrade(string name)
    {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(name, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedForUpgrade);
    }

    // handles opening a file for displaying data in settings
    void OpenSavedGameForDisplay(string filename)
    {
        print("OpenSavedGameForDisplay : "+filename);
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, OnSavedGameOpenedForDisplay);
    }

    //Called when saved game is opened
    public void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // handle reading or writing of saved game.
        if (status == SavedGameRequestStatus.Success)
        {
            // handle reading or writing of saved game.
            if (isSaving)
            {

                //Saving code
                byte[] dataToSave = Encoding.UTF8.GetBytes(Saver.GetJsonData());

                // Saving serializes all Saver data as JSON and commits it as UTF-8 bytes, with a
                // description stamped with the local time; OnSavedGameWritten then gets the
                // result.
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

                SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                builder = builder.WithUpdatedDescription("Saved game at " + DateTime.Now);
                SavedGameMetadataUpdate updatedMetadata = builder.Build();
                savedGameClient.CommitUpdate(game, updatedMetadata, dataToSave, OnSavedGameWritten);

            }
            else
            {
                //loading code
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                // Loading reads the slot's bytes and passes them to OnSavedGameDataRead, which
                // decides whether local data is replaced.
                savedGameClient.ReadBinaryData(game, OnSavedGameDataRead);
            }
        }
        else
        {
            // handle error
            print("Error opening saved game from cloud.");
            SetStatus("Error opening saved game from cloud. Status : " + status);
        }
    }

    //on saved game opened for displaying data
    public void OnSavedGameOpenedForDisplay(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // handle reading or writing of saved game.
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // Display reads never change local data; they only feed the comparison text.
            savedGameClient.ReadBinaryData(game, OnSavedGameDataReadForDisplay);
        }
        else
        {
            // handle error
            print("Error opening saved game from cloud.");
            SetStatus("No data on cloud.");
        }
    }

    //on saved game opened for upgrading
    public void OnSavedGameOpenedForUpgrade(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        // handle reading or writing of saved game.
        if (status == SavedGameRequestStatus.Success)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.ReadBinaryData(game, OnSavedGameDataReadForUpgrade);
        }
        else
        {
            // handle error
            print("Error opening saved game from cloud.");
            // The upgrade panel itself stays active, so the player can retry sign-in or decline.
            UIManager.Instance.WindowManager.ShowInfoWindow("Open Saved Game Failed. ",
                "Error opening saved game from cloud. Sincere apologies for that.");

            upgradePleaseWaitScreen.SetActive(false);
        }
    }

    //on saving data is successful
    public void OnSavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            upgradePleaseWaitScreen.SetActive(false);

            // Both the phone and cloud lines use the local values that were just committed.
            // SetStatus also closes the "Saving on cloud..." window.
            SetStatus("XP saved on phone= " + XP + "\nXP saved on cloud= " + XP + 
                      "\nBlackGold saved on phone= " + Saver.GetInt("bgold",0) + "\nBlackGold saved on cloud= " + Saver.GetInt("bgold", 0));
        }
        else
        {
            upgradePleaseWaitScreen.SetActive(false);
            SetStatus("Error saving to cloud.");
        }
    }
    //on saved data is read here
    public void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] data)
    {
        // Data from the cloud replaces local data at once only if cloud black gold and cloud XP
        // are each at least the local value. Otherwise the player must confirm. Example: local 50
        // gold and 300 XP against cloud 60 gold and 200 XP passes the gold check but fails the XP
        // check, so a confirm window opens. Cloud gold of 40 asks for confirmation whatever the
        // XP.
        if (status == SavedGameRequestStatus.Success && data.Length > 0)
        {
            // Data was successfully read. Do something with it here
            string jsonData = Encoding.UTF8.GetString(data);
            // Decoded as UTF-8, matching how OnSavedGameOpened encodes the data.
            Saver.PlayerSaveData cloudloadedPlayerSaveData = JsonUtility.FromJson<Saver.PlayerSaveData>(jsonData);
            if (cloudloadedPlayerSaveData.bgold >= BGOLD)
            {
                if (cloudloadedPlayerSaveData.xp >= XP)
                {
                    Saver.SaveFromJson(jsonData);
                    SetStatus("Successfully loaded saved game data from cloud.");
                    // A cloud save older than CompatibleSaveVersion is saved straight back to the
                    // cloud after loading, through OnSaveButtonPress.
                    if (cloudloadedPlayerSaveData.saveVersion < GameManager.Instance.CompatibleSaveVersion)
                        OnSaveButtonPress();
                }
                else
                {
                    // Declining either confirm window leaves local data and the cloud as they are.
                    UIManager.Instance.WindowManager.ShowActionWindow("Confirm overwrite?",
                        "XP points on cloud are less than the xp points you already have on this phone. Are you sure you want to load?",
                        () =>
                        {
                            Saver.SaveFromJson(jsonData);
                            SetStatus("Successfully loaded saved game data from cloud.");
                            if (cloudloadedPlayerSaveData.saveVersion < GameManager.Instance.CompatibleSaveVersion)
                                OnSaveButtonPress();
                        });
                }
            }
            else
            {
                UIManager.Instance.WindowManager.ShowActionWindow("Confirm overwrite?",
                    "Black Gold amount on cloud is less than the black gold amount you already have on this phone. Are you sure you want to overwrite?",
                    () =>
                    {
                        Saver.SaveFromJson(jsonData);
                        SetStatus("Successfully loaded saved game data from cloud.");
                        if (cloudloadedPlayerSaveData.saveVersion < GameManager.Instance.CompatibleSaveVersion)
                            OnSaveButtonPress();
                    });
            }
        }
        else
        {
            SetStatus("Error loading saved game from cloud.");
        }
    }


    /// <summary>
    /// To display data on the screen from cloud saved data here
    /// </summary>
    /// <param name="status"></param>
    /// <param name="data"></param>
    public void OnSavedGameDataReadForDisplay(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success && data.Length > 0)
        {
            // Data was successfully read. Do something with it here
            string jsonData = Encoding.UTF8.GetString(data);
            Saver.PlayerSaveData cloudloadedPlayerSaveData = JsonUtility.FromJson<Saver.PlayerSaveData>(jsonData);
            // Phone values come from local storage and cloud values from the parsed JSON, so the
            // player can compare the two before choosing save or load.
            SetStatus("XP saved on phone= " + XP + "\nXP saved on cloud= " + cloudloadedPlayerSaveData.xp +
                      "\nBlackGold saved on phone= " + Saver.GetInt("bgold", 0) +
                      "\nBlackGold saved on cloud= " + cloudloadedPlayerSaveData.bgold);

        }
        else
        {
            SetStatus("Error loading saved game from cloud.");
        }
    }

    public void OnSavedGameDataReadForUpgrade(SavedGameRequestStatus status, byte[] data)
    {
        if (status == SavedGameRequestStatus.Success && data.Length > 0)
        {
            print("Save Game Opened");
            // Data was successfully read. Do something with it here
            string jsonData = Encoding.UTF8.GetString(data);
            Saver.PlayerSaveData cloudloadedPlayerSaveData = JsonUtility.FromJson<Saver.PlayerSaveData>(jsonData);

            // Three cases. A cloud save older than black gold is converted: the cloud data is
            // adopted and its XP converted when its XP is at least the local XP, otherwise the
            // local XP is converted; both then save to the cloud. Example: cloud 90 XP against
            // local 60 XP adopts the cloud save and adds 30 black gold.
            if (cloudloadedPlayerSaveData.saveVersion < GameManager.Instance.FirstBlackGoldVersion)
            {
                //for the first time upgrade from older version
                if (cloudloadedPlayerSaveData.xp >= XP)
                {
                    Saver.SaveFromPlayerSaveDataObject(cloudloadedPlayerSaveData);
                    GiveBlackGoldForXP(cloudloadedPlayerSaveData.xp);
                    OnSaveButtonPress();
                }
                else
                {
                    // Stamped here because the local save, not the cloud one, is kept in this
                    // case.
                    Saver.SaveInt("saveVersion", GameManager.Instance.CompatibleSaveVersion);

                    //give blackgold for xp on this device
                    GiveBlackGoldForXP(XP);
                    OnSaveButtonPress();
                }
            }
            else if (cloudloadedPlayerSaveData.bgold >= BGOLD)
            {
                // The cloud already has black gold and at least as much as the phone: its JSON
                // replaces local data and the upgrade UI closes, with no save back.
                print("cloud bgold greater than local bgold.");
                Saver.SaveFromJson(jsonData);
                upgradeProcess.SetActive(false);
                upgradePleaseWaitScreen.SetActive(false);
            }
            else
            {
                //in this case cloud data is older and cloudbgold is also less
                // so show confirm overwrite method and bgold will be added
                //on this device after overwrite.

                upgradeProcess.SetActive(false);
                upgradePleaseWaitScreen.SetActive(false);

                // Accepting overwrites local data with the cloud JSON and converts no XP;
                // declining runs OnUpgradeBoxNoButtonClicked, which converts the local XP.
                UIManager.Instance.WindowManager.ShowActionWindow("Confirm overwrite?",
                "Black Gold amount on cloud is less than the black gold amount you already have on this phone. Are you sure you want to overwrite?",
                () =>
                {
                    Saver.SaveFromJson(jsonData);
                }, OnUpgradeBoxNoButtonClicked);

            }
        }
        else
        {
            // A failed read, or a cloud file never written (empty data), is treated like having no
            // cloud data: local XP is converted and the result is saved to the cloud.
            upgradeProcess.SetActive(false);
            upgradePleaseWaitScreen.SetActive(false);
            Saver.SaveInt("saveVersion", GameManager.Instance.CompatibleSaveVersion);
            //give blackgold for xp on this device
            GiveBlackGoldForXP(XP);
            OnSaveButtonPress();
        }

    }

    /// <summary>
    /// Sets isSaving before opening so OnSavedGameOpened commits rather than reads; the wait window
    /// closes when OnSavedGameWritten calls SetStatus.
    /// </summary>
    public void OnSaveButtonPress()
    {
        if (Social.localUser.authenticated)
        {
            isSaving = true;
            UIManager.Instance.WindowManager.ShowWaitWindow("Saving on cloud...");
            OpenSavedGame(savedGameName);

        }
        else
        {
            print("Cloud save error");

            // Also hides the upgrade wait screen, because the upgrade paths call this after
            // converting XP.
            upgradePleaseWaitScreen.SetActive(false);

            SetStatus("Error : You are not authenticated with Google Play Services.");
        }
    }

    public void OnLoadButtonPress()
    {
        if (Social.localUser.authenticated)
        {
            // Clearing the flag sends the opened slot to OnSavedGameDataRead instead of
            // committing.
            isSaving = false;
            UIManager.Instance.WindowManager.ShowWaitWindow("Loading from cloud...");

            OpenSavedGame(savedGameName);
        }
        else
        {
            print("Cloud save error");

            SetStatus("Error : You are not authenticated with Google Play Services.");
        }
    }

    #endregion

    #region upgradeProcess

    [Header("Upgrade Process")]
    public GameObject upgradeProcess;

    public Text upgradeBoxMatter;
    public GameObject upgradeBox;
    public GameObject upgradePleaseWaitScreen;

    public void OnUpgradeBoxSignInButtonClicked()
    {
        upgradePleaseWaitScreen.SetActive(true);

        // The handlers are wrapped in fresh UnityEvents for GooglePlayConnection; if already
        // logged in, success runs at once and the login call is skipped.
        UnityEngine.Events.UnityEvent onLoginSuccess = new UnityEngine.Events.UnityEvent();
        onLoginSuccess.AddListener(LoginSuccessfullLoadAndCompareCloudXP);
        UnityEngine.Events.UnityEvent onLoginFailed = new UnityEngine.Events.UnityEvent();
        onLoginFailed.AddListener(TriedLoginButFailed);

        if (GooglePlayConnection.Instance.IsLoggedIn)
        {
            onLoginSuccess.Invoke();
        }
        else
        {
             GooglePlayConnection.Instance.LogIn(onLoginSuccess, onLoginFailed);
        }
    }

    void LoginSuccessfullLoadAndCompareCloudXP()
    {
        // The sign-in box is hidden and the wait screen kept until OnSavedGameDataReadForUpgrade
        // or its open failure hides it.
        upgradeBox.SetActive(false);
        upgradePleaseWaitScreen.SetActive(true);
        OpenSavedGameForUpgrade(savedGameName);
    }

    void TriedLoginButFailed()
    {
        upgradePleaseWaitScreen.SetActive(false);
        UIManager.Instance.WindowManager.ShowInfoWindow("Login Failed", "You tried logging in, but login failed, please check internet connectivity, and check if Google Play Game Services app is installed on your phone.");
    }

    /// <summary>
    /// Declining sign-in, or the overwrite by a cloud save with less black gold, converts only the
    /// local XP, stamps the version so the panel is not shown again, and leaves the cloud untouched.
    /// </summary>
    public void OnUpgradeBoxNoButtonClicked()
    {
        // Zero XP skips the conversion; 1 or 2 XP passes this check but yields no black gold in
        // GiveBlackGoldForXP.
        if (XP > 0)
        {
            GiveBlackGoldForXP(XP);
        }

        Saver.SaveInt("saveVersion", GameManager.Instance.CompatibleSaveVersion);
        upgradePleaseWaitScreen.SetActive(false);
        upgradeProcess.SetActive(false);
    }

    #endregion

    #region addBlackGoldScreen

    /// <summary>
    /// BGOLD is updated right away and the coroutine only animates the label, so the saved balance
    /// is correct even if the animation is cut short.
    /// </summary>
    public void AddBlackGold(int amountToAdd)
    {
        wholeBlackGoldScreen.SetActive(true);
        ElvaroUtils.PlaySound(addCurrencySound, GetComponent<AudioSource>());
        int orgBlack = BGOLD;
        StartCoroutine(CountTo(orgBlack, (orgBlack + amountToAdd), blackGoldAmountText));
        BGOLD += amountToAdd;
        // IAPScreen is refreshed only when one exists, so this can be called with no shop open.
        if (IAPScreen.Instance != null)
        {
            IAPScreen.Instance.RefreshUI();
        }
    }

    [Header("BlackGold Add Screen")]
    public GameObject wholeBlackGoldScreen;

    public AudioClip addCurrencySound;
    public Text blackGoldAmountText;

    /// <summary>
    /// Hides the upgrade UI even when no black gold results. Conversion uses integer division, so
    /// 100 XP gives 33 black gold and 2 XP gives none, with no screen or sound.
    /// </summary>
    public void GiveBlackGoldForXP(int xp)
    {
        //on this device is xp to black gold
        upgradeProcess.SetActive(false);
        upgradePleaseWaitScreen.SetActive(false);
        int blackgoldFromXp = xp / 3;
        if (blackgoldFromXp > 0)
        {
            AddBlackGold(blackgoldFromXp);
        }
    }

    /// <summary>
    /// Each frame shows the truncated lerp; e.g. from 10 to 43 over 1 second, at 0.5 seconds it
    /// shows (int)26.5 = 26. The loop exits before progress reaches 1, so the last line writes the
    /// exact end value.
    /// </summary>
    IEnumerator CountTo(int start, int end, Text textView, float duration = 1f)
    {
        float timer = 0f;

        while (timer < duration)
        {
            float progress = timer / duration;
            textView.text = ((int)Mathf.Lerp(start, end, progress)).ToString();
            yield return null;
            timer += Time.deltaTime;
        }

        textView.text = end.ToString();
    }
    #endregion


}
