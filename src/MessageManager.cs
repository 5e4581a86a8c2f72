/*
 * Encodes and decodes the game's network messages and routes each incoming message to the manager
 * or player component that acts on it. Every packet starts with an int message id from the
 * constants below, followed by fields in a fixed order. Each Send method writes that order with a
 * PacketWriter, and the matching case in OnMessageReceived reads it back with a PacketReader. All
 * sends go through SendMessageToOthers, which picks the transport from GameManager.connectionMode
 * and drops messages in single player. Hit messages apply real damage only on the client that owns
 * the victim (or the host, for AI). Other clients only show the effect.
 */
using System;
using UnityEngine;

public class MessageManager : MonoBehaviour
{
    public static MessageManager Instance;

    /// <summary>
    /// Message ids are written as the first int of every packet, and OnMessageReceived switches on
    /// them. Each value is distinct, and any new id must not reuse one.
    /// </summary>
    public const int MsgTransform = 0;
    public const int MsgPlayerData = 1;

    public const int MsgIAmReady = 2;
    public const int MsgReadyToBegin = 3;

    public const int MsgSpawnPosition = 4;

    /// <summary>
    /// Scratch fields filled by a case in OnMessageReceived and read within that same case. They
    /// are not cleared afterwards, so they keep the last message's values.
    /// </summary>
    Vector3 hitPosition;
    string gunName;
    string meleeName;
    string recipe;
    string userName;
    string playerId;
    string victimId;
    int damage;
    Player victim;

    Vector3 envHitPosition;
    Quaternion envHitRotation;
    string killerId;
    float distance;

    //AI
    string shooterId;

    public const int MsgPlaySceneName = 41;
    public const int MsgRoundTime = 42;

    public const int MsgBulletHitPlayer = 51;
    public const int MsgBulletHitAI = 52;
    public const int MsgAIBulletHitPlayer = 53;
    public const int MsgAIBulletHitAI = 54;
    public const int MsgBulletHitEnv = 55;
    public const int MsgGrenadeHitPlayer = 56;
    public const int MsgMeleeHitPlayer = 57;


    public const int MsgShoot = 6;
    public const int MsgDoMelee = 61;
    public const int MsgGrenadeThrow = 62;
    public const int MsgC4Explode = 63;

    public const int MsgIDied = 7;
    public const int MsgAIDied = 8;
    /// <summary>
    /// Set from the kill-type name carried in death messages. Its initial value only matters before
    /// the first death message arrives.
    /// </summary>
    MatchManager.KillType killType = MatchManager.KillType.NORMALKILL;


    public const int MsgSpawnPickup = 9;

    string playerName;
    string objectPrefabName;
    string pickupPrefabName;

    public const int MsgPickedUpPickup = 91;
    public const int MsgPickedUpDisposedPickup = 92;

    Vector3 throwForce;
    Quaternion throwRotation;
    Vector3 throwPosition;

    public const int MsgFlagChanged = 10;


    public const int MsgChatMessage = 11;


    public const int MsgEquipGun = 12;
    public const int MsgMapVote = 21;
    public const int MsgTimeVote = 22;

    int rank;


    /// <summary>
    /// Reads the leading message id and dispatches on it. Each case then reads the remaining fields
    /// in exactly the order the matching Send method wrote them, so changing a writer's field order
    /// without the reader desyncs every later field. An id with no case is ignored. senderId
    /// identifies the peer the packet came from, and several cases use it instead of a payload
    /// field to find the acting player.
    /// </summary>
    public void OnMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        PacketReader reader = new PacketReader(data);
        PlayerSyncTransform playerSyncTransform;

        // Consumes the first int, so every case below reads from just after the message id.
        int messageType = reader.ReadInt();
        switch (messageType)
        {
            case MsgTransform:
                // The transform case hands over the full raw buffer, message id included, rather
                // than the reader. PlayerSyncTransform does its own parsing.
                playerSyncTransform = PlayersManager.GetPlayer(senderId).GetComponent<PlayerSyncTransform>();
                playerSyncTransform.ReceiveTransform(data);
                break;

            case MsgShoot:
                PlayersManager.GetPlayer(senderId).GetComponent<GunController>().FakeShoot();
                break;

            case MsgDoMelee:
                PlayersManager.GetPlayer(senderId).GetComponent<MeleeController>().DoMelee();
                break;

            case MsgIAmReady:
                PlayersManager.Instance.OnPlayerReadyMessageReceived(senderId);
                break;

            case MsgPlayerData:
                print("Sent Packet Length : " + data.Length);

                // Reads gun and recipe, then rank, in the order SendPlayerDataToAll wrote them.
                // The display name is not in the packet; it is looked up from the sender's
                // participant entry.
                gunName = reader.ReadString();
                recipe = reader.ReadString();
                userName = PlayersManager.GetParticipant(senderId).DisplayName;

                rank = reader.ReadInt();

                PlayersManager.Instance.OnPlayerDataReceive(new PlayersManager.PlayerData(userName, recipe, gunName, senderId, rank));
                break;

            case MsgReadyToBegin:
                GameManager.readyToBegin = true;
                break;

            case MsgSpawnPosition:

                // The player id comes from the payload rather than senderId, so one peer can
                // announce spawn positions for other players.
                playerId = reader.ReadString();
                Player player = PlayersManager.GetPlayer(playerId);

                player.OnReceiveRespawnMessage(reader.ReadVector3());

                break;

            case MsgPlaySceneName:
                GameManager.Instance.ReceivedPlaySceneName(reader.ReadString());
                break;

            case MsgRoundTime:
                GameManager.Instance.ReceivedRoundTime(reader.ReadInt());
                break;

            case MsgBulletHitPlayer:
                victimId = reader.ReadString();
                damage = reader.ReadInt();
                hitPosition = reader.ReadVector3();

                victim = PlayersManager.GetPlayer(victimId);

                // Only the victim's own client applies damage, or the local game in single player.
                // Every other client just plays the hit effect at hitPosition, so damage is
                // applied once per hit.
                if (victim.isLocal || GameManager.connectionMode ==
                    GameManager.ConnectionModes.SinglePlayer)
                {
                    victim.TakeBulletHit(senderId, damage, hitPosition);
                }
                else
                {
                    victim.SimulateBulletHit(hitPosition);
                }
                break;
            
             case MsgGrenadeHitPlayer:
                victimId = reader.ReadString();
                damage = reader.ReadInt();
                hitPosition = reader.ReadVector3();

                victim = PlayersManager.GetPlayer(victimId);
                Debug.LogError("received grenade hit message");

                // The host takes the hits on its AI, as it does their bullet hits.
                if (victim.isLocal || GameManager.connectionMode ==
                    GameManager.ConnectionModes.SinglePlayer || victim.isAI && PlayersManager.IAmHost())
                {
                    Debug.LogError("received grenade hit message and victim is local");
                    victim.TakeGrenadeHit(senderId, damage, hitPosition);
                }
                else
                {
                    victim.SimulateGrenadeHit(hitPosition, damage);
                }
                break;
            
            case MsgMeleeHitPlayer:
                victimId = reader.ReadString();
                damage = reader.ReadInt();
                victim = PlayersManager.GetPlayer(victimId);

                // The host takes the hits on its AI, as it does their bullet hits.
                if (victim.isLocal || GameManager.connectionMode ==
                    GameManager.ConnectionModes.SinglePlayer || victim.isAI && PlayersManager.IAmHost())
                {
                    victim.TakeMeleeHit(senderId, damage);
                }
                else
                {
                    victim.SimulateMeleeHit(senderId);
                }
                break;

            case MsgAIBulletHitPlayer:
                victimId = reader.ReadString();
                // The shooter id is read from the payload and passed to TakeBulletHit in place of
                // senderId, so the hit is attributed to the AI shooter rather than the peer that
                // sent the packet.
                shooterId = reader.ReadString();
                damage = reader.ReadInt();
                hitPosition = reader.ReadVector3();

                victim = PlayersManager.GetPlayer(victimId);

                if (victim.isLocal || GameManager.connectionMode ==
                    GameManager.ConnectionModes.SinglePlayer)
                {
                    victim.TakeBulletHit(shooterId, damage, hitPosition);
                }
                else
                {
                    victim.SimulateBulletHit(hitPosition);
                }
                break;

            case MsgBulletHitAI:
                victimId = reader.ReadString();
                damage = reader.ReadInt();
                hitPosition = reader.ReadVector3();

                victim = PlayersManager.GetPlayer(victimId);

                // Hits on AI are applied only by the host; other clients only show the effect.
                if (PlayersManager.IAmHost())
                {
                    victim.TakeBulletHit(senderId, damage, hitPosition);
                }
                else
                {
                    victim.SimulateBulletHit(hitPosition);
                }
                break;

            case MsgAIBulletHitAI:
                victimId = reader.ReadString();
                shooterId = reader.ReadString();
                damage = reader.ReadInt();
                hitPosition = reader.ReadVector3();

                victim = PlayersManager.GetPlayer(victimId);

                if (PlayersManager.IAmHost())
                {
                    victim.TakeBulletHit(shooterId, damage, hitPosition);
                }
                else
                {
                    victim.SimulateBulletHit(hitPosition);
                }
                break;

            case MsgBulletHitEnv:
                envHitPosition = reader.ReadVector3();
                envHitRotation = reader.ReadQuaternion();

                MapManager.Instance.ShowBulletHitEnvironment(envHitPosition, envHitRotation);
                break;

            // The sender is the player who died, so senderId is the victim and the payload carries
            // the killer.
            case MsgIDied:
                killerId = reader.ReadString();
                // The kill type travels as its enum name. Enum.Parse throws ArgumentException if
                // the name does not match a KillType member.
                killType = (MatchManager.KillType)Enum.Parse(typeof(MatchManager.KillType),
                reader.ReadString());

                victim = PlayersManager.GetPlayer(senderId);
                victim.SimulateDeath(killerId);
                MatchManager.Instance.AddPlayerKilledScore(killerId, senderId, killType);
                break;

            case MsgAIDied:
                killerId = reader.ReadString();
                victimId = reader.ReadString();
                killType = (MatchManager.KillType)Enum.Parse(typeof(MatchManager.KillType),
                reader.ReadString());

                victim = PlayersManager.GetPlayer(senderId);

                // The AI victim is resolved from the payload id through GetAIPlayer, and that
                // result is what the death and score calls use.
                victim = PlayersManager.GetAIPlayer(victimId);


                print("received AI Died message, killer: " + killerId + " victim: " + victimId + " distance: " + distance
                    + " victimGONAME: " + victim.gameObject.name + ". Now calling victim<Player>().SimulateDeath();");

                victim.SimulateDeath(killerId);
                MatchManager.Instance.AddPlayerKilledScore(killerId, victimId,
                    killType);
                break;

            case MsgSpawnPickup:
                Vector3 position = reader.ReadVector3();
                string prefabName = reader.ReadString();
                string newName = reader.ReadString();

                PickupManager.Instance.SpawnPickup(position, prefabName, newName);
                break;

            case MsgGrenadeThrow:
                throwPosition = reader.ReadVector3();
                throwRotation = reader.ReadQuaternion();
                throwForce = reader.ReadVector3();
                // The throwable type is sent as its enum name and parsed back. The throw itself is
                // replayed on the sender's ThrowableController.
                ThrowableController.ThrowableType type = (ThrowableController.ThrowableType)Enum.Parse(typeof(ThrowableController.ThrowableType), reader.ReadString());

                PlayersManager.GetPlayer(senderId).throwableController.SimulateThrow(throwPosition, throwRotation, throwForce, type);
                break;

            case MsgC4Explode:
                PlayersManager.GetPlayer(senderId).throwableController.ExplodeC4MessageReceived();
                break;

            case MsgPickedUpPickup:
                playerName = reader.ReadString();
                // The pickup type is sent as its enum name and parsed back before the prefab
                // names, matching SendPickedUpPickupMessage.
                PickupManager.pickupType pickupType =
                (PickupManager.pickupType)Enum.Parse(typeof(PickupManager.pickupType), reader.ReadString());

                objectPrefabName = reader.ReadString();
                pickupPrefabName = reader.ReadString();


                PickupManager.Instance.GiveBenefitsOfPickup(playerName, pickupType, objectPrefabName, pickupPrefabName);
                break;

            case MsgPickedUpDisposedPickup:
                playerName = reader.ReadString();
                objectPrefabName = reader.ReadString();
                pickupPrefabName = reader.ReadString();

                PickupManager.Instance.GiveBenefitsOfDisposedPickup(playerName, objectPrefabName, pickupPrefabName);
                break;

            case MsgFlagChanged:
                string flagGoName = reader.ReadString();
                int newTeam = reader.ReadInt();

                FlagControl.Instance.FlagChanged(flagGoName, newTeam);
                break;

            case MsgChatMessage:
                // The team-only flag is read before the text, matching SendChatMessage. The
                // sender's display name and team id are looked up locally, not sent.
                bool forTeamOnly = reader.ReadBool();
                string chatMessage = reader.ReadString();

                HudManager.Instance.AddChatEntry(PlayersManager.GetParticipant(senderId).DisplayName,
                    PlayersManager.GetPlayer(senderId).teamID, forTeamOnly, chatMessage);
                break;

            case MsgEquipGun:
                playerName = reader.ReadString();
                objectPrefabName = reader.ReadString();
                // The player is looked up by the name in the payload, not by senderId.
                PlayersManager.GetPlayer(playerName).gunController.EquipGun(objectPrefabName, true);
                break;
            case MsgMapVote:
                GameManager.Instance.OnReceiveMapVote(reader.ReadString());
                break;
           case MsgTimeVote:
                GameManager.Instance.OnReceiveTimeVote(reader.ReadInt());
                break;
        }
    }

    /// <summary>
    /// Each Send method below writes the message id first and then its fields in the order the
    /// matching receive case reads them.
    /// </summary>
    public void SendChatMessage(string message, bool forTeamOnly)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgChatMessage);
        writer.AddBool(forTeamOnly);
        writer.AddString(message);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendFlagChangedMessage(string flagGOName, int newOwnerTeam)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgFlagChanged);
        writer.AddString(flagGOName);
        writer.AddInt(newOwnerTeam);

        SendMessageToOthers(true, writer.GetBytes());
    }

    /// <summary>
    /// Sent by the client that died, so receivers use the sender id as the victim and only the
    /// killer id goes in the payload.
    /// </summary>
    public void SendIDiedMessage(string killerId, MatchManager.KillType killType)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgIDied);
        writer.AddString(killerId);
        writer.AddString(killType.ToString());

        SendMessageToOthers(true, writer.GetBytes());
    }

    /// <summary>
    /// Carries the AI victim id explicitly, since the sender is not the one that died.
    /// </summary>
    public void SendAIDiedMessage(string killerId, string victimId,
        MatchManager.KillType killType)
    {
        print("Sent AIDiedMessage, killer is " + killerId + " distance is " + distance);
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgAIDied);
        writer.AddString(killerId);
        writer.AddString(victimId);
        writer.AddString(killType.ToString());

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendBulletHitPlayer(string victimId, int damage, Vector3 hitPosition)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgBulletHitPlayer);
        writer.AddString(victimId);
        writer.AddInt(damage);
        writer.AddVector3(hitPosition);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendGrenadeHitPlayer(string victimId, int damage, Vector3 hitPosition)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgGrenadeHitPlayer);
        writer.AddString(victimId);
        writer.AddInt(damage);
        writer.AddVector3(hitPosition);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendMeleeHitPlayer(string victimId, int damage)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgMeleeHitPlayer);
        writer.AddString(victimId);
        writer.AddInt(damage);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendAIBulletHitPlayer(string victimId, string shooterId, int damage,
         Vector3 hitPosition)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgAIBulletHitPlayer);
        writer.AddString(victimId);
        writer.AddString(shooterId);
        writer.AddInt(damage);
        writer.AddVector3(hitPosition);

        SendMessageToOthers(true, writer.GetBytes());
    }

    /// <summary>
    /// Sent unreliably; the receiver only replays the shot visually, so a lost packet only skips
    /// that effect.
    /// </summary>
    public void SendShootMessage()
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgShoot);

        SendMessageToOthers(false, writer.GetBytes());
    }

    public void SendDoMeleeMessage()
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgDoMelee);

        SendMessageToOthers(false, writer.GetBytes());
    }

    public void SendGrenadeThrowMessage(Vector3 position, Quaternion rotation, Vector3 force, ThrowableController.ThrowableType type)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgGrenadeThrow);

        writer.AddVector3(position);
        writer.AddQuaternion(rotation);
        writer.AddVector3(force);
        writer.AddString(type.ToString());

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendC4ExplodeMessage()
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgC4Explode);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendBulletHitAI(string victimId, int damage,
         Vector3 hitPosition)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgBulletHitAI);
        writer.AddString(victimId);
        writer.AddInt(damage);
        writer.AddVector3(hitPosition);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendAIBulletHitAI(string victimId, string shooterId, int damage,
         Vector3 hitPosition)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgAIBulletHitAI);
        writer.AddString(victimId);
        writer.AddString(shooterId);
        writer.AddInt(damage);
        writer.AddVector3(hitPosition);

        SendMessageToOthers(true, writer.GetBytes());
    }

    /// <summary>
    /// Unreliable like shoot and melee, since a missed bullet mark only loses a visual effect.
    /// </summary>
    public void SendBulletHitEnvironment(Vector3 hitPosition, Quaternion rotation)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgBulletHitEnv);
        writer.AddVector3(hitPosition);
        writer.AddQuaternion(rotation);

        SendMessageToOthers(false, writer.GetBytes());
    }

    public void SendIAmReady()
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgIAmReady);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendReadyToBegin()
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgReadyToBegin);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendSpawnPickupMessage(Vector3 point, string prefabName, string newName)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgSpawnPickup);
        writer.AddVector3(point);
        writer.AddString(prefabName);
        writer.AddString(newName);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendPickedUpPickupMessage(string playerName, PickupManager.pickupType pickupType,
        string objectPrefabName, string pickupPrefabName)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgPickedUpPickup);
        writer.AddString(playerName);
        writer.AddString(pickupType.ToString());
        writer.AddString(objectPrefabName);
        writer.AddString(pickupPrefabName);        

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendEquipGunMessage(string playerName, string gunPrefabName)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgEquipGun);
        writer.AddString(playerName);
        writer.AddString(gunPrefabName);

        SendMessageToOthers(true, writer.GetBytes());
    }


    public void SendPickedUpDisposedPickupMessage(string playerName,
        string objectPrefabName, string pickupPrefabName)
    {
        PacketWriter writer = new PacketWriter();

        writer.AddInt(MsgPickedUpDisposedPickup);
        writer.AddString(playerName);
        writer.AddString(objectPrefabName);
        writer.AddString(pickupPrefabName);

        SendMessageToOthers(true, writer.GetBytes());
    }

    /// <summary>
    /// The player's name is not written; receivers take it from the sender's participant display
    /// name.
    /// </summary>
    public void SendPlayerDataToAll(PlayersManager.PlayerData playerData)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgPlayerData);
        writer.AddString(playerData.gunPrefabName);
        writer.AddString(playerData.recipe);
        writer.AddInt(playerData.rank);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendPlayerSpawnPositionToAll(string playerId, Vector3 position)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgSpawnPosition);

        writer.AddString(playerId);
        writer.AddVector3(position);

        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendPlaySceneNameToAll(string name)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgPlaySceneName);

        writer.AddString(name);

        SendMessageToOthers(true, writer.GetBytes());


    }

    public void SendMyMapVote(string name)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgMapVote);
        writer.AddString(name);
        SendMessageToOthers(true, writer.GetBytes());
    }

    public void SendMyTimeVote(int timeInMinutes)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgTimeVote);
        writer.AddInt(timeInMinutes);
        SendMessageToOthers(true, writer.GetBytes());
    }
    public void SendRoundTimeToAll(int seconds)
    {
        PacketWriter writer = new PacketWriter();
        writer.AddInt(MsgRoundTime);

        writer.AddInt(seconds);

        SendMessageToOthers(true, writer.GetBytes());
    }

    /// <summary>
    /// Picks the transport from the connection mode. Single player sends nothing, LAN and Google
    /// Play each use their own transport singleton, and any other mode falls through with no send.
    /// </summary>
    public void SendMessageToOthers(bool reliable, byte[] data)
    {
        switch (GameManager.connectionMode)
        {
            case GameManager.ConnectionModes.SinglePlayer:
                break;

            case GameManager.ConnectionModes.LAN:
                LANMessages.Instance.SendMessageToOthers(reliable, data);
                break;

            case GameManager.ConnectionModes.GooglePlay:
                GooglePlayConnection.Instance.SendMessageToAll(reliable, data);
                break;
        }
    }
    /// <summary>
    /// The first enabled instance becomes the singleton; a later one does not replace it.
    /// </summary>
    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
