/*
 * Keeps the match roster. It collects per-player data and ready notices as they arrive, then
 * spawns one player object per entry and tracks each one by participant id. Static lookups go to
 * the single-player, LAN or Google Play participant source, chosen by GameManager.connectionMode.
 * Callers fill playersData, using SetLocalPlayerData for the local id, before GeneratePlayers
 * runs. Each character-generation callback then reports back through OnePlayerGenerated, which
 * raises GameManager's charactersGenerated flag once the count matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames;
using System;

public class PlayersManager : MonoBehaviour
{
    /// <summary>
    /// Static, so the id-to-Player map outlives any one manager instance. GeneratePlayers adds to
    /// it and GetPlayer reads it. Dictionary.Add throws if an id is added twice without ClearData
    /// in between.
    /// </summary>
    public static Dictionary<string,Player> players = new Dictionary<string, Player>();
    public static PlayersManager Instance;
    public static Player localPlayer;
    /// <summary>
    /// Set by SetLocalPlayerData. IsMine and GetSelfID compare against it, and GeneratePlayers uses
    /// it to pick which spawned object gets local initialization.
    /// </summary>
    public static string localPlayerId;
    public List<string> readyParticipantIds = new List<string>();
    public List<PlayerData> playersData = new List<PlayerData>();
    public Transform[] spawnPoints;
    /// <summary>
    /// Counters for the asynchronous character builds. numPlayersToGenerate is fixed when
    /// GeneratePlayers starts, and numPlayersGenerated rises in OnePlayerGenerated.
    /// </summary>
    int numPlayersGenerated;
    int numPlayersToGenerate;

    public class PlayerData
    {
        public string username;
        public string recipe;
        public string gunPrefabName;
        public string id;
        public int rank;
        //Parameterised Contructor
        public PlayerData(string username,string recipe,string gunName,string participantId,int rank)
        {
            this.username = username;
            this.recipe   = recipe;
            this.gunPrefabName  = gunName;
            this.id  = participantId;
            this.rank = rank;
        }
        public PlayerData()
        { }
    }

    void OnEnable()
    {
        // Only the first enabled instance becomes Instance; later instances leave it unchanged.
        if (Instance == null)
        {
            Instance = this;
        }
    }
	
    /// <summary>
    /// localPlayer and localPlayerId keep their values here; only the two lists and the static
    /// players map are emptied.
    /// </summary>
    public void ClearData()
    {
        players.Clear();
        readyParticipantIds.Clear();
        playersData.Clear();
    }

	#region PlayerData
    public void OnPlayerReadyMessageReceived(string participantId)
    {
        // Ids are appended without a duplicate check, so one participant can appear more than
        // once.
        readyParticipantIds.Add(participantId);
    }
    public void OnPlayerDataReceive(PlayerData playerData)
    {
        playersData.Add(playerData);
    }
    public void SetLocalPlayerData(PlayerData playerData)
    {
        // The local id is recorded here so GeneratePlayers can later tell the local entry apart by
        // id.
        localPlayerId = playerData.id;
        playersData.Add(playerData);
    }

    public bool IsPlayersDataContainParticipant(string participantID)
    {
        foreach (var playerData in playersData)
        {
            if (playerData.id == participantID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// get data from the list of playersdata using the id
    /// </summary>
    /// <param name="participantID"></param>
    /// <returns></returns>
    public PlayerData GetPlayerData(string participantID)
    {
        foreach (var playerData in playersData)
        {
            if (playerData.id == participantID)
                return playerData;
        }
        return null;
    }
	#endregion

	#region GetPlayer
    public void GeneratePlayers(GameObject playerPrefab, Transform[] spawnPoints)
    {
        this.spawnPoints = spawnPoints;
        // A working copy of the spawn points. Each chosen point is removed so no two players share
        // one, so there must be at least as many points as entries in playersData.
        List<Transform> mySpawnPoints    = new List<Transform>();
        foreach (var sp in spawnPoints)
        {
            mySpawnPoints.Add(sp);
        }
        //calculate number of players
        numPlayersToGenerate = playersData.Count;
        numPlayersGenerated  = 0;
        foreach (var playerData in playersData)
        {
            // The index decides the team below. In SinglePlayer it is the position in playersData;
            // otherwise it is the position among connected participants.
            int playerIndex = GetPlayerIndex(playerData);
            print("playerIndex of " + playerData.username + " is " + playerIndex);
            //set player position
            Transform spawnPosition    = mySpawnPoints[UnityEngine.Random.Range(0, mySpawnPoints.Count)];
            mySpawnPoints.Remove(spawnPosition);

            GameObject playerGO;

            // In SinglePlayer every player is placed at the map's single-player spawn point,
            // though a random point was still used up above.
            if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer)
            {
                playerGO = Instantiate(playerPrefab,MapManager.Instance.singlePlayerSpawnPoint.position,Quaternion.identity);
            }
            else
            {
                playerGO = Instantiate(playerPrefab,spawnPosition.position,Quaternion.identity);
            }
            // IsMine relies on the object being named after the participant id.
            playerGO.name    = playerData.id;


            //apply player look
            if (CharacterCustomizer.Instance != null)
            {
                // An entry without a recipe gets no character build and no callback, so
                // OnePlayerGenerated is not counted for it.
                if (playerData.recipe != null)
                {
                    // When the character finishes, its avatar is copied onto the player's Animator
                    // and the generated Animator is disabled, so the player object's Animator
                    // drives the model at 1.5x scale.
                    CharacterCustomizer.Instance.GenerateUMA(playerGO.transform
                        ,recipe: playerData.recipe
                        ,onCharacterGenerated: delegate (GameObject generatedGO) {

                        //adjust character size
                        generatedGO.transform.localScale = new Vector3(1.5f,1.5f,1.5f);

                        //Apply Avatar to player GO
                        playerGO.GetComponent<Animator>().avatar = generatedGO.GetComponent<Animator>().avatar;

                        //Disable Animator of Generated GO
                        generatedGO.GetComponent<Animator>().enabled = false;

                        // The entry whose id matches the local id becomes localPlayer and gets
                        // local initialization. Every other entry is moved, along with its direct
                        // children, to the away-team layer.
                        if (playerData.id == GetSelfID())
                        {
                            print("calling initializelocalinstance for " + playerData.username + " with id " + playerData.id 
                                  + "and myID is " + GetSelfID());
                            //Make this reference in Player Manager
                            localPlayer = playerGO.GetComponent<Player>();
                            playerGO.GetComponent<Player>().InitializeLocalInstance(playerData.gunPrefabName);
                            print("Local Player Set");
                        }
                        else
                        {
                            //Add a special layer to Player GO
							playerGO.gameObject.layer = GameManager.LAYER_TeamAway;
							// Only direct children are re-layered; deeper descendants keep their
							// layer.
							foreach (Transform child in playerGO.transform)
							{
                                child.gameObject.layer = GameManager.LAYER_TeamAway;
							}
                            print("calling initializenonlocalinstance for " + playerData.username + " with id " + playerData.id 
                                  + "and myID is " + GetSelfID());

                            playerGO.GetComponent<Player>().InitializeNonLocalInstance(playerData.gunPrefabName);
                        }

                        playerGO.GetComponent<Player>().rank   = playerData.rank;
						// Teams alternate by index: indices 0 and 2 give team 0, and 1 and 3 give
						// team 1.
						playerGO.GetComponent<Player>().teamID = playerIndex % 2;
                        OnePlayerGenerated();
                    });
                }
            }
            else
            {
                Debug.LogError("PlayersManager.GeneratePlayers(): CharacterCustomizer Instance not found.");
            }

            // Registered right away, before the character callback runs, so GetPlayer works while
            // the character is still being generated.
            players.Add(playerData.id
                        ,playerGO.GetComponent<Player>()
                       );
        }
    }
	#endregion

	#region Utility
    public void OnePlayerGenerated()
    {
        numPlayersGenerated++; 
        print("numPlayersGenerated : " + numPlayersGenerated + " numPlayersToGenerate : " + numPlayersToGenerate);
        // The flag is set when the callback count equals the entry count taken from playersData at
        // the start of GeneratePlayers.
        if(numPlayersToGenerate == numPlayersGenerated)
        {
            //setting charactersGenerated flag true
            GameManager.Instance.charactersGenerated = true;
        }
    }


    public static bool IsMine(GameObject gameObject)
    {
		// True only for the object named with the local participant id, as GeneratePlayers names
		// them.
		if (gameObject.name == localPlayerId)
		{
			return true;
		}
		else
			return false;
    }

    public static string GetSelfID()
    {
        return localPlayerId;
    }

    /// <summary>
    /// Returns null in SinglePlayer and for any unlisted mode.
    /// </summary>
    public static Participant GetSelfParticipant()
    {
        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                break;
            case GameManager.ConnectionModes.LAN:
                return LANPlayersManager.Instance.GetSelfParticipant();
            case GameManager.ConnectionModes.GooglePlay:
                return PlayGamesPlatform.Instance.RealTime.GetSelf();
            default:
                break;
        }
        return null;
    }


	/// <summary>
	/// this accounts for when you have no network
	/// </summary>
	/// <param name="playerID"></param>
	/// <returns></returns>
    public static Player GetAIPlayer(string playerID)
    {

        // Same lookup as GetPlayer in the static players map.
        return GetPlayer(playerID);

    }

    public static Player GetPlayer(string playerID)
    {
        // The Dictionary indexer throws KeyNotFoundException for an id that GeneratePlayers did
        // not register.
        return players[playerID];
    }


	///This methods should be called if you are sure to not connect to AI since this methods calls out participants in the lobby.
	public static Participant GetParticipant(string participantId)
	{

        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                // Offline there is no lobby, so a joined participant is built on the spot from the
                // offline name and the local id, whatever participantId was passed in.
                return new Participant(SettingsManager.NameOffline
                                       , localPlayerId
                                       , Participant.ParticipantStatus.Joined
                                       , new GooglePlayGames.BasicApi.Multiplayer.Player(SettingsManager.NameOffline, localPlayerId, string.Empty)
                                       , true);
            case GameManager.ConnectionModes.LAN:
                return LANPlayersManager.Instance.GetParticipant(participantId);
            case GameManager.ConnectionModes.GooglePlay:
                return PlayGamesPlatform.Instance.RealTime.GetParticipant(participantId);
            default:
                break;
        }

        return null;
	}

    /// <summary>
    /// Get the list of connected players and return data of the connected players only
    /// </summary>
    /// <returns></returns>
    public List<PlayerData> GetConnectedPlayersData()
    {
        List<PlayerData> connectedPlayersData = new List<PlayerData>();
        foreach (var playerData in playersData)
        {
            // Each entry is kept or dropped by a fresh participant lookup for its id in the
            // current connection mode.
            if (GetParticipant(playerData.id).IsConnectedToRoom)
            {
                connectedPlayersData.Add(playerData);
            }
        }
        return connectedPlayersData;
    }

	///This methods should be called if you are sure to not connect to AI since this methods calls out participants in the lobby.
	public static List<Participant> GetConnectedParticipants()
	{

        // SinglePlayer gives null here. GetPlayerIndex, GetHostName and IAmHost handle
        // SinglePlayer before they index the result.
        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                break;
            case GameManager.ConnectionModes.LAN:
                return LANPlayersManager.Instance.participants;
            case GameManager.ConnectionModes.GooglePlay:
                return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
            default:
                break;
        }
        return null;
	}


    public int GetPlayerIndex(PlayerData playerData)
    {

        if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer)
        {
            return playersData.IndexOf(playerData);
        }
        else
        {
            // IndexOf returns -1 if the participant is not in the connected list.
            return GetConnectedParticipants().IndexOf(GetParticipant(playerData.id));
        }
    }

    public int GetPlayerIndex(string playerId)
    {

        if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer)
        {
            // Offline, every id maps to index 0, unlike the PlayerData overload, which uses the
            // playersData position.
            return 0;
        }
        else
        {
            return GetConnectedParticipants().IndexOf(GetParticipant(playerId));
        }
    }

    public int GetPlayersDataIndex(string participantID)
    {
        for (int i = 0; i < playersData.Count; i++)
        {
            if (playersData[i].id == participantID)
                return i;
        }
        // 999 signals that no entry has this id.
        return 999;
    }
    #endregion


    public static string GetHostName()
    {
        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                return SettingsManager.NameOffline;
            case GameManager.ConnectionModes.LAN:
                // The host is taken to be the first connected participant; IAmHost uses the same
                // rule.
                return GetConnectedParticipants()[0].DisplayName;
            case GameManager.ConnectionModes.GooglePlay:
                return GetConnectedParticipants()[0].DisplayName;
            default:
                break;
        }
        //This should never happen.
        return SettingsManager.NameOffline;
    }

    public static bool IAmHost()
    {
        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                return true;
            case GameManager.ConnectionModes.LAN:
                print("the host is " + GetConnectedParticipants()[0].DisplayName);
                // Compares the first connected participant with the self participant using the ==
                // operator.
                if (GetConnectedParticipants()[0] == GetSelfParticipant())
                    return true;
                else
                    return false;

            case GameManager.ConnectionModes.GooglePlay:
				print("the host is " + GetConnectedParticipants()[0].DisplayName);
                if (GetConnectedParticipants()[0] == GetSelfParticipant())
                    return true;
                else
                    return false;
            default:
                break;
        }

        return false;
    }
}
