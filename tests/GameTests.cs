/*
 * Plays stages in the GAME scene through Play's helpers: load a stage, place bricks, shoot, tap
 * buttons and step game time. Each test then checks bricks, labels, panels, Vars and PlayerPrefs.
 * Boosters, undo and continue are each tried with stock or coins first, then with none, so the
 * fallback to the shop is covered.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Stage play in the player's GAME scene.
public class GameTests
{
	/// <summary>
	/// Returns the brick at grid cell (x, y), or null when the cell is empty.
	/// </summary>
	static BRICK At(int x, int y) { return Play.Bricks().FirstOrDefault(b => b.x == x && b.y == y); }

	[Fact]
	public void AStageLoadsItsBricksBallsLabelAndHiddenLines()
	{
		GameManager game = Play.Stage(25);
		Levels map = Singleton<Levels>.Instance;
		int shown = 0;
		// Counts the non-empty map cells in the shown window, which covers rows startLine to
		// startLine + showLine - 1 across 11 columns. The scene must hold one brick for each.
		for (int x = 0; x < 11; x++)
			for (int y = 0; y < map.showLine; y++)
				if (map.cubes[x, map.startLine + y] > 0) shown++;
		Assert.Equal(shown, Play.Bricks().Length);
		Assert.Equal("x" + map.startBall, game.ballCountTxt.text);
		Assert.Equal("25", game.stageTxt.text);
		Assert.True(map.startLine > 0);
		Assert.Equal("LINE : " + map.startLine, game.remailLine.GetComponent<UILabel>().text);
		Assert.Equal(0f, game.starObj.fillGuage.fillAmount);
	}

	[Fact]
	public void StageOneShotStraightUpIsClearedWithItsStarsSavedAndStageTwoUnlocked()
	{
		Play.Stage(1);
		Play.Shoot();
		// Stage 1 counts as cleared once its star entry turns non-zero, within 15 seconds of game
		// time.
		Assert.True(Play.Until(() => Vars.starArr[0] > 0, 15f));
		Assert.Empty(Play.Bricks());
		Assert.Equal(3, Vars.starArr[0]);
		// Stage 1 is the first field of the pref, and stage 2 stays 0.
		Assert.StartsWith("3,0,", PlayerPrefs.GetString("star"));
		Assert.Equal("60", Vars.gameManager.scoreTxt.text);
		Assert.True(Vars.gameManager.result_star.activeInHierarchy);
		Assert.Contains("[Share] BRICKS BREAK KING", Play.Log(() => Play.Tap("share")));

		Play.Tap("goHome");
		Assert.Equal("STAGE", Engine.scene);
		// The stage 2 button now has a collider, so it can be tapped, and it shows its own sprite.
		Assert.NotNull(Play.Find("STAGE 2").GetComponent<BoxCollider>());
		Assert.Equal("stage_02", Play.Find("STAGE 2").GetComponent<StageBtn>().img.spriteName);
	}

	[Fact]
	public void AfterATurnTheBricksMoveDownAndAHiddenLineComesIn()
	{
		GameManager game = Play.Stage(25);
		int hidden = Singleton<Levels>.Instance.startLine;
		// Picks any normal (type 1) brick outside column 5 and follows its row across the turn.
		BRICK brick = Play.Bricks().First(b => b.type == 1 && b.x != 5);
		int y = brick.y;
		Play.Shoot(719, 150);
		// This shot lasts long enough to reach the first speed-up within 7 seconds. The turn must
		// then end within 30 more seconds, and 0.6 further seconds let the rows move.
		Assert.True(Play.Until(() => Time.timeScale == Vars.firstSpeedUpTimeScale, 7f));
		Assert.True(Play.Until(() => !Play.Field<bool>(game, "isShot"), 30f));
		Engine.Run(0.6f);
		// The brick may have been broken. If it was not, it is one row lower. Either way one
		// hidden line has come in and the speed is back to its start value.
		Assert.True(brick == null || brick.y == y + 1);
		Assert.Equal(hidden - 1, Play.Field<int>(game, "startLine"));
		Assert.Equal(Vars.startTimeScale, Time.timeScale);
	}

	[Fact]
	public void ItemsInBricksAddABallFireLasersAndABomb()
	{
		GameManager game = Play.Stage(1);
		// Normal bricks with 500 hp survive the turn, so any hp they lose shows an item hit them.
		// The brick at (4,4) shares row 4 with the type 12 item at (5,4), and (6,3) sits next to
		// the type 15 item at (5,3).
		BRICK inRow = Play.Place(game, 4, 4, 1, 500);
		BRICK nextToBomb = Play.Place(game, 6, 3, 1, 500);
		Play.Place(game, 5, 5, 11, 0);
		Play.Place(game, 5, 4, 12, 0);
		Play.Place(game, 5, 3, 15, 0);
		Play.Turn();
		// Type 11 adds one ball to the 50 the stage starts with.
		Assert.Equal("x51", game.ballCountTxt.text);
		Assert.True(inRow.hp < 500);
		Assert.True(nextToBomb.hp < 500);
	}

	[Fact]
	public void AHoleSwallowsBallsAndAClosedBlockOpensAfterTheTurn()
	{
		GameManager game = Play.Stage(1);
		BRICK top = At(5, 2);
		// A type 16 hole at (5,4) lies below the 2-hp brick at (5,2). After the turn that brick is
		// untouched and the ball count is still 50.
		Play.Place(game, 5, 4, 16, 0);
		// Type 22 starts closed. After the turn it is open and has moved down from row 0 to row 1.
		BRICK block = Play.Place(game, 0, 0, 22, 5);
		Assert.False(block.isOpen);
		Play.Turn();
		Assert.Equal(2, top.hp);
		Assert.Equal("x50", game.ballCountTxt.text);
		Assert.True(block.isOpen);
		Assert.Equal(1, block.y);
	}

	// A shot whose balls are called straight home.
	static void QuickTurn(GameManager game)
	{
		// The balls are called back 0.3 seconds after the shot, and the last 0.6 seconds let the
		// rows move down.
		Play.Shoot(300, 1000);
		Engine.Run(0.3f);
		Play.Tap("callBall");
		Assert.True(Play.Until(() => !Play.Field<bool>(game, "isShot"), 5f));
		Engine.Run(0.6f);
	}

	[Theory]
	[InlineData("powerUp")]
	[InlineData("hpDown")]
	[InlineData("add30")]
	public void BoostersUseStockThenCoinsThenOpenTheShop(string booster)
	{
		GameManager game = Play.Stage(25);
		// Looks up each booster's stock field in Vars; add30's stock is Vars.addBall.
		System.Reflection.FieldInfo stock = typeof(Vars).GetField(booster == "add30" ? "addBall" : booster);
		stock.SetValue(null, 1);
		Vars.coin = 100;
		PlayerPrefs.SetInt("coin", 100);
		// The first use spends the stock of 1 and keeps the 100 coins. The second use finds no
		// stock and pays 100 coins, leaving 0.
		for (int use = 0; use < 2; use++)
		{
			Dictionary<BRICK, int> before = Play.Bricks().Where(b => b.type == 1).ToDictionary(b => b, b => b.hp);
			Play.Tap(booster);
			Assert.Equal(0, (int)stock.GetValue(null));
			Assert.Equal(use == 0 ? 100 : 0, Vars.coin);
			Assert.Equal(Vars.coin, PlayerPrefs.GetInt("coin"));
			if (booster == "powerUp") Assert.Equal(2, Vars.power);
			// add30 puts 30 balls on top of the 50.
			if (booster == "add30") Assert.Equal("x80", game.ballCountTxt.text);
			// hpDown takes max(3, hp/3) from each normal brick, floored at 0. For example hp 10
			// drops to 7 and hp 30 drops to 20. A brick that tests false counts as 0 hp.
			if (booster == "hpDown")
				foreach (KeyValuePair<BRICK, int> b in before)
					Assert.Equal(System.Math.Max(0, b.Value - System.Math.Max(3, b.Value / 3)), b.Key ? b.Key.hp : 0);
			QuickTurn(game);
			// The boost lasts one turn: after QuickTurn, power and ball count are back to 1 and
			// 50.
			Assert.Equal(1, Vars.power);
			Assert.Equal("x50", game.ballCountTxt.text);
		}
		// With no stock and no coins, the tap only opens the shop and changes nothing.
		Play.Tap(booster);
		Assert.True(game.shopPanel.activeSelf);
		Assert.Equal(1, Vars.power);
		Assert.Equal("x50", game.ballCountTxt.text);
	}

	[Fact]
	public void UndoRestoresTheBoardOfBeforeTheShot()
	{
		GameManager game = Play.Stage(2);
		// Records the board as sorted "x,y:hp" entries, so the order of the brick list does not
		// matter.
		string board = string.Join(";", Play.Bricks().Select(b => b.x + "," + b.y + ":" + b.hp).OrderBy(s => s));
		Play.Shoot(300, 1000);
		Engine.Run(2f);
		Assert.NotEqual(board, string.Join(";", Play.Bricks().Select(b => b.x + "," + b.y + ":" + b.hp).OrderBy(s => s)));
		Play.Tap("undo");
		// One undo is spent, leaving 2. The board, ball count and shot state are all back to
		// before the shot.
		Assert.Equal(2, Vars.undo);
		Assert.Equal(board, string.Join(";", Play.Bricks().Select(b => b.x + "," + b.y + ":" + b.hp).OrderBy(s => s)));
		Assert.Equal("x50", game.ballCountTxt.text);
		Assert.False(Play.Field<bool>(game, "isShot"));

		// Without undos or coins, the undo tap opens the shop instead.
		Vars.undo = 0;
		Vars.coin = 0;
		Play.Shoot(300, 1000);
		Engine.Run(1f);
		Play.Tap("undo");
		Assert.True(game.shopPanel.activeSelf);
	}

	[Fact]
	public void CallBallBringsTheBallsHome()
	{
		GameManager game = Play.Stage(2);
		Play.Shoot(300, 1000);
		Engine.Run(1f);
		Play.Tap("callBall");
		// The turn must end within 3 seconds of the call.
		Assert.True(Play.Until(() => !Play.Field<bool>(game, "isShot"), 3f));
	}

	static GameManager GameOver(int stage = 2)
	{
		GameManager game = Play.Stage(stage);
		// A 999-hp brick placed at row 11 ends the game after one turn. 1.2 seconds later the
		// continue offer shows, priced 100.
		Play.Place(game, 0, 11, 1, 999);
		Play.Turn(700, 1000);
		Assert.True(Play.Field<bool>(game, "gameEnd"));
		Engine.Run(1.2f);
		Assert.True(game.result_continue.activeInHierarchy);
		Assert.Equal("100", game.continueCostTxt.text);
		return game;
	}

	[Fact]
	public void AGameOverCanBeContinuedWithCoins()
	{
		GameManager game = GameOver();
		Vars.coin = 250;
		Play.Tap("continueGame");
		Engine.Run(2f);
		// 250 minus the price of 100. The continue also clears every brick at row 10 or lower.
		Assert.Equal(150, Vars.coin);
		Assert.Equal(150, PlayerPrefs.GetInt("coin"));
		Assert.DoesNotContain(Play.Bricks(), b => b.y >= 10);
		Assert.False(game.resultPanel.activeSelf);
		Assert.False(Play.Field<bool>(game, "gameEnd"));

		// The continue takes the last bricks: with lines still to come the stage goes on, else it is cleared and stays ended.
		foreach (int stage in new[] { 25, 2 })
		{
			game = GameOver(stage);
			// Leaves only the bricks at row 10 or lower, which are the ones the continue takes.
			foreach (GameObject brick in Play.Field<List<GameObject>>(game, "brickArr").Where(b => b.GetComponent<BRICK>().y < 10).ToList()) game.removeBrick(brick);
			Vars.coin = 100;
			Play.Tap("continueGame");
			Engine.Run(2f);
			// Only stage 2 reaches the star result, so at this point it has no line left to come.
			Assert.Equal(stage == 2, game.result_star.activeInHierarchy);
			Assert.Equal(stage == 2, Play.Field<bool>(game, "gameEnd"));
		}
	}

	[Fact]
	public void AGameOverNotContinuedShowsTheFailedPanel()
	{
		GameManager game = GameOver();
		Vars.coin = 0;
		Play.Tap("continueGame");
		// With 0 coins the continue opens the shop. Once the shop is closed, the failed panel
		// replaces the continue offer within 10 seconds.
		Assert.True(game.shopPanel.activeSelf);
		Play.Tap("closeShop");
		Engine.Run(10f);
		Assert.True(game.result_fail.activeInHierarchy);
		Assert.False(game.result_continue.activeInHierarchy);
	}

	[Fact]
	public void PauseResumeAndHome()
	{
		GameManager game = Play.Stage(2);
		Play.Tap("pauseGame");
		Assert.True(Vars.pause);
		Assert.True(game.pausePanel.activeSelf);
		Play.Tap("resumeGame");
		Assert.False(game.pausePanel.activeSelf);
		// Escape opens the pause panel, and a second Escape resumes the game.
		Engine.Key(KeyCode.Escape);
		Assert.True(game.pausePanel.activeSelf);
		Engine.Key(KeyCode.Escape);
		Assert.False(Vars.pause);
		Play.Tap("pauseGame");
		Play.Tap("goHome");
		Assert.Equal("STAGE", Engine.scene);
	}

	[Fact]
	public void ChangeDayCyclesTheColourTheme()
	{
		GameManager game = Play.Stage(2);
		BRICK brick = Play.Bricks().First(b => b.type == 1);
		Play.Tap("changeDay");
		// The tap leaves theme 0 and saves it in the colorNum pref. The next tap gives theme 1.
		Assert.Equal(0, Vars.colorNum);
		Assert.Equal(0, PlayerPrefs.GetInt("colorNum"));
		// The brick is recoloured at once: its blue is minColor's blue plus one step for each hp
		// point.
		Assert.Equal(ColorManager.minColor[0].b + ColorManager.stepColor.b * brick.hp, brick.img.color.b, 3);
		Play.Tap("changeDay");
		Assert.Equal(1, Vars.colorNum);
	}

	[Fact]
	public void TheReviewPromptShowsOnTheFifteenthPlayOnce()
	{
		Play.Title();
		// A play count of 15 shows the review prompt when GAME loads. After reviewNo, the prompt
		// stays hidden on the next load.
		Vars.checkPlay = 15;
		Vars.selectStage = 2;
		Engine.LoadScene("GAME");
		Engine.Run(0.1f);
		Assert.True(Vars.gameManager.reviewPanel.activeSelf);
		Play.Tap("reviewNo");
		Assert.False(Vars.gameManager.reviewPanel.activeSelf);
		Engine.LoadScene("GAME");
		Assert.False(Vars.gameManager.reviewPanel.activeSelf);
	}

	[Fact]
	public void TheInGameShopAndTheDoubleChanceOfferAnswerUnpaid()
	{
		GameManager game = Play.Stage(20);
		// With 10 coins and unpaid purchases, both the double-chance buy and pack 3 fail, and the
		// coins stay at 10.
		Vars.coin = 10;
		Play.Tap("viewDoubleChance");
		Assert.True(game.doubleChanceObj.activeSelf);
		Play.Tap("buyDoubleChance");
		Assert.True(game.shopPanel.activeSelf);
		Assert.Equal("PUCHASE\nFAILED!!\n\nTRY AGAIN", game.resultTxt.text);
		Assert.False(game.doubleChanceObj.activeSelf);
		// The failed message hides within about 2 seconds.
		Engine.Run(2.1f);
		Assert.False(game.shopResultPanel.activeSelf);
		Play.Tap("buyBtn_3");
		Assert.True(game.shopResultPanel.activeSelf);
		Assert.Equal(10, Vars.coin);
		Play.Tap("closeShop");
		Assert.False(game.shopPanel.activeSelf);
	}
}
