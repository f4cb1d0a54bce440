/*
 * Sets the current culture only while a fresh title loads, so the game reads its country from the
 * machine's region, then checks which sprites the title, the stage select and the classic scene
 * pick. The culture is restored afterwards, yet the country code read during the load stays in
 * NativeManager, which is what the checks read.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

// Korean and Japanese sprites from the device's country (the machine's region).
public class LocaleTests
{
	static TitleManager TitleIn(string culture)
	{
		// Saved and put back in finally, so later tests never run under ko-KR, even when the title
		// fails to load.
		CultureInfo old = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(culture);
		try { return Play.Title(); }
		finally { CultureInfo.CurrentCulture = old; }
	}

	[Fact]
	public void AKoreanDeviceShowsTheKoreanTitleAndSprites()
	{
		TitleManager title = TitleIn("ko-KR");
		Assert.Equal("kr", Singleton<NativeManager>.Instance.countryCode);
		Assert.True(title.titleImg.enabled);
		Assert.Equal("title_kr", title.titleImg.spriteName);
		Assert.All(title.localImgs, img => Assert.EndsWith("_kr", img.spriteName));
		Play.Tap("goStage");
		// On a fresh start only stage 1 is open, so STAGE 2 shows the locked sprites.
		StageBtn locked = Play.Find("STAGE 2").GetComponent<StageBtn>();
		Assert.Equal("level_kr", locked.levelTxtImg.spriteName);
		Assert.Equal("lock_kr", locked.lockTxtImg.spriteName);
		Engine.LoadScene("CLASSIC");
		Engine.Run(0.1f);
		Assert.Equal("classic_title_kr", Vars.classicManager.titleImg.spriteName);
	}

	[Fact]
	public void AnotherRegionOrNoneKeepsThePlainSprites()
	{
		TitleManager title = TitleIn("en-US");
		Assert.Equal("us", Singleton<NativeManager>.Instance.countryCode);
		Assert.False(title.titleImg.enabled);
		Assert.Equal("txt_0", title.localImgs[0].spriteName);
		Play.Tap("goStage");
		Assert.Equal("level", Play.Find("STAGE 2").GetComponent<StageBtn>().levelTxtImg.spriteName);

		// A language without a region: no country, and the start goes on to the starter items.
		title = TitleIn("ko");
		// A neutral culture such as "ko" carries no region, so the country code is empty.
		Assert.Equal("", Singleton<NativeManager>.Instance.countryCode);
		Assert.False(title.titleImg.enabled);
		Assert.Equal(3, Vars.undo);
	}
}
