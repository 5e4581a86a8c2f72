using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One scoreboard row; HudManager orders the rows by Xp and finds them by playerId.
/// </summary>
public class ScoresListItem : MonoBehaviour
{
	public Text nameText;
	public Text killsText;
	public Text xpText;
	public Text deathsText;
	public Text rankText;

	[HideInInspector]
	public string playerId;
	[HideInInspector]
	public int Xp;

	public void SetInfo(string playerId, string name, int kills, int xp, int deaths, int rank)
	{
		this.playerId = playerId;
		Xp = xp;

		nameText.text = Helper.Truncate(name, 15);
		killsText.text = kills.ToString();
		xpText.text = xp.ToString();
		deathsText.text = deaths.ToString();
		rankText.text = rank.ToString();
	}

	public void ManualPool()
	{
		// Destroyed only when the pool refuses it.
		if (!ObjectPool.Instance.PoolObject(gameObject))
			Destroy(gameObject);
	}
}
