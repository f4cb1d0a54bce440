// Drives the game as the player does: a fresh start, the player's scene builders, taps, touches, keys, waits.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	/// <summary>
	/// Each static field's value as first seen. It is recorded once, so every test resets to launch
	/// values rather than to what an earlier test left.
	/// </summary>
	static readonly Dictionary<FieldInfo, object> launch = new Dictionary<FieldInfo, object>();

	// A fresh machine: no objects, no PlayerPrefs, the game's statics as at launch.
	public static void Fresh()
	{
		Scenes.Setup();
		foreach (Type t in new[] { typeof(Vars), typeof(UNDO_DATA), typeof(TRIGGER_VARS), typeof(ColorManager) })
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// The recorded value is a copy, so later writes into a live array cannot change
				// it.
				if (!launch.ContainsKey(f)) launch[f] = Copy(f.GetValue(null));
				// A copy is handed out again, so no two tests share one array.
				f.SetValue(null, Copy(launch[f]));
			}
		}
	}

	/// <summary>
	/// Arrays are cloned shallowly, and any other reference is shared.
	/// </summary>
	static object Copy(object value) { return value is Array a ? a.Clone() : value; }

	/// <summary>
	/// Six digits, which int.Parse turns into the number stored under "day".
	/// </summary>
	public static string Today { get { return DateTime.Now.ToString("yyMMdd"); } }

	// TITLE on a fresh start; the daily reward already taken today unless asked for.
	public static TitleManager Title(bool daily = false)
	{
		Fresh();
		if (!daily) PlayerPrefs.SetInt("day", int.Parse(Today));
		Engine.LoadScene("TITLE");
		Engine.Run(0.1f);
		return UnityEngine.Object.FindObjectOfType(typeof(TitleManager)) as TitleManager;
	}

	// GAME on the given stage, reached from the title as a user would.
	public static GameManager Stage(int stage)
	{
		Title();
		Tap("goStage");
		Vars.selectStage = stage;
		Engine.LoadScene("GAME");
		Engine.Run(0.1f);
		return Vars.gameManager;
	}

	// A brick put on the board as GameManager.makeStage puts one.
	public static BRICK Place(MonoBehaviour game, int x, int y, int type, int hp)
	{
		// Type 1 is the square brick, 2 to 5 use brick_tri_1 to brick_tri_4, 6 to 19 the item
		// prefab, and 20 and up the object prefab.
		string prefab = type == 1 ? "brick_rect" : type < 6 ? "brick_tri_" + (type - 1) : type < 20 ? "brick_item" : "brick_obj";
		GameObject go = NGUITools.AddChild(Field<GameObject>(game, "gamePanel"), Field<GameObject>(game, prefab));
		// A 65-unit grid from (-325, 310). Column 10 sits at x 325 and row 11 at y -405.
		go.transform.localPosition = new Vector3(-325 + x * 65, 310 - y * 65, 0);
		BRICK b = go.GetComponent<BRICK>();
		b.setHp(hp);
		b.setItem(type);
		b.x = x;
		b.y = y;
		Vars.bricksArr[x, y] = b;
		// Types 11 to 16 and 25 are placed but not added to brickArr.
		if (type < 11 || type > 16 && type != 25) Field<List<GameObject>>(game, "brickArr").Add(go);
		return b;
	}

	// Shoots and plays until the balls are home and the bricks have moved.
	public static void Turn(float x = 360, float y = 1000)
	{
		// The first manager set in Vars is the one whose fields are read.
		MonoBehaviour game = new MonoBehaviour[] { Vars.gameManager, Vars.classicManager, Vars.oneShotManager, Vars.multiManager }.First(m => m != null);
		Shoot(x, y);
		Xunit.Assert.True(Until(() => !Field<bool>(game, "isShot") || Field<bool>(game, "gameEnd"), 30f), "the turn did not end");
		Engine.Run(0.2f);
	}

	public static void Tap(string button)
	{
		Xunit.Assert.True(Engine.Click(button), "no button " + button);
		Engine.Run(0.4f);
	}

	// A shot at the given point of the screen (0 0 bottom left), as `touch X Y`.
	public static void Shoot(float x = 360, float y = 1000) { Engine.Touch(x, y); }

	// What the game and the stand-ins print while the action runs.
	public static string Log(Action action)
	{
		System.IO.StringWriter console = new System.IO.StringWriter();
		System.IO.TextWriter old = Console.Out;
		Console.SetOut(console);
		try { action(); }
		finally { Console.SetOut(old); }
		return console.ToString();
	}

	public static T Field<T>(object script, string name)
	{
		// Reads private fields as well. A name that does not exist throws NullReferenceException.
		return (T)script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(script);
	}

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public static string Text(string label) { return GameObject.Find(label).GetComponent<UILabel>().text; }

	public static BRICK[] Bricks() { return Engine.SceneObjects().Select(o => o.GetComponent<BRICK>()).Where(b => b != null).ToArray(); }

	// Runs frames until the condition holds, at most the given seconds of play.
	public static bool Until(Func<bool> condition, float seconds)
	{
		// 60 frames per second of play, so 5 s is 300 frames. The condition is checked once more
		// after the last frame.
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition()) return true;
			Engine.Frame();
		}
		return condition();
	}
}
