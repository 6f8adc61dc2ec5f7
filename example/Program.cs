// The start: a console host that does the Unity player's part. It builds the named scene in code,
// builds the next one when the game loads it, runs frames and reads typed commands, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	public const float frame = 1 / 30f;
	static Dictionary<Text, string> shown = new Dictionary<Text, string>();
	static bool loaded;

	static void Main(string[] args) {
		start(args.Length > 0 ? args[0] : "world 1-1");
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			run(line);
		}
	}

	public static void start(string sceneName) {
		Engine.sceneBuilder = name => { loaded = true; return Scenes.build(name); };
		SceneManager.LoadScene(sceneName);
		Engine.Step(frame);
		report();
	}

	public static void run(string line) {
		try { command(line); }
		// Like the player, a script's exception in a UI or input handler is logged and the game goes on.
		catch (Exception e) { Console.WriteLine(e.InnerException ?? e); }
		report();
	}

	static void command(string line) {
		var words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
			case "wait": wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "key": {
				var keys = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(k => Enum.Parse<KeyCode>(k, true)).ToList();
				press(down => keys.ForEach(k => Input.SetKey(k, down)));
				break;
			}
			case "button": press(down => Input.SetButton(arg, down)); break;
			case "gamepad": Input.SetJoystickNames(arg == "on" ? new[] { "Gamepad" } : new string[0]); Engine.Step(frame); break;
			case "pause": Engine.ApplicationPause(true); Engine.Step(frame); break;
			case "tap": {
				var target = find(arg)?.GetComponentInChildren<Interactable>();
				if (target == null) Console.WriteLine("nothing to tap named " + arg);
				else { target.interact(((Component)target).transform.position); Engine.Step(frame); }
				break;
			}
			case "click": {
				var button = find(arg)?.GetComponent<Button>();
				if (button == null || !button.enabled || !button.interactable) Console.WriteLine("no button to click named " + arg);
				else { button.onClick.Invoke(); Engine.Step(frame); }
				break;
			}
			default: Console.WriteLine("commands: wait SECONDS, key KEYCODE..., button NAME, gamepad on|off, tap OBJECT, click BUTTON, pause"); break;
		}
	}

	public static void wait(float seconds) {
		for (float t = 0; t < seconds - 1e-4f; t += frame) Engine.Step(frame);
	}

	static void press(Action<bool> set) {
		set(true); Engine.Step(frame);
		set(false); Engine.Step(frame);
	}

	/// <summary>The first active object of that name.</summary>
	public static GameObject find(string name) =>
		UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);

	/// <summary>Prints the scene when one was loaded and the texts (and colours) of active labels that changed.</summary>
	static void report() {
		if (loaded) {
			loaded = false;
			shown.Clear();
			Console.WriteLine("[scene] " + SceneManager.GetActiveScene().name);
		}
		var labels = UnityEngine.Object.FindObjectsOfType<Text>();
		foreach (var hidden in shown.Keys.Except(labels).ToList()) shown.Remove(hidden);
		foreach (var label in labels) {
			var text = label.text.Replace("\n", " / ") + (label.color == Color.white ? "" : " " + label.color);
			if (shown.TryGetValue(label, out var before) && before == text) continue;
			shown[label] = text;
			if (label.text.Length > 0) Console.WriteLine("[" + label.name + "] " + text);
		}
	}
}
