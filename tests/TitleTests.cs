/*
 * Drives the TITLE scene with taps and keys, checking what each one changes in Vars, in
 * PlayerPrefs and in the panels. The last test runs the player's entry point twice on one prefs
 * file, with scripted console input, to check that progress is kept across runs.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The title in the player's TITLE scene: the start, sound, options, the exit panel, stage select, clearing the prefs, and progress kept across runs.
public class TitleTests
{
	[Fact]
	public void TheFirstStartGivesTheStarterItemsAndShowsTheCoins()
	{
		Play.Title();
		// These are the starter items given on a first start; undo is also written to PlayerPrefs.
		Assert.Equal(new[] { 3, 1, 1, 1, 1 }, new[] { Vars.undo, Vars.addBall, Vars.powerUp, Vars.hpDown, Vars.colorNum });
		Assert.Equal(3, PlayerPrefs.GetInt("undo"));
		Assert.Equal(Vars.coin.ToString(), Play.Text("shopCoinTxt"));
		Assert.NotNull(Object.FindObjectOfType(typeof(ObjectPool)));
		Assert.NotNull(Object.FindObjectOfType(typeof(AdMobManager)));
	}

	[Fact]
	public void SoundOffSilencesEffectsAndIsSaved()
	{
		Play.Title();
		Play.Tap("setSound");
		Assert.Equal(1, Vars.snd);
		Assert.Equal(1, PlayerPrefs.GetInt("snd"));
		Assert.Equal("buttonicon_sound_02", Play.Find("setSound").GetComponent<UISprite>().spriteName);
		AudioClip clip = Vars.soundSource.getSnd("snd_bounce");
		// With sound off, PlayBounce plays nothing and returns null, while Play still returns a
		// source, at volume 0.
		Assert.Null(Singleton<AudioManager>.Instance.PlayBounce(clip, 1f));
		Assert.Equal(0f, Singleton<AudioManager>.Instance.Play(clip, 1f).volume);

		Play.Tap("setSound");
		Assert.Equal(0, Vars.snd);
		Assert.NotNull(Singleton<AudioManager>.Instance.PlayBounce(clip, 1f));
	}

	[Fact]
	public void OptionsOpenAndCloseByButtonOrEscape()
	{
		TitleManager title = Play.Title();
		Play.Tap("openOption");
		Assert.True(title.optionPanel.activeSelf);
		// Escape closes the open options without also opening the exit panel.
		Engine.Key(KeyCode.Escape);
		Assert.False(title.optionPanel.activeSelf);
		Assert.False(title.exitPanel.activeSelf);
		Play.Tap("openOption");
		Play.Tap("closeOption");
		Assert.False(title.optionPanel.activeSelf);
	}

	[Fact]
	public void EscapeOpensTheExitPanelWhichClosesOrQuits()
	{
		TitleManager title = Play.Title();
		Engine.Key(KeyCode.Escape);
		Assert.True(title.exitPanel.activeSelf);
		Engine.Key(KeyCode.Escape);
		Assert.False(title.exitPanel.activeSelf);
		// Escape opens the exit panel again, so that exitNo can close it.
		Engine.Key(KeyCode.Escape);
		Play.Tap("exitNo");
		Assert.False(title.exitPanel.activeSelf);
		Assert.False(Engine.hasQuit);
		Engine.Key(KeyCode.Escape);
		Play.Tap("exitYes");
		Assert.True(Engine.hasQuit);
	}

	[Fact]
	public void GoStageOpensStageSelect()
	{
		Play.Title();
		Play.Tap("goStage");
		Assert.Equal("STAGE", Engine.scene);
		Assert.NotNull(Play.Find("STAGE 1"));
	}

	[Fact]
	public void KeyAlpha0ClearsPlayerPrefs()
	{
		Play.Title();
		PlayerPrefs.SetInt("coin", 500);
		Engine.Key(KeyCode.Alpha0);
		// After Alpha0 every key reads as its default: 0 for ints and an empty string for strings.
		Assert.Equal(0, PlayerPrefs.GetInt("coin"));
		Assert.Equal(string.Empty, PlayerPrefs.GetString("star"));
	}

	[Fact]
	public void ProgressLastsAcrossRunsOfThePlayer()
	{
		string prefs = Path.GetTempFileName();
		// GetTempFileName creates the file, so it is deleted; the first run then starts with no
		// prefs, and File.Exists proves the player wrote them.
		File.Delete(prefs);
		try
		{
			Run(prefs, "click closeDaily\nclick setSound\nquit\n");
			Assert.True(File.Exists(prefs));
			typeof(Vars).GetField("screenWid").SetValue(null, 0f);
			Run(prefs, "screen\n");
			Assert.Equal(1, Vars.snd);
			Assert.Equal("buttonicon_sound_02", Play.Find("setSound").GetComponent<UISprite>().spriteName);
			Assert.Equal(3, Vars.undo);
			// On the same prefs file the second run does not show the daily panel.
			Assert.False(Play.Find("TitleManager").GetComponent<TitleManager>().dailyPanel.activeSelf);
		}
		finally { File.Delete(prefs); }
	}

	static void Run(string prefs, string input)
	{
		// Console input is put back afterwards, so later tests do not read the scripted commands.
		TextReader stdin = System.Console.In;
		System.Console.SetIn(new StringReader(input));
		try { Program.Main(new[] { prefs }); }
		finally { System.Console.SetIn(stdin); }
	}
}
