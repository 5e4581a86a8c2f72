// The start: the "Unity player" of this game over the stand-ins. It loads MainMenu, runs frames and
// reads typed commands (see HostConsole.Help) from standard input.
//   dotnet run --project host -- [--prefs FILE] [--cloud FILE] [--lan ADDRESS[:PORT]] [--realtime]
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "playerprefs.txt", cloud = "cloud.txt", address = "127.0.0.1";
		int port = 7777;
		bool realtime = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[++i];
			else if (args[i] == "--cloud") cloud = args[++i];
			else if (args[i] == "--realtime") realtime = true;
			else if (args[i] == "--lan")
			{
				string[] hostPort = args[++i].Split(':');
				address = hostPort[0];
				if (hostPort.Length > 1) port = int.Parse(hostPort[1]);
			}
			else
			{
				Console.Error.WriteLine("usage: Host [--prefs FILE] [--cloud FILE] [--lan ADDRESS[:PORT]] [--realtime]");
				return 2;
			}
		}

		HostConsole.Boot(prefs, cloud, address, port);
		Console.WriteLine("> ready (type help)");
		if (realtime)
			RunInRealTime();
		else
		{
			string line;
			while (!UnityHost.QuitRequested && (line = Console.ReadLine()) != null)
				Answer(line);
		}
		Console.WriteLine("> game closed");
		return 0;
	}

	static void Answer(string line)
	{
		Console.WriteLine("> " + line);
		string output = HostConsole.Execute(line);
		if (output.Length > 0)
			Console.WriteLine(output);
	}

	/// <summary>
	/// Frames run on the wall clock whether or not a command comes; a "wait" holds back the next
	/// commands instead of running frames ahead. Two copies playing LAN use this.
	/// </summary>
	static void RunInRealTime()
	{
		ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
		bool inputEnded = false;
		new Thread(() =>
		{
			string l;
			while ((l = Console.ReadLine()) != null)
				lines.Enqueue(l);
			inputEnded = true;
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double next = 0, holdUntil = 0;
		while (!UnityHost.QuitRequested && !(inputEnded && lines.IsEmpty && clock.Elapsed.TotalSeconds >= holdUntil))
		{
			while (clock.Elapsed.TotalSeconds >= holdUntil && lines.TryDequeue(out string line))
			{
				string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 2 && words[0] == "wait")
				{
					Console.WriteLine("> " + line);
					holdUntil = clock.Elapsed.TotalSeconds + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
				}
				else
					Answer(line);
			}
			// Frames catch up with the clock when the machine falls behind (a few at a time).
			for (int i = 0; i < 5 && next <= clock.Elapsed.TotalSeconds; i++)
			{
				UnityHost.Frame(HostConsole.Step);
				next += HostConsole.Step;
			}
			int sleep = (int)((next - clock.Elapsed.TotalSeconds) * 1000);
			if (sleep > 0)
				Thread.Sleep(sleep);
		}
	}
}
