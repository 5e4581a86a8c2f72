// The player's hands on the phone: typed commands that press the game's buttons, sticks and keys,
// let time pass and read the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class HostConsole
{
	/// <summary>
	/// The single frame length the host uses; wait 1 runs 30 frames of this size.
	/// </summary>
	public const float Step = 1f / 30f;

	public const string Help = @"commands:
  click <label>                      press the active button showing that label
  type <text>                        type into the active input field (the colour window's is the colour, RRGGBBAA)
  slider <name> <value> | toggle <name> on|off
  axis <name> <value>                hold a stick axis: Horizontal, Vertical, Horizontal2, Vertical2
  press <button> | key <KeyCode>     Melee, Grenade, Switch, PickUp, Flag, Submit | Escape
  drag <control> <dx> <dy>           drag a control on the controls layout screen
  wait <seconds>                     let the game run
  show                               the screen: active texts, the camera, the music, and every player in the world
  quit";

	/// <summary>Builds the scenes and prefabs and starts the game at the main menu.</summary>
	public static void Boot(string prefsPath, string cloudPath, string lanAddress = "127.0.0.1", int lanPort = 7777)
	{
		// The order matters. The host is reset before the paths are set. Prefabs are built before
		// any scene is registered, because MainMenu and Map read the Prefabs fields. Each map name
		// is captured per loop pass, so each registered scene builds its own name.
		UnityHost.Reset();
		UnityHost.PrefsPath = prefsPath;
		GooglePlayGames.PlayGamesPlatform.CloudFile = cloudPath;
		Scenes.LanAddress = lanAddress;
		Scenes.LanPort = lanPort;
		Prefabs.BuildAll();
		UnityHost.RegisterScene("MainMenu", Scenes.MainMenu);
		foreach (string map in Scenes.MapNames)
			UnityHost.RegisterScene(map, () => Scenes.Map(map));
		SceneManager.LoadScene("MainMenu");
		// The freshly loaded menu runs two frames before the first command is read.
		Wait(2 * Step);
	}

	public static void Wait(float seconds)
	{
		// The 0.0001 margin stops float rounding from adding a frame. For wait 0.1, t sums to
		// about 0.1 after three steps and the loop ends at three frames, not four. A zero or
		// negative wait runs none, and a quit request ends the loop early.
		for (float t = 0; t < seconds - 0.0001f && !UnityHost.QuitRequested; t += Step)
			UnityHost.Frame(Step);
	}

	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines and lines starting with # produce no output.
		if (words.Length == 0 || words[0].StartsWith("#"))
			return string.Empty;
		// Everything after the command word, with its inner spaces kept, so multi-word labels such
		// as "Quick Match" reach Click whole.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0].ToLowerInvariant())
			{
				case "click": return AfterFrame(Click(rest));
				// Takes the raw text after "type " from the line with only leading blanks trimmed,
				// so inner and trailing spaces survive. It goes into the first active InputField
				// in scene order; "type" alone sets it empty.
				case "type": Find<InputField>(f => true).text = line.TrimStart().Length > 5 ? line.TrimStart().Substring(5) : string.Empty; return string.Empty;
				// A missing word or an unparsable number throws, and the catch below turns that
				// into a "cannot do that" reply.
				case "slider": Find<Slider>(s => s.name == words[1]).value = Number(words[2]); return string.Empty;
				case "toggle": Find<Toggle>(t => t.name == words[1]).isOn = words[2] == "on"; return string.Empty;
				case "axis": UnityHost.SetAxis(words[1], Number(words[2])); return string.Empty;
				// Press and key each run one frame straight away, so the game reads the press
				// within that frame.
				case "press": UnityHost.PressButton(words[1]); UnityHost.Frame(Step); return string.Empty;
				case "key": UnityHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); UnityHost.Frame(Step); return string.Empty;
				case "drag": return Drag(words[1], Number(words[2]), Number(words[3]));
				case "wait": Wait(Number(words[1])); return string.Empty;
				case "show": return Screen();
				case "help": return Help;
				case "quit": Application.Quit(); return string.Empty;
				default: return "unknown command: " + words[0] + " (try help)";
			}
		}
		catch (Exception e) when (!(e is TargetInvocationException))
		{
			return "cannot do that: " + e.Message;
		}
	}

	/// <summary>A tap lands within a frame: the screen is read after that frame ends.</summary>
	static string AfterFrame(string output)
	{
		// No frame runs once a quit has been requested by the clicked action.
		if (!UnityHost.QuitRequested)
			UnityHost.Frame(Step);
		return output;
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static IEnumerable<Component> All(Type type)
	{
		// Searches every scene root, including inactive objects, and puts active components first.
		// OrderBy is stable, so scene order is kept within each group.
		return UnityHost.SceneRoots.SelectMany(r => r.GetComponentsInChildren<Component>(true).Where(type.IsInstanceOfType)).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1);
	}

	static T Find<T>(Func<T, bool> match) where T : Component
	{
		// Only components on active objects can match, and the first in All's order wins.
		T found = All(typeof(T)).Cast<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && match(c));
		if (found == null)
			throw new InvalidOperationException("no active " + typeof(T).Name + " like that on the screen");
		return found;
	}

	static string Click(string label)
	{
		// Matches an interactable button if any Text under it equals the label, ignoring case.
		// onClick is invoked directly, without pointer events.
		Button b = Find<Button>(x => x.interactable && x.GetComponentsInChildren<Text>().Any(t => string.Equals(t.text, label, StringComparison.OrdinalIgnoreCase)));
		b.onClick.Invoke();
		return string.Empty;
	}

	static string Drag(string name, float dx, float dy)
	{
		UNCDraggable d = Find<UNCDraggable>(x => x.name == name);
		// One synthetic pointer event carries the whole delta through begin, drag and end, in that
		// order.
		PointerEventData data = new PointerEventData(null) { delta = new Vector2(dx, dy), pointerDrag = d.gameObject };
		d.OnBeginDrag(data);
		d.OnDrag(data);
		d.OnEndDrag(data);
		return string.Empty;
	}

	/// <summary>What the phone shows: the texts of the active UI elements, the camera, the music playing, then each player.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		// Texts inside a button become one bracketed entry, such as "[Quick Match]". Other texts
		// print as they are, with line breaks shown as " | ". Entries are then grouped under the
		// name of the button's or text's parent, giving lines like "  MainMenu: Main Menu  [Change
		// Name]".
		foreach (var panel in All(typeof(Text)).Cast<Text>().Where(t => t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text))
			.GroupBy(t => (Component)t.GetComponentInParent<Button>() ?? t)
			.Select(g => g.Key is Button b
				? (panel: b.transform.parent, text: "[" + string.Join(" ", g.Select(t => t.text)) + "]")
				: (panel: g.Key.transform.parent, text: ((Text)g.Key).text.Replace("\n", " | ")))
			.GroupBy(x => x.panel))
			sb.AppendLine("  " + panel.Key.name + ": " + string.Join("  ", panel.Select(x => x.text)));
		// The camera line appears only when the main camera has a SmoothFollow, as the map scenes'
		// camera does.
		SmoothFollow follow = Camera.main != null ? Camera.main.GetComponent<SmoothFollow>() : null;
		if (follow != null)
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  camera height {0:0.#} distance {1:0.#}", follow.height, follow.distance));
		// The music comes from the AudioSource on AudioManager's object and is printed only while
		// it plays.
		AudioSource music = AudioManager.Instance.GetComponent<AudioSource>();
		if (music.isPlaying)
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  music {0} volume {1:0.##}", music.clip.name, music.volume));
		// Only active players are listed; health is cut to a whole number, and the gun is added
		// only when one is equipped.
		foreach (Player p in All(typeof(Player)).Cast<Player>().Where(p => p.gameObject.activeInHierarchy))
		{
			Vector3 pos = p.transform.position;
			sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  player {0}{1}{2} team {3} at ({4:0.0}, {5:0.0}, {6:0.0}) health {7}{8}{9}",
				p.name, p.isLocal ? " (you)" : string.Empty, p.isAI ? " (AI)" : string.Empty, p.teamID, pos.x, pos.y, pos.z, (int)p.health,
				p.dead ? " dead" : string.Empty, p.gunController != null && p.gunController.equippedGun != null ? " gun " + p.gunController.equippedGun.displayName : string.Empty));
		}
		return sb.ToString().TrimEnd();
	}
}
