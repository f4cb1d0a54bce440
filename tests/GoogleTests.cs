/*
 * Drives the game's calls into the Google services from the title, option and battle screens, and
 * reads the log lines those services write. It covers unpaid and paid purchases, sign-in at start,
 * cloud save and load across two command-line runs, and the more-games link. It also covers
 * two-player battles driven by messages from the opponent.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The shop's billing, sign-in, cloud save, more games and battle.
public class GoogleTests
{
	[Fact]
	public void AnUnpaidPurchaseLeavesTheCoinsAndShowsTheFailedPanel()
	{
		TitleManager title = Play.Title();
		Vars.coin = 40;
		Play.Tap("openShop");
		// Pack prices read "$ " followed by the amount. setPack switches to the set packs, where
		// pack 8 costs $ 29.9.
		Assert.Equal("$ 2.9", Play.Text("buyBtn_1_cost"));
		Play.Tap("setPack");
		Assert.Equal("$ 29.9", Play.Text("buyBtn_8_cost"));
		Play.Tap("buyBtn_8");
		Assert.True(title.resultPanel.activeSelf);
		// The unpaid answer shows the failed text and image and leaves the 40 coins. The result
		// panel closes within 2 seconds, and Escape then closes the shop.
		Assert.Equal("PUCHASE\nFAILED!!\n\nTRY AGAIN", title.resultTxt.text);
		Assert.Equal("puchase03", title.shopResultImg.spriteName);
		Assert.Equal(40, Vars.coin);
		Engine.Run(2f);
		Assert.False(title.resultPanel.activeSelf);
		Engine.Key(KeyCode.Escape);
		Assert.False(title.shopPanel.activeSelf);
	}

	[Fact]
	public void APurchaseThatATestMakesPayAddsThePackage()
	{
		TitleManager title = Play.Title();
		Vars.coin = 40;
		// Makes billing pay, so buyBtn_7 goes through.
		AndroidInAppPurchaseManager.Client.PayPurchases(true);
		Play.Tap("openShop");
		Play.Tap("setPack");
		Play.Tap("buyBtn_7");
		// Pack 7 adds 500 coins to the 40, sets 4 extra balls and 4 hp downs, and leaves
		// Vars.powerUp at 4.
		Assert.Equal(540, Vars.coin);
		Assert.Equal(540, PlayerPrefs.GetInt("coin"));
		Assert.Equal(new[] { 4, 4, 2 }, new[] { Vars.addBall, Vars.hpDown, Vars.powerUp - 2 });
		Assert.Equal("540", Play.Text("shopCoinTxt"));
		Assert.Equal("PUCHASE\nCOMPLETED!!", title.resultTxt.text);
	}

	// Signed in on an earlier run: the game signs in at start, after it has read the bests.
	[Fact]
	public void StartedSignedInTheBoardsGetTheSavedBests()
	{
		Play.Fresh();
		// Today's date is stored so no daily reward interferes, and autoLogin 1 makes the title
		// sign in.
		PlayerPrefs.SetInt("day", int.Parse(Play.Today));
		PlayerPrefs.SetString("star", "3,2,");
		PlayerPrefs.SetInt("classicBest", 1234);
		PlayerPrefs.SetInt("multiPoint", 5);
		PlayerPrefs.SetInt("autoLogin", 1);
		string start = Play.Log(() =>
		{
			Engine.LoadScene("TITLE");
			Engine.Run(0.1f);
		});
		Assert.Equal(GPConnectionState.STATE_CONNECTED, GooglePlayConnection.State);
		// Stars 3 + 2 = 5 go to the star board; the multi points and the classic best go to their
		// own boards.
		Assert.Contains("score 5 sent to YOUR_LEADERBOARD_ID_STAR", start);
		Assert.Contains("score 5 sent to YOUR_LEADERBOARD_ID_MULTI", start);
		Assert.Contains("score 1234 sent to YOUR_LEADERBOARD_ID_CLASSIC", start);
		string boards = Play.Log(() => Play.Tap("showRank"));
		Assert.Contains("YOUR_LEADERBOARD_ID_CLASSIC: 1234", boards);
		Assert.Contains("YOUR_LEADERBOARD_ID_MULTI: 5", boards);
		Assert.Contains("achievements: none", Play.Log(() => Play.Tap("showAchive")));
	}

	// Two runs of the player on one prefs file, each a fresh start, as from the command line.
	static string Run(string prefs, params string[] commands)
	{
		Play.Fresh();
		// Console input carries the commands for Program.Main and is restored in finally, whatever
		// the run does.
		System.IO.TextReader input = System.Console.In;
		System.Console.SetIn(new System.IO.StringReader(string.Join("\n", commands)));
		try { return Play.Log(() => Program.Main(new[] { prefs })); }
		finally { System.Console.SetIn(input); }
	}

	[Fact]
	public void ASaveInOneRunLoadsInTheNextAfterTheDeviceIsCleared()
	{
		string prefs = System.IO.Path.Combine(System.IO.Directory.CreateTempSubdirectory().FullName, "prefs.json");
		// The prefs file starts with 777 coins, a classic best of 4321, stars 3 and 2, and today
		// as the day.
		System.IO.File.WriteAllText(prefs, "{\"coin\":777,\"classicBest\":4321,\"star\":\"3,2,\",\"day\":" + Play.Today + "}");
		Assert.Contains("game saved as", Run(prefs, "click showRank", "click openOption", "click gameSave", "quit"));
		// The second run starts with the key Alpha0. The load then brings back the first run's
		// coins, best and stars (3 + 2 = 5) and writes them back to the prefs file.
		string load = Run(prefs, "key Alpha0", "click showRank", "click openOption", "click gameLoad", "quit");
		Assert.Contains("game loaded from", load);
		Assert.Equal(777, PlayerPrefs.GetInt("coin"));
		Assert.Equal(4321, PlayerPrefs.GetInt("classicBest"));
		Assert.Equal("3,2,", PlayerPrefs.GetString("star"));
		Assert.Equal(3, Vars.undo);
		Assert.Equal(5, Vars.starCount);
		Assert.Contains("\"coin\": 777", System.IO.File.ReadAllText(prefs));
	}

	[Fact]
	public void MoreGamesOpensTheStorePageAndSendsAnEvent()
	{
		Play.Title();
		string log = Play.Log(() => Play.Tap("moreGame"));
		Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID", log);
		Assert.Contains("event moreGame", log);
	}

	static MultiManager Battle(int myNum)
	{
		Play.Title();
		Play.Tap("goBattle");
		// A Play.Tap on goBattle leaves the title scene in place. Engine.Click on the same button
		// returns true and reaches MULTI.
		Assert.Equal("TITLE", Engine.scene);
		Assert.True(Engine.Click("goBattle"));
		Assert.Equal("MULTI", Engine.scene);
		MultiManager multi = Vars.multiManager;
		Meet(multi, myNum);
		return multi;
	}

	// Our number is set before it is sent; the peer's number 1 makes the map myNum + 1.
	static void Meet(MultiManager multi, int myNum)
	{
		// myNum is private, so reflection sets it before the 1.5 seconds in which our USER message
		// goes out with this machine's user name.
		typeof(MultiManager).GetField("myNum", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(multi, myNum);
		string sent = Play.Log(() => Engine.Run(1.5f));
		Assert.Contains("sent USER$" + System.Environment.UserName + "^", sent);
		Assert.True(multi.connectPanel.activeSelf);
		// The opponent, bob, answers with number 1. Two seconds later the connect panel is gone
		// and bob shows as the opponent.
		GooglePlayRTM.Receive("USER$bob^kr^1^NULL");
		Engine.Run(2f);
		Assert.False(multi.connectPanel.activeSelf);
		Assert.Equal("bob", multi.info_you2.transform.Find("name").GetComponent<UILabel>().text);
	}

	static string Count(GameObject info) { return info.transform.Find("count").GetComponent<UILabel>().text; }

	// Map 7: five lines, three shown, and a hole that no ball can break.
	[Fact]
	public void ABattleIsWonByClearingFirstEvenOnAMapWithAHole()
	{
		MultiManager multi = Battle(6);
		Assert.Equal(11, Singleton<Levels>.Instance.w);
		Assert.Equal("0/20", Count(multi.info_me2));
		// The opponent's REMOVE$4 sets its count to 4 of 20.
		GooglePlayRTM.Receive("REMOVE$4");
		Assert.Equal("4/20", Count(multi.info_you2));
		Assert.Single(Play.Bricks(), b => b.type == 16);
		string sent = Play.Log(() =>
		{
			// After the first turn no hole remains. Over the two turns we send REMOVE$1 and no
			// exception is logged, and startLine 0 shows every line is in.
			Play.Turn(100, 1000);
			Assert.DoesNotContain(Play.Bricks(), b => b.type == 16);
			Play.Turn(420, 1000);
		});
		Assert.Contains("sent REMOVE$1", sent);
		Assert.DoesNotContain("Exception", sent);
		Assert.Equal(0, Play.Field<int>(multi, "startLine"));
		// Every normal brick is cleared by hand. One more turn then sends END$WIN and raises
		// multiPoint to 1, which is saved in prefs.
		foreach (BRICK brick in Play.Bricks().Where(b => b.type == 1)) brick.remove(brick.hp);
		sent = Play.Log(() => Play.Turn());
		Assert.Contains("sent END$WIN", sent);
		Assert.Equal("WIN", multi.winLoseTxt.text);
		Assert.Equal(1, Vars.multiPoint);
		Assert.Equal(1, PlayerPrefs.GetInt("multiPoint"));
	}

	[Fact]
	public void ABattleIsWonWhenThePeerLeavesAndLostOnTheOpponentsWinThenReplayed()
	{
		MultiManager multi = Battle(3);
		// The opponent leaving wins at once, and the replay button is disabled.
		GooglePlayRTM.Leave();
		Engine.Run(0.1f);
		Assert.Equal("WIN", multi.winLoseTxt.text);
		Assert.False(multi.replayBtn.GetComponent<BoxCollider>().enabled);

		multi = Battle(6);
		// The opponent's END$WIN is a loss for us, and multiPoint stays 0.
		GooglePlayRTM.Receive("END$WIN");
		Engine.Run(1f);
		Assert.Equal("LOSE", multi.winLoseTxt.text);
		Assert.Equal(0, Vars.multiPoint);

		// Our replay tap disables the button, and the result panel stays until the opponent's
		// REPLAY$1. A new meeting then restarts with a fresh count and 9 normal bricks.
		Play.Tap("replayBtn");
		Assert.False(multi.replayBtn.GetComponent<BoxCollider>().enabled);
		Assert.True(multi.resultPanel.activeSelf);
		GooglePlayRTM.Receive("REPLAY$1");
		Meet(multi, 6);
		Assert.Equal("0/20", Count(multi.info_me2));
		Assert.Equal(9, Play.Bricks().Count(b => b.type == 1));
	}

	[Fact]
	public void TheTimerDecidesAndOnlyTheFirstCallBallIsFree()
	{
		MultiManager multi = Battle(3);
		Vars.coin = 150;
		Play.Shoot(700, 150);
		Engine.Run(1f);
		// The first call back is free and sets the price label to 100. The second call costs 100
		// of the 150 coins and disables the button.
		Play.Tap("callBall");
		Assert.Equal(150, Vars.coin);
		Assert.Equal("100", multi.callballPriceTxt.text);
		Assert.True(Play.Until(() => !Play.Field<bool>(multi, "isShot"), 10f));
		Play.Shoot(700, 150);
		Engine.Run(1f);
		Play.Tap("callBall");
		Assert.Equal(50, Vars.coin);
		Assert.False(multi.callBallBtn.GetComponent<BoxCollider>().enabled);

		// The opponent reports the full block count. Within 130 seconds of game time the battle
		// ends as a LOSE.
		GooglePlayRTM.Receive("REMOVE$" + Play.Field<int>(multi, "totalBlockCount"));
		Assert.True(Play.Until(() => Play.Field<bool>(multi, "gameEnd"), 130f));
		Assert.Equal("LOSE", multi.winLoseTxt.text);
	}
}
