/*
 * Signs the player in to Google Play through Unity's Social API and sets up real-time rooms with
 * this object as the room listener. Each of the three ways to start a room first stores the
 * callback to run on connection, then asks the platform for the room. Room events come back
 * through the listener methods: progress goes to the wait window, and received bytes go to
 * MessageManager. Peer or participant departures trigger a check that can end a running match.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Google Play sign-in and the real-time room. As the room's listener it shows set-up progress in the
/// wait window, hands messages to MessageManager and ends a running match once everyone else has left.
/// </summary>
public class GooglePlayConnection : MonoBehaviour, RealTimeMultiplayerListener
{
    public static GooglePlayConnection Instance;

    // Called once the room connects; set by whoever started the connection.
    Action onConnected;

    public bool IsLoggedIn
    {
        get { return Social.localUser.authenticated; }
    }

    void Awake()
    {
        // Only the first instance becomes Instance. Activate makes Play Games the backend behind
        // Unity's Social calls used below.
        if (Instance == null) Instance = this;
        PlayGamesPlatform.Activate();
    }

    void Start()
    {
        // A successful sign-in sets this flag, so once a player has signed in, later launches try
        // again automatically.
        if (SettingsManager.LoginAtStart)
            LogIn();
    }

    // The main menu's sign-in button.
    public void LogIn()
    {
        // Both events may be null, because the callback checks each one before invoking it.
        LogIn(null, null);
    }

    public void LogIn(UnityEvent onSuccess, UnityEvent onFailed)
    {
        Social.localUser.Authenticate(success =>
        {
            print("Google Play sign-in " + (success ? "succeeded" : "failed"));
            if (success)
            {
                SettingsManager.LoginAtStart = true;
                if (onSuccess != null) onSuccess.Invoke();
            }
            else if (onFailed != null) onFailed.Invoke();
        });
    }

    public void StartQuickGame(Action onConnected, uint minOpponents, uint maxOpponents, uint variant)
    {
        // The callback is stored before the room is requested because OnRoomConnected calls it. A
        // later start replaces it.
        this.onConnected = onConnected;
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minOpponents, maxOpponents, variant, this);
    }

    public void StartWithInvitationScreen(Action onConnected, uint minOpponents, uint maxOpponents, uint variant)
    {
        this.onConnected = onConnected;
        PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(minOpponents, maxOpponents, variant, this);
    }

    public void ShowInbox()
    {
        // Unlike the other two start paths, the inbox path builds its own callback here and
        // records the connection mode itself.
        GameManager.connectionMode = GameManager.ConnectionModes.GooglePlay;
        // The same as GameManager's own StartQuickMatch callback.
        onConnected = () =>
        {
            UIManager.Instance.WindowManager.HideWaitWindow();
            GameManager.Instance.OnRoomConnected(GameManager.ConnectionModes.GooglePlay);
        };
        PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
    }

    public void SendMessageToAll(bool reliable, byte[] data)
    {
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(reliable, data);
    }

    #region RealTimeMultiplayerListener

    public void OnRoomSetupProgress(float percent)
    {
        // The percentage is truncated, so 57.9 shows "Connecting 57%".
        UIManager.Instance.WindowManager.ShowWaitWindow("Connecting " + (int)percent + "%");
    }

    public void OnRoomConnected(bool success)
    {
        if (success)
            onConnected();
        else
            UIManager.Instance.WindowManager.ShowInfoWindow("Error", "Could not connect to a Google Play room.");
    }

    public void OnLeftRoom()
    {
        print("Left the Google Play room");
    }

    public void OnParticipantLeft(Participant participant)
    {
        print(participant.DisplayName + " left the room");
        CheckEveryoneLeft();
    }

    public void OnPeersConnected(string[] participantIds)
    {
        print("Peers connected: " + string.Join(", ", participantIds));
    }

    public void OnPeersDisconnected(string[] participantIds)
    {
        print("Peers disconnected: " + string.Join(", ", participantIds));
        CheckEveryoneLeft();
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
    {
        MessageManager.Instance.OnMessageReceived(isReliable, senderId, data);
    }

    #endregion

    void CheckEveryoneLeft()
    {
        Participant self = PlayGamesPlatform.Instance.RealTime.GetSelf();
        // TrueForAll is true on an empty list, so having no connected participants counts as
        // everyone gone, just as having only yourself does.
        if (MatchManager.Instance.matchRunning
            && PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants().TrueForAll(p => p == self))
            HudManager.Instance.ShowGameCannotContinueDialog();
    }
}
