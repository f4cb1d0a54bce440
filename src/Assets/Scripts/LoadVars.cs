/*
 * Init builds the global state in Vars at startup. It derives a screen width factor and reads
 * settings, stars, coins and item counts from PlayerPrefs. On first run it grants starter items,
 * then it starts the ad and native managers and spawns the ObjectPool. saveStar and useCoin push
 * progress through NativeManager.
 */
using UnityEngine;

public class LoadVars : Singleton<LoadVars> {

	// Use this for initialization
	public void Init () {
		Time.timeScale = 1.0f;
		
		float ratio = 1.7777778f;
		
		float pc_ratio = (float)Screen.height/(float)Screen.width;
		
		// This compares against a 16:9 tall screen. A 1920x1080 screen gives 1.0, and a 2340x1080
		// screen gives about 0.82.
		Vars.screenWid = ratio / pc_ratio;

		Vars.bgm = PlayerPrefs.GetInt("bgm");
		Vars.snd = PlayerPrefs.GetInt("snd");

		Vars.colorNum = PlayerPrefs.GetInt("colorNum");


		Vars.starArr = new int[Vars.maxStage];

		for(int i = 0 ; i <Vars.starArr.Length ; i++){ Vars.starArr[i] = 0; }

		string getStar = PlayerPrefs.GetString("star");

		string[] s = getStar.Split(","[0]);

		Vars.starCount = 0;

		// The saved string ends with a comma, so the last split element is empty and is skipped.
		// An empty string gives 0 entries, and the count is capped at maxStage.
		int sLength = s.Length - 1;
		if(sLength > Vars.maxStage){ sLength = Vars.maxStage; }
		for(int i = 0 ; i < sLength; i++){ 
			Vars.starArr[i] = int.Parse(s[i]); 	
			Vars.starCount += int.Parse(s[i]);
		}

		Singleton<AdMobManager>.Instance.Init();
		Singleton<NativeManager>.Instance.Init();

		Vars.coin = PlayerPrefs.GetInt("coin");

		Vars.addBall = PlayerPrefs.GetInt("addBall");
		Vars.powerUp = PlayerPrefs.GetInt("powerUp");
		Vars.hpDown = PlayerPrefs.GetInt("hpDown");
		Vars.undo  = PlayerPrefs.GetInt("undo");

		int firstPlay = PlayerPrefs.GetInt("firstUndo");
		// GetInt returns 0 for a missing key, so this runs once. It overwrites the item counts and
		// the colour just read.
		if(firstPlay < 1){
			PlayerPrefs.SetInt("firstUndo", 1);

			Vars.undo  = 3;
			PlayerPrefs.SetInt("undo", Vars.undo);		
			Vars.addBall = 1;
			PlayerPrefs.SetInt("addBall", Vars.addBall);
			Vars.powerUp = 1;
			PlayerPrefs.SetInt("powerUp", Vars.powerUp);
			Vars.hpDown = 1;
			PlayerPrefs.SetInt("hpDown", Vars.hpDown);	
			Vars.colorNum = 1;
			PlayerPrefs.SetInt("colorNum", Vars.colorNum);	
		}

		Vars.oneShotBest = PlayerPrefs.GetInt("oneShotBest"); 
		Vars.classicBest = PlayerPrefs.GetInt("classicBest"); 
		Vars.multiPoint = PlayerPrefs.GetInt("multiPoint"); 

		Vars.checkPlay = 1;

		GameObject p = Instantiate(Resources.Load("ObjectPool", typeof(GameObject))) as GameObject;
		p.name = "ObjectPool";
	}

	public void saveStar(int getStar){
		// selectStage is 1-based. A stage's stars only ever rise, but the string is rewritten and
		// the total sent on every call.
		if(getStar > Vars.starArr[Vars.selectStage-1]){
			Vars.starArr[Vars.selectStage-1] = getStar;
			
			Singleton<NativeManager>.Instance.gameSave();
		}

		string s = string.Empty;

		Vars.starCount = 0;
		for(int i = 0; i < Vars.starArr.Length ; i++){
			s += Vars.starArr[i] + ","; 
			Vars.starCount += Vars.starArr[i];
		}

		PlayerPrefs.SetString("star", s);
		
		Singleton<NativeManager>.Instance.sendStar(Vars.starCount);
	}

	public void useCoin(){
		Singleton<NativeManager>.Instance.gameSave();
	}
	
	// Update is called once per frame
	void Update () {
		// Pressing 0 wipes all saved progress.
		if(Input.GetKeyDown(KeyCode.Alpha0)){
			PlayerPrefs.DeleteAll();				
		}
	}

	void OnApplicationPause(bool state){
		// state is true when the app is paused. MultiManager is not sent pause.
		if(state){
			if(GameObject.Find("GameManager")){
				GameObject.Find("GameManager").SendMessage("pause");
			}
			if(GameObject.Find("OneShotManager")){
				GameObject.Find("OneShotManager").SendMessage("pause");
			}
			if(GameObject.Find("ClassicManager")){
				GameObject.Find("ClassicManager").SendMessage("pause");
			}
		}
	}
}
