/*
 * Exercises two pieces of game logic without running a frame. The first is saveStar, which keeps a
 * stage's stars in Vars.starArr and in the comma-separated "star" pref. The second is
 * ColorManager.makeColor, which spreads each theme between its weakest and strongest brick colour.
 */
using UnityEngine;
using Xunit;

public class BuildTests
{
	[Fact]
	public void SaveStarRaisesAStageAndWritesTheStarString()
	{
		Play.Fresh();
		Singleton<LoadVars>.Instance.Init();
		Vars.selectStage = 2;

		// With selectStage 2 the result lands at index 1, which is the second field of the pref.
		Singleton<LoadVars>.Instance.saveStar(2);
		Assert.Equal(2, Vars.starArr[1]);
		Assert.StartsWith("0,2,0,", PlayerPrefs.GetString("star"));
		Assert.Equal(2, Vars.starCount);

		// A worse result leaves the stored 2 unchanged.
		Singleton<LoadVars>.Instance.saveStar(1);
		Assert.Equal(2, Vars.starArr[1]);
		Assert.StartsWith("0,2,0,", PlayerPrefs.GetString("star"));
	}

	[Fact]
	public void ColorManagerShadesTheWeakestNearMinColorAndTheStrongestAway()
	{
		for (Vars.colorNum = 0; Vars.colorNum < ColorManager.minColor.Length; Vars.colorNum++)
		{
			ColorManager.startNum = 1;
			ColorManager.endNum = 40;
			ColorManager.makeColor();
			Color min = ColorManager.minColor[Vars.colorNum];
			// With endNum 40 each step is a fortieth of max minus min. Theme 0 therefore moves
			// 0.8/40 = 0.02 from minColor at hp 1 and reaches maxColor at hp 40. The step's alpha
			// is 0, so alpha stays 1.
			Color weakest = min + ColorManager.stepColor * 1;
			Color strongest = min + ColorManager.stepColor * 40;
			Assert.True(Distance(weakest, min) < 0.05f);
			Assert.True(Distance(strongest, min) > 0.5f);
			Assert.Equal(1f, strongest.a, 3);
		}
		Assert.True(ColorManager.minColor.Length >= 2);
	}

	static float Distance(Color a, Color b) { return System.Math.Abs(a.r - b.r) + System.Math.Abs(a.g - b.g) + System.Math.Abs(a.b - b.b); }
}
