/*
 * Reaches the classic and one-shot scenes by tapping from the title, then plays by shooting,
 * calling the balls home and polling the managers' private fields through reflection. The checks
 * cover how many turns pass before game over, best scores in Vars and PlayerPrefs, coin prices for
 * continuing and boosters, and the debug keys.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The classic and one-shot modes, from the title.
public class ModeTests
{
	static ClassicManager Classic()
	{
		Play.Title();
		Play.Tap("goAcade");
		Assert.Equal("CLASSIC", Engine.scene);
		return Vars.classicManager;
	}

	[Fact]
	public void ClassicPlaysTurnsUntilGameOverSavesTheBestAndContinuesForCoins()
	{
		ClassicManager classic = Classic();
		int turns = 0;
		// At most 20 turns; each new turn moves startLine up by one, as the assert in the loop
		// checks.
		for (; turns < 20 && !Play.Field<bool>(classic, "gameEnd"); turns++)
		{
			Assert.Equal(turns + 1, Play.Field<int>(classic, "startLine"));
			Play.Shoot();
			Engine.Run(0.2f);
			Play.Tap("callBall");
			// 5 s is 300 frames; the turn ends when the balls are home or the game is over.
			Assert.True(Play.Until(() => !Play.Field<bool>(classic, "isShot") || Play.Field<bool>(classic, "gameEnd"), 5f));
		}
		Assert.True(Play.Field<bool>(classic, "gameEnd"));
		Assert.Contains(Play.Bricks(), b => b.y == 12);
		int score = Play.Field<int>(classic, "score");
		Assert.Equal(score, Vars.classicBest);
		Assert.Equal(score, PlayerPrefs.GetInt("classicBest"));
		Assert.Equal(score.ToString(), classic.getScoreTxt.text);

		// Gives the game-over panel time to show before the continue is tapped.
		Engine.Run(0.6f);
		Vars.coin = 300;
		Play.Tap("continueGame");
		Engine.Run(2f);
		// Continuing costs 100 coins: 300 becomes 200, and the rows from 10 down are cleared.
		Assert.Equal(200, Vars.coin);
		Assert.DoesNotContain(Play.Bricks(), b => b.y >= 10);
		Assert.False(Play.Field<bool>(classic, "gameEnd"));

		// Undo with no stock and no coins opens the shop; closing it shows the pause panel.
		Vars.undo = 0;
		Vars.coin = 0;
		Play.Shoot();
		Engine.Run(0.2f);
		Play.Tap("undo");
		Assert.True(classic.shopPanel.activeSelf);
		Play.Tap("closeShop");
		Assert.True(classic.pausePanel.activeSelf);
		Play.Tap("resumeGame");
		Play.Tap("callBall");
		Assert.True(Play.Until(() => !Play.Field<bool>(classic, "isShot"), 5f));
		Engine.Run(0.6f);

		// Two columns reaching the bottom row in one turn end the game once.
		Play.Place(classic, 0, 11, 1, 999);
		Play.Place(classic, 10, 11, 1, 999);
		string over = Play.Log(() => Play.Turn(100, 1000));
		Assert.Single(over.Split('\n'), line => line.Contains("event CLASSIC "));
	}

	[Fact]
	public void AWorseClassicScoreKeepsTheBestAndTheBoostersWork()
	{
		ClassicManager classic = Classic();
		Vars.classicBest = 100000;
		int bricks = Play.Bricks().Count(b => b.type == 1);
		Play.Tap("hpDown");
		Assert.Equal(0, Play.Bricks().Count(b => b.type == 1));
		int score = Play.Field<int>(classic, "score");
		// The n-th brick broken in a turn scores 10·n, so the sum is 5n(n+1); for example 3 bricks
		// give 10+20+30 = 60.
		Assert.Equal(bricks * (bricks + 1) * 5, score);
		Engine.Key(KeyCode.Alpha1);
		// Alpha1 with a score below 100000 leaves the best and its label unchanged.
		Assert.Equal(100000, Vars.classicBest);
		Assert.Equal("100000", classic.bestScoreTxt.text);

		Vars.classicBest = 0;
		Engine.Run(0.6f);
		Play.Tap("closeContinuePanel");
		Play.Tap("replay");
		Engine.Run(0.2f);
		Engine.Key(KeyCode.Alpha1);
		// After a replay the score starts again at 0, so Alpha1 leaves a best of 0 at 0.
		Assert.Equal(0, Play.Field<int>(classic, "score"));
		Assert.Equal(0, Vars.classicBest);
	}

	// A shot; the balls still flying after 8 s (some may run level between the walls) are called home.
	static void Shoot(OneShotManager shot)
	{
		Play.Shoot();
		// Waits up to 8 s for the game to end and otherwise taps callBall, then allows 5 s more.
		if (!Play.Until(() => Play.Field<bool>(shot, "gameEnd"), 8f)) Play.Tap("callBall");
		Assert.True(Play.Until(() => Play.Field<bool>(shot, "gameEnd"), 5f));
	}

	[Fact]
	public void OneShotShootsItsHundredBallsOnceSavesOnlyABetterBestAndItsBoostersWorkAfterAReplay()
	{
		Play.Title();
		Play.Tap("oneShotGame");
		OneShotManager shot = Vars.oneShotManager;
		int map = Play.Field<int>(shot, "mapNum");
		// The mode picks one of the seven one-shot maps, 1001 to 1007.
		Assert.InRange(map, 1001, 1007);
		Assert.Equal("x100", shot.ballCountTxt.text);
		Shoot(shot);
		Assert.Equal(100, Play.Field<int>(shot, "firedBallCount"));
		int score = Play.Field<int>(shot, "score");
		Assert.True(score > 0);
		Assert.Equal(score, PlayerPrefs.GetInt("oneShotBest"));
		Engine.Run(1.2f);
		Assert.True(shot.resultPanel.activeSelf);
		Assert.Equal(score.ToString(), shot.curTxt.text);

		Play.Shoot();
		// Once the game is over, another touch fires no more balls.
		Assert.Equal(100, Play.Field<int>(shot, "firedBallCount"));

		// Raised far above anything reachable, so the next score cannot beat it and must not be
		// saved.
		Vars.oneShotBest = score + 100000;
		Play.Tap("replay");
		Engine.Run(0.2f);
		Assert.False(Play.Field<bool>(shot, "gameEnd"));
		Play.Tap("add30");
		Play.Tap("powerUp");
		Assert.Equal("x130", shot.ballCountTxt.text);
		Shoot(shot);
		Assert.Equal(score + 100000, Vars.oneShotBest);
		// PlayerPrefs still holds the first score, because only a better best is written.
		Assert.Equal(score, PlayerPrefs.GetInt("oneShotBest"));

		Engine.Run(1.2f);
		Vars.coin = 200;
		Play.Tap("replay");
		Engine.Run(0.2f);
		Play.Tap("add30");
		Play.Tap("powerUp");
		Assert.Equal("x130", shot.ballCountTxt.text);
		// The boosters are bought this time: together they take all 200 coins.
		Assert.Equal(2, Vars.power);
		Assert.Equal(0, Vars.coin);

		// Balls called home mid-volley: a tap before they are home fires no second volley.
		Play.Shoot();
		Engine.Run(1.5f);
		Play.Tap("callBall");
		// The count is read once the balls are called home; the touch that follows must not raise
		// it.
		int fired = Play.Field<int>(shot, "firedBallCount");
		Play.Shoot();
		Assert.True(Play.Until(() => Play.Field<bool>(shot, "gameEnd"), 5f));
		Assert.Equal(fired, Play.Field<int>(shot, "firedBallCount"));
	}

	[Fact]
	public void KeyAlpha2TakesAThirdOffEveryBrick()
	{
		Play.Title();
		Play.Tap("oneShotGame");
		BRICK brick = Play.Bricks().Where(b => b.type == 1).OrderByDescending(b => b.hp).First();
		int hp = brick.hp;
		Engine.Key(KeyCode.Alpha2);
		// The cut is a third of the hp, at least 3, by integer division: 30 hp becomes 20 and 6 hp
		// becomes 3.
		Assert.Equal(hp - System.Math.Max(3, hp / 3), brick.hp);
	}
}
