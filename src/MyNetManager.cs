/*
 * Runs a LAN game over TCP sockets. The host accepts connections on a background thread, and each
 * peer gets its own reader thread; received frames and drops are posted to a queue that Update
 * drains, so roster, UI and game calls all happen on the main thread. A joining client sends its
 * version and name. The host refuses it or gives it a "lan" id, adds it to LANPlayersManager and
 * sends every client the roster, host first. A start frame sends everyone into GameManager's room,
 * and game frames then carry MessageManager payloads. Close bumps a session counter so that work
 * queued by older sockets is dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// LAN games over plain TCP, no discovery: the host listens on port, clients join hostAddress:port.
/// Every frame is an int32 length and a payload starting with its kind. Sockets are read on
/// background threads; what they receive is queued and handled in Update on the main thread.
/// </summary>
public class MyNetManager : MonoBehaviour
{
    public static MyNetManager Instance;

    [Header("LAN")]
    public string hostAddress = "127.0.0.1";
    public int port = 7777;

    /// <summary>
    /// The kind byte that follows each frame's length prefix; both ends must agree on these values.
    /// </summary>
    const byte FHello = 0, FList = 1, FRefuse = 2, FStart = 3, FGame = 4, FBye = 5;

    public class Peer
    {
        public TcpClient client;
        public string id;
    }

    TcpListener listener;
    // The host's clients, or a client's one connection to the host.
    List<Peer> peers = new List<Peer>();
    /// <summary>
    /// Filled from background threads and drained only in Update, hence the concurrent queue.
    /// </summary>
    ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
    // Bumped on every close, so what old sockets queued afterwards is ignored.
    int session;
    /// <summary>
    /// Host-side only: HostGame resets it to 1 because lan0 is the host itself, so the first client
    /// becomes lan1 and the next lan2; ids are not reused after someone leaves.
    /// </summary>
    int nextId;
    /// <summary>
    /// Once set, a dropped peer no longer brings back the lobby and StartLANMatch refuses a second
    /// start.
    /// </summary>
    bool started;

    /// <summary>
    /// Only HostGame sets listener and Close clears it, so clients and an idle manager report
    /// false.
    /// </summary>
    public bool IsHost { get { return listener != null; } }

    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Update()
    {
        Action action;
        while (actions.TryDequeue(out action))
        {
            // A message that fails (say, for a player not spawned yet) must not hold up the rest.
            try { action(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    public void HostGame()
    {
        // Closes any earlier session first, so its sockets are shut and its queued work is ignored
        // before the new listener opens.
        OnPressBack();
        TcpListener l = new TcpListener(IPAddress.Any, port);
        try
        {
            l.Start();
        }
        catch (Exception e)
        {
            UIManager.Instance.WindowManager.ShowInfoWindow("LAN Game", "Cannot host a game on port " + port + ".\n" + e.Message);
            return;
        }
        listener = l;
        nextId = 1;
        LANPlayersManager.Instance.Clear("lan0");
        LANPlayersManager.Instance.Join("lan0", SettingsManager.NameOffline);
        // Captured after OnPressBack has bumped the session, so connections accepted by this
        // listener are closed on arrival once a later Close runs.
        int s = session;
        Run(() => Accept(l, s));
        ShowLobby();
    }

    public void JoinGame()
    {
        OnPressBack();
        LANPlayersManager.Instance.Clear(null);
        // The peer has no id until the host's roster arrives, so SendGameMessage and SendToAll
        // skip it until then; only the hello goes out directly.
        Peer p = new Peer { client = new TcpClient() };
        peers.Add(p);
        string address = hostAddress;
        int pt = port, s = session;
        UIManager.Instance.WindowManager.ShowWaitWindow("Joining " + address + ":" + pt + "...");
        Run(() =>
        {
            try
            {
                // Connect blocks, which is why this runs on its own thread.
                p.client.Connect(address, pt);
            }
            catch (Exception e)
            {
                Post(s, () =>
                {
                    OnPressBack();
                    UIManager.Instance.WindowManager.ShowInfoWindow("LAN Game", "Cannot connect to " + address + ":" + pt + ".\n" + e.Message);
                });
                return;
            }
            Post(s, () =>
            {
                // Turns off send coalescing so small frames go out at once.
                p.client.NoDelay = true;
                Send(p, Frame(FHello, w => { w.Write(GameManager.Instance.compatibleMultiplayerVersion); w.Write(SettingsManager.NameOffline); }));
                UIManager.Instance.WindowManager.ShowWaitWindow("Connected to " + address + ", waiting for the host...");
            });
            // This thread then becomes the reader for the host connection.
            Read(p, s);
        });
    }

    /// <summary>
    /// Host only, once someone has joined: everyone starts the lobby of GameManager.
    /// </summary>
    public void StartLANMatch()
    {
        // A count below 2 means only the host is in the roster.
        if (!IsHost || started || LANPlayersManager.Instance.participants.Count < 2)
        {
            print("Cannot start the LAN match: no player has joined");
            return;
        }
        started = true;
        // Clients get the match type as its enum position before the host enters the room itself.
        SendToAll(Frame(FStart, w => w.Write((int)GameManager.matchType)));
        GameManager.Instance.OnRoomConnected(GameManager.ConnectionModes.LAN);
    }

    public void OnPressBack()
    {
        Close();
        LANPlayersManager.Instance.LeaveAllButSelf();
    }

    /// <summary>
    /// The sender id, flag and length-prefixed data are written in the order OnFrame reads them.
    /// except is the peer the message came from, so the host does not echo it back; null sends to
    /// every peer that has an id.
    /// </summary>
    public void SendGameMessage(Peer except, string senderId, bool reliable, byte[] data)
    {
        byte[] frame = Frame(FGame, w => { w.Write(senderId); w.Write(reliable); w.Write(data.Length); w.Write(data); });
        foreach (Peer p in peers)
        {
            if (p != except && p.id != null)
                Send(p, frame);
        }
    }

    void OnFrame(Peer p, byte[] frame)
    {
        // A frame can still be queued after its peer was refused or dropped in the same session;
        // such frames are ignored.
        if (!peers.Contains(p))
            return;
        BinaryReader r = new BinaryReader(new MemoryStream(frame));
        switch (r.ReadByte())
        {
            case FHello:
                OnHello(p, r.ReadUInt32(), r.ReadString());
                break;

            case FList:
                string self = r.ReadString();
                List<string> ids = new List<string>(), names = new List<string>();
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    ids.Add(r.ReadString());
                    names.Add(r.ReadString());
                }
                // The roster is host first, so a client records its single peer as the host.
                p.id = ids[0];
                // self is the id the host assigned to this client.
                LANPlayersManager.Instance.SetList(self, ids, names);
                if (!started)
                    ShowLobby();
                break;

            case FRefuse:
                OnPressBack();
                UIManager.Instance.WindowManager.ShowInfoWindow("LAN Game", r.ReadString());
                break;

            case FStart:
                started = true;
                GameManager.matchType = (MatchManager.MatchType)r.ReadInt32();
                GameManager.Instance.OnRoomConnected(GameManager.ConnectionModes.LAN);
                break;

            case FGame:
                // C# evaluates arguments left to right, matching the write order: sender,
                // reliable, then the count and the bytes.
                LANMessages.Instance.OnMessageReceived(p, r.ReadString(), r.ReadBoolean(), r.ReadBytes(r.ReadInt32()));
                break;

            case FBye:
                Drop(p);
                break;
        }
    }

    void OnHello(Peer p, uint version, string name)
    {
        uint mine = GameManager.Instance.compatibleMultiplayerVersion;
        if (version != mine)
        {
            string refusal = "The versions differ: the host plays LAN version " + mine + ", this game has version " + version + ". Both need the same version.";
            print("Refused " + name + ": " + refusal);
            Send(p, Frame(FRefuse, w => w.Write(refusal)));
            // Removed before closing, so the Drop that its reader thread later posts returns at
            // once; a refused peer never enters the roster.
            peers.Remove(p);
            p.client.Close();
            return;
        }
        p.id = "lan" + nextId++;
        p.client.NoDelay = true;
        LANPlayersManager.Instance.Join(p.id, name);
        // Sent to every peer with an id, the new one included, so each receives its own id and the
        // full list.
        SendList();
        ShowLobby();
    }

    /// <summary>
    /// The host tells each client its id and the connected players, host first.
    /// </summary>
    void SendList()
    {
        List<Participant> list = LANPlayersManager.Instance.participants;
        foreach (Peer p in peers)
        {
            if (p.id != null)
                Send(p, Frame(FList, w =>
                {
                    w.Write(p.id);
                    w.Write(list.Count);
                    foreach (Participant x in list)
                    {
                        w.Write(x.ParticipantId);
                        w.Write(x.DisplayName);
                    }
                }));
        }
    }

    void Drop(Peer p)
    {
        // Drop can arrive twice for a peer (a bye frame, then the end of its reader); only the
        // first gets past this check.
        if (!peers.Remove(p))
            return;
        p.client.Close();
        if (IsHost)
        {
            // A peer that never passed the hello is not in the roster, so there is nothing to
            // announce.
            if (p.id == null)
                return;
            LANPlayersManager.Instance.Leave(p.id);
            SendList();
        }
        else
            LANPlayersManager.Instance.LeaveAllButSelf();
        print("A LAN peer left, players left: " + LANPlayersManager.Instance.participants.Count);

        // Mid-match with fewer than two players the game cannot go on. Before the start, the host
        // returns to its lobby, while a client that lost the host shuts down. After the start,
        // with two or more left, nothing more happens.
        if (LANPlayersManager.Instance.participants.Count < 2 && MatchManager.Instance != null && MatchManager.Instance.matchRunning)
            HudManager.Instance.ShowGameCannotContinueDialog();
        else if (!started)
        {
            if (IsHost)
                ShowLobby();
            else
            {
                OnPressBack();
                UIManager.Instance.WindowManager.ShowInfoWindow("LAN Game", "The host closed the game.");
            }
        }
    }

    void ShowLobby()
    {
        List<string> names = LANPlayersManager.Instance.participants.ConvertAll(x => x.DisplayName);
        UIManager.Instance.WindowManager.ShowWaitWindow(
            (IsHost ? "Hosting a LAN game on port " + port : "Joined " + hostAddress + ":" + port)
            + " (version " + GameManager.Instance.compatibleMultiplayerVersion + ")\nPlayers: " + string.Join(", ", names)
            + (!IsHost ? "\nWaiting for the host to start..." : names.Count < 2 ? "\nWaiting for players..." : "\nStart the match when everyone is in."));
    }

    void Send(Peer p, byte[] frame)
    {
        try
        {
            // Runs on the main thread and blocks until the socket takes the bytes.
            p.client.GetStream().Write(frame, 0, frame.Length);
        }
        catch (Exception)
        {
            // Its reader thread then reports the drop.
            p.client.Close();
        }
    }

    void SendToAll(byte[] frame)
    {
        foreach (Peer p in peers)
        {
            if (p.id != null)
                Send(p, frame);
        }
    }

    static byte[] Frame(byte kind, Action<BinaryWriter> body)
    {
        // A 0 placeholder takes the first four bytes. After the body is written it is overwritten
        // with the length minus those four bytes. For example, a bye frame with no body is five
        // bytes long, so its prefix becomes 1.
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        w.Write(0);
        w.Write(kind);
        if (body != null)
            body(w);
        w.Seek(0, SeekOrigin.Begin);
        w.Write((int)m.Length - 4);
        return m.ToArray();
    }

    // Background threads only queue work; it runs in Update unless the session was closed since.
    void Post(int s, Action action)
    {
        actions.Enqueue(() => { if (s == session) action(); });
    }

    static void Run(ThreadStart work)
    {
        // Background threads do not keep the process alive on exit.
        new Thread(work) { IsBackground = true }.Start();
    }

    void Accept(TcpListener l, int s)
    {
        try
        {
            while (true)
            {
                // Blocks until someone connects; stopping the listener makes it throw, which ends
                // the loop.
                Peer p = new Peer { client = l.AcceptTcpClient() };
                // Queued directly rather than through Post, because a connection from a stale
                // session must still be closed, not just skipped.
                actions.Enqueue(() =>
                {
                    if (s != session)
                    {
                        p.client.Close();
                        return;
                    }
                    peers.Add(p);
                    Run(() => Read(p, s));
                });
            }
        }
        catch (Exception)
        {
            // The listener was stopped.
        }
    }

    void Read(Peer p, int s)
    {
        try
        {
            BinaryReader r = new BinaryReader(p.client.GetStream());
            while (true)
            {
                // The int32 prefix gives the payload size, and the payload is then read in one
                // call.
                byte[] frame = r.ReadBytes(r.ReadInt32());
                Post(s, () => OnFrame(p, frame));
            }
        }
        catch (Exception)
        {
            // Closed by either side.
        }
        // Posted however the loop ended; under the session check, drops from a session already
        // closed do nothing.
        Post(s, () => Drop(p));
    }

    /// <summary>
    /// Says bye to every peer and closes every socket; safe when nothing is open.
    /// </summary>
    void Close()
    {
        // Bumped first, so everything the old sockets have queued becomes a no-op.
        session++;
        started = false;
        if (listener != null)
            listener.Stop();
        listener = null;
        foreach (Peer p in peers)
        {
            // The bye lets the other side drop this peer at once; Send swallows a failure.
            Send(p, Frame(FBye, null));
            p.client.Close();
        }
        peers.Clear();
    }

    void OnDestroy()
    {
        Close();
    }
}
