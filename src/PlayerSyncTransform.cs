using UnityEngine;

/// <summary>
/// Online, the local player sends its position, rotation and velocity a few times a second
/// (unreliable); the copies of it on the other clients are moved there.
/// </summary>
public class PlayerSyncTransform : MonoBehaviour {
	public float sendsPerSecond = 10;

	Player player;
	float nextSendTime;

	void Awake()
	{
		player = GetComponent<Player> ();
	}

	void Update()
	{
		if (GameManager.connectionMode == GameManager.ConnectionModes.SinglePlayer || !player.isLocal
			|| !MatchManager.Instance.matchRunning || Time.time < nextSendTime) {
			return;
		}

		nextSendTime = Time.time + 1 / sendsPerSecond;

		PacketWriter writer = new PacketWriter ();
		writer.AddInt (MessageManager.MsgTransform);
		writer.AddVector3 (transform.position);
		writer.AddQuaternion (transform.rotation);
		writer.AddVector3 (GetComponent<Rigidbody> ().velocity);

		MessageManager.Instance.SendMessageToOthers (false, writer.GetBytes ());
	}

	public void ReceiveTransform(byte[] data)
	{
		PacketReader reader = new PacketReader (data);
		reader.ReadInt ();

		transform.position = reader.ReadVector3 ();
		transform.rotation = reader.ReadQuaternion ();
		// The velocity carries the copy on until the next message.
		GetComponent<Rigidbody> ().velocity = reader.ReadVector3 ();
	}
}
