// Chat in a match from the pause panel. A team message from another team is dropped: see LanTests.
using System.Linq;
using UnityEngine;
using Xunit;

public class ChatTests : MatchTest
{
	// A row pads its message by the length of the name before it.
	static string[] ChatRows => HudManager.Instance.chatList.Cast<Transform>().Select(t => t.GetComponent<ChatListItem>())
		.Select(c => c.senderName.text + c.message.text.Substring(c.senderName.text.Length)).ToArray();

	static int Popups => HudManager.Instance.killTrackerList.Cast<Transform>().Count(t => t.gameObject.activeSelf);

	void Send(string text, string button)
	{
		Run("type " + text, "click " + button);
	}

	[Fact]
	public void MessagesToAllOrTeamAreTrimmedCutAt40AndPopUpOnlyWhenPopupsAreOn()
	{
		PastFirstStart();
		StartOnlineMatch();
		string long50 = new string('x', 20) + new string('y', 30);
		Run("click Pause");
		Send("  hello all  ", "Send All");
		Send(long50, "Send Team");
		Send("   ", "Send All");
		Assert.Equal("   ", HudManager.Instance.chatInputField.text);
		Assert.Equal(new[] { "Player [ALL] : hello all", "Player [TEAM] : " + long50.Substring(0, 40) }, ChatRows);
		Assert.Equal(2, Popups);

		Run("click Leave Match", "click Yes", "wait 0.1", "click Settings", "toggle ChatPopups off", "click Settings");
		StartOnlineMatch();
		Run("click Pause", "type again", "click Send All");
		Assert.Equal(new[] { "Player [ALL] : again" }, ChatRows);
		Assert.Equal(0, Popups);
	}
}
