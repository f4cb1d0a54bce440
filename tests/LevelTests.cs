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
}
