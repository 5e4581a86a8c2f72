using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// The LAN roster. participants are the connected players, host first (PlayersManager.IAmHost reads
/// that). Anyone who left stays known to GetParticipant with IsConnectedToRoom false.
/// </summary>
public class LANPlayersManager : MonoBehaviour
{
    public static LANPlayersManager Instance;

    public List<Participant> participants = new List<Participant>();
    public string selfId;
    Dictionary<string, Participant> all = new Dictionary<string, Participant>();

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public Participant GetSelfParticipant()
    {
        return GetParticipant(selfId);
    }

    /// <summary>
    /// Null for an id never seen since hosting or joining.
    /// </summary>
    public Participant GetParticipant(string participantId)
    {
        Participant p;
        all.TryGetValue(participantId, out p);
        return p;
    }

    public void Clear(string self)
    {
        selfId = self;
        participants.Clear();
        all.Clear();
    }

    public void Join(string id, string name)
    {
        all[id] = Make(id, name, true);
        participants.Add(all[id]);
    }

    public void Leave(string id)
    {
        Participant p = GetParticipant(id);
        if (p == null || !p.IsConnectedToRoom)
            return;
        participants.Remove(p);
        // Participant is immutable, so the one who left is replaced by a disconnected copy.
        all[id] = Make(id, p.DisplayName, false);
    }

    public void LeaveAllButSelf()
    {
        foreach (Participant p in participants.ToArray())
        {
            if (p.ParticipantId != selfId)
                Leave(p.ParticipantId);
        }
    }

    /// <summary>
    /// Takes the host's list (host first); whoever is missing from it has left.
    /// </summary>
    public void SetList(string self, List<string> ids, List<string> names)
    {
        selfId = self;
        foreach (Participant p in participants.ToArray())
        {
            if (!ids.Contains(p.ParticipantId))
                Leave(p.ParticipantId);
        }
        participants.Clear();
        for (int i = 0; i < ids.Count; i++)
        {
            Participant p = GetParticipant(ids[i]);
            if (p == null)
                Join(ids[i], names[i]);
            else
                participants.Add(p);
        }
    }

    static Participant Make(string id, string name, bool connected)
    {
        return new Participant(name, id, connected ? Participant.ParticipantStatus.Joined : Participant.ParticipantStatus.Left,
            new GooglePlayGames.BasicApi.Multiplayer.Player(name, id, string.Empty), connected);
    }
}
