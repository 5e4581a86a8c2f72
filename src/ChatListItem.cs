/*
 * Shows one chat line: SetInfo builds a coloured "name [TEAM|ALL] : " label and indents the
 * message text by that label's length so the two overlap as one line. ManualPool hands the object
 * back to the shared pool when finished, or destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatListItem : MonoBehaviour
{
	public Color TeamBlueColor;
	public Color TeamRedColor;
	public Color NormalColor;

	public Text senderName;
	public Text message;

	public void SetInfo(string senderName, int senderTeam, bool forTeamOnly, string message)
	{
		senderName = Helper.Truncate(senderName, 15);
		message = Helper.Truncate(message, 55);

		this.senderName.text = senderName;

		if (forTeamOnly)
			this.senderName.text += " [TEAM]";
		else
			this.senderName.text += " [ALL]";

		this.senderName.text += " : ";

		ColorTextBaseOnTeam(this.senderName, senderTeam);
		// PadLeft to message length plus label length adds exactly label-length spaces, e.g. "Bob
		// [ALL] : " (12 chars) turns "hi" into 12 spaces then "hi".
		this.message.text = message.PadLeft(message.Length + this.senderName.text.Length);	
	}

	public void ManualPool()
	{
		// Destroys the object only when the pool refuses it.
		if (!ObjectPool.Instance.PoolObject(gameObject))
			Destroy(gameObject);
	}

	void ColorTextBaseOnTeam(Text text, int team)
	{
		// Team 0 is blue, 1 is red, and every other value uses NormalColor.
		switch(team)
		{
			case 0:
				text.color = TeamBlueColor;
				break;
			case 1:
				text.color = TeamRedColor;
				break;
			case 2:
				text.color = NormalColor;
				break;
			default:
				text.color = NormalColor;
				break;
		}
	}
}
