// Test helper: boots the host's scenes on a fresh phone (a new PlayerPrefs file) of an account with an
// empty cloud (a new saved-games file), with every static the game and the Google Play stand-in keep put
// back as it was before any game ran.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	static readonly List<(FieldInfo field, object value)> initial = Snapshot();
	readonly string folder = Directory.CreateTempSubdirectory("game-").FullName;
	/// <summary>Names the phone's PlayerPrefs file: a new name makes the next Boot a second phone of the same account.</summary>
	protected string Phone = "phone";

	protected GameTest()
	{
		Boot();
	}

	/// <summary>Starts the game again on the same phone, as a player closing and reopening it.</summary>
	protected void Boot()
	{
		foreach (var (field, value) in initial)
		{
			object now = field.GetValue(null);
			if (now is IList list && !field.FieldType.IsArray) list.Clear();
			else if (now is IDictionary map) map.Clear();
			else if (now is System.Diagnostics.Stopwatch watch) watch.Reset();
			else if (!field.IsInitOnly) field.SetValue(null, value);
		}
		typeof(GooglePlayGames.PlayGamesPlatform).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		HostConsole.Boot(Path.Combine(folder, Phone + ".txt"), Path.Combine(folder, "cloud.txt"));
		UnityEngine.Random.InitState(7);
	}

	static List<(FieldInfo, object)> Snapshot()
	{
		return typeof(GameManager).Assembly.GetTypes()
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral && !f.DeclaringType.ContainsGenericParameters)
			.Select(f => (f, f.GetValue(null))).ToList();
	}

	/// <summary>Runs typed commands as the player would; a command the game cannot take fails the test.</summary>
	protected string Run(params string[] commands)
	{
		string output = string.Empty;
		foreach (string command in commands)
		{
			output = HostConsole.Execute(command);
			Assert.False(output.StartsWith("cannot do that") || output.StartsWith("unknown") || output.StartsWith("no "), command + ": " + output);
		}
		return output;
	}

	protected static string Screen => HostConsole.Screen();

	/// <summary>The first active component of that type in the scene, or null.</summary>
	protected static T Active<T>() where T : Component => UnityHost.SceneRoots.SelectMany(r => r.GetComponentsInChildren<T>()).FirstOrDefault();

	/// <summary>Clicks through the first-start prompts: the notice, the name, the upgrade offer and the customizer (saved).</summary>
	protected void PastFirstStart(string name = "Tester")
	{
		if (Screen.Contains("Development Build"))
			Run("click OK");
		Run("type " + name, "click Done", "click No Thanks", "click Save", "click Close Customizer");
	}

	public void Dispose()
	{
		UnityHost.Reset();
		Directory.Delete(folder, true);
	}
}
