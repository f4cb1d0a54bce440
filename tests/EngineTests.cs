/*
 * Puts pooled balls in place by hand, or shoots from stage 1, then steps frames until a hit or
 * bounce shows. It checks ball direction, wall limits and brick hp.
 */
using UnityEngine;
using Xunit;

// The engine stand-in running the game's ball and brick scripts.
public class EngineTests
{
	/// <summary>
	/// Takes a ball from the pool, sets its local position and launches it with setVelocity(angle).
	/// The tests use 90 for a straight-up shot.
	/// </summary>
	static BallScript Ball(float x, float y, float angle)
	{
		GameObject b = Singleton<ObjectPool>.Instance.popBall();
		b.transform.localPosition = new Vector3(x, y, 0);
		BallScript ball = b.GetComponent<BallScript>();
		ball.setVelocity(angle);
		return ball;
	}

	[Fact]
	public void ABallShotUpAtARectBrickTurnsDownAndTheBrickLosesPower()
	{
		Play.Stage(1);
		BRICK lowest = System.Array.Find(Play.Bricks(), b => b.y == 2);
		Assert.Equal(2, lowest.hp);
		Play.Shoot();
		// Waits up to 2 seconds for the first hit on the 2-hp brick in row 2, which must take
		// exactly one point.
		Assert.True(Play.Until(() => lowest.hp < 2, 2f));
		Assert.Equal(1, lowest.hp);
		Assert.Equal("1", lowest.hpTxt.text);
		BallScript first = GameObject.Find("BALL_0").GetComponent<BallScript>();
		// The ball's velocity is read one frame after the hit.
		Engine.Frame();
		Assert.True(first.velocity.y < 0);
	}

	[Fact]
	public void ABallMeetingATriangleSlopeLeavesAlongItsReflection()
	{
		GameManager game = Play.Stage(1);
		GameObject tri = NGUITools.AddChild(game.gamePanel, game.brick_tri_1);
		tri.transform.localPosition = new Vector3(-195, 0, 0);
		tri.GetComponent<BRICK>().setHp(9);
		tri.GetComponent<BRICK>().setItem(2);
		// The ball is shot straight up under the slope at x -195. Its 9 hp keeps the triangle
		// alive until the check.
		BallScript ball = Ball(-195, -200, 90);
		Assert.True(Play.Until(() => tri.GetComponent<BRICK>().hp < 9, 1f));
		Engine.Frame();
		Assert.True(ball.velocity.x < -0.99f && System.Math.Abs(ball.velocity.y) < 0.05f);
	}

	[Fact]
	public void ABallPassingTheSideWallComesBackInward()
	{
		Play.Stage(1);
		BallScript ball = Ball(300, -200, 20);
		Assert.True(Play.Until(() => ball.velocity.x < 0, 1f));
		// The ball may stand past 360 when it turns but never beyond 370. 0.1 seconds later it
		// must be back inside 360.
		Assert.True(ball.transform.localPosition.x <= 370);
		Engine.Run(0.1f);
		Assert.True(ball.transform.localPosition.x < 360);
	}

	[Fact]
	public void ABallReachingTheTopWallTurnsDown()
	{
		Play.Stage(1);
		BallScript ball = Ball(-200, 200, 90);
		Assert.True(Play.Until(() => ball.velocity.y < 0, 1f));
		Assert.InRange(ball.transform.localPosition.y, 300, 345);
	}
}
