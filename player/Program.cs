// The player: builds the scenes (Scenes.cs), opens TITLE and reads one command a line from standard
// input until `quit` or the end of input. PlayerPrefs are loaded from, and saved to, a file
// (playerprefs.json in the current folder, or the path given as the first argument); the cloud's saved
// games in the file beside it that ends in .cloud.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The usage line is printed with the first scene banner and again for any command word that
	/// isn't recognised.
	/// </summary>
	const string Help = "commands: click NAME | touch X Y | key NAME | wait S | screen | peer TEXT | peerleft | quit";

	public static int Main(string[] args)
	{
		// The prefs path may be relative; it is kept as given for LoadPrefs and SavePrefs, and
		// only made absolute for the cloud file below.
		string prefs = args.Length > 0 ? args[0] : "playerprefs.json";
		// Setup registers TITLE and the other scenes, so it has to come before LoadScene.
		Scenes.Setup();
		// ChangeExtension swaps the last extension, so the default gives playerprefs.cloud.json
		// next to playerprefs.json, in the current folder.
		GooglePlaySavedGamesManager.SavesFile = Path.ChangeExtension(Path.GetFullPath(prefs), ".cloud.json");
		Engine.LoadPrefs(prefs);
		Engine.LoadScene("TITLE");
		// A tenth of a second of engine time runs before the banner, so the title scene has
		// started when the first command is read.
		Engine.Run(0.1f);
		Console.WriteLine("== " + Engine.scene + " ==  (" + Help + ")");
		string line;
		// The loop stops on `quit`, when the game sets Engine.hasQuit, or when ReadLine returns
		// null at the end of input.
		while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
		{
			string scene = Engine.scene;
			if (!Command(line.Trim())) break;
			// Prefs are written after every command, not only when the loop ends.
			Engine.SavePrefs(prefs);
			// The scene name is compared with its value from before the command, so a banner
			// appears only when that command changed the scene.
			if (Engine.scene != scene) Console.WriteLine("== " + Engine.scene + " ==");
		}
		Engine.SavePrefs(prefs);
		return 0;
	}

	static bool Command(string line)
	{
		// The line splits into at most two parts, the command word and the rest; an empty or
		// all-space line gives no parts and is ignored.
		string[] w = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		string arg = w.Length > 1 ? w[1].Trim() : string.Empty;
		switch (w[0])
		{
			case "quit":
				return false;
			case "click":
				// A click on a missing button is reported, but the engine still runs 0.25 s.
				if (!Engine.Click(arg)) Console.WriteLine("no button " + arg + " to tap");
				Engine.Run(0.25f);
				break;
			case "touch":
				string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				// The invariant culture makes "1.5" parse with a dot whatever the machine's
				// locale.
				if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
					&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) Engine.Touch(x, y);
				else Console.WriteLine("touch X Y");
				break;
			case "key":
				// Enum.TryParse is case-sensitive here, so `key escape` fails where `key Escape`
				// works.
				if (Enum.TryParse(arg, out KeyCode key)) Engine.Key(key);
				else Console.WriteLine("keys: " + string.Join(", ", Enum.GetNames(typeof(KeyCode))));
				Engine.Run(0.25f);
				break;
			case "wait":
				// A number that doesn't parse advances no time.
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) Engine.Run(s);
				else Console.WriteLine("wait S");
				break;
			case "screen":
				foreach (string row in Screen()) Console.WriteLine(row);
				break;
			case "peer":
				// The text goes to GooglePlayRTM.Receive as a message from the opponent.
				GooglePlayRTM.Receive(arg);
				Engine.Run(0.1f);
				break;
			case "peerleft":
				GooglePlayRTM.Leave();
				Engine.Run(0.1f);
				break;
			default:
				Console.WriteLine(Help);
				break;
		}
		return true;
	}

	// What the open scene shows: visible labels and sprites on the screen, and each brick with its hp.
	public static List<string> Screen()
	{
		List<string> rows = new List<string> { "== " + Engine.scene + " ==" };
		foreach (GameObject go in Engine.SceneObjects())
		{
			BRICK brick = go.GetComponent<BRICK>();
			if (brick != null)
			{
				Vector3 p = go.transform.localPosition;
				rows.Add("brick (" + brick.x + "," + brick.y + ") type " + brick.type + " hp " + brick.hp + " at " + p.x.ToString("0") + "," + p.y.ToString("0"));
				continue;
			}
			StageBtn stage = go.GetComponent<StageBtn>();
			if (stage != null && OnScreen(go))
				rows.Add(go.name + ": " + stage.img.spriteName + (stage.star.enabled ? " " + stage.star.spriteName : "") + (stage.GetComponent<BoxCollider>() == null ? " (locked)" : ""));
			// Stage buttons were listed above; children of bricks and stage buttons, balls and
			// off-screen objects are skipped.
			if (stage != null || Under<BRICK>(go) || Under<StageBtn>(go) || go.GetComponent<BallScript>() != null || !OnScreen(go)) continue;
			UIWidget w = go.GetComponent<UIWidget>();
			if (w == null || !w.enabled || w.alpha <= 0f) continue;
			// Newlines become " / " so each label stays on one row; a sprite with fillAmount 0.35
			// gets " 35%".
			if (w is UILabel label && label.text.Length > 0) rows.Add("label " + go.name + ": " + label.text.Replace("\n", " / "));
			else if (w is UISprite sprite && sprite.spriteName.Length > 0)
				rows.Add("sprite " + go.name + ": " + sprite.spriteName + (sprite.fillAmount < 1f ? " " + (sprite.fillAmount * 100).ToString("0") + "%" : ""));
		}
		return rows;
	}

	static bool Under<T>(GameObject go) where T : Component
	{
		// The search starts at the parent, so the object's own component doesn't count.
		for (Transform t = go.transform.parent; t != null; t = t.parent)
			if (t.GetComponent<T>() != null) return true;
		return false;
	}

	static bool OnScreen(GameObject go)
	{
		Vector3 p = go.transform.position, s = go.transform.localScale;
		// Zero scale counts as off screen, which hides the lazer, bomb and holl sprites that
		// Scenes scales to 0.
		return Math.Abs(p.x) <= 400 && Math.Abs(p.y) <= 640 && s.x != 0 && s.y != 0;
	}
}
