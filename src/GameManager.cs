/*
 * Runs the game's flow from the main menu into a match and back. It picks the connection mode and
 * match type, builds the local player's data and, for online rooms, runs a timed handshake: data
 * exchange, map and duration voting, scene loading, then readiness, before the match starts. One
 * instance survives scene loads, so its coroutines keep polling flags such as charactersGenerated,
 * receivedSceneName, receivedTime and readyToBegin while other code sets them. DoPreMatchClearing
 * must run before each match because it resets those flags and seeds the vote tables that the vote
 * handlers increment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Linq;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Set by the first GameManager to wake; later copies destroy themselves in Awake.
    /// </summary>
    public static GameManager Instance;

	public enum ConnectionModes
    {
        SinglePlayer = 0, LAN = 1, GooglePlay = 2
    }

    private PlayersManager playersManager ;
    private MessageManager messageManager;

    /// <summary>
    /// Static, so every caller sees one mode; OnEnable resets it to SinglePlayer, and the Start
    /// methods and OnRoomConnected change it.
    /// </summary>
    public static ConnectionModes connectionMode;
    public static MatchManager.MatchType matchType;

    public static string TAG_PLAYER = "Player";
    public static string TAG_COVER = "Cover";
    /// <summary>
    /// Unity layer indices, shared as static values rather than looked up by layer name.
    /// </summary>
    public static int LAYER_TeamHome = 8;
    public static int LAYER_TeamAway = 10;
    public static int LAYER_LocalPlayer = 11;
    public static int LAYER_Environment = 9;
    public static string TAG_AI = "AI";

    [Header("Compatibility")]
    public int CompatibleSaveVersion = 50;
    public int FirstBlackGoldVersion = 50;
    public uint compatibleMultiplayerVersion = 1;
    [Space]
    private uint versionMultiplierSeparator = 20;
    public int currentCharacterCreatorVersion;

    public AudioClip singlePlayerDeathSound;

    /// <summary>
    /// Round length in seconds for single-player starts and SPPlayAgain; online matches use the
    /// voted roundDuration instead.
    /// </summary>
    public int defaultRoundDuration = 300;
    /// <summary>
    /// In seconds, filled by SetPlayTime, by the host's time vote or by ReceivedRoundTime.
    /// </summary>
    public int roundDuration;
    public int proceedToNextMatchAfterSeconds = 15;

    /// <summary>
    /// Static; both online start methods set it to 2 and pass one less as their player-count
    /// argument.
    /// </summary>
    public static int minPlayers = 2;

    public GameObject playerPrefab;

    public string defaultPrimaryGun = "Galil-AR";
    public string defaultSecondaryGun = "P250";
    public string defaultThrowable = "Grenade";

    [Header("Test Mode")]
    public bool testMode;
    public Player testModePlayer;
    public string testModeGun = "P250";

    [HideInInspector]
    [Space]
    public string playSceneName;
    [Space]
    [HideInInspector]
    public string spPlaySceneName;

    public const int DIFFICULTY_EASY   = 3;
    public const int DIFFICULTY_MEDIUM = 5;
    public const int DIFFICULTY_REALISTIC = 8;
    /// <summary>
    /// Stored as given by SetDifficulty, with no range check here.
    /// </summary>
    public static int selectedDifficulty;

    /// <summary>
    /// Filled once in Start from sceneNames; it is the pool that getNewPlaySceneName refills from.
    /// </summary>
    private List<string> allScenes = new List<string>();
    /// <summary>
    /// Shrinking pool of maps not yet played in this cycle.
    /// </summary>
    private List<string> availableScenes = new List<string>();

    public string[] sceneNames;

    public int[] durationsInMinutes;

    /// <summary>
    /// Static gate polled by both start coroutines; OnMatchBegin runs only after it turns true.
    /// </summary>
    public static bool readyToBegin = false;

    /// <summary>
    /// Polled after each scene load; only DoPreMatchClearing touches it in this class (setting it
    /// false), so it becomes true only from outside.
    /// </summary>
    public bool charactersGenerated = false;
    public bool receivedSceneName = false;
    public bool receivedTime = false;

    public float multiplayerDeathCutsceneTime = 2;
    public float multiplayerRespawnTime = 10;
    public static bool respawnsAllowed = false;

    public CharacterCustomizer characterCustomizer;

    public UnityEvent OnMatchBeginEvent;
    public UnityEvent OnBackToMainMenuEvent;


    /// <summary>
    /// Map name to vote count, reseeded with zeros for every entry in sceneNames before each match.
    /// </summary>
    public Dictionary<string, int> MAP_VOTES = new Dictionary<string, int>();
    /// <summary>
    /// Minutes to vote count, seeded from durationsInMinutes in the same way.
    /// </summary>
    public Dictionary<int, int> MINUTE_VOTES = new Dictionary<int, int>();

    void Awake (){
		// The first instance is kept across scene loads, which lets the start coroutines go on
		// running after SceneManager.LoadScene; any later copy, such as one in a reloaded menu
		// scene, is destroyed.
		if(Instance == null){
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else{
			Destroy(gameObject);
		}
	}

    public void SetSPPlayScene(string sceneName)
    {
        spPlaySceneName = sceneName;
    }

    public void SetPlayScene(string sceneName)
    {
        playSceneName = sceneName;
    }

    public void SetPlayTime(int minutes)
    {
        // Converts to seconds, e.g. 5 minutes gives 300.
        roundDuration = minutes*60;
    }

    public void ReceivedPlaySceneName(string sceneName)
    {
        print("Received play scene name as : " + sceneName);
        // Called on non-host clients; together with ReceivedRoundTime it releases the wait loop in
        // OnRoomConnectedCoroutine.
        playSceneName = sceneName;
        receivedSceneName = true;
    }

    public void ReceivedRoundTime(int seconds)
    {
        // Integer division for the log only, e.g. 300 logs 5.
        print("Received round time : " + seconds / 60);
        roundDuration = seconds;
        receivedTime = true;
    }

    void OnEnable()
    {
        if (playerPrefab == null ||  playSceneName == null)
        {
            Debug.LogError("Check playerPrefab and playScene of GameManager.");
        }
        connectionMode = ConnectionModes.SinglePlayer;

        if (characterCustomizer == null)
        {
            Debug.LogError("Assign CharacterCustomizer field of GameManager.");
        }
        else
        {
            // Turning the object on once lets Unity run its Awake and OnEnable, then it is hidden
            // again until needed.
            characterCustomizer.gameObject.SetActive(true);
            characterCustomizer.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        AudioManager.Instance.PlayMainMenuBGM();

        foreach(string sceneName in sceneNames)
        {
            allScenes.Add(sceneName);
        }

        // Copies the list so removing from availableScenes never changes allScenes.
        availableScenes = new List<string>(allScenes);
    }

    /// <summary>
    /// Picks a random next map, never the current one until the pool runs out. Example: sceneNames
    /// {A, B, C} with playSceneName A draws from B and C; once the pool is empty it is refilled
    /// with all three, so A can come up again. Needs Start to have filled allScenes first; with no
    /// scene names, indexing an empty list throws.
    /// </summary>
    public string getNewPlaySceneName()
    {
        if (availableScenes.Contains(playSceneName))
        {
            availableScenes.Remove(playSceneName);
        }

        if(availableScenes.Count == 0)
        {
            availableScenes = new List<string>(allScenes);
        }

        // Random.Range with int arguments excludes the upper bound, so the index is always valid
        // for a non-empty pool.
        int randomInt = Random.Range(0, availableScenes.Count);
        return availableScenes[randomInt];
    }

    /// <summary>
    /// Returns all per-match state to its starting values. Both start paths call it before anything
    /// else.
    /// </summary>
    public void DoPreMatchClearing()
    {
        AudioManager.Instance.PlayMatchLoadingMusic();

        PlayersManager.Instance.ClearData();
        charactersGenerated = false;
        respawnsAllowed = false;
        readyToBegin = false;
        receivedSceneName = false;
        receivedTime = false;

        MAP_VOTES.Clear();
        MINUTE_VOTES.Clear();

        // Dictionary.Add throws if sceneNames or durationsInMinutes holds a duplicate entry.
        foreach (string sceneName in sceneNames)
        {
            MAP_VOTES.Add(sceneName, 0);
        }

        foreach(int duration in durationsInMinutes)
        {
            MINUTE_VOTES.Add(duration, 0);
        }
    }

    public void SetDifficulty(int zeroToNine)
    {
        selectedDifficulty = zeroToNine;
    }

    /// <summary>
    /// Restarts a single-player match inside the loaded scene: the AIs are reset, the local player
    /// respawns at the map's spawn point and the match restarts, all without a scene reload.
    /// </summary>
    public void SPPlayAgain(bool shotgunAdvantage = false)
    {
        AIController.Instance.ResetAIs();

        Player.LocalInstance.SinglePlayerRespawn(MapManager.Instance.singlePlayerSpawnPoint.position, shotgunAdvantage);
        
        MatchManager.Instance.StartMatch(matchType, defaultRoundDuration, false);

        // Deathmatch, team deathmatch and capture modes allow respawns and co-op does not; any
        // other type keeps the previous value of respawnsAllowed.
        switch (matchType)
        {
            case MatchManager.MatchType.DM:
                respawnsAllowed = true;
                break;
            case MatchManager.MatchType.TDM:
                respawnsAllowed = true;
                break;
            case MatchManager.MatchType.COOP:
                respawnsAllowed = false;
                break;

            case MatchManager.MatchType.CTA:
                respawnsAllowed = true;
                break;

            default:
                break;
        }

        AudioManager.Instance.PlayMatchBGM();

        OnMatchBeginEvent.Invoke();
    }

    /// <summary>
    /// Final step of both start paths, reached only after readyToBegin is set. It starts the AIs,
    /// clears the wait window, starts the match timer, sets the respawn rule and music, fires
    /// OnMatchBeginEvent and refills the local player's health.
    /// </summary>
    public void OnMatchBegin()
    {
        AIController.Instance.MyStart();

        UIManager.Instance.WindowManager.HideWaitWindow();

        // Online matches use the voted length; single player uses defaultRoundDuration.
        if (connectionMode != ConnectionModes.SinglePlayer)
            MatchManager.Instance.StartMatch(matchType, roundDuration, true);
        else
            MatchManager.Instance.StartMatch(matchType, defaultRoundDuration, true);

        switch (matchType)
        {
            case MatchManager.MatchType.DM:
                respawnsAllowed = true;
                break;
            case MatchManager.MatchType.TDM:
                respawnsAllowed = true;
                break;
            case MatchManager.MatchType.COOP:
                respawnsAllowed = false;
                break;

            case MatchManager.MatchType.CTA:
                respawnsAllowed = true;
                break;

            default:
                break;
        }

        AudioManager.Instance.PlayMatchBGM();

        OnMatchBeginEvent.Invoke();

        Player.LocalInstance.RefillHealth();
    }

    public void OnMatchComplete()
    {
        // Single player gets its own ending screen; both online modes share the round-ending
        // screen.
        switch (connectionMode)
        {
            case ConnectionModes.SinglePlayer:
                HudManager.Instance.ShowSinglePlayerEnding(true);
                break;

            case ConnectionModes.LAN:
                HudManager.Instance.ShowRoundEndingScreen(true);
                break;

            case ConnectionModes.GooglePlay:
                HudManager.Instance.ShowRoundEndingScreen(true);
                break;

            default:
                break;
        }
    }

    public void GoBackToMainMenu()
    {
        // A match still being set up (votes, loading) goes no further, and its wait window goes.
        StopAllCoroutines();
        UIManager.Instance.WindowManager.HideWaitWindow();
        // Tells the match to end before the menu scene replaces the current one.
        MatchManager.Instance.MatchExited();
        SceneManager.LoadScene("MainMenu");
        AudioManager.Instance.PlayMainMenuBGM();
        OnBackToMainMenuEvent.Invoke();
    }

    /// <summary>
    /// Opens the online invitation flow only when logged in. Once a room connects, the callback
    /// hides the wait window and hands over to OnRoomConnected with GooglePlay as the mode.
    /// </summary>
    public void StartWithInvitationScreen()
    {
        connectionMode = ConnectionModes.GooglePlay;
        // With 2 here, the count passed below is 2 - 1 = 1.
        minPlayers = 2;

        if (GooglePlayConnection.Instance.IsLoggedIn)
        {
            UIManager.Instance.WindowManager.ShowWaitWindow("Connecting with version " + compatibleMultiplayerVersion + " players");
            // The variant number combines matchType and compatibleMultiplayerVersion, see
            // GetGameVariantNumber.
            GooglePlayConnection.Instance.StartWithInvitationScreen(
            () => { UIManager.Instance.WindowManager.HideWaitWindow(); OnRoomConnected(ConnectionModes.GooglePlay); }, (uint)(minPlayers - 1), 7, GetGameVariantNumber(matchType));
        }
        else
        {
            UIManager.Instance.WindowManager.ShowInfoWindow("Error", "You need to be logged in to play online.");
        }
    }

    /// <summary>
    /// Same flow as StartWithInvitationScreen, but it asks the connection for a quick game instead
    /// of the invitation screen.
    /// </summary>
    public void StartQuickMatch()
    {
        connectionMode = ConnectionModes.GooglePlay;
        minPlayers = 2;

        if (GooglePlayConnection.Instance.IsLoggedIn)
        {
            UIManager.Instance.WindowManager.ShowWaitWindow("Connecting with version " + compatibleMultiplayerVersion + " players");
            GooglePlayConnection.Instance.StartQuickGame(
            () => { UIManager.Instance.WindowManager.HideWaitWindow(); OnRoomConnected(ConnectionModes.GooglePlay); }, (uint)(minPlayers - 1), 7, GetGameVariantNumber(matchType));
        }
        else
        {
            UIManager.Instance.WindowManager.ShowInfoWindow("Error", "You need to be logged in to play online.");
        }
    }

    public void StartSinglePlayer()
    {
        DoPreMatchClearing();
        StartCoroutine(StartSinglePlayerCoroutine());
    }

    /// <summary>
    /// Single-player start: always deathmatch. It loads spPlaySceneName, waits for characters to be
    /// generated, then begins the match without any voting or ready exchange.
    /// </summary>
    IEnumerator StartSinglePlayerCoroutine()
    {
        // Also cleared by DoPreMatchClearing just before, so the player list is empty when the
        // local data is set.
        PlayersManager.Instance.ClearData();

        connectionMode = ConnectionModes.SinglePlayer;
        matchType = MatchManager.MatchType.DM;

        UIManager.Instance.WindowManager.ShowWaitWindow("Starting single player...");

        PlayersManager.PlayerData myPlayerData = new PlayersManager.PlayerData(
                    SettingsManager.NameOffline,
                    SettingsManager.Recipe,
                    SettingsManager.PrimaryWeapon,
                    UniqueNumberCounter.GetAnotherString(),
                    RankManager.Instance.getRankNumber());

        print("Primary gun is " + Saver.GetString("newprimaryWeapon2", defaultPrimaryGun));

        PlayersManager.Instance.SetLocalPlayerData(myPlayerData);
        
        // The scene switches on a later frame; this coroutine keeps running because the
        // GameManager object is never destroyed on load.
        SceneManager.LoadScene(spPlaySceneName);

        // Checked every 0.3 s so the match never begins before the players exist.
        while (!charactersGenerated)
        {
            yield return new WaitForSeconds(0.3f);
        }

        readyToBegin = true;

        OnMatchBegin();

        yield return null;
    }

    

    /// <summary>
    /// Stores the map's music for PlayMatchBGM, applies the saved SFX volume to the global listener
    /// and spawns players at the given spawn points.
    /// </summary>
    public void OnMapLoaded(string mapName, Transform[] spawnPoints, AudioClip[] mapBGMs)
    {
        AudioManager.Instance.matchBGM = mapBGMs;

        AudioListener.volume = SettingsManager.SfxVolume;
        PlayersManager.Instance.GeneratePlayers(playerPrefab, spawnPoints);
    }

    /// <summary>
    /// Counts the local vote directly, broadcasts it to the others, then disables voting in the UI.
    /// </summary>
    public void SendMyMapVote(string sceneName)
    {
        OnReceiveMapVote(sceneName);
        MessageManager.Instance.SendMyMapVote(sceneName);
        UIManager.Instance.DisableVoting();
    }

    public void SendMyTimeVote(int timeInMinutes)
    {
        OnReceiveTimeVote(timeInMinutes);
        MessageManager.Instance.SendMyTimeVote(timeInMinutes);
        UIManager.Instance.DisableVoting();
    }
    

    /// <summary>
    /// sceneName must be a key seeded by DoPreMatchClearing, or the indexer throws
    /// KeyNotFoundException. A name without a case below is still counted but shows on no UI
    /// counter.
    /// </summary>
    public void OnReceiveMapVote(string sceneName)
    {
        MAP_VOTES[sceneName]++;

        switch (sceneName)
        {
            case "Carnage":
                UIManager.Instance.SetVote(MAP_VOTES[sceneName], UIManager.Instance.CarnageVotes);
                break;

            case "Company":
                UIManager.Instance.SetVote(MAP_VOTES[sceneName], UIManager.Instance.CompanyVotes);
                break;

            case "Theater":
                UIManager.Instance.SetVote(MAP_VOTES[sceneName], UIManager.Instance.TheaterVotes);
                break;

            case "Villa":
                UIManager.Instance.SetVote(MAP_VOTES[sceneName], UIManager.Instance.VillaVotes);
                break;

            case "Apocalypse":
                UIManager.Instance.SetVote(MAP_VOTES[sceneName], UIManager.Instance.ApocalypseVotes);
                break;

            case "Faller":
                UIManager.Instance.SetVote(MAP_VOTES[sceneName], UIManager.Instance.FallerVotes);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Same rule for minutes: the value must come from durationsInMinutes. Only 3, 5, 10 and 15
    /// have UI counters.
    /// </summary>
    public void OnReceiveTimeVote(int timeInMinutes)
    {
        MINUTE_VOTES[timeInMinutes]++;

        switch (timeInMinutes)
        {
            case 3:
                UIManager.Instance.SetVote(MINUTE_VOTES[timeInMinutes], UIManager.Instance.threeMinute);
                break;

            case 5:
                UIManager.Instance.SetVote(MINUTE_VOTES[timeInMinutes], UIManager.Instance.FiveMinute);
                break;

            case 10:
                UIManager.Instance.SetVote(MINUTE_VOTES[timeInMinutes], UIManager.Instance.TenMinute);
                break;

            case 15:
                UIManager.Instance.SetVote(MINUTE_VOTES[timeInMinutes], UIManager.Instance.FifteenMinute);
                break;

            default:
                break;
        }
    }

    public void OnRoomConnected(ConnectionModes newConnectionMode)
    {
        StartCoroutine(OnRoomConnectedCoroutine(newConnectionMode));
    }

    /// <summary>
    /// Online handshake, run on every client. It broadcasts the local player's data and waits until
    /// data from every connected participant has arrived. It then runs the map vote and the time
    /// vote for 5 s each. The host picks the winners and broadcasts them while the others wait for
    /// them. All load the scene and announce they are ready; the host waits for every ready message
    /// before it signals the start.
    /// </summary>
    IEnumerator OnRoomConnectedCoroutine(ConnectionModes newConnectionMode)
    {
        DoPreMatchClearing();

        connectionMode = newConnectionMode;

        UIManager.Instance.WindowManager.ShowWaitWindow("Connecting 10%");

        PlayersManager.PlayerData myPlayerData = new PlayersManager.PlayerData(
            PlayersManager.GetSelfParticipant().DisplayName,
            SettingsManager.Recipe,
            SettingsManager.PrimaryWeapon,
            PlayersManager.GetSelfParticipant().ParticipantId,
            RankManager.Instance.getRankNumber());

        PlayersManager.Instance.SetLocalPlayerData(myPlayerData);
        MessageManager.Instance.SendPlayerDataToAll(myPlayerData);

        // Compares received player data with the connected participant count, polling every 0.3 s.
        while (PlayersManager.Instance.GetConnectedPlayersData().Count < PlayersManager.GetConnectedParticipants().Count)
        {
            UIManager.Instance.WindowManager.ShowWaitWindow("Connecting 20%");
            yield return new WaitForSeconds(0.3f);
        }

        if (connectionMode == ConnectionModes.LAN)
            UIManager.Instance.WindowManager.ShowWaitWindow("Connecting 30%");
        else
            UIManager.Instance.WindowManager.ShowWaitWindow("Connecting 40%");

        UIManager.Instance.ShowMapVoter(5);

        yield return new WaitForSeconds(5);

        UIManager.Instance.ShowTimeVoter(5);

        yield return new WaitForSeconds(5);
        
        if (PlayersManager.IAmHost())
        {
            // Takes the first entry holding the top count. Example: Carnage 1 and Villa 2 picks
            // Villa. When no votes came in, every count is 0 and the first entry is taken.
            string sceneName = MAP_VOTES.FirstOrDefault(x => x.Value == MAP_VOTES.Values.Max()).Key;
            playSceneName = sceneName;

            int minutes = MINUTE_VOTES.FirstOrDefault(x => x.Value == MINUTE_VOTES.Values.Max()).Key;
            // E.g. 10 winning minutes gives 600 seconds.
            roundDuration = minutes*60;

            print("max vote wala map is " + sceneName );
            MessageManager.Instance.SendPlaySceneNameToAll(playSceneName);
            MessageManager.Instance.SendRoundTimeToAll(roundDuration);
        }
        else
        {
            // Non-hosts poll every 0.1 s until both ReceivedPlaySceneName and ReceivedRoundTime
            // have run.
            while(!receivedSceneName || !receivedTime)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        
        UIManager.Instance.WindowManager.ShowWaitWindow("Loading " + playSceneName);
        print("loading scene...");
        SceneManager.LoadScene(playSceneName);
        UIManager.Instance.WindowManager.ShowWaitWindow("Connecting 60%");

        while (!charactersGenerated)
        {
            yield return new WaitForSeconds(0.3f);
        }
        print("scene loaded and chars generated");
        
        // In team modes, marks every player whose teamID differs from the local player's with the
        // opposite-team indicator and hides it on teammates.
        if (matchType != MatchManager.MatchType.DM)
        {
            foreach(var player in PlayersManager.players.Values)
            {
                if(player.teamID != Player.LocalInstance.teamID)
                {
                    player.oppositeTeamIndicator.SetActive(true);
                }
                else
                {
                    player.oppositeTeamIndicator.SetActive(false);
                }
            }
        }

        MessageManager.Instance.SendIAmReady();
        // Adds the local participant to the ready set directly, so the host's count below includes
        // itself.
        PlayersManager.Instance.OnPlayerReadyMessageReceived(PlayersManager.GetSelfParticipant().ParticipantId);

        if (PlayersManager.IAmHost())
        {
            // The host waits until ready ids match the connected participant count, then
            // broadcasts the start and opens its own gate.
            while (PlayersManager.Instance.readyParticipantIds.Count < PlayersManager.GetConnectedParticipants().Count)
            {
                print("PlayersManager.Instance.readyParticipantIds.Count = " + PlayersManager.Instance.GetConnectedPlayersData().Count);
                yield return new WaitForSeconds(0.3f);
            }

            MessageManager.Instance.SendReadyToBegin();
            readyToBegin = true;
        }

        UIManager.Instance.WindowManager.ShowWaitWindow("Connecting 90%");

        // Non-hosts wait here until readyToBegin is set from outside this coroutine.
        while(readyToBegin == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        OnMatchBegin();

        yield return null;
    }



    public void OnAllPlayersGenerated()
    {

    }

    public void SetMatchTypeDM()
    {
        matchType = MatchManager.MatchType.DM;
    }

    public void SetMatchTypeTDM()
    {
        matchType = MatchManager.MatchType.TDM;
    }

    public void SetMatchTypeCOOP()
    {
        matchType = MatchManager.MatchType.COOP;
    }

    public void SetMatchTypeCTA()
    {
        matchType = MatchManager.MatchType.CTA;
    }

    /// <summary>
    /// Packs match type and multiplayer version into one number: (uint)matchType +
    /// compatibleMultiplayerVersion * versionMultiplierSeparator. Example: a type whose enum value
    /// is 1 with version 1 gives 1 + 1 * 20 = 21. Versions stay apart while enum values stay below
    /// 20.
    /// </summary>
    public uint GetGameVariantNumber(MatchManager.MatchType matchType)
    {
        uint matchTypeValue = (uint)matchType;
        uint versionValue = compatibleMultiplayerVersion * versionMultiplierSeparator;

        uint gameVariant = matchTypeValue + versionValue;

        print("Game Variant Is: " + gameVariant);

        return gameVariant;
    }

    /// <summary>
    /// Display name of the current match type; any value not listed falls back to "Deathmatch".
    /// </summary>
    public string GetMatchTypeTitle()
    {
        switch (matchType)
        {
            case MatchManager.MatchType.DM:
                return "Deathmatch";

            case MatchManager.MatchType.TDM:
                return "Team-Deathmatch";

            case MatchManager.MatchType.COOP:
                return "CO-OP";

            case MatchManager.MatchType.CTA:
                return "Capture The Area";

            default:
                return "Deathmatch";
        }
    }

}
