/*
 * Loads the title with saved stars and checks the stage select, where cleared stages show their
 * stars, the next one is current and the rest are locked. Only the current stage opens GAME and
 * sets Vars.selectStage.
 */
using UnityEngine;
using Xunit;

// The stage select.
public class StageTests
{
	[Fact]
	public void ClearedStagesShowStarsTheNextIsCurrentAndTheRestLocked()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("day", int.Parse(Play.Today));
		// One star count per cleared stage, separated by commas: stage 1 has 3, stage 2 has 2, so
		// stage 3 is current.
		PlayerPrefs.SetString("star", "3,2,");
		Engine.LoadScene("TITLE");
		Play.Tap("goStage");
		StageBtn first = Play.Find("STAGE 1").GetComponent<StageBtn>();
		Assert.Equal("stage_01", first.img.spriteName);
		Assert.Equal("star_3", first.star.spriteName);
		Assert.Equal("star_2", Play.Find("STAGE 2").GetComponent<StageBtn>().star.spriteName);
		StageBtn current = Play.Find("STAGE 3").GetComponent<StageBtn>();
		Assert.Equal("stage_02", current.img.spriteName);
		Assert.False(current.star.enabled);
		Assert.Equal("stage_03", Play.Find("STAGE 4").GetComponent<StageBtn>().img.spriteName);

		// A locked stage does not click, and the scene stays STAGE.
		Assert.False(Engine.Click("STAGE 4"));
		Assert.Equal("STAGE", Engine.scene);
		Play.Tap("STAGE 3");
		Assert.Equal("GAME", Engine.scene);
		Assert.Equal(3, Vars.selectStage);
	}

	[Fact]
	public void EscapeGoesBackToTheTitle()
	{
		Play.Title();
		Play.Tap("goStage");
		Engine.Key(KeyCode.Escape);
		Engine.Frame();
		Assert.Equal("TITLE", Engine.scene);
	}
}
