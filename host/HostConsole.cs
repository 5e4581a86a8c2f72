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

public static class HostConsole
{
	public const float Step = 1f / 30f;

	public const string Help = @"commands:
  call <Component>.<Method> [args]   a button, slider or toggle wired to that method (or set a property)
  click <label>                      press the active button showing that label
  type <text>                        type into the active input field
  slider <name> <value> | toggle <name> on|off
  open <name> | close <name>         show or hide a panel
  axis <name> <value>                hold a stick axis: Horizontal, Vertical, Horizontal2, Vertical2
  press <button> | key <KeyCode>     Melee, Grenade, Switch, PickUp, Flag, Submit | Escape
  drag <control> <dx> <dy>           drag a control on the controls layout screen
  wait <seconds>                     let the game run
  show                               the screen: active texts, and every player in the world
  quit";

	/// <summary>Builds the scenes and prefabs and starts the game at the main menu.</summary>
	public static void Boot(string prefsPath, string lanAddress = "127.0.0.1", int lanPort = 7777)
	{
		UnityHost.Reset();
		UnityHost.PrefsPath = prefsPath;
		Scenes.LanAddress = lanAddress;
		Scenes.LanPort = lanPort;
		Prefabs.BuildAll();
		UnityHost.RegisterScene("MainMenu", Scenes.MainMenu);
		foreach (string map in Scenes.MapNames)
			UnityHost.RegisterScene(map, () => Scenes.Map(map));
		SceneManager.LoadScene("MainMenu");
		Wait(2 * Step);
	}

	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 0.0001f && !UnityHost.QuitRequested; t += Step)
			UnityHost.Frame(Step);
	}

	public static string Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return string.Empty;
		string rest = line.Trim().Substring(words[0].Length).Trim();
		try
		{
			switch (words[0].ToLowerInvariant())
			{
				case "call": return AfterFrame(Call(words[1], words.Skip(2).ToArray()));
				case "click": return AfterFrame(Click(rest));
				case "type": Find<InputField>(f => true).text = line.TrimStart().Length > 5 ? line.TrimStart().Substring(5) : string.Empty; return string.Empty;
				case "slider": Find<Slider>(s => s.name == words[1]).value = Number(words[2]); return string.Empty;
				case "toggle": Find<Toggle>(t => t.name == words[1]).isOn = words[2] == "on"; return string.Empty;
				case "open": Object(words[1], rest).SetActive(true); return string.Empty;
				case "close": Object(words[1], rest).SetActive(false); return string.Empty;
				case "axis": UnityHost.SetAxis(words[1], Number(words[2])); return string.Empty;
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
		return UnityHost.SceneRoots.SelectMany(r => r.GetComponentsInChildren<Component>(true).Where(type.IsInstanceOfType)).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1);
	}

	static T Find<T>(Func<T, bool> match) where T : Component
	{
		T found = All(typeof(T)).Cast<T>().FirstOrDefault(c => c.gameObject.activeInHierarchy && match(c));
		if (found == null)
			throw new InvalidOperationException("no active " + typeof(T).Name + " like that on the screen");
		return found;
	}

	static GameObject Object(string name, string fullName)
	{
		GameObject go = UnityHost.SceneRoots.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
			.FirstOrDefault(g => g.name == fullName || g.name == name);
		if (go == null)
			throw new InvalidOperationException("nothing named " + fullName);
		return go;
	}

	static string Call(string target, string[] args)
	{
		string[] parts = target.Split('.');
		Type type = typeof(GameManager).Assembly.GetType(parts[0]) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]);
		Component c = type == null ? null : All(type).FirstOrDefault();
		if (c == null)
			return "no " + parts[0] + " in the scene";
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == args.Length);
		if (method != null)
		{
			object result = method.Invoke(method.IsStatic ? null : c, method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
			return result == null || method.ReturnType == typeof(void) ? string.Empty : "-> " + result;
		}
		PropertyInfo property = type.GetProperty(parts[1]);
		if (property == null || args.Length != 1)
			return "no " + target + " taking " + args.Length + " argument(s)";
		property.SetValue(property.GetSetMethod().IsStatic ? null : c, Convert(args[0], property.PropertyType));
		return string.Empty;
	}

	static object Convert(string s, Type t)
	{
		if (t == typeof(string)) return s.Replace('_', ' ');
		if (t == typeof(bool)) return s == "true" || s == "on" || s == "1";
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(Color)) return ElvaroUtils.HexToColor(s.TrimStart('#'));
		return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	static string Click(string label)
	{
		Button b = Find<Button>(x => x.interactable && x.GetComponentsInChildren<Text>().Any(t => string.Equals(t.text, label, StringComparison.OrdinalIgnoreCase)));
		b.onClick.Invoke();
		return string.Empty;
	}

	static string Drag(string name, float dx, float dy)
	{
		UNCDraggable d = Find<UNCDraggable>(x => x.name == name);
		PointerEventData data = new PointerEventData(null) { delta = new Vector2(dx, dy), pointerDrag = d.gameObject };
		d.OnBeginDrag(data);
		d.OnDrag(data);
		d.OnEndDrag(data);
		return string.Empty;
	}

	/// <summary>What the phone shows: the texts of the active UI elements, then each player.</summary>
	public static string Screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (var panel in All(typeof(Text)).Cast<Text>().Where(t => t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text))
			.GroupBy(t => (Component)t.GetComponentInParent<Button>() ?? t)
			.Select(g => g.Key is Button b
				? (panel: b.transform.parent, text: "[" + string.Join(" ", g.Select(t => t.text)) + "]")
				: (panel: g.Key.transform.parent, text: ((Text)g.Key).text.Replace("\n", " | ")))
			.GroupBy(x => x.panel))
			sb.AppendLine("  " + panel.Key.name + ": " + string.Join("  ", panel.Select(x => x.text)));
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
