// Stand-in for the Google Play Games plugin's real-time multiplayer API. There is no room server: every room
// holds only the local user, no invitation ever arrives, and messages sent to all reach nobody.
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void AcceptFromInbox(RealTimeMultiplayerListener listener);
        Participant GetSelf();
        List<Participant> GetConnectedParticipants();
        Participant GetParticipant(string participantId);
        void SendMessageToAll(bool reliable, byte[] data);
        void LeaveRoom();
    }

    public class Player
    {
        public Player(string displayName, string playerId, string avatarUrl) { }
    }

    public class Participant
    {
        public enum ParticipantStatus { Joined, Left }

        /// <summary>
        /// The status and player arguments are dropped, so this Participant has no Status or Player
        /// property, unlike the plugin's.
        /// </summary>
        public Participant(string displayName, string participantId, ParticipantStatus status, Player player, bool connectedToRoom)
        {
            DisplayName = displayName;
            ParticipantId = participantId;
            IsConnectedToRoom = connectedToRoom;
        }

        public string DisplayName { get; private set; }
        public string ParticipantId { get; private set; }
        public bool IsConnectedToRoom { get; private set; }

        public override bool Equals(object obj)
        {
            Participant other = obj as Participant;
            return !ReferenceEquals(other, null) && other.ParticipantId == ParticipantId;
        }

        public override int GetHashCode() { return ParticipantId == null ? 0 : ParticipantId.GetHashCode(); }
        public static bool operator ==(Participant a, Participant b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(Participant a, Participant b) { return !(a == b); }
    }

    class RealTimeClient : IRealTimeMultiplayerClient
    {
        readonly ILocalUser user;
        RealTimeMultiplayerListener listener;
        List<Participant> room = new List<Participant>(); // empty while in no room

        public RealTimeClient(ILocalUser user) { this.user = user; }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) { Join(listener); }
        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) { Join(listener); }
        // No invitation ever arrives, so the player can only close the inbox, which the plugin reports as no room.
        public void AcceptFromInbox(RealTimeMultiplayerListener listener) { listener.OnRoomConnected(false); }

        /// <summary>
        /// All of this happens before the create call returns: progress jumps straight to 100, the
        /// opponent counts and variant are ignored, and the room holds the local user alone; the
        /// plugin reports progress and connects later, once opponents join.
        /// </summary>
        void Join(RealTimeMultiplayerListener listener)
        {
            this.listener = listener;
            if (!user.authenticated)
            {
                listener.OnRoomConnected(false);
                return;
            }
            room = new List<Participant> { new Participant(user.userName, "p_" + user.id, Participant.ParticipantStatus.Joined,
                new Player(user.userName, user.id, string.Empty), true) };
            listener.OnRoomSetupProgress(100f);
            listener.OnRoomConnected(true);
        }

        public Participant GetSelf() { return room.Count > 0 ? room[0] : null; }
        public List<Participant> GetConnectedParticipants() { return new List<Participant>(room); }
        public Participant GetParticipant(string participantId) { return room.Find(p => p.ParticipantId == participantId); }
        public void SendMessageToAll(bool reliable, byte[] data) { }

        public void LeaveRoom()
        {
            room = new List<Participant>();
            if (listener != null) listener.OnLeftRoom();
        }
    }
}
