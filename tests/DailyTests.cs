/*
 * Starts the title scene the day after the last stored start and checks that the daily reward is
 * paid, saved and shown once.
 */
using UnityEngine;
using Xunit;

// The daily reward.
public class DailyTests
{
	[Fact]
	public void TheFirstStartOfADayGivesOneHundredCoinsOnce()
	{
		Play.Fresh();
		// The day pref holds a date as a yyMMdd number, so storing yesterday's makes this start
		// the first of a new day.
		PlayerPrefs.SetInt("day", int.Parse(System.DateTime.Now.AddDays(-1).ToString("yyMMdd")));
		PlayerPrefs.SetInt("coin", 50);
		Engine.LoadScene("TITLE");
		Engine.Run(0.1f);
		TitleManager title = Play.Find("TitleManager").GetComponent<TitleManager>();
		Assert.True(title.dailyPanel.activeSelf);
		// The 50 stored coins plus the 100 reward.
		Assert.Equal(150, Vars.coin);
		Assert.Equal(150, PlayerPrefs.GetInt("coin"));
		Assert.Equal("100", Play.Text("rewardTxt"));
		Assert.Equal("150", Play.Text("shopCoinTxt"));
		Assert.Equal(int.Parse(Play.Today), PlayerPrefs.GetInt("day"));
		Play.Tap("closeDaily");
		Assert.False(title.dailyPanel.activeSelf);

		// Reloading on the same day pays nothing more.
		Engine.LoadScene("TITLE");
		Engine.Run(0.1f);
		Assert.False(Play.Find("TitleManager").GetComponent<TitleManager>().dailyPanel.activeSelf);
		Assert.Equal(150, Vars.coin);
	}
}
