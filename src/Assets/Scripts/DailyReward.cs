using UnityEngine;

// 하루 첫 실행 보상 (TitleManager.checkDaily 가 dailyPanel 에 showReward 를 보낸다)
public class DailyReward : MonoBehaviour {
	public UILabel rewardTxt;
	public UILabel coinTxt;

	private int reward = 100;

	void showReward() {
		Vars.coin += reward;
		// Written to PlayerPrefs at once so the reward is kept across restarts.
		PlayerPrefs.SetInt("coin", Vars.coin);
		Singleton<LoadVars>.Instance.useCoin();

		rewardTxt.text = reward.ToString();
		coinTxt.text = Vars.coin.ToString();
	}
}
