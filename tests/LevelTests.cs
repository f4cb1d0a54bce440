using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void StageOneLoadsAsWritten()
	{
		Play.Fresh();
		Levels levels = Singleton<Levels>.Instance;
		levels.LoadLocal(1);
		Assert.Equal(11, levels.w);
		Assert.Equal(3, levels.showLine);
		Assert.Equal(0, levels.startLine);
		Assert.Equal(new[] { 30, 45, 60 }, new[] { levels.star_1, levels.star_2, levels.star_3 });
		Assert.Equal(1001, levels.cubes[5, 0]);
		Assert.Equal(50, levels.startBall);
	}

	[Fact]
	public void AMissingStageStartsNothing()
	{
		GameManager game = Play.Stage(999);
		Assert.Equal(0, Singleton<Levels>.Instance.w);
		Assert.Empty(Play.Bricks());
		Assert.Equal(string.Empty, game.ballCountTxt.text);
	}

	// Every stage the stage select offers and every one-shot map: 11 wide, stars that clearing can earn
	// (a brick scores 10 more than the last in its turn), and nothing that moves above a block that never moves.
	[Fact]
	public void EveryMapLoadsWithReachableStarsAndNothingAboveABlockThatNeverMoves()
	{
		Play.Fresh();
		Levels levels = Singleton<Levels>.Instance;
		// Stages 1 to Vars.maxStage, then the seven one-shot maps 1001 to 1007.
		foreach (int map in Enumerable.Range(1, Vars.maxStage).Concat(Enumerable.Range(1001, 7)))
		{
			levels.LoadLocal(map);
			Assert.True(levels.w == 11, "map " + map);
			// A cube value divided by 1000 is its type, so 1001 is type 1.
			int[] types = Enumerable.Range(0, 11).SelectMany(x => Enumerable.Range(0, levels.h).Select(y => levels.cubes[x, y] / 1000)).ToArray();
			// Counts the bricks a clear must break. Types 11 to 16 and 25 are left out, matching
			// the bricks Play.Place keeps out of brickArr.
			int toClear = types.Count(t => t > 0 && (t < 11 || t > 16) && t != 25);
			// A turn that breaks n bricks scores 10 + 20 + ... + 10n = 5n(n + 1), so 4 bricks give
			// 100. No star may need more than that.
			Assert.True(0 < levels.star_1 && levels.star_1 <= levels.star_2 && levels.star_2 <= levels.star_3 && levels.star_3 <= 5 * toClear * (toClear + 1), "map " + map);
			for (int x = 0; x < 11; x++)
			{
				// 27 is set up as an open 26.
				int fixedRow = Enumerable.Range(0, levels.h).LastOrDefault(y => levels.cubes[x, y] / 1000 >= 24 && levels.cubes[x, y] / 1000 <= 27, -1);
				for (int y = 0; y < fixedRow; y++)
				{
					int type = levels.cubes[x, y] / 1000;
					Assert.True(type == 0 || type >= 24 && type <= 27, "map " + map + " column " + x);
				}
			}
		}
	}
}
