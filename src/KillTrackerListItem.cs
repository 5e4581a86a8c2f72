using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One kill tracker row, "killer [gun] victim", or a chat popup, "sender [msgFor] : message".
/// Names are coloured by team as in ChatListItem.
/// </summary>
public class KillTrackerListItem : MonoBehaviour
{
	public Color TeamBlueColor;
	public Color TeamRedColor;
	public Color NormalColor;

	public Text killerName;
	// The gun, or the chat message.
	public Text middleText;
	public Text victimName;

	public void SetInfo(string killer, int killerTeam, string victim, int victimTeam, string gunName)
	{
		killerName.text = Helper.Truncate(killer, 15);
		middleText.text = "[" + gunName + "]";
		victimName.text = Helper.Truncate(victim, 15);

		ColorTextBaseOnTeam(killerName, killerTeam);
		ColorTextBaseOnTeam(victimName, victimTeam);
	}

	public void SetInfo(string sender, int senderTeam, string msgFor, string message)
	{
		killerName.text = Helper.Truncate(sender, 15) + " [" + msgFor + "] :";
		middleText.text = message;
		victimName.text = string.Empty;

		ColorTextBaseOnTeam(killerName, senderTeam);
	}

	public void ManualPool()
	{
		// Destroyed only when the pool refuses it.
		if (!ObjectPool.Instance.PoolObject(gameObject))
			Destroy(gameObject);
	}

	void ColorTextBaseOnTeam(Text text, int team)
	{
		switch (team)
		{
			case 0:
				text.color = TeamBlueColor;
				break;
			case 1:
				text.color = TeamRedColor;
				break;
			// 2, and 3 (HudManager's neutral team), get the normal colour.
			default:
				text.color = NormalColor;
				break;
		}
	}
}
