/*
 * Runs the title screen. Start shows the main button panel, hides the shop, daily, exit and option
 * panels, then refreshes the coin label, the daily reward check, the sound icon and the localized
 * sprites. Button handlers play the click sound and then load a scene, toggle a panel or call
 * native services. The isDaily, isShop, isOption and isExit flags track which panel is open so
 * Escape in Update can close it. isPuchase blocks input while a purchase is pending, until
 * closeResult clears it.
 */
using UnityEngine;

using UnityEngine.SceneManagement; 

using SA.Common.Pattern;

public class TitleManager : MonoBehaviour {
	public GameObject btnPanel;
	public GameObject shopPanel;
	public GameObject dailyPanel;
	public GameObject exitPanel;
	public GameObject optionPanel;
	
	public GameObject bg;

	public UILabel shopCoinTxt;
	public UISprite sndImg;
	public UISprite sndShadow;

	private bool isOption = false;

	public GameObject coinPanel;
	public GameObject packPanel;
	public GameObject resultPanel;
	public UISprite coinBtn;
	public UISprite packBtn;
	public UILabel resultTxt;

	/// <summary>
	/// A value of 1 shows the coin products and 2 the pack products; setCoin and setPack switch it
	/// and shopInit redraws.
	/// </summary>
	private int shopType = 1;

	private bool isShop = false;
	/// <summary>
	/// Holds the product number parsed from the pressed button's name; puchaseComplete reads it and
	/// closeResult resets it to 0.
	/// </summary>
	private int buyIdx = 0;
	private bool isPuchase = false;

	private bool isDaily = false;

	private bool isExit = false;

	public UISprite titleImg;
	public UISprite shopResultImg;

	/// <summary>
	/// Order matters, because setLocal gives entries 9 to 16 a different scale than the rest.
	/// </summary>
	public UISprite[] localImgs;

	void Awake() {
		// A zero width means LoadVars has not filled the shared values yet, and the background's x
		// scale needs it.
		if(Vars.screenWid == 0) {
			Singleton<LoadVars>.Instance.Init ();
		}
		bg.transform.localScale = new Vector3(Vars.screenWid, 1, 1);
	}

	void Start () {
		btnPanel.SetActive(true);
		shopPanel.SetActive(false);
		dailyPanel.SetActive(false);
		exitPanel.SetActive(false);
		optionPanel.SetActive(false);
		checkCoin();

		checkDaily();
		setSnd();

		setLocal();
	}
	
	// Update is called once per frame
	void Update () {

		// While a purchase is pending, every key, including Escape, is ignored until closeResult
		// runs.
		if(isPuchase) return;

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Each Escape press closes only one panel, checked in the order daily, shop, option;
			// with none open, it toggles the exit panel.
			if(isDaily) {
				closeDaily();
				return;
			}

			if(isShop) {
				closeShop();
				return;
			}
			if(isOption) {
				closeOption();
				return;
			}

			gameExit();
		}
		
	}

	void checkCoin() {
		shopCoinTxt.text = Vars.coin.ToString();
	}

	void goStage() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		SceneManager.LoadScene ("STAGE");
	}

	void goAcade() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		SceneManager.LoadScene ("CLASSIC");
	}
	void goBattle() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		

		// Without a connection this only starts a connect attempt and stays on the title, so the
		// player must press again to reach the multiplayer scene.
		if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED) {

			SceneManager.LoadScene ("MULTI");
		} else {
			SA.Common.Pattern.Singleton<GooglePlayConnection>.Instance.Connect ();
		}
	}
	void oneShotGame() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		SceneManager.LoadScene ("ONESHOT");
	}

	void setSnd() {
		// Vars.snd 0 shows the sound_01 icon and any other value shows sound_02; the icon and its
		// shadow always match.
		if(Vars.snd == 0) {
			sndImg.spriteName = "buttonicon_sound_01";
			sndShadow.spriteName = "buttonicon_sound_01";
		} else {
			sndImg.spriteName = "buttonicon_sound_02";
			sndShadow.spriteName = "buttonicon_sound_02";
		}
	}

	void setSound() {

		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		
		// Flips between 0 and 1 and saves the value under the key snd so the choice persists.
		if(Vars.snd == 0) {
			Vars.snd = 1;
		} else {
			Vars.snd = 0;
		}

		PlayerPrefs.SetInt("snd", Vars.snd);

		setSnd();
	}

	void showRank() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		Singleton<NativeManager>.Instance.openLeaderBoard();
	}

	void showAchive() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		Singleton<NativeManager>.Instance.openAchivement();
	}


	//option
	void openShop() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		btnPanel.SetActive(false);
		shopPanel.SetActive(true);
		shopInit();
	}

	void openOption() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		optionPanel.SetActive(true);
		isOption = true;
	}

	void closeOption() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		optionPanel.SetActive(false);
		isOption = false;
	}
	//shop section

	void shopInit() {
		isShop = true;
		// Fills the visible price labels from Vars.iapCost: indices 0 to 5 go to coin buttons 1 to
		// 6, and 6 and 7 to pack buttons 7 and 8. GameObject.Find only returns active objects, so
		// each panel is activated before its labels are looked up.
		if(shopType == 1) {
			coinBtn.alpha = 1f;
			packBtn.alpha = 0.7f;
			coinPanel.SetActive(true);
			packPanel.SetActive(false);
			
			GameObject.Find("buyBtn_1_cost").GetComponent<UILabel>().text = Vars.iapCost[0];
			GameObject.Find("buyBtn_2_cost").GetComponent<UILabel>().text = Vars.iapCost[1];
			GameObject.Find("buyBtn_3_cost").GetComponent<UILabel>().text = Vars.iapCost[2];
			GameObject.Find("buyBtn_4_cost").GetComponent<UILabel>().text = Vars.iapCost[3];
			GameObject.Find("buyBtn_5_cost").GetComponent<UILabel>().text = Vars.iapCost[4];
			GameObject.Find("buyBtn_6_cost").GetComponent<UILabel>().text = Vars.iapCost[5];
		}  else if(shopType == 2) {
			coinBtn.alpha = 0.7f;
			packBtn.alpha = 1f;
			coinPanel.SetActive(false);
			packPanel.SetActive(true);
			
			GameObject.Find("buyBtn_7_cost").GetComponent<UILabel>().text = Vars.iapCost[6];
			GameObject.Find("buyBtn_8_cost").GetComponent<UILabel>().text = Vars.iapCost[7];
		}

		resultPanel.SetActive(false);
	}
	
	void setCoin() {
		// Returns early when this tab is already shown, so the click sound and redraw are skipped.
		if(shopType == 1) return;
		
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		shopType = 1;
		shopInit();
	}

	void setPack() {
		if(shopType == 2) return;

		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		
		shopType = 2;
		shopInit();

	}
	
	void closeShop() { 
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		isShop = false;
		btnPanel.SetActive(true);
		shopPanel.SetActive(false);
	}
	
	void buyCoin(GameObject obj) {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		// Reads the eighth character of the button name as the product number, e.g. buyBtn_3 gives
		// 3. Button names must keep that layout and a single digit.
		buyIdx = int.Parse(obj.name.Substring(7,1));
		isPuchase = true;
		// isPuchase is set before this call and stays set until the timer started by a result
		// handler runs closeResult.
		Singleton<NativeManager>.Instance.Puchase(buyIdx, gameObject);
	}

	void puchaseComplete() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
		int addCoin = 0;
		// Sets the coins for each product. Products 7 and 8 also grant items below, and any other
		// index adds nothing.
		switch(buyIdx) {
		case 1:
			addCoin = 300;
			break;
		case 2:
			addCoin = 550;
			break;
		case 3:
			addCoin = 1150;
			break;
		case 4:
			addCoin = 3600;
			break;
		case 5:
			addCoin = 6250;
			break;
		case 6:
			addCoin = 15000;
			break;
		case 7:
			addCoin = 500;
			break;
		case 8:
			addCoin = 2000;
			break;



		}
		Vars.coin += addCoin;
		// The balance is saved right away so it survives a restart.
		PlayerPrefs.SetInt("coin",Vars.coin);

		checkCoin();

		// Packs add the same amount to each of the three item counts: 3 for product 7 and 15 for
		// product 8.
		if(buyIdx == 7) {
			Vars.addBall += 3;
			Vars.hpDown += 3;
			Vars.powerUp += 3;
			
			PlayerPrefs.SetInt ("hpDown", Vars.hpDown);
			PlayerPrefs.SetInt ("powerUp", Vars.powerUp);
			PlayerPrefs.SetInt ("addBall", Vars.addBall);

		} else if(buyIdx == 8) {
			Vars.addBall += 15;
			Vars.hpDown += 15;
			Vars.powerUp += 15;
			
			PlayerPrefs.SetInt ("hpDown", Vars.hpDown);
			PlayerPrefs.SetInt ("powerUp", Vars.powerUp);
			PlayerPrefs.SetInt ("addBall", Vars.addBall);
		}

		resultPanel.SetActive(true);
		resultTxt.text = "PUCHASE\nCOMPLETED!!";
		
		shopResultImg.spriteName = "puchase01";
		shopResultImg.MakePixelPerfect();

		// Korean and Japanese locales get a suffixed sprite, e.g. puchase01_kr; other codes keep
		// the base name.
		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();

		if(countryCode.Contains ("kr")) {
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		} else if(countryCode.Contains ("jp")) {
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		}
		
		// After two seconds the result panel hides and purchases are allowed again.
		Invoke("closeResult", 2f);
	}

	/// <summary>
	/// Follows the same flow as puchaseComplete but grants nothing.
	/// </summary>
	void puchaseFailed() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
		resultPanel.SetActive(true);
		resultTxt.text = "PUCHASE\nFAILED!!\n\nTRY AGAIN";

		shopResultImg.spriteName = "puchase03";
		shopResultImg.MakePixelPerfect();

		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		
		if(countryCode.Contains ("kr")) {
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		} else if(countryCode.Contains ("jp")) {
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		}

		Invoke("closeResult", 2f);
	}

	void puchaseCancel() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_shopResult"), 1f);
		resultPanel.SetActive(true);
		resultTxt.text = "PUCHASE\nCANCEL!!";

		shopResultImg.spriteName = "puchase02";
		shopResultImg.MakePixelPerfect();

		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();
		
		if(countryCode.Contains ("kr")) {
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		} else if(countryCode.Contains ("jp")) {
			shopResultImg.spriteName = shopResultImg.spriteName + "_" + countryCode;
			shopResultImg.MakePixelPerfect();
		}
		
		Invoke("closeResult", 2f);
	}

	/// <summary>
	/// Ends the pending-purchase state that buyCoin set.
	/// </summary>
	void closeResult() {
		resultPanel.SetActive(false);
		isPuchase = false;
		buyIdx = 0;
	}

	void checkDaily() {

		// The last reward day is stored as a yyMMdd number. A missing key reads as 0, so the first
		// launch always shows the reward.
		int day = PlayerPrefs.GetInt("day");
		if(day < 1) {
			string today = System.DateTime.Now.ToString("yyMMdd");
			isDaily = true;

			day = int.Parse(today);
			PlayerPrefs.SetInt("day", day);

			
			dailyPanel.SetActive(true);
			dailyPanel.SendMessage("showReward");
		} else {
			
			string today = System.DateTime.Now.ToString("yyMMdd");
			// A later date gives a larger number, so the reward shows at most once per calendar
			// day; an earlier system date shows nothing.
			if(day < int.Parse (today)) {
				isDaily = true;

				day = int.Parse (today);
				PlayerPrefs.SetInt("day", day);
				
				dailyPanel.SetActive(true);
				dailyPanel.SendMessage("showReward");
			}
		}

	}

	void closeDaily() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		dailyPanel.SetActive(false);
		isDaily = false;
	}

	void gameExit() {
		// Escape with the exit panel open closes the panel instead of quitting; only exitYes
		// quits.
		if(isExit) {
			exitCancel();
		} else {
			exit ();
		}
	}

	void exit() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

		isExit = true;
		exitPanel.SetActive(true);
		
		// Calls the second banner variant while the exit panel is up; exitCancel restores the
		// first one.
		Singleton<AdMobManager>.Instance.bannerShow_2();
	}

	void exitCancel() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);

		isExit = false;
		exitPanel.SetActive(false);
		Singleton<AdMobManager>.Instance.bannerShow_1();
	}

	void exitYes() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		isExit = false;
		Application.Quit();
	}

	void exitNo() {
		exitCancel();
	}

	void moreGame() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		// Opens an external store page and logs a moreGame analytics event.
		Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
		
		SA.Common.Pattern.Singleton<AndroidGoogleAnalytics>.Instance.SendEvent("moreGame", "1", "1", 1);
	}

	void gameSave() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		Singleton<NativeManager>.Instance.gameSave();
	}

	void gameLoad() {
		Singleton<AudioManager>.Instance.Play(Vars.soundSource.getSnd("snd_btn"), 1f);
		Singleton<NativeManager>.Instance.gameLoad();
	}

	void setLocal() {
		// The title image stays hidden unless the country code contains kr or jp.
		titleImg.enabled = false;
		
		string countryCode = Singleton<NativeManager>.Instance.countryCode.ToLower();

		if(countryCode.Contains ("kr")) {
			titleImg.spriteName = "title_" + countryCode;
			titleImg.MakePixelPerfect();
			titleImg.enabled = true;
			for(int i = 0 ; i < localImgs.Length ; i++) {
				localImgs[i].spriteName = localImgs[i].spriteName + "_" + countryCode;
				localImgs[i].MakePixelPerfect();

				// Entries 9 to 16 get a 1.2 scale, except 14 and 15, which stay at 1.
				if(i >= 9 && i < 17) {
					if(i == 14 || i == 15) {
						localImgs[i].transform.localScale = new Vector3(1f,1f,1f);
					} else {
						localImgs[i].transform.localScale = new Vector3(1.2f,1.2f,1f);
					}
				}
			}
			Debug.Log ("SET KR");
		} else if(countryCode.Contains ("jp")) {
			titleImg.spriteName = "title_" + countryCode;
			titleImg.MakePixelPerfect();
			titleImg.enabled = true;
			for(int i = 0 ; i < localImgs.Length ; i++) {
				localImgs[i].spriteName = localImgs[i].spriteName + "_" + countryCode;
				localImgs[i].MakePixelPerfect();
				
				if(i >= 9 && i < 17) {
					if(i == 14 || i == 15) {
						localImgs[i].transform.localScale = new Vector3(1f,1f,1f);
					} else {
						localImgs[i].transform.localScale = new Vector3(1.2f,1.2f,1f);
					}
				}
			}

			Debug.Log ("SET JP");
		}
	}
}
