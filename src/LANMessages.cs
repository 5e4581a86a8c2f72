using UnityEngine;

/// <summary>
/// Game messages over MyNetManager's connections. A client sends to the host, the host to every
/// client and passes each client's messages on to the other clients with the sender's id.
/// </summary>
public class LANMessages : MonoBehaviour
{
    public static LANMessages Instance;

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Both kinds go over TCP; reliable is only carried along.
    /// </summary>
    public void SendMessageToOthers(bool reliable, byte[] data)
    {
        MyNetManager.Instance.SendGameMessage(null, LANPlayersManager.Instance.selfId, reliable, data);
    }

    /// <summary>
    /// MyNetManager calls this on the main thread for each game message that arrives from a peer.
    /// </summary>
    public void OnMessageReceived(MyNetManager.Peer from, string senderId, bool reliable, byte[] data)
    {
        if (MyNetManager.Instance.IsHost)
            MyNetManager.Instance.SendGameMessage(from, senderId, reliable, data);
        MessageManager.Instance.OnMessageReceived(reliable, senderId, data);
    }
}
