// LAN between two copies of the game: a second host process hosts, this one joins over the loopback address.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class LanTests : GameTest
{
	/// <summary>Runs frames on the wall clock, as the other copy does, until done or out of time.</summary>
	static void RealTime(float seconds, Func<bool> done)
	{
		// next is the wall-clock time, in seconds since the start, when the following frame is
		// due. Each frame run moves it on by HostConsole.Step.
		Stopwatch clock = Stopwatch.StartNew();
		double next = 0;
		while (clock.Elapsed.TotalSeconds < seconds && !done())
		{
			// Runs every frame that has come due, but at most five per pass. After a long stall
			// the backlog is worked off over later passes, because next stays behind the clock
			// until it catches up.
			for (int i = 0; i < 5 && next <= clock.Elapsed.TotalSeconds; i++, next += HostConsole.Step)
				HostConsole.Wait(HostConsole.Step);
			// Sleeps only for the time left before the next frame. When frames are still behind,
			// this is zero or negative and the loop goes straight on.
			int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
			if (sleep > 0)
				Thread.Sleep(sleep);
		}
	}

	[Fact]
	public void HelpShowsOnceOtherVersionsAreRefusedAndTwoCopiesPlayOneMatch()
	{
		// Binding to port 0 lets the OS pick a free loopback port. The listener is stopped at once
		// so that the host process can bind that port itself.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-host-" + Guid.NewGuid() + ".txt");
		StringBuilder log = new StringBuilder();
		// The host copy gets its own prefs file, so its first start and saved name stay apart from
		// this copy's. It is driven by the lines written to its standard input.
		Process other = Process.Start(new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" --prefs \"{prefs}\" --lan 127.0.0.1:{port} --realtime")
			{ RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
		// Output lines arrive on another thread, so every access to log, here and in Said, locks
		// on it.
		other.OutputDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
		other.BeginOutputReadLine();
		void Tell(params string[] lines) { foreach (string l in lines) other.StandardInput.WriteLine(l); other.StandardInput.Flush(); }
		bool Said(string text) { lock (log) return log.ToString().Contains(text); }
		try
		{
			// The host goes through its own first start under the name Host, then opens Host LAN
			// in Team Deathmatch.
			Tell("click OK", "type Host", "click Done", "click No Thanks", "click Save", "click Close Customizer", "click Team Deathmatch", "click Host LAN", "show");
			PastFirstStart("Joiner");
			Run("click LAN");
			Assert.Contains("Both phones on the same network", Screen);
			Assert.Contains("Joins With Version 1", Screen);
			// The LAN help window appears on the first LAN click only. Once it is dismissed, the
			// next click goes straight on.
			Run("click OK", "click LAN");
			Assert.DoesNotContain("Both phones on the same network", Screen);

			// Points this copy at the port the host was told to use.
			MyNetManager.Instance.port = port;
			RealTime(20, () => Said("Hosting a LAN game"));
			// Claiming version 2 must bring up the versions-differ window. Setting it back to 1
			// lets the next join through.
			GameManager.Instance.compatibleMultiplayerVersion = 2;
			Run("click Join LAN");
			RealTime(10, () => Screen.Contains("InfoWindow"));
			Assert.Contains("The versions differ", Screen);
			GameManager.Instance.compatibleMultiplayerVersion = 1;
			Run("click OK", "click Join LAN");
			RealTime(10, () => Screen.Contains("Waiting for the host to start"));
			Assert.Contains("Players: Host, Joiner", Screen);

			// The host decides the map and time from the votes, here only this copy's.
			Tell("click Start LAN Match");
			RealTime(10, () => Screen.Contains("Vote for a map"));
			Run("click Faller Vote");
			RealTime(10, () => Screen.Contains("Vote for the round time"));
			Run("click 10 Minutes Vote");
			// The match starts on the host's decision, so this copy waits up to 20 s on the wall
			// clock for it.
			RealTime(20, () => MatchManager.Instance.matchRunning);
			Assert.Equal("Faller", MapManager.Instance.name);
			Assert.Equal("10:00", HudManager.Instance.topMiddleText.text);
			Assert.Equal("Host", PlayersManager.Instance.GetPlayerData("lan0").username);
			Player host = PlayersManager.players["lan0"];
			Assert.False(host.isLocal);
			// The two players are on different teams, which decides which chat messages reach this
			// copy below.
			Assert.NotEqual(host.teamID, Player.LocalInstance.teamID);

			// This copy placed the host's player at a spawn point of its own until the host's first position arrives.
			RealTime(1.5f, () => false);
			float x = host.transform.position.x;
			// The host sends a team message and then an all message, and walks east for two
			// seconds.
			Tell("click Pause", "type Team secret", "click Send Team", "type Hello there", "click Send All", "click Resume", "axis Horizontal 1", "wait 2", "axis Horizontal 0");
			RealTime(10, () => host.transform.position.x > x + 2 && HudManager.Instance.chatList.childCount > 0);
			Assert.True(host.transform.position.x > x + 2, Screen);
			// Only the all message is listed here, because the host's team message goes to the
			// other team.
			Assert.Equal(new[] { "Hello there" }, HudManager.Instance.chatList.Cast<Transform>().Select(t => t.GetComponent<ChatListItem>().message.text.Trim()));
			Assert.Contains("Host [ALL] :  Hello there", Screen);

			Tell("quit");
			// Once the host quits, this copy is alone in the match and gets the Everyone Left
			// window.
			RealTime(10, () => Screen.Contains("Everyone Left"));
			Assert.Contains("Every other player left.", Screen);
			Run("click OK", "wait 0.1");
			Assert.Contains("[Single Player]", Screen);
			// The whole host log is searched, so any of its scripted commands answered with this
			// text fails the test.
			Assert.DoesNotContain("cannot do that", log.ToString());
		}
		finally
		{
			// Kills the host and its child processes if it is still running, and waits for it to
			// exit before the prefs file is deleted.
			if (!other.HasExited)
				other.Kill(true);
			other.WaitForExit();
			File.Delete(prefs);
		}
	}
}
